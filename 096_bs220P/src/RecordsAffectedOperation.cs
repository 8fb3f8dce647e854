/*
 * Runs inner with a copy of the request parameters marked FromRecordsAffected, and collects every
 * row it sends to Gh. It then writes an @affectedrows row, followed by each collected row copied
 * through KYK.O.
 */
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
		private RtV<Record> rows;
		public void GF(OperationContext reader)
		{
			Record row = RWP.Y();
            WK.yw(reader.PP(), row, false);
            row.tP("FromRecordsAffected", "true");
            reader.et(inner, row, this);
            // Example: with countSingle set and no rows the count is 1, while three rows give 3
            // whatever countSingle is.
            if (countSingle == true && rows.th() == 0)
            {
				n(reader, 1);
			}
			else
			{
				n(reader, rows.th());
			}
			q(reader, rows);
		}

		public static void q(OperationContext reader, RtV<Record> list)
		{
			CxB<Record> u = list.f();
			try
			{
				while (u.MoveNext())
				{
					Record item = u.get_Current();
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

		public static void n(OperationContext reader, int count)
		{
			// Fills the context's current record and emits it with PK.
			Record row = reader.PJ();
			row.tP("@affectedrows", count.ToString());
			reader.PK();
		}

		public string GQ()
		{
			return null;
		}

		public void Gh(Record row)
		{
			this.rows.Add(row);
		}
	}

}
