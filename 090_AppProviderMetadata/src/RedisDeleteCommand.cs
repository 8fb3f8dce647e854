using System;
using EvdeFen.Sql;
namespace App.ProviderMetadata {
/// <summary>
/// A <see cref="TableKeyTranslator"/> for DELETE statements.
/// </summary>
internal sealed class RedisDeleteCommand:TableKeyTranslator {
  /// <summary>
  /// Initializes the Statement Processor for DELETE statements.
  /// </summary>
  /// <param name="parser">The instance of the <see cref="EvdeFen.Sql.SqlParser"/> for the statement.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  protected internal RedisDeleteCommand(SqlParser parser,SqlContext parameters,ConnectionSettings2 context):base(parser,parameters,context) {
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
    if(statementType==1) {
      // A string row is the whole key, so the key itself is deleted.
      query.AddCommand(RedisCommand.CommandKind.Del,endpoint);
    }
    else if(statementType==3||statementType==4||statementType==5) {
      RemoveValues(endpoint,statementType,query);
    }
    else if(statementType==2) {
      RemoveHashFields(endpoint,query);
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
      // For string keys only negated conditions are accepted.
      if(!condition.IsNegated) {
        result=false;
      }
    }
    else if(typeChoice==3||typeChoice==4||typeChoice==5) {
      if(!(condition.IsNegated||ConnectionStringParser.EqualsIgnoreCase(condition.ColumnName,"Value"))) {
        result=false;
      }
    }
    else if(typeChoice==2) {
      if(!(condition.IsNegated||ConnectionStringParser.EqualsIgnoreCase(condition.ColumnName,"ValueIndex"))) {
        result=false;
      }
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
      if(!(condition.IsNegated||ConnectionStringParser.EqualsIgnoreCase(condition.ColumnName,"Value")||ConnectionStringParser.EqualsIgnoreCase(condition.ColumnName,"ValueIndex"))) {
        return false;
      }
    }
    else if(filter is FilterGroup) {
      FilterGroup op=(FilterGroup)filter;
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
    return true;
  }
  /// <summary>
  /// Adds a delete statement to the query based on the value(s).
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="statementType">The Redis data type code of the key.</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void RemoveValues(string endpoint,int statementType,QueryGroup query) {
    ItemList<string> Values=new ItemList<string>();
    TableKeyTranslator.CollectColumns("value",criteria,Values);
    if(Values.Count()>0) {
      // Del is only a starting value. Types other than 3, 4 and 5 throw before any command is
      // added.
      RedisCommand.CommandKind typefunction=RedisCommand.CommandKind.Del;
      if(statementType==3) {
        typefunction=RedisCommand.CommandKind.LRem;
      }
      else if(statementType==4) {
        typefunction=RedisCommand.CommandKind.SRem;
      }
      else if(statementType==5) {
        typefunction=RedisCommand.CommandKind.ZRem;
      }
      else {
        throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The operation is not supported for type '{0}'.",new string[]{QueryUtil.ToRedisTypeName(statementType)}));
      }
      for(int i=0;i<Values.Count();i++) {
        // For LREM a "0" count is passed before each value, which removes every
        // occurrence.
        if(typefunction==RedisCommand.CommandKind.LRem) {
          query.AddCommand(typefunction,endpoint,"0",Values.Get(i));
        }
        else {
          query.AddCommand(typefunction,endpoint,Values.Get(i));
        }
      }
    }
    else {
      // When the WHERE clause names no values, the whole key is removed.
      query.AddCommand(RedisCommand.CommandKind.Del,endpoint);
    }
  }
  /// <summary>
  /// Adds a delete statement to the query based on the hash field(s).
  /// </summary>
  /// <param name="endpoint">The target of the statement (path or endpoint).</param>
  /// <param name="query">The <see cref="QueryGroup"/> object created for the statement.</param>
  private void RemoveHashFields(string endpoint,QueryGroup query) {
    ItemList<string> valueIndexes=new ItemList<string>();
    TableKeyTranslator.CollectColumns("valueIndex",criteria,valueIndexes);
    if(valueIndexes.Count()>0) {
      // Builds one HDEL: the key, then every field. For example, fields a and b give [key, a, b].
      string[] params2=new string[valueIndexes.Count()+1];
      params2[0]=endpoint;
      for(int i=0;i<valueIndexes.Count();i++) {
        params2[i+1]=valueIndexes.Get(i);
      }
      query.AddCommand(RedisCommand.CommandKind.HDel,params2);
    }
    else {
      // When no ValueIndex is given, the whole hash key is deleted.
      query.AddCommand(RedisCommand.CommandKind.Del,endpoint);
    }
  }
}
}
