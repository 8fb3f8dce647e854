using System;
using EvdeFen.Sql;

namespace System.Data.CData.ActiveDirectory {
	/// <summary>
	/// The comma-separated values a setting of ActiveDirectoryConnectionStringBuilder offers.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class CandidateValueAttribute : Attribute {
		private readonly string _value;

		public CandidateValueAttribute(string value) {
			_value = value;
		}

		public string Value {
			get { return _value; }
		}
	}

	/// <summary>
	/// Marks a setting of ActiveDirectoryConnectionStringBuilder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute {
	}

	/// <summary>The kind of an ActiveDirectoryException; OtherError is 0, so an unset kind reads as OtherError.</summary>
	public enum ExceptionKind {
		OtherError,
		ConfigurationError,
		AuthenticationError,
		SqlSyntaxError,
		NetworkError,
		PermissionsError,
		ApiLimitError,
		CertValidation
	}

	public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);
}

namespace System.Data.CData.ActiveDirectory {
	using System.Collections.Generic;
	using System.Data.Common;
	using EvdeFen.Sql;

	/// <summary>Fired before a row's command runs (ActiveDirectoryDataAdapter.RowUpdating).</summary>
	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

	/// <summary>Fired after a row's command ran (ActiveDirectoryDataAdapter.RowUpdated).</summary>
	public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);

	/// <summary>
	/// A schema definition a caller gives the connection (SetSchemaDefinition): the schema names it lists (an
	/// ItemList of names, as SchemaProvider reads them) and a schema's text.
	/// </summary>
	public interface ISchemaDefinition {
		object ListSchemas();
		string GetSchema(string name);
	}

	/// <summary>The Active Directory provider's ADO.NET factory.</summary>
	public sealed class ActiveDirectoryProviderFactory : DbProviderFactory {
		public static readonly ActiveDirectoryProviderFactory Instance = new ActiveDirectoryProviderFactory();

		public override DbConnection CreateConnection() {
			return new ActiveDirectoryConnection();
		}

		public override DbCommand CreateCommand() {
			return new ActiveDirectoryCommand();
		}

		public override DbParameter CreateParameter() {
			return new ActiveDirectoryParameter();
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			return new ActiveDirectoryConnectionStringBuilder();
		}

		public override DbCommandBuilder CreateCommandBuilder() {
			return new ActiveDirectoryCommandBuilder();
		}

		public override DbDataAdapter CreateDataAdapter() {
			return new ActiveDirectoryDataAdapter();
		}
	}

	/// <summary>
	/// A transaction on an ActiveDirectoryConnection: with an isolation level it was started on the data connection
	/// (BeginTransaction), and commits or rolls back there; without one the directory has none to end.
	/// </summary>
	public sealed class ActiveDirectoryTransaction : DbTransaction {
		private readonly ActiveDirectoryConnection connection;
		private readonly IsolationLevel isolationLevel;
		private readonly bool started;

		internal ActiveDirectoryTransaction(ActiveDirectoryConnection connection) {
			this.connection = connection;
			isolationLevel = IsolationLevel.Unspecified;
		}

		internal ActiveDirectoryTransaction(ActiveDirectoryConnection connection, IsolationLevel isolationLevel) {
			this.connection = connection;
			this.isolationLevel = isolationLevel;
			started = true;
		}

		protected override DbConnection DbConnection {
			get { return connection; }
		}

		public override IsolationLevel IsolationLevel {
			get { return isolationLevel; }
		}

		public override void Commit() {
			if (started) {
				connection.DataConnection.CommitTransaction();
			}
		}

		public override void Rollback() {
			if (started) {
				connection.DataConnection.RollbackTransaction();
			}
		}
	}

	/// <summary>A parameter of an ActiveDirectoryCommand (@name in the statement).</summary>
	public sealed class ActiveDirectoryParameter : DbParameter, ICloneable {
		private DbType dbType = DbType.Object;
		private bool dbTypeSet;

		public ActiveDirectoryParameter() {
			Direction = ParameterDirection.Input;
			SourceVersion = DataRowVersion.Current;
		}

		public ActiveDirectoryParameter(string name, DbType dbType) : this() {
			ParameterName = name;
			DbType = dbType;
		}

		public ActiveDirectoryParameter(string name, object value) : this() {
			ParameterName = name;
			Value = value;
		}

		public ActiveDirectoryParameter(string name, object value, DbType dbType) : this(name, dbType) {
			Value = value;
		}

		public override DbType DbType {
			get { return dbType; }
			set { dbType = value; dbTypeSet = true; }
		}

		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }

		public override void ResetDbType() {
			dbType = DbType.Object;
			dbTypeSet = false;
		}

		/// <summary>The name the statement uses (with its @).</summary>
		internal string O() {
			string name = ParameterName ?? "";
			return name.StartsWith("@") ? name : "@" + name;
		}

		/// <summary>The name as given.</summary>
		internal string R() {
			return ParameterName;
		}

		/// <summary>Whether a DbType was set on the parameter.</summary>
		internal bool V() {
			return dbTypeSet;
		}

		public ActiveDirectoryParameter Clone() {
			return (ActiveDirectoryParameter)MemberwiseClone();
		}

		object ICloneable.Clone() {
			return Clone();
		}
	}

	/// <summary>The parameters of an ActiveDirectoryCommand.</summary>
	public sealed class ActiveDirectoryParameterCollection : DbParameterCollection {
		private readonly List<DbParameter> items = new List<DbParameter>();

		public override int Count { get { return items.Count; } }

		public new ActiveDirectoryParameter this[int index] {
			get { return (ActiveDirectoryParameter)items[index]; }
			set { items[index] = value; }
		}
		public override object SyncRoot { get { return items; } }

		public override int Add(object value) {
			items.Add((DbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			foreach (object value in values) {
				Add(value);
			}
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((DbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((Collections.ICollection)items).CopyTo(array, index); }
		public override Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
		public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
		public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
		public override void Remove(object value) { items.Remove((DbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
	}

	/// <summary>Fills DataSets from an ActiveDirectoryCommand and sends changed rows back through its commands.</summary>
	public sealed class ActiveDirectoryDataAdapter : DbDataAdapter {
		public event RowUpdatingEventHandler RowUpdating;
		public event RowUpdatedEventHandler RowUpdated;

		public ActiveDirectoryDataAdapter() {
		}

		public ActiveDirectoryDataAdapter(ActiveDirectoryCommand command) {
			SelectCommand = command;
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			if (RowUpdating != null) {
				RowUpdating(this, value);
			}
		}

		protected override void OnRowUpdated(RowUpdatedEventArgs value) {
			if (RowUpdated != null) {
				RowUpdated(this, value);
			}
		}
	}

	/// <summary>The rows of an ActiveDirectoryCommand's result.</summary>
	public sealed class ActiveDirectoryDataReader : DbDataReader {
		/// <summary>Raised when the reader is closed (the command closes its connection then, with CloseConnection).</summary>
		public event EventHandler Closed;

		private EventHandler outputFetched;
		private int maxRows = -1;
		private int rowsRead;

		private readonly IResultSet result;
		private readonly string resultName;
		private readonly int behavior;
		private ColumnInfo[] columns;
		private int flags;
		private bool closed;

		internal ActiveDirectoryDataReader(IResultSet result, string resultName, int behavior) {
			this.result = result;
			this.resultName = resultName;
			this.behavior = behavior;
			columns = result.GetMetadata() ?? new ColumnInfo[0];
		}

		/// <summary>Takes the connection's reader settings: the most rows it gives (-1: no limit).</summary>
		internal void X(object settings) {
			if (settings is int) {
				maxRows = (int)settings;
			}
		}

		/// <summary>The handler that reads a stored procedure's output values when its result is reached.</summary>
		internal void Y(EventHandler handler) {
			outputFetched = handler;
		}

		/// <summary>Sets the reader's flags (1: the statement gave a stored procedure's result).</summary>
		internal void F(int value) {
			flags = value;
		}

		/// <summary>Reads the result's first row ahead, so the metadata a result set gives on its first row is known.</summary>
		internal void m() {
			columns = result.GetMetadata() ?? columns;
		}

		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return true; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return result.GetRowsAffected(); } }
		public override int Depth { get { return 0; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool Read() {
			if (maxRows >= 0 && rowsRead >= maxRows) {
				return false;
			}
			bool read = result.Next();
			if (read) {
				rowsRead++;
			} else if (outputFetched != null && result is ISPResultSet) {
				outputFetched(result, EventArgs.Empty);
			}
			return read;
		}
		public override bool NextResult() { return false; }
		public override void Close() {
			if (closed) {
				return;
			}
			closed = true;
			result.Close();
			if (Closed != null) {
				Closed(this, EventArgs.Empty);
			}
		}
		public override string GetName(int ordinal) { return columns[ordinal].GetColumnName(); }
		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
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
		public override string GetDataTypeName(int ordinal) { return GetFieldType(ordinal).Name; }
		public override Type GetFieldType(int ordinal) { return typeof(string); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }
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
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			byte[] value = (byte[])GetValue(ordinal);
			if (buffer == null) {
				return value.Length;
			}
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			Array.Copy(value, dataOffset, buffer, bufferOffset, count);
			return count;
		}
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string value = GetString(ordinal);
			if (buffer == null) {
				return value.Length;
			}
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			value.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			return count;
		}
		public override Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
	}
}
