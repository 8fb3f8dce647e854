using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// Rewrites a parsed statement for a connection's server (MariaDBSqlRewriter): a SqlModifier
  /// walk whose criteria go through Bc (the base walks their sides) and whose nodes a subclass may
  /// replace; C is the connection whose properties the rewrite reads.
  /// </summary>
  internal abstract class OHD : SqlModifier {
    protected internal IDataConnection C;

    /// <summary>Rewrites the statement in place for the connection and gives it back.</summary>
    public SqlStatement Rewrite(IDataConnection connection, SqlStatement statement) {
      C = connection;
      Modify(statement);
      return statement;
    }

    protected override SqlConditionNode Visit(SqlConditionNode node) {
      SqlCriteria criteria = node as SqlCriteria;
      return criteria != null ? Bc(criteria) : base.Visit(node);
    }

    /// <summary>A criteria of the statement; the base walks its two sides.</summary>
    protected internal virtual SqlConditionNode Bc(SqlCriteria criteria) {
      return base.Visit(criteria);
    }
  }
}
