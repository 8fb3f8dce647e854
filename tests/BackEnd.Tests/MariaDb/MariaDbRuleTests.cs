using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;
using sr240k;
using Xunit;

namespace BackEnd.Tests.MariaDb
{
    /// <summary>The MariaDB provider's packet cutting and literal quoting, without a server.</summary>
    public class MariaDbRuleTests
    {
        [Theory]
        // The socket bytes come in pieces of this size; each piece may end inside a header or a payload.
        [InlineData(1)]
        [InlineData(3)]
        [InlineData(7)]
        [InlineData(100)]
        public void SocketBytesAreCutIntoWholePacketsByTheirHeaders(int piece)
        {
            // A 5-byte payload (sequence 0) and a 1-byte payload (sequence 1): 3-byte little-endian length, sequence, payload.
            byte[] first = { 5, 0, 0, 0, (byte)'h', (byte)'e', (byte)'l', (byte)'l', (byte)'o' };
            byte[] second = { 1, 0, 0, 1, 0 };
            byte[] stream = new byte[first.Length + second.Length];
            first.CopyTo(stream, 0);
            second.CopyTo(stream, first.Length);

            MariaDBPacketBuffer buffer = new MariaDBPacketBuffer();
            for (int at = 0; at < stream.Length; at += piece)
            {
                buffer.Write(stream, at, Math.Min(piece, stream.Length - at));
            }
            MariaDBPacketReader reader = new MariaDBPacketReader();
            buffer.MoveTo(reader);

            List<byte[]> packets = new List<byte[]>(reader.GetPackets());
            Assert.Equal(2, packets.Count);
            Assert.Equal(first, packets[0]);
            Assert.Equal(second, packets[1]);
        }

        [Fact]
        public void AnEmptyBinaryDateIsTheZeroDate()
        {
            // Binary protocol: a date of length 0 is 0000-00-00; the bytes after it (here 2024-05-01) belong to the next value.
            byte[] row = { 0, 0xE8, 0x07, 5, 1 };
            DateColumnValue value = new DateColumnValue(Encoding.UTF8, new ColumnInfo("d", 9, 10), null, true, false);
            value.x(true);
            value.jN(row, 1, 0);

            Assert.Null(value.IZ(5));
        }

        [Theory]
        [InlineData(null, "'", "NULL")]
        [InlineData(" O'Brien\\x ", "'", "'O''Brien\\\\x'")]
        [InlineData("my`table\\x", "`", "`my``table\\x`")]
        public void LiteralsAreTrimmedAndTheirQuotesDoubled(string value, string quote, string expected)
        {
            Assert.Equal(expected, MariaDBDataAccess.SqlQuote(value, quote));
        }
    }
}
