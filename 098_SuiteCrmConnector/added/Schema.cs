using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>
	/// The base of a schema reader of a cache database (the one the connection's CacheProvider and CacheConnection
	/// properties name): g opens the database, b runs a query there and gives its rows (SchemaReader), t makes the
	/// columns of a table from them (CreateColumnInfo); o writes a log line.
	/// </summary>
	internal abstract class SchemaProviderBase {
		private readonly IDataConnection connection;
		private readonly CacheDatabaseConnection cache;

		protected SchemaProviderBase(IDataConnection connection) {
			this.connection = connection;
			cache = new CacheDatabaseConnection(connection, true);
		}

		public abstract ColumnInfo[] GetColumns(string catalog, string schema, string tableName);

		internal abstract StringList<string> GetPrimaryKeyColumns(string catalog, string schema, string tableName);

		protected internal abstract ColumnInfo CreateColumnInfo(SchemaReader reader, StringList<string> pkList, string catalogColName, string schemaColName, string tableColName);

		protected internal abstract string GetProviderName();

		protected internal abstract SchemaTable CreateSchemaTable(string text, string readOnlyPrefix, LookupTable<string, string> keyInfo);

		protected internal abstract int MapFirebirdTypeToDbType(string typeName);

		protected void g() {
			cache.Connect();
		}

		protected void o(string message, LogCategory category) {
			ILogger logger = connection.GetLogger();
			if(logger != null) {
				logger.Log(3, "[META|" + GetProviderName() + "]", message);
			}
		}

		protected SchemaReader b(string sql, QueryParameterCollection parameters) {
			Dictionary<string, object> values = parameters == null ? null : parameters.ToDictionary(p => "@" + p.GetName().TrimStart('@'), p => p.GetOriginalValue());
			string[] names;
			List<object[]> rows = cache.Read(sql, values, 0, out names);
			return new SchemaReader(names, rows);
		}

		protected ColumnInfo[] t(SchemaReader reader, StringList<string> pkColumns, string catalog, string schema, string tableName) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			while(reader.k()) {
				columns.Add(CreateColumnInfo(reader, pkColumns, catalog, schema, tableName));
			}
			return columns.ToArray();
		}
	}

	/// <summary>
	/// The rows of a schema query, read by column name (case ignored): k moves to the next row, C reads a value, r one
	/// with a fallback for null, U an integer (0 for null), J an integer with a fallback for null.
	/// </summary>
	internal sealed class SchemaReader {
		private readonly string[] names;
		private readonly List<object[]> rows;
		private int position = -1;

		public SchemaReader(string[] names, List<object[]> rows) {
			this.names = names;
			this.rows = rows;
		}

		public bool k() {
			return ++position < rows.Count;
		}

		public object C(string name) {
			int index = Array.FindIndex(names, n => StringUtil.lp(n, name));
			return index < 0 ? null : rows[position][index];
		}

		public object r(string name, object fallback) {
			return C(name) ?? fallback;
		}

		public int U(string name) {
			return J(name, 0);
		}

		public int J(string name, int fallback) {
			object value = C(name);
			return value == null ? fallback : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The description of a table's schema a schema reader gives.</summary>
	internal abstract class SchemaTable {
	}

	/// <summary>A table's schema description.</summary>
	internal sealed class SchemaTableImpl : SchemaTable {
	}
}
