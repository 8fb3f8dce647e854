using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Syrilix.Data;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Ado;
using Xunit;
using Record = Syrilix.Data.Sdr.Record;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// Reads and writes an SQLite table through the ADO.NET provider that <see cref="RecordProvider{TConnection}"/> builds
    /// over a record source.
    /// </summary>
    public class RecordProviderTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "records-" + Guid.NewGuid().ToString("N") + ".db");

        public RecordProviderTests()
        {
            SQLitePCL.Batteries_V2.Init();
            Execute("CREATE TABLE Items (Id INTEGER PRIMARY KEY, Name TEXT, Price INTEGER)");
            Execute("INSERT INTO Items (Name, Price) VALUES ('tea', 3), ('coffee', 4), ('water', 1)");
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }

        private string ConnectionString => "Data Source=" + _file;

        private List<object[]> Execute(string sql)
        {
            using (var connection = new SqliteConnection(ConnectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                    return rows;
                }
            }
        }

        private DataTable Fill(ItemsProvider provider, IDbDataAdapter adapter, string query)
        {
            var connection = provider.CreateConnection();
            connection.ConnectionString = "Data Source=" + _file;
            var select = provider.CreateCommand();
            select.Connection = connection;
            select.CommandText = query;
            adapter.SelectCommand = select;
            var table = new DataTable("Items");
            ((System.Data.Common.DbDataAdapter)adapter).Fill(table);
            return table;
        }

        [Fact]
        public void RowsAndSchemaAreReadThroughTheProvider()
        {
            var provider = new ItemsProvider();

            var table = Fill(provider, provider.CreateDataAdapter(), "SELECT Id, Name, Price FROM Items ORDER BY Id");

            Assert.Equal(new[] { "Id", "Name", "Price" }, table.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
            Assert.Equal(typeof(long), table.Columns["Price"].DataType);
            Assert.Equal(new[] { "Id" }, table.PrimaryKey.Select(x => x.ColumnName));
            Assert.Equal(new[] { "tea", "coffee", "water" }, table.Rows.Cast<DataRow>().Select(x => x["Name"]));
        }

        [Fact]
        public void AnEmptyDataSetIsFilledWithTheRows()
        {
            var provider = new ItemsProvider();
            var connection = provider.CreateConnection();
            connection.ConnectionString = ConnectionString;
            var select = provider.CreateCommand();
            select.Connection = connection;
            select.CommandText = "SELECT Id, Name, Price FROM Items ORDER BY Id";
            var adapter = provider.CreateDataAdapter();
            adapter.SelectCommand = select;
            var dataSet = new DataSet();

            adapter.Fill(dataSet);

            Assert.Equal(new[] { "tea", "coffee", "water" }, dataSet.Tables[0].Rows.Cast<DataRow>().Select(x => x["Name"]));
        }

        [Fact]
        public void ChangedRowsAreWrittenBackAsInsertUpdateAndDelete()
        {
            var provider = new ItemsProvider();
            var adapter = provider.CreateDataAdapter();
            var table = Fill(provider, adapter, "SELECT Id, Name, Price FROM Items ORDER BY Id");
            var builder = provider.CreateCommandBuilder();
            builder.DataAdapter = adapter;

            table.Rows[0]["Price"] = 5L;
            table.Rows[2].Delete();
            var added = table.Rows.Add(null, "juice", 2L);
            adapter.Update(table);

            Assert.Equal(
                new[] { "1 tea 5", "2 coffee 4", "3 juice 2" },
                Execute("SELECT Id, Name, Price FROM Items ORDER BY Id").Select(x => string.Join(" ", x)));
            Assert.Equal(3L, added["Id"]);
        }

        [Fact]
        public void DeletedRowsAreAcceptedOnceWrittenBack()
        {
            var provider = new ItemsProvider();
            var adapter = provider.CreateDataAdapter();
            var table = Fill(provider, adapter, "SELECT Id, Name, Price FROM Items ORDER BY Id");
            var builder = provider.CreateCommandBuilder();
            builder.DataAdapter = adapter;

            table.Rows[2].Delete();
            adapter.Update(table);

            Assert.Null(table.GetChanges());
            Assert.Equal(new[] { "tea", "coffee" }, table.Rows.Cast<DataRow>().Select(x => x["Name"]));
        }

        internal class ItemsProvider : RecordProvider<ItemsConnection>
        {
            protected override string Name => "Items";
        }

        internal class ItemsConnection : RecordDataConnection
        {
            public override string DataSource => "Items";

            protected override void ConfigureConnection(ConnectionStringParser parser)
            {
                var source = new SqliteItems(ConnectionString);
                Initialize(source, source);
            }
        }

        /// <summary>
        /// Record source and operation executor on the Items table; values go in as parameters.
        /// </summary>
        private class SqliteItems : IRecordSource, IOperationExecutor
        {
            private readonly string _connectionString;

            public SqliteItems(string connectionString)
            {
                _connectionString = connectionString;
            }

            public Task TestConnectionAsync(CancellationToken cancellationToken)
            {
                using (var connection = new SqliteConnection(_connectionString))
                    connection.Open();
                return Task.FromResult(0);
            }

            public Task<RecordSet> ReadAsync(string query, Limit itemLimit, IProgress<int> progress, CancellationToken cancellationToken)
            {
                using (var connection = new SqliteConnection(_connectionString))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        var schema = new Schema { KeyFields = new[] { "Id" } };
                        var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                        foreach (var name in names)
                            schema.AddField(new Field(name, name == "Name" ? typeof(string) : typeof(long)));
                        var records = new List<Record>();
                        while (reader.Read() && (!itemLimit.IsRestricted || records.Count < (int)itemLimit))
                            records.Add(new Record(names.ToDictionary(x => x, x => reader[x] is DBNull ? null : reader[x])));
                        return Task.FromResult(new RecordSet(schema, records));
                    }
                }
            }

            public Task ExecuteAsync(IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken)
            {
                using (var connection = new SqliteConnection(_connectionString))
                {
                    connection.Open();
                    foreach (var operation in operations)
                    {
                        var record = operation.Record;
                        var fields = record.FieldNames.Where(x => x != "Id").ToArray();
                        using (var command = connection.CreateCommand())
                        {
                            switch (operation.Operation)
                            {
                                case Operation.Insert:
                                    command.CommandText = "INSERT INTO Items (" + string.Join(", ", fields) + ") VALUES ("
                                        + string.Join(", ", fields.Select(x => "@" + x)) + "); SELECT last_insert_rowid()";
                                    break;
                                case Operation.Update:
                                    command.CommandText = "UPDATE Items SET " + string.Join(", ", fields.Select(x => x + " = @" + x)) + " WHERE Id = @Id";
                                    break;
                                default:
                                    command.CommandText = "DELETE FROM Items WHERE Id = @Id";
                                    break;
                            }
                            foreach (var name in record.FieldNames)
                                command.Parameters.AddWithValue("@" + name, record[name] ?? DBNull.Value);
                            var result = command.ExecuteScalar();
                            if (operation.Operation == Operation.Insert)
                                record["Id"] = result;
                        }
                        operation.SetExecuted();
                        onOperationProcessed(operation);
                    }
                }
                return Task.FromResult(0);
            }
        }
    }
}
