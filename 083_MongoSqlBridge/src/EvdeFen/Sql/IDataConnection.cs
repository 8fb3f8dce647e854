namespace EvdeFen.Sql;


public interface IDataConnection
{
  string GetCatalogName();
  string GetSchemaName();
  /// <summary>
  /// Property values move as plain strings in both directions through GetConnectionProperty and
  /// SetConnectionProperty.
  /// </summary>
  ItemList<string> ListConnectionPropertyNames();
  string GetConnectionProperty(string name);
  void SetConnectionProperty(string name, string value);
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
  TableInfo[] GetTables(string catalog, string schema, string table);
  /// <summary>
  /// Views come back as TableInfo, like tables. Unlike IDataAccess.GetTables, these listings take
  /// no table-type filter.
  /// </summary>
  TableInfo[] GetViews(string catalog, string schema, string view);
  /// <summary>
  /// Returns an array containing the columns available in the data source.
  /// Each row represents a different column.
  /// This information depends on the available catalogs, schemas, and tables, and may be limited by the catalog, schema and table overseers.
  /// Catalogs, schemas, and tables that match the given filters will be included in the resulting array.
  /// </summary>
  ColumnInfo[] GetColumns(string catalog, string schema, string table);
  SpInfo[] GetProcedures(string catalog, string schema, string procedure);
  SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);
  /// <summary>
  /// Returns the value configured for an option if the option has be set.
  /// </summary>
  object GetDbOption(DbOptions option);
  void RegisterFunction(IFunction function);
  /// <summary>
  /// A resolver is requested per statement, so two statements on one connection may get different
  /// resolvers.
  /// </summary>
  IFunctionResolver GetFunctionResolver(SqlStatement statement);
  /// <summary>
  /// Returns logger of current connection
  /// </summary>
  ILogger GetLogger();
}
