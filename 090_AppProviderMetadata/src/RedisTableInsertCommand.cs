using System;
using EvdeFen.Sql;
namespace App.ProviderMetadata {
/// <summary>
/// A <see cref="RedisStatementBase"/> for INSERT statements.
/// </summary>
internal sealed class RedisTableInsertCommand:RedisStatementBase {
  private SqlInsertStatement statement;
  /// <summary>
  /// Initializes the Statement Processor for INSERT statements.
  /// </summary>
  /// <param name="parser">The instance of the <see cref="EvdeFen.Sql.SqlParser"/> for the statement.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  protected internal RedisTableInsertCommand(SqlParser parser,SqlContext parameters,ConnectionSettings2 context):base(parser,parameters,context) {
    statement=parser.GetInsert();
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
  /// Gets whether the filter can be handled by the API.
  /// </summary>
  /// <param name="filter">The filter.</param>
  /// <returns>Whether the filter can be handled by the API.</returns>
  internal override bool IsSupported(RowFilter filter) {
    return true;
  }
  /// <summary>
  /// Gets whether the criterion can be handled by the table provider.
  /// </summary>
  /// <param name="statementType">The Redis data type code of the key.</param>
  /// <param name="condition">The <see cref="ComparisonFilter"/> to test.</param>
  /// <returns>Whether the criterion can be handled by the table provider.</returns>
  internal override bool IsValidFor(int statementType,ComparisonFilter condition) {
    return true;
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
    ItemList<string> pCollection=new ItemList<string>();
    SqlCollection<SqlColumn> columns=statement.GetColumns();
    for(int i=0;i<columns.Size();i++) {
      SqlColumn column=columns.Get(i);
      string columnName=column.GetColumnName();
      if(!ColumnNameValidator.IsValidName(columnName)||ColumnNameValidator.IsDataColumn(columnName)) {
        continue;
      }
      string columnParameter=QueryUtil.GetColumnValue(column,parameters);
      // Empty values are left out. The fields form name, value pairs after the key, for example
      // [key, col1, v1, col2, v2].
      if(!ConnectionStringParser.IsNullOrEmpty(columnParameter)) {
        pCollection.Add(columnName);
        pCollection.Add(columnParameter);
      }
    }
    pCollection.Insert(0,endpoint);
    query.AddCommand(RedisCommand.CommandKind.HSet,pCollection.ToArray());
  }
  /// <summary>
  /// Gets the key columns requested for the statement.
  /// </summary>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>Returns null.</returns>
  internal override ItemList<string> GetKeyColumns(QueryParameterCollection parameters) {
    return null;
  }
  /// <summary>
  /// Gets the keys required for the statement.
  /// </summary>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>The list of keys.</returns>
  internal override ItemList<string> GetTableNames(QueryParameterCollection parameters) {
    ItemList<string> output=new ItemList<string>();
    string tableName=statement.GetTableName().ToUpper();
    // Throws only when a cache exists and neither it nor DefinedTables holds the table. Without a
    // cache, the empty-pattern check below does the rejecting.
    if(!(Options.DefinedTables.ContainsKey(tableName)||Options.TableCache==null||Options.TableCache.ContainsKey(tableName))) {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The table '{0}' isn't defined.",new string[]{tableName}));
    }
    string keySchema=null;
    if(Options.DefinedTables.ContainsKey(tableName)) {
      keySchema=Options.DefinedTables.Get(tableName).KeyPattern;
    }
    else if(Options.TableCache!=null&&Options.TableCache.ContainsKey(tableName)) {
      keySchema=Options.TableCache.Get(tableName).KeyPattern;
    }
    if(ConnectionStringParser.IsNullOrEmpty(keySchema)) {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The table '{0}' isn't defined.",new string[]{tableName}));
    }
    // The key prefix is the pattern up to its last '*'. For example, "user:*" gives "user:". With
    // no '*', the index is -1.
    int keyIndex=keySchema.LastIndexOf("*");
    string keyFilter=StringHelper.Substring(keySchema,0,keyIndex);
    SqlCollection<SqlColumn> columns=statement.GetColumns();
    for(int i=0;i<columns.Size();i++) {
      string columnName=columns.Get(i).GetColumnName();
      if(!ColumnNameValidator.IsValidName(columnName)||!ColumnNameValidator.IsDataColumn(columnName)) {
        continue;
      }
      string columnParameter=QueryUtil.GetColumnValue(columns.Get(i),parameters);
      if(!ConnectionStringParser.IsNullOrEmpty(columnParameter)) {
        // The prefix may appear anywhere in the value, not only at its start. The message shows
        // the prefix without its last character.
        if(!columnParameter.Contains(keyFilter)) {
          throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The\u00A0RedisKey\u00A0'{0}' does not match the pattern '{1}' for the table '{2}'.",new string[]{columnParameter,keySchema,StringHelper.Substring(keyFilter,0,keyFilter.Length-1)}));
        }
        output.Add(columnParameter);
      }
      else {
        // Any valid data column with an empty value aborts the insert.
        throw new RedisCommandException("CoreException","The Redis Key is unspecified.");
      }
    }
    if(output.Count()==0) {
      throw new RedisCommandException("CoreException","The Redis Key is unspecified.");
    }
    return output;
  }
}
}
