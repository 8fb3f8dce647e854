using System;
using System.Linq;
using Syrilix.Diagnostics;
using Syrilix.NamingEnforcing;
using Xunit;

namespace BackEnd.Tests.Diagnostics
{
    [Collection("Logger")]
    public class LoggerTests : IDisposable
    {
        private readonly LoggingLevel _previousLevel = Logger.MinLoggingLevel;
        private readonly string _marker = Guid.NewGuid().ToString("N");
        private readonly LogListener _listener;

        public LoggerTests()
        {
            _listener = new LogListener(x => x.Message.Contains(_marker));
        }

        public void Dispose()
        {
            _listener.Dispose();
            Logger.MinLoggingLevel = _previousLevel;
        }

        [Theory]
        [InlineData(LoggingLevel.Trace, 4)]
        [InlineData(LoggingLevel.Info, 3)]
        [InlineData(LoggingLevel.Error, 1)]
        public void WriteKeepsOnlyEntriesAtOrAboveTheMinimumLevel(LoggingLevel minimum, int expectedCount)
        {
            Logger.MinLoggingLevel = minimum;

            Logger.Write(LoggingLevel.Debug, "debug {0}", _marker);
            Logger.Write(LoggingLevel.Info, "info {0}", _marker);
            Logger.Write(LoggingLevel.Warn, "warn {0}", _marker);
            Logger.Write(LoggingLevel.Error, "error {0}", _marker);

            LogEntry[] entries = _listener.Entries.ToArray();
            Assert.Equal(expectedCount, entries.Length);
            Assert.Equal("error " + _marker, entries.Last().Message);
            Assert.Equal(LoggingLevel.Error, entries.Last().LoggingLevel);
        }

        [Fact]
        public void WriteWithoutArgumentsLeavesBracesAlone()
        {
            Logger.MinLoggingLevel = LoggingLevel.Trace;

            Logger.Write(LoggingLevel.Warn, "{not a format} " + _marker);

            Assert.Equal("{not a format} " + _marker, _listener.Entries.Single().Message);
        }

        [Fact]
        public void LogExceptionWritesTheMessageAtTheGivenLevelAndDetailsAtDebug()
        {
            Logger.MinLoggingLevel = LoggingLevel.Trace;

            Logger.LogException(LoggingLevel.Warn, new InvalidOperationException("failed " + _marker, new Exception("inner " + _marker)));

            LogEntry[] entries = _listener.Entries.ToArray();
            Assert.Equal(LoggingLevel.Warn, entries[0].LoggingLevel);
            Assert.Equal("failed " + _marker, entries[0].Message);
            Assert.Contains(entries.Skip(1), x => x.LoggingLevel == LoggingLevel.Debug && x.Message.Contains("inner " + _marker));
        }

        [Fact]
        public void ChangeLoggerLogsEachRenamedFolderOnce()
        {
            Logger.MinLoggingLevel = LoggingLevel.Trace;
            CachedChangeLogger changeLogger = CachedChangeLogger.Get('/');
            changeLogger.Clear();

            changeLogger.Log("a/b/x.txt", "a/c/x.txt", "renamed b " + _marker);
            changeLogger.Log("a/B/y.txt", "a/c/y.txt", "renamed b again " + _marker);
            changeLogger.Log("a/b/x.txt", "A/B/X.TXT", "case only " + _marker);
            changeLogger.Log("a/d/x.txt", "a/e/x.txt", "renamed d " + _marker);

            Assert.Equal(new[] { "renamed b " + _marker, "renamed d " + _marker }, _listener.Entries.Select(x => x.Message).ToArray());
        }
    }
}
