namespace ixmerio {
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
	/// The base of the provider's public connection: committing (E) and rolling back (T) the data connection's
	/// transaction.
	/// </summary>
	public abstract class ConnectionBase : DbConnection {
		internal abstract ProviderEngine.DataConnectionBase Entity { get; }

		internal void E() {
			Entity.CommitTransaction();
		}

		internal void T() {
			Entity.RollbackTransaction();
		}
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
	/// The base of the provider's data adapter: its update batch size (h, w), the error it makes and the connection
	/// its commands use.
	/// </summary>
	public abstract class DataAdapterBase : DbDataAdapter {
		private int batchSize = 1;

		internal int h() {
			return batchSize;
		}

		internal void w(int size) {
			batchSize = size;
		}

		protected abstract DbException CreateDbException(string message, Exception innerException);

		protected abstract ConnectionBase GetConnection();
	}

	/// <summary>
	/// The base of the provider's parameter: its name (r), value (O), source column (bbr), nullability (V),
	/// version (bbt), direction (bbp), type (e; bbu when given), size (bbq) and source-column null mapping.
	/// </summary>
	public abstract class ParameterBase : DbParameter {
		internal string r;
		internal object O;
		internal string bbr;
		internal bool V;
		internal DataRowVersion bbt;
		internal ParameterDirection bbp;
		internal DbType e;
		internal bool bbu;
		internal int bbq;
		private bool nullMapping;

		/// <summary>Whether a name is a parameter's (it starts with @, : or ?).</summary>
		internal static bool s(string name) {
			return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
		}

		internal string GetName() {
			return r ?? "";
		}

		internal string GetParameterName() {
			return r ?? "";
		}

		internal DbType F() { return e; }
		internal void n(DbType type) { e = type; bbu = true; }
		internal ParameterDirection G() { return bbp; }
		internal void w(ParameterDirection direction) { bbp = direction; }
		internal bool B() { return V; }
		internal void L(bool nullable) { V = nullable; }
		internal string y() { return r; }
		internal void B(string name) { r = name; }
		internal int D() { return bbq; }
		internal void D(int size) { bbq = size; }
		internal string K() { return bbr; }
		internal void G(string column) { bbr = column; }
		internal bool o() { return nullMapping; }
		internal void h(bool mapping) { nullMapping = mapping; }
		internal DataRowVersion R() { return bbt; }
		internal void J(DataRowVersion version) { bbt = version; }
		internal object x() { return O; }

		/// <summary>Sets the value; without a given type, the type follows the value's.</summary>
		internal void K(object value) {
			O = value;
			if (!bbu) {
				e = value == null || value == DBNull.Value ? DbType.Object : CData.Core.TypeCodes.GetDbType(value.GetType());
			}
		}

		public override void ResetDbType() {
			bbu = false;
			K(O);
		}
	}

	/// <summary>
	/// A decimal of the result as GetBigDecimal gives it: its scale (F), precision (I) and sign (L).
	/// </summary>
	internal sealed class BigDecimalParts {
		private readonly decimal value;

		public BigDecimalParts(decimal value) {
			this.value = value;
		}

		public int F() {
			return (decimal.GetBits(value)[3] >> 16) & 0xFF;
		}

		public int I() {
			return Math.Max(value.ToString(CultureInfo.InvariantCulture).TrimStart('-').Replace(".", "").TrimStart('0').Length, 1);
		}

		public bool L() {
			return value >= 0;
		}

		public override string ToString() {
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The base of the About property's editor: the value stays as it is.
	/// </summary>
	public abstract class AboutEditorBase : UITypeEditor {
		protected object E(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}

	/// <summary>
	/// The base of the provider's data reader: reads a command's result set forward (its columns from the result's
	/// metadata, values typed by the columns' types), raises Closed (bbm) when closed.
	/// </summary>
	public abstract class DataReaderBase : DbDataReader {
		private readonly IResultSet result;
		private readonly string table;
		private readonly int behavior;
		private ColumnInfo[] columns = new ColumnInfo[0];
		private EventHandler outputFetched;
		private IWarningsSupport warnings;
		private bool closed;
		private bool read;
		private int resultSetType;
		internal EventHandler bbm;

		internal DataReaderBase(IResultSet result, string table, int behavior) {
			this.result = result;
			this.table = table;
			this.behavior = behavior;
		}

		internal void SetResultSetType(int type) {
			resultSetType = type;
		}

		internal void AddSPOutputResultHandler(EventHandler handler) {
			outputFetched += handler;
		}

		internal void SetWarningHandler(IWarningsSupport handler) {
			warnings = handler;
		}

		/// <summary>Reads the result's columns.</summary>
		internal void InitializeAllRows() {
			columns = result == null ? new ColumnInfo[0] : result.GetMetadata();
		}

		private string Name(int ordinal) {
			ColumnInfo column = columns[ordinal];
			return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
		}

		internal int I() { return 0; }
		internal int G() { return columns.Length; }
		internal bool E() { return result != null && columns.Length > 0; }
		internal bool o() { return closed; }
		internal int K() { return result == null ? -1 : result.GetRowsAffected(); }
		internal TimeSpan J(int ordinal) { object value = GetValue(ordinal); return value is TimeSpan ? (TimeSpan)value : TimeSpan.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture); }
		internal ushort I(int ordinal) { return Convert.ToUInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal uint L(int ordinal) { return Convert.ToUInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal ulong h(int ordinal) { return Convert.ToUInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		internal BigDecimalParts c(int ordinal) { return new BigDecimalParts(GetDecimal(ordinal)); }

		public override bool Read() {
			if (closed || result == null || (behavior & (int)CommandBehavior.SchemaOnly) != 0 || (read && (behavior & (int)CommandBehavior.SingleRow) != 0)) {
				return false;
			}
			read = true;
			return result.Next();
		}

		public override bool NextResult() {
			IMultipleResultSet multiple = result as IMultipleResultSet;
			if (multiple == null || !multiple.NextResult()) {
				return false;
			}
			if (multiple.IsSPResult() && outputFetched != null) {
				outputFetched(result, EventArgs.Empty);
			}
			InitializeAllRows();
			read = false;
			return true;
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

		public override string GetName(int ordinal) {
			return Name(ordinal);
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (string.Equals(Name(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException("The column " + name + " is not in the result.");
		}

		public override bool IsDBNull(int ordinal) {
			return result.GetValue(ordinal) == null;
		}

		public override Type GetFieldType(int ordinal) {
			return CData.Core.TypeCodes.GetType((DbType)columns[ordinal].GetDataType());
		}

		public override string GetDataTypeName(int ordinal) {
			return ((DbType)columns[ordinal].GetDataType()).ToString();
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			object value = GetValue(ordinal);
			byte[] data = value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			if (buffer == null) {
				return data.Length;
			}
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string value = GetString(ordinal);
			int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
			if (buffer == null) {
				return value.Length;
			}
			value.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override DataTable GetSchemaTable() {
			DataTable schema = new DataTable("SchemaTable");
			schema.Columns.Add("ColumnName");
			schema.Columns.Add("ColumnOrdinal", typeof(int));
			schema.Columns.Add("ColumnSize", typeof(int));
			schema.Columns.Add("NumericPrecision", typeof(int));
			schema.Columns.Add("NumericScale", typeof(int));
			schema.Columns.Add("DataType", typeof(Type));
			schema.Columns.Add("BaseTableName");
			schema.Columns.Add("BaseColumnName");
			schema.Columns.Add("IsKey", typeof(bool));
			schema.Columns.Add("AllowDBNull", typeof(bool));
			schema.Columns.Add("IsReadOnly", typeof(bool));
			for (int i = 0; i < columns.Length; i++) {
				ColumnInfo column = columns[i];
				schema.Rows.Add(Name(i), i, column.GetColumnSize(), column.GetPrecision(), column.GetScale(), GetFieldType(i),
					column.GetTableName() ?? table, column.GetColumnName(), column.GetIsKey(), column.GetIsNullable(), column.GetIsReadonly());
			}
			return schema;
		}

		public override void Close() {
			if (closed) {
				return;
			}
			closed = true;
			if (result != null) {
				result.Close();
			}
			EventHandler handler = bbm;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this, (behavior & (int)CommandBehavior.CloseConnection) != 0);
		}

		public virtual List<SQLWarning> GetWarnings() {
			return warnings == null ? new List<SQLWarning>() : warnings.GetWarnings() ?? new List<SQLWarning>();
		}

		public virtual void ClearWarnings() {
			if (warnings != null) {
				warnings.ClearWarnings();
			}
		}
	}
}
