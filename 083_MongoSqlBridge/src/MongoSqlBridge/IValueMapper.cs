/*
 * Maps one value to another using a context.
 */
namespace MongoSqlBridge;

internal interface IValueMapper
{
  object MapValue(object value, AT context);
}
