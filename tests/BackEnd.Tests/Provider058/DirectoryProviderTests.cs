using System;
using System.Collections.Generic;
using System.Data.CData.ActiveDirectory;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider058
{
    using CapabilityConnection = ActiveDirectoryProvider.Settings.CapabilityConnection;

    /// <summary>Starts the directory once for the tests of this class.</summary>
    public sealed class DirectoryFixture : IDisposable
    {
        public readonly DirectoryServer Server = new DirectoryServer(
            "dn: ou=people,o=example\nobjectClass: organizationalUnit\nou: people\n\n" +
            "dn: cn=Ann Smith,ou=people,o=example\nobjectClass: person\ncn: Ann Smith\nsn: Smith\ntelephoneNumber: 555 0101\nrank: 1001\n\n" +
            "dn: cn=Bob Jones,ou=people,o=example\nobjectClass: person\ncn: Bob Jones\nsn: Jones\nrank: 1002\n\n");

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// The Active Directory provider's statements, run behind its licence check on its data connection (the chain
    /// of data-access layers down to its LDAP operations) against a local OpenLDAP server.
    /// </summary>
    public class DirectoryProviderTests : IClassFixture<DirectoryFixture>
    {
        private readonly DirectoryServer server;

        public DirectoryProviderTests(DirectoryFixture fixture)
        {
            server = fixture.Server;
        }

        /// <summary>The data connection of a public connection, opened without its licence check.</summary>
        private CapabilityConnection Open(bool withServer)
        {
            ActiveDirectoryConnection publicConnection = new ActiveDirectoryConnection((withServer ? "Server=localhost;" : "")
                + "Port=" + server.Port + ";User=" + DirectoryServer.Admin + ";Password=" + DirectoryServer.Password + ";BaseDN=" + DirectoryServer.Suffix);
            CapabilityConnection connection = publicConnection.DataConnection;
            connection.Open();
            return connection;
        }

        private static List<object[]> Rows(IResultSet result)
        {
            List<object[]> rows = new List<object[]>();
            while (result.Next())
            {
                object[] row = new object[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = result.GetValue(i);
                }
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public void SelectSearchesTheDirectoryAndReadsTheEntriesIntoRows()
        {
            CapabilityConnection connection = Open(true);

            IResultSet result = connection.LL().pw(connection, 1, "SELECT cn, sn, telephoneNumber FROM person WHERE sn = 'Smith'").Mf(new QueryParameterCollection());

            Assert.Equal(new[] { "cn", "sn", "telephoneNumber" }, Array.ConvertAll(result.GetMetadata(), c => c.GetColumnName()));
            Assert.Equal(new object[] { "Ann Smith", "Smith", "555 0101" }, Assert.Single(Rows(result)));
            Assert.Contains(connection.GetTables(null, null, null), table => table.GetTableName() == "person");
            Assert.Contains(connection.GetColumns(null, null, "person"), column => column.GetColumnName() == "telephoneNumber");
        }

        [Fact]
        public void AnUnknownTableOrColumnIsRefusedWithTheirErrors()
        {
            CapabilityConnection connection = Open(true);

            foreach (string query in new[] { "SELECT cn FROM nosuchclass WHERE sn = 'Smith'", "SELECT cn FROM nosuchclass" })
            {
                Exception table = Assert.ThrowsAny<Exception>(() => connection.LL().pw(connection, 1, query).Mf(new QueryParameterCollection()));
                Assert.Contains("Unrecognized table [nosuchclass]", table.Message);
            }
            Exception column = Assert.ThrowsAny<Exception>(() => connection.LL().pw(connection, 1, "SELECT cn, nosuchattribute FROM person WHERE sn = 'Smith'").Mf(new QueryParameterCollection()));
            Assert.Contains("Unrecognized column [nosuchattribute] in query for table [person]", column.Message);
        }

        [Fact]
        public void TheRowsAreFilteredSortedCutAndNamedAsTheSelectAsks()
        {
            CapabilityConnection connection = Open(true);

            IResultSet count = connection.LL().pw(connection, 1, "SELECT COUNT(*) AS total FROM person WHERE rank > 1001").Mf(new QueryParameterCollection());

            Assert.Equal(new[] { "total" }, Array.ConvertAll(count.GetMetadata(), c => c.GetColumnName()));
            Assert.Equal(new object[] { 1 }, Assert.Single(Rows(count)));

            QueryParameterCollection parameters = new QueryParameterCollection();
            parameters.Add(new QueryParameter("@sn", "Nobody"));
            IResultSet named = connection.LL().pw(connection, 1, "SELECT cn AS name FROM person WHERE NOT sn = @sn ORDER BY cn DESC LIMIT 1").Mf(parameters);

            Assert.Equal(new[] { "name" }, Array.ConvertAll(named.GetMetadata(), c => c.GetColumnAlias()));
            Assert.Equal(new object[] { "Bob Jones" }, Assert.Single(Rows(named)));
        }

        [Fact]
        public void AMissingServerPropertyIsRefusedBeforeAnythingConnects()
        {
            CapabilityConnection connection = Open(false);

            Exception error = Assert.ThrowsAny<Exception>(() => connection.GetTables(null, null, null));

            Assert.Contains("server", error.Message);
        }

        [Fact]
        public void ADeleteWithoutTheEntrysIdIsRefusedAndTheEntryStays()
        {
            CapabilityConnection connection = Open(true);

            Exception error = Assert.ThrowsAny<Exception>(() => connection.LL().pw(connection, 1, "DELETE FROM person WHERE sn = 'Jones'").Mf(new QueryParameterCollection()));

            Assert.Contains("Id of the entry", error.Message);
            IResultSet result = connection.LL().pw(connection, 1, "SELECT cn FROM person WHERE sn = 'Jones'").Mf(new QueryParameterCollection());
            Assert.Equal(new object[] { "Bob Jones" }, Assert.Single(Rows(result)));
        }

        [Fact]
        public void ThePublicCommandRefusesToRunWithoutALicenceKey()
        {
            using (ActiveDirectoryConnection connection = new ActiveDirectoryConnection("Server=localhost;Port=" + server.Port + ";User=" + DirectoryServer.Admin + ";Password=" + DirectoryServer.Password + ";BaseDN=" + DirectoryServer.Suffix))
            {
                connection.Open();
                ActiveDirectoryCommand command = new ActiveDirectoryCommand("SELECT cn FROM person", connection);

                Exception error = Assert.ThrowsAny<Exception>(() => command.ExecuteReader());

                Assert.Contains("license", error.Message);
            }
        }
    }
}
