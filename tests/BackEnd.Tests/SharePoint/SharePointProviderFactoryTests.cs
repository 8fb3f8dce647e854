using System;
using System.Data;
using System.Linq;
using Microsoft.SharePoint.Client;
using Xunit;
using Sp = Syrilix.SharePoint;

namespace BackEnd.Tests.SharePoint
{
    /// <summary>The SharePoint provider as the back end uses it: a DbProviderFactory whose connection string names the stand-in site.</summary>
    public class SharePointProviderFactoryTests : IDisposable
    {
        private readonly string _url = "http://localhost/sites/f" + Guid.NewGuid().ToString("N");
        private readonly LocalSite _site;

        public SharePointProviderFactoryTests()
        {
            _site = LocalSite.For(_url);
        }

        public void Dispose()
        {
            LocalSite.Remove(_url);
        }

        [Fact]
        public void ListIsFilledAndWrittenThroughTheProviderFactory()
        {
            var tasks = _site.AddList("Tasks");
            tasks.Add(null, null, false, new System.Collections.Generic.Dictionary<string, object> { { "Title", "A" } });
            tasks.Add(null, null, false, new System.Collections.Generic.Dictionary<string, object> { { "Title", "B" } });
            var factory = Sp.Provider.Instance;
            var connection = factory.CreateConnection();
            connection.ConnectionString = "Url=" + _url + ";List=Tasks;Authentication=Anonymous";
            var command = factory.CreateCommand();
            command.Connection = connection;
            var adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            var builder = factory.CreateCommandBuilder();
            builder.DataAdapter = adapter;
            var table = new DataTable();

            adapter.Fill(table);
            Assert.Equal(new[] { "A", "B" }, table.Rows.Cast<DataRow>().Select(x => (string)x["Title"]).OrderBy(x => x));

            var row = table.NewRow();
            row["Title"] = "C";
            table.Rows.Add(row);
            table.Rows[0].Delete();
            adapter.Update(table);

            Assert.Equal(new[] { "B", "C" }, tasks.Items.Select(x => (string)x.Values["Title"]).OrderBy(x => x));
        }

        [Fact]
        public void LibraryFilesAreFilledWithTheirContent()
        {
            var docs = _site.AddList("Docs", documentLibrary: true);
            docs.WriteFile(docs.RootFolderUrl + "/a.txt", new byte[] { 1, 2 }, false);
            var factory = Sp.Provider.Instance;
            var connection = factory.CreateConnection();
            connection.ConnectionString = "Url=" + _url + ";List=Docs;Authentication=Anonymous";
            connection.Open();
            var command = factory.CreateCommand();
            command.Connection = connection;
            var adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            var table = new DataTable();

            adapter.Fill(table);

            var file = (Syrilix.CloudConnector.Common.IStreamSource)table.Rows.Cast<DataRow>().Single()["FileContent"];
            var content = new System.IO.MemoryStream();
            using (var stream = file.Open()) stream.CopyTo(content);
            Assert.Equal(new byte[] { 1, 2 }, content.ToArray());
        }

        [Fact]
        public void AFolderDroppedByTheFilterComesBackWhenItHoldsKeptFiles()
        {
            var docs = _site.AddList("Docs", documentLibrary: true);
            docs.Add(docs.RootFolderUrl, "Sub", true);
            docs.WriteFile(docs.RootFolderUrl + "/Sub/a.txt", new byte[] { 1 }, false);
            docs.Add(docs.RootFolderUrl, "Empty", true);
            var factory = Sp.Provider.Instance;
            var connection = factory.CreateConnection();
            connection.ConnectionString = "Url=" + _url + ";List=Docs;Authentication=Anonymous";
            connection.Open();
            var command = factory.CreateCommand();
            command.Connection = connection;
            command.CommandText = "SELECT * WHERE IsFolder = 0";
            var adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            var table = new DataTable();

            adapter.Fill(table);

            Assert.Equal(new[] { "Sub", "Sub/a.txt" }, table.Rows.Cast<DataRow>().Select(x => (string)x["FilePath"]).OrderBy(x => x));
        }
    }
}
