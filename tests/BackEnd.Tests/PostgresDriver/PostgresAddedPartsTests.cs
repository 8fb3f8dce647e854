using System;
using System.Reflection;
using System.Text;
using EvdeFen.Sql;
using PostgresDriver;
using Xunit;

namespace BackEnd.Tests.PostgresDriver
{
    /// <summary>
    /// The driver's data-access wrapper, buffer adapters, record stack and property catalog. The
    /// wrapper's query needs the server (PGHOST, PGPORT, PGUSER, PGPASSWORD, PGDATABASE).
    /// </summary>
    public class PostgresAddedPartsTests
    {
        private static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        [Fact]
        public void AQueryRunsThroughTheWrapperDownTheDriversChain()
        {
            ConnectionHandle handle = ConnectionHandle.Parse(string.Format("server={0};port={1};user={2};password={3};database={4}",
                Env("PGHOST", "localhost"), Env("PGPORT", "5432"), Env("PGUSER", "postgres"), Env("PGPASSWORD", ""), Env("PGDATABASE", "postgres")), null);
            // wrapper -> a pass-through layer -> the driver's data access; the password scheme connects two layers down.
            DataAccessWrapper wrapper = new DataAccessWrapper(handle, new ProxyIDataAccess(handle, new PgsqlDataAccess(handle)));
            wrapper.Connect();
            try
            {
                IDataStatement statement = wrapper.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT 3 + 4 AS n, 'pg' AS t", new PostgresDialect()), 1));
                IResultSet rs = wrapper.ExecuteQuery(statement, new QueryParameterCollection(), 0);
                Assert.True(rs.Next());
                Assert.Equal(7, rs.GetValue(0, 11));
                Assert.Equal("pg", rs.GetValue(1, 16));
                Assert.False(rs.Next());
                rs.Close();
            }
            finally
            {
                wrapper.Disconnect();
            }
        }

        [Fact]
        public void EachBufferAdapterReadsBackWhatItWroteFromItsOwnStore()
        {
            BufferAccessor primary = new PrimaryBufferAdapter();
            BufferAccessor secondary = new SecondaryBufferAdapter();
            primary.Write(3, Encoding.ASCII.GetBytes("--def"), 2, 3);
            primary.Write(0, Encoding.ASCII.GetBytes("abc"), 0, 3);
            secondary.Write(0, Encoding.ASCII.GetBytes("xyz"), 0, 3);

            byte[] buffer = new byte[10];
            Assert.Equal(6, primary.Read(buffer, 1, 8));
            Assert.Equal("abcdef", Encoding.ASCII.GetString(buffer, 1, 6));
            Assert.Equal(0, primary.Read(buffer, 0, 8));
            Assert.Equal(3, secondary.Read(buffer, 0, 8));
            Assert.Equal("xyz", Encoding.ASCII.GetString(buffer, 0, 3));
        }

        [Fact]
        public void RecordsArePushedIntoSlotsOneToNinetyNineAndTheHundredthOverflows()
        {
            MethodInfo push = typeof(RecordWriter).GetMethod("PushRecord", BindingFlags.NonPublic | BindingFlags.Static);
            RecordWriter.RecordBuffer buffer = new RecordWriter.RecordBuffer();
            RecordWriter.RecordHandler handler = (start, length) => { };
            for (int i = 1; i <= 99; i++)
            {
                push.Invoke(null, new object[] { buffer, i * 10, i, handler });
            }
            Assert.Equal(99, buffer.Top);
            Assert.Null(buffer.Items[0]);
            Assert.Equal(990, buffer.Items[99].Start);
            Assert.Equal(99, buffer.Items[99].Length);
            Assert.Same(handler, buffer.Items[99].Handler);

            TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => push.Invoke(null, new object[] { buffer, 1000, 100, handler }));
            Assert.IsType<InvalidOperationException>(e.InnerException);
            Assert.Equal(100, buffer.Top);
        }

        [Fact]
        public void AnIntervalOfEightyYearsIsCountedInSecondsWithoutWrapping()
        {
            MethodInfo parse = typeof(PostgresTypeMapper).GetMethod("ParseIntervalSeconds", BindingFlags.NonPublic | BindingFlags.Static);

            // 80 years of 360 days: 80 * 31104000 = 2488320000, past int.MaxValue.
            Assert.Equal(2488320000L, parse.Invoke(null, new object[] { "80 years" }));
            Assert.Equal(2488320000L + 86400 + 3723, parse.Invoke(null, new object[] { "80 years 1 day 01:02:03" }));
        }

        [Fact]
        public void TheCatalogGivesAPropertysDefinitionInItsNineteenSlotRecord()
        {
            string[] table = new ConnectionPropertyCatalog().GetPropertyTable();
            Assert.Equal(0, table.Length % 19);
            int port = -1;
            for (int k = 0; k < table.Length; k += 19)
            {
                Assert.Equal(table[k], table[k + 15]);
                if (table[k] == "Port")
                {
                    port = k;
                }
            }
            Assert.True(port >= 0);
            Assert.Equal("5432", table[port + 3]);
            Assert.Equal("The port number of the PostgreSQL server.", table[port + 5]);
            Assert.Equal("Authentication", table[port + 7]);
        }
    }
}
