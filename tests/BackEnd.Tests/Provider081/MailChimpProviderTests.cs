using System;
using System.Collections.Generic;
using System.IO;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using MailChimpConnector;
using Xunit;

namespace BackEnd.Tests.Provider081
{
    /// <summary>
    /// The MailChimp provider's operations against a local server that answers as the MailChimp API would, with the
    /// provider's API address (MailChimpApiBase.ApiBaseUrl) pointed at it. The tests of this class run one at a time.
    /// </summary>
    public class MailChimpProviderTests : IDisposable
    {
        private const string Lists = "{\"lists\":[{\"id\":\"a1\",\"name\":\"News Letter\"}]}";
        private const string Members = "{\"members\":[{\"id\":\"m1\",\"tags\":[{\"id\":7,\"name\":\"vip\"},{\"id\":8,\"name\":\"new\"}]},{\"id\":\"m2\",\"tags\":[]}]}";

        private readonly string baseUrl = MailChimpApiBase.ApiBaseUrl;
        private readonly string mandrillUrl = MailChimpApiBase.MandrillBaseUrl;
        private readonly LocalHttpServer server;
        private volatile bool membersGone;
        private volatile string[] pagedMembers;
        private volatile string member;
        private readonly string location = Path.Combine(Path.GetTempPath(), "p081-" + Guid.NewGuid().ToString("N"));

        public MailChimpProviderTests()
        {
            server = new LocalHttpServer(request =>
            {
                string path = request.PathAndQuery.Split('?')[0];
                if (path == "/us9/3.0/lists")
                    return Json(200, Lists);
                if (path == "/us9/3.0/lists/a1/members" && pagedMembers != null)
                    return Json(200, Page(request.PathAndQuery));
                if (path == "/us9/3.0/lists/a1/members/mA1" && member != null)
                    return Json(200, member);
                if (path == "/us9/3.0/lists/a1/merge-fields")
                    return Json(200, "{\"merge_fields\":[]}");
                if (path == "/mandrill/messages/search")
                    return Json(200, "[]");
                if (path == "/us9/3.0/lists/a1/members" && !membersGone)
                    return Json(200, Members);
                return Json(404, "{\"title\":\"Resource Not Found\",\"status\":404,\"detail\":\"The requested resource could not be found.\"}");
            });
            MailChimpApiBase.ApiBaseUrl = server.BaseUrl + "{dc}/3.0";
            MailChimpApiBase.MandrillBaseUrl = server.BaseUrl + "mandrill";
        }

        public void Dispose()
        {
            MailChimpApiBase.ApiBaseUrl = baseUrl;
            MailChimpApiBase.MandrillBaseUrl = mandrillUrl;
            server.Dispose();
            if (Directory.Exists(location))
                Directory.Delete(location, true);
        }

        private static string Argument(string pathAndQuery, string name)
        {
            var match = System.Text.RegularExpressions.Regex.Match(pathAndQuery, "[?&]" + name + "=([^&]*)");
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>The members of pagedMembers from the request's offset, at most its count of them.</summary>
        private string Page(string pathAndQuery)
        {
            int offset = int.Parse(Argument(pathAndQuery, "offset") ?? "0"), count = int.Parse(Argument(pathAndQuery, "count") ?? "1000");
            var members = new List<string>(pagedMembers);
            return "{\"members\":[" + string.Join(",", members.GetRange(Math.Min(offset, members.Count), Math.Max(0, Math.Min(count, members.Count - offset)))) + "]}";
        }

        private static LocalHttpServer.Reply Json(int status, string body)
        {
            return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
        }

        private static MailChimpConnection Connect(string extra = "")
        {
            return new MailChimpConnection("APIKey=secret-us9;" + extra);
        }

        /// <summary>The layer of the connection's data access that runs the provider's operations.</summary>
        private static MailChimpDataAccess Bottom(MailChimpConnection connection)
        {
            IDataAccess access = connection.DataAccess();
            while (access.GetNext() != null)
                access = access.GetNext();
            return (MailChimpDataAccess)access;
        }

        private static List<string> Read(IResultSet rows)
        {
            var read = new List<string>();
            while (rows.Next())
            {
                var values = new List<string>();
                for (int i = 0; i < rows.GetColumnCount(); i++)
                    values.Add(rows.GetMetadata()[i].GetColumnName() + "=" + rows.GetValue(i));
                read.Add(string.Join(",", values));
            }
            return read;
        }

        [Fact]
        public void QueryReadsTheTagsOfTheListsMembers()
        {
            var rows = new QueryFactory().CF(Connect(), 1, "SELECT * FROM [ListMemberTags_NewsLetter]").Ri(new QueryParameterCollection());

            Assert.Equal(new[] { "Id=7,Name=vip,ListMemberId=m1", "Id=8,Name=new,ListMemberId=m1" }, Read(rows));
            var request = server.Requests.FindLast(r => r.PathAndQuery.StartsWith("/us9/3.0/lists/a1/members"));
            Assert.Equal("/us9/3.0/lists/a1/members?count=1000&offset=0&fields=members.tags.id,members.tags.name,members.id", request.PathAndQuery);
            Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("apikey:secret-us9")), request.Headers["Authorization"]);
        }

        [Fact]
        public void ConditionsOrderAndOffsetAreAppliedToTheRowsOfEveryPage()
        {
            Directory.CreateDirectory(location);
            File.WriteAllText(Path.Combine(location, "ListMembers.rsd"),
                "<api:script xmlns:api=\"urn:t:api\" xmlns:other=\"urn:t:other\"><api:info title=\"ListMembers\">" +
                "<attr name=\"Id\" datatype=\"string\" iskey=\"true\" isreadonly=\"true\" other:jsonpath=\"id\" />" +
                "<attr name=\"Email\" datatype=\"string\" other:jsonpath=\"email_address\" />" +
                "<attr name=\"Status\" datatype=\"string\" other:jsonpath=\"status\" />" +
                "<attr name=\"Rating\" datatype=\"int32\" other:jsonpath=\"member_rating\" />" +
                "<attr name=\"Changed\" datatype=\"datetime\" other:jsonpath=\"last_changed\" /></api:info></api:script>");
            pagedMembers = new[]
            {
                "{\"id\":\"mA1\",\"email_address\":\"a@x.org\",\"status\":\"subscribed\",\"member_rating\":5,\"last_changed\":\"2024-04-10T01:00:00+02:00\",\"tags\":[{\"id\":1,\"name\":\"vip\"},{\"id\":2,\"name\":\"new\"}]}",
                "{\"id\":\"mB2\",\"email_address\":\"b@x.org\",\"status\":\"unsubscribed\",\"member_rating\":10,\"last_changed\":\"2024-04-09T23:00:00-02:00\",\"tags\":[]}",
                "{\"id\":\"mC3\",\"email_address\":\"c@x.org\",\"status\":\"subscribed\",\"member_rating\":2,\"last_changed\":\"2024-04-11T08:00:00+00:00\",\"tags\":[{\"id\":3,\"name\":\"old\"}]}",
                "{\"id\":\"mD4\",\"email_address\":\"d@x.org\",\"status\":\"subscribed\",\"member_rating\":9,\"last_changed\":\"2024-04-12T00:00:00Z\",\"tags\":[{\"id\":1,\"name\":\"vip\"},{\"id\":4,\"name\":\"x\"}]}",
                "{\"id\":\"mE5\",\"email_address\":\"e@x.org\",\"status\":\"cleaned\",\"member_rating\":1,\"last_changed\":\"2024-04-08T00:00:00Z\",\"tags\":[]}",
            };
            var connection = Connect("pagesize=2;Location=" + location);
            Func<string, List<string>> select = sql => Read(new QueryFactory().CF(connection, 1, sql).Ri(new QueryParameterCollection()));

            Assert.Equal(new[] { "Email=d@x.org,Id=mD4", "Email=c@x.org,Id=mC3", "Email=a@x.org,Id=mA1" },
                select("SELECT Email, Id FROM [ListMembers_NewsLetter] WHERE Status = 'subscribed' ORDER BY Email DESC"));
            Assert.Equal(new[] { "Id=mC3", "Id=mD4" }, select("SELECT Id FROM [ListMembers_NewsLetter] WHERE Status = 'subscribed' LIMIT 2 OFFSET 1"));
            Assert.Equal(new[] { "Name=vip", "Name=new" }, select("SELECT Name FROM [ListMemberTags_NewsLetter] WHERE ListMemberId = 'mA1'"));
            Assert.Equal(new[] { "Id=1,Name=vip,ListMemberId=mD4", "Id=1,Name=vip,ListMemberId=mA1" },
                select("SELECT * FROM [ListMemberTags_NewsLetter] WHERE Name = 'vip' ORDER BY ListMemberId DESC"));
            var offsets = server.Requests.FindAll(r => r.PathAndQuery.StartsWith("/us9/3.0/lists/a1/members?"))
                .ConvertAll(r => Argument(r.PathAndQuery, "offset"));
            Assert.Equal(new[] { "0", "2", "4", "0", "2", "4", "0", "2", "4", "0", "2", "4" }, offsets);

            // Values keep their column's type: numbers sort as numbers, times with other UTC offsets (mA1 is
            // 2024-04-09 23:00 UTC, mB2 2024-04-10 01:00 UTC) compare as dates.
            var typed = new QueryFactory().CF(connection, 1, "SELECT Id, Rating, Changed FROM [ListMembers_NewsLetter] WHERE Changed >= '2024-04-10' ORDER BY Rating DESC")
                .Ri(new QueryParameterCollection());
            Assert.Equal(new[] { "Id=mB2,Rating=10", "Id=mD4,Rating=9", "Id=mC3,Rating=2" }, Read(typed).ConvertAll(row => row.Substring(0, row.IndexOf(",Changed="))));
            Assert.True(typed.Absolute(0));
            Assert.Equal(10, typed.GetValue(1));
            Assert.Equal(new DateTime(2024, 4, 10, 1, 0, 0), typed.GetValue(2));

            // A tag's Id is applied to the tags of every member, not asked for as a member's id.
            server.Requests.Clear();
            Assert.Equal(new[] { "Id=1,ListMemberId=mA1", "Id=1,ListMemberId=mD4" }, select("SELECT Id, ListMemberId FROM [ListMemberTags_NewsLetter] WHERE Id = '1'"));
            Assert.DoesNotContain(server.Requests, r => r.PathAndQuery.StartsWith("/us9/3.0/lists/a1/members/"));
        }

        [Fact]
        public void UpdateSendsTheCurrentValuesAsTheServiceGaveThem()
        {
            Directory.CreateDirectory(location);
            File.WriteAllText(Path.Combine(location, "ListMembers.rsd"),
                "<api:script xmlns:api=\"urn:t:api\" xmlns:other=\"urn:t:other\"><api:info title=\"ListMembers\">" +
                "<attr name=\"Id\" datatype=\"string\" iskey=\"true\" isreadonly=\"true\" other:jsonpath=\"id\" />" +
                "<attr name=\"Email\" datatype=\"string\" other:jsonpath=\"email_address\" />" +
                "<attr name=\"Status\" datatype=\"string\" other:jsonpath=\"status\" />" +
                "<attr name=\"Rating\" datatype=\"int32\" other:jsonpath=\"member_rating\" />" +
                "<attr name=\"Score\" datatype=\"double\" other:jsonpath=\"score\" />" +
                "<attr name=\"Changed\" datatype=\"datetime\" other:jsonpath=\"last_changed\" />" +
                "<attr name=\"Opted\" datatype=\"date\" other:jsonpath=\"opted\" /></api:info></api:script>");
            member = "{\"id\":\"mA1\",\"email_address\":\"a@x.org\",\"status\":\"subscribed\",\"member_rating\":5,\"score\":2.5,\"last_changed\":\"2024-04-10T01:00:00+02:00\",\"opted\":\"0001-01-01\"}";
            var connection = Connect("Location=" + location);

            var result = new QueryFactory().CF(connection, 1, "UPDATE [ListMembers_NewsLetter] SET Email = 'n@x.org', Status = NULL WHERE Id = 'mA1'").Ri(new QueryParameterCollection());

            // The current row is read as the service's text: the date keeps its own offset's day, the empty date
            // (0001-01-01) is left out, the number is sent as a number; a column set to NULL is sent empty.
            var patch = server.Requests.Find(r => r.Method == "PATCH");
            Assert.Equal("/us9/3.0/lists/a1/members/mA1", patch.PathAndQuery);
            Assert.Equal("{\"email_address\":\"n@x.org\",\"status\":\"\",\"member_rating\":5,\"score\":2.5,\"last_changed\":\"2024-04-10\"}", patch.Body);
            Assert.Equal(1, result.GetRowsAffected());
        }

        [Fact]
        public void InsertSkipsAColumnWithoutJsonPath()
        {
            Directory.CreateDirectory(location);
            File.WriteAllText(Path.Combine(location, "ListMembers.rsd"),
                "<api:script xmlns:api=\"urn:t:api\" xmlns:other=\"urn:t:other\"><api:info title=\"ListMembers\">" +
                "<attr name=\"Email\" datatype=\"string\" other:jsonpath=\"email_address\" />" +
                "<attr name=\"Note\" datatype=\"string\" />" +
                "<attr name=\"Status\" datatype=\"string\" other:jsonpath=\"status\" /></api:info></api:script>");

            new QueryFactory().CF(Connect("Location=" + location), 1, "INSERT INTO [ListMembers_NewsLetter] (Email, Note, Status) VALUES ('n@x.org', 'x', 'subscribed')").Ri(new QueryParameterCollection());

            Assert.Equal("{\"email_address\":\"n@x.org\",\"status\":\"subscribed\"}", server.Requests.Find(r => r.Method == "POST").Body);
        }

        [Fact]
        public void TransactionalMessagesWithOnlyDateToSearchTheTwoMonthsBeforeIt()
        {
            Directory.CreateDirectory(location);
            File.WriteAllText(Path.Combine(location, "transactionalmessagesinternal.rsd"),
                "<api:script xmlns:api=\"urn:t:api\" xmlns:other=\"urn:t:other\"><api:info title=\"TransactionalMessages\">" +
                "<attr name=\"Id\" datatype=\"string\" iskey=\"true\" other:jsonpath=\"_id\" />" +
                "<input name=\"DateFrom\" datatype=\"date\" /><input name=\"DateTo\" datatype=\"date\" /></api:info></api:script>");

            new QueryFactory().CF(Connect("TransactionalAPIKey=k1;Location=" + location), 1, "SELECT * FROM [TransactionalMessages] WHERE DateTo = '2024-05-10'").Ri(new QueryParameterCollection());

            var search = server.Requests.Find(r => r.PathAndQuery == "/mandrill/messages/search");
            Assert.Contains("\"date_from\":\"2024-03-10\",\"date_to\":\"2024-05-10\"", search.Body);
        }

        [Fact]
        public void SchemaListsATableAndViewPerListAndTheTagColumns()
        {
            var access = Connect().DataAccess();

            var tables = Array.ConvertAll(access.GetTables(null, null, null, null), t => t.GetTableName() + ":" + t.GetTableType());
            var columns = Array.ConvertAll(access.GetColumns(null, null, "ListMemberTags_NewsLetter", null), c => c.GetColumnName() + ":" + c.GetIsKey());

            Assert.Equal(new[] { "ListMembers:TABLE", "ListMembers_NewsLetter:TABLE", "ListMergeFields_NewsLetter:TABLE", "ListMemberTags_NewsLetter:VIEW" }, tables);
            Assert.Equal(new[] { "Id:True", "Name:False", "ListMemberId:False" }, columns);
        }

        [Fact]
        public void AnswerNotFoundGivesNoRows()
        {
            membersGone = true;

            var rows = new QueryFactory().CF(Connect(), 1, "SELECT * FROM [ListMemberTags_NewsLetter]").Ri(new QueryParameterCollection());

            Assert.False(rows.Next());
        }

        [Fact]
        public void UnknownTableIsRefused()
        {
            var query = new QueryFactory().CF(Connect(), 1, "SELECT * FROM [ListMemberTags_Nowhere]");

            var error = Assert.ThrowsAny<Exception>(() => query.Ri(new QueryParameterCollection()));

            Assert.Equal("Table [ListMemberTags_Nowhere] not found.", error.Message);
        }

        [Fact]
        public void ConnectionWithoutKeyOrTokenIsRefused()
        {
            var connection = new MailChimpConnection("DataCenter=us9");

            var error = Assert.ThrowsAny<Exception>(() => connection.DataAccess().TestConnection());

            Assert.Equal("An OAuth Access Token or API Key are required for all requests to MailChimp.", error.Message);
        }

        [Fact]
        public void InsertOfReadOnlyColumnsIsRefused()
        {
            var query = new QueryFactory().CF(Connect(), 1, "INSERT INTO [ListMemberTags_NewsLetter] (Name) VALUES ('vip')");

            var error = Assert.ThrowsAny<Exception>(() => query.Ri(new QueryParameterCollection()));

            Assert.Equal("The following columns are read-only in ListMemberTags_NewsLetter table: Name.", error.Message);
        }

        [Fact]
        public void ReadonlyConnectionRefusesAnActionThatChangesData()
        {
            var input = new RequestParameters();
            input.og("constraintType", "insert");
            input.og("operationName", "SendTest");

            var error = Assert.ThrowsAny<Exception>(() => Bottom(Connect("Readonly=true")).Run("EXECUTESTOREDPROCEDURE", input, null));

            Assert.Equal("The connection is read-only: [SendTest] changes data.", error.Message);
        }

        [Fact]
        public void AuthorizationUrlCallsBackToTheLoopbackAddress()
        {
            var input = new RequestParameters();
            input.og("Operation", "mailchimpGetUserAuthorizationURL");
            input.og("callbackurl", "http://LocalHost:33333/Done?Step=B");
            input.og("state", "s1");
            var access = Bottom(Connect("OAuthClientId=client 1"));

            var rows = access.Run("OAUTH", input, null);

            Assert.Equal("https://login.mailchimp.com/oauth2/authorize?response_type=code&client_id=client%201&redirect_uri=http%3A%2F%2F127.0.0.1%3A33333%2FDone%3FStep%3DB&state=s1",
                rows[0].gg("url"));
        }
    }
}
