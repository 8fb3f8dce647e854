using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using Syrilix.Data;
using Syrilix.SharePoint;
using Syrilix.SharePoint.FastFileUpload;
using Syrilix.SharePoint.FastFileUpload.Uploader;
using Syrilix.Web;
using Xunit;
using Sp = Syrilix.SharePoint;

namespace BackEnd.Tests.SharePoint
{
    /// <summary>
    /// The SharePoint provider against the stand-in site (an in-memory LocalSite per address): values written
    /// through the provider land on the site in the client library's form and read back as the provider's text.
    /// </summary>
    public class SharePointProviderTests : IDisposable
    {
        private readonly string _url = "http://localhost/sites/t" + Guid.NewGuid().ToString("N");
        private readonly LocalSite _site;

        public SharePointProviderTests()
        {
            _site = LocalSite.For(_url);
        }

        public void Dispose()
        {
            LocalSite.Remove(_url);
        }

        private class NoAuthentication : IHttpWebRequestAuthentication, IAuthentication
        {
            public void Authenticate(HttpWebRequest request, bool forceNewAuth) { }
            public AuthenticationData AuthenticationData => null;
            public void Authenticate(AuthenticationData authenticationData, bool forceNewAuth) { }
            public object GetScopeIdentifier(AuthenticationData authenticationData) => string.Empty;
        }

        private SharePointList ReadList(string listName)
        {
            var access = new SharePointAccess();
            access.Connect(_url, new NoAuthentication(), 10000);
            return access.ReadList(listName, string.Empty, 100, "RecursiveAll", string.Empty, false, new string[0], false, SupportedRecordTypes.All);
        }

        [Fact]
        public void ListItemWrittenThroughTheProviderIsStoredInClientFormAndReadBackAsText()
        {
            var projects = _site.AddList("Projects");
            projects.Add(null, null, false, new System.Collections.Generic.Dictionary<string, object> { { "Title", "Alpha" } });
            var beta = projects.Add(null, null, false, new System.Collections.Generic.Dictionary<string, object> { { "Title", "Beta" } });
            var tasks = _site.AddList("Tasks");
            tasks.AddField("Link", FieldType.URL);
            tasks.AddField("Owner", FieldType.User);
            var project = tasks.AddField("Project", FieldType.Lookup);
            project.LookupList = projects.Id.ToString();
            var due = tasks.AddField("Due", FieldType.DateTime);
            var note = tasks.AddField("Tags_0", FieldType.Note, hidden: true);
            var tags = tasks.AddField("Tags", FieldType.Invalid);
            tags.TypeAsString = "TaxonomyFieldType";
            tags.TermSetId = Guid.NewGuid();
            tags.SspId = _site.Id;
            tags.TextField = note.Id;
            var colors = _site.AddTerm(tags.TermSetId, "Colors");
            var red = _site.AddTerm(tags.TermSetId, "Red", colors);
            var owner = _site.AddUser("jdoe", "John Doe");
            var dueDate = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

            var list = ReadList("Tasks");
            var item = list.AddItem(string.Empty);
            item.SetValue("Title", "Write docs");
            item.SetValue("Link", "www.example.org;#Example");
            item.SetValue("Owner", "jdoe");
            item.SetValue("Project", beta.Id + ";#Beta");
            item.SetValue("Due", dueDate);
            item.SetValue("Tags", "Colors;Red");
            list.CommitChanges();

            var stored = tasks.Items.Single();
            Assert.Equal("Write docs", stored.Values["Title"]);
            var link = Assert.IsType<FieldUrlValue>(stored.Values["Link"]);
            Assert.Equal(("http://www.example.org", "Example"), (link.Url, link.Description));
            Assert.Equal(owner.Id, Assert.IsType<FieldUserValue>(stored.Values["Owner"]).LookupId);
            Assert.Equal(beta.Id, Assert.IsAssignableFrom<FieldLookupValue>(stored.Values["Project"]).LookupId);
            Assert.Equal(red.Id.ToString(), Assert.IsType<TaxonomyFieldValue>(stored.Values["Tags"]).TermGuid);

            var readBack = ReadList("Tasks").Items.Single();
            Assert.Equal("http://www.example.org;#Example", readBack.GetValue("Link"));
            Assert.Equal("jdoe", readBack.GetValue("Owner"));
            Assert.Equal(beta.Id + ";#Beta", readBack.GetValue("Project"));
            Assert.Equal(dueDate.ToLocalTime(), readBack.GetValue("Due"));
            Assert.Equal("Colors;Red", readBack.GetValue("Tags"));
            Assert.Equal(false, readBack.GetValue("IsFolder"));
        }

        [Theory]
        [InlineData("www.example.org;#Example", "http://www.example.org", "Example")]
        [InlineData("https://example.org", "https://example.org", null)]
        [InlineData("mailto:someone@example.org;#Mail", "mailto:someone@example.org", "Mail")]
        [InlineData(";#only", "http://only", null)]
        [InlineData(";#", "", null)]
        public void UrlTextBecomesALinkWithAProtocol(string text, string url, string description)
        {
            var value = (FieldUrlValue)new UrlConverter().ConvertToSharePoint(null, text);

            Assert.Equal((url, description), (value.Url, value.Description));
        }

        [Theory]
        [InlineData("jdoe", 7)]
        [InlineData("nobody", null)]
        [InlineData("", null)]
        public void UserNamesAreResolvedToTheirIds(string userName, int? expectedId)
        {
            var converter = new UserConverter(name => name == "jdoe" ? 7 : -1, id => id == 7 ? "jdoe" : null);

            var value = converter.ConvertToSharePoint(null, userName);

            Assert.Equal(expectedId, (value as FieldUserValue)?.LookupId);
            if (expectedId != null)
                Assert.Equal(userName, converter.ConvertFromSharePoint(null, value));
        }

        [Fact]
        public void DatesReadAsTextAreTakenAsUtc()
        {
            _site.AddList("Tasks").AddField("Due", FieldType.DateTime);
            var due = (SharePointFieldDefinition)ReadList("Tasks").Fields.Single(x => x.Name == "Due");
            var converter = new Sp.DateTimeConverter();
            var utc = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);

            Assert.Equal(utc.ToLocalTime(), converter.ConvertFromSharePoint(due, "2024-01-02 03:04:05"));
            Assert.Equal(utc.ToLocalTime(), converter.ConvertFromSharePoint(due, utc));
            Assert.Null(converter.ConvertFromSharePoint(due, string.Empty));
        }

        [Fact]
        public void PercentCompleteIsReadAsTheStoredPercent()
        {
            var tasks = _site.AddList("Tasks");
            tasks.AddField("PercentComplete", FieldType.Number);
            var task = tasks.Add(null, null, false, new System.Collections.Generic.Dictionary<string, object> { { "PercentComplete", 0.29 } });
            var context = new ClientContext(_url);
            var item = context.Web.Lists.GetByTitle("Tasks").GetItemById(task.Id);
            context.Load(item);
            context.ExecuteQuery();

            Assert.Equal(29, new PercentCompleteField().GetValue(new SharePointListItemChangeTracker(item)));
        }

        [Fact]
        public void AHiddenTaxonomyValueKeepsItsTermIdWhenTheLabelOccursInIt()
        {
            var utility = new TermSetUtility("<TermStore />", "Tags");

            var hidden = utility.GetValueFormattedForHiddenField(new object[] { "1|a1b2c3d4-0000-0000-0000-000000000001" });

            Assert.Equal("1|a1b2c3d4-0000-0000-0000-000000000001", hidden);
        }

        [Fact]
        public void AnUnknownListIsReportedByName()
        {
            _site.AddList("Tasks");

            var error = Assert.Throws<InvalidOperationException>(() => ReadList("NoSuchList"));

            Assert.Contains("NoSuchList", error.Message);
        }

        [Fact]
        public void AFileUploadedInChunksArrivesWhole()
        {
            var library = _site.AddList("Docs", documentLibrary: true);
            var content = Enumerable.Range(0, 10).Select(x => (byte)x).ToArray();
            var provider = new SharePointConnectionProvider(new SharePointConnectionConfiguration(_url, new NoAuthentication(), library.Id, 10, 10000, 1, 0));
            var file = UploadState.Create(new FileSystemElement("big.bin", () => new MemoryStream(content), content.Length));

            using (var uploader = new ChunkUploader(provider, 4, CancellationToken.None))
            {
                uploader.Upload(new[] { file });
            }

            Assert.True(file.Success, file.Error?.ToString());
            var stored = library.Items.Single();
            Assert.Equal(file.Id, stored.Id);
            Assert.Equal(library.RootFolderUrl + "/big.bin", stored.FileRef);
            Assert.Equal(content, stored.Content);
        }
    }
}
