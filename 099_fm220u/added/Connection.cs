using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace fm220u {
	/// <summary>
	/// The provider's connection: its properties (from a connection string, names ignoring case), the objects its
	/// runs share (A: the connection itself) and its cache (Cache), and the runner of the operations the table
	/// scripts name. Tables and columns come from the schema operations (ListViews, ListColumns).
	/// </summary>
	internal class SurveyMonkeyConnection : IDataConnection {
		internal const string SelectOperation = "surveymonkeyadoSelect";
		internal const string TestConnectionOperation = "surveymonkeyadoTestConnection";
		internal const string ListViewsOperation = "surveymonkeyadoListViews";
		internal const string ListColumnsOperation = "surveymonkeyadoListColumns";

		private static readonly KeyValueMap<string, Func<IProviderOperation>> operations = new KeyValueMap<string, Func<IProviderOperation>>(StringComparer.OrdinalIgnoreCase) {
			{ SelectOperation, () => new SurveySelectOperation() },
			{ TestConnectionOperation, () => new UsersOperation() },
			{ ListViewsOperation, () => new ListViews() },
			{ ListColumnsOperation, () => new ListColumns() },
			{ "GetOAuthAuthorizationURL", () => new GetOAuthAuthorizationUrlOperation() },
		};

		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly KeyMap<string, object> shared = new KeyMap<string, object>(StringComparer.OrdinalIgnoreCase);
		internal readonly AnswerCache Cache = new AnswerCache();

		public SurveyMonkeyConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach(string name in builder.Keys) {
				properties.Put(name, Convert.ToString(builder[name]));
			}
			shared.Put("connection", this);
		}

		/// <summary>The objects every run on this connection shares.</summary>
		public KeyMap<string, object> A() {
			return shared;
		}

		/// <summary>The data-access chain over this connection.</summary>
		internal IDataAccess DataAccess() {
			return new SurveyMonkeyDataAccess(this, null);
		}

		/// <summary>
		/// Runs an operation on the connection's properties (with the given OAuthAccessToken as the OAuth token) and
		/// the input values; the rows it writes are in the returned context.
		/// </summary>
		internal ProviderContext Run(string operation, SqlParser query, Record values, PageProvider pages) {
			Func<IProviderOperation> create = operations.Get(operation);
			if(create == null) {
				throw new YL("500", "The operation " + operation + " is not supported.");
			}
			ContextRecord input = new ContextRecord();
			foreach(KeyValuePair<string, string> property in properties) {
				input.OR(property.Key, property.Value);
			}
			if(!MP.bU(properties.Get("OAuthAccessToken"))) {
				input.OR("token", properties.Get("OAuthAccessToken"));
			}
			if(values != null) {
				values.CopyTo(input, true);
			}
			KeyMap<string, object> objects = new KeyMap<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach(KeyValuePair<string, object> entry in shared) {
				objects.Put(entry.Key, entry.Value);
			}
			objects.Put("query", query);
			objects.Put("pageprovider", pages ?? new PageProvider());
			ProviderContext context = new ProviderContext(this, input, new ContextRecord(), new ContextRecord(), objects);
			context.Run(create());
			return context;
		}

		/// <summary>
		/// The rows of a query: its table's script settings as input, each page of the answer in turn (the next page
		/// from the last row's "rows@next" or the page provider) up to the query's limit (all of them when allPages).
		/// </summary>
		internal ItemCollection<Record> Select(SqlParser query, bool allPages = false) {
			Record input = new ContextRecord();
			string script = ScriptCatalog.V().B(query.GetStatement().GetTableName() + ".rsd");
			if(script != null) {
				foreach(KeyValuePair<string, string> setting in ScriptReader.Settings(script)) {
					input.OR(setting.Key, setting.Value);
				}
			}
			SqlQueryStatement select = query.GetStatement() as SqlQueryStatement;
			int limit = select == null || allPages ? -1 : select.GetLimit();
			ItemCollection<Record> rows = new ItemCollection<Record>();
			while(true) {
				PageProvider pages = new PageProvider();
				ItemCollection<Record> page = Run(SelectOperation, query, input, pages).Rows;
				foreach(Record row in page) {
					if(limit < 0 || rows.OX() < limit) {
						rows.Add(row);
					}
				}
				string next = pages.Next ?? (page.OX() == 0 ? null : page.Fv(page.OX() - 1).je("rows@next"));
				if(MP.bU(next) || (limit >= 0 && rows.OX() >= limit)) {
					return rows;
				}
				input.OR("rows@next", next);
			}
		}

		public string GetCatalogName() {
			return "EvdeFen";
		}

		public string GetSchemaName() {
			return "SurveyMonkey";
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

		/// <summary>The tables ListViews lists (all of them for a null name); a row's other values are the table's extra info.</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach(Record row in Run(ListViewsOperation, null, null, null).Rows) {
				string name = row.je("TableName");
				if(table != null && !MP.Bg(name, table)) {
					continue;
				}
				List<string> extraInfo = new List<string>();
				foreach(string value in row.Names()) {
					if(!MP.Bg(value, "TableName") && !MP.Bg(value, "TableType") && !MP.Bg(value, "Description")) {
						extraInfo.Add(value);
						extraInfo.Add(row.je(value));
					}
				}
				tables.Add(new TableInfo(GetCatalogName(), GetSchemaName(), name, row.je("TableType"), null, row.je("Description"), false, extraInfo));
			}
			return tables.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return GetTables(catalog, schema, view);
		}

		/// <summary>The columns ListColumns lists for a table (none for a table without a script); "other:" values are extra info.</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			Record input = new ContextRecord();
			input.OR("TableName", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(Record row in Run(ListColumnsOperation, null, input, null).Rows) {
				List<string> extraInfo = new List<string>();
				foreach(string name in row.jT("other:*")) {
					extraInfo.Add(name);
					extraInfo.Add(row.je(name));
				}
				columns.Add(new ColumnInfo(columns.Count + 1, row.je("BaseCatalogName"), row.je("BaseSchemaName"), row.je("TableName"), row.je("ColumnName"),
					DataType(row.je("DataTypeName")), MP.h(row.je("ColumnSize"), 2000), 0, 0, false, false, MP.BD(row.je("IsHidden"), false), true,
					MP.BD(row.je("IsReadOnly"), false), MP.BD(row.je("IsKey"), false), false, row.je("Description"), row.je("References"), extraInfo));
			}
			return columns.ToArray();
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public object GetDbOption(DbOptions option) {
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

		/// <summary>The type code of a script's data type.</summary>
		private static int DataType(string type) {
			switch((type ?? "").ToLowerInvariant()) {
				case "boolean": return (int)DbType.Boolean;
				case "datetime": return (int)DbType.DateTime;
				case "date": return (int)DbType.Date;
				case "double": return (int)DbType.Double;
				case "int":
				case "integer": return (int)DbType.Int32;
				default: return (int)DbType.String;
			}
		}
	}

	/// <summary>
	/// ListViews: a row per table script (its title, description and type VIEW; not the system and internal ones),
	/// "Contacts" for the contacts script, and for each survey a responses and a questions table
	/// ("&lt;title&gt;_Responses", "&lt;title&gt;_Questions", the title's letters, digits and underscores, followed by
	/// "_&lt;id&gt;" where an earlier survey gives the same) with the survey's id and the paths its rows are read at.
	/// </summary>
	internal sealed class ListViews : IProviderOperation {
		public void DU(OperationContext context) {
			ScriptCatalog scripts = ScriptCatalog.V();
			foreach(string name in scripts.s()) {
				if(!name.EndsWith(".RSD") || name.StartsWith("SYS_")) {
					continue;
				}
				KeyValueMap<string, string> info = ScriptReader.Info(scripts.B(name));
				string title = info.Get("title");
				if(MP.BD(info.Get("other:isinternal"), false)) {
					if(!MP.Bg(title, "ContactsInternal")) {
						continue;
					}
					title = "Contacts";
				}
				Write(context, title, info.Get("description"));
				context.jT();
			}
			SurveyMonkeyConnection connection = (SurveyMonkeyConnection)context.jn("connection");
			List<string> prefixes = new List<string>();
			foreach(Record survey in connection.Select(SqlParser.Parse("SELECT Id, Title FROM Surveys"))) {
				string title = Regex.Replace(survey.je("Title") ?? "", "[^A-Za-z0-9_]", "");
				string prefix = MP.BN(title, survey.je("Id"));
				if(prefixes.Exists(used => MP.Bg(used, prefix))) {
					prefix += "_" + survey.je("Id");
				}
				prefixes.Add(prefix);
				Write(context, prefix + "_Responses", survey.je("Title"));
				context.FM("id", survey.je("Id"));
				context.FM("repeatElementXPath", "/json/data/");
				context.FM("repeatElementXPathSingle", "/json/");
				context.jT();
				Write(context, prefix + "_Questions", survey.je("Title"));
				context.FM("id", survey.je("Id"));
				context.FM("repeatElementXPath", "/json/pages/questions");
				context.jT();
			}
		}

		private static void Write(OperationContext context, string table, string description) {
			context.FM("TableName", table);
			context.FM("Description", description);
			context.FM("TableType", "VIEW");
		}

		public string Dz() {
			return null;
		}
	}

	/// <summary>
	/// ListColumns: a row per column (ColumnMetadataWriter.V) of the table named by the input TableName, from its script: a
	/// responses or questions table's from the ResponsesInternal or QuestionsInternal script, Contacts' from
	/// ContactsInternal, another table's from its own.
	/// </summary>
	internal sealed class ListColumns : IProviderOperation {
		public void DU(OperationContext context) {
			string table = context.ja("TableName");
			string schema = table;
			if(ServiceOperationBase.P(table, "_Responses")) {
				schema = "ResponsesInternal";
			} else if(ServiceOperationBase.P(table, "_Questions")) {
				schema = "QuestionsInternal";
			} else if(MP.Bg(table, "Contacts")) {
				schema = "ContactsInternal";
			}
			ItemCollection<NNX> columns = new ItemCollection<NNX>();
			ColumnMetadataWriter.k(table, schema, columns, (SurveyMonkeyConnection)context.jn("connection"));
			foreach(NNX column in columns) {
				ColumnMetadataWriter.V(column, context);
			}
		}

		public string Dz() {
			return null;
		}
	}
}
