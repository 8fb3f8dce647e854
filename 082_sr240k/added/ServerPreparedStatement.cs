using EvdeFen.Sql;

namespace sr240k {
  /// <summary>A statement prepared on the server: its columns and n, the server's statement id.</summary>
  internal sealed class ServerPreparedStatement : PreparedResult {
    private readonly int statementId;

    public ServerPreparedStatement(MetaInfo[] columns, SpParameterInfo[] parameters, int statementId) : base(columns, parameters) {
      this.statementId = statementId;
    }

    public int n() {
      return statementId;
    }
  }
}
