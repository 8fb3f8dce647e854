namespace System.Data.CData.D365BusinessCentral {
	using System.Data.Common;
	using EvdeFen.Sql;
	using fbo220A;

	/// <summary>
	/// A connection to Dynamics 365 Business Central: Open runs the provider's licence check (MfT), then the
	/// statements run through the data connection (fbo220A.BusinessCentralDataConnection) that the connection string describes.
	/// </summary>
	public class D365BusinessCentralConnection : DbConnection {
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		internal BusinessCentralDataConnection DataConnection;

		public D365BusinessCentralConnection() {
		}

		public D365BusinessCentralConnection(string connectionString) {
			ConnectionString = connectionString;
		}

		public override string ConnectionString {
			get { return connectionString; }
			set {
				Close();
				connectionString = value ?? "";
				DataConnection = null;
			}
		}

		public override string Database { get { return "D365BusinessCentral"; } }
		public override string DataSource { get { return DataConnection == null ? null : DataConnection.GetConnectionProperty("OrganizationUrl"); } }
		public override string ServerVersion { get { return Mfc.W("Version"); } }
		public override ConnectionState State { get { return state; } }

		public override void Open() {
			int licenseCode = 0;
			string serialNumber = null;
			MfT.M(0, new D365BusinessCentralConnectionStringBuilder { ConnectionString = connectionString }.RTK, ref licenseCode, ref serialNumber, true);
			DataConnection = new BusinessCentralDataConnection(connectionString);
			state = ConnectionState.Open;
		}

		public override void Close() {
			state = ConnectionState.Closed;
		}

		public override void ChangeDatabase(string databaseName) {
			throw new NotSupportedException("The connection has one database.");
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("Dynamics 365 Business Central has no transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			return new D365BusinessCentralCommand(null, this);
		}
	}

	/// <summary>The properties of a connection string (RTK: the runtime key the licence check validates).</summary>
	public class D365BusinessCentralConnectionStringBuilder : DbConnectionStringBuilder {
		public string RTK {
			get { object value; return TryGetValue("RTK", out value) ? (string)value : null; }
			set { this["RTK"] = value; }
		}
	}

	/// <summary>A statement on an open D365BusinessCentralConnection.</summary>
	public class D365BusinessCentralCommand : DbCommand {
		private D365BusinessCentralConnection connection;
		private readonly D365BusinessCentralParameterCollection parameters = new D365BusinessCentralParameterCollection();

		public D365BusinessCentralCommand() {
		}

		public D365BusinessCentralCommand(string commandText, D365BusinessCentralConnection connection) {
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
			set { connection = (D365BusinessCentralConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new D365BusinessCentralParameter();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			return new D365BusinessCentralDataReader(Run());
		}

		public override int ExecuteNonQuery() {
			return Run().GetRowsAffected();
		}

		public override object ExecuteScalar() {
			IResultSet result = Run();
			return result.Next() && result.GetColumnCount() > 0 ? result.GetValue(0) : null;
		}

		private IResultSet Run() {
			if (connection == null || connection.State != ConnectionState.Open) {
				throw new InvalidOperationException("The command needs an open connection.");
			}
			QueryParameterCollection values = new QueryParameterCollection();
			foreach (DbParameter parameter in parameters) {
				values.Add(new QueryParameter(parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName, parameter.Value));
			}
			return connection.DataConnection.Execute(CommandText, values);
		}
	}

	/// <summary>The rows of a command's result (values of their columns' types, columns by alias).</summary>
	public class D365BusinessCentralDataReader : DbDataReader {
		private readonly IResultSet result;
		private readonly EvdeFen.Sql.ColumnInfo[] columns;
		private bool closed;

		internal D365BusinessCentralDataReader(IResultSet result) {
			this.result = result;
			columns = result.GetMetadata();
		}

		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return true; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return result.GetRowsAffected(); } }
		public override int Depth { get { return 0; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool Read() { return result.Next(); }
		public override bool NextResult() { return false; }
		public override void Close() { closed = true; result.Close(); }
		public override string GetName(int ordinal) { return columns[ordinal].GetColumnAlias() ?? columns[ordinal].GetColumnName(); }
		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (Utils.EqualsIgnoreCase(GetName(i), name)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException(name);
		}
		public override object GetValue(int ordinal) { return result.GetValue(ordinal) ?? (object)DBNull.Value; }
		public override int GetValues(object[] values) {
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}
		public override bool IsDBNull(int ordinal) { return result.GetValue(ordinal) == null; }
		public override string GetDataTypeName(int ordinal) { return ((DbType)columns[ordinal].GetDataType()).ToString(); }
		public override Type GetFieldType(int ordinal) { DbType type = (DbType)columns[ordinal].GetDataType(); return type == DbType.Date ? typeof(DateTime) : type == DbType.Guid ? typeof(string) : Type.GetType("System." + type) ?? typeof(string); }
		public override string GetString(int ordinal) { return Convert.ToString(result.GetValue(ordinal), Globalization.CultureInfo.InvariantCulture); }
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
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
		public override Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
	}

	/// <summary>A data adapter over D365BusinessCentralCommand.</summary>
	public class D365BusinessCentralDataAdapter : DbDataAdapter {
	}

	/// <summary>Builds the INSERT, UPDATE and DELETE of a data adapter (names quoted in [ ]).</summary>
	public class D365BusinessCentralCommandBuilder : DbCommandBuilder {
		public D365BusinessCentralCommandBuilder() {
			QuotePrefix = "[";
			QuoteSuffix = "]";
		}

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, global::System.Data.StatementType statementType, bool whereClause) {
		}

		protected override string GetParameterName(int parameterOrdinal) {
			return "@p" + parameterOrdinal;
		}

		protected override string GetParameterName(string parameterName) {
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal) {
			return "@p" + parameterOrdinal;
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
		}
	}
}
