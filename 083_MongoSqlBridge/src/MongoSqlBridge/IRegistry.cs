/*
 * Labels a registry, registers items with optional replacement, and resolves them.
 */
namespace MongoSqlBridge;

internal interface IRegistry
{
  void SetLabel(string label);

  void Register(IyV item, bool replace);

  IyP Resolve(IyV item);
}
