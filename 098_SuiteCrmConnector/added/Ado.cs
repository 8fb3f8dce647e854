/*
 * ADO.NET wrapper over SuiteCrmDataConnection. Open builds a data connection from the connection
 * string and runs its connection test before it counts as open. A command parses its CommandText
 * anew on each execution and turns its parameters into QueryParameters. It then runs them through
 * the open connection's Data.Execute. The reader serves the returned IResultSet forward only. It
 * converts values through the column data-type codes, which match System.Data.DbType numbering.
 * The remaining classes are minimal stubs the provider factory can hand out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>
	/// The provider's ADO.NET connection (made by SuiteCrmProviderFactory): Open makes the data connection of the
	/// connection string and tests it (the sys_connect script: the v4 sign-in, or the v8 module list).
	/// </summary>
	public sealed class SuiteCrmConnection : DbConnection {
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		/// <summary>
		/// Null until Open succeeds and again after Close; Run only reaches it when State is Open.
		/// </summary>
		internal SuiteCrmDataConnection Data;

		public SuiteCrmConnection() {
		}

		public SuiteCrmConnection(string connectionString) {
			ConnectionString = connectionString;
		}

		public override string ConnectionString {
			get { return connectionString; }
			set {
				// Changing the connection string always drops any open data connection first; a
				// null string is stored as "".
				Close();
				connectionString = value ?? "";
			}
		}

		public override string Database {
			get { return "SuiteCRM"; }
		}

		public override string DataSource {
			// Builds a fresh, untested data connection each call just to read its "url" property;
			// this yields null when the string has no such key.
			get { return new SuiteCrmDataConnection(connectionString).GetConnectionProperty("url"); }
		}

		public override string ServerVersion {
			get { return ""; }
		}

		public override ConnectionState State {
			get { return state; }
		}

		protected override DbProviderFactory DbProviderFactory {
			get { return SuiteCrmProviderFactory.Instance; }
		}

		public override void Open() {
			// Data and state are assigned only after TestConnection returns, so a test that throws
			// leaves both as they were.
			SuiteCrmDataConnection data = new SuiteCrmDataConnection(connectionString);
			data.Access.TestConnection();
			Data = data;
			state = ConnectionState.Open;
		}

		public override void Close() {
			// No request is sent; the data connection is simply released.
			Data = null;
			state = ConnectionState.Closed;
		}

		public override void ChangeDatabase(string databaseName) {
			throw new NotSupportedException("SuiteCRM has one database.");
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			throw new NotSupportedException("SuiteCRM does not support transactions.");
		}

		protected override DbCommand CreateDbCommand() {
			// The new command is already bound to this connection, which must be opened before it
			// runs.
			return new SuiteCrmCommand { Connection = this };
		}
	}

	/// <summary>A statement on an open SuiteCrmConnection, with its parameters (@name).</summary>
	public sealed class SuiteCrmCommand : DbCommand {
		private readonly SuiteCrmParameterCollection parameters = new SuiteCrmParameterCollection();
		private CommandType commandType = CommandType.Text;

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public override bool DesignTimeVisible { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbTransaction DbTransaction { get; set; }

		public override CommandType CommandType {
			get { return commandType; }
			set { commandType = value; }
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		public override void Cancel() {
		}

		/// <summary>
		/// Nothing is prepared or cached: Run parses CommandText on every execution.
		/// </summary>
		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new SuiteCrmParameter();
		}

		private IResultSet Run() {
			SuiteCrmConnection connection = DbConnection as SuiteCrmConnection;
			// Precondition for every execute method: the command needs a SuiteCrmConnection in the
			// Open state, otherwise InvalidOperationException.
			if(connection == null || connection.State != ConnectionState.Open) {
				throw new InvalidOperationException("The command's connection is not open.");
			}
			QueryParameterCollection values = new QueryParameterCollection();
			// Each item is cast to SuiteCrmParameter, so only parameters of that type may be in
			// the collection. DbType passes as its numeric code (String is 16), and DBNull.Value
			// becomes null.
			foreach(SuiteCrmParameter parameter in parameters) {
				values.Add(new QueryParameter(parameter.ParameterName, (int)parameter.DbType, parameter.Value == DBNull.Value ? null : parameter.Value));
			}
			// Execute rewrites a pass-through statement with the provider's dialect and runs a
			// REPLICATE separately before anything reaches the Access chain.
			return connection.Data.Execute(SqlParser.Parse(CommandText), values);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			return new SuiteCrmDataReader(Run());
		}

		public override int ExecuteNonQuery() {
			// Returns the result's affected count: a write gives the number of rows its operation
			// returned, while a SELECT's RowSet gives -1.
			return Run().GetRowsAffected();
		}

		public override object ExecuteScalar() {
			using(DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) {
				// First column of the first row, or null when there is no row; the reader is
				// always closed, so its result set is closed too.
				return reader.Read() ? reader.GetValue(0) : null;
			}
		}
	}

	/// <summary>The rows of a statement's result, forward only.</summary>
	public sealed class SuiteCrmDataReader : DbDataReader {
		private readonly IResultSet result;
		private readonly ColumnInfo[] columns;
		private bool closed;

		internal SuiteCrmDataReader(IResultSet result) {
			this.result = result;
			// Column metadata is read once here and fixes FieldCount, names and types for the
			// reader's lifetime.
			columns = result.GetMetadata();
		}

		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return columns.Length > 0; } }
		public override bool IsClosed { get { return closed; } }
		public override int RecordsAffected { get { return result.GetRowsAffected(); } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool Read() {
			// After Close this returns false without touching the result set again.
			return !closed && result.Next();
		}

		public override bool NextResult() {
			return false;
		}

		public override void Close() {
			closed = true;
			result.Close();
		}

		public override string GetName(int ordinal) {
			// An alias from the select list wins over the underlying column name; GetOrdinal
			// matches against this same name.
			return columns[ordinal].GetColumnAlias() ?? columns[ordinal].GetColumnName();
		}

		public override int GetOrdinal(string name) {
			for(int i = 0; i < columns.Length; i++) {
				// The first column whose name matches under StringUtil.lp is returned; no match
				// throws IndexOutOfRangeException rather than returning -1.
				if(StringUtil.lp(GetName(i), name)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException("The column " + name + " is not in the result.");
		}

		public override object GetValue(int ordinal) {
			object value = result.GetValue(ordinal);
			// A DateTimeParser wrapper is unwrapped to its Value, and a null value becomes
			// DBNull.Value, as ADO.NET callers expect.
			return value is DateTimeParser ? ((DateTimeParser)value).Value : value ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			// Copies only as many values as both the array and the row hold. For example, an array
			// of 3 against 5 columns copies and returns 3.
			int count = Math.Min(values.Length, columns.Length);
			for(int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) {
			// Tests the raw value before the DBNull mapping; RowSet gives null for a missing field
			// and for empty text in a non-string column.
			return result.GetValue(ordinal) == null;
		}

		public override string GetDataTypeName(int ordinal) {
			// The stored type code is a DbType value, so 11 prints "Int32" and 16 prints "String".
			return ((DbType)columns[ordinal].GetDataType()).ToString();
		}

		public override Type GetFieldType(int ordinal) {
			// These codes match the ones ScriptLayer.DataType assigns and RowSet.GetValue parses;
			// every other code, 16 included, is read as text.
			switch(columns[ordinal].GetDataType()) {
				case 3: return typeof(bool);
				case 5: case 6: return typeof(DateTime);
				case 7: return typeof(decimal);
				case 8: return typeof(double);
				case 11: return typeof(int);
				case 12: return typeof(long);
				default: return typeof(string);
			}
		}

		public override DataTable GetSchemaTable() {
			DataTable schema = new DataTable("SchemaTable");
			schema.Columns.Add("ColumnName");
			schema.Columns.Add("ColumnOrdinal", typeof(int));
			schema.Columns.Add("ColumnSize", typeof(int));
			schema.Columns.Add("DataType", typeof(Type));
			schema.Columns.Add("BaseTableName");
			schema.Columns.Add("BaseColumnName");
			schema.Columns.Add("IsKey", typeof(bool));
			schema.Columns.Add("AllowDBNull", typeof(bool));
			schema.Columns.Add("IsReadOnly", typeof(bool));
			for(int i = 0; i < columns.Length; i++) {
				// One schema row per result column, in ordinal order; the name column uses the
				// alias rule of GetName.
				schema.Rows.Add(GetName(i), i, columns[i].GetColumnSize(), GetFieldType(i), columns[i].GetTableName(), columns[i].GetColumnName(),
					columns[i].GetIsKey(), columns[i].GetIsNullable(), columns[i].GetIsReadonly());
			}
			return schema;
		}

		/// <summary>
		/// Every typed getter goes through GetValue, so the DateTime unwrapping and DBNull mapping
		/// apply, and then converts with the invariant culture.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		/// <summary>
		/// The Guid is parsed from the value's string form.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			// The value is re-encoded as UTF-8 on every call; a null buffer asks only for the
			// total byte length.
			byte[] data = System.Text.Encoding.UTF8.GetBytes(GetString(ordinal));
			if(buffer == null) {
				return data.Length;
			}
			// The count is clamped to 0..length. For example, 10 bytes with dataOffset 8 and
			// length 5 gives min(5, 2) = 2, and an offset past the end gives 0.
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string value = GetString(ordinal);
			if(buffer == null) {
				return value.Length;
			}
			// Same clamping as GetBytes but in chars: "abcdef" with dataOffset 4 and length 10
			// copies 2 chars.
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			value.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this);
		}
	}

	/// <summary>A parameter of a SuiteCrmCommand.</summary>
	public sealed class SuiteCrmParameter : DbParameter {
		/// <summary>
		/// The type defaults to String (16 when Run passes it on), and ResetDbType restores that
		/// default.
		/// </summary>
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		public override object Value { get; set; }

		public override void ResetDbType() {
			DbType = DbType.String;
		}
	}

	/// <summary>The parameters of a SuiteCrmCommand, by position or name.</summary>
	public sealed class SuiteCrmParameterCollection : DbParameterCollection {
		/// <summary>
		/// A plain list: names are not checked for uniqueness, and lookups by name find the first
		/// match.
		/// </summary>
		private readonly List<DbParameter> items = new List<DbParameter>();
		private readonly object syncRoot = new object();

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return syncRoot; } }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }

		public override int Add(object value) {
			// Returns the index of the new item, which is always appended at the end.
			items.Add((DbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			foreach(object value in values) {
				Add(value);
			}
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((DbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
		/// <summary>
		/// Names are compared as stored, including any '@'. ScriptLayer.Bind trims '@' from both
		/// sides only when values are bound to the statement.
		/// </summary>
		public override int IndexOf(string parameterName) { return items.FindIndex(p => StringUtil.lp(p.ParameterName, parameterName)); }
		public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
		public override void Remove(object value) { items.Remove((DbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		/// <summary>
		/// An unknown name gives index -1, which makes the list's RemoveAt throw
		/// ArgumentOutOfRangeException; the name-based getter and setter fail the same way.
		/// </summary>
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
	}

	/// <summary>The data adapter of SuiteCrmCommands.</summary>
	public sealed class SuiteCrmDataAdapter : DbDataAdapter {
	}

	/// <summary>Writes a data adapter's commands with @name parameters.</summary>
	public sealed class SuiteCrmCommandBuilder : DbCommandBuilder {
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, System.Data.StatementType statementType, bool whereClause) {
		}

		protected override string GetParameterName(int parameterOrdinal) {
			// Positional names take the form @p plus the ordinal, so ordinal 0 gives "@p0".
			return "@p" + parameterOrdinal.ToString(CultureInfo.InvariantCulture);
		}

		protected override string GetParameterName(string parameterName) {
			// The "@" prefix is the one Bind strips when it matches command values to statement
			// parameters.
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal) {
			return GetParameterName(parameterOrdinal);
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
		}
	}

	/// <summary>The connection string of a SuiteCrmConnection.</summary>
	public sealed class SuiteCrmConnectionStringBuilder : DbConnectionStringBuilder {
	}

	/// <summary>The SuiteCRM servers on the network: there is no way to list them, so none is.</summary>
	public sealed class SuiteCrmDataSourceEnumerator : DbDataSourceEnumerator {
		public override DataTable GetDataSources() {
			// An empty table with no columns: no server is ever listed.
			return new DataTable("DataSources");
		}
	}
}
