/*
 * Buffers the rows of a PostgreSQL statement and converts their cell values on request. Column
 * sets, rows and end-of-result signals arrive through SetColumns, QueueNextResult, EnqueueRow,
 * ExecuteQuery and CountAffectedRows, which lock the rows queue. Next, NextResult and Absolute
 * read them back through WaitForRow and FetchRow. The queryDone and countDone flags tell a reader
 * that no more rows will come. Subclasses supply statement handling through the abstract hooks,
 * which ExecuteCommand, CancelAndDrain and Close use to start, drain or cancel the active
 * statement.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;

namespace PostgresDriver {
  /// <summary>
  /// Keeps the current column set and row mask plus at most one queued next set. The rows queue is
  /// also the lock object for queue access and for the queryDone and countDone changes made under
  /// it.
  /// </summary>
  internal abstract class ResultSetBase : IResultSet, IMultipleResultSet {
    private ColumnSet columns;
    private short[] rowMask;
    private ColumnSet nextColumns;
    private short[] nextRowMask;
    private ActiveStatement activeStatement;
    private PostgresConnection connection;
    private object[] currentRow;
    /// <summary>
    /// Set by ExecuteQuery and cleared by ExecuteCommand and NextResult; once set with an empty
    /// queue, WaitForRow reports that no row is available.
    /// </summary>
    private bool queryDone;
    /// <summary>
    /// Set by CountAffectedRows and cleared by WaitForRow, which then calls DN on the active
    /// statement.
    /// </summary>
    private bool countDone;
    private int rowsAffected;
    /// <summary>
    /// Set only when CancelAndDrain cancels a query that has not finished; ExecuteQuery reads and
    /// resets it when called with its interruption flag.
    /// </summary>
    private bool canceled;
    /// <summary>
    /// Filled from HasNextResult when ExecuteCommand ends and consumed by ThrowIfCanceled, which
    /// clears it whether or not it throws.
    /// </summary>
    private bool cancelRequested;
    /// <summary>
    /// Works only as a marker: while the current set is of this type, QueueNextResult applies a new
    /// set at once instead of holding it for NextResult.
    /// </summary>
    public sealed class ExtendedColumnSet : ColumnSet {
      internal ExtendedColumnSet(ColumnInfo[] b) : base(b) {
      }
    }
    public class ColumnSet {
      private ColumnInfo[] items;
      internal ColumnSet(ColumnInfo[] b) {
        items = b;
      }
      public ColumnInfo[] GetColumns() {
        ColumnInfo[] b = items;
        return b;
      }
      public int ColumnCount() {
        // A set built with a null array reports zero columns rather than throwing.
        int b = items == null ? 0 : items.Length;
        return b;
      }
    }
    private readonly System.Collections.Generic.Queue<object[]> rows = new System.Collections.Generic.Queue<object[]>();
    /// <summary>
    /// Numbers each instance in creation order; the number appears only in the LogRowMask trace
    /// line.
    /// </summary>
    private int id = instanceCounter++;
    private static int instanceCounter = 0;
    protected internal abstract ExecutionBase CreateCommand(StatementKind p0, bool p1, bool p2);
    protected internal abstract ExecutionBase CreateStatement(bool p0, bool p1);
    protected internal abstract void ResetCommand();
    protected internal abstract void ReleaseCommand(bool p0);
    protected internal abstract int ExecuteStatement(string[] p0, string p1);
    protected internal abstract int CountRows();
    protected internal abstract void SetLongArgs(long[] p0);
    protected internal abstract int[] GetRowIdArray();
    protected internal abstract bool HasPendingCancel();
    protected internal abstract bool HasNextResult();
    protected internal abstract string GetSqlText();
    protected internal ResultSetBase(PostgresConnection b) {
      connection = b;
    }
    /// <summary>
    /// Strips leading and trailing characters that are not '+', ',', '-', '.' or a digit (the ASCII
    /// codes in the tests). For "$12.5 USD" the start index q becomes 1 and the end bound s becomes
    /// 5.
    /// </summary>
    private static string TrimToNumber(string b) {
      int h = 0;
      bool o = true;
      while (o && h < b.Length) {
        char p = b[h];
        if (p != 43 && p != 44 && p != 45 && p != 46 && (p < 48 || p > 57)) {
          h++;
        } else {
          o = false;
        }
      }
      int q = h;
      h = b.Length - 1;
      o = true;
      // The backward scan stops at index 1, so it never tests the first character.
      while (o && h > 0) {
        char r = b[h];
        if (r != 43 && r != 44 && r != 45 && r != 46 && (r < 48 || r > 57)) {
          h--;
        } else {
          o = false;
        }
      }
      int s = h + 1;
      string u = StringHelper.o(b, q, s);
      return u;
    }
    /// <summary>
    /// Drops a leading "\x" marker, then turns each pair of hex digits into one byte, so "\x0aff"
    /// gives { 0x0A, 0xFF }. It needs an even digit count, because the last Substring call throws
    /// on an odd one.
    /// </summary>
    private static byte[] ParseHex(string b) {
      string h = b.StartsWith("\\x") ? StringHelper.g(b, 2) : b;
      int o = h.Length;
      byte[] p = new byte[o / 2];
      int q = 0;
      while (q < o) {
        p[q / 2] = Convert.ToByte(h.Substring(q, 2), 16);
        q += 2;
      }
      byte[] r = p;
      return r;
    }
    private string ToInvariantString(object b) {
      string h = Convert.ToString(b, connection.GetPrimaryConverter().T());
      string o = h;
      return o;
    }
    /// <summary>
    /// A value containing " BC" after its first character becomes DateFormatter(0L) instead of
    /// going to the converter. Any other value goes to the converter with code 6 and the scale h.
    /// </summary>
    private DateFormatter ParseTimestamp(string b, int h, ColumnInfo o) {
      int p = b.IndexOf(" BC");
      DateFormatter q;
      if (p > 0) {
        q = new DateFormatter(0L);
      } else {
        q = (DateFormatter)connection.GetSecondaryConverter().g(b, 6, h);
      }
      return q;
    }
    /// <summary>
    /// Values that start with "-" or "0000" map to DateFormatter(0L); everything else goes to the
    /// converter with code 5.
    /// </summary>
    private DateFormatter ParseDateStrict(string b) {
      DateFormatter h, o;
      if (b.StartsWith("-") || b.StartsWith("0000")) {
        o = new DateFormatter(0L);
      } else {
        h = (DateFormatter)connection.GetSecondaryConverter().g(b, 5, 0);
        o = h;
      }
      return o;
    }
    /// <summary>
    /// Uses the "BC" suffix, rather than a sign or year prefix, to choose the DateFormatter(0L)
    /// result.
    /// </summary>
    private DateFormatter ParseDateEra(string b) {
      DateFormatter h, o;
      if (b.EndsWith("BC")) {
        o = new DateFormatter(0L);
      } else {
        h = (DateFormatter)connection.GetSecondaryConverter().g(b, 5, 0);
        o = h;
      }
      return o;
    }
    /// <summary>
    /// Passes true to CheckError when a row is queued and false when the result is finished or
    /// nothing has arrived. A pending row count is acknowledged here by clearing countDone and
    /// calling DN on the statement before the queue is checked again.
    /// </summary>
    private bool WaitForRow() {
      lock (rows) {
        if (rows.Count > 0) {
          return connection.CheckError(true);
        }
        if (queryDone) {
          return connection.CheckError(false);
        }
        if (countDone) {
          countDone = false;
          if (activeStatement != null) {
            activeStatement.DN();
          }
        }
        if (rows.Count > 0) {
          return connection.CheckError(true);
        }
      }
      // Checks the queue once more under a fresh lock before reporting that no row is available.
      lock (rows) {
        if (rows.Count > 0) {
          return connection.CheckError(true);
        }
      }
      return connection.CheckError(false);
    }
    private void ThrowIfCanceled() {
      if (cancelRequested) {
        cancelRequested = false;
        throw new Exception("canceling statement due to user request");
      }
      cancelRequested = false;
    }
    /// <summary>
    /// Clears any stale cancel request and returns HasPendingCancel, which ExecuteCommand passes on
    /// negated to the statement factories.
    /// </summary>
    private bool BeginCancelCheck() {
      cancelRequested = false;
      bool b = HasPendingCancel();
      return b;
    }
    private void EndCancelCheck() {
      cancelRequested = HasNextResult();
    }
    /// <summary>
    /// Returns false only when the created statement is a CursorRequestBase whose IsSingleRowZero
    /// holds; that CursorRequestBase is passed to TraceLog.Create and DN is called on the result
    /// before the test.
    /// </summary>
    private bool PrepareStatement(bool b, bool h) {
      ExecutionBase o = CreateStatement(b, h);
      bool p;
      if (o is CursorRequestBase) {
        TraceLog.Create(o).DN();
        if (((CursorRequestBase)o).IsSingleRowZero()) {
          p = false;
          return p;
        }
      }
      p = true;
      return p;
    }
    internal void ResetState() {
      ResetCommand();
    }
    /// <summary>
    /// Drains any previous statement first, then builds and runs an Execute command unless
    /// PrepareStatement returns false. The finally block records the cancel request even when
    /// creation throws.
    /// </summary>
    internal void ExecuteCommand(bool b) {
      CancelAndDrain(false);
      try {
        bool h = BeginCancelCheck();
        queryDone = false;
        bool o = !PrepareStatement(b, !h);
        if (!o) {
          activeStatement = TraceLog.Create(CreateCommand(StatementKind.Execute, b, !h));
          activeStatement.DN();
        }
      }
      finally {
        EndCancelCheck();
      }
    }
    protected internal PostgresConnection GetContext() {
      PostgresConnection b = connection;
      return b;
    }
    public void ReleaseRows() {
      ReleaseCommand(false);
    }
    /// <summary>
    /// Promotes the queued column set to current and clears the queue slot; it returns false
    /// without touching state when nothing is queued.
    /// </summary>
    public bool NextResult() {
      if (nextColumns == null) {
        return false;
      }
      ThrowIfCanceled();
      lock (rows) {
        queryDone = false;
        SetColumns(nextColumns, nextRowMask);
        QueueNextResult(null, null);
      }
      return true;
    }
    public bool IsSPResult() {
      bool b = false;
      return b;
    }
    public bool Previous() {
      bool b = false;
      return b;
    }
    private bool FetchRow() {
      if (!WaitForRow()) {
        currentRow = null;
        return false;
      }
      lock (rows) {
        currentRow = rows.Dequeue();
        return currentRow != null;
      }
    }
    public virtual bool Next() {
      bool b = FetchRow();
      ThrowIfCanceled();
      bool h = b;
      return h;
    }
    /// <summary>
    /// Only -1 has an effect: it re-executes the command, with the flag read from the active
    /// statement, before waiting for a row. Other positions just wait.
    /// </summary>
    public bool Absolute(int b) {
      bool h, o;
      if (b == -1) {
        h = activeStatement != null && activeStatement.DJ().hf().hW();
        ExecuteCommand(h);
      }
      o = WaitForRow();
      return o;
    }
    /// <summary>
    /// The order matters: the running statement is drained before the command is released, and a
    /// pending cancel is thrown only after the buffers are cleared.
    /// </summary>
    public void Close() {
      CancelAndDrain(false);
      ReleaseRows();
      connection.FlushCancel();
      currentRow = null;
      rows.Clear();
      ThrowIfCanceled();
    }
    public virtual ColumnInfo[] GetMetadata() {
      ColumnInfo[] b = columns == null ? null : columns.GetColumns();
      return b;
    }
    public object GetRawValue(int b) {
      object h = b >= 0 && b < GetColumnCount() ? currentRow[b] : null;
      return h;
    }
    public object GetValue(int b) {
      object h = (b >= 0) && (b < GetColumnCount()) ? GetValue(b, GetMetadata()[b].GetDataType()) : null;
      return h;
    }
    /// <summary>
    /// Returns the cell unchanged when it is null, when the requested code is -99, or when the code
    /// matches the column type and the row mask marks the column. Otherwise the cell goes to an
    /// invariant string and through column-specific parsing before the final conversion.
    /// </summary>
    public object GetValue(int b, int h) {
      object o;
      ColumnInfo p;
      short[] s;
      string u;
      int w;
      string x;
      int z;
      byte[] aa;
      DateFormatter ab, ad;
      if (!(currentRow != null && b >= 0 && b < GetColumnCount())) {
        return null;
      }
      o = currentRow[b];
      if (!(o != null && h != -99)) {
        return o;
      }
      p = GetMetadata()[b];
      if (h == p.GetDataType()) {
        s = GetRowMask();
        if (b < s.Length && s[b] != 0) {
          return o;
        }
        // Type code 16 with a "bpchar" or "character" native type is passed through
        // StringChecks.df; other matching code-16 values are returned as stored.
        if (h == 16) {
          if (o is string) {
            u = p.GetExtraInfo("native type");
            if (u != null && (u.Equals("bpchar") || u.Equals("character"))) {
              return StringChecks.df((string)o);
            }
          }
          return o;
        }
      }
      w = p.GetScale();
      x = ToInvariantString(o);
      if (x == null) {
        return null;
      }
      if (PostgresTypeMapper.IsNumericColumn(p)) {
        // When the scale equals PostgresTypes.T(7), it is taken from the text: "12.345" has its
        // dot at 2, giving scale 6 - 2 - 1 = 3.
        if (w == PostgresTypes.T(7)) {
          z = x.IndexOf('.');
          if (z >= 0) {
            w = x.Length - z - 1;
          }
        }
      } else if (PostgresTypeMapper.IsByteaColumn(p)) {
        // Bytea text is hex-decoded; code 1 gets the bytes directly, while other codes convert the
        // bytes again before the final call.
        aa = ParseHex(x);
        if (h == 1) {
          return aa;
        }
        x = connection.GetSecondaryConverter().Le(aa);
      } else if (PostgresTypeMapper.IsIntervalColumn(p)) {
        return x;
      } else if (PostgresTypeMapper.IsMoneyColumn(p)) {
        x = TrimToNumber(x);
      } else if (h != 16) {
        // For codes other than 16, columns matching IsFloat8Column go through ParseTimestamp and
        // columns matching IsInt2Column through a date parser, so that codes 6 and 5 can receive
        // the parsed object directly.
        if (PostgresTypeMapper.IsFloat8Column(p)) {
          ab = ParseTimestamp(x, w, p);
          if (h == 6) {
            return ab;
          }
          x = ToInvariantString(ab);
        } else if (PostgresTypeMapper.IsInt2Column(p)) {
          // DataAccessFactory.isRegistered chooses between the prefix-based and the "BC"-suffix
          // date rules.
          ad = DataAccessFactory.isRegistered ? ParseDateStrict(x) : ParseDateEra(x);
          if (h == 5) {
            return ad;
          }
          x = ToInvariantString(ad);
        }
      } else if (PostgresTypeMapper.IsFloat8Column(p)) {
        ab = ParseTimestamp(x, w, p);
        return connection.GetSecondaryConverter().Le(ab);
      }
      // Any value not returned earlier ends here, with the possibly adjusted text and scale.
      return connection.GetSecondaryConverter().g(x, h, w);
    }
    public int GetColumnCount() {
      int b = columns == null ? 0 : columns.ColumnCount();
      return b;
    }
    public int GetRowsAffected() {
      int b = rowsAffected;
      return b;
    }
    public void AddNextPageWatcher(INextPageWatcher b) {
    }
    public void LogRowMask(short[] b, string h) {
      SqlBuilder2 o;
      if (TraceLog.Enabled && b != null) {
        o = new SqlBuilder2(h).CM("ResultSet #").CM(id).CM(", binary row buffer mask: ");
        for (int p = 0; p < b.Length; p++) {
          if (p > 0) {
            o.CM(", ");
          }
          o.CM(b[p]);
        }
        TraceLog.WriteLine(6, connection, o.ToString());
      }
    }
    public virtual void SetColumns(ColumnSet b, short[] h) {
      columns = b;
      rowMask = h;
      LogRowMask(h, "");
    }
    /// <summary>
    /// Returns true when the set is held for a later NextResult (also used with nulls to clear the
    /// slot), and false when an ExtendedColumnSet current set causes it to be applied at once.
    /// </summary>
    public bool QueueNextResult(ColumnSet b, short[] h) {
      bool o;
      if (b == null || !(this.columns is ExtendedColumnSet)) {
        LogRowMask(h, "(next) ");
        nextColumns = b;
        nextRowMask = h;
        o = true;
      } else {
        SetColumns(b, h);
        QueueNextResult(null, null);
        o = false;
      }
      return o;
    }
    public short[] GetRowMask() {
      short[] b = rowMask;
      return b;
    }
    /// <summary>
    /// A row whose length differs from the current column count is logged and dropped; accepted
    /// rows wake one waiter through TraceLog.PulseOne.
    /// </summary>
    public void EnqueueRow(object[] b) {
      lock (rows) {
        bool p = columns.ColumnCount() == b.Length;
        if (!p) {
          connection.LogMessage("Accepted row size is different", 4, new object[0]);
          return;
        }
        rows.Enqueue(b);
        TraceLog.PulseOne(rows);
      }
    }
    /// <summary>
    /// Runs at most once per result until queryDone is cleared; the pulse in finally wakes a
    /// waiting reader even if ExecuteStatement throws.
    /// </summary>
    public void ExecuteQuery(string b, string h, bool o) {
      if (queryDone) {
        return;
      }
      lock (rows) {
        queryDone = true;
        try {
          rowsAffected = ExecuteStatement(StringChecks.YL(b, ' '), h);
        }
        finally {
          TraceLog.PulseOne(rows);
        }
      }
      // An interruption that CancelAndDrain did not cause gets a trace line; the canceled flag is
      // reset in both cases.
      if (o) {
        if (!canceled) {
          TraceLog.WriteLine(6, connection, "Unexpected query interruption !!!");
        }
        canceled = false;
      }
    }
    public void SetLongValues(long[] b) {
      SetLongArgs(b);
    }
    public int[] GetRowIds() {
      int[] b = GetRowIdArray();
      return b;
    }
    /// <summary>
    /// Records the affected-row count once; later calls do nothing until WaitForRow clears
    /// countDone.
    /// </summary>
    public void CountAffectedRows() {
      if (countDone) {
        return;
      }
      lock (rows) {
        rowsAffected = CountRows();
        countDone = true;
      }
    }
    /// <summary>
    /// Does nothing unless the network client reports IsLogging and a statement is active. If the
    /// query already finished, queued rows are only cleared and the statement is kept. Otherwise
    /// the query may be canceled, leftover rows are fetched and counted, and the statement is reset
    /// and dropped.
    /// </summary>
    public void CancelAndDrain(bool b) {
      canceled = false;
      int h;
      if (!connection.GetNetClient().IsLogging()) {
        return;
      }
      if (activeStatement == null) {
        return;
      }
      h = 0;
      bool o = false;
      bool p = false;
      bool s = false;
      try {
        try {
          // Forced cancel applies only to stored-procedure result sets.
          b = b && this is StoredProcResultSet;
          // Without a forced cancel, an empty result ends the drain at once.
          if (!(b || FetchRow())) {
            return;
          }
          o = true;
          lock (rows) {
            if (queryDone) {
              h = rows.Count;
              rows.Clear();
              return;
            }
          }
          p = true;
          // Canceling happens only when forced or when the connection asks for it;
          // CloneForStatement runs only if the query is still unfinished, which also decides the
          // "discarded with canceling" wording.
          if (b || connection.ShouldCancelPending()) {
            TraceLog.WriteFormatted(2, connection, "Canceling query: {0}", new object[] { this is StoredProcResultSet ? ((StoredProcResultSet)this).GetCommandText() : GetSqlText() });
            lock (rows) {
              if (!queryDone) {
                connection.CloneForStatement(activeStatement.DJ());
                canceled = true;
                s = true;
              }
              h = rows.Count;
              rows.Clear();
            }
            // This loop stops early once a row count has arrived, and the following DJ().DN(false)
            // call runs after it.
            while (connection.GetNetClient().IsLogging() && FetchRow() && !countDone) {
              h++;
            }
            activeStatement.DJ().DN(false);
            if (TraceLog.Enabled) {
              TraceLog.WriteLine(6, connection, "Sync cancel query.");
            }
          }
          // Remaining rows are pulled until none are left, so the connection is idle before
          // ResetState runs.
          while (connection.GetNetClient().IsLogging() && FetchRow()) {
            h++;
          }
          this.ResetState();
          activeStatement = null;
        }
        catch (Exception x) {
          TraceLog.WriteFormatted(2, connection, "Cleaning error: {0}", new object[] { x.Message });
        }
      }
      finally {
        // Reports a row count only after a first row was fetched, labelling rows as ignored,
        // discarded or discarded with canceling.
        if (o && h > 0) {
          TraceLog.WriteFormatted(2, connection, "{0} fetched rows {1}.", new object[] { h, p ? (s ? "discarded with canceling" : "discarded") : "ignored" });
        }
      }
    }
    /// <summary>
    /// The flag chooses an ExtendedColumnSet, which changes how QueueNextResult handles later sets.
    /// </summary>
    public static ColumnSet CreateColumnSet(ColumnInfo[] b, bool h) {
      ColumnSet o = h ? new ExtendedColumnSet(b) : new ColumnSet(b);
      return o;
    }
  }
}
