using System;
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class RecordsAffectedOperation : eD, hD
    {
		private readonly bool countSingle;
		private eD inner;
		private RtV<CUO> rows;
		public void GF(Css reader)
		{
			CUO row = RWP.Y();
            WK.yw(reader.PP(), row, false);
            row.tP("FromRecordsAffected", "true");
            // Runs the inner operation with "FromRecordsAffected" set; each result row is
            // collected through Gh.
            reader.et(inner, row, this);
            // With countSingle, an operation that returns no rows still reports one affected row.
            if (countSingle == true && rows.th() == 0)
            {
				n(reader, 1);
			}
			else
			{
				n(reader, rows.th());
			}
			// The count row is written before the collected rows.
			q(reader, rows);
		}

		public static void q(Css reader, RtV<CUO> list)
		{
			CxB<CUO> u = list.f();
			try
			{
				while (u.MoveNext())
				{
					CUO item = u.get_Current();
					KYK.O(item, reader.PJ());
					reader.PK();
				}
			}
			finally
			{
				if (u != null)
				{
					((IDisposable)u).Dispose();
				}
			}
		}

		public static void n(Css reader, int count)
		{
			CUO row = reader.PJ();
			row.tP("@affectedrows", count.ToString());
			reader.PK();
		}

		public string GQ()
		{
			string result = null;
			return result;
		}

		public void Gh(CUO row)
		{
			this.rows.Add(row);
		}
	}

}
