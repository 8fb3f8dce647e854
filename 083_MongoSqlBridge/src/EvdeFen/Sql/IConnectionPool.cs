/*
 * Pools data connections: acquire by edition and connection string, release each one, clear one
 * pool or all.
 */
namespace EvdeFen.Sql;

using MongoSqlBridge;

public interface IConnectionPool
{
  IDataConnection Acquire(string edition, string connectionString);
  IDataConnection Acquire(string edition, string connectionString, IPN properties);
  void ReleaseConn(IDataConnection conn);
  void ClearPool(string connectionString);
  void ClearAll();
}
