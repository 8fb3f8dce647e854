/*
 * Receives messages one at a time through Consume.
 */
namespace MongoSqlBridge;

internal interface IMessageSink
{
  void Consume(AM message);
}
