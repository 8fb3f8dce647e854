/*
 * Builds a two-column listing of the type names that can be assigned as tables or views. select
 * asks the connection's table-type extension for table and view type names, or uses "TABLE" and
 * "VIEW" when there is no extension. It then emits one row per name, with "TABLE" or "VIEW" as the
 * second column. select reads the columns array that init sets up.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using EvdeFen.Sql;

namespace bj220w {
	// sys_tableTypes: Returns all types that can be assigned as tables in the Connection.
	internal sealed class Jira_TableTypes : InternalTable {
		public Jira_TableTypes() : base("sys_tableTypes") {
		}

		public override void init()
		{
			ColumnCount = 2;

			// No constraint columns, so the columns array holds exactly the 2 declared columns.
			this.con = new InternalTable.ConDef[0];

			this.columns = new ColumnInfo[ColumnCount + this.con.Length];

			// Each identifier is passed through Global.NormalizeIdentifier only when
			// Options.NormalizeIdentifiers is set; otherwise the literal text is used.
			this.columns[Name] = new MetaInfo(Name, Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("EvdeFen") : "EvdeFen", Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("JIRA") : "JIRA", Options.NormalizeIdentifiers ? Global.NormalizeIdentifier(TableName) : TableName, Options.NormalizeIdentifiers ? Global.NormalizeIdentifier(TableName) : TableName, Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("Name") : "Name", Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("Name") : "Name", 16, 0, 50, 0, 0, false, false, false, false, false, false, false, null, null, null);
			this.columns[Type] = new MetaInfo(Type, Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("EvdeFen") : "EvdeFen", Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("JIRA") : "JIRA", Options.NormalizeIdentifiers ? Global.NormalizeIdentifier(TableName) : TableName, Options.NormalizeIdentifiers ? Global.NormalizeIdentifier(TableName) : TableName, Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("Type") : "Type", Options.NormalizeIdentifiers ? Global.NormalizeIdentifier("Type") : "Type", 16, 0, 50, 0, 0, false, false, false, false, false, false, false, null, null, null);

			base.init();
		}

		public override List<IRow> select(IDataAccess da, SqlQueryStatement query, QueryParameterCollection parms) {
			JIRADataSource connection = (JIRADataSource)da;

			EvdeFen.Sql.ITableTypeExtension e = ((Jira)connection.GetConnection()).GetTableTypeExtension();
			
			string[] TableTypes, ViewTypes;
            
			// Without an extension the result is exactly two rows: ("TABLE","TABLE") and
			// ("VIEW","VIEW").
			if(e != null) {
				TableTypes = e.GetTableTypes();
				ViewTypes = e.GetViewTypes();
			}else{
	            TableTypes = new string[] { "TABLE" };
	            ViewTypes = new string[] { "VIEW" };
			}

	        List<IRow> s = new List<IRow>();
            
	        // Table rows come before view rows. For example, table types {"TABLE","SYSTEM TABLE"}
	        // and view types {"VIEW"} give three rows in that order.
	        for(int i = 0; i < TableTypes.Length; i++) {
	            Table row = new Table(columns.Length);
	            // Values are appended in column order, so the first Add fills Name (index 0) and
	            // the second fills Type (index 1).
	            row.Add(TableTypes[i]);
	            row.Add("TABLE");
	            IRow ti = new PropRow(new Prop("", new BaseRow(false, TableDef, row, null)), true);
	            s.Add(ti);
	        }
            
	        for(int i = 0; i < ViewTypes.Length; i++) {
	            Table row = new Table(columns.Length);
	            row.Add(ViewTypes[i]);
	            row.Add("VIEW");
	            IRow ti = new PropRow(new Prop("", new BaseRow(false, TableDef, row, null)), true);
	            s.Add(ti);
	        }
            
	        return s;
		}

		public static readonly int Name = 0;
		public static readonly int Type = 1;
	}
};
