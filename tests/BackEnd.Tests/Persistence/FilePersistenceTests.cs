using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.Persistence;
using Syrilix.Diagnostics;
using Xunit;
using Error = Syrilix.Common.Error;
using LogEntry = Syrilix.Data.Synchronization.Common.LogEntry;
using ConnectionDefinition = Syrilix.Data.Synchronization.Persistence.ConnectionDefinition;

namespace BackEnd.Tests.Persistence
{
    public class FilePersistenceTests : IDisposable
    {
        private readonly string _dataDirectory = Path.Combine(Path.GetTempPath(), "persistence-" + Guid.NewGuid().ToString("N"));

        public FilePersistenceTests()
        {
            Directory.CreateDirectory(_dataDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(_dataDirectory, true);
        }

        private static ConnectionDefinition CreateConnection(string name)
        {
            var connection = new ConnectionDefinition { Name = name, Interval = 15, IsEnabled = true };
            for (int index = 0; index < 2; index++)
            {
                var entity = connection.DataEntities[index];
                entity.Name = "Entity" + index;
                entity.ProviderInvariantName = "System.Data.SQLite";
                entity.ConnectionString = "Data Source=side" + index + ".db;Password=secret" + index;
                entity.SelectStatement = "SELECT * FROM Items" + index;
                entity.PrimaryKey = new[] { "Id" };
                entity.IsConnectionStringEncrypted = index == 0;
            }

            return connection;
        }

        [Fact]
        public void ConnectionIsSavedEncryptedAndReadBack()
        {
            new FilePersistenceProvider(_dataDirectory).SaveConnection(CreateConnection("Orders"));

            var file = Path.Combine(_dataDirectory, "Connections", "Orders.xml");
            var stored = File.ReadAllText(file);
            Assert.DoesNotContain("secret0", stored);
            Assert.Contains("secret1", stored);

            var reloaded = new FilePersistenceProvider(_dataDirectory);
            var connection = Assert.Single(reloaded.Connections);
            Assert.Empty(reloaded.InvalidConnections);
            Assert.Equal("Orders", connection.Name);
            Assert.Equal(15, connection.Interval);
            Assert.Equal("Data Source=side0.db;Password=secret0", connection.DataEntityDefinitions[0].ConnectionString);
            Assert.Equal("SELECT * FROM Items1", connection.DataEntityDefinitions[1].SelectStatement);
        }

        [Theory]
        [InlineData("<connection xmlns='http://www.schemas.example/schemas/cloudConnections' version='1.4' metabaseLocation='x' />")]
        [InlineData("<connection xmlns='http://www.schemas.example/schemas/cloudConnections'")]
        [InlineData("<other xmlns='http://www.schemas.example/schemas/cloudConnections' />")]
        public void BrokenConnectionFileIsListedAsInvalid(string content)
        {
            new FilePersistenceProvider(_dataDirectory).SaveConnection(CreateConnection("Good"));
            File.WriteAllText(Path.Combine(_dataDirectory, "Connections", "Broken.xml"), content);

            var provider = new FilePersistenceProvider(_dataDirectory);

            Assert.Equal("Good", Assert.Single(provider.Connections).Name);
            var invalid = Assert.Single(provider.InvalidConnections);
            Assert.Equal("Broken", invalid.Name);
        }

        [Theory]
        [InlineData(typeof(RijndaelCiphering))]
        [InlineData(typeof(TripleDESCiphering))]
        public void EncryptedTextOfEitherCipherIsDecrypted(Type cipher)
        {
            var encryptor = (SymmetricEncryptorBase)Activator.CreateInstance(cipher);
            const string TEXT = "Server=db;Password=p+a/s=s";

            var encrypted = encryptor.Encrypt(TEXT);

            Assert.NotEqual(TEXT, encrypted);
            Assert.Equal(TEXT, ConnectionFileEncryptor.Decrypt(encrypted));
        }

        [Fact]
        public void HistoryIsWrittenAndReadBack()
        {
            var start = new DateTime(2024, 5, 1, 8, 0, 0);
            var history = new FilePersistenceProvider(_dataDirectory).GetHistory("Orders");
            history.Add(new Syrilix.Data.Synchronization.Persistence.SynchronizationStatistics
            {
                StartTime = start,
                EndTime = start.AddMinutes(2),
                SuccessfulCount = 7,
                WarningCount = 1,
                AbortingError = new Error(typeof(InvalidOperationException).AssemblyQualifiedName, "run failed", "at Run()\u0001", null),
            });

            var entry = Assert.Single(new FilePersistenceProvider(_dataDirectory).GetHistory("Orders"));
            Assert.Equal(start, entry.StartTime);
            Assert.Equal(7, entry.SuccessfulCount);
            Assert.Equal(1, entry.WarningCount);
            Assert.Equal("run failed", entry.AbortingError.Message);
            Assert.Equal("at Run()\u0001", entry.AbortingError.Stack);
            Assert.Equal(typeof(InvalidOperationException).AssemblyQualifiedName, entry.AbortingError.Type);
        }

        [Fact]
        public void HistoryTimeWrittenInUtcIsReadBackInUtc()
        {
            var start = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
            new FilePersistenceProvider(_dataDirectory).GetHistory("Orders").Add(new Syrilix.Data.Synchronization.Persistence.SynchronizationStatistics
            {
                StartTime = start,
                EndTime = start.AddMinutes(2),
            });

            var entry = Assert.Single(new FilePersistenceProvider(_dataDirectory).GetHistory("Orders"));
            Assert.Equal(DateTimeKind.Utc, entry.StartTime.Kind);
            Assert.Equal(start, entry.StartTime);
        }

        [Fact]
        public void InvalidHistoryFileIsDroppedAndReadAsEmpty()
        {
            var file = Path.Combine(_dataDirectory, "History", "Orders.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<history xmlns='http://www.schemas.example/schemas/synchronizationHistory'><bogus/></history>");

            Assert.Empty(new FilePersistenceProvider(_dataDirectory).GetHistory("Orders"));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void LogIsWrittenAndReadBackFromTheGivenTime()
        {
            var first = new DateTime(2024, 5, 1, 8, 0, 0);
            var entries = new[]
            {
                new LogEntry(LoggingLevel.Info, first, "started", "server"),
                new LogEntry(LoggingLevel.Warn, first.AddMinutes(1), "slow response", "server"),
                new LogEntry(LoggingLevel.Error, first.AddMinutes(2), "failed", "server"),
            };
            var file = Path.Combine(_dataDirectory, "Logs", "Orders.log");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var content = new LogFileSerializer().Serialize(entries))
            using (var stream = File.Create(file))
            {
                content.CopyTo(stream);
            }

            var provider = new FilePersistenceProvider(_dataDirectory);

            Assert.Equal(entries, provider.GetLogExcerpt("Orders").ToArray());
            Assert.Equal(entries.Skip(1), provider.GetLogExcerpt("Orders", first.AddMinutes(1)).ToArray());
        }

        [Fact]
        public void GlobalSettingsAreStoredAndRead()
        {
            var file = Path.Combine(_dataDirectory, "GlobalSettings.json");
            var settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
            var persistence = new GlobalSettingsPersistence(new JsonFilePersistence(new SafeIOFileSystem(), file, settings));

            Assert.Null(persistence.Read().NotificationEmailAddress);
            persistence.Write(new GlobalSettings { NotificationEmailAddress = "admin@localhost" });

            Assert.Contains("\"notificationEmailAddress\"", File.ReadAllText(file));
            Assert.Equal("admin@localhost", persistence.Read().NotificationEmailAddress);
        }
    }
}
