/*
 * Tests two providers that post a table's changes to a web hook as cards. Write drives each
 * provider through the ADO.NET sequence of connection, select command, data adapter and command
 * builder, lets the test change the filled table and then calls Update. The local HTTP server
 * records every request, so the tests can read the text property of the posted JSON. The cases
 * cover the card text for inserts, Teams batching, the initial synchronization message, and the
 * failure raised when the hook answers something other than "1".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Providers
{
    public class WebHookProviderTests
    {
        /// <summary>
        /// Maps the provider names used in the test cases to their factories; an unknown name
        /// throws KeyNotFoundException in Write.
        /// </summary>
        private static readonly Dictionary<string, DbProviderFactory> Factories = new Dictionary<string, DbProviderFactory>
        {
            ["Teams"] = Syrilix.MicrosoftTeams.Provider.Instance,
            ["Office365Groups"] = Syrilix.Office365Groups.Provider.Instance
        };

        /// <summary>
        /// Writes the table's changes through the provider as the back end does: the columns come
        /// from the select statement, the changed rows go to the web hook as cards.
        /// </summary>
        private static void Write(string provider, string connectionString, Action<DataTable> change, bool initialSync = false)
        {
            var factory = Factories[provider];
            var connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            var command = factory.CreateCommand();
            command.Connection = connection;
            // Fill creates the Name and City columns from this column list.
            command.CommandText = "SELECT Name, City";
            var adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            // Setting DataAdapter lets the builder generate the insert, update and delete commands
            // that Update runs.
            var builder = factory.CreateCommandBuilder();
            builder.DataAdapter = adapter;
            var table = new DataTable("Customers");
            adapter.Fill(table);
            // The synchronization gives every table its key.
            table.PrimaryKey = new[] { table.Columns["Name"] };
            // The InitialSync extended property switches the provider to the count-only message
            // checked in AnInitialSynchronizationOnlyReportsTheCount.
            if (initialSync)
            {
                table.ExtendedProperties["InitialSync"] = true;
            }

            change(table);
            // Update sends the rows that change added; the command builder needs the primary key
            // set above to build commands for modified or deleted rows.
            adapter.Update(table);
        }

        private static void AddCustomers(DataTable table, int count)
        {
            // Numbering starts at 1, so a count of 3 adds Name1 to Name3 with City1 to City3.
            for (var i = 1; i <= count; i++)
            {
                table.Rows.Add("Name" + i, "City" + i);
            }
        }

        /// <summary>
        /// Reads the text property of the posted JSON, matching its name without regard to case;
        /// the cast gives null when the property is missing.
        /// </summary>
        private static string Text(LocalHttpServer.Request request) => (string)JObject.Parse(request.Body).GetValue("text", StringComparison.OrdinalIgnoreCase);

        [Theory]
        [InlineData("Teams")]
        [InlineData("Office365Groups")]
        public void PostsACardOfTheChangesThroughTheFactory(string provider)
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Body = "1" }))
            {
                Write(provider, $"WebHookUrl={server.BaseUrl}hook;CardTitle=Changes", table => AddCustomers(table, 3));

                // All three inserted rows must arrive in a single POST.
                var post = Assert.Single(server.Requests);
                Assert.Equal("POST", post.Method);
                Assert.Equal("3 items inserted, 0 items modified and 0 items removed in **'Customers'**.", Text(post));
                Assert.Contains("City2", post.Body);
            }
        }

        /// <summary>
        /// Teams posts one card per BatchSize rows; every card counts only its own rows.
        /// </summary>
        [Theory]
        [InlineData(5, 2, "2 items|2 items|1 item")]
        [InlineData(3, 10, "3 items")]
        public void TeamsSplitsChangesIntoCardsOfBatchSize(int rows, int batchSize, string expected)
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Body = "1" }))
            {
                // Each card's text is cut before " inserted" so only its count remains: 5 rows
                // with BatchSize 2 give cards of 2, 2 and 1, and a batch larger than the row count
                // gives one card; a single row reads "1 item".
                Write("Teams", $"WebHookUrl={server.BaseUrl}hook;BatchSize={batchSize}", table => AddCustomers(table, rows));

                Assert.Equal(expected, string.Join("|", server.Requests.Select(x => Text(x).Split(new[] { " inserted" }, StringSplitOptions.None)[0])));
            }
        }

        [Fact]
        public void AnInitialSynchronizationOnlyReportsTheCount()
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Body = "1" }))
            {
                // A single row with InitialSync set yields exactly one post, worded with the
                // singular "item".
                Write("Teams", $"WebHookUrl={server.BaseUrl}hook", table => AddCustomers(table, 1), initialSync: true);

                Assert.Equal("Your data source **'Customers'** has **1 item**. You will be notified about any changes now as configured in the connection.", Text(Assert.Single(server.Requests)));
            }
        }

        [Theory]
        [InlineData("Teams", "Could not write chat entry")]
        [InlineData("Office365Groups", "Could not write Office 365 card")]
        public void AnAnswerOtherThanOneFailsTheWrite(string provider, string message)
        {
            // Only the reply body differs from the other tests; any body other than "1" must fail
            // the write.
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Body = "Webhook message delivery failed" }))
            {
                var exception = Assert.ThrowsAny<Exception>(() => Write(provider, $"WebHookUrl={server.BaseUrl}hook;CardTitle=Changes", table => AddCustomers(table, 1)));

                // ToString includes inner exceptions, so the hook's answer is found even if it is
                // wrapped inside another exception.
                Assert.Contains(message, exception.ToString());
                Assert.Contains("Webhook message delivery failed", exception.ToString());
            }
        }
    }
}
