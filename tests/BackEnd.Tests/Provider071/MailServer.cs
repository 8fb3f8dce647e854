/*
 * Runs a TCP server on a background task that accepts sessions one after another. Each session is
 * greeted, and every received line is recorded in Lines before the responder writes the reply. A
 * session ends when the responder returns false or the client closes, and the next connection is
 * then accepted. Dispose stops the listener, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd.Tests.Provider071
{
    /// <summary>
    /// A line-protocol mail server (POP3, IMAP) on a free localhost port: it greets each client, keeps every line it
    /// is sent and lets the test's responder answer it (the responder returns false to end the session).
    /// </summary>
    internal sealed class MailServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, and Port reads that port back once
        /// the listener has started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string greeting;
        private readonly Func<string, StreamWriter, bool> responder;

        public readonly List<string> Lines = new List<string>();

        public MailServer(string greeting, Func<string, StreamWriter, bool> responder)
        {
            this.greeting = greeting;
            this.responder = responder;
            // Start runs before Serve, so the port is already bound when the constructor returns.
            listener.Start();
            Task.Run(() => Serve());
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // This blocks until a client connects; once Dispose stops the listener it
                    // throws, and returning ends the task.
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    writer.WriteLine(greeting);
                    string line;
                    bool open = true;
                    while (open && (line = reader.ReadLine()) != null)
                    {
                        // The test also reads Lines, so lines are added under a lock.
                        lock (Lines)
                        {
                            Lines.Add(line);
                        }
                        open = responder(line, writer);
                    }
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
