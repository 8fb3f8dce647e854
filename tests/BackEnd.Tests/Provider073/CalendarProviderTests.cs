using System;
using System.Collections.Generic;
using System.Globalization;
using eg220J;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider073
{
    /// <summary>
    /// The calendar provider's statements through its data-access chain (CalendarProviderSetup.U) against a local stand-in of the
    /// service. The tests share the service's address, so they run one after another (one class).
    /// </summary>
    public class CalendarProviderTests
    {
        private static IDataAccess Chain(string connectionString)
        {
            return CalendarProviderSetup.U(new CalendarConnection(connectionString), DataAccessOptions.None);
        }

        private static List<object[]> Run(IDataAccess chain, string sql, out int affected)
        {
            IDataStatement statement = chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0));
            IResultSet result = chain.ExecuteQuery(statement, null, 0);
            List<object[]> rows = new List<object[]>();
            while (result.Next())
            {
                object[] row = new object[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = result.GetValue(i);
                }
                rows.Add(row);
            }
            affected = result.GetRowsAffected();
            return rows;
        }

        [Fact]
        public void SelectSendsTheFilterAsQueryAndReadsTheItemsIntoRows()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(200, "{\"items\":[{\"id\":\"e1\",\"summary\":\"Standup\",\"start\":{\"dateTime\":\"2024-01-10T09:00:00Z\"},\"attendees\":[{\"email\":\"a@x.org\"},{\"email\":\"b@x.org\"}]},"
                    + "{\"id\":\"e2\",\"summary\":\"Holiday\",\"start\":{\"date\":\"2024-01-12\"},\"end\":{\"date\":\"2024-01-13\"}}]}");
                IDataAccess chain = Chain("OAuthAccessToken=t0k");
                int affected;
                List<object[]> rows = Run(chain, "SELECT Id, Summary, StartDateTime, AllDayEvent, Attendees, CalendarId FROM Events WHERE StartDateTime < '2024-02-01T00:00:00Z'", out affected);

                Assert.Equal("GET /calendar/v3/calendars/primary/events?timeMax=2024-01-31T23%3A59%3A59%2B00%3A00 Bearer t0k", Assert.Single(service.Requests));
                Assert.Equal(new object[] { "e1", "Standup", new DateTime(2024, 1, 10, 9, 0, 0), false, "a@x.org,b@x.org", "primary" }, rows[0]);
                // An all-day event's dates go into the date-time columns.
                Assert.Equal(new object[] { "e2", "Holiday", new DateTime(2024, 1, 12), true, null, "primary" }, rows[1]);

                Assert.Contains(chain.GetTables(null, null, null, null), table => table.GetTableName() == "AccessControlRules");
                Assert.True(Array.Exists(chain.GetColumns(null, null, "Events", null), column => column.GetColumnName() == "Id" && column.GetIsKey()));
            }
        }

        [Fact]
        public void ConditionsTheServiceDoesNotTakeAreAppliedToTheRowsThatComeBack()
        {
            using (CalendarService service = new CalendarService())
            {
                // Times with other UTC offsets: e1 is 2024-04-09 23:00 UTC, e2 2024-04-10 01:00 UTC (they compare as dates, not as text).
                string page1 = "{\"nextPageToken\":\"p2\",\"items\":[{\"id\":\"e1\",\"summary\":\"Standup\",\"location\":\"Gate\",\"start\":{\"dateTime\":\"2024-04-10T01:00:00+02:00\"}},"
                    + "{\"id\":\"e2\",\"summary\":\"Review\",\"location\":\"Gate\",\"start\":{\"dateTime\":\"2024-04-09T23:00:00-02:00\"}}]}";
                string page2 = "{\"items\":[{\"id\":\"e3\",\"summary\":\"Lunch\",\"location\":\"Canteen\",\"start\":{\"dateTime\":\"2024-04-11T12:00:00Z\"}},"
                    + "{\"id\":\"e4\",\"summary\":\"Retro\",\"location\":\"Gate\",\"start\":{\"dateTime\":\"2024-04-12T15:00:00Z\"}}]}";
                service.Answer(200, page1).Answer(200, page2).Answer(200, page1).Answer(200, page2);
                IDataAccess chain = Chain("OAuthAccessToken=t");
                int affected;
                List<object[]> rows = Run(chain, "SELECT Summary, Id, StartDateTime FROM Events WHERE StartDateTime >= '2024-04-10' AND Location = 'Gate'", out affected);

                Assert.Equal(new[] { "Review e2 2024-04-10 01:00", "Retro e4 2024-04-12 15:00" }, rows.ConvertAll(row => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:yyyy-MM-dd HH:mm}", row)));
                Assert.Equal("GET /calendar/v3/calendars/primary/events Bearer t", service.Requests[0]);
                Assert.Equal("GET /calendar/v3/calendars/primary/events?pageToken=p2 Bearer t", service.Requests[1]);

                // An OR, an ORDER BY and a LIMIT the service does not take: the limit counts the kept rows.
                rows = Run(chain, "SELECT Id, Location FROM Events WHERE Location = 'Gate' OR Summary = 'Lunch' ORDER BY Summary LIMIT 3", out affected);
                Assert.Equal(new[] { "e3 Canteen", "e4 Gate", "e2 Gate" }, rows.ConvertAll(row => string.Join(" ", row)));
                Assert.Equal(4, service.Requests.Count);
            }
        }

        [Fact]
        public void TheCalendarIdGoesIntoTheEventsPathAndA204DeleteSucceeds()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(200, "{\"items\":[{\"id\":\"e1\",\"summary\":\"Standup\"},{\"id\":\"e2\",\"summary\":\"Review\"},{\"id\":\"e3\",\"summary\":\"Lunch\"}]}")
                    .Answer(200, "{\"id\":\"n1\",\"summary\":\"Planning\"}")
                    .Answer(204, "");
                IDataAccess chain = Chain("OAuthAccessToken=t");
                int affected;
                List<object[]> rows = Run(chain, "SELECT Id, CalendarId FROM Events WHERE CalendarId = 'teamcal'", out affected);
                Assert.Equal(new[] { "e1 teamcal", "e2 teamcal", "e3 teamcal" }, rows.ConvertAll(row => string.Join(" ", row)));
                Assert.Equal("GET /calendar/v3/calendars/teamcal/events Bearer t", service.Requests[0]);

                Run(chain, "INSERT INTO Events (CalendarId, Summary) VALUES ('teamcal', 'Planning')", out affected);
                Assert.Equal(1, affected);
                Assert.Equal("POST /calendar/v3/calendars/teamcal/events?conferenceDataVersion=1 Bearer t {\"summary\":\"Planning\"}", service.Requests[1]);

                Run(chain, "DELETE FROM Events WHERE CalendarId = 'teamcal' AND Id = 'e2'", out affected);
                Assert.Equal(1, affected);
                Assert.Equal("DELETE /calendar/v3/calendars/teamcal/events/e2 Bearer t", service.Requests[2]);
            }
        }

        [Fact]
        public void PagesAreFollowedByTheirTokenUntilTheLimit()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(200, "{\"nextPageToken\":\"p2\",\"items\":[{\"id\":\"a\"},{\"id\":\"b\"}]}")
                    .Answer(200, "{\"nextPageToken\":\"p3\",\"items\":[{\"id\":\"c\"},{\"id\":\"d\"}]}");
                int affected;
                List<object[]> rows = Run(Chain("OAuthAccessToken=t"), "SELECT Id FROM Calendars LIMIT 3", out affected);

                Assert.Equal(new[] { "a", "b", "c" }, rows.ConvertAll(row => (string)row[0]));
                Assert.Equal(2, service.Requests.Count);
                Assert.Contains("pageToken=p2", service.Requests[1]);
            }
        }

        [Fact]
        public void EmptyPagesAreFollowedByEachOnesOwnToken()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(200, "{\"nextPageToken\":\"p2\",\"items\":[]}").Answer(200, "{\"nextPageToken\":\"p3\",\"items\":[]}").Answer(200, "{\"items\":[{\"id\":\"a\"}]}");
                int affected;
                List<object[]> rows = Run(Chain("OAuthAccessToken=t"), "SELECT Id FROM Calendars", out affected);

                Assert.Equal(new[] { "a" }, rows.ConvertAll(row => (string)row[0]));
                Assert.Equal(3, service.Requests.Count);
                Assert.Contains("pageToken=p3", service.Requests[2]);
            }
        }

        [Fact]
        public void ColorsAreSplitIntoOneRowPerColourId()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(200, "{\"kind\":\"calendar#colors\",\"updated\":\"2024-01-01T00:00:00.000Z\",\"calendar\":{\"1\":{\"background\":\"#ac725e\",\"foreground\":\"#1d1d1d\"}},"
                    + "\"event\":{\"1\":{\"background\":\"#a4bdfc\",\"foreground\":\"#1d1d1d\"},\"2\":{\"background\":\"#7ae7bf\",\"foreground\":\"#1d1d1d\"}}}");
                int affected;
                List<object[]> rows = Run(Chain("OAuthAccessToken=t"), "SELECT EntityType, Id, ColorBackground FROM Colors", out affected);

                Assert.Equal("GET /calendar/v3/colors Bearer t", Assert.Single(service.Requests));
                Assert.Equal(new[] { "calendar 1 #ac725e", "event 1 #a4bdfc", "event 2 #7ae7bf" }, rows.ConvertAll(row => string.Join(" ", row)));
            }
        }

        [Fact]
        public void UpdateIsAPatchOfTheChangedColumnsOnTheRowTheIdNames()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(200, "{\"id\":\"e1\",\"summary\":\"Moved\"}");
                int affected;
                Run(Chain("OAuthAccessToken=t"), "UPDATE Events SET Summary = 'Moved', StartDateTime = '2024-03-01T10:00:00Z' WHERE Id = 'e1'", out affected);

                Assert.Equal(1, affected);
                Assert.Equal("PATCH /calendar/v3/calendars/primary/events/e1?conferenceDataVersion=1 Bearer t {\"summary\":\"Moved\",\"start\":{\"dateTime\":\"2024-03-01T10:00:00+00:00\"}}", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void AMissingRowIsReportedAsNotFound()
        {
            using (CalendarService service = new CalendarService())
            {
                service.Answer(404, "{\"error\":{\"code\":404,\"message\":\"Not Found\"}}");
                int affected;
                NotFoundException error = Assert.Throws<NotFoundException>(() => Run(Chain("OAuthAccessToken=t"), "SELECT Id FROM Events WHERE Id = 'gone'", out affected));

                Assert.Equal("A row with that key was not found", error.Message);
                Assert.EndsWith("/events/gone Bearer t", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void StatementsWithoutTokenOrIdOrOnAnUnknownTableAreRefusedBeforeAnyRequest()
        {
            int affected;
            Assert.StartsWith("You must provide the OAuth access token.", Assert.Throws<ProviderException>(() => Run(Chain(""), "SELECT Id FROM Calendars", out affected)).Message);
            Assert.Equal("The Id must be specified.", Assert.Throws<ProviderException>(() => Run(Chain("OAuthAccessToken=t"), "DELETE FROM Events WHERE Summary = 'x'", out affected)).Message);
            Assert.Equal("Unknown table: Nope.", Assert.Throws<ProviderException>(() => Run(Chain("OAuthAccessToken=t"), "SELECT * FROM Nope", out affected)).Message);
        }
    }
}
