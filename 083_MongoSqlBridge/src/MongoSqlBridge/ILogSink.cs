/*
 * Logging sink for exceptions, plain messages and categorized entries.
 */
namespace MongoSqlBridge;

using System;

internal interface ILogSink
{
  void LogError(Exception error);

  void LogMessage(string message);

  void LogEntry(string category, string message);
}
