namespace EvdeFen.Sql;

/// <summary>
/// This interface serves to to complement the methods provided
/// by DataAccess, in case metadata was expensive to process per row.
/// </summary>
public interface IDataMetadata
{
  /// <summary>
  /// Uses the same catalog, schema, name argument order as the IDataAccess lookups.
  /// </summary>
  ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table);
  TableInfo[] GetTableMetadata(string catalog, string schema, string table);
  TableInfo[] GetViewMetadata(string catalog, string schema, string table);
  SpParameterInfo[] GetProcedureParameterMetadata(string catalog, string schema, string procedure);
  string GetDefaultCatalog();
  string GetDefaultSchema();
}
