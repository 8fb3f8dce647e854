/*
 * Implements the Bing ADO.NET provider on the engine's data-access layer. On Open, BingConnection
 * builds a DataConnection, checks it with LicenseManager and connects its data access. BingCommand
 * requires that open connection: it parses its text with SqlParser, copies its BingParameters into
 * QueryParameters and asks the data access to execute, and BingDataReader walks the returned
 * IResultSet forward. The parameter collection is a list with case-free name lookup, while the
 * adapter, command builder, data-source enumerator and connection-string builder add little to
 * their base classes.
 */
namespace App.BingAdo {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;

	using EvdeFen.Sql;

	/// <summary>
	/// The Bing ADO.NET connection (BingProviderFactory.CreateConnection). Open checks the product's licence
	/// (LicenseManager, with the runtime key RTK or OEM key when given; no licence or key comes with the project, so it
	/// refuses) before it opens the data connection and its data-access chain.
	/// </summary>
	public sealed class BingConnection : DbConnection {
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		/// <summary>
		/// Set only after the licence check and Connect both succeed, and null again after Close;
		/// commands read the data access through it.
		/// </summary>
		internal DataConnection Data;

		public BingConnection() {
		}

		public BingConnection(string connectionString) {
			// A null string is stored as an empty one, so ConnectionString never returns null.
			this.connectionString = connectionString ?? "";
		}

		public override string ConnectionString {
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}

		public override string Database { get { return SchemaHelper.Schema; } }
		public override string DataSource { get { return ProviderMetadata.DatasourceName; } }
		public override string ServerVersion { get { return ProviderMetadata.VersionString; } }
		public override ConnectionState State { get { return state; } }

		public override void Open() {
			// Each Open builds a fresh DataConnection from the current string; if Check or Connect
			// throws, Data and state are left as they were.
			DataConnection connection = new DataConnection(connectionString);
			LicenseManager.Check(connection);
			connection.GetDataAccess().Connect();
			Data = connection;
			state = ConnectionState.Open;
		}

		/// <summary>
		/// Disconnects only when a data connection exists, so calling it while closed just sets the
		/// state to Closed.
		/// </summary>
		public override void Close() {
			if (Data != null) {
				Data.GetDataAccess().Disconnect();
				Data = null;
			}
			state = ConnectionState.Closed;
		}

		public override void ChangeDatabase(string databaseName) {
			throw new NotSupportedException("Bing has one database.");
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("Bing does not support transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			// The command starts with no text and is bound to this connection.
			return new BingCommand(null, this);
		}
	}

	/// <summary>
	/// A Bing SQL command: its text is parsed by the engine and run through the connection's data-access chain with its
	/// parameters; a reader gives the rows.
	/// </summary>
	public sealed class BingCommand : DbCommand {
		private readonly BingParameterCollection parameters = new BingParameterCollection();
		private BingConnection connection;

		public BingCommand() {
		}

		public BingCommand(string commandText, BingConnection connection) {
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection {
			get { return connection; }
			set { connection = (BingConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new BingParameter();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			// The behavior flags travel as an int through Run to ExecuteQuery.
			return new BingDataReader(Run((int)behavior));
		}

		public override int ExecuteNonQuery() {
			// Runs with behavior 0 and returns the count of rows affected that the result set
			// reports.
			return Run(0).GetRowsAffected();
		}

		public override object ExecuteScalar() {
			IResultSet result = Run(0);
			// Returns the first column of the first row, or null (not DBNull) when there is no row
			// or no column.
			return result.Next() && result.GetColumnCount() > 0 ? result.GetValue(0) : null;
		}

		private IResultSet Run(int behavior) {
			// A command built without a connection, or whose connection is not open, fails here
			// before anything is parsed.
			if (connection == null || connection.State != ConnectionState.Open) {
				throw new InvalidOperationException("The command's connection is not open.");
			}
			IDataAccess access = connection.Data.GetDataAccess();
			// The text is parsed again on every execution, and the CommandType value is passed
			// with the parse tree as an int.
			IDataStatement statement = access.CreateStatement(new SQLQuery(SqlParser.Parse(CommandText), (int)CommandType));
			QueryParameterCollection values = new QueryParameterCollection();
			// Parameters are copied in collection order, with DbType and Direction cast to int.
			foreach (BingParameter parameter in parameters) {
				values.Add(new QueryParameter(parameter.ParameterName, (int)parameter.DbType, (int)parameter.Direction, parameter.Value));
			}
			return access.ExecuteQuery(statement, values, behavior);
		}
	}

	/// <summary>A parameter of a Bing command (@name and its value).</summary>
	public sealed class BingParameter : DbParameter {
		public BingParameter() {
		}

		public BingParameter(string name, object value) {
			ParameterName = name;
			Value = value;
		}

		/// <summary>
		/// New parameters default to String, Input and Current, and ResetDbType puts String back.
		/// </summary>
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		public override object Value { get; set; }
		public override int Size { get; set; }

		public override void ResetDbType() {
			DbType = DbType.String;
		}
	}

	/// <summary>The parameters of a Bing command.</summary>
	public sealed class BingParameterCollection : DbParameterCollection {
		private readonly List<BingParameter> items = new List<BingParameter>();

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return items; } }

		/// <summary>
		/// The cast rejects other parameter types with InvalidCastException; the index of the new
		/// item is returned, so the third Add returns 2.
		/// </summary>
		public override int Add(object value) {
			items.Add((BingParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			foreach (object value in values) {
				Add(value);
			}
		}

		public override void Clear() {
			items.Clear();
		}

		public override bool Contains(object value) {
			// Objects of other types are looked up as null.
			return items.Contains(value as BingParameter);
		}

		public override bool Contains(string value) {
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index) {
			((ICollection)items).CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}

		public override int IndexOf(object value) {
			return items.IndexOf(value as BingParameter);
		}

		public override int IndexOf(string parameterName) {
			// Name lookup ignores case and returns the first match, or -1 when nothing matches.
			return items.FindIndex(parameter => KeywordParser.EqualsIgnoreCase(parameter.ParameterName, parameterName));
		}

		public override void Insert(int index, object value) {
			items.Insert(index, (BingParameter)value);
		}

		public override void Remove(object value) {
			items.Remove(value as BingParameter);
		}

		public override void RemoveAt(int index) {
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName) {
			// An unknown name gives index -1 here, which List.RemoveAt rejects with
			// ArgumentOutOfRangeException; the indexers by name below behave the same way.
			items.RemoveAt(IndexOf(parameterName));
		}

		protected override DbParameter GetParameter(int index) {
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName) {
			return items[IndexOf(parameterName)];
		}

		protected override void SetParameter(int index, DbParameter value) {
			items[index] = (BingParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value) {
			items[IndexOf(parameterName)] = (BingParameter)value;
		}
	}

	/// <summary>The rows of a Bing command, read forward from its result set; a column is named by its alias.</summary>
	public sealed class BingDataReader : DbDataReader {
		private readonly IResultSet result;
		private readonly ColumnInfo[] columns;
		private bool closed;

		internal BingDataReader(IResultSet result) {
			this.result = result;
			// Metadata is read as soon as the reader is built, so column members work at once.
			columns = result.GetMetadata();
		}

		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return true; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return result.GetRowsAffected(); } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool Read() {
			return result.Next();
		}

		public override bool NextResult() {
			return false;
		}

		public override void Close() {
			// Every call closes the result set again, with no check of the flag.
			result.Close();
			closed = true;
		}

		public override string GetName(int ordinal) {
			// Only a null alias falls back to the column name, so an empty alias is reported as
			// the name.
			return columns[ordinal].GetColumnAlias() ?? columns[ordinal].GetColumnName();
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (KeywordParser.EqualsIgnoreCase(GetName(i), name)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException("No column " + name + ".");
		}

		public override Type GetFieldType(int ordinal) {
			// The column's data type is read as a DbType, and only four values get their own CLR
			// type; any other value, such as DbType.Double, reports string.
			switch ((DbType)columns[ordinal].GetDataType()) {
				case DbType.Int32: return typeof(int);
				case DbType.Int64: return typeof(long);
				case DbType.Boolean: return typeof(bool);
				case DbType.DateTime: return typeof(DateTime);
				default: return typeof(string);
			}
		}

		public override string GetDataTypeName(int ordinal) {
			return GetFieldType(ordinal).Name;
		}

		public override object GetValue(int ordinal) {
			return result.GetValue(ordinal) ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) {
			// Reads the raw value again and tests it for null rather than for DBNull.
			return result.GetValue(ordinal) == null;
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			throw new NotSupportedException("Bing has no binary columns.");
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string text = GetString(ordinal);
			// The count is the smaller of length and the characters left after dataOffset, never
			// below 0; for example, 10 characters, offset 4 and length 8 give min(8, 6) = 6, and
			// an offset past the end gives 0.
			int count = (int)Math.Max(0, Math.Min(length, text.Length - dataOffset));
			// With a null buffer only the available count is returned.
			if (buffer != null) {
				text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			}
			return count;
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this);
		}
	}

	/// <summary>A data adapter over Bing commands.</summary>
	public sealed class BingDataAdapter : DbDataAdapter {
		public BingDataAdapter() {
		}

		public BingDataAdapter(BingCommand selectCommand) {
			SelectCommand = selectCommand;
		}
	}

	/// <summary>A command builder for Bing data adapters (Bing takes no changes: its tables are read-only).</summary>
	public sealed class BingCommandBuilder : DbCommandBuilder {
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, System.Data.StatementType statementType, bool whereClause) {
		}

		protected override string GetParameterName(int parameterOrdinal) {
			// Names are built from the ordinal, so ordinal 2 gives @p2, the same text
			// GetParameterPlaceholder produces.
			return "@p" + parameterOrdinal;
		}

		protected override string GetParameterName(string parameterName) {
			// A source name is prefixed with @, so Name becomes @Name.
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal) {
			return "@p" + parameterOrdinal;
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
		}
	}

	/// <summary>The Bing data sources: the one service.</summary>
	public sealed class BingDataSourceEnumerator : DbDataSourceEnumerator {
		public override DataTable GetDataSources() {
			DataTable sources = new DataTable("DataSources");
			sources.Columns.Add("ServerName");
			sources.Columns.Add("InstanceName");
			sources.Columns.Add("IsClustered", typeof(bool));
			sources.Columns.Add("Version");
			// A single row: the provider's data-source name, an empty instance name, not
			// clustered, and its version string.
			sources.Rows.Add(ProviderMetadata.DatasourceName, "", false, ProviderMetadata.VersionString);
			return sources;
		}
	}

	/// <summary>The Bing connection string's properties (APIKey, APIVersion, Timeout, ...).</summary>
	public sealed class BingConnectionStringBuilder : DbConnectionStringBuilder {
	}
}
