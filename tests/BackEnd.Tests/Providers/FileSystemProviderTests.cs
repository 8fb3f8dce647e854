using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Syrilix.Data;
using Syrilix.Data.Synchronization.Common;
using Syrilix.FileSystem;
using Fs = Syrilix.FileSystem;
using Xunit;

namespace BackEnd.Tests.Providers
{
    public class FileSystemProviderTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "fs-provider-" + Guid.NewGuid().ToString("N"));

        public FileSystemProviderTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "sub", "deep"));
            File.WriteAllText(Path.Combine(_root, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(_root, "b.log"), "beta");
            File.WriteAllText(Path.Combine(_root, "sub", "c.txt"), "gamma");
            File.WriteAllText(Path.Combine(_root, "sub", "deep", "d.txt"), "delta");
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
            foreach (var variable in new[] { "DROPBOX_STORE", "BOX_STORE", "GOOGLEDRIVE_STORE" })
            {
                Environment.SetEnvironmentVariable(variable, null);
            }
        }

        private static (DataTable Table, System.Data.Common.DbDataAdapter Adapter) Fill(string connectionString, SystemType systemType, string select)
        {
            var factory = Fs.Provider.Instance;
            var connection = (Fs.DataConnection)factory.CreateConnection();
            connection.ConnectionString = connectionString;
            // The back end's file system plug-in sets the store from the provider's invariant name.
            connection.SystemType = systemType;
            var command = factory.CreateCommand();
            command.Connection = connection;
            command.CommandText = select;
            var adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            var builder = factory.CreateCommandBuilder();
            builder.DataAdapter = adapter;
            var table = new DataTable();
            adapter.Fill(table);
            return (table, adapter);
        }

        private static string Read(DataRow row) => new StreamReader(((Syrilix.CloudConnector.Common.IStreamSource)row["FileContent"]).Open()).ReadToEnd();

        [Fact]
        public void ReadsAndWritesALocalFolderThroughTheFactory()
        {
            var (table, adapter) = Fill("Directory=" + _root, SystemType.FileSystem, "SELECT *");

            var rows = table.Rows.Cast<DataRow>().ToDictionary(x => ((string)x["FilePath"]).Replace('\\', '/'));
            Assert.Equal(new[] { "a.txt", "b.log", "sub", "sub/c.txt", "sub/deep", "sub/deep/d.txt" }, rows.Keys.OrderBy(x => x, StringComparer.Ordinal));
            Assert.True((bool)rows["sub"]["IsFolder"]);
            Assert.Equal(5L, Convert.ToInt64(rows["a.txt"]["Size"]));
            Assert.Equal("alpha", Read(rows["a.txt"]));

            var added = table.NewRow();
            added["FilePath"] = Path.Combine("new", "e.txt");
            added["IsFolder"] = false;
            added["FileContent"] = new ByteArrayStreamSource(Encoding.UTF8.GetBytes("epsilon"));
            table.Rows.Add(added);
            rows["b.log"].Delete();
            adapter.Update(table);

            Assert.Equal("epsilon", File.ReadAllText(Path.Combine(_root, "new", "e.txt")));
            Assert.False(File.Exists(Path.Combine(_root, "b.log")));
        }

        [Theory]
        [InlineData("", "a.txt|b.log|sub|sub/c.txt|sub/deep|sub/deep/d.txt")]
        [InlineData("FilenameFilter=*.txt", "a.txt|sub|sub/c.txt|sub/deep|sub/deep/d.txt")]
        [InlineData("IncludeFolders=false", "a.txt|b.log|sub/c.txt|sub/deep/d.txt")]
        [InlineData("FileGetMode=Flat", "a.txt|b.log|sub")]
        [InlineData("FileGetMode=Flat;IncludeFolders=false;FilenameFilter=*.log", "b.log")]
        public void RetrievalOptionsSelectTheElements(string options, string expected)
        {
            var parser = ConnectionStringParser.Parse("Directory=" + _root + ";" + options);
            using (var fileSystem = FileSystemFactory.Get(SystemType.FileSystem, _root, parser))
            {
                var paths = fileSystem.Select(x => x.RelativePath.Replace('\\', '/')).OrderBy(x => x, StringComparer.Ordinal);
                Assert.Equal(expected, string.Join("|", paths));
            }
        }

        [Theory]
        [InlineData("missing", "does not exist")]
        [InlineData("a.txt", "is a file")]
        public void AnUnusableRootFailsOnFirstUse(string root, string message)
        {
            var path = Path.Combine(_root, root);
            using (var fileSystem = FileSystemFactory.Get(SystemType.FileSystem, path, ConnectionStringParser.Parse("Directory=" + path)))
            {
                var exception = Assert.ThrowsAny<Exception>(() => fileSystem.Count);
                Assert.Contains(message, exception.Message);
            }
        }

        [Fact]
        public void AnUnspecifiedSystemTypeIsRejected()
        {
            var exception = Assert.ThrowsAny<Exception>(() => FileSystemFactory.Get(SystemType.Unspecified, _root, ConnectionStringParser.Parse("Directory=" + _root)));
            Assert.Contains("unspecified", exception.Message);
        }

        [Theory]
        [InlineData("a/b (L2CC-CONFLICT).txt", "a/b.txt")]
        [InlineData("a/b (L2CC-CONFLICT)", "a/b")]
        [InlineData("a/b (L2CC-CONFLICT) x.txt", "a/b (L2CC-CONFLICT) x.txt")]
        public void TheConflictSuffixIsStrippedOnlyAtTheEndOfTheName(string path, string original)
        {
            Assert.Equal(original, Fs.Constants.FileNameSuffixRegex.Replace(path, string.Empty));
        }

        /// <summary>
        /// The cloud stores run on their clients' stand-ins, which keep each account in a folder.
        /// </summary>
        [Theory]
        [InlineData(SystemType.Dropbox, "DROPBOX_STORE")]
        [InlineData(SystemType.Box, "BOX_STORE")]
        [InlineData(SystemType.GoogleDrive, "GOOGLEDRIVE_STORE")]
        public void CloudStoresAreReadAndWritten(SystemType systemType, string storeVariable)
        {
            var store = Path.Combine(_root, "store");
            var account = Path.Combine(store, "client1");
            Directory.CreateDirectory(Path.Combine(account, "docs"));
            File.WriteAllText(Path.Combine(account, "docs", "x.txt"), "ex");
            Environment.SetEnvironmentVariable(storeVariable, store);

            var (table, adapter) = Fill("ClientId=client1;ClientSecret=s;AccessToken=a;RefreshToken=r", systemType, "SELECT *");

            var row = table.Rows.Cast<DataRow>().Single(x => ((string)x["FilePath"]).Trim('/').Replace('\\', '/') == "docs/x.txt");
            Assert.Equal("ex", Read(row));

            var added = table.NewRow();
            added["FilePath"] = "docs/y.txt";
            added["IsFolder"] = false;
            added["FileContent"] = new ByteArrayStreamSource(Encoding.UTF8.GetBytes("why"));
            table.Rows.Add(added);
            adapter.Update(table);

            Assert.Equal("why", File.ReadAllText(Path.Combine(account, "docs", "y.txt")));
        }

        [Fact]
        public void AnEmptyFileIsWrittenToDropbox()
        {
            var store = Path.Combine(_root, "store");
            Directory.CreateDirectory(Path.Combine(store, "client1"));
            Environment.SetEnvironmentVariable("DROPBOX_STORE", store);

            var (table, adapter) = Fill("ClientId=client1;ClientSecret=s;AccessToken=a;RefreshToken=r", SystemType.Dropbox, "SELECT *");
            var added = table.NewRow();
            added["FilePath"] = "empty.txt";
            added["IsFolder"] = false;
            added["FileContent"] = new ByteArrayStreamSource(new byte[0]);
            table.Rows.Add(added);
            adapter.Update(table);

            Assert.Equal(0, new FileInfo(Path.Combine(store, "client1", "empty.txt")).Length);
        }

        [Fact]
        public void AnUpdateWithoutContentKeepsTheFile()
        {
            var (table, adapter) = Fill("Directory=" + _root, SystemType.FileSystem, "SELECT *");
            var row = table.Rows.Cast<DataRow>().Single(x => (string)x["FilePath"] == "a.txt");
            row["FileContent"] = DBNull.Value;
            adapter.Update(table);

            Assert.Equal("alpha", File.ReadAllText(Path.Combine(_root, "a.txt")));
        }
    }
}
