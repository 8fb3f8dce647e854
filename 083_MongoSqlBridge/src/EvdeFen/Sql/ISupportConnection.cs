namespace EvdeFen.Sql;

using EvdeFen.Sql;

/// <summary>
/// This interface is used by DbCommand objects in order to determine
/// if DataSet supports the interfaces related with DataReader and
/// Database parameters.  Otherwise, DataAdapter will assume DataSet is
/// in-memory.
/// </summary>
public interface ISupportConnection
{
  /// <summary>
  /// The connection is set from outside, so GetConnection depends on an earlier SetConnection.
  /// </summary>
  void SetConnection(IDataConnection conn);
  IDataConnection GetConnection();
}
