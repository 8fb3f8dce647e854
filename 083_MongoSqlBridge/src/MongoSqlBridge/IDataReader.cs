/*
 * Attaches and detaches items and reports a source label.
 */
namespace MongoSqlBridge;

internal interface IDataReader
{
  void Attach(IyV item);

  void Detach(INP item);

  string GetSourceLabel();
}
