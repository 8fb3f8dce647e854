/*
 * Result set for one command text and its parameters. When the server returns status words instead
 * of rows, ExecuteStatement builds pseudo columns named "Operation" or "Error". Statement and
 * portal names are assigned lazily from the connection's request ids. Output values are looked up
 * by column name. CommandResultSet picks between an extended QueryRequest and a simple
 * CursorRequest when execution begins.
 */
using System;
using EvdeFen.Sql;

namespace PostgresDriver {
  internal abstract class StoredProcResultSet : ResultSetBase, ISPResultSet {
    private int options;
    private string commandText;
    private QueryParameterCollection parameters;
    private KeyValueMap<string, int> outputIndexes;
    private ISessionContext session;
    private string statementName;
    private string portalName;
    private bool fetched;
    private bool pseudoResult;
    /// <summary>
    /// Passes null parameters and options 0.
    /// </summary>
    protected internal StoredProcResultSet(string b, PostgresConnection h, ISessionContext p) : this(b, (QueryParameterCollection)null, 0, h, p) {
    }
    protected internal StoredProcResultSet(string b, QueryParameterCollection h, int p, PostgresConnection s, ISessionContext u) : base(s) {
      this.commandText = b;
      parameters = h;
      options = p;
      this.session = u;
    }
    /// <summary>
    /// Named once, as "ST" plus the next request id (for example "ST12"), and only when b is true
    /// and the context is pending. The name is kept until ReleaseCommand(true) clears it.
    /// </summary>
    protected internal string GetStatementName(bool b) {
      string h;
      if (this.statementName == null && b && GetContext().IsPending()) {
        this.statementName = "ST" + GetContext().NextRequestId();
      }
      h = this.statementName;
      return h;
    }
    /// <summary>
    /// Named "P" plus the next request id, only when b is true and the isolation level is Default.
    /// </summary>
    protected internal string GetPortalName(bool b) {
      string h;
      if ((portalName == null) && (b) && (GetContext().GetIsolation() == IsolationLevel.Default)) {
        portalName = "P" + GetContext().NextRequestId();
      }
      h = portalName;
      return h;
    }
    protected internal void SetCommandText(string b) {
      this.commandText = b;
    }
    protected internal string GetCommandText() {
      string b = this.commandText;
      return b;
    }
    protected internal QueryParameterCollection GetParameters() {
      QueryParameterCollection b = parameters;
      return b;
    }
    /// <summary>
    /// Hides the base CountAffectedRows and returns the constructor's options. CommandResultSet
    /// tests this value with FetchOptions.
    /// </summary>
    protected internal new int CountAffectedRows() {
      int b = options;
      return b;
    }
    /// <summary>
    /// Records that a row was read, so GetOutputValue does not advance again.
    /// </summary>
    public override bool Next() {
      fetched = true;
      bool b = base.Next();
      return b;
    }
    protected internal override bool HasPendingCancel() {
      bool b = this.session != null && this.session.DJ(((ServerSession)GetContext().GetDataConnection()).pN());
      return b;
    }
    protected internal override bool HasNextResult() {
      bool b = this.session != null && this.session.hI();
      return b;
    }
    protected internal override void SetLongArgs(long[] b) {
    }
    protected internal override int[] GetRowIdArray() {
      int[] b = null;
      return b;
    }
    /// <summary>
    /// Runs only while no columns exist. It makes one text column (type 16) per word, the first
    /// named p and the rest "Tip1", "Tip2" and so on, with an all-zero mask. The extended set lets
    /// later results replace these columns at once.
    /// </summary>
    private void EnsurePseudoColumns(string[] b, string h, string p) {
      MetaInfo[] s;
      short[] u;
      string x;
      if (GetMetadata() == null) {
        s = new MetaInfo[b.Length];
        u = new short[b.Length];
        for (int w = 0; w < b.Length; w++) {
          x = (w == 0 ? p : "Tip" + w);
          s[w] = new MetaInfo(w, "", "", h, h, x, x, 16, 0, 100, 0, 0, false, false, false, false, false, false, false, "", "", null);
        }
        SetColumns(ResultSetBase.CreateColumnSet(s, true), u);
      }
    }
    /// <summary>
    /// Returns the last word as a number when there are at least two words and it contains a digit:
    /// {"INSERT","0","5"} gives 5, {"UPDATE"} gives h. Text like "5a" makes int.Parse throw, and
    /// ExecuteStatement's catch turns that into 0.
    /// </summary>
    private int ParseTrailingCount(string[] b, int h) {
      string p;
      bool s;
      int u;
      if (b.Length > 1) {
        p = b[b.Length - 1];
        s = System.Text.RegularExpressions.Regex.IsMatch(p, "\\d+");
        if (s) {
          u = int.Parse(b[b.Length - 1]);
          return u;
        }
      }
      u = h;
      return u;
    }
    protected internal override int ExecuteStatement(string[] b, string h) {
      try {
        if (b != null) {
          // Real result columns already set give -1, so status words never overwrite them.
          if (!pseudoResult && GetMetadata() != null) {
            return -1;
          }
          pseudoResult = true;
          EnsurePseudoColumns(b, "pseudo", "Operation");
          return ParseTrailingCount(b, 0);
        }
        if (h != null) {
          string[] x = new string[] { h };
          EnsurePseudoColumns(x, "pseudo", "Error");
          return 0;
        }
        // With neither words nor an error, an empty extended column set is installed so
        // GetMetadata is no longer null.
        if (GetMetadata() == null) {
          SetColumns(ResultSetBase.CreateColumnSet(new MetaInfo[0], true), new short[0]);
        }
        return 0;
      }
      catch (Exception) {
        return 0;
      }
    }
    protected internal override int CountRows() {
      try {
        int h = GetMetadata() != null ? -1 : 0;
        return h;
      }
      catch (Exception) {
        return 0;
      }
    }
    /// <summary>
    /// Only true closes the named statement and forgets its name, so the next
    /// GetStatementName(true) assigns a new one.
    /// </summary>
    protected internal override void ReleaseCommand(bool b) {
      bool h = b;
      if (h) {
        GetContext().CloseStatementIfNamed(this.statementName, this);
        this.statementName = null;
      }
    }
    public SpParameterInfo[] GetOutputParameters() {
      SpParameterInfo[] b = new SpParameterInfo[0];
      return b;
    }
    /// <summary>
    /// Returns null when StringChecks.JY(b) is true. Column names are lowercased into an index map
    /// on the first call, and that map is not rebuilt when columns change. One row is read if none
    /// has been yet.
    /// </summary>
    public object GetOutputValue(string b, int h) {
      int p;
      ColumnInfo s;
      object u;
      if (StringChecks.JY(b)) {
        u = null;
        return u;
      }
      if (outputIndexes == null) {
        outputIndexes = new KeyValueMap<string, int>();
        p = 0;
        ColumnInfo[] x = GetMetadata();
        for (int z = 0; z < x.Length; z++) {
          s = x[z];
          outputIndexes.Ak(s.GetColumnName().ToLower(), p);
          p++;
        }
      }
      if (!fetched) {
        Next();
      }
      u = GetValue(outputIndexes.a(b.ToLower()), h);
      return u;
    }
    /// <summary>
    /// Type 13 returns this result set itself. Any other type converts column 0.
    /// </summary>
    public object GetReturnValue(int b) {
      object h = b == 13 ? this : GetValue(0, b);
      return h;
    }
    protected internal override string GetSqlText() {
      string b = session.hM();
      return b;
    }
    /// <summary>
    /// Returns null, so PrepareStatement returns true and ExecuteCommand always creates the Execute
    /// command.
    /// </summary>
    protected internal override ExecutionBase CreateStatement(bool b, bool h) {
      ExecutionBase p = null;
      return p;
    }
    protected internal override void ResetCommand() {
    }
  }
  internal class CommandResultSet : StoredProcResultSet {
    public CommandResultSet(string b, QueryParameterCollection h, int p, PostgresConnection s, ISessionContext u) : base(b, h, p, s, u) {
    }
    /// <summary>
    /// FetchOptions.n or j on the options, or a fetch-size request (h with UsesFetchSize), gives an
    /// extended QueryRequest with a named statement. The portal is named only for fetch size.
    /// Otherwise a SimpleQuery CursorRequest is used.
    /// </summary>
    protected internal override ExecutionBase CreateCommand(StatementKind b, bool h, bool p) {
      bool s = FetchOptions.n(CountAffectedRows()) || FetchOptions.j(CountAffectedRows());
      bool u = h && GetContext().UsesFetchSize();
      ExecutionBase w;
      if (s || u) {
        w = new QueryRequest(StatementKind.ExtendedQuery, h, p, GetCommandText(), GetContext(), this, GetParameters(), CountAffectedRows(), null, GetStatementName(true), GetPortalName(u));
      } else {
        w = new CursorRequest(StatementKind.SimpleQuery, h, p, GetCommandText(), GetContext(), this, "");
      }
      return w;
    }
    /// <summary>
    /// Always passes true, so the base ReleaseRows call, which passes false, still closes the named
    /// statement.
    /// </summary>
    protected internal override void ReleaseCommand(bool b) {
      base.ReleaseCommand(true);
    }
  }
}
