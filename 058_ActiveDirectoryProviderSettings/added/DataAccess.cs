using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>How much of the connection a call of a data-access layer needs.</summary>
	internal enum ConnectionCheck {
		Basic,
		Full
	}

	/// <summary>
	/// The base of a layer that holds its data connection: it makes sure the connection is open (EnsureConnection),
	/// and retries a lost connection as often as GetRetryCount allows (Reconnect uses one try).
	/// </summary>
	internal abstract class DataAccessBase {
		/// <summary>Readies the connection before the layers below connect (a directory connection needs nothing).</summary>
		protected void PrepareConnect() {
		}

		/// <summary>Checks the OAuth sign-in before a page (a directory connection signs in on each operation).</summary>
		protected void EnsureOAuth() {
		}

		private readonly IDataConnection connection;
		private int retries = 1;

		protected DataAccessBase(IDataConnection connection) {
			this.connection = connection;
		}

		protected IDataConnection GetConnection() {
			return connection;
		}

		protected void EnsureConnection(ConnectionCheck check) {
			CapabilityConnection data = connection as CapabilityConnection;
			if (data != null && !data.IsOpen()) {
				throw ProviderErrors.CreateErrorWithMessage(500, "The connection is not open.");
			}
		}

		protected int GetRetryCount() {
			return retries;
		}

		protected void Reconnect() {
			retries--;
		}

		protected string GetProperty(string name) {
			return connection.GetConnectionProperty(name);
		}

		public SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return new SpParameterInfo[0];
		}
	}

	/// <summary>The top layer of the chain: it hands every call to the layer below.</summary>
	internal class DataAccessWrapper : ProxyIDataAccess {
		public DataAccessWrapper(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		/// <summary>Runs a parsed query through the chain and gives its rows.</summary>
		internal IResultSet V(SqlParser parser) {
			IDataStatement statement = CreateStatement(new SQLQuery(parser, 1));
			return ExecuteQuery(statement, new QueryParameterCollection(), 0);
		}
	}

	/// <summary>The layer that reads (and keeps) the columns of each table from the layer below.</summary>
	internal class MetadataReader : ProxyIDataAccess {
		private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

		public MetadataReader(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			if (GetNext() == null) {
				return new ColumnInfo[0];
			}
			ColumnInfo[] result;
			if (column != null || !columns.TryGetValue(table ?? "", out result)) {
				result = GetNext().GetColumns(catalog, schema, table, column);
				if (column == null) {
					columns[table ?? ""] = result;
				}
			}
			return result;
		}
	}

	/// <summary>The layer of the enhanced SQL (joins, unions, aggregates run over the rows of the layer below); aaw
	/// turns its trace (k, W) on.</summary>
	internal class EnhancedDataAccess : ProxyIDataAccess {
		internal static bool aaw;

		public EnhancedDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		internal static void k(string message) {
			global::System.Diagnostics.Trace.WriteLine(message);
		}

		internal static void W(Exception error, IResultSet result) {
			if (error != null) {
				k(error.Message);
			}
		}
	}

	/// <summary>
	/// The bottom layer: a statement runs the provider's LDAP table operation (LdapQuery, registered as
	/// MELMETRO.LDAPADOOPS.LDAP) with the connection and the parsed query, and its rows come back as the
	/// statement's columns; the tables are the object classes of the directory's schema and their attributes
	/// the columns.
	/// </summary>
	internal class BaseDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public BaseDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		/// <summary>Reads the entry at the base DN (signing in with the connection's user).</summary>
		public override void TestConnection() {
			Search(null, "BASEOBJECT", "objectClass=*", "objectClass");
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach (DirectorySchema.ObjectClass objectClass in ReadSchema().Classes) {
				if (table == null || string.Equals(table, objectClass.Name, StringComparison.OrdinalIgnoreCase)) {
					tables.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), objectClass.Name, "TABLE", null, objectClass.Description, false, null));
				}
			}
			return tables.ToArray();
		}

		/// <summary>A table's columns: Id (the DN with its server part), DN, RDN, BaseDN, then every attribute the
		/// object class (with its superclasses) must or may have, typed by its syntax (integer, boolean, else text).</summary>
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			DirectorySchema directory = ReadSchema();
			DirectorySchema.ObjectClass objectClass = directory.Find(table);
			if (objectClass == null) {
				if (table != null) {
					throw LdapErrorMessages.CreateException("", "Unrecognized table [{0}].", table);
				}
				return new ColumnInfo[0];
			}
			List<string> names = new List<string> { "Id", "DN", "RDN", "BaseDN" };
			foreach (string attribute in directory.AttributesOf(objectClass)) {
				if (!names.Exists(n => string.Equals(n, attribute, StringComparison.OrdinalIgnoreCase))) {
					names.Add(attribute);
				}
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			for (int i = 0; i < names.Count; i++) {
				if (column != null && !string.Equals(column, names[i], StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				int type = i < 4 ? 16 : directory.TypeOf(names[i]);
				List<string> extra = new List<string> { "other:objectClass", objectClass.Name, "other:ldaptype", type == 12 ? "integer" : type == 3 ? "boolean" : "" };
				columns.Add(new ColumnInfo(i, connection.GetCatalogName(), connection.GetSchemaName(), objectClass.Name, objectClass.Name, names[i], names[i], type, 0, 0, 0, 0, false, false, false, true, i < 4, i == 0, false, null, null, extra));
			}
			return columns.ToArray();
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			StatementType type = parser.GetStatementType();
			foreach (SqlValueExpression parameter in parser.GetStatement().GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			PropertyBag input = new PropertyBag();
			input.ww("action", type == StatementType.SELECT ? "Get" : type == StatementType.INSERT ? "Post" : type == StatementType.UPDATE ? "Merge" : type == StatementType.DELETE ? "Delete" : type.ToString());
			List<PropertyBag> rows = new List<PropertyBag>();
			// A SELECT searches for every column (the row filter reads its WHERE's and ORDER BY's); its LIMIT, with the
			// rows of its OFFSET, goes to the search only where it has no ORDER BY.
			SqlQueryStatement select = parser.GetSelect();
			SqlParser search = parser;
			if (type == StatementType.SELECT) {
				search = (SqlParser)parser.Clone();
				search.GetStatement().SetColumns(new SqlCollection<SqlColumn> { new SqlWildcardColumn() });
				search.GetSelect().SetLimitExpr(select.GetOrderBy().Count > 0 || select.GetLimit() < 0 ? null : new SqlValueExpression(SqlValue.Of(Math.Max(select.GetOffset(), 0) + select.GetLimit())));
			}
			ColumnInfo[] table = GetColumns(null, null, parser.GetStatement().GetTableName(), null);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (SqlColumn selected in parser.GetStatement().GetColumns()) {
				string name = selected.GetColumnName().Trim();
				int found = columns.Count;
				foreach (ColumnInfo info in table) {
					if (name == "*" || string.Equals(name, info.GetColumnName(), StringComparison.OrdinalIgnoreCase)) {
						columns.Add(info);
					}
				}
				if (columns.Count == found && selected is SqlGeneralColumn && type == StatementType.SELECT) {
					throw LdapErrorMessages.CreateException("", "Unrecognized column [{0}] in query for table [{1}].", name, parser.GetStatement().GetTableName());
				}
			}
			// An UPDATE or DELETE by Id changes the entry only where it meets the statement's whole WHERE (read first).
			if ((type == StatementType.UPDATE || type == StatementType.DELETE) && ConnectionHelper.z(parser.GetStatement().GetCriteria(), "ID") != null) {
				SqlParser read = new SqlParser("SELECT * FROM [" + parser.GetStatement().GetTableName() + "]");
				read.GetSelect().SetCriteria(parser.GetStatement().GetCriteria());
				if (!ExecuteQuery(CreateStatement(new SQLQuery(read, 1)), null, behavior).Next()) {
					return new RowResultSet(new ColumnInfo[0], new List<object[]>(), 0);
				}
			}
			LdapQuery query = new LdapQuery();
			query.Execute(new CommandContext(Objects(search), input, rows.Add));
			if (type != StatementType.SELECT) {
				int affected = 0;
				foreach (PropertyBag row in rows) {
					int count;
					if (int.TryParse(row.Ew("@affectedrows"), out count)) {
						affected += count;
					}
				}
				return new RowResultSet(new ColumnInfo[0], new List<object[]>(), affected);
			}
			List<object[]> values = new List<object[]>();
			foreach (PropertyBag row in rows) {
				object[] value = new object[table.Length];
				for (int i = 0; i < table.Length; i++) {
					value[i] = RowFilter.Typed(row.Ew(table[i].GetColumnName()), table[i].GetDataType());
				}
				values.Add(value);
			}
			// The WHERE is checked again where the search's filter left part of it out or widened it.
			SqlQueryStatement local = (SqlQueryStatement)select.Clone();
			if (!query.Translator.HasSkippedFilter()) {
				local.SetCriteria(null);
			}
			return RowFilter.Apply(table, values, local, -1);
		}

		private KeyValueMap<string, object> Objects(SqlParser parser) {
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>();
			objects.Put("connection", connection);
			if (parser != null) {
				objects.Put("query", parser);
			}
			return objects;
		}

		/// <summary>One search through the part's search operation, with the connection's settings (a null DN: the base DN).</summary>
		private PropertyBag[] Search(string dn, string scope, string filter, string attribute) {
			CommandContext context = new CommandContext(Objects(null), new PropertyBag(), row => { });
			PropertyBag search = new PropertyBag();
			LdapOptionsMapper.MapConnectionProperties(context, search);
			search.ww("dn", dn ?? search.Ew("basedn"));
			search.ww("scope", scope);
			search.ww("filter", filter);
			search.ww("limitAttributes", attribute);
			return context.QZ(new LdapSearchOperation(), search);
		}

		/// <summary>The schema the directory publishes (its subschema entry, named on the base entry): object classes and attribute types.</summary>
		private DirectorySchema ReadSchema() {
			PropertyBag[] root = Search(null, "BASEOBJECT", "objectClass=*", "subschemaSubentry");
			string subschema = root.Length > 0 ? root[0].Ew("subschemaSubentry") : null;
			if (string.IsNullOrEmpty(subschema)) {
				return new DirectorySchema(new string[0]);
			}
			PropertyBag[] entries = Search(subschema, "BASEOBJECT", "objectClass=*", "objectClasses");
			PropertyBag[] types = Search(subschema, "BASEOBJECT", "objectClass=*", "attributeTypes");
			List<string> definitions = new List<string>();
			List<string> attributes = new List<string>();
			if (entries.Length > 0) {
				for (int i = 0; i < entries[0].EL("objectClasses"); i++) {
					definitions.Add(entries[0].wQ("objectClasses", i));
				}
			}
			for (int i = 0; types.Length > 0 && i < types[0].EL("attributeTypes"); i++) {
				attributes.Add(types[0].wQ("attributeTypes", i));
			}
			return new DirectorySchema(definitions, attributes);
		}
	}

	/// <summary>The object classes of a directory schema, read from their definitions (RFC 4512: NAME, DESC, SUP,
	/// MUST, MAY).</summary>
	internal sealed class DirectorySchema {
		internal sealed class ObjectClass {
			internal string Name;
			internal string Description;
			internal List<string> Superiors = new List<string>();
			internal List<string> Attributes = new List<string>();
		}

		internal readonly List<ObjectClass> Classes = new List<ObjectClass>();
		private readonly Dictionary<string, string> syntaxes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The object classes, and each attribute type's SYNTAX (else its SUP) by every NAME.</summary>
		public DirectorySchema(IEnumerable<string> definitions, IEnumerable<string> attributeTypes) : this(definitions) {
			foreach (string definition in attributeTypes) {
				List<string> syntax = definition == null ? new List<string>() : Field(definition, "SYNTAX");
				List<string> superior = definition == null ? new List<string>() : Field(definition, "SUP");
				foreach (string name in definition == null ? new List<string>() : Field(definition, "NAME")) {
					syntaxes[name] = syntax.Count > 0 ? syntax[0].Split('{')[0] : superior.Count > 0 ? superior[0] : null;
				}
			}
		}

		/// <summary>The DbType code of an attribute by its syntax (followed through SUP): Int64 for Integer, Boolean for
		/// Boolean, else String.</summary>
		internal int TypeOf(string attribute) {
			for (int depth = 0; depth < 10 && attribute != null && syntaxes.ContainsKey(attribute); depth++) {
				attribute = syntaxes[attribute];
			}
			return attribute == "1.3.6.1.4.1.1466.115.121.1.27" ? 12 : attribute == "1.3.6.1.4.1.1466.115.121.1.7" ? 3 : 16;
		}

		public DirectorySchema(IEnumerable<string> definitions) {
			foreach (string definition in definitions) {
				if (definition == null) {
					continue;
				}
				ObjectClass objectClass = new ObjectClass();
				List<string> names = Field(definition, "NAME");
				if (names.Count == 0) {
					continue;
				}
				objectClass.Name = names[0];
				List<string> description = Field(definition, "DESC");
				objectClass.Description = description.Count > 0 ? description[0] : null;
				objectClass.Superiors = Field(definition, "SUP");
				objectClass.Attributes.AddRange(Field(definition, "MUST"));
				objectClass.Attributes.AddRange(Field(definition, "MAY"));
				Classes.Add(objectClass);
			}
		}

		internal ObjectClass Find(string name) {
			return Classes.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The attributes of a class and of its superclasses.</summary>
		internal List<string> AttributesOf(ObjectClass objectClass) {
			List<string> result = new List<string>();
			List<string> seen = new List<string>();
			Collect(objectClass, result, seen);
			return result;
		}

		private void Collect(ObjectClass objectClass, List<string> result, List<string> seen) {
			if (objectClass == null || seen.Contains(objectClass.Name)) {
				return;
			}
			seen.Add(objectClass.Name);
			result.AddRange(objectClass.Attributes);
			foreach (string superior in objectClass.Superiors) {
				Collect(Find(superior), result, seen);
			}
		}

		/// <summary>The values of a field: one quoted text or word, or a list in parentheses joined by $.</summary>
		private static List<string> Field(string definition, string keyword) {
			List<string> values = new List<string>();
			int position = definition.IndexOf(" " + keyword + " ", StringComparison.Ordinal);
			if (position < 0) {
				return values;
			}
			string rest = definition.Substring(position + keyword.Length + 2).TrimStart();
			string text;
			if (rest.StartsWith("(")) {
				text = rest.Substring(1, rest.IndexOf(')') - 1);
			} else if (rest.StartsWith("'")) {
				text = rest.Substring(0, rest.IndexOf('\'', 1) + 1);
			} else {
				int end = rest.IndexOf(' ');
				text = end < 0 ? rest : rest.Substring(0, end);
			}
			foreach (string part in text.Split(new char[] { '$', ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				values.Add(part.Trim('\''));
			}
			if (text.StartsWith("'")) {
				values.Clear();
				values.Add(text.Trim('\''));
			}
			return values;
		}
	}

	/// <summary>The part's helpers on connections, statements and column types.</summary>
	internal static class ConnectionHelper {
		/// <summary>The behaviour flags of a command behaviour.</summary>
		internal static int g(global::System.Data.CommandBehavior behavior) {
			return (int)behavior;
		}

		/// <summary>A table's columns through the data connection.</summary>
		internal static ColumnInfo[] g(IDataConnection connection, string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}

		internal static TableMetadata C(IDataConnection connection, string catalog, string schema, string table) {
			return new TableMetadata(connection.GetColumns(catalog, schema, table));
		}

		/// <summary>The query as the evaluator runs it (functions resolved by the connection's resolver, when it has one).</summary>
		internal static SQLQuery j(SQLQuery query, IFunctionResolver resolver) {
			return query;
		}

		/// <summary>The DbType of an engine type code.</summary>
		internal static global::System.Data.DbType hF(int dataType) {
			switch (dataType) {
				case 1: return global::System.Data.DbType.Binary;
				case 3: return global::System.Data.DbType.Boolean;
				case 5: return global::System.Data.DbType.Date;
				case 6: return global::System.Data.DbType.DateTime;
				case 7: return global::System.Data.DbType.Decimal;
				case 8: return global::System.Data.DbType.Double;
				case 9: return global::System.Data.DbType.Guid;
				case 11: return global::System.Data.DbType.Int32;
				case 12: return global::System.Data.DbType.Int64;
				case 17: return global::System.Data.DbType.Time;
			}
			return global::System.Data.DbType.String;
		}

		internal static global::System.Data.DbType GetDbType(Type type) {
			return k(type);
		}

		internal static string GetTypeName(global::System.Data.DbType type) {
			return type.ToString().ToLowerInvariant();
		}

		/// <summary>The columns of the statement's table.</summary>
		internal static TableMetadata s(ICommandContext context, string table) {
			return new TableMetadata(((IDataConnection)context.Ea("connection")).GetColumns(null, null, table));
		}

		/// <summary>Copies the connection's properties into a request.</summary>
		internal static void m(PropertyBag properties, IDataConnection connection) {
			foreach (string name in connection.ListConnectionPropertyNames()) {
				string value = connection.GetConnectionProperty(name);
				if (!string.IsNullOrEmpty(value) && properties.Ew(name) == null) {
					properties.ww(name, value);
				}
			}
		}

		/// <summary>The value a criteria compares a column with by =, in the criteria's AND terms; null when none.</summary>
		internal static string z(SqlExpression criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				if (condition.GetLogicOp() != SqlLogicalOperator.And) {
					return null;
				}
				return z(condition.GetLeft(), column) ?? z(condition.GetRight(), column);
			}
			SqlCriteria term = criteria as SqlCriteria;
			if (term != null && term.GetOperator() == ComparisonType.EQUAL && string.Equals(term.GetResolvedLeftName(), column, StringComparison.OrdinalIgnoreCase)) {
				SqlValueExpression value = term.GetRight() as SqlValueExpression;
				if (value != null) {
					object parameter = value.IsParameter() ? value.GetParameterValue() : value.GetValue().GetOriginalValue();
					return parameter == null ? null : Convert.ToString(parameter);
				}
			}
			return null;
		}

		/// <summary>The DbType of a .NET type.</summary>
		internal static global::System.Data.DbType k(Type type) {
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean: return global::System.Data.DbType.Boolean;
				case TypeCode.DateTime: return global::System.Data.DbType.DateTime;
				case TypeCode.Decimal: return global::System.Data.DbType.Decimal;
				case TypeCode.Double: return global::System.Data.DbType.Double;
				case TypeCode.Single: return global::System.Data.DbType.Single;
				case TypeCode.Int16: return global::System.Data.DbType.Int16;
				case TypeCode.Int32: return global::System.Data.DbType.Int32;
				case TypeCode.Int64: return global::System.Data.DbType.Int64;
				case TypeCode.Byte: return global::System.Data.DbType.Byte;
			}
			return type == typeof(byte[]) ? global::System.Data.DbType.Binary : type == typeof(Guid) ? global::System.Data.DbType.Guid : global::System.Data.DbType.String;
		}
	}
}
