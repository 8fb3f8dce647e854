using System;
using System.Collections.Generic;
using System.Data.CData.ActiveDirectory;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider058
{
    using AggregateFormulaColumn = ActiveDirectoryProvider.Settings.AggregateFormulaColumn;
    using AuthenticateCommand = ActiveDirectoryProvider.Settings.AuthenticateCommand;
    using CapabilityConnection = ActiveDirectoryProvider.Settings.CapabilityConnection;
    using CommandContext = ActiveDirectoryProvider.Settings.CommandContext;
    using PropertyBag = ActiveDirectoryProvider.Settings.PropertyBag;

    /// <summary>Starts the directory once for the tests of this class.</summary>
    public sealed class DirectoryFixture : IDisposable
    {
        public readonly DirectoryServer Server = new DirectoryServer(
            "dn: ou=people,o=example\nobjectClass: organizationalUnit\nou: people\n\n" +
            "dn: cn=Ann Smith,ou=people,o=example\nobjectClass: person\ncn: Ann Smith\nsn: Smith\ntelephoneNumber: 555 0101\nrank: 1001\nactive: TRUE\n\n" +
            "dn: cn=Bob Jones,ou=people,o=example\nobjectClass: person\ncn: Bob Jones\nsn: Jones\nrank: 1002\n\n" +
            "dn: cn=Al Brown,ou=people,o=example\nobjectClass: person\ncn: Al Brown\nsn: Brown\nrank: 99\nactive: FALSE\n\n");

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
        public void AliasesKeysLikeAndTypedColumnsOrderAndFilterTheRows()
        {
            CapabilityConnection connection = Open(true);
            Func<string, List<object>> first = sql => Rows(connection.LL().pw(connection, 1, sql).Mf(new QueryParameterCollection())).ConvertAll(row => row[0]);

            Assert.Equal(new object[] { "Brown", "Jones", "Smith" }, first("SELECT sn AS surname FROM person ORDER BY surname"));
            Assert.Equal(new object[] { "Bob Jones", "Ann Smith", "Al Brown" }, first("SELECT cn FROM person ORDER BY rank DESC"));
            Assert.Contains("nosuch", Assert.ThrowsAny<Exception>(() => first("SELECT sn FROM person ORDER BY nosuch")).Message);
            Assert.Equal(new object[] { "Ann Smith", 1001L, true }, Assert.Single(Rows(connection.LL().pw(connection, 1,
                "SELECT cn, rank, active FROM person WHERE DN = 'cn=Ann Smith,ou=people,o=example'").Mf(new QueryParameterCollection()))));
            Assert.Equal(new object[] { "Ann Smith", "Bob Jones" }, first("SELECT cn FROM person WHERE cn LIKE 'Bo_ Jones' OR Id = '1|cn=Ann Smith,ou=people,o=example' ORDER BY 1"));
            Assert.Equal(new object[] { "Al Brown" }, first("SELECT cn FROM person WHERE active <> true"));
            Assert.Equal(new object[] { "Al Brown" }, first("SELECT cn FROM person WHERE NOT active = true"));
        }

        [Fact]
        public void AnUpdateOrDeleteByIdChangesNothingWhereTheRestOfItsWhereFails()
        {
            CapabilityConnection connection = Open(true);
            Func<string, IResultSet> run = sql => connection.LL().pw(connection, 1, sql).Mf(new QueryParameterCollection());

            Assert.Equal(0, run("UPDATE person SET telephoneNumber = '777' WHERE Id = '1|cn=Ann Smith,ou=people,o=example' AND sn = 'Jones'").GetRowsAffected());
            Assert.Equal(0, run("DELETE FROM person WHERE Id = '1|cn=Bob Jones,ou=people,o=example' AND rank = 9").GetRowsAffected());
            Assert.Equal(new object[] { "Ann Smith", "555 0101" }, Assert.Single(Rows(run("SELECT cn, telephoneNumber FROM person WHERE telephoneNumber IS NOT NULL"))));
            Assert.Equal(new object[] { 3 }, Assert.Single(Rows(run("SELECT COUNT(*) FROM person"))));
        }

        [Fact]
        public void CountOfAStarCountsEveryRowItIsEvaluatedOn()
        {
            AggregateFormulaColumn count = new AggregateFormulaColumn(new SqlFormulaColumn("COUNT", null), null);
            count.ReplaceChild(null, new ActiveDirectoryProvider.Settings.Pi.StarColumn(0, "*", null));
            count.Bind(null);
            count.SetFrame(new Scope(), 0, false);

            for (int i = 0; i < 2; i++)
            {
                count.Evaluate(new Scope());
            }

            Assert.Equal(3, count.Evaluate(new Scope()).GetValue());
        }

        private sealed class Scope : List<ActiveDirectoryProvider.Settings.IValue>, ActiveDirectoryProvider.Settings.IValueList
        {
            public int GetEndIndex() { return 0; }
            public int GetStartIndex() { return 0; }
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
        public void AnAuthenticationWithoutCredentialsIsRefused()
        {
            CapabilityConnection connection = Open(true);
            KeyValueMap<string, object> objects = new KeyValueMap<string, object>();
            objects.Put("connection", connection);
            PropertyBag input = new PropertyBag();
            input.ww("server", "localhost");
            input.ww("port", "" + server.Port);
            CommandContext context = new CommandContext(objects, input, row => { });

            Exception error = Assert.ThrowsAny<Exception>(() => context.QZ(new AuthenticateCommand(), input));

            Assert.Contains("A password must be provided.", error.Message);
        }

        [Fact]
        public void AssigningANewConnectionStringDropsTheKeysOfTheOldOne()
        {
            ActiveDirectoryConnectionStringBuilder builder = new ActiveDirectoryConnectionStringBuilder("Server=localhost;Port=" + server.Port);

            builder.ConnectionString = "User=" + DirectoryServer.Admin;

            Assert.DoesNotContain("server", builder.ConnectionString.ToLowerInvariant());
            Assert.DoesNotContain("port", builder.ConnectionString.ToLowerInvariant());
            Assert.Contains("user", builder.ConnectionString.ToLowerInvariant());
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
