/*
 * Deletes worksheet rows by sending a range-delete request that shifts the cells below up. A
 * DELETE without a sub-select must name an id in its WHERE clause, and that single row is removed.
 * Otherwise each id from the sub-select's table is collected, adjacent ids are grouped into runs,
 * one request deletes each run, and a LastResultInfo row is then written per id. Every request is
 * described by setting url and requesttype on ckg before it is passed to ckh.Be.
 */
using EvdeFen.Sql;
using System;
using System.Linq;
namespace fx220L
{
    /// Class that handles delete queries
    internal class DeleteRowsOperation : WorksheetOperationBase , IOperation
    {
        public string au()
        {
            string text = null;
			return text;
        }
		public void aI(OperationContext qd)
		{
			x(qd);
			int num;
			string This;
			// Any statement where this.a is set is rejected before a request is built.
			if (!(this.a == null))
			{
				throw OperationErrors.r("500", "[{0}] statement with range is not supported", new object[]
				{
					"DELETE"
				});
			}
			this.p(this.ckg, this.q);
            // Only a DELETE with no sub-select takes this single-row path, reading its WHERE
            // values from ckk.d().
            if (this.cki.GetDelete() == null || this.cki.GetDelete().GetSelect() == null)
			{
				this.w = this.ckk.d();
				if (this.w.ContainsKey("id"))
				{
					num = bh.yk((string)this.w.cG("id"));
				}
				else
				{
					throw OperationErrors.r("500", "[{0}] column is required in the WHERE clause in order to perform this operation", new object[]
					{
						"id"
					});
				}
                // The id is used directly as the worksheet row, so id 5 gives a range from A5 to
                // column CellRange.l(ckk.r()) on row 5.
                This = this.GetRowRange(num);
                string str = this.C(null) + "/items/" + this.ckm + "/workbook/worksheets/" + this.ckl + "/Range(address='" + This + "')/delete?shift=up";
                this.ckg.TG("requesttype", "POST");
				this.ckg.TG("url", str);
				this.ckh.Be(new JsonRequest(), this.ckg);
				pZi.o(qd, 1);
                return;
			}
			try
			{
				this.DeleteRows();
			}
			catch (Exception ex)
			{
				// Any failure in the batch path is rethrown as one ProviderException naming the
				// Delete batch.
				throw new ProviderException("500", bh.Un("Batch {0} failed.", new object[]
				{
					"Delete"
				}) + " " + bh.Wr(ex));
			}
		}
		private void DeleteRows()
		{
            string tableName = this.cki.GetDelete().GetSelect().GetTableName();
			hG services = this.N.mh();
			hl hl = services.i(new SqlTable(tableName));
            if (hl != null && hl.aT() != 0)
            {
                pET<int> pET = new pET<int>();
                while (hl.aq())
                {
                    // Rows are read only when the result has an "id" column; otherwise the list
                    // stays empty and no request is sent.
                    if (hl.mR("id") > -1)
                    {
						int num = bh.yk(hl.mw(hl.mR("id")));
						pET.Add(num);
					}
                }
				// Once ids read in ascending order are reversed, the lowest rows are deleted last,
				// so shifting up never moves a row that is still pending.
				pET.Reverse();
				pET<int> pET2 = new pET<int>();
                for (int i = 0; i < pET.y(); i++)
                {
                    pET2.Add(pET.b(i));
                    // A run ends at the last id or when the next id is not exactly one less: ids
                    // 3,4,5,9 reverse to 9,5,4,3, giving one range for row 9 and then one for rows
                    // 3 to 5.
                    if (i >= pET.y() - 1 || pET.b(i) - 1 != pET.b(i + 1))
                    {
						// Runs are descending, so the last entry is the top row of the range and
						// the first entry is the bottom row.
						int num2 = pET2.b(pET2.y() - 1);
						int num3 = pET2.b(0);
						this.ckn = "range(address='A" + num2 + ":" + CellRange.l(int.Parse(this.ckj.W(0).GetExtraInfo("other:columncount"))) + num3 + "')";
						string str = this.C(null) + "/items/" + this.ckm + "/workbook/worksheets/" + this.ckl + "/" + this.ckn + "/delete?shift=up";
						this.ckg.TG("url", str);
                        this.ckg.TG("requesttype", "POST");
						this.ckh.Be(new JsonRequest(), this.ckg);
						pET2.Clear();
					}
				}
				ColumnInfo[] columns = new ColumnInfo[]
				{
					new ColumnInfo("Id", DataTypes.VARCHAR, 7)
				};
                try
				{
					services.M("LastResultInfo");
					services.J(columns);
				}
				catch (Exception ex)
				{
					throw new Tq(pNi.b(ex));
				}
				// A Success row is written for every collected id, in reversed order.
				for (int j = 0; j < pET.y(); j++)
				{
					ValueRow resultRow = this.ckh.GR();
					resultRow.TG("Success", "True");
					resultRow.TG("Id", pET.b(j) + "");
					try
					{
						services.r("LastResultInfo", resultRow);
					}
					catch (Exception ex2)
					{
						throw new ProviderException("", pNi.b(ex2));
					}
				}
				try
				{
					services.M(tableName);
				}
				catch (Exception ex3)
				{
					throw new ProviderException("", pNi.b(ex3));
				}
			}
		}
		private string GetRowRange(int nb)
		{
			string txt;
			// With this.g() true, ids below 2 are refused; otherwise only ids below 1 are.
			if (this.g() && nb < 2)
			{
				throw OperationErrors.r("500", "[Id] column must be an integer value greater than [{0}] when header connection property is set to true.", new object[]
				{
					"2"
				});
			}
			if (nb < 1)
			{
				throw OperationErrors.r("500", "[Id] column must be an integer value greater than [{0}] when header connection property is set to false.", new object[]
				{
					"1"
				});
			}
			txt = string.Concat(new object[]
			{
				"A",
				nb,
				":",
				CellRange.l(this.ckk.r()),
				nb
			});
			return txt;
		}
    }
}
