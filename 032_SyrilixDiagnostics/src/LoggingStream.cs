/*
 * Stream decorator that forwards every operation to an inner stream. For Flush, Read, Seek,
 * SetLength and Write, it first records a Trace entry through Logger.Write that names the method
 * and its arguments. The capability flags, Length and Position are forwarded without logging.
 */
using System;
using System.IO;
using System.Text;

namespace Syrilix.Diagnostics
{
    /// <summary>
    /// Schreibt funktionsaufrufe in das Protokoll.
    /// </summary>
    /// <remarks>
    /// http://www.codeproject.com/Articles/1347/The-Logging-Stream-a-debugging-aid
    /// </remarks>
    public class LoggingStream : Stream
    {
        private readonly Stream _innerStream;

        public LoggingStream(Stream innerStream)
        {
            _innerStream = innerStream;
        }

        public override bool CanRead { get { return _innerStream.CanRead; } }

        public override bool CanSeek { get { return _innerStream.CanSeek; } }

        public override bool CanWrite { get { return _innerStream.CanWrite; } }

        public override long Length { get { return _innerStream.Length; } }

        public override long Position
        {
            get { return _innerStream.Position; }
            set { _innerStream.Position = value; }
        }

        public override void Flush()
        {
            LogMethodCall("Flush");
            _innerStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The entry is written before delegating, so it appears even when the inner call
            // throws.
            LogMethodCall("Read", buffer, offset, count);
            return _innerStream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            LogMethodCall("Seek", offset, origin);
            return _innerStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            LogMethodCall("SetLength", value);
            _innerStream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            LogMethodCall("Write", buffer, offset, count);
            _innerStream.Write(buffer, offset, count);
        }

        private static void LogMethodCall(string methodName, params object[] parameters)
        {
            var paramInfo = new StringBuilder();
            foreach (object t in parameters)
            {
                // Append uses ToString, so a byte buffer shows as its type name, not its contents.
                paramInfo.Append(t);
                paramInfo.Append(", ");
            }
            // For example, Write(buf, 0, 4) builds "System.Byte[], 0, 4, " and trims it to
            // "System.Byte[], 0, 4". Flush passes no parameters, so its entry reads "Flush()".
            string message = paramInfo.ToString().TrimEnd(new [] { ',', ' ' });
            // The joined argument text fills the {1} slot, inside the parentheses after the method
            // name.
            Logger.Write(LoggingLevel.Trace, "Stream Methode '{0}({1})' Aufgerufen", methodName, message);
        }
    }
}
