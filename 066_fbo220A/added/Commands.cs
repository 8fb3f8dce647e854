namespace fbo220A {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Xml.Linq;
	using EvdeFen.Sql;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// What the commands share: the context and data connection they run on, their parameters (the input, then the
	/// connection's request settings from MetadataFactory.ApplyParameters), the request they send and its body.
	/// </summary>
	internal abstract class CommandBase {
		protected internal IDataContext commandContext;
		protected internal BusinessCentralDataConnection dataConnection;
		protected internal ParameterSet parameters;
		protected internal bool isGetOperation = true;
		protected internal bool isUpdateDeleteOperation;
		protected internal bool isFuzzyConditionAllowed;
		protected internal bool isLeftCriteriaValueAllowed;
		protected internal string requestFormat;
		protected internal string requestBody;
		protected internal string requestUrl;

		public virtual void Prepare(IDataContext context) {
			commandContext = context;
			dataConnection = (BusinessCentralDataConnection)context.GetContextData("connection");
			parameters = new ParameterSet(((DataContext)context).Input);
		}

		protected string Send(IDataContext context, string method, string url, string body) {
			string contentType = Utils.EqualsIgnoreCase(requestFormat, "JSON") ? "application/json" : "text/plain";
			return ((HttpConnection)context.GetConnection()).Send(method, url, body, contentType, parameters);
		}

		/// <summary>Each entity of an answer (its "value" list, or the answer itself) as a row of the context.</summary>
		internal static void PushEntities(IDataContext context, JObject answer) {
			JArray list = answer["value"] as JArray;
			foreach (JToken item in list != null ? (IEnumerable<JToken>)list : new JToken[] { answer }) {
				foreach (JProperty property in ((JObject)item).Properties()) {
					if (!property.Name.StartsWith("@odata.", StringComparison.Ordinal)) {
						context.SetContextData(property.Name, OData.Text(property.Value));
					}
				}
				context.NextRow();
			}
		}

		/// <summary>The statement of the context and the table it names (the table must be known).</summary>
		protected TableInfo Table(IDataContext context, out SqlStatement statement) {
			statement = ((SqlParser)context.GetContextData("query")).GetStatement();
			return CommandHelper.GetTableInfo(context, statement.GetTableName(), true);
		}
	}

	/// <summary>Runs a request the input names ("url", "method", "body"), giving the entities of the answer.</summary>
	internal class OperationCommandBase : CommandBase, ICommand {
		public void Execute(IDataContext context) {
			MetadataFactory factory = new MetadataFactory();
			Prepare(context);
			string url = parameters.Get("url");
			factory.ApplyParameters(context, parameters);
			requestFormat = "JSON";
			PushEntities(context, OData.Parse(Send(context, Utils.Coalesce(parameters.Get("method"), "GET"), url, parameters.Get("body"))));
		}
	}

	/// <summary>
	/// A SELECT: the table's entity set read with what the WHERE clause can send as $filter (OData.Filter) and, where
	/// the service's first rows are those the statement keeps (no WHERE, ORDER BY, DISTINCT or function), OFFSET +
	/// LIMIT as $top, every page; the row filter applies the whole statement to the rows.
	/// </summary>
	internal class SearchCommandBase : CommandBase {
		protected internal SearchResultHandler handler;

		protected void ExecuteSearch(IDataContext context, MetadataFactory factory) {
			Prepare(context);
			factory.ApplyParameters(context, parameters);
			SqlStatement statement;
			TableInfo table = Table(context, out statement);
			string url = table.GetExtraInfo("other:TableHref");
			Dictionary<string, System.Data.DbType> types = dataConnection.GetColumns(null, null, table.GetTableName()).ToDictionary(c => c.GetColumnName(), c => (System.Data.DbType)c.GetDataType(), StringComparer.OrdinalIgnoreCase);
			List<string> options = new List<string>();
			string filter = statement.GetCriteria() == null ? null : OData.Filter(statement.GetCriteria(), types);
			if (filter != null) {
				options.Add("$filter=" + Uri.EscapeDataString(filter));
			}
			SqlQueryStatement query = statement as SqlQueryStatement;
			int limit = query != null && query.GetLimit() >= 0 && query.GetCriteria() == null && (query.GetOrderBy() == null || query.GetOrderBy().Count == 0) && !query.IsDistinct()
				&& !query.GetColumns().Any(c => c is SqlFormulaColumn) ? Math.Max(query.GetOffset(), 0) + query.GetLimit() : -1;
			if (limit > 0) {
				options.Add("$top=" + limit);
			}
			if (options.Count > 0) {
				url += "?" + string.Join("&", options);
			}
			while (url != null) {
				JObject answer = OData.Parse(Send(context, "GET", url, null));
				handler.AddRows(context, answer);
				url = (string)answer["@odata.nextLink"];
			}
		}
	}

	/// <summary>The rows of a search's answers.</summary>
	internal class SearchResultHandler {
		/// <summary>An entity of a custom API gives its rows as any other (its company is in the address already).</summary>
		public void SetCustomApiEntity(bool value) {
		}

		public void AddRows(IDataContext context, JObject answer) {
			CommandBase.PushEntities(context, answer);
		}
	}

	/// <summary>INSERT: the JSON body POSTed to the table (or the address the command set), the created entity back.</summary>
	internal class InsertCommandBase : CommandBase {
		protected void SendRequest(IDataContext context) {
			SqlStatement statement;
			TableInfo table = Table(context, out statement);
			// An action's address ends in "/": the table's entity set is under it.
			string url = requestUrl == null ? table.GetExtraInfo("other:TableHref") : requestUrl.EndsWith("/") ? requestUrl + table.GetTableName() : requestUrl;
			PushEntities(context, OData.Parse(Send(context, "POST", url, requestBody)));
		}
	}

	/// <summary>UPDATE and DELETE: the entity the WHERE clause's key value addresses.</summary>
	internal abstract class KeyedCommandBase : CommandBase {
		/// <summary>The table's address with the key: a number as it is, a GUID bare, other text quoted.</summary>
		protected internal virtual string BuildRequestUrl(ObjectMap<string, ColumnInfo> columns, TableInfo tableInfo, double value, bool flag, ParameterSet request, string text) {
			Guid guid;
			string key = flag ? value.ToString(CultureInfo.InvariantCulture) : Guid.TryParse(text, out guid) ? text : "'" + text.Replace("'", "''") + "'";
			return tableInfo.GetExtraInfo("other:TableHref") + "(" + key + ")";
		}

		/// <summary>The address of the entity whose key column the WHERE clause sets (key = value).</summary>
		protected string KeyUrl(IDataContext context) {
			SqlStatement statement;
			TableInfo table = Table(context, out statement);
			ObjectMap<string, ColumnInfo> columns = new ObjectMap<string, ColumnInfo>();
			foreach (EvdeFen.Sql.ColumnInfo column in dataConnection.GetColumns(null, null, table.GetTableName())) {
				columns.Put(column.GetColumnName().ToLowerInvariant(), new ColumnInfo(column.GetColumnName(), null, column.GetIsKey()));
			}
			SqlCriteria criteria = statement.GetCriteria() as SqlCriteria;
			ColumnInfo key = criteria != null && criteria.GetOperator() == ComparisonType.EQUAL && criteria.GetLeft() is SqlGeneralColumn
				? columns.Get(((SqlGeneralColumn)criteria.GetLeft()).GetColumnName().ToLowerInvariant()) : null;
			if (key == null || !key.IsKey) {
				throw new MR("", "UPDATE and DELETE on [" + table.GetTableName() + "] need WHERE <key column> = <value>.");
			}
			SqlValue value = criteria.GetRight().Evaluate();
			bool number = value.GetValueType() == SqlValueType.NUMBER;
			return BuildRequestUrl(columns, table, number ? value.GetValueAsNumber(0) : 0, number, parameters, value.GetValueAsString(""));
		}
	}

	internal class UpdateCommandBase : KeyedCommandBase {
		protected void ExecuteRequest(IDataContext context) {
			Send(context, "PATCH", KeyUrl(context), requestBody);
			context.SetContextData("@affectedrows", "1");
			context.NextRow();
		}
	}

	internal class DeleteCommandBase : KeyedCommandBase {
		protected void ExecuteDelete(IDataContext context, MetadataFactory factory) {
			Prepare(context);
			factory.ApplyParameters(context, parameters);
			Send(context, "DELETE", KeyUrl(context), null);
			context.SetContextData("@affectedrows", "1");
			context.NextRow();
		}
	}

	/// <summary>Lists the tables (ListTablesCommand does the work on the parameters Prepare sets).</summary>
	internal class ListTablesCommandBase : CommandBase {
	}

	/// <summary>The views of the provider's metadata: its scripts define none, so none is listed.</summary>
	internal class ListViewsCommandBase : CommandBase {
		protected void ExecuteViews(IDataContext context, MetadataFactory factory) {
		}
	}

	/// <summary>
	/// The columns of a table ("tablename") from the service's $metadata: the properties of its entity type (or
	/// singleton), their EDM types, keys and whether they may be null.
	/// </summary>
	internal class ListColumnsCommandBase : CommandBase {
		protected void ExecuteListColumns(IDataContext context, MetadataFactory factory) {
			Prepare(context);
			factory.ApplyParameters(context, parameters);
			string table = parameters.Get("tablename");
			string url = parameters.Get("url").TrimEnd('/') + "/$metadata";
			XDocument metadata = XDocument.Parse(((HttpConnection)context.GetConnection()).Send("GET", url, null, null, parameters));
			XElement set = metadata.Descendants().FirstOrDefault(e => (e.Name.LocalName == "EntitySet" || e.Name.LocalName == "Singleton")
				&& Utils.EqualsIgnoreCase((string)e.Attribute("Name"), table));
			if (set == null) {
				throw new MR("", "The table [" + table + "] is not in the service's metadata.");
			}
			string typeName = ((string)set.Attribute("EntityType") ?? (string)set.Attribute("Type")).Split('.').Last();
			XElement type = metadata.Descendants().First(e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == typeName);
			HashSet<string> keys = new HashSet<string>(type.Descendants().Where(e => e.Name.LocalName == "PropertyRef").Select(e => (string)e.Attribute("Name")));
			foreach (XElement property in type.Elements().Where(e => e.Name.LocalName == "Property")) {
				ColumnInfo column = new ColumnInfo((string)property.Attribute("Name"), (string)property.Attribute("Type"), keys.Contains((string)property.Attribute("Name")));
				column.IsNullable = (string)property.Attribute("Nullable") != "false";
				PrepareColumn(column);
				context.SetContextData("ColumnName", column.Name);
				context.SetContextData("DataTypeName", column.DataTypeName);
				context.SetContextData("IsKey", column.IsKey ? "true" : "false");
				context.SetContextData("IsNullable", column.IsNullable ? "true" : "false");
				context.SetContextData("other:isenumeration", column.IsEnumeration ? "true" : "false");
				context.NextRow();
			}
		}

		/// <summary>The column's data type from its EDM type; an enumeration is text.</summary>
		protected internal virtual void PrepareColumn(ColumnInfo column) {
			column.DataTypeName = column.IsEnumeration ? "String" : EdmTypes.DbTypeName(column.TypeName);
		}
	}

	/// <summary>The data type names of EDM types.</summary>
	internal static class EdmTypes {
		public static string DbTypeName(string edmType) {
			switch (edmType) {
				case "Edm.Guid": return "Guid";
				case "Edm.Boolean": return "Boolean";
				case "Edm.Byte": return "Byte";
				case "Edm.Int16": return "Int16";
				case "Edm.Int32": return "Int32";
				case "Edm.Int64": return "Int64";
				case "Edm.Decimal": return "Decimal";
				case "Edm.Double": return "Double";
				case "Edm.Single": return "Single";
				case "Edm.Date": return "Date";
				case "Edm.DateTime":
				case "Edm.DateTimeOffset": return "DateTime";
				case "Edm.TimeOfDay": return "Time";
				case "Edm.Binary":
				case "Edm.Stream": return "Binary";
				default: return "String";
			}
		}
	}

	/// <summary>A column of a table listing: its name, EDM type, key, nullability, enumeration and data type.</summary>
	internal class ColumnInfo {
		public readonly string Name;
		public readonly string TypeName;
		public readonly bool IsKey;
		public bool IsNullable = true;
		public bool IsEnumeration;
		public string DataTypeName;

		public ColumnInfo(string name, string typeName, bool isKey) {
			Name = name;
			TypeName = typeName;
			IsKey = isKey;
			IsEnumeration = typeName != null && !typeName.StartsWith("Edm.", StringComparison.Ordinal);
		}
	}

	/// <summary>Checks the connection by reading the service document.</summary>
	internal class TestConnectionCommandBase : CommandBase {
		protected void ExecuteTestConnection(IDataContext context, MetadataFactory factory) {
			Prepare(context);
			factory.ApplyParameters(context, parameters);
			Send(context, "GET", parameters.Get("url"), null);
			context.SetContextData("Connected", "true");
			context.NextRow();
		}
	}

	/// <summary>The procedures: the provider's scripts (MetadataScripts) of kind MIROREL that are not hidden.</summary>
	internal class ListProceduresCommandBase : CommandBase {
		protected void ExecuteProcedures(IDataContext context, MetadataFactory factory) {
			MetadataScripts scripts = MetadataScripts.GetDefault();
			foreach (string name in scripts.GetScriptNames()) {
				if (name.EndsWith(".MIROREL", StringComparison.Ordinal) && scripts.GetScript(name).IndexOf("other:ishidden=\"true\"", StringComparison.Ordinal) < 0) {
					context.SetContextData("ProcedureName", name.Substring(0, name.Length - ".MIROREL".Length));
					context.NextRow();
				}
			}
		}
	}

	/// <summary>The inputs a procedure's script declares ("procedurename").</summary>
	internal class ListProcedureParamsCommandBase : CommandBase {
		protected void ExecuteListProcedureParams(IDataContext context, MetadataFactory factory) {
			string script = MetadataFactory.Script((string)context.GetContextData("procedurename"));
			foreach (Match input in Regex.Matches(script, "<input\\s+name=\"([^\"]*)\"([^>]*)>")) {
				context.SetContextData("ColumnName", input.Groups[1].Value);
				context.SetContextData("IsRequired", input.Groups[2].Value.Contains("required") ? "true" : "false");
				context.NextRow();
			}
		}
	}

	/// <summary>Runs a procedure: the operation its script calls, with the context's input.</summary>
	internal class ExecProcedureCommandBase : CommandBase {
		protected void ExecuteProcedure(IDataContext context, MetadataFactory factory) {
			string procedure = (string)context.GetContextData("procedurename");
			Match op = Regex.Match(MetadataFactory.Script(procedure), "op=\"dynamics365navado(\\w+)\"");
			Type type = op.Success ? ProviderOptions.CommandTypes.Get("MELMETRO.DYNAMICS365NAVADOOPS." + op.Groups[1].Value.ToUpperInvariant()) : null;
			if (type == null) {
				throw new MR("", "The procedure [" + procedure + "] runs no operation of this provider.");
			}
			foreach (ParameterSet row in context.ExecuteCommand((ICommand)Activator.CreateInstance(type), ((DataContext)context).Input)) {
				foreach (string name in row.Names) {
					context.SetContextData(name, row.Get(name));
				}
				context.NextRow();
			}
		}
	}

	/// <summary>
	/// The OAuth operations: the request's settings come from the OAuth metadata (InitCommunication); the sign-in
	/// itself would reach the Microsoft identity platform, which is not reached from here.
	/// </summary>
	internal abstract class OAuthCommandBase : CommandBase {
		protected void ExecuteOAuthMethod(IDataContext context, OAuthMetadata metadata) {
			metadata.InitCommunication(context);
			throw new MR("", "OAuth sign-in to the Microsoft identity platform is not available here: give OAuthAccessToken.");
		}
	}

	internal class AccessTokenCommandBase : OAuthCommandBase {
	}

	internal class AdminConsentCommandBase : OAuthCommandBase {
	}

	internal class AuthorizationUrlCommandBase : OAuthCommandBase {
		protected void GetOAuthAuthorizationURL(IDataContext context, OAuthMetadata metadata) {
			ExecuteOAuthMethod(context, metadata);
		}
	}

	/// <summary>The OAuth application of a service (client id and secret as the provider keeps them) and its token URL.</summary>
	internal abstract class OAuthMetadata {
		public abstract string GetClientId();

		public abstract string GetClientSecret();

		public abstract string GetTokenURL();

		public virtual ParameterSet InitCommunication(IDataContext dataContext) {
			ParameterSet request = new ParameterSet();
			request.Set("oauthclientid", GetClientId());
			request.Set("oauthclientsecret", GetClientSecret());
			return request;
		}
	}

	/// <summary>The same, under the obfuscated names (BMx): SA the client id, SB the secret, Sf the resource.</summary>
	internal abstract class lzk {
		public abstract string SA();

		public abstract string SB();

		public abstract string Sf();

		public virtual lhR SA(lkl state) {
			lhR settings = new lhR();
			settings.Lu("oauthclientid", SA());
			settings.Lu("oauthclientsecret", SB());
			return settings;
		}
	}

	/// <summary>The base of a service partner (BMj): its OAuth application and the request settings it writes (wO).</summary>
	internal abstract class Bln {
		public abstract string SV();

		public abstract string SX();

		public abstract void wO(lkl state, lhR settings);

		public abstract string Sm(lkl state);
	}

	/// <summary>The qualifier a generated query puts before a column: the alias, else the table.</summary>
	internal class ColumnQualifier {
		public virtual string GT(string typeSystemName, string tableName, string alias) {
			return Utils.Coalesce(alias, tableName);
		}
	}

	/// <summary>A condition the criteria layer (CriteriaDataAccess) found: column (U/C), value (P), table (r) and comparison (l).</summary>
	internal class CriteriaCondition {
		private string column;
		private string value;
		private SqlTable table;
		private ComparisonType comparison;

		public void U(string name) { column = name; }
		public string C() { return column; }
		public void P(string text) { value = text; }
		public void r(SqlTable sqlTable) { table = sqlTable; }
		public SqlTable r() { return table; }
		public void l(ComparisonType type) { comparison = type; }
	}

	/// <summary>
	/// The provider's metadata: the request settings of the connection (ApplyParameters, written by the partner BMj),
	/// the entity actions it knows, the JSON body of an INSERT or UPDATE, and its scripts.
	/// </summary>
	internal class MetadataFactory {
		private readonly BMj partner = new BMj();

		public void ApplyParameters(IDataContext context, ParameterSet parameters) {
			partner.wO((lkl)context, parameters);
		}

		/// <summary>The columns the statement sets, as a JSON object (numbers and flags typed, NULL as null).</summary>
		public string BuildRequestBody(IDataContext context) {
			SqlParser parser = (SqlParser)context.GetContextData("query");
			if (parser == null || (parser.GetStatementType() != StatementType.INSERT && parser.GetStatementType() != StatementType.UPDATE)) {
				return null;
			}
			JObject body = new JObject();
			foreach (SqlColumn column in parser.GetStatement().GetColumns()) {
				SqlValue value = column.GetValueExpr().Evaluate();
				switch (value.GetValueType()) {
					case SqlValueType.NULL: body[column.GetColumnName()] = JValue.CreateNull(); break;
					case SqlValueType.NUMBER: body[column.GetColumnName()] = JToken.Parse(value.GetValueAsString("0")); break;
					case SqlValueType.BOOLEAN: body[column.GetColumnName()] = new JValue(value.GetValueAsBool(false)); break;
					default: body[column.GetColumnName()] = new JValue(value.GetValueAsString("")); break;
				}
			}
			return body.ToString(Formatting.None);
		}

		/// <summary>Whether the organization URL is a custom API (its company goes into the address's parameters).</summary>
		public bool IsNavCompany() {
			return partner.P();
		}

		public static bool IsStandardEntity(string name) {
			return BMj.a(name);
		}

		public bool HasAction(string name) {
			return partner.U(name);
		}

		public string GetActionUrlFormat(string name) {
			return partner.g(name);
		}

		internal static string Script(string procedure) {
			string script = MetadataScripts.GetDefault().GetScript(procedure + ".MIROREL");
			if (script == null) {
				throw new MR("", "The procedure [" + procedure + "] is not known.");
			}
			return script;
		}
	}

	internal static class CommandHelper {
		/// <summary>Whether an operation can run: the context has a data connection.</summary>
		public static bool CanExecute(IDataContext context) {
			return context.GetContextData("connection") != null;
		}

		/// <summary>The table of that name (case ignored); unknown: an error when required, else null.</summary>
		public static TableInfo GetTableInfo(IDataContext context, string name, bool required) {
			foreach (TableInfo table in ((BusinessCentralDataConnection)context.GetContextData("connection")).GetTables(null, null, name)) {
				if (Utils.EqualsIgnoreCase(table.GetTableName(), name)) {
					return table;
				}
			}
			if (required) {
				throw new MR("", "The table [" + name + "] does not exist.");
			}
			return null;
		}

		public static string GetStatementName(StatementType type) {
			return type.ToString().ToLowerInvariant();
		}

		/// <summary>The format with each {Name} replaced by its entry's value (URL-encoded).</summary>
		public static string FormatUrl(ItemList<NameValue> entries, string format) {
			foreach (NameValue entry in entries) {
				format = Regex.Replace(format, "\\{" + Regex.Escape(entry.Name) + "\\}", Uri.EscapeDataString(entry.Value ?? ""), RegexOptions.IgnoreCase);
			}
			return format;
		}
	}

	/// <summary>An OData service document: its workspaces and their collections (entity sets).</summary>
	internal class ServiceDocument {
		public readonly List<Workspace> Workspaces = new List<Workspace>();
	}

	internal class Workspace {
		public readonly List<CollectionInfo> Collections = new List<CollectionInfo>();
	}

	internal class CollectionInfo {
		public string Name;
	}

	/// <summary>Reads the service document at the parameters' "url" (its entity sets and singletons).</summary>
	internal class ServiceDocumentCommand : CommandBase, ICommand {
		private readonly ServiceDocument document = new ServiceDocument();

		public void Execute(IDataContext context) {
			Prepare(context);
			Workspace workspace = new Workspace();
			foreach (JToken item in (JArray)OData.Parse(Send(context, "GET", parameters.Get("url"), null))["value"]) {
				if ((string)item["kind"] == null || (string)item["kind"] == "EntitySet" || (string)item["kind"] == "Singleton") {
					workspace.Collections.Add(new CollectionInfo { Name = (string)item["name"] });
				}
			}
			document.Workspaces.Add(workspace);
		}

		public ServiceDocument GetDocument() {
			return document;
		}
	}

	/// <summary>Reads the entity set the parameters name ("url", "entityset"), a row per entity.</summary>
	internal class ODataSearchCommand : CommandBase, ICommand {
		public void Execute(IDataContext context) {
			Prepare(context);
			PushEntities(context, OData.Parse(Send(context, "GET", parameters.Get("url").TrimEnd('/') + "/" + parameters.Get("entityset"), null)));
		}
	}
}
