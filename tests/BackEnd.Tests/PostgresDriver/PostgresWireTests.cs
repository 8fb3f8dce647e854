using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using PostgresDriver;
using Xunit;

namespace BackEnd.Tests.PostgresDriver
{
    /// <summary>
    /// The driver's frontend messages and packet splitting, without a server.
    /// </summary>
    public class PostgresWireTests
    {
        private static PostgresConnection NewConnection()
        {
            return new PostgresConnection(null, ConnectionHandle.Parse("user=u;password=pw;database=d", null), PostgresConnection.KindPrimary);
        }

        private static string Hex(byte[] b)
        {
            return BitConverter.ToString(b).Replace("-", "");
        }

        private static string HexOf(string text)
        {
            return Hex(Encoding.ASCII.GetBytes(text));
        }

        [Theory]
        // Query: 'Q', length 4 + text + terminator.
        [InlineData("query", "51" + "0000000D" + "53454C4543542031" + "00")]
        // Terminate: 'X' and the length alone.
        [InlineData("terminate", "58" + "00000004")]
        // SSLRequest: no type byte, length 8, code 80877103.
        [InlineData("ssl", "00000008" + "04D2162F")]
        // CancelRequest: no type byte, length 16, code 80877102, process id, key.
        [InlineData("cancel", "00000010" + "04D2162E" + "00000007" + "00000009")]
        // Execute of the unnamed portal, all rows.
        [InlineData("execute", "45" + "00000009" + "00" + "00000000")]
        // Sync.
        [InlineData("sync", "53" + "00000004")]
        public void MessagesAreFramedAsTheProtocolSays(string message, string expected)
        {
            PostgresConnection connection = NewConnection();
            Packet p;
            switch (message)
            {
                case "query": p = new QueryMessage("SELECT 1"); break;
                case "terminate": p = new TerminateMessage(); break;
                case "ssl": p = new SyncPacket(); break;
                case "cancel": p = new CancelRequestMessage(7, 9); break;
                case "execute": p = new ExecuteMessage(""); break;
                default: p = new NoOpMessage(); break;
            }
            p.SetPayload(null, new SimpleExecution(connection));
            Assert.Equal(expected, Hex(p.GetPayload()));
        }

        [Fact]
        public void TheStartupPacketCarriesVersionThreeAndTheSessionSettings()
        {
            PostgresConnection connection = NewConnection();
            Packet p = new StartupMessage();
            p.SetPayload(null, new SimpleExecution(connection));
            string body = "00030000" + HexOf("user\0u\0database\0d\0client_encoding\0UTF-8\0extra_float_digits\02\0") + "00";
            Assert.Equal((body.Length / 2 + 4).ToString("X8") + body, Hex(p.GetPayload()));
        }

        [Fact]
        public void TheMd5PasswordAnswerHashesPasswordUserAndSalt()
        {
            PostgresConnection connection = NewConnection();
            byte[] salt = { 1, 2, 3, 4 };
            Packet p = new PasswordMessage(salt);
            p.SetPayload(null, new SimpleExecution(connection));
            using (MD5 md5 = MD5.Create())
            {
                string inner = Hex(md5.ComputeHash(Encoding.ASCII.GetBytes("pwu"))).ToLowerInvariant();
                byte[] outerInput = new byte[36];
                Encoding.ASCII.GetBytes(inner).CopyTo(outerInput, 0);
                salt.CopyTo(outerInput, 32);
                string answer = "md5" + Hex(md5.ComputeHash(outerInput)).ToLowerInvariant();
                Assert.Equal("70" + (4 + answer.Length + 1).ToString("X8") + HexOf(answer) + "00", Hex(p.GetPayload()));
            }
        }

        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        [InlineData(64)]
        public void ReceivedBytesAreSplitIntoWholePackets(int chunk)
        {
            PostgresConnection connection = NewConnection();
            PacketStream stream = new PacketStream(connection);
            // CommandComplete "SELECT 1" then ReadyForQuery 'I', as the socket may hand them over in pieces.
            byte[] data = Encoding.ASCII.GetBytes("C\0\0\0\x0dSELECT 1\0Z\0\0\0\x05I");
            for (int i = 0; i < data.Length; i += chunk)
            {
                Assert.True(stream.TryWrite(data, i, Math.Min(chunk, data.Length - i)));
            }
            PacketBuffer first = stream.ReadPacket();
            PacketBuffer second = stream.ReadPacket();
            Assert.Equal(14, first.c());
            Assert.Equal((byte)'C', first.E()[0]);
            Assert.Equal(6, second.c());
            Assert.Equal((byte)'I', second.E()[5]);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(65536)]
        public void ACopySourceEndingOnAChunkBoundaryIsFollowedByCopyDone(int size)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, new byte[size]);
                CommandSource source = new CommandSource(new CopyFromFile(path));
                CopyFromMessage request = new CopyFromMessage(false, false, "COPY t FROM STDIN", source, NewConnection(), null);
                byte[] chunk;
                while ((chunk = request.ReadChunk()) != null)
                {
                }
                source.IC();
                // After the last chunk sent, CopyDone ('c') follows.
                Packet next = new CopyFromCommand().ResolveNext(request, new RawMessage(new byte[0]));
                Assert.NotNull(next);
                Assert.Equal('c', next.Descriptor().F());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AChannelLeftTakenWithNoStatementRunningIsTakenForcibly()
        {
            PostgresConnection connection = NewConnection();
            Statement stage = new TypedStage(null);
            // The first entry takes the channel, then fails (no transport) without giving it back.
            Record.Exception(() => connection.EnterOperation(stage));
            // The second waits about 20 rounds of 200 ms, then goes on without it.
            Task second = Task.Run(() => Record.Exception(() => connection.EnterOperation(stage)));
            Assert.True(second.Wait(TimeSpan.FromSeconds(30)));
        }
    }
}
