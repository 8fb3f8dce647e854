using System;
using System.Collections.Generic;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using fm220u;
using Xunit;

namespace BackEnd.Tests.Provider099
{
    /// <summary>
    /// The SurveyMonkey provider's operations through its data-access chain (SurveyMonkeyConnection.DataAccess) against a local server
    /// that answers as the SurveyMonkey API would, with the connection's AccessURL pointed at it.
    /// </summary>
    public class SurveyMonkeyProviderTests : IDisposable
    {
        private const string Surveys = "{\"data\":[{\"id\":\"s1\",\"title\":\"Customer Feedback\"}],\"per_page\":50,\"page\":1,\"total\":1,\"links\":{}}";
        private const string Responses = "{\"data\":[{\"id\":\"r1\",\"survey_id\":\"s1\",\"date_modified\":\"2024-02-01T00:00:00+00:00\",\"pages\":[{\"id\":\"p1\",\"questions\":["
            + "{\"id\":\"q1\",\"answers\":[{\"choice_id\":\"ch2\"}]},{\"id\":\"q2\",\"answers\":[{\"text\":\"Great service\"}]}]}]}],\"per_page\":50,\"page\":1,\"total\":1,\"links\":{}}";
        // Total times of 100, 400 and 170 seconds; the service has taken total_time_max=3 in minutes and left out r2.
        private const string TimedResponses = "{\"data\":["
            + "{\"id\":\"r1\",\"total_time\":100,\"pages\":[{\"id\":\"p1\",\"questions\":[{\"id\":\"q2\",\"answers\":[{\"text\":\"Fast\"}]}]}]},"
            + "{\"id\":\"r3\",\"total_time\":170,\"pages\":[{\"id\":\"p1\",\"questions\":[{\"id\":\"q2\",\"answers\":[{\"text\":\"Fine\"}]}]}]}],\"per_page\":50,\"page\":1,\"total\":2,\"links\":{}}";
        private const string Details = "{\"id\":\"s1\",\"page_count\":1,\"pages\":[{\"id\":\"p1\",\"title\":\"Page 1\",\"question_count\":2,\"questions\":["
            + "{\"id\":\"q1\",\"family\":\"single_choice\",\"subtype\":\"vertical\",\"position\":1,\"headings\":[{\"heading\":\"How satisfied are you?\"}],"
            + "\"answers\":{\"choices\":[{\"id\":\"ch1\",\"text\":\"Unhappy\"},{\"id\":\"ch2\",\"text\":\"Happy\"}]}},"
            + "{\"id\":\"q2\",\"family\":\"open_ended\",\"subtype\":\"essay\",\"position\":2,\"headings\":[{\"heading\":\"Any comments?\"}]}]}]}";

        private const string MatrixDetails = "{\"id\":\"s1\",\"page_count\":1,\"pages\":[{\"id\":\"p1\",\"title\":\"Page 1\",\"question_count\":1,\"questions\":["
            + "{\"id\":\"q3\",\"family\":\"matrix\",\"subtype\":\"rating\",\"position\":1,\"headings\":[{\"heading\":\"Rate us\"}],\"answers\":{"
            + "\"rows\":[{\"id\":\"rw1\",\"text\":\"Speed\"},{\"id\":\"rw2\",\"text\":\"Price\"}],"
            + "\"choices\":[{\"id\":\"ch1\",\"text\":\"Bad\",\"weight\":1},{\"id\":\"ch2\",\"text\":\"Good\",\"weight\":2}]}}]}]}";

        private readonly LocalHttpServer server;
        private volatile bool matrixDetails;
        private volatile bool pagedSurveys;
        private volatile bool includedSurveys;
        private volatile bool removedQuestion;

        public SurveyMonkeyProviderTests()
        {
            server = new LocalHttpServer(Answer);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private LocalHttpServer.Reply Answer(LocalHttpServer.Request request)
        {
            string path = request.PathAndQuery.Split('?')[0];
            switch (path)
            {
                case "/v3/surveys/s1/collectors":
                    return request.PathAndQuery.Contains("page=2")
                        ? Json(200, "{\"data\":[{\"id\":\"c2\",\"name\":\"Email Invite\"}],\"per_page\":1,\"page\":2,\"total\":2,\"links\":{}}")
                        : Json(200, "{\"data\":[{\"id\":\"c1\",\"name\":\"Web Link 1\"}],\"per_page\":1,\"page\":1,\"total\":2,\"links\":{\"next\":\"" + server.BaseUrl + "v3/surveys/s1/collectors?page=2&per_page=1\"}}");
                case "/v3/collectors/c1":
                    return Json(200, "{\"id\":\"c1\",\"name\":\"Web Link 1\",\"thank_you_message\":\"Zebra thanks\",\"allow_multiple_responses\":true}");
                case "/v3/collectors/c2":
                    return Json(200, "{\"id\":\"c2\",\"name\":\"Email Invite\",\"thank_you_message\":\"Apple thanks\",\"allow_multiple_responses\":false}");
                case "/v3/collectors/c1/messages":
                    return Json(200, "{\"data\":[{\"id\":\"m1\",\"status\":\"sent\"},{\"id\":\"m2\",\"status\":\"not_sent\"}],\"per_page\":50,\"page\":1,\"total\":2,\"links\":{}}");
                case "/v3/collectors/c1/messages/m1":
                    return Json(200, "{\"id\":\"m1\",\"status\":\"sent\",\"subject\":\"Please answer\",\"is_scheduled\":false}");
                case "/v3/collectors/c1/messages/m2":
                    return Json(200, "{\"id\":\"m2\",\"status\":\"not_sent\",\"subject\":\"Reminder\",\"is_scheduled\":true}");
                case "/v3/surveys":
                    if (includedSurveys)
                    {
                        // The list answers the fields beyond id and title only where include names them; its next link drops include.
                        bool category = request.PathAndQuery.Contains("include=category,");
                        return request.PathAndQuery.Contains("page=2")
                            ? Json(200, "{\"data\":[{\"id\":\"s3\",\"title\":\"Other\"" + (category ? ",\"category\":\"community\"" : "") + "}],\"per_page\":2,\"page\":2,\"total\":3,\"links\":{}}")
                            : Json(200, "{\"data\":[{\"id\":\"s1\",\"title\":\"Customer Feedback\"" + (category ? ",\"category\":\"community\"" : "") + "},{\"id\":\"s2\",\"title\":\"Other\"}],"
                                + "\"per_page\":2,\"page\":1,\"total\":3,\"links\":{\"next\":\"" + server.BaseUrl + "v3/surveys?page=2&per_page=2\"}}");
                    }
                    if (!pagedSurveys)
                        return Json(200, Surveys);
                    return request.PathAndQuery.Contains("page=2")
                        ? Json(200, "{\"data\":[{\"id\":\"s3\",\"title\":\"Annual Review\",\"question_count\":9}],\"per_page\":2,\"page\":2,\"total\":3,\"links\":{}}")
                        : Json(200, "{\"data\":[{\"id\":\"s1\",\"title\":\"Pruning Poll\",\"question_count\":12},{\"id\":\"s2\",\"title\":\"Customer Feedback\",\"question_count\":5}],"
                            + "\"per_page\":2,\"page\":1,\"total\":3,\"links\":{\"next\":\"" + server.BaseUrl + "v3/surveys?page=2&per_page=2\"}}");
                case "/v3/surveys/s1/responses/bulk":
                    return Json(200, includedSurveys ? TimedResponses : removedQuestion ? Responses.Replace("\"q2\"", "\"q9\"") : Responses);
                case "/v3/surveys/s1/responses/r1/details":
                    return Json(200, Responses.Substring(9, Responses.IndexOf("],\"per_page") - 9));
                case "/v3/surveys/s1/details":
                    return Json(200, matrixDetails ? MatrixDetails : Details);
                default:
                    return Json(404, "{\"error\": {\"id\": \"1020\", \"name\": \"Resource Not Found\", \"message\": \"There was an error retrieving the requested resource.\"}}");
            }
        }

        private static LocalHttpServer.Reply Json(int status, string body)
        {
            return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
        }

        private SurveyMonkeyConnection Connect(string extra = "AccessToken=tok1")
        {
            return new SurveyMonkeyConnection("AccessURL=" + server.BaseUrl + ";" + extra);
        }

        private static List<string> Query(SurveyMonkeyConnection connection, string sql)
        {
            IDataAccess access = connection.DataAccess();
            IResultSet result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), null, 0);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < result.GetColumnCount(); i++)
                    values.Add(result.GetMetadata()[i].GetColumnName() + "=" + result.GetValue(i));
                rows.Add(string.Join(",", values));
            }
            return rows;
        }

        [Fact]
        public void SelectFollowsThePagesOfTheSurveysCollectors()
        {
            List<string> rows = Query(Connect(), "SELECT Id, Name, SurveyId FROM Collectors WHERE SurveyId = 's1'");

            Assert.Equal(new[] { "Id=c1,Name=Web Link 1,SurveyId=s1", "Id=c2,Name=Email Invite,SurveyId=s1" }, rows);
            Assert.Equal("/v3/surveys/s1/collectors?include=type,status,date_created,date_modified,url&page=1&per_page=50", server.Requests[0].PathAndQuery);
            Assert.Equal("/v3/surveys/s1/collectors?page=2&per_page=1&include=type,status,date_created,date_modified,url", server.Requests[1].PathAndQuery);
            Assert.Equal("Bearer tok1", server.Requests[0].Headers["Authorization"]);
        }

        [Fact]
        public void ColumnsOnlyTheDetailGivesAreReadForEachRowOfAList()
        {
            SurveyMonkeyConnection connection = Connect();

            Assert.Equal(new[] { "Id=c2,ThankYouMessage=Apple thanks", "Id=c1,ThankYouMessage=Zebra thanks" },
                Query(connection, "SELECT Id, ThankYouMessage FROM Collectors WHERE SurveyId = 's1' ORDER BY ThankYouMessage"));
            Assert.Equal(new[] { "COUNT=1" }, Query(connection, "SELECT COUNT(*) FROM Collectors WHERE SurveyId = 's1' AND AllowMultipleResponses = true"));
            Assert.Equal(new[] { "Id=m2,Subject=Reminder" }, Query(connection, "SELECT Id, Subject FROM CollectorMessages WHERE CollectorId = 'c1' AND IsScheduled = true"));
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/collectors/c2");
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/collectors/c1/messages/m2");
        }

        [Fact]
        public void SchemaListsTheScriptTablesAndTheSurveysTables()
        {
            IDataAccess access = Connect().DataAccess();

            string[] tables = Array.ConvertAll(access.GetTables(null, null, null, null), t => t.GetTableName());
            ColumnInfo[] columns = access.GetColumns(null, null, "CustomerFeedback_Responses", null);

            Assert.Contains("Surveys", tables);
            Assert.Contains("Contacts", tables);
            Assert.Contains("CustomerFeedback_Responses", tables);
            Assert.Contains("CustomerFeedback_Questions", tables);
            ColumnInfo respondent = Array.Find(columns, c => c.GetColumnName() == "RespondentId");
            Assert.True(respondent.GetIsKey());
            Assert.Equal("id", respondent.GetExtraInfo("other:internalname"));
            Assert.True(Array.Find(columns, c => c.GetColumnName() == "TotalTimeUnit").GetIsHidden());
        }

        [Fact]
        public void SurveysOfTheSameTitleGetTablesOfTheirOwn()
        {
            includedSurveys = true;
            SurveyMonkeyConnection connection = Connect();

            string[] tables = Array.ConvertAll(connection.DataAccess().GetTables(null, null, null, null), t => t.GetTableName());

            Assert.Contains("Other_Responses", tables);
            Assert.Contains("Other_s3_Responses", tables);
            Assert.Empty(Query(connection, "SELECT QuestionId FROM Other_s3_Questions"));
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/surveys/s3/details");
        }

        [Fact]
        public void ResponsesAreFilteredOnTheServiceAndGetTheTextsOfTheirAnswers()
        {
            List<string> rows = Query(Connect(), "SELECT RespondentId, QuestionId, QuestionText, ChoiceId, ChoiceText, AnswerText FROM CustomerFeedback_Responses "
                + "WHERE DateModified >= '2024-01-01 00:00:00' AND QuestionId IN ('q1', 'q2')");

            Assert.Equal(new[] {
                "RespondentId=r1,QuestionId=q1,QuestionText=How satisfied are you?,ChoiceId=ch2,ChoiceText=Happy,AnswerText=",
                "RespondentId=r1,QuestionId=q2,QuestionText=Any comments?,ChoiceId=,ChoiceText=,AnswerText=Great service" }, rows);
            // An inclusive bound is moved by a second, since the service's bound leaves the value out.
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/surveys/s1/responses/bulk?page=1&per_page=50&start_modified_at=2023-12-31T23:59:59Z&question_ids=q1,q2");
            Assert.Single(server.Requests, r => r.PathAndQuery == "/v3/surveys/s1/details");
        }

        [Fact]
        public void AnAnswerToAQuestionTheSurveyNoLongerHasGivesNoRow()
        {
            removedQuestion = true;

            Assert.Equal(new[] { "RespondentId=r1,QuestionId=q1,ChoiceText=Happy" }, Query(Connect(), "SELECT RespondentId, QuestionId, ChoiceText FROM CustomerFeedback_Responses"));
        }

        [Fact]
        public void QuestionsTableWritesAMatrixQuestionsRowsUnderEachChoice()
        {
            matrixDetails = true;

            List<string> rows = Query(Connect(), "SELECT QuestionId, ChoiceText, ChoiceWeight, RowText FROM CustomerFeedback_Questions");

            Assert.Equal(new[] {
                "QuestionId=q3,ChoiceText=Bad,ChoiceWeight=1,RowText=Speed", "QuestionId=q3,ChoiceText=Bad,ChoiceWeight=1,RowText=Price",
                "QuestionId=q3,ChoiceText=Good,ChoiceWeight=2,RowText=Speed", "QuestionId=q3,ChoiceText=Good,ChoiceWeight=2,RowText=Price" }, rows);
        }

        [Fact]
        public void ASurveysQuestionsTableReadsOnlyItsOwnSurvey()
        {
            SurveyMonkeyConnection connection = Connect();

            Assert.Empty(Query(connection, "SELECT QuestionId FROM CustomerFeedback_Questions WHERE SurveyId = 's2'"));
            Assert.Equal(new[] { "SurveyId=s1,QuestionId=q2" }, Query(connection, "SELECT SurveyId, QuestionId FROM CustomerFeedback_Questions WHERE SurveyId = 's1' AND QuestionId = 'q2'"));
            Assert.All(server.Requests.FindAll(r => r.PathAndQuery.EndsWith("/details")), r => Assert.Equal("/v3/surveys/s1/details", r.PathAndQuery));
        }

        [Fact]
        public void AKeyOrInputTakesThePathOnlyFromAnEqualityEveryRowMeets()
        {
            SurveyMonkeyConnection connection = Connect();

            foreach (string where in new[] { "", " WHERE SurveyId <> 'sv-91'", " WHERE SurveyId = 's1' OR SurveyId = 's2'", " WHERE SurveyId IN ('s1')" })
                Assert.Equal("The input Id or SurveyId is required: give it by an equality (=) that every row must meet.",
                    Assert.Throws<YL>(() => Query(connection, "SELECT Id FROM Collectors" + where)).Message);
            Assert.Equal("The input ContactListId is taken only from an equality (=) that every row must meet.",
                Assert.Throws<YL>(() => Query(connection, "SELECT Id FROM Contacts WHERE ContactListId = 'x' OR ContactListId = 'y'")).Message);
            Assert.Empty(server.Requests);
            Assert.Equal(new[] { "Id=c2,SurveyId=s1" }, Query(connection, "SELECT Id, SurveyId FROM Collectors WHERE SurveyId = 's1' AND Id = 'c2'"));
            Assert.Equal(new[] { "Id=c1", "Id=c2" }, Query(connection, "SELECT Id FROM Collectors WHERE SurveyId = 's1' AND Id IN ('c1', 'c2')"));
            Assert.All(server.Requests, r => Assert.StartsWith("/v3/surveys/s1/collectors?", r.PathAndQuery));
            // A single response is read by its id; the condition that request does not send is applied to its rows.
            Assert.Equal(new[] { "RespondentId=r1,QuestionId=q2" }, Query(connection, "SELECT RespondentId, QuestionId FROM CustomerFeedback_Responses WHERE RespondentId = 'r1' AND QuestionId = 'q2'"));
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/surveys/s1/responses/r1/details");
        }

        [Fact]
        public void AResourceTheServiceDoesNotFindGivesNoRows()
        {
            List<string> rows = Query(Connect(), "SELECT Id, Title FROM Surveys WHERE Id = 'gone'");

            Assert.Empty(rows);
            Assert.Equal("/v3/surveys/gone", Assert.Single(server.Requests).PathAndQuery);
        }

        [Fact]
        public void WhatTheRequestDoesNotTakeIsAppliedToTheRowsOfAllPages()
        {
            pagedSurveys = true;
            SurveyMonkeyConnection connection = Connect();

            Assert.Equal(new[] { "Id=s1,Title=Pruning Poll" }, Query(connection, "SELECT Id, Title FROM Surveys WHERE Title = 'Pruning Poll'"));
            Assert.Equal(new[] { "Title=Pruning Poll", "Title=Customer Feedback", "Title=Annual Review" }, Query(connection, "SELECT Title FROM Surveys ORDER BY Title DESC"));
            Assert.Equal(new[] { "Title=Annual Review,QuestionCount=9" }, Query(connection, "SELECT Title, QuestionCount FROM Surveys WHERE QuestionCount > 4 ORDER BY QuestionCount LIMIT 1 OFFSET 1"));
            Assert.Equal(new[] { "Id=s1", "Id=s2" }, Query(connection, "SELECT Id FROM Surveys LIMIT 2"));
            Assert.Equal("The column [Colour] does not exist.", Assert.Throws<DriverException>(() => Query(connection, "SELECT Id, Colour FROM Surveys")).Message);
            Assert.All(server.Requests, r => Assert.StartsWith("/v3/surveys?", r.PathAndQuery));
        }

        [Fact]
        public void SurveysNameTheirFieldsACountReadsAllPagesAndTotalTimeKeepsItsUnit()
        {
            includedSurveys = true;
            SurveyMonkeyConnection connection = Connect();

            Assert.Equal(new[] { "Id=s1", "Id=s3" }, Query(connection, "SELECT Id FROM Surveys WHERE Category = 'community'"));
            Assert.Equal(new[] { "COUNT=3" }, Query(connection, "SELECT COUNT(*) FROM Surveys LIMIT 1"));
            Assert.Equal(new[] { "RespondentId=r1,TotalTime=100", "RespondentId=r3,TotalTime=170" },
                Query(connection, "SELECT RespondentId, TotalTime FROM CustomerFeedback_Responses WHERE TotalTimeUnit = 'minute' AND TotalTime < 3"));
            Assert.Empty(Query(connection, "SELECT RespondentId FROM CustomerFeedback_Responses WHERE TotalTimeUnit = 'minute' AND TotalTimeUnit = 'hour'"));
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/surveys/s1/responses/bulk?page=1&per_page=50&total_time_units=minute&total_time_max=3");
            Assert.Contains(server.Requests, r => r.PathAndQuery == "/v3/surveys?page=2&per_page=2&include=category,date_created,date_modified,folder_id,is_owner,language,question_count,response_count");
        }

        [Fact]
        public void OnlySelectStatementsAreSent()
        {
            var error = Assert.Throws<YL>(() => Query(Connect(), "DELETE FROM Surveys WHERE Id = 's1'"));

            Assert.Equal("The SQL statement 'DELETE' is not supported.", error.Message);
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void AQueryWithoutTheAccessTokenIsRefused()
        {
            var error = Assert.Throws<YL>(() => Query(Connect("AuthScheme=AccessToken"), "SELECT Id FROM Surveys"));

            Assert.Equal("You must provide the AccessToken for AuthScheme = AccessToken.", error.Message);
        }

        [Fact]
        public void ATimeUnitOtherThanSecondsIsLeftToLocalEvaluation()
        {
            var evaluation = new SurveyMonkeyQueryEvaluation();
            evaluation.SetConnection(Connect());

            IQueryEvaluationResult minutes = evaluation.CanExecute(new SQLQuery(SqlParser.Parse("SELECT * FROM CustomerFeedback_Responses WHERE TotalTimeUnit = 'minute'"), 1));
            IQueryEvaluationResult seconds = evaluation.CanExecute(new SQLQuery(SqlParser.Parse("SELECT * FROM CustomerFeedback_Responses WHERE TotalTimeUnit = 'second'"), 1));

            Assert.Equal(ResultInfo.Partial, minutes.GetResultInfo());
            Assert.Equal(ResultInfo.Complete, seconds.GetResultInfo());
        }
    }
}
