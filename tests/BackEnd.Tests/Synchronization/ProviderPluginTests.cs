using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Xunit;

namespace BackEnd.Tests.Synchronization
{
    /// <summary>
    /// The provider plugins that the back end runs before every provider connection (as AdoProviderDataEntity finds them).
    /// </summary>
    [Collection("Api")]
    public class ProviderPluginTests
    {
        private sealed class PlainConnection : DbConnection
        {
            public override string ConnectionString { get; set; }
            public override string Database => string.Empty;
            public override string DataSource => string.Empty;
            public override string ServerVersion => string.Empty;
            public override ConnectionState State => ConnectionState.Closed;
            public override void ChangeDatabase(string databaseName) { }
            public override void Close() { }
            public override void Open() { }
            protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
            protected override DbCommand CreateDbCommand() => throw new NotSupportedException();
        }

        public ProviderPluginTests(BackEnd.Tests.Api.ApiFixture fixture)
        {
        }

        private static Dictionary<string, string> BeforeConnect(string providerId, string connectionString)
        {
            var plugins = (IEnumerable<IAdoProviderPlugin>)typeof(AdoProviderDataEntity)
                .GetMethod("CreatePlugins", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var connection = new PlainConnection { ConnectionString = connectionString };
            new AdoPluginCollection(plugins).HandleEvent(new AdoPluginEvent
            {
                Type = AdoEventType.BeforeConnect, ProviderId = providerId, ProviderName = "Mail", Connection = connection
            });
            var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
            return builder.Keys.Cast<string>().ToDictionary(x => x, x => (string)builder[x], StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void AnIntegratedProviderGetsItsStoredTokensAndAtDebugLevelATraceLogFile()
        {
            var programData = Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid().ToString("N"));
            var logs = Directory.CreateDirectory(Path.Combine(programData, "Syrilix Cloud Connector", "Logs")).FullName;
            var previous = Environment.GetEnvironmentVariable("ProgramData");
            var level = Logger.MinLoggingLevel;
            AuthenticationPersistence.SaveOAuthData("Syrilix.LaCuaba.Gmail", "", "ann", new OAuthData("id", "secret", "access-1", "refresh-1"));
            try
            {
                Environment.SetEnvironmentVariable("ProgramData", programData);
                Logger.MinLoggingLevel = LoggingLevel.Debug;
                Logger.ThreadContextIdentifier = "Inbox";

                var values = BeforeConnect("Syrilix.LaCuaba.Gmail", "User=ann;AccessToken=mine");

                Assert.Equal("mine", values["AccessToken"]);   // a value of the connection string wins over a stored one
                Assert.Equal("refresh-1", values["RefreshToken"]);
                Assert.Equal("Refresh", values["initiate oauth"]);
                Assert.Equal(Path.Combine(logs, "Inbox_Mail00001.log"), values["LogFile"]);
                Assert.Equal("2", values["Verbosity"]);
                // The key store holds no runtime key, OEM key or client secret: none is applied.
                Assert.True(!values.TryGetValue("OEMKey", out var oemKey) || oemKey == "");
                Assert.True(!values.TryGetValue("OAuthClientSecret", out var secret) || secret == "");
            }
            finally
            {
                Logger.ThreadContextIdentifier = null;
                Logger.MinLoggingLevel = level;
                Environment.SetEnvironmentVariable("ProgramData", previous);
                Directory.Delete(programData, true);
            }
        }

        [Fact]
        public void OtherProvidersKeepTheirConnectionStringAndAUsersClientIsNotReplaced()
        {
            Assert.Equal(new[] { "data source" }, BeforeConnect("Mono.Data.Sqlite", "Data Source=a.db").Keys.ToArray());
            var gmail = BeforeConnect("System.Data.CData.Gmail", "OAuthClientId=own");
            Assert.Equal(new[] { "oauthclientid" }, gmail.Keys.ToArray());
        }

        [Fact]
        public void AChangedBinaryFieldIsUnwrappedAfterARowWhoseBinaryFieldDidNotChange()
        {
            var table = new DataTable("Files");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Content", typeof(byte[]));
            table.Rows.Add("a", new byte[] { 1 });
            table.Rows.Add("b", new byte[] { 2 });
            var plugin = new ByteArrayFieldWrapperPlugin();
            plugin.HandleEvent(new AdoPluginEvent { Type = AdoEventType.AfterRead, Table = table });

            table.Rows[0]["Name"] = "a2";
            table.Rows[1]["Content"] = new ByteArrayStreamSource(new byte[] { 3 });
            plugin.HandleEvent(new AdoPluginEvent { Type = AdoEventType.BeforeWrite, Table = table });

            Assert.Equal(new byte[] { 3 }, table.Rows[1]["Content"]);
        }
    }
}
