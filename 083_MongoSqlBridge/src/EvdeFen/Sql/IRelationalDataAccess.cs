namespace EvdeFen.Sql;

/// <summary>
/// This interface should be implemented by all data providers that provide some relational-like result.
/// It should be implemented along with IDataAccess
/// </summary>
public interface IRelationalDataAccess
{
  IResultSet GetRelationalCatalogs(string catalogName);
  IResultSet GetRelationalUsers(string userName);
  /// <summary>
  /// Returns nothing, so a failed catalog change can only surface as an exception.
  /// </summary>
  void ChangeCatalog(string catalogName);
}
