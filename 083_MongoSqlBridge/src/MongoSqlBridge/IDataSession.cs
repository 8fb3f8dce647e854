/*
 * Extends data access with session details: properties, transaction, source and user names,
 * config, settings and retry limit.
 */
namespace MongoSqlBridge;

using System.Data.Common;

using EvdeFen.Sql;

internal interface IDataSession : IDataAccess
{
  IPN GetProperties();
  AB GetTransactionOptions();
  string GetDataSourceName();
  string GetUserName();
  Lj ResolveConfig(AT context);
  void ApplySettings(object settings);
  void SetRetryLimit(int limit);
  DbTransaction GetTransaction();
}
