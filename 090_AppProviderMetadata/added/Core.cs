using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal class RedisCommandException : Exception
	{
		public RedisCommandException(string code, string message) : base(message) { Code = code; }
		public RedisCommandException(string code, string message, Exception inner) : base(message, inner) { Code = code; }
		public string Code { get; private set; }
	}

	internal sealed class RedisException : RedisCommandException
	{
		public RedisException(string code, string message) : base(code, message) { }
	}

	/// <summary>An error of a connection that is not ready.</summary>
	internal sealed class ConnectionNotReadyException : RedisCommandException
	{
		public ConnectionNotReadyException(string code, string message) : base(code, message) { }
	}

	/// <summary>Told of an error, and asked whether a retry may follow.</summary>
	internal interface IErrorHandler
	{
		bool TryRecover(Exception error);
		void NotifyError(Exception error);
	}

	/// <summary>The columns of the table a statement names.</summary>
	internal sealed class SqlContext
	{
		private readonly ColumnInfo[] columns;
		public SqlContext(ColumnInfo[] columns) { this.columns = columns ?? new ColumnInfo[0]; }
		public int GetColumnCount() { return columns.Length; }
		public ColumnInfo GetColumnInfo(int index) { return columns[index]; }
		public string GetColumnName(int index) { return columns[index].GetColumnName(); }
		/// <summary>Whether the column is the table's key (RedisKey), the one a condition can choose keys by.</summary>
		public bool dR(string name) { return Find(name) != null && Find(name).GetIsKey(); }
		public string GetExtraInfo(string column, string name) { ColumnInfo info = Find(column); return info == null ? null : info.GetExtraInfo(name); }
		private ColumnInfo Find(string name) {
			foreach (ColumnInfo column in columns) if (ConnectionStringParser.Yr(column.GetColumnName(), name)) return column;
			return null;
		}
	}

	/// <summary>The size, precision and scale of a type code.</summary>
	internal sealed class RedisClient
	{
		private readonly int defaultColumnSize;
		public RedisClient(int defaultColumnSize) { this.defaultColumnSize = defaultColumnSize; }
		public ResultDataType s(int typeCode, string typeName, string size, string scale) {
			ResultDataType type = new ResultDataType();
			switch (typeCode) {
			case 3: type.ColumnSize = 1; type.Precision = 1; break;
			case 5: type.ColumnSize = 10; type.Precision = 10; break;
			case 6: type.ColumnSize = 23; type.Precision = 23; type.Scale = 3; break;
			case 8: type.ColumnSize = 15; type.Precision = 15; break;
			case 11: type.ColumnSize = 10; type.Precision = 10; break;
			default: type.ColumnSize = defaultColumnSize; type.Precision = defaultColumnSize; break;
			}
			return type;
		}
	}

	/// <summary>Turns a reply's text into a column's type.</summary>
	internal sealed class ValueConverter
	{
		public object GetValueAsBoolean(object value, bool fallback) { return value == null ? (object)null : ConnectionStringParser.YY(value.ToString(), fallback); }
		public object GetValueAsDouble(object value, double fallback) { return value == null ? (object)null : ConnectionStringParser.ToDouble(value.ToString(), fallback); }
		public object GetValueAsInt(object value, int fallback) { return value == null ? (object)null : ConnectionStringParser.G(value.ToString(), fallback); }
		public object GetValueAsMIRORELDateTime(object value, object fallback) {
			DateTime date;
			return value != null && DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : fallback;
		}
	}

	/// <summary>The column names a table has (for the query evaluation).</summary>
	internal sealed class ColumnSet
	{
		private readonly ColumnInfo[] columns;
		public ColumnSet(ColumnInfo[] columns) { this.columns = columns; }
		public bool dR(string name) { return new SqlContext(columns).dR(name); }
	}

	/// <summary>The sampled values of a table's columns, and the type each column takes from them.</summary>
	internal sealed class RowBuffer
	{
		internal string[] IgnoredTypes = new string[0];
		public void J(string ignoreTypes) { IgnoredTypes = ConnectionStringParser.Bd(ignoreTypes, true, ","); }
	}

	internal sealed class KeyMetadata
	{
		private readonly RowBuffer options;
		private string type;
		public KeyMetadata(RowBuffer options) { this.options = options; }
		internal void Sample(string value) {
			string sampled = TypeOf(value);
			if (ConnectionStringParser.R(options.IgnoredTypes, sampled, true)) sampled = "string";
			type = type == null || type == sampled ? sampled
				: (type == "integer" && sampled == "double") || (type == "double" && sampled == "integer") ? "double"
				: (type == "date" && sampled == "datetime") || (type == "datetime" && sampled == "date") ? "datetime" : "string";
		}
		private static string TypeOf(string value) {
			long number; double real; DateTime date;
			if (value == null) return "string";
			if (ConnectionStringParser.Yr(value, "true") || ConnectionStringParser.Yr(value, "false")) return "boolean";
			if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return number >= int.MinValue && number <= int.MaxValue ? "integer" : "double";
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) return "double";
			if (DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return "date";
			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) && value.Length >= 10) return "datetime";
			return "string";
		}
		public string v() { return type ?? "string"; }
	}

	internal sealed class RowWriter
	{
		private readonly RowBuffer options;
		private readonly GroupMap<string, KeyMetadata> columns = new GroupMap<string, KeyMetadata>();
		public RowWriter(RowBuffer options) { this.options = options; }
		public void n(string column, string value) {
			if (!columns.ContainsKey(column)) columns.x(column, new KeyMetadata(options));
			columns.J(column).Sample(value);
		}
		public GroupMap<string, KeyMetadata> s() { return columns; }
	}

	/// <summary>A query group's logging position: the child (y) and that child's own position (v).</summary>
	internal sealed class GroupLogPosition
	{
		public int y;
		public object v;
		public GroupLogPosition(int child, object state) { y = child; v = state; }
	}

	/// <summary>The result of a statement that gives no rows, only a count of rows affected.</summary>
	internal sealed class ResultSetFactory : IResultSet
	{
		private int updateCount = -1;
		public ResultSetFactory(DataConnection connection, object owner) { }
		public ResultSetFactory SetUpdateCount(int count) { updateCount = count; return this; }
		public IResultSet Collect() { return this; }
		public bool Previous() { return false; }
		public bool Next() { return false; }
		public bool Absolute(int row) { return false; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return new ColumnInfo[0]; }
		public object GetValue(int colIndex) { throw new IndexOutOfRangeException(); }
		public object GetValue(int colIndex, int dataType) { throw new IndexOutOfRangeException(); }
		public int GetColumnCount() { return 0; }
		public int GetRowsAffected() { return updateCount; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	internal static class EngineCalls
	{
		public static string GetValueAsString(this QueryParameter parameter) { return parameter.GetValueAsString(null); }
		public static string GetOperatorAsString(this SqlCriteria criteria) { return SqlCriteria.GetOperatorAsString(criteria.GetOperator()); }
		public static T[] ToArray<T>(this ItemList<T> list) { return list.R(); }
	}

	/// <summary>The connection-level helpers of the part's data access.</summary>
	internal static class ConnectionParams
	{
		public static QueryParameter FindParameter(QueryParameterCollection parameters, string name) { return parameters.Get(name); }
		public static SqlContext GetContext(IDataConnection connection, string table) { return new SqlContext(connection.GetColumns(null, null, table)); }
		/// <summary>A statement over a temporary table ("#TEMP") is a bulk operation.</summary>
		public static bool Px(SqlStatement statement) {
			string table = statement.GetTableName();
			return table != null && table.EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>True when no schema files are set (Location), so no table definition is looked up.</summary>
		public static bool Y(SQLQuery query, IRedisConnection connection) { return ConnectionStringParser.yt(((IDataConnection)connection).GetConnectionProperty("Location")); }
		/// <summary>A table's definition from the schema files: no reader of those files is here, so none is found.</summary>
		public static TableInfo N(IDataConnection connection, string catalog, string schema, string table, bool views, bool cache) { return null; }
		public static IndexInfo[] b(IRedisConnection connection, string catalog, string schema, string table) { return new IndexInfo[0]; }
		/// <summary>The socket settings given in the connection's Other property ("name=value" lines).</summary>
		public static ItemList<string> Pb(DataConnection connection) {
			ItemList<string> settings = new ItemList<string>();
			foreach (string line in ConnectionStringParser.Bd(connection.GetConnectionProperty("Other"), true, "\n")) settings.Add(line);
			return settings;
		}
		/// <summary>A view definition: the table's name, type and extra information, then one line per column.</summary>
		public static string x(TableInfo table, ColumnInfo[] columns, object a, object b, object c, object d, object e, object f, bool g) {
			StringBuilder text = new StringBuilder();
			text.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\n  <api:info title=\"").Append(table.GetTableName()).Append("\" desc=\"").Append(table.GetRemark()).Append("\" other:keypattern=\"").Append(table.GetExtraInfo("other:keypattern")).Append("\">\n");
			foreach (ColumnInfo column in columns) text.Append("    <attr name=\"").Append(column.GetColumnName()).Append("\" xs:type=\"string\"").Append(column.GetIsKey() ? " key=\"true\"" : "").Append(" />\n");
			return text.Append("  </api:info>\n</api:script>\n").ToString();
		}
	}
}
