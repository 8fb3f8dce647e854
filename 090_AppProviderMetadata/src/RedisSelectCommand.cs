using EvdeFen.Sql;
namespace App.ProviderMetadata {
/// <summary>
/// A <see cref="RedisStatementBase"/> for SELECT statements.
/// </summary>
internal sealed class RedisSelectCommand:RedisStatementBase {
  private SqlQueryStatement statement;
  /// <summary>
  /// Initializes the Statement Processor for SELECT statements.
  /// </summary>
  /// <param name="parser">The instance of the <see cref="EvdeFen.Sql.SqlParser"/> for the statement.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  protected internal RedisSelectCommand(SqlParser parser,SqlContext parameters,ConnectionSettings2 context):base(parser,parameters,context) {
    // The statement may be null, and the hash query below then falls back to HGETALL.
    statement=Parser.GetSelect();
  }
  /// <summary>
  /// Adds the query statement to the specified <paramref name="query"/> based on the native statement
  /// structure of the target system/API.
  /// </summary>
  /// <param name="statementType">The Redis data type code of the key.</param>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  internal override void ApplyOperation(int statementType,string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    if(statementType==1) {
      query.AddCommand(RedisCommand.CommandKind.Get,endpoint);
    }
    else if(statementType==2) {
      AddHashQuery(endpoint,parameters,query);
    }
    else if(statementType==3) {
      // The range 0 to -1 reads the whole list. WITHSCORES returns each sorted set member paired
      // with its score.
      query.AddCommand(RedisCommand.CommandKind.LRange,endpoint,"0","-1");
    }
    else if(statementType==4) {
      query.AddCommand(RedisCommand.CommandKind.SMembers,endpoint);
    }
    else if(statementType==5) {
      query.AddCommand(RedisCommand.CommandKind.ZRange,endpoint,"0","-1","WITHSCORES");
    }
  }
  /// <summary>
  /// Gets whether the criterion can be handled by the table provider.
  /// </summary>
  /// <param name="statementType">The Redis data type code of the key.</param>
  /// <param name="condition">The <see cref="ComparisonFilter"/> to test.</param>
  /// <returns>Whether the criterion can be handled by the table provider.</returns>
  internal override bool IsValidFor(int statementType,ComparisonFilter condition) {
    bool result=true;
    return result;
  }
  /// <summary>
  /// Adds a select statement to the query requesting a hash.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void AddHashQuery(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    if(statement==null) {
      query.AddCommand(RedisCommand.CommandKind.HGetAll,endpoint);
    }
    else {
      bool isAll=false;
      ItemList<string> columnMembers=new ItemList<string>();
      // The key comes first, then the field names, which is the HMGET argument order.
      columnMembers.Add(endpoint);
      SqlCollection<SqlColumn> columns=statement.GetColumns();
      for(int i=0;i<columns.Size();i++) {
        SqlColumn column=columns.Get(i);
        // A single wildcard column makes this an HGETALL. Any field names listed before it are
        // dropped.
        if(column is SqlWildcardColumn) {
          isAll=true;
          break;
        }
        columnMembers.Add(column.GetColumnName());
      }
      if(isAll) {
        query.AddCommand(RedisCommand.CommandKind.HGetAll,endpoint);
      }
      else {
        query.AddCommand(RedisCommand.CommandKind.HMGet,columnMembers.ToArray());
      }
    }
  }
  /// <summary>
  /// Gets the row limit for the statement.
  /// </summary>
  /// <returns>The limit of the SELECT statement.</returns>
  internal override int GetLimit() {
    // This is the only translator whose limit comes from the statement. The others return 0.
    int limit=statement==null?0:statement.GetLimit();
    return limit;
  }
  /// <summary>
  /// Gets whether the filter can be handled by the API.
  /// </summary>
  /// <param name="filter">The filter.</param>
  /// <returns>Whether the filter can be handled by the API.</returns>
  internal override bool IsSupported(RowFilter filter) {
    return true;
  }
}
}
