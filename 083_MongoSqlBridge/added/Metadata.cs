using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// Reads the schema of a database's collections: databases (d), collections (GetTables, uB), views
	/// (GetTableInfos, uw), the columns of a collection found in its documents (GetColumns, YX, GetEmptyColumns,
	/// GetColumnInfosByName) and the columns of a statement (GetColumnInfos, Yp, GetResultColumns,
	/// GetProjectedColumns). Each reader answers under one of those names; a call under another name of the
	/// same question reaches it.
	/// </summary>
	internal abstract class ColumnInfoProviderBase {
		public static readonly string[] FirstBatchField = { "cursor.firstBatch" };
		public static readonly string[] NextBatchField = { "cursor.nextBatch" };
		public static readonly string[] g = FirstBatchField;
		public static readonly string[] f = NextBatchField;
		/// <summary>The fields of a write reply: ok and the count of documents.</summary>
		public static readonly string[] c = { "ok", "n" };
		/// <summary>The extra information of a view.</summary>
		public static readonly IList<string> t = new List<string> { "other:NativeTableType", "View" };

		private static readonly string[] BsonTypeNames = { "", "double", "string", "object", "array", "binData", "undefined", "objectId", "bool", "date", "null", "regex", "dbPointer", "javascript", "symbol", "javascriptWithScope", "int", "timestamp", "long", "decimal" };

		protected internal readonly Connection dns;
		protected internal readonly string P;
		protected internal readonly CommandContext dnt;
		protected internal RowSourceBase w;
		protected internal readonly object JsonSettings = null;

		protected ColumnInfoProviderBase(Connection connection, string catalog) {
			dns = connection;
			P = catalog;
			dnt = connection == null ? null : connection.GetContext();
		}

		protected internal Connection ConnectionInfo {
			get { return dns; }
		}

		protected internal string Catalog {
			get { return P; }
		}

		/// <summary>The BSON type name of the code.</summary>
		public static string n(int type) {
			return type >= 0 && type < BsonTypeNames.Length ? BsonTypeNames[type] : "";
		}

		/// <summary>The BSON type code of the name (-1 when unknown).</summary>
		public static int a(string name) {
			return Array.FindIndex(BsonTypeNames, x => x.Length > 0 && StringHelper.lH(x, name));
		}

		/// <summary>Whether the type name is BSON's string type.</summary>
		public static bool e(string name) {
			return StringHelper.lH("string", name);
		}

		/// <summary>Reads documents from the source given (instead of a query of the collection).</summary>
		public void y(RowSourceBase source) {
			w = source;
		}

		/// <summary>The databases.</summary>
		public SchemaInfo[] d() {
			DocumentListReader reply = new CommandFactory(dns).RunCommand("listDatabases", MessageFactory.V);
			ResponseElement databases = reply.GetDocuments().Get(0).Find("databases");
			List<SchemaInfo> schemas = new List<SchemaInfo>();
			for (int i = 0; databases != null && i < databases.ChildCount(); i++) {
				ResponseElement name = databases.GetChild(i).Find("name");
				if (name != null) {
					schemas.Add(new SchemaInfo(P, (string)name.Value, null));
				}
			}
			return schemas.ToArray();
		}

		private bool Answers(string name) {
			System.Reflection.MethodInfo method = GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			return method != null && method.DeclaringType != typeof(ColumnInfoProviderBase);
		}

		// Collections
		public virtual TableInfo[] GetTables(string database) {
			return Answers("uB") ? uB(database) : ListTables(database, "collection", "TABLE");
		}

		protected internal virtual TableInfo[] uB(string database) {
			return Answers("GetTables") ? GetTables(database) : ListTables(database, "collection", "TABLE");
		}

		// Views
		protected internal virtual TableInfo[] GetTableInfos(string database) {
			return Answers("uw") ? uw(database) : ListTables(database, "view", "VIEW");
		}

		protected internal virtual TableInfo[] uw(string database) {
			return Answers("GetTableInfos") ? GetTableInfos(database) : ListTables(database, "view", "VIEW");
		}

		private TableInfo[] ListTables(string database, string kind, string tableType) {
			TableListQuery query = new TableListQuery();
			query.SetCatalog(P);
			query.SetDatabase(database);
			query.SetConnection(dns);
			return tableType == "VIEW" ? query.GetTableInfos() : query.GetTables();
		}

		// Columns of a collection
		protected internal virtual ColumnInfo[] GetColumns(string database, string table) {
			return TableColumns("GetColumns", database, table);
		}

		protected internal virtual ColumnInfo[] YX(string database, string table) {
			return TableColumns("YX", database, table);
		}

		protected internal virtual ColumnInfo[] GetEmptyColumns(string database, string table) {
			return TableColumns("GetEmptyColumns", database, table);
		}

		protected internal virtual ColumnInfo[] GetColumnInfosByName(string database, string table) {
			return TableColumns("GetColumnInfosByName", database, table);
		}

		private ColumnInfo[] TableColumns(string caller, string database, string table) {
			if (caller != "GetColumns" && Answers("GetColumns")) {
				return GetColumns(database, table);
			}
			if (caller != "YX" && Answers("YX")) {
				return YX(database, table);
			}
			if (caller != "GetEmptyColumns" && Answers("GetEmptyColumns")) {
				return GetEmptyColumns(database, table);
			}
			if (caller != "GetColumnInfosByName" && Answers("GetColumnInfosByName")) {
				return GetColumnInfosByName(database, table);
			}
			return ScanColumns(database, table);
		}

		/// <summary>The columns found in the collection's documents (up to RowScanDepth of them).</summary>
		protected virtual ColumnInfo[] ScanColumns(string database, string table) {
			RowSourceBase source = w ?? new LazyRowSource(dns, database, table);
			TableSchema schema = new TableSchema(table);
			int scanned = 0;
			while ((dnt.dpo <= 0 || scanned < dnt.dpo) && source.Next()) {
				AddColumns(schema, source.Current(), "");
				scanned++;
			}
			return BuildColumnInfos(schema, P, database).ToArray(typeof(ColumnInfo));
		}

		/// <summary>Adds the document's fields (objects flattened into dotted names when FlattenObjects is set).</summary>
		protected void AddColumns(TableSchema schema, ResponseElement document, string prefix) {
			for (int i = 0; i < document.ChildCount(); i++) {
				ResponseElement field = document.GetChild(i);
				string name = prefix + field.Name;
				if (field.Type == 3 && dnt.FlattenObjects) {
					AddColumns(schema, field, name + dnt.dpm);
					continue;
				}
				schema.Add(name, field.Type);
			}
		}

		/// <summary>The columns of the schema, in order.</summary>
		protected internal static ItemList<ColumnInfo> BuildColumnInfos(TableSchema schema, string catalog, string database) {
			ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();
			int ordinal = 0;
			foreach (SchemaColumn column in schema.Columns) {
				int dataType = DataType(column.BsonType);
				List<string> extra = new List<string> { "__SOURCE_BSON_TYPE_NAME", n(column.BsonType) };
				columns.Add(new ColumnInfo(ordinal++, catalog, database, schema.Name, column.Name, dataType, TypeSizeResolver.y(dataType), 0, 0, false, false, false, !column.IsKey, false, column.IsKey, false, null, null, extra));
			}
			return columns;
		}

		/// <summary>The data type (a System.Data.DbType code) of a BSON type.</summary>
		public static int DataType(int bsonType) {
			switch (bsonType) {
			case 1: return (int)DbType.Double;
			case 8: return (int)DbType.Boolean;
			case 9: return (int)DbType.DateTime;
			case 16: return (int)DbType.Int32;
			case 18: return (int)DbType.Int64;
			case 19: return (int)DbType.Decimal;
			case 5: return (int)DbType.Binary;
			default: return (int)DbType.String;
			}
		}

		// Columns of a statement
		protected internal virtual ColumnInfo[] GetColumnInfos(string database, object query) {
			return QueryColumns("GetColumnInfos", database, query);
		}

		protected internal virtual ColumnInfo[] Yp(string database, object query) {
			return QueryColumns("Yp", database, query);
		}

		protected internal virtual ColumnInfo[] GetResultColumns(string database, object query) {
			return QueryColumns("GetResultColumns", database, query);
		}

		protected internal virtual ColumnInfo[] GetProjectedColumns(string database, object query) {
			return QueryColumns("GetProjectedColumns", database, query);
		}

		private ColumnInfo[] QueryColumns(string caller, string database, object query) {
			if (caller != "GetColumnInfos" && Answers("GetColumnInfos")) {
				return GetColumnInfos(database, query);
			}
			if (caller != "Yp" && Answers("Yp")) {
				return Yp(database, query);
			}
			if (caller != "GetResultColumns" && Answers("GetResultColumns")) {
				return GetResultColumns(database, query);
			}
			if (caller != "GetProjectedColumns" && Answers("GetProjectedColumns")) {
				return GetProjectedColumns(database, query);
			}
			SqlStatement statement = (SqlStatement)query;
			return PickColumns(TableColumns(caller, database, statement.GetTableName()), statement);
		}

		/// <summary>The statement's columns among the table's (all of them for "*").</summary>
		protected internal static ColumnInfo[] PickColumns(ColumnInfo[] all, SqlStatement statement) {
			List<ColumnInfo> picked = new List<ColumnInfo>();
			foreach (SqlColumn column in statement.GetColumns()) {
				if (column is SqlWildcardColumn) {
					picked.AddRange(all);
					continue;
				}
				ColumnInfo match = Array.Find(all, c => StringHelper.lH(c.GetColumnName(), column.GetColumnName()));
				if (match == null) {
					throw new NotFoundException("getColumns", "The column '" + column.GetColumnName() + "' doesn't exist.");
				}
				picked.Add(MetaInfo.CreateFrom(picked.Count, match.GetTableName(), match.GetTableName(), match.GetColumnName(), column.GetAlias() ?? match.GetColumnName(), match));
			}
			return picked.ToArray();
		}

		/// <summary>The procedures: the provider has none.</summary>
		public SpInfo[] I(string schema) {
			return new SpInfo[0];
		}

		public SpParameterInfo[] YD(string schema, string procedure) {
			return new SpParameterInfo[0];
		}
	}

	/// <summary>Reads a collection's columns from its documents, and a JSON schema's columns.</summary>
	internal class ColumnInfoProvider : ColumnInfoProviderBase {
		public ColumnInfoProvider(Connection connection, string catalog) : base(connection, catalog) {
		}

		/// <summary>Gives the schema's columns the types of a "$jsonSchema" document's properties.</summary>
		public static void ApplySchema(TableSchema schema, ResponseElement root) {
			ResponseElement json = root.Find("$jsonSchema") ?? root;
			ResponseElement properties = json.Find("properties");
			for (int i = 0; properties != null && i < properties.ChildCount(); i++) {
				ResponseElement property = properties.GetChild(i);
				ResponseElement bsonType = property.Find("bsonType");
				string typeName = bsonType == null ? "string" : bsonType.Type == 4 ? FirstType(bsonType) : (string)bsonType.Value;
				schema.Add(property.Name, Math.Max(a(typeName), 2));
			}
		}

		private static string FirstType(ResponseElement types) {
			for (int i = 0; i < types.ChildCount(); i++) {
				string name = (string)types.GetChild(i).Value;
				if (!StringHelper.lH("null", name)) {
					return name;
				}
			}
			return "string";
		}
	}

	/// <summary>The columns of an array of a collection ("collection.array"), read from the array's items.</summary>
	internal class ColumnResolverBasic : ColumnInfoProvider {
		public ColumnResolverBasic(Connection connection, string catalog) : base(connection, catalog) {
		}

		protected override ColumnInfo[] ScanColumns(string database, string table) {
			ProjectionSpec spec = ProjectionSpec.d(new SqlTable(table));
			RowSourceBase source = w ?? new LazyRowSource(dns, database, spec.R);
			TableSchema schema = new TableSchema(table);
			schema.Add("_id", 7);
			schema.Add(dnt.ArrayIndexColumn, 16);
			int scanned = 0;
			while ((dnt.dpo <= 0 || scanned < dnt.dpo) && source.Next()) {
				ResponseElement array = RowHelpers.Find(source.Current(), spec.drg);
				for (int i = 0; array != null && i < array.ChildCount(); i++) {
					ResponseElement item = array.GetChild(i);
					if (item.Type == 3) {
						AddColumns(schema, item, "");
					} else {
						schema.Add(spec.drg.Children.Get(0).Path, item.Type);
					}
				}
				scanned++;
			}
			return BuildColumnInfos(schema, P, database).ToArray(typeof(ColumnInfo));
		}
	}

	/// <summary>The columns of a nested array of a collection.</summary>
	internal sealed class ColumnResolverExtended : ColumnResolverBasic {
		public ColumnResolverExtended(Connection connection, string catalog) : base(connection, catalog) {
		}
	}

	/// <summary>The columns of a statement from the connection's metadata of its table.</summary>
	internal sealed class ColumnInfoResolver : ColumnInfoProviderBase {
		private readonly IDataConnection dataConnection;

		public ColumnInfoResolver(IDataConnection dataConnection, Connection connection, string catalog) : base(connection, catalog) {
			this.dataConnection = dataConnection;
		}

		protected internal override ColumnInfo[] GetColumnInfos(string database, object query) {
			SqlStatement statement = (SqlStatement)query;
			return PickColumns(dataConnection.GetColumns(null, statement.GetTable().GetSchema() ?? database, statement.GetTableName()), statement);
		}
	}

	/// <summary>A table's columns with their BSON types, in the order first seen.</summary>
	internal sealed class TableSchema {
		public readonly string Name;
		public readonly ItemList<SchemaColumn> Columns = new ItemList<SchemaColumn>();

		public TableSchema(string name) {
			Name = name;
		}

		/// <summary>Adds the column, or gives it the string type when a document has another type for it (numbers of two types: the wider one, decimal, double, then long).</summary>
		public void Add(string name, int bsonType) {
			foreach (SchemaColumn column in Columns) {
				if (column.Name == name) {
					if (column.BsonType == 0 || column.BsonType == 10) {
						column.BsonType = bsonType;
					} else if (column.BsonType != bsonType && bsonType != 10) {
						bool numbers = Array.IndexOf(new[] { 1, 16, 18, 19 }, column.BsonType) >= 0 && Array.IndexOf(new[] { 1, 16, 18, 19 }, bsonType) >= 0;
						column.BsonType = !numbers ? 2 : column.BsonType == 19 || bsonType == 19 ? 19 : column.BsonType == 1 || bsonType == 1 ? 1 : 18;
					}
					return;
				}
			}
			SchemaColumn added = new SchemaColumn(name, name == "_id");
			added.BsonType = bsonType;
			Columns.Add(added);
		}
	}

	/// <summary>A column of a table schema.</summary>
	internal sealed class SchemaColumn {
		public readonly string Name;
		public readonly bool IsKey;
		public int BsonType;

		public SchemaColumn(string name, bool isKey) {
			Name = name;
			IsKey = isKey;
		}
	}

	/// <summary>The collections or views of a database (listCollections).</summary>
	internal sealed class TableListQuery {
		private string catalog;
		private string database;
		private Connection connection;

		public void SetCatalog(string value) {
			catalog = value;
		}

		public void SetDatabase(string value) {
			database = value;
		}

		public void SetConnection(Connection value) {
			connection = value;
		}

		public TableInfo[] GetTables() {
			return List("collection", "TABLE");
		}

		public TableInfo[] GetTableInfos() {
			return List("view", "VIEW");
		}

		private TableInfo[] List(string kind, string tableType) {
			ResultSetEnumerator rows = new CommandFactory(connection).RunCursorCommand("listCollections", ColumnSelector.CreateMany(new[] { "name", "type" }, new[] { "name", "type" }), database);
			List<TableInfo> tables = new List<TableInfo>();
			while (rows.MoveNext()) {
				string type = (string)rows.GetValue(1);
				if (StringHelper.lH(kind, type ?? "collection")) {
					tables.Add(new TableInfo(catalog, database, (string)rows.GetValue(0), tableType, null, null, false, null));
				}
			}
			return tables.ToArray();
		}
	}

	/// <summary>Tables collected from several databases.</summary>
	internal class MetadataCollector {
		private readonly List<TableInfo> tables = new List<TableInfo>();

		public void I(TableInfo[] found) {
			tables.AddRange(found);
		}

		public TableInfo[] e() {
			return tables.ToArray();
		}
	}

	/// <summary>Schemas collected one by one.</summary>
	internal sealed class SchemaListBuilder {
		private readonly List<SchemaInfo> schemas = new List<SchemaInfo>();

		public void r(SchemaInfo schema) {
			schemas.Add(schema);
		}

		public SchemaInfo[] m() {
			return schemas.ToArray();
		}
	}

	/// <summary>Reads JSON into an element tree (objects 3, arrays 4, strings 2, numbers 1, booleans 8, null 10).</summary>
	internal abstract class JsonReaderBase {
		private ResponseElement root;
		private string path = "";

		public void SetPath(string value) {
			path = value;
		}

		public void Parse(string json) {
			int at = 0;
			root = ReadValue(json, ref at, null);
		}

		public ResponseElement GetRoot() {
			return root;
		}

		private static void SkipSpace(string json, ref int at) {
			while (at < json.Length && char.IsWhiteSpace(json[at])) {
				at++;
			}
		}

		private static ResponseElement ReadValue(string json, ref int at, string name) {
			SkipSpace(json, ref at);
			ResponseElement element = new ResponseElement { Name = name };
			char c = json[at];
			if (c == '{' || c == '[') {
				bool array = c == '[';
				element.Type = array ? 4 : 3;
				at++;
				SkipSpace(json, ref at);
				int index = 0;
				while (json[at] != (array ? ']' : '}')) {
					string childName = array ? (index++).ToString(CultureInfo.InvariantCulture) : null;
					if (!array) {
						childName = ReadString(json, ref at);
						SkipSpace(json, ref at);
						at++; // ':'
					}
					element.AddChild(ReadValue(json, ref at, childName));
					SkipSpace(json, ref at);
					if (json[at] == ',') {
						at++;
						SkipSpace(json, ref at);
					}
				}
				at++;
			} else if (c == '"') {
				element.Type = 2;
				element.Value = ReadString(json, ref at);
			} else if (json.Substring(at).StartsWith("true", StringComparison.Ordinal) || json.Substring(at).StartsWith("false", StringComparison.Ordinal)) {
				element.Type = 8;
				element.Value = c == 't';
				at += c == 't' ? 4 : 5;
			} else if (json.Substring(at).StartsWith("null", StringComparison.Ordinal)) {
				element.Type = 10;
				at += 4;
			} else {
				int start = at;
				while (at < json.Length && "+-.eE0123456789".IndexOf(json[at]) >= 0) {
					at++;
				}
				element.Type = 1;
				element.Value = double.Parse(json.Substring(start, at - start), CultureInfo.InvariantCulture);
			}
			return element;
		}

		private static string ReadString(string json, ref int at) {
			StringBuilder sb = new StringBuilder();
			at++;
			while (json[at] != '"') {
				char c = json[at++];
				if (c == '\\') {
					char e = json[at++];
					switch (e) {
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(json.Substring(at, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture)); at += 4; break;
					default: sb.Append(e); break;
					}
				} else {
					sb.Append(c);
				}
			}
			at++;
			return sb.ToString();
		}
	}

	internal sealed class JsonParser : JsonReaderBase {
	}

	/// <summary>The column size, precision and scale of a data type.</summary>
	internal class TypeInfoProvider {
		public ResultDataType y(int dataType, int columnSize, int precision, int scale) {
			ResultDataType result = new ResultDataType();
			result.ColumnSize = columnSize > 0 ? columnSize : TypeSizeResolver.y(dataType);
			result.Precision = precision > 0 ? precision : 0;
			result.Scale = scale > 0 ? scale : 0;
			return result;
		}
	}

	internal sealed class DefaultTypeInfoProvider : TypeInfoProvider {
		public DefaultTypeInfoProvider(object options) {
		}
	}

	/// <summary>
	/// The table of a statement that names an array of a collection ("collection.array"): the collection (R)
	/// and the array's path, a group of its one chain (drg).
	/// </summary>
	internal sealed class ProjectionSpec {
		public readonly string R;
		public readonly ColumnSelector drg;

		private ProjectionSpec(string collection, ColumnSelector path) {
			R = collection;
			drg = path;
		}

		/// <summary>Whether the array is nested in another array or document.</summary>
		public bool e() {
			return !drg.Children.Get(0).IsTerminal;
		}

		/// <summary>The spec of a table named "collection.array[.more]".</summary>
		public static ProjectionSpec d(SqlTable table) {
			string name = table.GetName();
			int dot = name.IndexOf('.');
			string collection = dot < 0 ? name : name.Substring(0, dot);
			string path = dot < 0 ? name : name.Substring(dot + 1);
			ColumnSelector group = new ColumnSelector();
			group.Children.Add(ColumnSelector.r(new[] { path }, new[] { path }));
			return new ProjectionSpec(collection, group);
		}

		/// <summary>The spec of the table when it names an array of a collection, else null.</summary>
		public static ProjectionSpec r(SqlTable table, IDataConnection connection) {
			if (table == null || table.GetName() == null || table.GetName().IndexOf('.') < 0 || connection == null) {
				return null;
			}
			string schema = table.GetSchema() ?? connection.GetConnectionProperty("Database");
			return ColumnBinder.c(connection, schema, table.GetName()) == CollectionKind.ArrayObject ? d(table) : null;
		}
	}

	/// <summary>Metadata and parameter lookups through the data connection.</summary>
	internal static class ParameterLookup {
		/// <summary>The columns of the table.</summary>
		public static ColumnCatalog y(IDataConnection connection, string catalog, string schema, string table) {
			return new ColumnCatalog(connection.GetColumns(catalog, schema, table));
		}

		/// <summary>The indexes of the table: the provider reports none.</summary>
		public static IndexInfo[] a(ExtendedConnection connection, string catalog, string schema, string table) {
			return new IndexInfo[0];
		}

		/// <summary>The parameter with the name (null when none).</summary>
		public static QueryParameter n(QueryParameterCollection parameters, string name) {
			return parameters.Get(name);
		}

		/// <summary>The table, else NotFoundException.</summary>
		public static TableInfo W(IDataConnection connection, string catalog, string schema, string table, bool views, bool ignoreCase) {
			foreach (TableInfo info in connection.GetTables(catalog, schema, table)) {
				if (ignoreCase ? StringHelper.lH(info.GetTableName(), table) : info.GetTableName() == table) {
					return info;
				}
			}
			throw new NotFoundException("getTable", "The table '" + table + "' doesn't exist.");
		}
	}

	/// <summary>The part's names for the engine's ItemList members.</summary>
	internal static class ItemListMoreExtensions {
		/// <summary>Adds the items of the other list.</summary>
		public static void b<T>(this ItemList<T> list, ItemList<T> items) {
			foreach (T item in items) {
				list.Add(item);
			}
		}

		public static IStringEnumerator<T> Enumerate<T>(this ItemList<T> list) {
			return new IStringEnumerator<T>(list);
		}

		/// <summary>The items as an array.</summary>
		public static T[] v<T>(this ItemList<T> list) {
			return list.ToArray(typeof(T));
		}
	}
}
