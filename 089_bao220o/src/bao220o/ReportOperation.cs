/*
 * Runs the report request named by operationname with criteria taken from the statement, and py
 * collects each response's column reader in con. WriteReportRows then turns every row that is not
 * a title into an output row with a rowtype and numbered ColumnValue fields.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;
using bao220o.rD;

namespace bao220o
{
  internal class ReportOperation : TableOperationBase, IQbOperation, IRowReceiver
  {
    public virtual void rz(OperationContext c)
    {
      W(c);
      b(c);
      try
      {
        ExecuteReport(c);
      }
      catch (QbException e)
      {
        j(e);
      }
    }

    public void ExecuteReport(OperationContext c)
    {
      string operationName = c.Oz("operationname");
      QbRequestBuilder context = G(c);
      context.E(cor.GetStatement(), N);
      con.Clear();
      c.kI(u.c(operationName), N, this);
      // An id column is filled only when the table's schema has one.
      bool hasId = SchemaHelpers.l(c, cor.GetStatement().GetTableName()).h("id");
      WriteReportRows(hasId);
    }

    public void WriteReportRows(bool includeId)
    {
      for (int row = 0; row < con.h(); row++)
      {
        ResponseColumns reader = (ResponseColumns)con.i(row);
        string rowType = reader.K("rowtype");
        if (!rowType.Equals("TitleData"))
        {
          if (includeId)
          {
            // The id is the 1-based position in con, counted before title rows are skipped. A
            // title at index 0 followed by a data row gives that data row id "2".
            r.Ny("id", string.Concat(row + 1));
          }
          r.Ny("rowtype", rowType);
          for (int column = 0; column < reader.M("column_value"); column++)
          {
            // Values are numbered from 1, so the first column_value becomes ColumnValue1.
            r.Ny("ColumnValue" + (column + 1), reader.D("column_value", column + 1));
          }
          r.dx();
        }
      }
    }

    public string pu()
    {
      string bgE = "";
      return bgE; 
    }

    public void py(NamedValues d)
    {
      ResponseColumns reader = ((ResponseValues)d).c();
      con.Add(reader);
    }
	}
}
