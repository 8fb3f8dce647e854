using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// Ends a query that ran past its timeout: J opens a second connection with the same settings
  /// and sends KILL QUERY for the session's thread, then marks the watcher (x) timed out so the
  /// waiting read reports the timeout.
  /// </summary>
  internal sealed class QueryTimeoutKiller {
    private readonly IDataConnection dataConnection;
    private readonly int threadId;
    private StatementTimeoutWatcher watcher;

    public QueryTimeoutKiller(IDataConnection dataConnection, int threadId) {
      this.dataConnection = dataConnection;
      this.threadId = threadId;
    }

    public void x(StatementTimeoutWatcher value) {
      watcher = value;
    }

    public void J() {
      if (watcher != null && watcher.Finished) return;
      MariaDBProtocolConnection killer = null;
      try {
        killer = MariaDBDataAccess.GetConnection(dataConnection, true);
        killer.Y();
        new MariaDBStatement("KILL QUERY " + threadId, 1, killer).L();
        if (watcher != null) watcher.TimedOut = true;
      } catch (System.Exception e) {
        ILogger logger = dataConnection.GetLogger();
        if (logger != null) logger.Log(1, "QueryTimeout", "Failed to kill the query: " + Wr.dr(e));
      } finally {
        if (killer != null) killer.J();
      }
    }
  }

  /// <summary>
  /// Watches the replies to one statement for its timeout (a VbV): the end of the reply (OK,
  /// error or EOF packet) marks it finished; sp reports TIMEOUT once QueryTimeoutKiller killed the query.
  /// </summary>
  internal sealed class StatementTimeoutWatcher : VbV {
    private QueryTimeoutKiller killer;
    private StatementType statementType;
    internal volatile bool TimedOut;
    internal volatile bool Finished;

    public void M(QueryTimeoutKiller value) {
      killer = value;
    }

    public void R(StatementType type) {
      statementType = type;
    }

    public void sc() {
      Finished = true;
    }

    public void sr() {
      Finished = true;
    }

    public void sW() {
      if (statementType != StatementType.SELECT) Finished = true;
    }

    public VbP sp() {
      return TimedOut ? VbP.TIMEOUT : VbP.NONE;
    }
  }

  /// <summary>A statement parameter that is a session user variable (@name), sent by name only.</summary>
  internal sealed class VbO : QueryParameter {
    public VbO(string name) : base(name, null) {
    }
  }

  /// <summary>The tables found for several kinds: R adds a kind's tables, t gives them all.</summary>
  internal sealed class OtK {
    private readonly System.Collections.Generic.List<TableInfo> tables = new System.Collections.Generic.List<TableInfo>();

    public void R(TableInfo[] found) {
      if (found != null) tables.AddRange(found);
    }

    public TableInfo[] t() {
      return tables.ToArray();
    }
  }

  /// <summary>The foreign keys found: v adds one, C gives them all.</summary>
  internal sealed class OOb {
    private readonly System.Collections.Generic.List<ForeignKeyInfo> keys = new System.Collections.Generic.List<ForeignKeyInfo>();

    public void v(ForeignKeyInfo key) {
      keys.Add(key);
    }

    public ForeignKeyInfo[] C() {
      return keys.ToArray();
    }
  }
}
