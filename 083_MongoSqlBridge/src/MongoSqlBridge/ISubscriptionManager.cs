/*
 * Subscribes items, optionally with an error, and unsubscribes them.
 */
namespace MongoSqlBridge;

internal interface ISubscriptionManager : cMh
{
  void Subscribe(IyV item);

  void SubscribeWith(IyV item, NotFoundException error);

  void Unsubscribe(IyV item);
}
