namespace EvdeFen.Sql;

using System;
using System.Data;

/// <summary>
/// Contains the functionality to interact with the privider's data source.
/// It is necessary to allow Squirrel (formerly known as <c>InSQL Data Engine</c>)
/// to operate over the data that is provided by this library.
/// </summary>
public interface IDataAccess
{
  IDataAccess GetNext();
  /// <returns>The current transaction isolation level.</returns>
  int GetIsolationLevel();
  bool GetAutoCommit();
  /// <summary>
  /// Returns an array containing the catalogs available in the data source.
  /// Each row represents a different catalog.
  /// </summary>
  CatalogInfo[] GetCatalogs();
  /// <summary>
  /// Returns an array containing the schemas available in the data source.
  /// Each row represents a different schema.
  /// This information depends on the available catalogs and may be limited by the catalog overseer.
  /// Catalogs that match the given filters will be included in the resulting array.
  /// </summary>
  /// <param name="catalog">filter to only include schemas within this catalog</param>
  SchemaInfo[] GetSchemas(string catalog);
  /// <summary>
  /// Returns an array containing the tables available in the data source.
  /// Each row represents a different table.
  /// This information depends on the available catalogs and schemas, and may be limited by the catalog and schema overseers.
  /// Catalogs and schemas that match the given filters will be included in the resulting array.
  /// </summary>
  TableInfo[] GetTables(string catalog, string schema, string table, string[] types);
  /// <summary>
  /// Returns an array containing the columns available in the data source.
  /// Each row represents a different column.
  /// This information depends on the available catalogs, schemas, and tables, and may be limited by the catalog, schema and table overseers.
  /// Catalogs, schemas, and tables that match the given filters will be included in the resulting array.
  /// </summary>
  ColumnInfo[] GetColumns(string catalog, string schema, string table, string column);
  /// <summary>
  /// Returns an array containing the primary keys exported in the data source.
  /// Each row represents a different primary key.
  /// This information depends on the available catalogs, schemas, and tables, and may be limited by the catalog and schema overseers.
  /// Catalogs, schemas, and tables that match the given filters will be included in the resulting array.
  /// </summary>
  PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table);
  /// <summary>
  /// Returns an array containing the foreign keys related to the available tables in the data source.
  /// Each row represents a different foreign key.
  /// This information depends on the available catalogs, schemas, and tables, and may be limited by the catalog and schema overseers.
  /// Catalogs, schemas, and tables that match the given filters will be included in the resulting array.
  /// </summary>
  ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType);
  /// <summary>
  /// Returns an array containing the indexes related to the available tables in the data source.
  /// Each row represents a different index.
  /// This information depends on the available catalogs, schemas, and tables, and may be limited by the catalog and schema overseers.
  /// Catalogs, schemas, and tables that match the given filters will be included in the resulting array.
  /// </summary>
  IndexInfo[] GetIndexes(string catalog, string schema, string table);
  /// <summary>
  /// Procedures and functions share SpInfo and SpParameterInfo, so one record type describes both.
  /// Filters keep the catalog, schema, name order used by the table and column lookups.
  /// </summary>
  SpInfo[] GetProcedures(string catalog, string schema, string procedure);
  /// <returns>List of procedure parameters.</returns>
  SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);
  /// <returns>List of functions.</returns>
  SpInfo[] GetFunctions(string catalog, string schema, string function);
  /// <returns>List of function parameters.</returns>
  SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function);
  /// <summary>
  /// Create value statement with given query
  /// </summary>
  IDataStatement CreateStatement(SQLQuery query);
  /// <summary>
  /// Accepts an IDataStatement such as the one CreateStatement returns. ExecuteQuery below takes
  /// behavior as an int built from System.Data.CommandBehavior flags, for example SchemaOnly |
  /// KeyInfo = 2 | 4 = 6.
  /// </summary>
  PreparedResult PrepareQuery(IDataStatement statement);
  /// <summary>
  /// Executes the given query against the source.
  /// This method may be used to pass query directly to server,
  /// when the input is not a well-formed query the results are unpredictable.
  /// Given the flexibility of this method.
  /// </summary>
  /// <param name="statement"><see cref="DataStatement">DataStatement</see> created from
  /// <see cref="DataAccess#prepare_sql(String)">DataAccess.prepare_sql(String)</see>.</param>
  /// <param name="commandParameters">Parameters to pass to the query.</param>
  /// <param name="behavior">Determines how the query is to be executed.  Combination of:
  /// <see cref="CommandBehavior#CloseConnection">CommandBehavior#CloseConnection</see>,
  /// <see cref="CommandBehavior#KeyInfo">CommandBehavior#KeyInfo</see>,
  /// <see cref="CommandBehavior#SchemaOnly">CommandBehavior#SchemaOnly</see>,
  /// <see cref="CommandBehavior#SequentialAccess">CommandBehavior#SequentialAccess</see>,
  /// <see cref="CommandBehavior#SingleResult">CommandBehavior#SingleResult</see>,
  /// <see cref="CommandBehavior#SingleRow">CommandBehavior#SingleRow</see>
  /// </param>
  IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior);
  /// <summary>
  /// Returns nothing, so a failed test or connect can only be reported by throwing.
  /// </summary>
  void TestConnection();
  void Connect();
  void Disconnect();
  void Reset();
  void SetAutoCommit(bool commitOption);
  /// <summary>
  /// Begin, commit and rollback take no transaction object, so these calls cannot say which
  /// transaction they act on.
  /// </summary>
  void BeginTransaction();
  void CommitTransaction();
  void RollbackTransaction();
  /// <summary>
  /// Takes the same int form that GetIsolationLevel returns.
  /// </summary>
  void SetIsolationLevel(int level);
  /// <summary>
  /// Names the statement to cancel, so a caller must keep the IDataStatement it executed in order
  /// to cancel it.
  /// </summary>
  void CancelQuery(IDataStatement statement);
}
