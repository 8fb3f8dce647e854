/*
 * Gives the provider its ADO.NET base classes over an internal statement engine. A connection
 * keeps the connection string, a settings map and a wrapper that opens, runs statements and
 * answers schema queries. A reader wraps one result set: Initialize takes its columns from the
 * result's metadata, Read steps through rows within the command behavior and row limit, and
 * closing fires a handler the command can attach. Parameters keep a type that follows their value
 * until one is set.
 */
namespace SquareConnector {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Common;
	using System.Drawing.Design;
	using System.Globalization;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public connection: its connection string (ble), its property map (H), the data
	/// connection (o) that runs statements, its log handlers (d) and transformation handlers (L); the licence check
	/// runs before the data connection opens.
	/// </summary>
	public abstract class ConnectionBase : DbConnection {
		/// <summary>
		/// Starts empty, not null; b() leaves it as it is, and Open uses it as the pool entry's
		/// key.
		/// </summary>
		internal string ble = "";
		internal ConnectionWrapper o;
		internal SettingsDictionary H = new SettingsDictionary();
		internal System.Data.CData.Square.LogEventHandler d;
		internal Delegate L;
		internal object blc;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract ConnectionWrapper DataConnection { get; }

		internal abstract void Initialize();

		internal ConnectionWrapper GetDriver() {
			return o;
		}

		internal ConnectionWrapper j() {
			return o;
		}

		internal StatementFactory GetStatementFactory() {
			return DataConnection.GetStatementFactory();
		}

		internal StatementFactory f() {
			return GetStatementFactory();
		}

		internal ActiveStatement CreateStatement(int commandType, string commandText) {
			return GetStatementFactory().CreateStatement(DataConnection, commandType, commandText);
		}

		/// <summary>Before the connection string changes: the open data connection is closed and the properties read again.</summary>
		internal void b() {
			// Close must run while o still points at the wrapper; the fresh map drops every
			// setting stored earlier, such as by T.
			Close();
			o = null;
			H = new SettingsDictionary();
		}

		/// <summary>Runs the connection's licence check, then opens the data connection.</summary>
		public override void Open() {
			// The licence check runs only when this object is the Square connection class.
			ConnectionWrapper connection = DataConnection;
			System.Data.CData.Square.SquareConnection square = this as System.Data.CData.Square.SquareConnection;
			if (square != null) {
				square.ValidateLicense();
			}
			connection.Open();
			// The pooling setting is read from the opened wrapper, and only then is the pool entry
			// added.
			if (KeywordRegistry.vh(connection.GetConnectionProperty("UseConnectionPooling"), false)) {
				ConnectionPoolManager.G().Add(ble, ConnString);
			}
		}

		public override void Close() {
			if (o != null) {
				o.Close();
			}
		}

		internal void InitTransaction() {
			DataConnection.C();
		}

		internal void Commit() {
			DataConnection.Access.CommitTransaction();
		}

		internal void Rollback() {
			DataConnection.Access.RollbackTransaction();
		}

		/// <summary>The last row the last operation gave.</summary>
		internal Hashtable U() {
			return o == null ? new Hashtable() : o.LastResult;
		}

		internal void P() {
			if (State != ConnectionState.Open) {
				Open();
			}
			o.TestConnection();
		}

		/// <summary>A development command (name=value pairs): each pair is set as a connection property.</summary>
		internal string T(ConfigParser config) {
			foreach (ConnectionStringPair pair in config.Pairs) {
				// Each pair goes into the settings map, and also onto the wrapper when one exists;
				// the result is always the empty string.
				H.a(KeywordRegistry.mc(pair.S), pair.f);
				if (o != null) {
					o.SetConnectionProperty(pair.S, pair.f);
				}
			}
			return "";
		}

		/// <summary>
		/// The schema collections: MetaDataCollections, Tables, Columns (restrictions: catalog, schema, table), Procedures
		/// and ProcedureParameters (restriction: the procedure).
		/// </summary>
		internal DataTable C(string collection, string[] restrictions) {
			if (State != ConnectionState.Open) {
				Open();
			}
			// Takes the third restriction when there are more than two, else the first: {cat, sch,
			// Orders} gives Orders, {cat, sch} gives cat.
			string name = restrictions != null && restrictions.Length > 0 ? restrictions[restrictions.Length > 2 ? 2 : 0] : null;
			DataTable result = new DataTable(collection);
			// Collections are tried in this order and the first match decides the columns; a name
			// matching none of them ends in the ArgumentException below.
			if (KeywordRegistry.vX(collection, SchemaCollections.Y)) {
				result.Columns.Add("CollectionName");
				foreach (string known in new[] { "Tables", "Columns", "Procedures", SchemaCollections.ProcedureParameters }) {
					result.Rows.Add(known);
				}
			} else if (KeywordRegistry.vX(collection, "Tables")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("TABLE_TYPE");
				foreach (TableInfo info in o.GetTables(null, null, name)) {
					result.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType());
				}
			} else if (KeywordRegistry.vX(collection, "Columns")) {
				result.Columns.Add("TABLE_CATALOG");
				result.Columns.Add("TABLE_SCHEMA");
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				result.Columns.Add("DATA_TYPE");
				foreach (TableInfo info in o.GetTables(null, null, name)) {
					// Each table's columns are looked up by its table name alone, so they appear
					// grouped table by table.
					foreach (ColumnInfo column in o.GetColumns(null, null, info.GetTableName())) {
						// The number is cast to DbType and written as its name; a number that is
						// not a DbType member is written as digits.
						result.Rows.Add(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(), ((DbType)column.GetDataType()).ToString());
					}
				}
			} else if (KeywordRegistry.vX(collection, "Procedures")) {
				result.Columns.Add("PROCEDURE_NAME");
				result.Columns.Add("DESCRIPTION");
				foreach (SpInfo info in o.GetProcedures(null, null, name)) {
					result.Rows.Add(info.GetProcedureName(), info.GetDescription());
				}
			} else if (KeywordRegistry.vX(collection, SchemaCollections.ProcedureParameters)) {
				result.Columns.Add("PARAMETER_NAME");
				result.Columns.Add("PROVIDER_TYPE", typeof(Type));
				result.Columns.Add("PARAMETER_MODE");
				foreach (SpParameterInfo parameter in o.GetProcedureParameters(null, null, name)) {
					// Only Input maps to IN; Output, InputOutput and ReturnValue all become OUT.
					result.Rows.Add(parameter.GetParameterName(), TypeMapper.ToClrType(parameter.GetDataType()), parameter.GetParamType() == (int)ParameterDirection.Input ? "IN" : "OUT");
				}
			} else {
				throw new ArgumentException("The schema collection " + collection + " is not known.");
			}
			return result;
		}
	}

	/// <summary>
	/// The base of the provider's public command: the reader it gave last, its statement parser, statement, context
	/// variables and parameters.
	/// </summary>
	public abstract class CommandBase : DbCommand {
		internal DbDataReader CurrentReader;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract ActiveStatement GetCDataStatement();

		internal abstract Hashtable GetContextVariables();

		internal abstract QueryParameterCollection DeriveParameters();

		/// <summary>Releases the command's statement (Dispose).</summary>
		protected virtual void Close() {
		}

		/// <summary>
		/// Close runs only on an explicit Dispose, not when disposing is false; the base is
		/// disposed either way.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				Close();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The base of the provider's data reader over a result set: its columns (from the result's metadata), its rows
	/// forward only, typed readers (the values come typed from the result set).
	/// </summary>
	public abstract class DataReaderBase : DbDataReader {
		private readonly IResultSet result;
		private readonly string table;
		/// <summary>
		/// CommandBehavior flags stored as an int; the SchemaOnly, SingleRow and CloseConnection
		/// tests mask this value.
		/// </summary>
		private readonly int behavior;
		private ColumnInfo[] columns = new ColumnInfo[0];
		private EventHandler outputFetched;
		private bool closed;
		/// <summary>
		/// Marks that Read was called on the current result set, for the SingleRow check;
		/// NextResult clears it.
		/// </summary>
		private bool read;
		private int resultKind;
		/// <summary>
		/// Read treats zero or less as no limit. NextResult does not reset rowsRead, so the limit
		/// counts rows across all result sets.
		/// </summary>
		private int maxRows = -1;
		private int rowsRead;
		internal EventHandler closedHandler;

		internal DataReaderBase(IResultSet result, string table, int behavior) {
			this.result = result;
			this.table = table;
			this.behavior = behavior;
		}

		/// <summary>1: the result is a stored procedure's.</summary>
		internal void SetResultKind(int kind) {
			resultKind = kind;
		}

		internal void SetOutputResultHandler(EventHandler handler) {
			outputFetched = handler;
		}

		/// <summary>The reader options of the connection: the most rows read (MaxRows, -1 for all).</summary>
		internal void ApplyOptions(ReaderOptions options) {
			maxRows = options.MaxRows;
		}

		/// <summary>Reads the result's columns; a procedure's output values go to the command's parameters.</summary>
		internal void Initialize() {
			// SetResultKind and SetOutputResultHandler must come first. The handler fires here
			// only for a kind 1 ISPResultSet, with the result set as sender.
			columns = result == null ? new ColumnInfo[0] : result.GetMetadata();
			if (resultKind == 1 && result is ISPResultSet && outputFetched != null) {
				outputFetched(result, EventArgs.Empty);
			}
		}

		private string Name(int ordinal) {
			ColumnInfo column = columns[ordinal];
			// A non-empty alias wins, so GetName, GetOrdinal and the schema table's ColumnName all
			// see the alias.
			return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
		}

		private object Value(int ordinal) {
			return result.GetValue(ordinal);
		}

		public override bool Read() {
			// A closed reader, a missing result set or SchemaOnly makes every call false without
			// touching the result set.
			if (closed || result == null || (behavior & (int)CommandBehavior.SchemaOnly) != 0) {
				return false;
			}
			// With MaxRows 2, the third call returns false before Next runs; with SingleRow, every
			// call after the first does.
			if ((read && (behavior & (int)CommandBehavior.SingleRow) != 0) || (maxRows > 0 && rowsRead >= maxRows)) {
				return false;
			}
			// Set before Next, so under SingleRow even a first call that finds no row uses up the
			// one read.
			read = true;
			if (!result.Next()) {
				return false;
			}
			rowsRead++;
			return true;
		}

		public override bool NextResult() {
			// On success the columns are rebuilt and the output handler may fire again through
			// Initialize.
			IMultipleResultSet multiple = result as IMultipleResultSet;
			if (multiple == null || !multiple.NextResult()) {
				return false;
			}
			read = false;
			Initialize();
			return true;
		}

		public override object GetValue(int ordinal) {
			// A null from the result set becomes DBNull.Value; IsDBNull tests the same raw null,
			// so the two agree.
			return Value(ordinal) ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) {
			return Value(ordinal) == null;
		}

		public override string GetName(int ordinal) {
			return Name(ordinal);
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				// Linear search for the first matching name, alias when set; no match throws
				// IndexOutOfRangeException.
				if (KeywordRegistry.vX(Name(i), name)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException("The column " + name + " is not in the result.");
		}

		public override Type GetFieldType(int ordinal) {
			return TypeMapper.ToClrType(columns[ordinal].GetDataType());
		}

		public override string GetDataTypeName(int ordinal) {
			return ((DbType)columns[ordinal].GetDataType()).ToString();
		}

		/// <summary>
		/// Conversions use the invariant culture. A null value arrives as DBNull, which makes the
		/// numeric, boolean, char and date getters throw InvalidCastException, while GetString
		/// gives an empty string.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		/// <summary>
		/// The value is parsed from its text, so a null value gives an empty string and the
		/// constructor throws FormatException.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }

		internal TimeSpan ReadTimeSpan(int ordinal) {
			object value = GetValue(ordinal);
			// A DateTime yields its time of day; anything else is parsed as text, so 01:30:00
			// gives one hour thirty minutes.
			return value is DateTime ? ((DateTime)value).TimeOfDay : TimeSpan.Parse(GetString(ordinal), CultureInfo.InvariantCulture);
		}

		internal ushort ReadUInt16(int ordinal) { return Convert.ToUInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal uint ReadUInt32(int ordinal) { return Convert.ToUInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal ulong ReadUInt64(int ordinal) { return Convert.ToUInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }

		internal BigDecimalValue ReadBigDecimal(int ordinal) {
			return new BigDecimalValue(GetDecimal(ordinal));
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			object value = GetValue(ordinal);
			// A value that is not a byte array is turned into the UTF-8 bytes of its text.
			byte[] data = value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(GetString(ordinal));
			// Clamped to the bytes left after dataOffset: 10 bytes, offset 8, length 5 gives 2; an
			// offset past the end gives 0.
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			if (buffer == null) {
				// A null buffer asks for the total size, so nothing is copied.
				return data.Length;
			}
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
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
			for (int i = 0; i < columns.Length; i++) {
				// BaseTableName is the constructor's table name on every row; BaseColumnName keeps
				// the real name.
				schema.Rows.Add(Name(i), i, columns[i].GetColumnSize(), GetFieldType(i), table, columns[i].GetColumnName(),
					columns[i].GetIsKey(), columns[i].GetIsNullable(), columns[i].GetIsReadonly());
			}
			return schema;
		}

		internal int GetDepth() {
			return 0;
		}

		internal int GetFieldCount() {
			return columns.Length;
		}

		internal bool GetHasRows() {
			// True whenever a result set has a column; no row is fetched, so an empty result still
			// reports true.
			return result != null && columns.Length > 0;
		}

		internal bool GetIsClosed() {
			return closed;
		}

		internal int GetRecordsAffected() {
			return result == null ? -1 : result.GetRowsAffected();
		}

		public virtual List<SQLWarning> GetWarnings() {
			IWarningsSupport warnings = result as IWarningsSupport;
			// Result sets without warning support give a new empty list, and ClearWarnings then
			// does nothing.
			return warnings == null ? new List<SQLWarning>() : warnings.GetWarnings();
		}

		public virtual void ClearWarnings() {
			IWarningsSupport warnings = result as IWarningsSupport;
			if (warnings != null) {
				warnings.ClearWarnings();
			}
		}

		public override void Close() {
			if (closed) {
				return;
			}
			// Set first, so a second Close returns at once and the handler fires only once.
			closed = true;
			if (result != null) {
				result.Close();
			}
			EventHandler handler = closedHandler;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this, (behavior & (int)CommandBehavior.CloseConnection) != 0);
		}
	}

	/// <summary>
	/// The base of the provider's data adapter: the batch size of its updates.
	/// </summary>
	public abstract class DataAdapterBase : DbDataAdapter {
		private int updateBatchSize = 1;

		protected int GetUpdateBatchSize() {
			return updateBatchSize;
		}

		protected void SetUpdateBatchSize(int size) {
			updateBatchSize = size;
		}

		protected abstract DbException CreateDbException(string message, Exception innerException);

		protected abstract ConnectionBase GetConnection();
	}

	/// <summary>
	/// The base of the provider's parameter: its name (J), value (blr), type (F; I when given), size (y), source column
	/// (g) and version (blq), nullability (blo) and direction (bln).
	/// </summary>
	public abstract class ParameterBase : DbParameter {
		internal string J;
		internal object blr;
		internal string g;
		internal bool blo;
		internal DataRowVersion blq;
		internal ParameterDirection bln;
		internal DbType F;
		internal bool I;
		internal int y;
		internal bool sourceColumnNullMapping;

		/// <summary>Whether the name is a parameter's (it starts with @, : or ?).</summary>
		internal static bool T(string name) {
			// Only the first character is tested: @id, :id and ?id count, id does not, and null or
			// empty never does.
			return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
		}

		/// <summary>The name as the statement writes it (with its @).</summary>
		internal string GetParameterName() {
			// id becomes @id while :id and ?id stay as they are; with no name set, the result is
			// just @.
			return T(J) ? J : "@" + J;
		}

		internal string GetSourceColumn() {
			return g;
		}

		internal bool IsTypeSpecified() {
			return I;
		}

		internal DbType i() { return F; }
		internal void U(DbType type) { F = type; I = true; }
		internal ParameterDirection V() { return bln; }
		internal void b(ParameterDirection direction) { bln = direction; }
		internal bool a() { return blo; }
		internal void a(bool nullable) { blo = nullable; }
		internal string O() { return J; }
		internal void O(string name) { J = name; }
		internal int s() { return y; }
		internal void l(int size) { y = size; }
		internal string N() { return g; }
		internal void M(string column) { g = column; }
		internal bool D() { return sourceColumnNullMapping; }
		internal void q(bool mapping) { sourceColumnNullMapping = mapping; }
		internal DataRowVersion Y() { return blq; }
		internal void Y(DataRowVersion version) { blq = version; }
		internal object C() { return blr; }

		/// <summary>Sets the value; without a given type, the type follows the value's.</summary>
		internal void i(object value) {
			blr = value;
			if (!I) {
				// A null or DBNull value gives DbType.Object; any other value's runtime type is
				// mapped through TypeMapper.
				F = value == null || value == DBNull.Value ? DbType.Object : TypeMapper.ToDbType(value.GetType());
			}
		}

		public override void ResetDbType() {
			// The flag is cleared before the value is set again, so the type is inferred anew from
			// the current value.
			I = false;
			i(blr);
		}
	}

	/// <summary>
	/// The base of the provider's parameter collection.
	/// </summary>
	public abstract class ParameterCollectionBase : DbParameterCollection {
	}

	/// <summary>
	/// The base of the provider's factory.
	/// </summary>
	public abstract class ProviderFactoryBase : DbProviderFactory {
	}

	/// <summary>
	/// The base of the About property's editor: the value stays as it is (the product page is not opened).
	/// </summary>
	public abstract class ProviderTypeEditor : UITypeEditor {
		/// <summary>
		/// The object passed in comes back unchanged, so the property keeps its value.
		/// </summary>
		protected object U(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}
}
