using System;
using System.Collections.Generic;
using System.Net;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using quabera;
using Xunit;

namespace BackEnd.Tests.Provider074
{
    /// <summary>
    /// The Google Contacts provider (074) through its connection's data-access chain (ContactsConnection.Nd) against a local HTTP
    /// server that answers as the People API would, from the data below: the service's address (fixed in ContactTableHelper.P) is
    /// sent there through a WebRequest prefix. The tests share that prefix, so they stay in one class.
    /// </summary>
    public class GoogleContactsProviderTests : IDisposable
    {
        private const string Groups = "{\"contactGroups\":[{\"resourceName\":\"contactGroups/g1\",\"formattedName\":\"Friends\",\"groupType\":\"USER_CONTACT_GROUP\"},"
            + "{\"resourceName\":\"contactGroups/family\",\"formattedName\":\"Family\",\"groupType\":\"SYSTEM_CONTACT_GROUP\"}]}";
        // The group fields a SELECT on ContactGroups asks for: the selectable columns' fields.
        private const string Fields = "groupFields=name,groupType,memberCount,metadata,clientData";
        private static string serverUrl;
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>
        {
            ["GET /v1/contactGroups?pageSize=1000"] = Groups,
            ["GET /v1/people/me/connections?pageSize=1000&personFields=UserDefined"] = "{\"connections\":[{\"userDefined\":[{\"metadata\":{\"source\":{\"id\":\"s1\"}},\"key\":\"Shoe\",\"value\":\"42\"}]}]}",
        };
        private readonly LocalHttpServer server;

        static GoogleContactsProviderTests()
        {
            WebRequest.RegisterPrefix("https://people.googleapis.com/v1/", new ToLocalServer());
        }

        public GoogleContactsProviderTests()
        {
            server = new LocalHttpServer(r => answers.TryGetValue(r.Method + " " + r.PathAndQuery, out string body)
                ? new LocalHttpServer.Reply { Body = body, ContentType = "application/json; charset=UTF-8" }
                : new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"error\":{\"code\":404,\"message\":\"Requested entity was not found.\"}}" });
            serverUrl = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static List<string> Run(IDataAccess chain, string sql)
        {
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < result.GetColumnCount(); i++)
                {
                    values.Add(Convert.ToString(result.GetValue(i)));
                }
                rows.Add(string.Join("|", values));
            }
            return rows;
        }

        private List<string> Requests()
        {
            return server.Requests.ConvertAll(r => r.Method + " " + r.PathAndQuery + " " + r.Headers["Authorization"] + (r.Body.Length > 0 ? " " + r.Body : ""));
        }

        private string LastRequest()
        {
            List<string> requests = Requests();
            return requests[requests.Count - 1];
        }

        [Fact]
        public void TablesColumnsAndTheContactGroupsAreReadFromTheService()
        {
            answers["GET /v1/contactGroups?" + Fields] = "{\"contactGroups\":["
                + "{\"resourceName\":\"contactGroups/g1\",\"etag\":\"e1\",\"name\":\"Friends\",\"formattedName\":\"Friends\",\"groupType\":\"USER_CONTACT_GROUP\",\"memberCount\":2,\"metadata\":{\"updateTime\":\"2024-01-02T03:04:05Z\"}},"
                + "{\"resourceName\":\"contactGroups/starred\",\"name\":\"starred\",\"formattedName\":\"Starred\",\"groupType\":\"SYSTEM_CONTACT_GROUP\",\"memberResourceNames\":[\"people/c1\"]}]}";
            IDataAccess chain = new ContactsConnection("OAuthAccessToken=t0k").Nd();

            TableInfo[] tables = chain.GetTables(null, null, null, null);
            Assert.Contains(tables, t => t.GetTableName() == "ContactGroups" && t.GetTableType() == "TABLE");
            Assert.Contains(tables, t => t.GetTableName() == "PeopleConnections" && t.GetTableType() == "VIEW");
            Assert.Contains(tables, t => t.GetTableName() == "Friends" && t.GetExtraInfo("groupId") == "g1");
            Assert.Contains(chain.GetColumns(null, null, "ContactGroups", null), c => c.GetColumnName() == "Id" && c.GetIsKey());
            // A group's table has the contact columns and one for each user-defined key found on the contacts.
            ColumnInfo[] friends = chain.GetColumns(null, null, "Friends", null);
            Assert.Contains(friends, c => c.GetColumnName() == "GivenName");
            Assert.Contains(friends, c => c.GetColumnName() == "Shoe" && c.GetExtraInfo("other:internalname") == "userDefined");

            List<string> rows = Run(chain, "SELECT Id, Name, GroupType, MemberCount, MetadataUpdatedTime, MemberResourceNames FROM ContactGroups");

            Assert.Equal(new[] { "g1|Friends|USER_CONTACT_GROUP|2|" + Convert.ToString(new DateTime(2024, 1, 2, 3, 4, 5)) + "|", "starred|starred|SYSTEM_CONTACT_GROUP|||[\"people/c1\"]" }, rows);
            Assert.Equal("GET /v1/contactGroups?" + Fields + " Bearer t0k", LastRequest());
        }

        [Fact]
        public void AnIdListIsOneBatchGetOfTheGroupsResourceNames()
        {
            answers["GET /v1/contactGroups:batchGet?resourceNames=contactGroups/a&resourceNames=contactGroups/b&" + Fields] =
                "{\"responses\":[{\"contactGroup\":{\"resourceName\":\"contactGroups/a\",\"name\":\"A\"}},{\"contactGroup\":{\"resourceName\":\"contactGroups/b\",\"name\":\"B\"}}]}";

            Assert.Equal(new[] { "a|A", "b|B" }, Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "SELECT Id, Name FROM ContactGroups WHERE Id IN ('a', 'b')"));
        }

        [Fact]
        public void PagesAreFollowedByTheirTokenUntilTheLimit()
        {
            answers["GET /v1/contactGroups?" + Fields] = "{\"nextPageToken\":\"p2\",\"contactGroups\":[{\"resourceName\":\"contactGroups/a\"},{\"resourceName\":\"contactGroups/b\"}]}";
            answers["GET /v1/contactGroups?" + Fields + "&pageToken=p2"] = "{\"nextPageToken\":\"p3\",\"contactGroups\":[{\"resourceName\":\"contactGroups/c\"},{\"resourceName\":\"contactGroups/d\"}]}";

            Assert.Equal(new[] { "a", "b", "c" }, Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "SELECT Id FROM ContactGroups LIMIT 3"));
            Assert.Equal(2, Requests().FindAll(r => r.StartsWith("GET /v1/contactGroups?" + Fields)).Count);
        }

        [Fact]
        public void AMissingGroupIsReportedAsNotFound()
        {
            xBS error = Assert.Throws<xBS>(() => Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "SELECT * FROM ContactGroups WHERE Id = 'gone'"));

            Assert.Equal("Requested entity was not found.", error.Message);
            Assert.StartsWith("GET /v1/contactGroups/gone?groupFields=", LastRequest());
        }

        // The person fields a SELECT on a group's table asks for: the selectable columns' fields.
        private const string PersonFields = "personFields=names,nicknames,birthdays,genders,photos,emailAddresses,phoneNumbers,addresses,ageRanges,biographies,"
            + "calendarUrls,clientData,coverPhotos,events,externalIds,fileAses,imClients,interests,locales,locations,memberships,miscKeywords,occupations,organizations,"
            + "relations,sipAddresses,skills,urls,userDefined";

        private static string People(IEnumerable<string[]> people)
        {
            List<string> responses = new List<string>();
            foreach (string[] p in people)
            {
                responses.Add("{\"person\":{\"resourceName\":\"people/" + p[0] + "\",\"names\":[{\"givenName\":\"" + p[1] + "\",\"familyName\":\"" + p[2] + "\"}]}}");
            }
            return "{\"responses\":[" + string.Join(",", responses) + "]}";
        }

        [Fact]
        public void AGroupsTableReadsItsMembersIdsAndThenTheirContactsInBatchGetsOf50AndAppliesTheStatementToTheRows()
        {
            answers["GET /v1/contactGroups?pageSize=1000"] = Groups.Replace("]}", ",{\"resourceName\":\"contactGroups/big\",\"formattedName\":\"Big\",\"groupType\":\"USER_CONTACT_GROUP\"}]}");
            answers["GET /v1/contactGroups/g1?maxMembers=25000&groupFields=memberCount"] = "{\"resourceName\":\"contactGroups/g1\",\"memberCount\":3,\"memberResourceNames\":[\"people/c1\",\"people/c2\",\"people/c3\"]}";
            answers["GET /v1/contactGroups/family?maxMembers=25000&groupFields=memberCount"] = "{\"resourceName\":\"contactGroups/family\",\"memberCount\":0}";
            answers["GET /v1/people:batchGet?resourceNames=people/c1&resourceNames=people/c2&resourceNames=people/c3&" + PersonFields] =
                People(new[] { new[] { "c1", "Ann", "Lee" }, new[] { "c2", "Bob", "Ray" }, new[] { "c3", "Cy", "Lee" } });
            IDataAccess chain = new ContactsConnection("OAuthAccessToken=t").Nd();

            Assert.Equal(new[] { "c1|Ann|Lee", "c2|Bob|Ray", "c3|Cy|Lee" }, Run(chain, "SELECT Id, GivenName, FamilyName FROM Friends"));
            Assert.Contains("GET /v1/contactGroups/g1?maxMembers=25000&groupFields=memberCount Bearer t", Requests());
            Assert.Equal(3, Run(chain, "SELECT * FROM Friends").Count);
            Assert.Equal(2, Requests().FindAll(r => r.StartsWith("GET /v1/people:batchGet?resourceNames=people/c1&resourceNames=people/c2&resourceNames=people/c3&personFields=")).Count);
            // What the service does not take is applied to the rows: the condition, the order, the limit after the condition and the select list.
            Assert.Equal(new[] { "c3", "c1" }, Run(chain, "SELECT Id FROM Friends WHERE FamilyName = 'Lee' ORDER BY GivenName DESC"));
            Assert.Equal(new[] { "Cy" }, Run(chain, "SELECT GivenName AS G FROM Friends WHERE GivenName = 'Cy' LIMIT 1"));
            Assert.Equal(new[] { "2" }, Run(chain, "SELECT COUNT(*) FROM Friends WHERE FamilyName = 'Lee'"));
            // A group without members gives no row and asks for no contact.
            Assert.Empty(Run(chain, "SELECT Id FROM Family"));
            Assert.Contains("GET /v1/contactGroups/family?maxMembers=25000&groupFields=memberCount Bearer t", Requests());
            Assert.Equal(5, Requests().FindAll(r => r.StartsWith("GET /v1/people:batchGet")).Count);

            // 120 members are asked for in batchGets of 50, 50 and 20 names.
            List<string> ids = new List<string>();
            for (int i = 0; i < 120; i++)
            {
                ids.Add("m" + i);
            }
            answers["GET /v1/contactGroups/big?maxMembers=25000&groupFields=memberCount"] = "{\"resourceName\":\"contactGroups/big\",\"memberCount\":120,\"memberResourceNames\":[\"people/"
                + string.Join("\",\"people/", ids) + "\"]}";
            for (int start = 0; start < 120; start += 50)
            {
                List<string> page = ids.GetRange(start, Math.Min(50, 120 - start));
                answers["GET /v1/people:batchGet?resourceNames=people/" + string.Join("&resourceNames=people/", page) + "&" + PersonFields] =
                    People(page.ConvertAll(id => new[] { id, "N" + id, id == "m7" || id == "m77" ? "Lee" : "Ray" }));
            }
            int before = Requests().Count;

            Assert.Equal(120, Run(chain, "SELECT Id FROM Big").Count);
            Assert.Equal(new[] { "m7|Nm7", "m77|Nm77" }, Run(chain, "SELECT Id, GivenName FROM Big WHERE FamilyName = 'Lee'"));
            List<string> batches = Requests().GetRange(before, Requests().Count - before).FindAll(r => r.StartsWith("GET /v1/people:batchGet"));
            Assert.Equal(6, batches.Count);
            Assert.StartsWith("GET /v1/people:batchGet?resourceNames=people/m100&", batches[2]);
        }

        [Fact]
        public void InsertsPostTheContactsWithTheGroupsMembershipOneByOneOrInABatch()
        {
            answers["POST /v1/people:createContact"] = "{\"resourceName\":\"people/c9\",\"etag\":\"e9\"}";
            answers["POST /v1/people:batchCreateContacts"] = "{\"createdPeople\":[{\"httpStatusCode\":200,\"person\":{\"resourceName\":\"people/c1\"}},{\"httpStatusCode\":400,\"person\":{\"resourceName\":\"people/c2\"}}]}";
            IDataAccess chain = new ContactsConnection("OAuthAccessToken=t").Nd();

            Assert.Equal(new[] { "people/c9|e9" }, Run(chain, "INSERT INTO Friends (GivenName, FamilyName) VALUES ('Ann', 'Lee')"));
            Assert.Equal("POST /v1/people:createContact Bearer t {\"memberships\":[{\"contactGroupMembership\":{\"contactGroupResourceName\":\"contactGroups/g1\"}}],"
                + "\"names\":[{\"givenName\":\"Ann\",\"familyName\":\"Lee\"}]}", LastRequest());

            // The rows of a temporary table go in one request, each contact with the group's membership.
            Run(chain, "INSERT INTO [Friends#TEMP] (GivenName) VALUES ('Bob')");
            Run(chain, "INSERT INTO [Friends#TEMP] (GivenName) VALUES ('Cy')");
            Assert.Equal(new[] { "c1|True", "c2|False" }, Run(chain, "INSERT INTO Friends (GivenName) SELECT GivenName FROM [Friends#TEMP]"));
            Assert.Equal("POST /v1/people:batchCreateContacts Bearer t {\"contacts\":["
                + "{\"contactPerson\":{\"memberships\":[{\"contactGroupMembership\":{\"contactGroupResourceName\":\"contactGroups/g1\"}}],\"names\":[{\"givenName\":\"Bob\"}]}},"
                + "{\"contactPerson\":{\"memberships\":[{\"contactGroupMembership\":{\"contactGroupResourceName\":\"contactGroups/g1\"}}],\"names\":[{\"givenName\":\"Cy\"}]}}],"
                + "\"readMask\":\"names\",\"sources\":[\"READ_SOURCE_TYPE_CONTACT\"]}", LastRequest());
        }

        [Fact]
        public void ABatchItemThatFailedWithoutAPersonGivesAFailureRowAndTheOthersTheirIds()
        {
            answers["POST /v1/people:batchCreateContacts"] = "{\"createdPeople\":[{\"httpStatusCode\":400},{\"httpStatusCode\":200,\"person\":{\"resourceName\":\"people/c2\"}}]}";
            IDataAccess chain = new ContactsConnection("OAuthAccessToken=t").Nd();

            Run(chain, "INSERT INTO [Friends#TEMP] (GivenName) VALUES ('Bob')");
            Run(chain, "INSERT INTO [Friends#TEMP] (GivenName) VALUES ('Cy')");
            Assert.Equal(new[] { "|False", "c2|True" }, Run(chain, "INSERT INTO Friends (GivenName) SELECT GivenName FROM [Friends#TEMP]"));
        }

        [Fact]
        public void AnEventWithoutAYearSendsItsMonthAndDayOnly()
        {
            answers["POST /v1/people:createContact"] = "{\"resourceName\":\"people/c9\",\"etag\":\"e9\"}";

            Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "INSERT INTO Friends (GivenName, CustomEvents, CustomEventTypes) VALUES ('Ann', '23-04', 'party')");
            // The event's type goes to the same element as its date.
            Assert.EndsWith("\"events\":[{\"date\":{\"day\":\"23\",\"month\":\"04\"},\"type\":\"party\"}]}", LastRequest());
        }

        [Fact]
        public void StatementsWithoutTokenOrGroupIdOrIntoASystemGroupOrOnAnUnknownTableAreRefused()
        {
            Assert.StartsWith("You must provide the OAuth access token.", Assert.Throws<Tw>(() => Run(new ContactsConnection("").Nd(), "SELECT * FROM ContactGroups")).Message);
            Assert.Empty(server.Requests);
            Assert.Equal("Column Id is required", Assert.Throws<Tw>(() => Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "SELECT * FROM GroupMembers")).Message);
            // A system group other than My Contacts and Starred takes no new contact.
            Assert.Equal("Contact cannot be inserted into Family Contact Group", Assert.Throws<Tw>(() => Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "INSERT INTO Family (GivenName) VALUES ('Ann')")).Message);
            Assert.DoesNotContain(Requests(), r => r.StartsWith("POST"));
            Assert.Equal("The table Nope does not exist.", Assert.Throws<Tw>(() => Run(new ContactsConnection("OAuthAccessToken=t").Nd(), "SELECT * FROM Nope")).Message);
        }

        private static int Affected(IDataAccess chain, string sql)
        {
            return chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0).GetRowsAffected();
        }

        [Fact]
        public void AGroupsKeyConditionsGiveOnlyItsMembersAndAListColumnTheValuesOfItsLabel()
        {
            answers["GET /v1/contactGroups?pageSize=1000"] = Groups.Replace("]}", ",{\"resourceName\":\"contactGroups/choir\",\"formattedName\":\"Choir\",\"groupType\":\"USER_CONTACT_GROUP\"}]}");
            answers["GET /v1/contactGroups/choir?maxMembers=25000&groupFields=memberCount"] = "{\"memberResourceNames\":[\"people/p1\",\"people/p2\",\"people/p3\"]}";
            string[] people = {
                "{\"resourceName\":\"people/p1\",\"names\":[{\"givenName\":\"Ann\"}],\"emailAddresses\":[{\"value\":\"a@h\",\"type\":\"home\"},{\"value\":\"a@w\",\"type\":\"work\"},{\"value\":\"a@u\"},{\"value\":\"a@g\",\"type\":\"gym\"}]}",
                "{\"resourceName\":\"people/p2\",\"names\":[{\"givenName\":\"Bob\"}],\"emailAddresses\":[{\"value\":\"b@w\",\"type\":\"work\"},{\"value\":\"b@w2\",\"type\":\"work\"}]}",
                "{\"resourceName\":\"people/p3\",\"names\":[{\"givenName\":\"Cy\"}]}" };
            foreach (string ids in new[] { "1,2,3", "1", "1,3", "2,3" })
            {
                List<string> numbers = new List<string>(ids.Split(','));
                answers["GET /v1/people:batchGet?resourceNames=people/p" + string.Join("&resourceNames=people/p", numbers) + "&" + PersonFields] =
                    "{\"responses\":[" + string.Join(",", numbers.ConvertAll(i => "{\"person\":" + people[int.Parse(i) - 1] + "}")) + "]}";
            }
            IDataAccess chain = new ContactsConnection("OAuthAccessToken=t").Nd();

            // p11 is no member of Choir: a condition on the key is met only by members, and = or IN ask for those alone.
            Assert.Empty(Run(chain, "SELECT Id, GivenName FROM Choir WHERE Id = 'p11'"));
            Assert.Equal(new[] { "p1|Ann" }, Run(chain, "SELECT Id, GivenName FROM Choir WHERE Id = 'p1'"));
            Assert.Equal(new[] { "p1", "p3" }, Run(chain, "SELECT Id FROM Choir WHERE Id IN ('p1', 'p11', 'p3')"));
            Assert.Equal(new[] { "p1" }, Run(chain, "SELECT Id FROM Choir WHERE Id = 'p1' OR Id = 'p11'"));
            Assert.Equal(new[] { "p2", "p3" }, Run(chain, "SELECT Id FROM Choir WHERE Id > 'p1'"));
            Assert.Equal(new[] { "p2", "p3" }, Run(chain, "SELECT Id FROM Choir WHERE NOT Id = 'p1'"));
            Assert.Equal(0, Affected(chain, "DELETE FROM Choir WHERE Id = 'p11'"));
            Assert.DoesNotContain(Requests(), r => r.Contains("p11"));
            // A list column holds the values of its label (none: the unlabeled ones; custom: the other labels), joined by ';'.
            Assert.Equal(new[] { "p1|a@h|a@w|a@u|gym|a@g", "p2||b@w;b@w2|||", "p3|||||" },
                Run(chain, "SELECT Id, HomeEmailAddresses, WorkEmailAddresses, UnlabeledEmailAddresses, CustomEmailAddressTypes, CustomEmailAddresses FROM Choir"));
            Assert.Equal(new[] { "p2" }, Run(chain, "SELECT Id FROM Choir WHERE WorkEmailAddresses LIKE '%w2'"));
        }

        [Fact]
        public void UpdatesAndDeletesChangeOnlyTheRowsTheirWholeWhereNames()
        {
            answers["GET /v1/contactGroups?" + Fields] = "{\"contactGroups\":[{\"resourceName\":\"contactGroups/a\",\"name\":\"A\",\"memberCount\":10},"
                + "{\"resourceName\":\"contactGroups/b\",\"name\":\"B\",\"memberCount\":9},{\"resourceName\":\"contactGroups/c\",\"name\":\"C\",\"memberCount\":2}]}";
            answers["GET /v1/contactGroups/a?" + Fields] = "{\"resourceName\":\"contactGroups/a\",\"etag\":\"ea\",\"name\":\"A\",\"memberCount\":10}";
            answers["PUT /v1/contactGroups/a"] = "{}";
            answers["DELETE /v1/contactGroups/a"] = "{}";
            answers["DELETE /v1/contactGroups/c"] = "{}";
            IDataAccess chain = new ContactsConnection("OAuthAccessToken=t").Nd();

            Assert.Equal(new[] { "a", "b", "c" }, Run(chain, "SELECT Id FROM ContactGroups ORDER BY MemberCount DESC"));
            Assert.Equal(0, Affected(chain, "UPDATE ContactGroups SET Name = 'X' WHERE Id = 'a' AND Name = 'Zed'"));
            Assert.Equal(0, Affected(chain, "DELETE FROM ContactGroups WHERE Id = 'a' AND Name = 'Zed'"));
            Assert.DoesNotContain(Requests(), r => !r.StartsWith("GET"));
            Assert.Equal(1, Affected(chain, "UPDATE ContactGroups SET Name = 'X' WHERE Id = 'a' AND Name = 'A'"));
            Assert.Equal("PUT /v1/contactGroups/a Bearer t {\"updateGroupFields\":\"name\",\"contactGroup\":{\"etag\":\"ea\",\"name\":\"X\"}}", LastRequest());
            Assert.Equal(2, Affected(chain, "DELETE FROM ContactGroups WHERE Id = 'a' OR Id = 'c'"));
            Assert.Equal(new[] { "DELETE /v1/contactGroups/a Bearer t", "DELETE /v1/contactGroups/c Bearer t" }, Requests().FindAll(r => r.StartsWith("DELETE")));
        }

        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(serverUrl + uri.PathAndQuery.TrimStart('/')));
            }
        }
    }
}
