/*
 * Wraps a provider result set as a forward-only ADO.NET reader. Its creator sets the affected-row
 * count, output handler and row cap through l, t and a, and calls O to load column metadata, which
 * names, ordinals, types and the schema table all read. Read checks the closed flag, the
 * SchemaOnly and SingleRow behaviors and the row cap before advancing the result, and every typed
 * getter goes through GetValue. NextResult moves a multiple result set on, raises the output
 * handler for stored-procedure results, reloads the columns and resets the row count; Close closes
 * the result once and raises Closed.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using AnalyticsConnector;
using EvdeFen.Sql;

namespace System.Data.CData.GoogleAnalytics {
  /// <summary>
  /// Reads a command's result: its columns (the result's metadata, O) and its rows, forward only; a reader stops after
  /// the most rows the connection gives (a, MaxRows).
  /// </summary>
  public class GoogleAnalyticsDataReader : DbDataReader {
    private readonly IResultSet result;
    private readonly string table;
    private readonly int behavior;
    /// <summary>
    /// Empty until O runs, so FieldCount is 0 and HasRows is false before then.
    /// </summary>
    private ColumnInfo[] columns = new ColumnInfo[0];
    private EventHandler outputFetched;
    /// <summary>
    /// -1 means no count was set, so RecordsAffected asks the result instead.
    /// </summary>
    private int recordsAffected = -1;
    /// <summary>
    /// Read applies the cap only when it is above 0, so both -1 and 0 read every row.
    /// </summary>
    private int maxRows = -1;
    /// <summary>
    /// Counts rows returned for the current result only; NextResult sets it back to 0.
    /// </summary>
    private int rowsRead;
    private bool closed;

    public event EventHandler Closed;

    internal GoogleAnalyticsDataReader(IResultSet result, string table, int behavior) {
      this.result = result;
      this.table = table;
      this.behavior = behavior;
    }

    /// <summary>The rows the statement changed.</summary>
    internal void l(int count) {
      recordsAffected = count;
    }

    /// <summary>Called with a stored procedure's result when its output values come.</summary>
    internal void t(EventHandler handler) {
      outputFetched = handler;
    }

    /// <summary>The most rows to read (-1: all).</summary>
    internal void a(int rows) {
      maxRows = rows;
    }

    /// <summary>Reads the result's columns.</summary>
    internal void O() {
      columns = result == null ? new ColumnInfo[0] : result.GetMetadata();
    }

    private string Name(int ordinal) {
      ColumnInfo column = columns[ordinal];
      // A non-empty alias wins: alias "Total" on column "sum_x" gives "Total".
      return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
    }

    public override bool Read() {
      // A SchemaOnly reader never advances the result.
      if (closed || result == null || (behavior & (int)CommandBehavior.SchemaOnly) != 0) {
        return false;
      }
      // With SingleRow, rowsRead is 1 after the first row, so the second call stops. With maxRows
      // 3, the fourth call stops without calling result.Next.
      if ((rowsRead > 0 && (behavior & (int)CommandBehavior.SingleRow) != 0) || (maxRows > 0 && rowsRead >= maxRows)) {
        return false;
      }
      if (!result.Next()) {
        return false;
      }
      // Counted only after Next succeeds, so the cap matches the rows actually returned.
      rowsRead++;
      return true;
    }

    public override object GetValue(int ordinal) {
      // A null from the result becomes DBNull.Value; Convert throws InvalidCastException on it, so
      // typed getters need an IsDBNull check first.
      return result.GetValue(ordinal) ?? DBNull.Value;
    }

    public override int GetValues(object[] values) {
      // Fills as many slots as both the array and the columns allow: a 5-slot array over 3 columns
      // returns 3.
      int count = Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++) {
        values[i] = GetValue(i);
      }
      return count;
    }

    public override int FieldCount {
      get { return columns.Length; }
    }

    public override string GetName(int ordinal) {
      return Name(ordinal);
    }

    public override int GetOrdinal(string name) {
      for (int i = 0; i < columns.Length; i++) {
        // Matches the alias-or-name that GetName gives, in any case; with duplicate names the
        // first column wins.
        if (string.Equals(Name(i), name, StringComparison.OrdinalIgnoreCase)) {
          return i;
        }
      }
      throw new IndexOutOfRangeException("The column " + name + " is not in the result.");
    }

    public override string GetDataTypeName(int ordinal) {
      // The column's type code is cast to DbType and the enum member's name is returned.
      return ((DbType)columns[ordinal].GetDataType()).ToString();
    }

    public override Type GetFieldType(int ordinal) {
      return ResultRows.ClrType(columns[ordinal].GetDataType());
    }

    public override object this[int ordinal] {
      get { return GetValue(ordinal); }
    }

    public override object this[string name] {
      get { return GetValue(GetOrdinal(name)); }
    }

    public override bool IsDBNull(int ordinal) {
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
      throw new NotSupportedException("The provider's values are not binary.");
    }

    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
      string value = GetString(ordinal);
      // For "hello" with dataOffset 2 and length 10, count is min(10, 3) = 3. An offset past the
      // end gives 0. A null buffer only reports the count.
      int count = (int)Math.Max(0, Math.Min(length, value.Length - dataOffset));
      if (buffer != null) {
        value.CopyTo((int)dataOffset, buffer, bufferOffset, count);
      }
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
        // BaseTableName is the constructor's table on every row, and BaseColumnName is the raw
        // name, not the alias.
        schema.Rows.Add(Name(i), i, columns[i].GetColumnSize(), GetFieldType(i), table, columns[i].GetColumnName(),
          columns[i].GetIsKey(), columns[i].GetIsNullable(), columns[i].GetIsReadonly());
      }
      return schema;
    }

    public override bool NextResult() {
      IMultipleResultSet multiple = result as IMultipleResultSet;
      // A result that is not a multiple result set has no further results.
      if (multiple == null || !multiple.NextResult()) {
        return false;
      }
      // The handler runs before O, once the result has already moved to the new set.
      if (multiple.IsSPResult() && outputFetched != null) {
        outputFetched(result, EventArgs.Empty);
      }
      O();
      // Resetting the count makes SingleRow and the row cap apply to each result separately.
      rowsRead = 0;
      return true;
    }

    public override int Depth {
      get { return 0; }
    }

    public override bool HasRows {
      // Reports whether columns were loaded, not whether any row has been read.
      get { return result != null && columns.Length > 0; }
    }

    public override bool IsClosed {
      get { return closed; }
    }

    public override int RecordsAffected {
      // A count set through l takes precedence over the result's own count.
      get { return recordsAffected >= 0 ? recordsAffected : (result == null ? -1 : result.GetRowsAffected()); }
    }

    public override void Close() {
      // Repeat calls return here, so the result is closed and Closed is raised only once.
      if (closed) {
        return;
      }
      closed = true;
      if (result != null) {
        result.Close();
      }
      EventHandler handler = Closed;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    public override IEnumerator GetEnumerator() {
      // With CloseConnection set, DbEnumerator closes this reader when enumeration ends.
      return new DbEnumerator(this, (behavior & (int)CommandBehavior.CloseConnection) != 0);
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        Close();
      }
      base.Dispose(disposing);
    }
  }
}
