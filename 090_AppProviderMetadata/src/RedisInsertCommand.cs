using System;
using EvdeFen.Sql;
namespace App.ProviderMetadata {
/// <summary>
/// A <see cref="TableKeyTranslator"/> for INSERT statements.
/// </summary>
internal sealed class RedisInsertCommand:TableKeyTranslator {
  /// <summary>
  /// Set once in the constructor from the parser. Every Add* helper rereads its column list, so
  /// each of them sees the same INSERT.
  /// </summary>
  private SqlInsertStatement statement;
  /// <summary>
  /// Initializes the Statement Processor for INSERT statements.
  /// </summary>
  /// <param name="parser">The instance of the <see cref="EvdeFen.Sql.SqlParser"/> for the statement.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  protected internal RedisInsertCommand(SqlParser parser,SqlContext parameters,ConnectionSettings2 context):base(parser,parameters,context) {
    // Uses the Parser property of the base. The UPDATE and table INSERT translators read the
    // constructor argument instead.
    statement=Parser.GetInsert();
  }
  /// <summary>
  /// Gets the row limit for the statement.
  /// </summary>
  /// <returns>Returns 0.</returns>
  internal override int GetLimit() {
    int limit=0;
    return limit;
  }
  /// <summary>
  /// Gets the key columns requested for the statement.
  /// </summary>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>Returns null.</returns>
  internal override ItemList<string> GetKeyColumns(QueryParameterCollection parameters) {
    ItemList<string> columns=null;
    return columns;
  }
  /// <summary>
  /// Gets the keys required for the statement.
  /// </summary>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>The list of keys.</returns>
  internal override ItemList<string> GetTableNames(QueryParameterCollection parameters) {
    // For the "keys" table the keys come from the inserted column values. For any other table the
    // table name itself is the key.
    ItemList<string> columns=new ItemList<string>();
    string tableName=statement.GetTableName();
    if(ConnectionStringParser.EqualsIgnoreCase(tableName,"keys")) {
      SqlCollection<SqlColumn> columnList=statement.GetColumns();
      for(int i=0;i<columnList.Size();i++) {
        SqlColumn column=columnList.Get(i);
        string columnName=column.GetColumnName();
        // Only valid data columns are looked at. Only a column named RedisKey that has a non-empty
        // value adds a key, so several RedisKey columns give several keys.
        if(!ColumnNameValidator.IsValidName(columnName)||!ColumnNameValidator.IsDataColumn(columnName)) {
          continue;
        }
        string columnParameter=null;
        columnParameter=QueryUtil.GetColumnValue(column,parameters);
        if(ConnectionStringParser.IsNullOrEmpty(columnParameter)||!ConnectionStringParser.EqualsIgnoreCase(columnName,"rediskey")) {
          continue;
        }
        columns.Add(columnParameter);
      }
      // Reached when no RedisKey column carried a value. Failing here stops an insert into the
      // "keys" table that names no target.
      if(columns.Count()==0) {
        throw new RedisCommandException("CoreException","The Redis Key is unspecified.");
      }
    }
    else {
      // For a plain table name the name is used as the Redis key as it stands, with no pattern
      // check.
      columns.Add(tableName);
    }
    return columns;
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
    // The type comes from the statement's RedisType column, not from statementType. A code outside
    // 1 to 5 ends in the "does not exist" error.
    int typeValue=GetRedisType(endpoint,parameters);
    if(typeValue==1) {
      AddString(endpoint,parameters,query);
    }
    else if(typeValue==2) {
      AddHashField(endpoint,parameters,query);
    }
    else if(typeValue==3) {
      AddListItem(endpoint,parameters,query);
    }
    else if(typeValue==5) {
      // Code 5 is tested before code 4. Each branch compares for equality, so the order does not
      // change which helper runs.
      AddSortedSetMember(endpoint,parameters,query);
    }
    else if(typeValue==4) {
      AddSetMember(endpoint,parameters,query);
    }
    else {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The Key '{0}' does not exist.",new string[]{endpoint}));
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
  /// Gets whether the filter can be handled by the API.
  /// </summary>
  /// <param name="filter">The filter.</param>
  /// <returns>Whether the filter can be handled by the API.</returns>
  internal override bool IsSupported(RowFilter filter) {
    bool result=true;
    return result;
  }
  /// <summary>
  /// Adds an insert statement for a string value to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void AddString(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      SqlColumn column=columnList.Get(i);
      // Only general columns count here, so other column kinds named "value" are skipped. Each
      // matching column adds its own SET, and the last one written wins.
      if(!(column is SqlGeneralColumn)) {
        continue;
      }
      string columnName=column.GetColumnName();
      if(ConnectionStringParser.EqualsIgnoreCase(columnName,"value")) {
        query.AddCommand(RedisCommand.CommandKind.Set,endpoint,QueryUtil.GetColumnValue(column,parameters));
      }
    }
  }
  /// <summary>
  /// Adds an insert statement for a hash field to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void AddHashField(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    string value=null;
    string index=null;
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      string columnName=columnList.Get(i).GetColumnName();
      // The ValueIndex column's value is held in the variable named value, and the "value"
      // column's in index. HSET then gets them in that order as field, then value.
      if(ConnectionStringParser.EqualsIgnoreCase(columnName,"ValueIndex")) {
        value=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
        continue;
      }
      if(ConnectionStringParser.EqualsIgnoreCase(columnName,"value")) {
        index=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
      }
    }
    // Both parts must be non-empty. A hash insert with a missing part throws instead of writing a
    // half entry.
    if(ConnectionStringParser.IsNullOrEmpty(value)||ConnectionStringParser.IsNullOrEmpty(index)) {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The index and value should be specified for '{0}'.",new string[]{endpoint}));
    }
    query.AddCommand(RedisCommand.CommandKind.HSet,endpoint,value,index);
  }
  /// <summary>
  /// Adds an insert statement for a list item to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void AddListItem(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      string columnName=columnList.Get(i).GetColumnName();
      if(!ConnectionStringParser.EqualsIgnoreCase(columnName,"value")) {
        continue;
      }
      // Each "value" column appends one RPUSH, in column order. A statement with no "value" column
      // adds nothing.
      query.AddCommand(RedisCommand.CommandKind.RPush,endpoint,QueryUtil.GetColumnValue(columnList.Get(i),parameters));
    }
  }
  /// <summary>
  /// Adds an insert statement for a set member to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void AddSetMember(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      string columnName=columnList.Get(i).GetColumnName();
      if(!ConnectionStringParser.EqualsIgnoreCase(columnName,"value")) {
        continue;
      }
      // Each "value" column adds its own SADD. A duplicate member is left to the store's set
      // rules.
      query.AddCommand(RedisCommand.CommandKind.SAdd,endpoint,QueryUtil.GetColumnValue(columnList.Get(i),parameters));
    }
  }
  /// <summary>
  /// Adds an insert statement for a sorted set member to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void AddSortedSetMember(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    string value=null;
    string index=null;
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      string columnName=columnList.Get(i).GetColumnName();
      // ValueScore goes to value, which is passed first as the ZADD score, and "value" goes to
      // index as the member.
      if(ConnectionStringParser.EqualsIgnoreCase("ValueScore",columnName)) {
        value=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
        continue;
      }
      if(ConnectionStringParser.EqualsIgnoreCase("value",columnName)) {
        index=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
      }
    }
    // Unlike the hash case, a missing score or member adds nothing and raises no error.
    if(!(ConnectionStringParser.IsNullOrEmpty(value)||ConnectionStringParser.IsNullOrEmpty(index))) {
      query.AddCommand(RedisCommand.CommandKind.ZAdd,endpoint,value,index);
    }
  }
  /// <summary>
  /// Gets the Redis data type code specified for the key.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>
  /// The numeric value for the RedisType.
  /// </returns>
  private int GetRedisType(string endpoint,QueryParameterCollection parameters) {
    string type=null;
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      string columnName=columnList.Get(i).GetColumnName();
      // Only the first RedisType column is used.
      if(ConnectionStringParser.EqualsIgnoreCase(columnName,"RedisType")) {
        type=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
        break;
      }
    }
    // A null or empty type is rejected before conversion, so every insert must state its data
    // type.
    if(ConnectionStringParser.IsNullOrEmpty(type)) {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The Key '{0}' must specify the data type.",new string[]{endpoint}));
    }
    int typeValue=QueryUtil.ToRedisTypeCode(type);
    return typeValue;
  }
}
}
