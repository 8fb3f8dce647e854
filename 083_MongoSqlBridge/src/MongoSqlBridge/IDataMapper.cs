/*
 * Maps one item, together with its source, to a result type.
 */
namespace MongoSqlBridge;


using EvdeFen.Sql;

internal interface IDataMapper<TResult, TItem>
{
  TResult MapItem(IMO<TItem> source, TItem item);
}
