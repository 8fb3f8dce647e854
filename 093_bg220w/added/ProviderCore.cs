/*
 * Supplies the ADO.NET base classes and helpers of a data provider: a parameter, a data adapter, a
 * forward-only data reader over an engine result set, the provider's exception, and small static
 * lookups for product text, key text and connection property names. Consumer wraps an IResultSet
 * and holds no columns until G() loads them from the result's metadata, so names, types and the
 * schema table are empty before that call; NextResult calls G() itself. DataAdapterBase turns any
 * exception from Fill or Update that is not already a DbException into the subclass's DbException.
 * ParameterBase infers its DbType from each value it is given unless a type was set explicitly.
 */
namespace ProviderCore {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.CData.SendGrid;
	using System.Data.Common;
	using System.Globalization;
	using System.Text;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public connection classes.
	/// </summary>
	public abstract class ConnectionBase : DbConnection {
	}

	/// <summary>
	/// The base of the provider's factory.
	/// </summary>
	public abstract class ProviderFactoryBase : DbProviderFactory {
	}

	/// <summary>
	/// The base of the provider's parameter collection.
	/// </summary>
	public abstract class ParameterCollectionBase : DbParameterCollection {
	}

	/// <summary>
	/// The base of the provider's parameter: its name, value, type (forced when given), size, source column and
	/// version, nullability and direction.
	/// </summary>
	public abstract class ParameterBase : DbParameter {
		/// <summary>
		/// May be null: jk then returns "" and jB returns "@".
		/// </summary>
		internal string _name;
		internal object _value;
		internal string _sourceColumn;
		internal bool _sourceColumnNullMapping;
		internal DataRowVersion _sourceVersion;
		internal ParameterDirection _direction;
		internal DbType _type;
		/// <summary>
		/// True after SetDbType and false again after ResetDbType; while it is true, SetValue
		/// leaves _type as it is.
		/// </summary>
		internal bool _forceType;
		internal int _size;
		internal bool _isNullable;

		/// <summary>Whether a name is a parameter's (it starts with @, : or ?).</summary>
		internal static bool IsParamName(string name) {
			// Only the first character is checked: "@id", ":id" and "?id" pass, "id" does not, and
			// null or "" never does.
			return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
		}

		/// <summary>The name as given.</summary>
		internal string jk() {
			return _name ?? "";
		}

		/// <summary>The name as the statement writes it (with its @).</summary>
		internal string jB() {
			// A name that already has a prefix is kept, so ":id" stays ":id" while "id" becomes
			// "@id".
			return IsParamName(_name) ? _name : "@" + _name;
		}

		internal DbType GetDbType() { return _type; }
		/// <summary>
		/// Setting the type also pins it, so a later SetValue with a value of another type does not
		/// overwrite it.
		/// </summary>
		internal void SetDbType(DbType type) { _type = type; _forceType = true; }
		internal ParameterDirection GetDirection() { return _direction; }
		internal void SetDirection(ParameterDirection direction) { _direction = direction; }
		internal bool GetIsNullable() { return _isNullable; }
		internal void SetIsNullable(bool nullable) { _isNullable = nullable; }
		internal string GetParameterName() { return _name; }
		internal void SetParameterName(string name) { _name = name; }
		internal int GetSize() { return _size; }
		internal void SetSize(int size) { _size = size; }
		internal string GetSourceColumn() { return _sourceColumn; }
		internal void SetSourceColumn(string column) { _sourceColumn = column; }
		internal bool GetSourceColumnNullMapping() { return _sourceColumnNullMapping; }
		internal void SetSourceColumnNullMapping(bool mapping) { _sourceColumnNullMapping = mapping; }
		internal DataRowVersion GetSourceVersion() { return _sourceVersion; }
		internal void SetSourceVersion(DataRowVersion version) { _sourceVersion = version; }
		internal object GetValue() { return _value; }

		/// <summary>Sets the value; without a given type, the type follows the value's.</summary>
		internal void SetValue(object value) {
			_value = value;
			if (!_forceType) {
				// Null and DBNull.Value both give DbType.Object; any other value's runtime type is
				// mapped through bg220w.TV.f.
				_type = value == null || value == DBNull.Value ? DbType.Object : bg220w.TV.f(value.GetType());
			}
		}

		public override void ResetDbType() {
			// Clearing the flag and then setting the same value again recomputes the type from the
			// value currently held.
			_forceType = false;
			SetValue(_value);
		}
	}

	/// <summary>
	/// The base of the provider's data adapter: its batch size, the connection of its commands, and the error a
	/// failed fill or update gives (CreateDbException; a DbException stays as it is).
	/// </summary>
	public abstract class DataAdapterBase : DbDataAdapter {
		/// <summary>
		/// Starts at 1; the getter and setter only store and return it.
		/// </summary>
		private int updateBatchSize = 1;

		protected abstract DbException CreateDbException(string message, Exception innerException);

		protected override int Fill(DataTable[] dataTables, int startRecord, int maxRecords, IDbCommand command, CommandBehavior behavior) {
			try {
				return base.Fill(dataTables, startRecord, maxRecords, command, behavior);
			} catch (Exception e) when (!(e is DbException)) {
				throw CreateDbException(e.Message, e);
			}
		}

		protected override int Update(DataRow[] dataRows, System.Data.Common.DataTableMapping tableMapping) {
			try {
				return base.Update(dataRows, tableMapping);
			} catch (Exception e) when (!(e is DbException)) {
				throw CreateDbException(e.Message, e);
			}
		}

		internal int GetUpdateBatchSize() {
			return updateBatchSize;
		}

		internal void SetUpdateBatchSize(int size) {
			updateBatchSize = size;
		}

		protected abstract ConnectionBase GetConnection();
	}

	/// <summary>
	/// A large decimal value read from a result.
	/// </summary>
	internal sealed class BigDecimalValue {
		private readonly decimal value;

		public BigDecimalValue(decimal value) {
			this.value = value;
		}

		public int GetScale() {
			// Element 3 of decimal.GetBits holds the scale in bits 16 to 23; for 12.345m the scale
			// is 3.
			return (decimal.GetBits(value)[3] >> 16) & 0xFF;
		}

		public int GetPrecision() {
			// Digits of the integer part without leading zeros plus the scale: 12.345 gives "12"
			// (2) plus 3, which is 5; 0.5 gives "0", trimmed to "" (0), plus 1, which is 1.
			return decimal.Truncate(Math.Abs(value)).ToString(CultureInfo.InvariantCulture).TrimStart('0').Length + GetScale();
		}

		public bool IsPositive() {
			// Zero counts as not positive.
			return value > 0;
		}

		public override string ToString() {
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The base of the provider's data reader: reads a result set forward (its columns from the result's metadata).
	/// r sets the records affected, y the handler of procedure outputs, G(size) the page size, G() reads the columns.
	/// </summary>
	public abstract class Consumer : DbDataReader {
		private readonly IResultSet result;
		private readonly string table;
		private readonly int behavior;
		/// <summary>
		/// Empty until G() runs, so GetFieldCount is 0 and GetRows is false before then.
		/// </summary>
		private ColumnInfo[] columns = new ColumnInfo[0];
		private EventHandler outputFetched;
		/// <summary>
		/// -1 means no count was set through r, and GetRecordsAffected then asks the result
		/// instead.
		/// </summary>
		private int recordsAffected = -1;
		private int pageSize;
		private bool closed;
		/// <summary>
		/// Records that Read has run once in the current result, so SingleRow can stop the second
		/// call; NextResult clears it.
		/// </summary>
		private bool read;
		internal EventHandler onClose;

		internal Consumer(IResultSet result, string schemaTableName, int behavior) {
			this.result = result;
			table = schemaTableName;
			this.behavior = behavior;
		}

		internal void r(int count) {
			recordsAffected = count;
		}

		internal void y(EventHandler handler) {
			outputFetched = handler;
		}

		internal void G(int size) {
			pageSize = size;
		}

		internal void G() {
			columns = result == null ? new ColumnInfo[0] : result.GetMetadata();
		}

		private string Name(int ordinal) {
			ColumnInfo column = columns[ordinal];
			// A non-empty alias wins over the column's own name, so GetName and GetOrdinal both
			// work with the alias.
			return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
		}

		internal int GetDepth() { return 0; }
		internal int GetFieldCount() { return columns.Length; }
		/// <summary>
		/// True when a result with columns is present, whether or not it holds any row.
		/// </summary>
		internal bool GetRows() { return result != null && columns.Length > 0; }
		internal bool GetIsClosed() { return closed; }

		internal int GetRecordsAffected() {
			// A count set through r wins; without one the result's own count is used, and -1 is
			// returned when there is no result.
			return recordsAffected >= 0 ? recordsAffected : (result == null ? -1 : result.GetRowsAffected());
		}

		public override bool Read() {
			if (closed || result == null) {
				return false;
			}
			// SchemaOnly never yields a row; SingleRow yields at most the first one, since read is
			// already true on the second call.
			if ((behavior & (int)CommandBehavior.SchemaOnly) != 0 || (read && (behavior & (int)CommandBehavior.SingleRow) != 0)) {
				return false;
			}
			read = true;
			return result.Next();
		}

		public override bool NextResult() {
			// Only a result that implements IMultipleResultSet can move to a following result; any
			// other kind ends the reader's results at once.
			IMultipleResultSet multiple = result as IMultipleResultSet;
			if (multiple == null || !multiple.NextResult()) {
				return false;
			}
			// For a procedure's result the output handler runs with the result as sender before
			// the columns are reloaded, so it sees the newly reached result.
			if (multiple.IsSPResult() && outputFetched != null) {
				outputFetched(result, EventArgs.Empty);
			}
			G();
			read = false;
			return true;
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
				// BaseTableName is the same table name for every column, since the reader is built
				// for a single table.
				schema.Rows.Add(Name(i), i, columns[i].GetColumnSize(), GetFieldType(i), table, columns[i].GetColumnName(), columns[i].GetIsKey(), columns[i].GetIsNullable(), columns[i].GetIsReadonly());
			}
			return schema;
		}

		public override void Close() {
			// A second Close does nothing, so the result is closed and onClose is raised only
			// once.
			if (closed) {
				return;
			}
			closed = true;
			if (result != null) {
				result.Close();
			}
			if (onClose != null) {
				onClose(this, EventArgs.Empty);
			}
		}

		public override string GetName(int ordinal) {
			return Name(ordinal);
		}

		public override object GetValue(int ordinal) {
			// A null from the result becomes DBNull.Value here, while IsDBNull checks the raw null
			// directly.
			return result.GetValue(ordinal) ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			// Copies the smaller of the array length and the column count and returns that number.
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) {
			return result.GetValue(ordinal) == null;
		}

		public override Type GetFieldType(int ordinal) {
			// Any DbType not listed here, including Guid and binary types, is reported as string.
			switch ((DbType)columns[ordinal].GetDataType()) {
				case DbType.Int32: return typeof(int);
				case DbType.Int64: return typeof(long);
				case DbType.Boolean: return typeof(bool);
				case DbType.Date:
				case DbType.DateTime: return typeof(DateTime);
				case DbType.Decimal: return typeof(decimal);
				case DbType.Double: return typeof(double);
				default: return typeof(string);
			}
		}

		public override string GetDataTypeName(int ordinal) {
			return ((DbType)columns[ordinal].GetDataType()).ToString();
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (string.Equals(Name(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			// Matching ignores case and takes the first column whose alias or name fits.
			throw new IndexOutOfRangeException("The column " + name + " is not in the result.");
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		/// <summary>
		/// The GUID is parsed from the value's string form, so the Guid constructor decides which
		/// formats are accepted.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal TimeSpan GetTime(int ordinal) { return TimeSpan.Parse(GetString(ordinal), CultureInfo.InvariantCulture); }
		internal ushort GetUInt16Core(int ordinal) { return Convert.ToUInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal uint GetUInt32Core(int ordinal) { return Convert.ToUInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal ulong GetUInt64Core(int ordinal) { return Convert.ToUInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal BigDecimalValue GetBigDecimalCore(int ordinal) { return new BigDecimalValue(GetDecimal(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			// The bytes are the UTF-8 encoding of the value's string form, not a stored binary
			// value.
			byte[] value = Encoding.UTF8.GetBytes(GetString(ordinal));
			// The count is clamped to what remains past the offset: 10 bytes, offset 8 and length
			// 5 give min(5, 2), which is 2; an offset past the end gives 0.
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			if (buffer != null) {
				Array.Copy(value, dataOffset, buffer, bufferOffset, count);
			}
			// With no buffer, the total length is returned, so a caller can size a buffer first.
			return buffer == null ? value.Length : count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string value = GetString(ordinal);
			// Same clamping as GetBytes, counted in characters of the string value.
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			if (buffer != null) {
				value.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			}
			return buffer == null ? value.Length : count;
		}

		public virtual List<SQLWarning> GetWarnings() {
			return new List<SQLWarning>();
		}

		public virtual void ClearWarnings() {
		}

		public override IEnumerator GetEnumerator() {
			// DbEnumerator closes the connection with the reader when the
			// CommandBehavior.CloseConnection flag was given.
			return new DbEnumerator(this, (behavior & (int)CommandBehavior.CloseConnection) != 0);
		}
	}

	/// <summary>
	/// The provider's error: a DbException with the provider's code.
	/// </summary>
	internal sealed class ProviderException : DbException {
		public ProviderException(string message, int code, Exception inner) : base(message, inner) {
			// The provider's error code travels as the exception's HResult.
			HResult = code;
		}
	}

	/// <summary>
	/// Makes the data adapter's errors.
	/// </summary>
	internal static class ErrorFactory {
		public static DbException CreateException(int code, string message, Exception inner) {
			return new ProviderException(message, code, inner);
		}
	}

	/// <summary>
	/// The provider's product information ("" for a name it has none of).
	/// </summary>
	internal static class ProductInfo {
		private static readonly Dictionary<string, string> information = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "Product", "CData ADO.NET Provider for SendGrid 2022" },
			{ "Version", "22.0.8257.0" },
			{ "Datasource", "SendGrid" }
		};

		public static string Get(string name) {
			string value;
			// The lookup ignores case, and an unknown name gives "" rather than null.
			return information.TryGetValue(name, out value) ? value : "";
		}
	}

	/// <summary>
	/// The platforms a caller names.
	/// </summary>
	internal static class PlatformUtil {
		public static bool IsPlatform(string platform, string given) {
			return string.Equals(platform, given, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// The provider's options (the engine options of DbConfig).
	/// </summary>
	internal static class Config {
		public static DbOptionBuilder Defaults {
			get { return DbConfig.Default; }
		}
	}

	/// <summary>
	/// The provider's message texts.
	/// </summary>
	internal static class Messages {
		public static string Format(string message, object[] args) {
			return string.Format(CultureInfo.InvariantCulture, message, args);
		}
	}

	/// <summary>
	/// Licence key texts: ToKeyString gives a key's bytes as text (up to its end mark), GetNodeId this machine's name.
	/// </summary>
	internal static class KeyUtil {
		public static string ToKeyString(byte[] key, int offset, int count) {
			// Decodes with Encoding.Default and trims trailing NUL characters, so a zero-padded
			// key slot yields only its text.
			return Encoding.Default.GetString(key, offset, count).TrimEnd('\0');
		}

		public static string GetNodeId() {
			return Environment.MachineName;
		}
	}

	/// <summary>
	/// The product licence check: no licence is installed here, so it refuses.
	/// </summary>
	internal static class LicenseChecker {
		public static void Check(int product, object context, ref int code, ref string serial, bool quiet) {
			// Throws on every call, so the ref arguments are never set and no caller gets past the
			// check.
			throw new LicenseException(typeof(LicenseChecker), null, "No license is installed for the product.");
		}
	}

	/// <summary>
	/// A connection property's description.
	/// </summary>
	internal sealed class ConnectionPropertyInfo {
		public string Name;
	}

	/// <summary>
	/// The connection properties, in the order the connection string builder gives them.
	/// </summary>
	internal static class ConnectionProperties {
		public static ConnectionPropertyInfo[] GetConnectionPropertyInfo(string category) {
			List<ConnectionPropertyInfo> properties = new List<ConnectionPropertyInfo>();
			// Each known name becomes one entry with only its Name set, in the builder's order.
			foreach (string name in SendGridConnectionStringBuilder.Known) {
				properties.Add(new ConnectionPropertyInfo { Name = name });
			}
			return properties.ToArray();
		}
	}
}
