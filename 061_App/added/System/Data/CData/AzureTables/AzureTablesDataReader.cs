/*
 * Adapts a provider result set to ADO.NET. The reader loads column metadata from the result set in
 * init, then passes Read, values and counts through to it, turning null into DBNull and converting
 * values for the typed getters with Convert. The adapter raises its own RowUpdating event from
 * OnRowUpdating. The transaction only holds its connection and isolation level, and
 * ISchemaDefinition lists schemas and returns a table's schema text.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using App.Cryptography;
using EvdeFen.Sql;

namespace System.Data.CData.AzureTables {
	/// <summary>
	/// Reads the rows of a statement's result set.
	/// </summary>
	public class AzureTablesDataReader : DbDataReader {
		private readonly IResultSet result;
		private readonly string tableName;
		/// <summary>
		/// Stays empty until init runs, so before that FieldCount is 0 and any lookup by ordinal or
		/// name fails.
		/// </summary>
		private ColumnInfo[] columns = new ColumnInfo[0];
		/// <summary>
		/// Lets Close do its work only once.
		/// </summary>
		private bool closed;
		private EventHandler outputFetched;

		/// <summary>
		/// Raised on the first Close only, after the result set has been closed.
		/// </summary>
		internal event EventHandler Closed;

		internal AzureTablesDataReader(IResultSet result, string tableName, int behavior) {
			this.result = result;
			this.tableName = tableName;
		}

		internal void setStoredProcedureResultSet(int value) {
		}

		internal void setSPOutputResultFetchedHandler(EventHandler handler) {
			outputFetched = handler;
		}

		internal void setSqlStatement(object statement) {
		}

		/// <summary>
		/// Must run before any column-based member is used, because it replaces the empty array
		/// with the result set's metadata.
		/// </summary>
		internal void init() {
			columns = result.GetMetadata();
		}

		public override int FieldCount { get { return columns.Length; } }
		public override bool HasRows { get { return true; } }
		public override bool IsClosed { get { return closed; } }
		/// <summary>
		/// Asked of the result set each time it is read.
		/// </summary>
		public override int RecordsAffected { get { return result.GetRowsAffected(); } }
		public override int Depth { get { return 0; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool Read() {
			return result.Next();
		}

		public override bool NextResult() {
			return false;
		}

		public override void Close() {
			if (closed) {
				return;
			}
			// The flag is set before the result set is closed, so a second Close returns at once
			// and neither closes the result again nor raises Closed twice.
			closed = true;
			result.Close();
			if (Closed != null) {
				Closed(this, EventArgs.Empty);
			}
		}

		public override string GetName(int ordinal) {
			ColumnInfo column = columns[ordinal];
			// An alias counts only when it is neither null nor empty; otherwise the column's own
			// name is reported.
			return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
		}

		public override int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				// The name is compared without case against each reported name (alias or column
				// name), and the first match wins, so duplicate names resolve to the lowest
				// ordinal; with no match, IndexOutOfRangeException carries the name.
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException(name);
		}

		public override object GetValue(int ordinal) {
			object value = result.GetValue(ordinal);
			// Turning null into DBNull.Value is what IsDBNull tests for.
			return value ?? DBNull.Value;
		}

		public override int GetValues(object[] values) {
			// Fills only as many slots as both sides have; for example, a 3-slot array over 5
			// columns gets 3 values and 3 is returned.
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) { return GetValue(ordinal) == DBNull.Value; }
		public override string GetDataTypeName(int ordinal) { return GetFieldType(ordinal).Name; }
		/// <summary>
		/// The column's data type is mapped by SqlHelper.toType, and GetDataTypeName reports that
		/// type's short Name.
		/// </summary>
		public override Type GetFieldType(int ordinal) { return SqlHelper.toType(columns[ordinal].GetDataType()); }
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		/// <summary>
		/// Parsed from the value's string form, so the value must convert to text that Guid
		/// accepts.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			throw new NotSupportedException();
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			throw new NotSupportedException();
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this);
		}
	}

	/// <summary>
	/// Fills data sets from the provider's commands; RowUpdating is raised before each row's change is sent (the
	/// command builder writes its commands there).
	/// </summary>
	public class AzureTablesDataAdapter : DbDataAdapter {
		public event RowUpdatingEventHandler RowUpdating;

		/// <summary>
		/// Overridden so the adapter's row-update step raises this class's own RowUpdating event;
		/// with no handler attached, nothing happens.
		/// </summary>
		protected override void OnRowUpdating(RowUpdatingEventArgs value) {
			if (RowUpdating != null) {
				RowUpdating(this, value);
			}
		}
	}

	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

	/// <summary>
	/// A transaction of the connection (the service has none: commit and rollback end it).
	/// </summary>
	public class AzureTablesTransaction : DbTransaction {
		private readonly AzureTablesConnection connection;
		private readonly IsolationLevel level;

		/// <summary>
		/// Without a level given, the transaction reports IsolationLevel.Unspecified.
		/// </summary>
		internal AzureTablesTransaction(AzureTablesConnection connection) : this(connection, IsolationLevel.Unspecified) {
		}

		internal AzureTablesTransaction(AzureTablesConnection connection, IsolationLevel level) {
			this.connection = connection;
			this.level = level;
		}

		public override IsolationLevel IsolationLevel { get { return level; } }
		protected override DbConnection DbConnection { get { return connection; } }
		public override void Commit() { }
		public override void Rollback() { }
	}

	public delegate void SyncTransformEventHandler(object sender, EventArgs e);

	/// <summary>
	/// A source of table definitions that the connection reads its schema from.
	/// </summary>
	public interface ISchemaDefinition {
		/// <summary>
		/// The schema names that GetSchema can be asked for.
		/// </summary>
		System.Collections.Generic.IList<string> ListSchemas();
		string GetSchema(string table);
	}
}
