using System;
using EvdeFen.Sql;
namespace App.ProviderMetadata {
/// <summary>
/// A <see cref="QueryTranslator"/> for statements on the defined tables.
/// </summary>
internal abstract class RedisStatementBase:QueryTranslator {
  /// <summary>
  /// Initializes the Statement Processor.
  /// </summary>
  /// <param name="parser">The instance of the <see cref="EvdeFen.Sql.SqlParser"/> for the statement.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  protected internal RedisStatementBase(SqlParser parser,SqlContext parameters,ConnectionSettings2 context):base(parser,parameters,context) {
  }
  /// <summary>
  /// Gets the processor to process the specified statement.
  /// </summary>
  /// <param name="parser">The statement to process.</param>
  /// <param name="parameters">The execution parameters.</param>
  /// <param name="context">The execution context.</param>
  /// <returns>The processor for the statement.</returns>
  protected internal static QueryTranslator CreateStatement(SqlParser parser,SqlContext parameters,ConnectionSettings2 context) {
    QueryTranslator processor2;
    StatementType type=parser.GetStatementType();
    // Picks the table-based translator for the kind of statement. Any other kind throws with the
    // original SQL text.
    if(type==StatementType.SELECT) {
      processor2=(new RedisSelectCommand(parser,parameters,context));
    }
    else if(type==StatementType.INSERT) {
      processor2=(new RedisTableInsertCommand(parser,parameters,context));
    }
    else if(type==StatementType.UPDATE) {
      processor2=(new RedisUpdateStatement(parser,parameters,context));
    }
    else if(type==StatementType.DELETE) {
      processor2=(new RedisDirectStatement(parser,parameters,context));
    }
    else {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The statement '{0}' isn't supported.",new string[]{parser.GetOriginal()}));
    }
    return processor2;
  }
  /// <summary>
  /// Gets the key columns requested for the statement.
  /// </summary>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>The list of key columns.</returns>
  internal override ItemList<string> GetKeyColumns(QueryParameterCollection parameters) {
    ItemList<string> columns=new ItemList<string>();
    // Key patterns named in the criteria are collected first. With no criteria the table's own
    // pattern is used.
    if(criteria!=null) {
      criteria.CollectPatterns(columns);
    }
    // Table names are upper-cased, so lookups in DefinedTables and TableCache match that case.
    // Defined tables take priority over cached ones.
    string tableName=Parser.GetStatement().GetTableName().ToUpper();
    string schema=null;
    if(Options.DefinedTables.ContainsKey(tableName)) {
      schema=Options.DefinedTables.Get(tableName).KeyPattern;
    }
    else if(Options.TableCache!=null&&Options.TableCache.ContainsKey(tableName)) {
      schema=Options.TableCache.Get(tableName).KeyPattern;
    }
    if(ConnectionStringParser.IsNullOrEmpty(schema)) {
      throw new RedisCommandException("CoreException",ConnectionStringParser.Format("The table '{0}' isn't defined.",new string[]{tableName}));
    }
    ItemList<string> keyColumns=new ItemList<string>();
    if(columns.Count()==0) {
      keyColumns.Add(schema);
    }
    else {
      for(int i=0;i<columns.Count();i++) {
        string columnName=columns.Get(i);
        // A pattern from the criteria that does not match the table pattern is swapped for the
        // table pattern, so the scan never leaves the table.
        if(QueryUtil.PatternMatches(schema,columnName,Options)) {
          keyColumns.Add(columnName);
        }
        else {
          keyColumns.Add(schema);
        }
      }
    }
    return keyColumns;
  }
  /// <summary>
  /// Gets the keys required for the statement.
  /// </summary>
  /// <param name="parameters">The list of query parameters.</param>
  /// <returns>The list of keys.</returns>
  internal override ItemList<string> GetTableNames(QueryParameterCollection parameters) {
    ItemList<string> outputParams=new ItemList<string>();
    if(criteria!=null) {
      // Plain keys in the criteria are read directly, without a pattern scan.
      criteria.CollectPlainKeys(outputParams);
    }
    return outputParams;
  }
}
}
