/*
 * Builds a result from a result set, a table and a context.
 */
namespace MongoSqlBridge;


using EvdeFen.Sql;

internal interface IResultBuilder
{
  cjL BuildResult(IResultSet resultSet, SqlTable table, AT context);
}
