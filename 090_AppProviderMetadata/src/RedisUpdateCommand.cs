using System;
using EvdeFen.Sql;
namespace App.ProviderMetadata {
/// <summary>
/// A <see cref="TableKeyTranslator"/> for UPDATE statements.
/// </summary>
internal sealed class RedisUpdateCommand:TableKeyTranslator {
  private SqlUpdateStatement statement;
  /// <summary>
  /// Initializes the Statement Processor for UPDATE statements.
  /// </summary>
  /// <param name="parser">The instance of the <see cref="EvdeFen.Sql.SqlParser"/> for the statement.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  protected internal RedisUpdateCommand(SqlParser parser,SqlContext parameters,ConnectionSettings2 context):base(parser,parameters,context) {
    statement=parser.GetUpdate();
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
  /// Adds the query statement to the specified <paramref name="query"/> based on the native statement
  /// structure of the target system/API.
  /// </summary>
  /// <param name="statementType">The Redis data type code of the key.</param>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  internal override void ApplyOperation(int statementType,string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    // Set (4) and sorted set (5) keys cannot be updated. They are rejected before the branches
    // that follow.
    if(statementType==4||statementType==5) {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The operation is not supported for type '{0}'.",new string[]{QueryUtil.ToRedisTypeName(statementType)}));
    }
    if(statementType==1) {
      UpdateString(endpoint,parameters,query);
    }
    else if(statementType==3) {
      UpdateListItems(endpoint,parameters,query);
    }
    else if(statementType==2) {
      UpdateHashFields(endpoint,parameters,query);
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
    int typeChoice=statementType;
    if(typeChoice==1) {
      // For a string key, a condition passes only when it is negated and an equality.
      if(!(condition.IsNegated&&condition.Comparison==ComparisonType.EQUAL)) {
        result=false;
      }
    }
    else if(typeChoice==2||typeChoice==3) {
      // For hash and list keys a condition must be negated or on ValueIndex, and it must always be
      // an equality.
      if(!(condition.IsNegated||ConnectionStringParser.EqualsIgnoreCase(condition.ColumnName,"ValueIndex"))) {
        result=false;
      }
      if(!(condition.Comparison==ComparisonType.EQUAL)) {
        result=false;
      }
    }
    else if(typeChoice==4||typeChoice==5) {
      // UPDATE on a set or sorted set throws here as well, even while the filters are only being
      // checked.
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The operation '{0}' isn't supported for type '{1}'.",new string[]{"UPDATE",QueryUtil.ToRedisTypeName(statementType)}));
    }
    return result;
  }
  /// <summary>
  /// Gets whether the filter can be handled by the API.
  /// </summary>
  /// <param name="filter">The filter.</param>
  /// <returns>Whether the filter can be handled by the API.</returns>
  internal override bool IsSupported(RowFilter filter) {
    if(filter is ComparisonFilter) {
      ComparisonFilter condition=(ComparisonFilter)filter;
      // Any comparison that is neither negated nor on ValueIndex, or that is not an equality,
      // makes the whole filter unsupported.
      if(!(condition.IsNegated||ConnectionStringParser.EqualsIgnoreCase(condition.ColumnName,"ValueIndex"))) {
        return false;
      }
      if(!(condition.Comparison==ComparisonType.EQUAL)) {
        return false;
      }
    }
    else if(filter is FilterGroup) {
      FilterGroup op=(FilterGroup)filter;
      // A group is supported only when every member is, checked recursively. One failing member
      // rejects the group.
      for(int i=0;i<op.Filters.Count();i++) {
        if(!IsSupported(op.Filters.Get(i))) {
          return false;
        }
      }
    }
    else if(filter is LogicalFilter) {
      LogicalFilter join=(LogicalFilter)filter;
      if(!IsSupported(join.Left)) {
        return false;
      }
      if(!IsSupported(join.Right)) {
        return false;
      }
    }
    // Filter kinds not listed above are accepted.
    return true;
  }
  /// <summary>
  /// Adds an update statement for a string value to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void UpdateString(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    string value=null;
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      // The first "Value" column wins. With no such column no SET is added.
      if(ConnectionStringParser.EqualsIgnoreCase("Value",columnList.Get(i).GetColumnName())) {
        value=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
        break;
      }
    }
    if(value!=null) {
      query.AddCommand(RedisCommand.CommandKind.Set,endpoint,value);
    }
  }
  /// <summary>
  /// Adds an update statement for list items to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void UpdateListItems(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    string value=null;
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      if(ConnectionStringParser.EqualsIgnoreCase("Value",columnList.Get(i).GetColumnName())) {
        value=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
        break;
      }
    }
    ItemList<string> indexes=new ItemList<string>();
    // The list positions come from the ValueIndex criteria of the WHERE clause.
    TableKeyTranslator.CollectColumns("valueindex",criteria,indexes);
    if(indexes.Count()>0) {
      for(int i=0;i<indexes.Count();i++) {
        string index=indexes.Get(i);
        // The SQL index is 1-based and LSET is 0-based. For example, ValueIndex 3 sends LSET index
        // 2. Zero, negative or unparseable indexes are skipped.
        int indexInt=ConnectionStringParser.ToInt(index,0);
        if(indexInt>0&&value!=null) {
          query.AddCommand(RedisCommand.CommandKind.LSet,endpoint,(indexInt-1)+"",value);
        }
      }
      return;
    }
    // A list update with no ValueIndex criterion throws, so it never rewrites the whole list.
    throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The operation is not supported for type '{0}'.",new string[]{"LIST"}));
  }
  /// <summary>
  /// Adds an update statement for hash fields to the query.
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="parameters">The list of query parameters.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void UpdateHashFields(string endpoint,QueryParameterCollection parameters,QueryGroup query) {
    string value=null;
    SqlCollection<SqlColumn> columnList=statement.GetColumns();
    for(int i=0;i<columnList.Size();i++) {
      if(ConnectionStringParser.EqualsIgnoreCase("Value",columnList.Get(i).GetColumnName())) {
        value=QueryUtil.GetColumnValue(columnList.Get(i),parameters);
        break;
      }
    }
    // Without a new value nothing is written, even when there are ValueIndex criteria.
    if(value==null) {
      return;
    }
    ItemList<string> indexes=new ItemList<string>();
    TableKeyTranslator.CollectColumns("valueindex",criteria,indexes);
    for(int i=0;i<indexes.Count();i++) {
      string index=indexes.Get(i);
      // Here the index is the hash field name and is passed first. Empty names are skipped.
      if(!ConnectionStringParser.IsNullOrEmpty(index)) {
        query.AddCommand(RedisCommand.CommandKind.HSet,endpoint,index,value);
      }
    }
  }
}
}
