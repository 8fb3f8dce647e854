/*
 * Uses the fast file upload provider through its DbProviderFactory, as ADO.NET code would, on a
 * fresh LocalSite for each test. Fill wires a connection, command, adapter and command builder and
 * loads the library's files into a DataTable with FilePath and FileContent columns; Update writes
 * the table's changes back. The update runs on a named worker thread whose exception is rethrown
 * here and whose run is limited to 60 seconds. The tests cover a chunked upload together with a
 * delete, rows the provider refuses one by one, and connection strings refused with an
 * ArgumentException as soon as they are set.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Client;
using Syrilix.CloudConnector.Common;
using Xunit;
using Ffu = Syrilix.SharePoint.FastFileUpload;

namespace BackEnd.Tests.SharePoint
{
    /// <summary>The fast file upload provider as the back end uses it: a DbProviderFactory whose connection string names a library of the stand-in site.</summary>
    public class FastFileUploadProviderTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance gives every test its own site address, which Dispose
        /// removes again.
        /// </summary>
        private readonly string _url = "http://localhost/sites/u" + Guid.NewGuid().ToString("N");
        private readonly LocalSite _site;

        public FastFileUploadProviderTests()
        {
            _site = LocalSite.For(_url);
        }

        public void Dispose()
        {
            LocalSite.Remove(_url);
        }

        /// <summary>
        /// The command builder is attached to the adapter so that it can derive the insert and
        /// delete commands Update needs; the adapter is returned for that later Update.
        /// </summary>
        private (DataTable, System.Data.Common.DbDataAdapter) Fill(string connectionString)
        {
            var factory = Ffu.Provider.Instance;
            var connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            var command = factory.CreateCommand();
            command.Connection = connection;
            var adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            var builder = factory.CreateCommandBuilder();
            builder.DataAdapter = adapter;
            var table = new DataTable();
            adapter.Fill(table);
            return (table, adapter);
        }

        /// <summary>As the engine does, the update runs in a thread named after the synchronization (the upload's performance counters take that name).</summary>
        private static void UpdateInASynchronizationThread(System.Data.Common.DbDataAdapter adapter, DataTable table)
        {
            Exception error = null;
            // The exception is captured on the worker thread and rethrown on the test thread, so
            // that a failed update fails this test.
            var thread = new System.Threading.Thread(() =>
            {
                try { adapter.Update(table); }
                catch (Exception ex) { error = ex; }
            }) { Name = "Upload test" };
            thread.Start();
            // The timed Join keeps a hung upload from blocking the test run.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the update did not end");
            if (error != null) throw new AggregateException(error);
        }

        [Fact]
        public void FileAddedToTheTableIsUploadedInChunksAndARemovedOneIsDeleted()
        {
            var library = _site.AddList("Docs", documentLibrary: true);
            library.WriteFile(library.RootFolderUrl + "/old.txt", new byte[] { 1 }, false);
            var content = Enumerable.Range(0, 10).Select(x => (byte)x).ToArray();

            // Both size limits set to 0 and a very small ChunkSize make this 10-byte file go up in
            // chunks, the path the test name refers to.
            var (table, adapter) = Fill("Url=" + _url + ";List=Docs;Authentication=Anonymous;SmallFilesMaxSize=0;MediumFilesMaxSize=0;ChunkSize=0.000004");
            Assert.Equal(new[] { "old.txt" }, table.Rows.Cast<DataRow>().Select(x => (string)x["FilePath"]));

            var row = table.NewRow();
            row["FilePath"] = "big.bin";
            row["FileContent"] = new Syrilix.Data.Synchronization.Common.ByteArrayStreamSource(content);
            table.Rows.Add(row);
            // Rows[0] is the filled old.txt row, so one Update both uploads big.bin and deletes
            // old.txt.
            table.Rows[0].Delete();
            UpdateInASynchronizationThread(adapter, table);

            // Single also proves that old.txt is gone and that the upload made exactly one item.
            var stored = library.Items.Single();
            Assert.Equal(library.RootFolderUrl + "/big.bin", stored.FileRef);
            Assert.Equal(content, stored.Content);
        }

        [Theory]
        [InlineData("~", "", "its name is '~'")]
        [InlineData("a/~/b.txt", "", "contains a folder named '~'")]
        [InlineData("big.bin", ";MaxFileSize=0.000001", "exceeds the currently configured maximum size")]
        public void FilesSharePointWouldRejectFailTheirRowAndAreNotUploaded(string path, string setting, string reason)
        {
            var library = _site.AddList("Docs", documentLibrary: true);
            // The third case adds a MaxFileSize that the 3-byte content exceeds.
            var (table, adapter) = Fill("Url=" + _url + ";List=Docs;Authentication=Anonymous" + setting);
            var row = table.NewRow();
            row["FilePath"] = path;
            row["FileContent"] = new Syrilix.Data.Synchronization.Common.ByteArrayStreamSource(new byte[] { 1, 2, 3 });
            table.Rows.Add(row);

            UpdateInASynchronizationThread(adapter, table);

            // The row stays Added and carries a RowError, so the failure is reported per row
            // instead of being thrown from Update, and nothing reaches the library.
            Assert.Equal(DataRowState.Added, row.RowState);
            Assert.Contains(reason, row.RowError);
            Assert.Empty(library.Items);
        }

        [Theory]
        [InlineData(";List=Docs;Folder=Sub", "does not support specifying a folder")]
        [InlineData(";List=Docs;SmallFilesMaxSize=300;MediumFilesMaxSize=250", "max size for small files")]
        [InlineData("", "No library name found")]
        public void ConnectionStringsTheProviderCannotServeAreRejected(string settings, string reason)
        {
            // The check runs as ConnectionString is set, before any open. ThrowsAny also accepts
            // types derived from ArgumentException. The cases are a Folder setting, a small-file
            // limit above the medium one, and a missing List.
            var connection = Ffu.Provider.Instance.CreateConnection();

            var error = Assert.ThrowsAny<ArgumentException>(() => connection.ConnectionString = "Url=" + _url + ";Authentication=Anonymous" + settings);

            Assert.Contains(reason, error.Message);
        }
    }
}
