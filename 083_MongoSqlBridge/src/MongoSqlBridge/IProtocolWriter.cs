/*
 * Writes protocol output as typed calls, and as a message sink also consumes whole messages.
 */
namespace MongoSqlBridge;

internal interface IProtocolWriter : IMessageSink
{
  void WriteMessage(int code, string message);

  void WriteField(string name, int type, string value);

  void WriteNamed(int code, string name);

  void WriteCode(int code);

  void WriteText(int code, string text);

  void WriteKeyValue(string key, string value);

  void WriteMessageWithDetail(int code, string message, string detail);

  void WriteFlags(string name, bool[] flags);

  void WriteRecord(string name, string type, string source, string target, string value, bool flag);

  void WriteNamedField(string name, int code, string value);

  void WriteStatus(int status);

  /// <summary>
  /// Writes a byte block tagged by id, with its offset and length given beside the buffer.
  /// </summary>
  void WriteBlock(int id, long offset, int length, byte[] data);
}
