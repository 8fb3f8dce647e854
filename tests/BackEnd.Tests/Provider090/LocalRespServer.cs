/*
 * Runs a minimal RESP server on a loopback port that the system chooses. The constructor starts
 * listening and an accept thread, and each connection gets its own background thread that reads
 * one command at a time. Every command is recorded in Commands under a lock and answered with the
 * text from answer, or with an error reply when answer returns null. Bulk and Array help tests
 * compose replies. Dispose stops the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.Provider090
{
    /// <summary>
    /// A small server on a free localhost port that speaks the Redis protocol (RESP) for the commands the tests make:
    /// each command's reply comes from the answer function, given the command's words; it records the commands.
    /// </summary>
    public sealed class LocalRespServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<string[], string> answer;
        /// <summary>
        /// Written from connection threads under a lock on the list. Each entry is the command's
        /// words joined by single spaces.
        /// </summary>
        public readonly List<string> Commands = new List<string>();

        /// <summary>answer gives the reply in RESP text (e.g. "+OK\r\n"), or null for an error reply.</summary>
        public LocalRespServer(Func<string[], string> answer)
        {
            this.answer = answer;
            listener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>
        /// The length is the UTF-8 byte count, not the character count, so "é" gives "$2". A null
        /// value gives the null bulk string.
        /// </summary>
        public static string Bulk(string value) { return value == null ? "$-1\r\n" : "$" + Encoding.UTF8.GetByteCount(value) + "\r\n" + value + "\r\n"; }

        public static string Array(params string[] items)
        {
            var text = new StringBuilder("*" + items.Length + "\r\n");
            // Items already starting with a RESP type mark ("*", "$", ":") pass through unchanged,
            // and all others become bulk strings. So Array("a", ":1") gives
            // "*2\r\n$1\r\na\r\n:1\r\n".
            foreach (string item in items) text.Append(item.StartsWith("*") || item.StartsWith("$") || item.StartsWith(":") ? item : Bulk(item));
            return text.ToString();
        }

        private void Accept()
        {
            try
            {
                // The loop ends only when AcceptTcpClient throws, which Dispose's Stop causes. The
                // exception is swallowed.
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    while (true)
                    {
                        string[] command = ReadCommand(stream);
                        // Null means the client closed the stream, which ends this connection's
                        // thread.
                        if (command == null) return;
                        lock (Commands) Commands.Add(string.Join(" ", command));
                        // A null answer becomes an error reply naming the command's first word.
                        string reply = answer(command) ?? "-ERR unknown command '" + command[0] + "'\r\n";
                        byte[] bytes = Encoding.UTF8.GetBytes(reply);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (IOException) { }
        }

        private static string[] ReadCommand(Stream stream)
        {
            string line = ReadLine(stream);
            if (line == null) return null;
            // A line without "*" is an inline command, split on spaces.
            if (!line.StartsWith("*")) return line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // "*N" gives the word count. Each word is a "$len" line followed by len bytes and a
            // CRLF.
            var words = new string[int.Parse(line.Substring(1))];
            for (int i = 0; i < words.Length; i++)
            {
                int length = int.Parse(ReadLine(stream).Substring(1));
                var data = new byte[length + 2];
                // Read may return fewer bytes than asked, so reading repeats until the word and
                // its CRLF are all in.
                for (int read = 0; read < data.Length;) read += stream.Read(data, read, data.Length - read);
                words[i] = Encoding.UTF8.GetString(data, 0, length);
            }
            return words;
        }

        private static string ReadLine(Stream stream)
        {
            var text = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                // The CR before LF is trimmed. Bytes are appended one by one as chars, which suits
                // the ASCII header lines.
                if (b == '\n') return text.ToString().TrimEnd('\r');
                text.Append((char)b);
            }
            return null;
        }

        public void Dispose()
        {
            // Stopping the listener ends the accept loop. Connections already open are not closed
            // here.
            listener.Stop();
        }
    }
}
