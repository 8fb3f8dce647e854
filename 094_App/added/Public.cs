/*
 * Exposes a data provider through the standard ADO.NET types: an abstract connection base, and the
 * transaction, data adapter, parameter, command and reader types built on it. A command needs an
 * open connection. It turns its parameters into named query parameters and gets a statement from
 * the connection's statement factory for the data connection. A query's result set comes back
 * wrapped in a forward-only reader, and ExecuteNonQuery and ExecuteScalar take the same path but
 * close the result themselves. Schema queries and connection tests open the connection first when
 * it is not open.
 */
namespace App.Data {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.CData.ServiceNow;
	using System.Data.Common;
	using System.Drawing.Design;
	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public connection: its connection string (bdx), the user's properties (bdy, also
	/// reached as C), the data connection (bdw), its Log (v) and SyncTransformSchema (F) handlers and a custom logger
	/// (A). Open runs the connection's licence check before the data connection opens.
	/// </summary>
	public abstract class ProviderConnectionBase : DbConnection {
		/// <summary>Fired when the provider writes a log message.</summary>
		public delegate void LogEventHandler(object sender, string message);

		/// <summary>
		/// Starts as an empty string rather than null; when pooling is on, Open uses it as the key
		/// under which the connection string builder is added to the pool.
		/// </summary>
		internal string bdx = "";
		/// <summary>
		/// Close, J, w, k, N and the schema query use this field directly, while Open and i go
		/// through the abstract DataConnection property instead.
		/// </summary>
		internal NativeDataConnection bdw;
		internal UserInputCollection bdy;
		/// <summary>
		/// Open only passes this handler on if it is set before Open runs: it wraps it in a
		/// DataConnectionObserver and hands that to the data connection.
		/// </summary>
		internal LogEventHandler v;
		internal Delegate F;
		internal object A;

		/// <summary>
		/// Builds the collection on first use, so k can store pairs without a null check even when
		/// no properties were set before.
		/// </summary>
		internal UserInputCollection C {
			get {
				if (bdy == null) {
					bdy = new UserInputCollection();
				}
				return bdy;
			}
		}

		internal abstract DbConnectionStringBuilder ConnString { get; }

		/// <summary>
		/// Open and i reach the data connection through this property, so each derived class
		/// decides what object it returns.
		/// </summary>
		internal abstract NativeDataConnection DataConnection { get; }

		internal abstract void Initialize();

		/// <summary>The data connection.</summary>
		internal NativeDataConnection J() {
			return bdw;
		}

		/// <summary>Makes the command's statements.</summary>
		internal StatementFactory i() {
			return DataConnection.GetStatementFactory();
		}

		/// <summary>Checks the licence, then opens the data connection (and pools the string when asked).</summary>
		public override void Open() {
			// The data connection is read once, so the observer, Open and the pooling check all
			// act on one object; the check that follows runs before anything is opened, so if it
			// throws the data connection stays closed.
			NativeDataConnection connection = DataConnection;
			((ServiceNowConnection)this).CheckLicense();
			if (v != null) {
				connection.m(new DataConnectionObserver(this, v));
			}
			connection.Open();
			// The pooling flag is read from the data connection only after it has opened,
			// defaulting to false when the setting is absent.
			if (connection.qR("UseConnectionPooling", false)) {
				ConnectionPoolManager.v().Add(bdx, ConnString);
			}
		}

		public override void Close() {
			// Does nothing when no data connection was ever assigned, so calling Close before Open
			// is harmless.
			if (bdw != null) {
				bdw.Close();
			}
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables, Views and Columns (restrictions: catalog, schema,
		/// table).
		/// </summary>
		internal DataTable J(string collection, string[] restrictions) {
			// Opens on demand, so schema can be asked for on a closed connection; that open also
			// runs the check in Open.
			if (State != ConnectionState.Open) {
				Open();
			}
			// Only the third restriction, the table name, filters results; catalog and schema are
			// passed as null. With {null, null, "Orders"} only that table is listed, while null or
			// an array of one or two items lists every table.
			string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
			DataTable result = new DataTable(collection);
			// Collection names are compared through KeywordValidator.Oi; the name held in
			// SchemaCollections.r selects the list of the three other collections.
			if (KeywordValidator.Oi(collection, SchemaCollections.r)) {
				result.Columns.Add("CollectionName");
				result.Rows.Add("Tables");
				result.Rows.Add("Views");
				result.Rows.Add("Columns");
			} else if (KeywordValidator.Oi(collection, "Tables") || KeywordValidator.Oi(collection, "Views")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				// Tables and Views share the same four columns and differ only in which data
				// connection call supplies the rows.
				TableInfo[] tables = KeywordValidator.Oi(collection, "Views") ? bdw.GetViews(null, null, table) : bdw.GetTables(null, null, table);
				foreach (TableInfo info in tables) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (KeywordValidator.Oi(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				// Columns are gathered table by table from GetTables, so views are not included
				// and each table costs its own GetColumns call.
				foreach (TableInfo info in bdw.GetTables(null, null, table)) {
					foreach (ColumnInfo column in bdw.GetColumns(null, null, info.GetTableName())) {
						// DateTimeConstants.L turns the column's data type code into its type
						// name, the same mapping the reader's GetDataTypeName uses.
						result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), column.GetColumnName(),
							DateTimeConstants.L(column.GetDataType()));
					}
				}
			} else {
				// Any other collection name raises error 500 with the name put into the message.
				throw ErrorFactory.Create(500, ErrorFactory.FormatMessage("The requested collection ({0}) is not defined.", collection));
			}
			return result;
		}

		/// <summary>A development command: each name=value pair is set as a connection property.</summary>
		internal string k(ConfigParser config) {
			// Each pair is stored in the user properties under the key KeywordValidator.vJ gives,
			// and, when a data connection exists, also set on it under the raw key.
			foreach (KeyValuePair<string, string> pair in config.Pairs) {
				C.w(KeywordValidator.vJ(pair.Key), pair.Value);
				if (bdw != null) {
					bdw.SetConnectionProperty(pair.Key, pair.Value);
				}
			}
			// The result is an empty string whatever was set.
			return "";
		}

		/// <summary>The last row the last statement gave.</summary>
		internal Hashtable w() {
			// Without a data connection this gives a new empty table rather than null.
			return bdw == null ? new Hashtable() : bdw.LastResult;
		}

		/// <summary>Tests the connection (opening it first).</summary>
		internal void N() {
			// Opens on demand, like the schema query, before asking the data connection to test
			// itself.
			if (State != ConnectionState.Open) {
				Open();
			}
			bdw.TestConnection();
		}
	}

	/// <summary>The base of the provider's factory.</summary>
	public abstract class ProviderFactoryBase : DbProviderFactory {
	}

	/// <summary>The base of the About property's editor: the value stays as it is.</summary>
	public abstract class TypeEditorBase : UITypeEditor {
		/// <summary>
		/// The product number, context and provider are ignored; handing back the value unchanged
		/// means the editor never alters the property.
		/// </summary>
		protected object m(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}
}

namespace System.Data.CData.ServiceNow {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using App.Data;
	using EvdeFen.Sql;

	/// <summary>A schema definition a caller gives the connection: the schema names it lists and a schema's text.</summary>
	public interface ISchemaDefinition {
		object ListSchemas();

		string GetSchema(string name);
	}

	/// <summary>Fired before a data adapter's row command runs.</summary>
	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

	/// <summary>A transaction of the connection (the service has none: commit and rollback go to the data access).</summary>
	public class ServiceNowTransaction : DbTransaction {
		private readonly ServiceNowConnection connection;
		private readonly IsolationLevel isolationLevel;

		/// <summary>
		/// Without an isolation level the transaction is Unspecified, which makes Commit and
		/// Rollback do nothing.
		/// </summary>
		public ServiceNowTransaction(ServiceNowConnection connection) : this(connection, IsolationLevel.Unspecified) {
		}

		public ServiceNowTransaction(ServiceNowConnection connection, IsolationLevel isolationLevel) {
			this.connection = connection;
			this.isolationLevel = isolationLevel;
		}

		protected override DbConnection DbConnection {
			get { return connection; }
		}

		public override IsolationLevel IsolationLevel {
			get { return isolationLevel; }
		}

		public override void Commit() {
			// Only a transaction made with an explicit isolation level reaches the data access; an
			// Unspecified one commits nothing.
			if (isolationLevel != IsolationLevel.Unspecified) {
				connection.J().Access.CommitTransaction();
			}
		}

		public override void Rollback() {
			// As with Commit, an Unspecified transaction rolls back nothing.
			if (isolationLevel != IsolationLevel.Unspecified) {
				connection.J().Access.RollbackTransaction();
			}
		}
	}

	/// <summary>The provider's data adapter (RowUpdating: before each row's command runs).</summary>
	public class ServiceNowDataAdapter : DbDataAdapter {
		public event RowUpdatingEventHandler RowUpdating;

		public ServiceNowDataAdapter() {
		}

		public ServiceNowDataAdapter(ServiceNowCommand selectCommand) {
			SelectCommand = selectCommand;
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			// The handler is copied to a local before the null test, so one removed between the
			// test and the call is still invoked safely rather than becoming a null call.
			RowUpdatingEventHandler handler = RowUpdating;
			if (handler != null) {
				handler(this, value);
			}
		}
	}

	/// <summary>The provider lists no data sources of its own: the table is empty.</summary>
	public class ServiceNowDataSourceEnumerator : DbDataSourceEnumerator {
		public override DataTable GetDataSources() {
			// Only the two column headings are set; the table never gets rows.
			DataTable result = new DataTable("DataSources");
			result.Columns.Add("ServerName");
			result.Columns.Add("InstanceName");
			return result;
		}
	}

	/// <summary>A parameter of a command (@name).</summary>
	public class ServiceNowParameter : DbParameter {
		/// <summary>
		/// Starts empty, and the ParameterName setter turns null into empty, so the collection's
		/// IndexOf can trim it without a null check.
		/// </summary>
		private string name = "";
		private object value;
		/// <summary>
		/// String is the default and what ResetDbType returns to; Run sends this value to the query
		/// as its integer code.
		/// </summary>
		private DbType dbType = DbType.String;

		public ServiceNowParameter() {
		}

		public ServiceNowParameter(string name, object value) {
			ParameterName = name;
			Value = value;
		}

		public override DbType DbType {
			get { return dbType; }
			set { dbType = value; }
		}

		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

		public override bool IsNullable { get; set; }

		public override string ParameterName {
			get { return name; }
			set { name = value ?? ""; }
		}

		public override string SourceColumn { get; set; } = "";

		public override bool SourceColumnNullMapping { get; set; }

		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

		public override object Value {
			get { return value; }
			set { this.value = value; }
		}

		public override int Size { get; set; }

		public override void ResetDbType() {
			dbType = DbType.String;
		}
	}

	/// <summary>The parameters of a command.</summary>
	public class ServiceNowParameterCollection : DbParameterCollection {
		private readonly List<ServiceNowParameter> items = new List<ServiceNowParameter>();

		public override int Count {
			get { return items.Count; }
		}

		public override object SyncRoot {
			get { return ((ICollection)items).SyncRoot; }
		}

		public override int Add(object value) {
			// The cast throws InvalidCastException for anything that is not a ServiceNowParameter.
			items.Add((ServiceNowParameter)value);
			// Items are appended, so the new item's index is always the last place.
			return items.Count - 1;
		}

		public ServiceNowParameter Add(string name, object value) {
			ServiceNowParameter parameter = new ServiceNowParameter(name, value);
			items.Add(parameter);
			return parameter;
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
			return items.Contains((ServiceNowParameter)value);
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
			return items.IndexOf((ServiceNowParameter)value);
		}

		public override int IndexOf(string parameterName) {
			// Names are compared without leading @ signs and case-insensitively, so "@Id", "id"
			// and "ID" all find the same parameter.
			string bare = parameterName == null ? null : parameterName.TrimStart('@');
			return items.FindIndex(item => string.Equals(item.ParameterName.TrimStart('@'), bare, StringComparison.OrdinalIgnoreCase));
		}

		public override void Insert(int index, object value) {
			items.Insert(index, (ServiceNowParameter)value);
		}

		public override void Remove(object value) {
			items.Remove((ServiceNowParameter)value);
		}

		public override void RemoveAt(int index) {
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName) {
			// IndexOf gives -1 for an unknown name, and List.RemoveAt then throws
			// ArgumentOutOfRangeException.
			items.RemoveAt(IndexOf(parameterName));
		}

		protected override DbParameter GetParameter(int index) {
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName) {
			int at = IndexOf(parameterName);
			// Unlike RemoveAt and SetParameter by name, an unknown name here yields null instead
			// of an exception.
			return at < 0 ? null : items[at];
		}

		protected override void SetParameter(int index, DbParameter value) {
			items[index] = (ServiceNowParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value) {
			// An unknown name gives index -1, so the list indexer throws
			// ArgumentOutOfRangeException.
			items[IndexOf(parameterName)] = (ServiceNowParameter)value;
		}
	}

	/// <summary>
	/// A command of the provider: its SQL runs as a statement of the connection's data connection, through the
	/// data-access chain; a query's rows come back in a ServiceNowDataReader.
	/// </summary>
	public class ServiceNowCommand : DbCommand {
		private ServiceNowConnection connection;
		private readonly ServiceNowParameterCollection parameters = new ServiceNowParameterCollection();

		public ServiceNowCommand() : this("", null) {
		}

		public ServiceNowCommand(string commandText, ServiceNowConnection connection) {
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText { get; set; }

		/// <summary>
		/// Sixty is the default; Run hands this value to the statement through k before executing.
		/// </summary>
		public override int CommandTimeout { get; set; } = 60;

		public override CommandType CommandType { get; set; } = CommandType.Text;

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		public new ServiceNowConnection Connection {
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection {
			get { return connection; }
			set { connection = (ServiceNowConnection)value; }
		}

		public new ServiceNowParameterCollection Parameters {
			get { return parameters; }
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
			return new ServiceNowParameter();
		}

		/// <summary>Adds a parameter for each @name the statement names that the command does not have yet.</summary>
		internal void FillDeriveParameters() {
			// A null CommandText is parsed as empty text; when the parser yields no statement, no
			// parameters are added.
			SqlParser parser = new SqlParser(CommandText ?? "");
			if (parser.GetStatement() == null) {
				return;
			}
			foreach (SqlValueExpression parameter in parser.GetStatement().GetParameterList()) {
				// Contains by name ignores a leading @ and case, so a parameter the caller already
				// added is not duplicated; new ones start with a null value.
				if (!parameters.Contains(parameter.GetParameterName())) {
					parameters.Add(parameter.GetParameterName(), null);
				}
			}
		}

		private IResultSet Run() {
			// Error 240 means no connection and 201 means one that is not open; Run never opens
			// the connection itself.
			if (connection == null) {
				throw ErrorFactory.CreateException(240);
			}
			if (connection.State != ConnectionState.Open) {
				throw ErrorFactory.CreateException(201);
			}
			QueryParameterCollection values = new QueryParameterCollection();
			foreach (ServiceNowParameter parameter in parameters) {
				// Every parameter reaches the query with a leading @ whether or not the caller
				// wrote one: "id" becomes "@id", "@id" stays as it is.
				string name = parameter.ParameterName.StartsWith("@", StringComparison.Ordinal) ? parameter.ParameterName : "@" + parameter.ParameterName;
				// DBNull.Value is sent as null, and the DbType goes as its integer enum value.
				values.Add(new QueryParameter(name, (int)parameter.DbType, parameter.Value == DBNull.Value ? null : parameter.Value));
			}
			// The connection's statement factory builds the statement for its data connection from
			// the command type, as an integer, and the raw text.
			AdoStatement statement = connection.i().qH(connection.J(), (int)CommandType, CommandText);
			statement.k(CommandTimeout);
			return statement.ExecuteReader(values);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			// The behavior argument is not used; every reader wraps the result set Run returns.
			return new ServiceNowDataReader(Run());
		}

		public new ServiceNowDataReader ExecuteReader() {
			return (ServiceNowDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		public override int ExecuteNonQuery() {
			IResultSet result = Run();
			// The affected count is read before the result set is closed, so it is still
			// available.
			int affected = result.GetRowsAffected();
			result.Close();
			return affected;
		}

		public override object ExecuteScalar() {
			using (ServiceNowDataReader reader = new ServiceNowDataReader(Run())) {
				// The using block closes the reader, and with it the result set, once the first
				// column of the first row is taken. No rows or no columns give null, while a null
				// value in that column comes back as DBNull.Value through GetValue.
				return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
			}
		}
	}

	/// <summary>The rows of a statement, read forward.</summary>
	public class ServiceNowDataReader : DbDataReader {
		private readonly IResultSet result;
		private readonly ColumnInfo[] columns;
		private bool closed;

		internal ServiceNowDataReader(IResultSet result) {
			this.result = result;
			// A null metadata array becomes an empty one, so FieldCount is 0 instead of throwing.
			columns = result.GetMetadata() ?? new ColumnInfo[0];
		}

		public override bool Read() {
			if (closed) {
				// Reading after Close raises error 302.
				throw ErrorFactory.CreateException(302);
			}
			return result.Next();
		}

		public override bool NextResult() {
			// Only a single result set is exposed, so there is never a next one.
			return false;
		}

		public override void Close() {
			// The result set is closed only once; later calls do nothing.
			if (!closed) {
				result.Close();
				closed = true;
			}
		}

		public override int FieldCount {
			get { return columns.Length; }
		}

		public override bool HasRows {
			get { return true; }
		}

		public override bool IsClosed {
			get { return closed; }
		}

		public override int RecordsAffected {
			get { return result.GetRowsAffected(); }
		}

		public override int Depth {
			get { return 0; }
		}

		public override string GetName(int ordinal) {
			return columns[ordinal].GetColumnName();
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				// A linear, case-insensitive scan returns the first matching column; a name that
				// matches none throws IndexOutOfRangeException carrying the name.
				if (string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException(name);
		}

		public override object GetValue(int ordinal) {
			// A null from the result set becomes DBNull.Value, so IsDBNull and the indexers see
			// DBNull rather than null.
			return result.GetValue(ordinal) ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			// Copies as many values as the shorter of the array and the column count, and returns
			// that count: an array of 3 on 5 columns fills 3.
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) {
			return GetValue(ordinal) == DBNull.Value;
		}

		public override object this[int ordinal] {
			get { return GetValue(ordinal); }
		}

		public override object this[string name] {
			get { return GetValue(GetOrdinal(name)); }
		}

		public override string GetString(int ordinal) {
			// The typed getters convert with the invariant culture, so text values parse the same
			// whatever the thread's culture is.
			return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override bool GetBoolean(int ordinal) {
			return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override byte GetByte(int ordinal) {
			return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			byte[] data = (byte[])GetValue(ordinal);
			// The count is the smaller of length and the bytes left after dataOffset: 10 bytes,
			// offset 4, length 8 gives 6. With a null buffer nothing is copied, but the count is
			// still returned.
			int count = (int)Math.Min(length, data.Length - dataOffset);
			if (buffer != null) {
				Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			}
			return count;
		}

		public override char GetChar(int ordinal) {
			return GetString(ordinal)[0];
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string data = GetString(ordinal);
			// Counted like GetBytes, but over the characters of the value's invariant-culture
			// text.
			int count = (int)Math.Min(length, data.Length - dataOffset);
			if (buffer != null) {
				data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			}
			return count;
		}

		public override DateTime GetDateTime(int ordinal) {
			return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override decimal GetDecimal(int ordinal) {
			return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override double GetDouble(int ordinal) {
			return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override float GetFloat(int ordinal) {
			return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override Guid GetGuid(int ordinal) {
			return new Guid(GetString(ordinal));
		}

		public override short GetInt16(int ordinal) {
			return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override int GetInt32(int ordinal) {
			return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override long GetInt64(int ordinal) {
			return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override string GetDataTypeName(int ordinal) {
			return DateTimeConstants.L(columns[ordinal].GetDataType());
		}

		public override Type GetFieldType(int ordinal) {
			// Maps the column's data type code to a CLR type; any code not listed here, unknown
			// ones included, is reported as string.
			switch (columns[ordinal].GetDataType()) {
				case 3: return typeof(bool);
				case 2:
				case 10:
				case 11: return typeof(int);
				case 12: return typeof(long);
				case 7: return typeof(decimal);
				case 8:
				case 15: return typeof(double);
				case 5:
				case 6: return typeof(DateTime);
				default: return typeof(string);
			}
		}

		public override IEnumerator GetEnumerator() {
			// DbEnumerator walks this reader through Read, so enumerating it uses up the rows.
			return new DbEnumerator(this);
		}
	}
}
