/*
 * Caches ProcedureCommand objects by SQL text. ReleaseRows is called on a command when it is
 * evicted, and on every cached command before the cache is cleared.
 */
namespace PostgresDriver {
  internal class PreparedStatementCache : SqlParserCache<ProcedureCommand> {
    public PreparedStatementCache(int b) : base(b) {
    }
    protected internal override void OnEvict(string b) {
      ProcedureCommand f = Get(b);
      if (f != null) {
        f.ReleaseRows();
      }
    }
    protected internal override void OnClear(KeyValueMap<string,ProcedureCommand> b) {
      foreach (ProcedureCommand f in b.K()) {
        f.ReleaseRows();
      }
    }
  }
}
