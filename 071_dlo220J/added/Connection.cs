using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>
	/// The provider's connection: its properties (from a connection string, names ignoring case), its scripts (ScriptCatalog:
	/// the set the Schema property names, "IMAP" by default, or "REST" for the Gmail API) and the tables and columns
	/// its operations list (read once; GmailOperations). Oa gives a reader of its tables (TableReader).
	/// </summary>
	internal class GmailConnection : IDataConnection {
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
		private TableInfo[] tables;

		public GmailConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
		}

		/// <summary>Whether the connection uses the Gmail API (the REST scripts) rather than IMAP or POP.</summary>
		internal bool IsRest {
			get { return TextHelpers.Lr(GetConnectionProperty("Schema"), "REST"); }
		}

		/// <summary>The scripts of the connection's schema.</summary>
		internal ScriptCatalog Scripts() {
			return ScriptCatalog.T(IsRest ? "REST" : "IMAP");
		}

		/// <summary>A flag property ("true"/"false"), else the default.</summary>
		public bool WB(string name, bool fallback) {
			return TextHelpers.Lg(GetConnectionProperty(name), fallback);
		}

		/// <summary>A reader of the connection's tables through its data-access chain.</summary>
		public TableReader Oa() {
			return new TableReader(GmailDataAccess.Create(this));
		}

		/// <summary>Whether the provider allows an operation (AllowedOperations); it allows each one its tables run.</summary>
		public bool Bp(uint operation) {
			return (AllowedOperations.All & operation) == operation;
		}

		/// <summary>The table of that name (null when there is none and it is not required; an error when it is).</summary>
		internal TableInfo Table(string name, bool required) {
			foreach(TableInfo table in Tables()) {
				if(TextHelpers.Lr(table.GetTableName(), name)) {
					return table;
				}
			}
			if(required) {
				throw new ProviderException("404", "The table '" + name + "' does not exist.");
			}
			return null;
		}

		internal TableInfo[] Tables() {
			if(tables == null) {
				tables = GmailOperations.ListTables(this);
			}
			return tables;
		}

		internal ColumnInfo[] Columns(string table) {
			ColumnInfo[] known;
			if(!columns.TryGetValue(table, out known)) {
				known = GmailOperations.ListColumns(this, Table(table, true));
				columns[table] = known;
			}
			return known;
		}

		public string GetCatalogName() {
			return "Gmail";
		}

		public string GetSchemaName() {
			return IsRest ? "REST" : "IMAP";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return properties.Get(name);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(name, value);
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) };
		}

		/// <summary>The tables (all of them for a null name).</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			List<TableInfo> found = new List<TableInfo>();
			foreach(TableInfo info in Tables()) {
				if(table == null || TextHelpers.Lr(info.GetTableName(), table)) {
					found.Add(info);
				}
			}
			return found.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			List<TableInfo> found = new List<TableInfo>();
			foreach(TableInfo info in GetTables(catalog, schema, view)) {
				if(TextHelpers.Lr(info.GetTableType(), "VIEW")) {
					found.Add(info);
				}
			}
			return found.ToArray();
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Columns(table);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		/// <summary>The query evaluation: GmailQueryFactory for the Gmail API, MailQueryEvaluation for IMAP and POP.</summary>
		public object GetDbOption(DbOptions option) {
			if(option == DbOptions.QueryEvaluation) {
				return IsRest ? typeof(GmailQueryFactory) : typeof(MailQueryEvaluation);
			}
			return null;
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The provider has no functions of its own.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>The operations a provider may allow (GmailConnection.Bp): K creating a mailbox, J changing messages.</summary>
	internal static class AllowedOperations {
		public const uint K = 0x1;
		public const uint J = 0x2;
		public const uint All = K | J;
	}

	/// <summary>Reads a table of the connection (J) through its data-access chain.</summary>
	internal sealed class TableReader {
		private readonly IDataAccess chain;

		public TableReader(IDataAccess chain) {
			this.chain = chain;
		}

		public TableRows J(SqlTable table) {
			if(table.GetName() == null) {
				throw new ProviderException("400", "No table is named.");
			}
			SqlParser query = SqlParser.Parse("SELECT * FROM [" + table.GetName().Replace("]", "]]") + "]");
			return new TableRows(chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(query, 0)), null, 0));
		}
	}

	/// <summary>The rows of a table read (TableReader.J): St is their count, Sd moves to the next, SS reads a column's text.</summary>
	internal sealed class TableRows {
		private readonly List<object[]> rows = new List<object[]>();
		private int position = -1;

		public TableRows(IResultSet result) {
			while(result.Next()) {
				object[] row = new object[result.GetColumnCount()];
				for(int index = 0; index < row.Length; index++) {
					row[index] = result.GetValue(index);
				}
				rows.Add(row);
			}
			result.Close();
		}

		public int St() {
			return rows.Count;
		}

		public bool Sd() {
			position++;
			return position < rows.Count;
		}

		public string SS(int column) {
			return Convert.ToString(rows[position][column]);
		}
	}
}
