using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>
	/// The provider's connection: its properties (from a connection string, names ignoring case), its tables (the
	/// fixed tables of the part's scripts, then the view and the contact groups that listtablesop lists) and
	/// columns (from the table's script, or from listtablecolumnsop for the contact-group tables and the view), its
	/// data-access chain (Nd, with the part's SqlDataAccessImpl on top) and its temporary tables (xi).
	/// </summary>
	internal class ContactsConnection : ConnectionObjectStore, IDataConnection {
		/// <summary>The tables whose columns their own script gives.</summary>
		internal static readonly string[] ScriptTables = new string[] { "ContactGroups", "ContactOrganizations", "GroupMembers", "OtherContacts" };
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly TempTables temporaryTables = new TempTables();
		private TableInfo[] tables;
		private IDataAccess access;

		public ContactsConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
		}

		public TempTables xi() { return temporaryTables; }
		public bool rm() { return false; }
		public int lc(string a, int b) { return CT.Om(GetConnectionProperty(a), b); }

		public IDataAccess Nd() {
			if(access == null) {
				access = SqlDataAccessImplBase.CreateDataAccess(this, DataAccessOptions.None, new SqlDataAccessImpl(this, null));
			}
			return access;
		}

		/// <summary>Runs a statement handler with the connection's properties and the given values; its rows are in the returned context.</summary>
		internal OperationContext Run(IStatementHandler handler, SqlParser query, QFu values) {
			QFu input = new QFu();
			foreach(KeyValuePair<string, string> p in properties) {
				input.Vh(p.Key, p.Value);
			}
			if(values != null) {
				foreach(string name in values.MO()) {
					input.Vh(name, values.Mp(name));
				}
			}
			OperationContext context = new OperationContext(input);
			context.Put("connection", this);
			context.Put("query", query);
			handler.xF(this, query, new StatementFlags(context));
			return context;
		}

		/// <summary>The table of that name; an unknown one is an error.</summary>
		internal TableInfo Table(string name) {
			foreach(TableInfo t in GetTables(null, null, null)) {
				if(CT.Og(t.GetTableName(), name)) {
					return t;
				}
			}
			throw GoogleContactsErrorMgr.j("404", "The table {0} does not exist.", name);
		}

		public string GetCatalogName() { return "CData"; }
		public string GetSchemaName() { return "GoogleContacts"; }
		public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }
		public string GetConnectionProperty(string name) { return properties.Get(name); }
		public void SetConnectionProperty(string name, string value) { properties.Put(name, value); }
		public CatalogInfo[] GetCatalogs() { return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) }; }
		public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) }; }

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			if(tables == null) {
				List<TableInfo> all = new List<TableInfo>();
				TableScriptReader reader = new TableScriptReader(this, null);
				foreach(string name in ScriptTables) {
					QFu info = reader.G(reader.C(name + ".rsd"))[0];
					all.Add(Info(name, info.Mp("other:insert") != null ? "TABLE" : "VIEW", info.Mp("info:description"), info, "other:"));
				}
				foreach(QFu row in Run(new ListTablesOperation(), null, null).Rows) {
					all.Add(Info(row.Mp("TableName"), row.Mp("TableType"), row.Mp("Description"), row, null));
				}
				tables = all.ToArray();
			}
			return table == null ? tables : Array.FindAll(tables, t => CT.Og(t.GetTableName(), table));
		}

		private TableInfo Info(string name, string type, string description, QFu row, string prefix) {
			List<string> extra = new List<string>();
			foreach(string key in row.MO()) {
				if(prefix == null ? Array.IndexOf(new string[] { "CatalogName", "SchemaName", "TableName", "TableType", "Description" }, key) < 0 : key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
					extra.Add(key);
					extra.Add(row.Mp(key));
				}
			}
			return new TableInfo(GetCatalogName(), GetSchemaName(), name, type, null, description, false, extra);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return Array.FindAll(GetTables(catalog, schema, view), t => t.GetTableType() == "VIEW");
		}

		/// <summary>The columns of a table: its script's, or those listtablecolumnsop lists.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			string name = Table(table).GetTableName();
			xdd<ColumnDefinition> columns = new xdd<ColumnDefinition>();
			OperationContext listed = null;
			if(CT.Xt(ScriptTables, name, true)) {
				QZi.A(name, name + ".rsd", columns, this);
			} else {
				QFu values = new QFu();
				values.Vh("tableName", name);
				listed = Run(new ListTableColumnsOperation(), null, values);
			}
			List<ColumnInfo> r = new List<ColumnInfo>();
			if(listed == null) {
				foreach(ColumnDefinition c in columns) {
					r.Add(Column(r.Count + 1, c));
				}
			} else {
				foreach(QFu row in listed.Rows) {
					r.Add(Column(r.Count + 1, row));
				}
			}
			return r.ToArray();
		}

		private ColumnInfo Column(int ordinal, ColumnDefinition c) {
			OperationContext properties = new OperationContext(new QFu());
			properties.Put("connection", this);
			QZi.SetColumnProperties(c, properties);
			return Column(ordinal, properties.Rows[0]);
		}

		/// <summary>A column from the values SetColumnProperties writes (its extra info: the "other:" values and IsPseudoColumn, set for an input).</summary>
		private ColumnInfo Column(int ordinal, QFu row) {
			List<string> extra = new List<string>();
			foreach(string key in row.MO()) {
				if((key.StartsWith("other:", StringComparison.OrdinalIgnoreCase) || key == "IsPseudoColumn") && row.Mp(key) != null) {
					extra.Add(key);
					extra.Add(row.Mp(key));
				}
			}
			return new ColumnInfo(ordinal, GetCatalogName(), GetSchemaName(), row.Mp("TableName"), row.Mp("ColumnName"), (int)DataType(row.Mp("DataTypeName")),
				CT.Om(row.Mp("ColumnSize"), 2000), 0, 0, false, false, CT.Oa(row.Mp("IsHidden"), false), true, CT.Oa(row.Mp("IsReadOnly"), false), CT.Oa(row.Mp("IsKey"), false), false,
				row.Mp("Description"), null, extra);
		}

		private static DbType DataType(string name) {
			switch(CT.jk(name)) {
				case "integer": case "int": return DbType.Int32;
				case "long": return DbType.Int64;
				case "double": return DbType.Double;
				case "boolean": case "bool": return DbType.Boolean;
				case "datetime": return DbType.DateTime;
				case "date": return DbType.Date;
			}
			return DbType.String;
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
		public object GetDbOption(DbOptions option) { return ProviderRegistrations.dcx.GetConfigAsObject(option); }

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The provider has no functions of its own.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
		public ILogger GetLogger() { return null; }
	}

	/// <summary>The provider's registrations: its statement router (C) and its engine options (dcx).</summary>
	internal static class ProviderRegistrations {
		public static readonly DbOptionBuilder dcx = new DbOptionBuilder();
		public static IOperationFactory C() { return new OperationFactory(); }
	}
}
