/*
 * Lists enumeration values for the columns of one table, chosen by the tablename criterion of the
 * SELECT. Custom tables are refused. Each column carrying other:values produces one output row
 * with the values, the table name and the column name, and with no tablename criterion nothing is
 * output.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Soap;

namespace dno220X {
    /// <summary>
    /// Returns enumeration values for use in NetSuite fields.
    /// </summary>
    internal class EnumerationValuesProcedure : OperationBase, IProviderOperation, IRowReceiver {
		public void ft(qAx k) {
            this.j(k);
			String tableName = uA.jI(this.cta.GetSelect().GetCriteria(), "tablename");
			if (xG.AI(tableName) == false) {
				TableInfo requestedTable = uA.e(k.DI("connection"), null, null, tableName, true, true);
				if (xG.Rt(requestedTable.GetExtraInfo("other:iscustomtable"), false) == true)
					throw BnT.O("EnumerationValues", "Enumeration values can only be retrieved from native tables in NetSuite. Enumeration information is not available for custom tables.");
				EvdeFen.Sql.ColumnInfo[] requestedColumns = uA.F(k, tableName);
				foreach (EvdeFen.Sql.ColumnInfo column in requestedColumns) {
					if (xG.AI(column.GetExtraInfo("other:values")) == false) {
						String enumerationValue = column.GetExtraInfo("other:values");
						this.csy.XG("values", enumerationValue);
						this.csy.XG("tablename", column.GetTableName());
						this.csy.XG("columnname", column.GetColumnName());
						this.csy.Du();
					}
				}
			}
		}

		public String fI() {
			return "";
		}

        public void fG(qKl k) {
			this.csx.Add(k);
		}
	}
}
