using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using fx220L;

namespace EvdeFen.Sql
{
	/// <summary>
	/// The base of the provider's public connection: its connection string, its property map (_connectionProps), the
	/// driver session (_DataConnection) that runs statements, and its events. Open runs the connection's licence check
	/// (ValidateMode) before the session connects.
	/// </summary>
	public abstract class Connection : DbConnection
	{
		public delegate void LogHandler(object sender, string message);

		protected internal string connectionString = "";
		internal MConnection _DataConnection;
		internal ConnectionProperties _connectionProps = new ConnectionProperties();
		internal LogHandler _Log;
		internal Delegate _SyncTransformSchema;
		internal Delegate _SyncTransformRow;
		internal object ExcelOnlineCustomLogger;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract MConnection DataConnection { get; }

		internal abstract void Initialize();

		public override void Open() {
			MConnection session = DataConnection;
			((System.Data.CData.ExcelOnline.ExcelOnlineConnection)this).ValidateMode();
			session.Open();
		}

		public override void Close() {
			if (_DataConnection != null) {
				_DataConnection.Close();
			}
		}

		/// <summary>The last row the last operation gave.</summary>
		internal Hashtable GetLastResponse() {
			return _DataConnection == null ? new Hashtable() : _DataConnection.LastResult;
		}

		internal void TestConnect() {
			if (State != ConnectionState.Open) {
				Open();
			}
			_DataConnection.Access.TestConnection();
		}

		/// <summary>The schema collections: MetaDataCollections, Tables and Columns (restrictions: catalog, schema, table).</summary>
		internal DataTable GetSchemaInternal(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			string schema = restrictions != null && restrictions.Length > 1 ? restrictions[1] : null;
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable result = new DataTable(collection);
			if (bh.GF(collection, System.Data.CData.ExcelOnline.CollectionNames.MetaDataCollections)) {
				result.Columns.Add("CollectionName");
				result.Rows.Add("Tables");
				result.Rows.Add("Columns");
			} else if (bh.GF(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				foreach (TableInfo info in _DataConnection.GetTables(null, schema, table)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (bh.GF(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				result.Columns.Add("IS_KEY", typeof(bool));
				foreach (TableInfo info in _DataConnection.GetTables(null, schema, table)) {
					foreach (ColumnInfo column in _DataConnection.GetColumns(null, schema, info.GetTableName())) {
						result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), column.GetColumnName(), column.GetDataTypeName(), column.GetIsKey());
					}
				}
			} else {
				throw new ArgumentException("The schema collection " + collection + " is not known.");
			}
			return result;
		}

		/// <summary>A development command (name=value pairs): each pair is set as a connection property.</summary>
		internal string __Config(System.Data.CData.ExcelOnline.CDataEntity statement) {
			foreach (KeyValuePair<string, string> pair in statement.Pairs) {
				_connectionProps.Set(PCL.StringUtil.NormalizeCase(pair.Key), pair.Value);
				if (_DataConnection != null) {
					_DataConnection.SetConnectionProperty(PCL.StringUtil.NormalizeCase(pair.Key), pair.Value);
				}
			}
			return "";
		}
	}

	/// <summary>The connection's properties by their case-normalized names (the engine's KeyValueMap).</summary>
	internal sealed class ConnectionProperties : KeyValueMap<string, object>
	{
		public void Set(string name, object value) {
			Put(name, value);
		}
	}

	/// <summary>
	/// The driver session of a provider (its ident names it): configured from the connection's properties, it opens
	/// the data-access chain (SheetDataAccess) and runs statements through it.
	/// </summary>
	internal class MConnection : DataConnectionBase
	{
		internal static object TokenStoreFactory;
		private readonly string provider;
		private object logger;
		private object schemaDefinition;
		private int isolationLevel;
		internal Hashtable LastResult = new Hashtable();

		/// <summary>The most rows a trial's result gives (-1: no limit).</summary>
		public int TrialVersionRowsLimit = -1;

		public MConnection(string provider) {
			this.provider = provider;
		}

		public void Configure(ConnectionProperties values) {
			foreach (KeyValuePair<string, object> value in values) {
				properties.Put(value.Key, value.Value == null ? null : value.Value.ToString());
			}
		}

		public bool IsOpen() {
			return access != null;
		}

		public void Open() {
			access = new SheetDataAccess(this);
			access.Connect();
		}

		public void Close() {
			if (access != null) {
				access.Disconnect();
				access = null;
			}
		}

		public void SetLogger(object log) {
			logger = log;
		}

		public void SetSchemaDefinition(object definition) {
			schemaDefinition = definition;
		}

		/// <summary>The Timeout property, in seconds (60 when not set).</summary>
		public int CommandTimeout {
			get { return Ik("Timeout", 60); }
		}

		public int GetIntIfExists(string name, int defaultValue) {
			return Ik(name, defaultValue);
		}

		public bool GetOption(DbOptions option, bool defaultValue) {
			return defaultValue;
		}

		public void SetIsolationLevel(int level) {
			isolationLevel = level;
		}

		public void BeginTransaction() {
			Access.SetIsolationLevel(isolationLevel);
			Access.BeginTransaction();
		}

		public override object GetDbOption(DbOptions option) {
			return null;
		}

		public override void RegisterFunction(IFunction function) {
			System.Data.CData.ExcelOnline.FunctionRegistry.Register(function);
		}

		/// <summary>Runs a statement (values of @name parameters in parameters).</summary>
		internal IResultSet ExecuteQuery(string sql, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = new SqlParser(sql);
			if (parser.GetFailedParseException() != null) {
				throw ExceptionFactory.CreateDataException(parser.GetFailedParseException());
			}
			return Access.ExecuteQuery(Access.CreateStatement(new SQLQuery(parser, (int)CommandType.Text)), parameters, behavior);
		}
	}

	/// <summary>The connection pool registry: a configuration per connection string (none is pooled here: UseConnectionPooling keeps none).</summary>
	internal sealed class ConnectionManager
	{
		internal static readonly ConnectionManager Instance = new ConnectionManager();
		private readonly Dictionary<string, ConnectionConfiguration> pools = new Dictionary<string, ConnectionConfiguration>();

		public ConnectionConfiguration InsertConfiguration(string connectionString) {
			lock (pools) {
				ConnectionConfiguration configuration;
				return connectionString != null && pools.TryGetValue(connectionString, out configuration) ? configuration : null;
			}
		}

		public void ClearPool(string connectionString) {
			lock (pools) {
				pools.Remove(connectionString);
			}
		}

		public void ClearAll() {
			lock (pools) {
				pools.Clear();
			}
		}
	}

	/// <summary>A pooled configuration: its settings builder.</summary>
	internal sealed class ConnectionConfiguration
	{
		public DbConnectionStringBuilder Settings;
	}

	public enum ConnectionLogLevel
	{
		None,
		Info,
		Verbose,
		Debug
	}

	/// <summary>An error as the provider's data exception (a DbException stays as it is).</summary>
	internal static class ExceptionFactory
	{
		public static DbException CreateDataException(Exception ex) {
			return ex as DbException ?? new ProviderException("500", ex.Message, ex);
		}
	}
}

namespace PCL
{
	using System;

	/// <summary>Text helpers of the connection.</summary>
	internal static class StringUtil
	{
		/// <summary>A property name as the property map keys it (lower case).</summary>
		public static string NormalizeCase(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		public static bool IsNullOrWhiteSpace(string value) {
			return string.IsNullOrWhiteSpace(value);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	internal static class ChrLib
	{
		public static string ReplaceAll(string value, string part, string replacement) {
			return value.Replace(part, replacement);
		}
	}

	/// <summary>The culture of the provider's culture-dependent texts.</summary>
	internal static class CultureUtil
	{
		internal static string CultureName = "en";
	}

	/// <summary>A connection string entry: its name and value.</summary>
	internal sealed class KeyValuePair
	{
		public string Key;
		public string Value;
	}
}

namespace PCL.Collections
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;

	/// <summary>A connection string's name=value entries, in order.</summary>
	internal sealed class ConnectionStringBuilder : IEnumerable
	{
		private readonly List<PCL.KeyValuePair> entries = new List<PCL.KeyValuePair>();

		public ConnectionStringBuilder(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			foreach (string key in builder.Keys) {
				entries.Add(new PCL.KeyValuePair { Key = key, Value = System.Convert.ToString(builder[key]) });
			}
		}

		public IEnumerator GetEnumerator() {
			return entries.GetEnumerator();
		}
	}
}
