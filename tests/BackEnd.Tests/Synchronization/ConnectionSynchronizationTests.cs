/*
 * Drives the synchronization engine end to end against two throwaway SQLite databases, one per
 * side. Each test instance makes a fresh temporary folder with a left and a right database. It
 * builds a connection definition over them with CreateDefinition and Describe, wraps it in a
 * Connection with CreateConnection, and runs it one or more times through Run, which waits for the
 * Finished event. Between runs the tests change rows directly with Execute and Insert and check
 * both sides with Read, so the order of runs and edits in each test is what sets up its case. Only
 * the comparer theory works on an in-memory DataTable instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading;
using Syrilix.Data;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Xunit;
using License = Syrilix.Data.Licensing.License;

namespace BackEnd.Tests.Synchronization
{
    using Connection = Syrilix.Data.Synchronization.Base.Connection;

    /// <summary>
    /// Runs connections through the engine as the back end joins them: a connection definition with two
    /// SQLite data entities (the "Mono.Data.Sqlite" ADO.NET provider registered in Mono's machine.config),
    /// the entity factory with its metabase files, and the installed (here: no) license.
    /// </summary>
    public class ConnectionSynchronizationTests : IDisposable
    {
        private const string PROVIDER = "Mono.Data.Sqlite";
        private const string LEFT = "Contacts";
        private const string RIGHT = "People";

        /// <summary>
        /// xUnit builds a new instance for each test case, so the GUID gives every test its own
        /// folder; the databases and the license path live under it, and Dispose removes it.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "SyncTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _leftDatabase;
        private readonly string _rightDatabase;
        private readonly ILicense _license;

        public ConnectionSynchronizationTests()
        {
            Directory.CreateDirectory(_directory);
            _leftDatabase = Path.Combine(_directory, "left.db");
            _rightDatabase = Path.Combine(_directory, "right.db");
            Execute(_leftDatabase, "CREATE TABLE Contacts (Id TEXT PRIMARY KEY, Name TEXT)");
            Execute(_rightDatabase, "CREATE TABLE People (Id TEXT PRIMARY KEY, Name TEXT)");
            // Points at a file that is never created in the fresh folder, so the engine and the
            // entity factory run with no installed license.
            _license = new License(Path.Combine(_directory, "none.license"), new Version(1, 0));
        }

        public void Dispose()
        {
            // IOException is swallowed so that a folder which can't be removed, for instance while
            // a database file is still held open, doesn't fail an otherwise passing test.
            try { Directory.Delete(_directory, true); } catch (IOException) { }
        }

        [Fact]
        public void OneWaySynchronizationCopiesInsertsUpdatesAndDeletesToTheTarget()
        {
            Insert(_leftDatabase, LEFT, ("1", "Ann"), ("2", "Bob"));
            Insert(_rightDatabase, RIGHT, ("9", "Stale"));
            // The target starts with a row the source doesn't have, and the final check shows that
            // row gone, so after the runs the destination holds exactly the source's rows.
            var connection = CreateConnection(CreateDefinition("OneWay", EntityDirection.Source, EntityDirection.Destination));

            var first = Run(connection);
            // Between the runs the source gets one of each change: an update of row 2, a delete of
            // row 1 and an insert of row 3.
            Execute(_leftDatabase, "UPDATE Contacts SET Name = 'Bobby' WHERE Id = '2'");
            Execute(_leftDatabase, "DELETE FROM Contacts WHERE Id = '1'");
            Insert(_leftDatabase, LEFT, ("3", "Cid"));
            var second = Run(connection);

            Assert.Null(first.AbortingError);
            Assert.Null(second.AbortingError);
            Assert.Equal(new[] { "2:Bobby", "3:Cid" }, Read(_rightDatabase, RIGHT));
            Assert.Equal(new[] { "2:Bobby", "3:Cid" }, Read(_leftDatabase, LEFT));
            // CreateConnection starts every connection with an empty history list, so one item per
            // run gives 2 here.
            Assert.Equal(2, connection.History.Count());
        }

        [Fact]
        public void BidirectionalSynchronizationJoinsBothSidesAndCarriesLaterChangesBack()
        {
            // Each side has a row the other lacks, and row 3 is identical on both.
            Insert(_leftDatabase, LEFT, ("1", "Ann"), ("3", "Same"));
            Insert(_rightDatabase, RIGHT, ("2", "Bob"), ("3", "Same"));
            var connection = CreateConnection(CreateDefinition("TwoWay", EntityDirection.Bidirectional, EntityDirection.Bidirectional));

            Run(connection);
            Execute(_rightDatabase, "UPDATE People SET Name = 'Annie' WHERE Id = '1'");
            // Row 1 exists on the right and row 2 on the left only if the first run copied them
            // across, so these edits check both the join and the carrying back of later changes.
            Execute(_leftDatabase, "DELETE FROM Contacts WHERE Id = '2'");
            var second = Run(connection);

            Assert.Null(second.AbortingError);
            Assert.Equal(new[] { "1:Annie", "3:Same" }, Read(_leftDatabase, LEFT));
            Assert.Equal(new[] { "1:Annie", "3:Same" }, Read(_rightDatabase, RIGHT));
        }

        [Theory]
        [InlineData(LEFT, "Left edit")]
        [InlineData(RIGHT, "Right edit")]
        public void WinnerLoserResolvesAConflictForTheWinningEntity(string winner, string expected)
        {
            Insert(_leftDatabase, LEFT, ("1", "Ann"));
            var definition = CreateDefinition("Conflict", EntityDirection.Bidirectional, EntityDirection.Bidirectional);
            // Replaces the default rule from CreateDefinition; FocusedEntity names the entity
            // whose edit wins, with one theory case per side.
            definition.ConflictResolution = new ConflictResolutionDescription(ConflictResolutionMode.WinnerLoser) { FocusedEntity = winner };
            var connection = CreateConnection(definition);
            Run(connection);

            // Both sides change the same row between runs, which makes the conflict; the updates
            // need no WHERE because each table holds that single row.
            Execute(_leftDatabase, "UPDATE Contacts SET Name = 'Left edit'");
            Execute(_rightDatabase, "UPDATE People SET Name = 'Right edit'");
            var result = Run(connection);

            Assert.Null(result.AbortingError);
            Assert.Equal(new[] { "1:" + expected }, Read(_leftDatabase, LEFT));
            Assert.Equal(new[] { "1:" + expected }, Read(_rightDatabase, RIGHT));
        }

        [Fact]
        public void FailAndAbortStopsTheRunOnAConflictAndWritesNothing()
        {
            Insert(_leftDatabase, LEFT, ("1", "Ann"));
            var definition = CreateDefinition("Abort", EntityDirection.Bidirectional, EntityDirection.Bidirectional);
            definition.ConflictResolution = new ConflictResolutionDescription(ConflictResolutionMode.FailAndAbort);
            var connection = CreateConnection(definition);
            Run(connection);

            Execute(_leftDatabase, "UPDATE Contacts SET Name = 'Left edit'");
            Execute(_rightDatabase, "UPDATE People SET Name = 'Right edit'");
            var result = Run(connection);

            // The run reports an error and each side still holds only its own edit, so nothing was
            // written to either database.
            Assert.NotNull(result.AbortingError);
            Assert.Equal(new[] { "1:Left edit" }, Read(_leftDatabase, LEFT));
            Assert.Equal(new[] { "1:Right edit" }, Read(_rightDatabase, RIGHT));
        }

        [Fact]
        public void DeletionProtectionHoldsBackMassDeletesUntilARunIgnoresIt()
        {
            Insert(_leftDatabase, LEFT, ("1", "A"), ("2", "B"), ("3", "C"), ("4", "D"));
            var definition = CreateDefinition("Protected", EntityDirection.Source, EntityDirection.Destination);
            // Only the right, destination entity gets the threshold, which is why the statistics
            // for index 1 are checked below.
            definition.DataEntityDefinitions[1].DeletionProtectionThreshold = 30;
            var connection = CreateConnection(definition);
            Run(connection);

            // Deletes two of the four rows, an amount the protected run is expected to flag as
            // over the threshold of 30.
            Execute(_leftDatabase, "DELETE FROM Contacts WHERE Id IN ('1', '2')");
            var protectedRun = Run(connection);
            // Read here because the forced run that follows changes the target.
            var rowsAfterProtectedRun = Read(_rightDatabase, RIGHT);
            // The same pending deletes go through once the run ignores the protection.
            var forcedRun = Run(connection, ignoreDeletionProtection: true);

            Assert.True(protectedRun.EntityStatistics.ElementAt(1).DeletionProtectionThresholdExceeded);
            Assert.Equal(4, rowsAfterProtectedRun.Length);
            Assert.Null(forcedRun.AbortingError);
            Assert.Equal(new[] { "3:C", "4:D" }, Read(_rightDatabase, RIGHT));
        }

        [Fact]
        public void MappingOfAnUnknownFieldIsRejected()
        {
            var definition = CreateDefinition("BadMapping", EntityDirection.Bidirectional, EntityDirection.Bidirectional);
            // Nickname isn't a column of the right entity's SELECT, so this mapping points at a
            // field that doesn't exist.
            definition.MappingDefinition.AddMapping(LEFT, "Name", RIGHT, "Nickname", null);
            var connection = CreateConnection(definition);

            Assert.Throws<InvalidMappingException>(() => connection.ValidateMappings());
            // A run of the invalid connection fails as well, but it reports this through
            // AbortingError rather than by throwing out of Run.
            Assert.NotNull(Run(connection).AbortingError);
        }

        [Theory]
        [InlineData(typeof(string), "5", typeof(int), 5, true)]
        [InlineData(typeof(string), "5", typeof(int), 6, false)]
        [InlineData(typeof(string), "", typeof(string), null, true)]
        [InlineData(typeof(string), " Yes ", typeof(bool), true, true)]
        [InlineData(typeof(string), "nein", typeof(bool), true, false)]
        [InlineData(typeof(string), "abc", typeof(string), "ABC", false)]
        public void ComparerTreatsValuesOfDifferentColumnTypesByTheirConvertedValue(Type firstType, object first, Type secondType, object second, bool expected)
        {
            // Each case puts two columns of different types side by side and expects the comparer
            // to convert before comparing: "5" equals int 5 but not 6, " Yes " equals true while
            // "nein" doesn't, and "abc" differs from "ABC" with default parameters.
            var parameters = new SynchronizationParameters();
            var comparer = new DataColumnComparer(new DataColumnConverter(parameters), parameters);
            var table = new DataTable();
            var firstColumn = table.Columns.Add("First", firstType);
            var secondColumn = table.Columns.Add("Second", secondType);

            // A null from the test data becomes DBNull.Value, the form a DataTable cell uses for a
            // missing value, so the third case compares an empty string with a database null.
            Assert.Equal(expected, comparer.AreEqual(firstColumn, first ?? DBNull.Value, secondColumn, second ?? DBNull.Value));
        }

        private Connection CreateConnection(IConnectionDefinition definition)
        {
            // Each call builds a new Connection with an empty history list and an entity factory
            // working in the test folder.
            return new Connection(definition, new List<ISynchronizationStatistics>(), _license, new EntityFactory(_directory, _license));
        }

        private ConnectionDefinition CreateDefinition(string name, EntityDirection leftDirection, EntityDirection rightDirection)
        {
            var definition = new ConnectionDefinition(name);
            Describe(definition.DataEntityDefinitions[0], LEFT, _leftDatabase, leftDirection);
            Describe(definition.DataEntityDefinitions[1], RIGHT, _rightDatabase, rightDirection);
            // Default rule: WinnerLoser with the left entity winning. Tests that check another
            // rule replace it after this call.
            definition.ConflictResolution = new ConflictResolutionDescription(ConflictResolutionMode.WinnerLoser) { FocusedEntity = LEFT };
            // Maps Id and Name between the sides by the same names; Id is also each entity's
            // primary key in Describe.
            definition.MappingDefinition.AddMapping(LEFT, "Id", RIGHT, "Id", null);
            definition.MappingDefinition.AddMapping(LEFT, "Name", RIGHT, "Name", null);
            return definition;
        }

        private static void Describe(IDataEntityDefinition entity, string table, string database, EntityDirection direction)
        {
            // The entity name is also the table name, and it is what mappings and FocusedEntity
            // refer to.
            entity.Name = table;
            entity.ProviderInvariantName = PROVIDER;
            entity.ConnectionString = "Data Source=" + database;
            entity.SelectStatement = "SELECT Id, Name FROM " + table;
            entity.PrimaryKey = new[] { "Id" };
            // Type sets whether the entity is source, destination or both.
            entity.Type = direction;
        }

        private static ISynchronizationStatistics Run(Connection connection, bool ignoreDeletionProtection = false)
        {
            ConnectionFinishedEventArgs finished = null;
            using (var done = new ManualResetEventSlim())
            {
                // The handler saves the event arguments and releases the wait; it is attached
                // before BeginSynchronize so that a run which finishes at once isn't missed.
                EventHandler<ConnectionFinishedEventArgs> handler = (sender, args) => { finished = args; done.Set(); };
                connection.Finished += handler;
                connection.BeginSynchronize(ignoreDeletionProtection);
                // Fails the test after 60 seconds without a Finished event, which also ensures
                // finished isn't null at the return.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "The run did not finish.");
                // Detached before the wait handle is disposed, so a later run's Finished event
                // can't reach this run's disposed handle.
                connection.Finished -= handler;
            }
            return finished.HistoryItem;
        }

        private static DbConnection Open(string database)
        {
            // Resolves the provider by its invariant name through DbProviderFactories, so the
            // provider must be registered for the process.
            var connection = DbProviderFactories.GetFactory(PROVIDER).CreateConnection();
            connection.ConnectionString = "Data Source=" + database;
            connection.Open();
            return connection;
        }

        private static void Execute(string database, string sql)
        {
            // Every helper opens its own connection and closes it at once, so no connection stays
            // open while the engine works on the files.
            using (var connection = Open(database))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private static void Insert(string database, string table, params (string Id, string Name)[] rows)
        {
            using (var connection = Open(database))
            {
                foreach (var row in rows)
                {
                    using (var command = connection.CreateCommand())
                    {
                        // Values go in as parameters; the table name is concatenated and only ever
                        // receives the class's constants.
                        command.CommandText = "INSERT INTO " + table + " (Id, Name) VALUES (@id, @name)";
                        AddParameter(command, "@id", row.Id);
                        AddParameter(command, "@name", row.Name);
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        private static string[] Read(string database, string table)
        {
            var rows = new List<string>();
            using (var connection = Open(database))
            using (var command = connection.CreateCommand())
            {
                // Ordering by Id fixes the array order, so tests can compare it with an expected
                // array; each row reads as Id:Name.
                command.CommandText = "SELECT Id, Name FROM " + table + " ORDER BY Id";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetString(0) + ":" + reader.GetString(1));
                    }
                }
            }
            return rows.ToArray();
        }
    }
}
