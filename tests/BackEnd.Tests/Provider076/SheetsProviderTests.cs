using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using EvdeFen.Sql;
using rlo220g;
using Xunit;

namespace BackEnd.Tests.Provider076
{
    /// <summary>
    /// The Google Sheets provider's statements through its data-access layer (GoogleSheetsDataAccess over its
    /// connection GoogleSheetsConnection) against a local stand-in of the Sheets and Drive services. The tests share the services'
    /// addresses, so they run one after another (one class).
    /// </summary>
    public class SheetsProviderTests
    {
        private const string Id = "1AbCdEfGhIjKlMnOpQrStUvWxYz0123456789abcdEFG";
        private const string Spreadsheet = "GET /v4/spreadsheets/" + Id;
        private const string Listing = "{\"spreadsheetId\":\"" + Id + "\",\"properties\":{\"title\":\"Budget\",\"locale\":\"en_US\"},"
            + "\"sheets\":[{\"properties\":{\"sheetId\":7,\"title\":\"Sheet1\",\"index\":0,\"gridProperties\":{\"rowCount\":1000,\"columnCount\":26}}}]}";
        private const string Header = "{\"values\":[[\"Name\",\"Amount\"],[\"Rent\",\"900\"]]}";
        private const string Options = "?valueRenderOption=FORMATTED_VALUE&dateTimeRenderOption=SERIAL_NUMBER&majorDimension=ROWS&prettyPrint=false";

        private static IDataAccess Chain(string connectionString)
        {
            return new GoogleSheetsDataAccess(new GoogleSheetsConnection(connectionString), null);
        }

        private static List<string> Run(IDataAccess chain, string sql, out int affected)
        {
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                string[] row = new string[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = Convert.ToString(result.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                }
                rows.Add(string.Join("|", row));
            }
            affected = result.GetRowsAffected();
            return rows;
        }

        [Fact]
        public void SheetsAreListedDescribedByTheirHeaderAndReadIntoRowsNumberedByRow()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing)
                    .Answer(200, "{\"values\":[[\"Name\",\"Amount\"],[\"Rent\",\"900\"],[\"Tea\",\"4\"]]}")
                    .Answer(200, "{\"range\":\"Sheet1!A1:Z1000\",\"values\":[[\"Name\",\"Amount\"],[\"Rent\",\"900\"],[],[\"Tea\",\"4\"],[\"Milk\",\"2\"]]}");
                IDataAccess chain = Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t0k");

                Assert.Contains(chain.GetTables(null, null, null, null), table => table.GetTableName() == "Budget_Sheet1" && table.GetExtraInfo("other:SheetId") == "7");
                Assert.Equal(new[] { "Id 11", "Name 16", "Amount 11" }, Array.ConvertAll(chain.GetColumns(null, null, "Budget_Sheet1", null), column => column.GetColumnName() + " " + column.GetDataType()));
                int affected;
                // The empty third row is left out; Amount < 100 is applied to the rows read, and LIMIT after it.
                Assert.Equal(new[] { "4|Tea|4" }, Run(chain, "SELECT Id, Name, Amount FROM Budget_Sheet1 WHERE Amount < 100 LIMIT 1", out affected));

                Assert.Equal(new[] {
                    Spreadsheet + "?includeGridData=false Bearer t0k",
                    Spreadsheet + "/values/'Sheet1'!A1:101" + Options + " Bearer t0k",
                    Spreadsheet + "/values/'Sheet1'!A1:ZZZ" + Options + " Bearer t0k" }, service.Requests);
            }
        }

        [Fact]
        public void ASheetWhoseTitleHoldsAQuoteIsReadByItsA1NameWithTheQuoteDoubled()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing.Replace("Sheet1", "Bob's")).Answer(200, Header).Answer(200, Header);
                int affected;

                Assert.Equal(new[] { "2|Rent" }, Run(Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t"), "SELECT Id, Name FROM [Budget_Bob's]", out affected));
                Assert.Equal(Spreadsheet + "/values/'Bob''s'!A1:ZZZ" + Options + " Bearer t", service.Requests[2]);
            }
        }

        [Fact]
        public void InsertAppendsTheValuesAndGivesTheRowNumberOfTheUpdatedRange()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing).Answer(200, Header)
                    .Answer(200, "{\"updates\":{\"updatedRange\":\"Sheet1!A5:B5\",\"updatedRows\":1,\"updatedData\":{\"range\":\"Sheet1!A5:B5\",\"values\":[[\"Tea\",\"4\"]]}}}");
                int affected;
                List<string> rows = Run(Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t"), "INSERT INTO Budget_Sheet1 (Name, Amount) VALUES ('Tea', '4')", out affected);

                Assert.Equal(1, affected);
                Assert.Equal("Tea|4|5", Assert.Single(rows));
                Assert.Equal("POST /v4/spreadsheets/" + Id + "/values/'Sheet1'!A1:101:append?valueInputOption=RAW&responseValueRenderOption=FORMATTED_VALUE"
                    + "&responseDateTimeRenderOption=SERIAL_NUMBER&includeValuesInResponse=True&insertDataOption=OVERWRITE Bearer t {\"range\":\"'Sheet1'!A1:101\",\"values\":[[\"Tea\",4]]}", service.Requests[2]);
            }
        }

        [Fact]
        public void InsertSendsTheValuesOfNumberAndBooleanColumnsAsJsonNumbersAndBooleans()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing).Answer(200, "{\"values\":[[\"Fruit\",\"Qty\",\"Price\",\"Picked\",\"Ripe\"],[\"Pear\",\"5\",\"1.5\",\"2025-01-02\",\"TRUE\"]]}")
                    .Answer(200, "{\"updates\":{\"updatedRange\":\"Sheet1!A3:D3\",\"updatedRows\":1,\"updatedData\":{\"range\":\"Sheet1!A3:D3\",\"values\":[[\"Apple\",\"12\"]]}}}");
                int affected;
                Run(Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t"), "INSERT INTO Budget_Sheet1 (Fruit, Qty, Price, Picked, Ripe) VALUES ('Apple', 12, 2.5, '2025-03-01', true)", out affected);

                // With valueInputOption=RAW a JSON string would be stored as text: the Int32 and Double columns go as numbers, the Boolean one as a boolean.
                Assert.EndsWith("{\"range\":\"'Sheet1'!A1:101\",\"values\":[[\"Apple\",12,2.5,\"2025-03-01T00:00:00\",true]]}", service.Requests[2]);
            }
        }

        [Fact]
        public void DeletingTheLastRowOfASheetWritesAnEmptyRowFirstAndDeletesAgain()
        {
            using (SheetsService service = new SheetsService())
            {
                string refusal = "{\"error\":{\"code\":400,\"message\":\"Invalid requests[0].deleteDimension: You can't delete all the rows on the sheet.\",\"status\":\"INVALID_ARGUMENT\"}}";
                service.Answer(200, Listing).Answer(200, Header).Answer(200, Header)
                    .Answer(400, refusal)
                    .Answer(200, "{\"updates\":{\"updatedRange\":\"Sheet1!A3:B3\",\"updatedRows\":1}}")
                    .Answer(200, "{\"replies\":[{}]}");
                int affected;
                Run(Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t"), "DELETE FROM Budget_Sheet1 WHERE Id = 2", out affected);

                string delete = "POST /v4/spreadsheets/" + Id + ":batchUpdate Bearer t {\"requests\":[{\"deleteDimension\":{\"range\":{\"sheetId\":7,\"dimension\":\"ROWS\",\"startIndex\":1,\"endIndex\":2}}}]}";
                Assert.Equal(1, affected);
                Assert.Equal(delete, service.Requests[3]);
                Assert.StartsWith("POST /v4/spreadsheets/" + Id + "/values/'Sheet1'!A1:50:append?", service.Requests[4]);
                Assert.EndsWith("{\"range\":\"'Sheet1'!A1:50\",\"values\":[[\"\",\"\"]]}", service.Requests[4]);
                Assert.Equal(delete, service.Requests[5]);
            }
        }

        [Fact]
        public void SpreadsheetsAreSearchedInDriveByNameFollowingThePageTokens()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, "{\"nextPageToken\":\"p2\",\"files\":[{\"id\":\"s1\",\"name\":\"Budget\",\"owners\":[{\"displayName\":\"Ann\",\"emailAddress\":\"ann@x.org\"}],\"parents\":[\"f1\",\"f2\"]}]}")
                    .Answer(200, "{\"files\":[{\"id\":\"s2\",\"name\":\"Budget\"}]}");
                int affected;
                List<string> rows = Run(Chain("OAuthAccessToken=t"), "SELECT Id, OwnerEmail, ParentIds FROM Spreadsheets WHERE Name = 'Budget'", out affected);

                Assert.Equal(new[] { "s1|ann@x.org|f1,f2", "s2||" }, rows);
                string search = "GET /drive/v3/files?q=trashed=false and mimeType='application/vnd.google-apps.spreadsheet' and name = 'Budget'&fields=*&pageSize=1000";
                Assert.Equal(new[] { search + " Bearer t", search + "&pageToken=p2 Bearer t" }, service.Requests);
            }
        }

        [Fact]
        public void FoldersGiveTheirModifiedTimeAndSendAConditionOnItInDrivesDateForm()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, "{\"files\":[{\"id\":\"fo1\",\"name\":\"Reports\",\"modifiedTime\":\"2025-01-05T10:00:00.000Z\"}]}");
                int affected;

                Assert.Equal(new[] { "fo1|01/05/2025 10:00:00" }, Run(Chain("OAuthAccessToken=t"), "SELECT Id, ModifiedTime FROM Folders WHERE ModifiedTime > '2025-01-01'", out affected));
                Assert.Contains("q=(trashed=false) and (mimeType='application/vnd.google-apps.folder') and modifiedTime > '2025-01-01T00:00:00'&", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void AFolderSearchSendsTheQueryInputAndFiltersTheRowsByTheRestOfTheWhere()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, "{\"files\":[{\"id\":\"fo1\",\"name\":\"Reports\",\"starred\":true},{\"id\":\"fo2\",\"name\":\"Report drafts\",\"starred\":false}]}");
                int affected;

                Assert.Equal(new[] { "fo1" }, Run(Chain("OAuthAccessToken=t"), "SELECT Id FROM Folders WHERE Query = 'name contains ''Report''' AND Starred = true", out affected));
                Assert.StartsWith("GET /drive/v3/files?q=name contains 'Report'&fields=*", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void AFolderSearchReadsOneSharedDriveOnlyForAnEqualityEveryRowMustMeet()
        {
            using (SheetsService service = new SheetsService())
            {
                string files = "{\"files\":[{\"id\":\"fo1\",\"name\":\"Reports\",\"driveId\":\"d1\"},{\"id\":\"fo2\",\"name\":\"Archive\",\"driveId\":\"d2\"}]}";
                service.Answer(200, files).Answer(200, files);
                IDataAccess chain = Chain("OAuthAccessToken=t");
                int affected;

                Assert.Equal(new[] { "fo1" }, Run(chain, "SELECT Id FROM Folders WHERE TeamDriveId = 'd1'", out affected));
                Assert.Contains("&corpora=drive&driveId=d1&", service.Requests[0]);
                // <> names the folders of other drives: no drive is read alone, and the condition is applied to the rows.
                Assert.Equal(new[] { "fo2" }, Run(chain, "SELECT Id FROM Folders WHERE TeamDriveId <> 'd1'", out affected));
                Assert.DoesNotContain("driveId=", service.Requests[1]);
            }
        }

        private const string Fruits = "{\"values\":[[\"Fruit\",\"Amount\",\"Organic\",\"Notes\"],[\"Plum\",\"12\",\"TRUE\",\"sweet\"],[\"Apricot\",\"3\",\"FALSE\",\"\"],[\"Fig\",\"7\",\"TRUE\",\"dry\"]]}";

        [Fact]
        public void ReadsApplyTheWholeSelectToTypedRowsAndSendOnlyExactConditions()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing).Answer(200, Fruits).Answer(200, Fruits).Answer(200, Fruits).Answer(200, Fruits).Answer(200, Fruits).Answer(200, Fruits)
                    .Answer(200, "{\"nextPageToken\":\"p2\",\"files\":[{\"id\":\"s1\",\"name\":\"Budget\"},{\"id\":\"s2\",\"name\":\"Plan\"}]}")
                    .Answer(200, "{\"files\":[{\"id\":\"s3\",\"name\":\"Budget 2024\"}]}");
                IDataAccess chain = Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t");
                int affected;

                Assert.Equal(new[] { "Plum|12", "Fig|7" }, Run(chain, "SELECT Fruit, Amount AS A FROM Budget_Sheet1 WHERE Organic = true ORDER BY 2 DESC", out affected));
                Assert.Equal(new[] { "Plum", "Fig" }, Run(chain, "SELECT Fruit FROM Budget_Sheet1 WHERE Notes IS NOT NULL", out affected));
                Assert.Equal(new[] { "3|Apricot" }, Run(chain, "SELECT Id, Fruit FROM Budget_Sheet1 ORDER BY Amount LIMIT 1", out affected));
                Assert.Equal(new[] { "2" }, Run(chain, "SELECT COUNT(*) FROM Budget_Sheet1 WHERE Amount > 5", out affected));
                Assert.Contains("[Colour]", Assert.ThrowsAny<Exception>(() => Run(chain, "SELECT * FROM Budget_Sheet1 WHERE Colour = 'red'", out affected)).Message);
                Assert.Equal(new[] { "s1", "s3" }, Run(Chain("OAuthAccessToken=t"), "SELECT Id FROM Spreadsheets WHERE Name LIKE 'Budget%'", out affected));
                Assert.EndsWith("q=trashed=false and mimeType='application/vnd.google-apps.spreadsheet'&fields=*&pageSize=1000&pageToken=p2 Bearer t", service.Requests[8]);
            }
        }

        [Fact]
        public void DeleteChangesOnlyTheRowsItsWholeWhereNamesHighestFirst()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing).Answer(200, Fruits).Answer(200, Fruits).Answer(200, Fruits)
                    .Answer(200, "{\"replies\":[{}]}").Answer(200, "{\"replies\":[{}]}");
                IDataAccess chain = Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t0k");
                int affected;

                Assert.Empty(Run(chain, "DELETE FROM Budget_Sheet1 WHERE Id = 2 AND Fruit = 'Fig'", out affected));
                Assert.Equal(0, affected);
                Assert.Equal(new[] { "4", "3" }, Run(chain, "DELETE FROM Budget_Sheet1 WHERE Id IN (3, 4) OR Id > 9", out affected));
                Assert.Equal(2, affected);
                Assert.Equal(6, service.Requests.Count);
                Assert.EndsWith("\"startIndex\":3,\"endIndex\":4}}}]}", service.Requests[4]);
                Assert.EndsWith("\"startIndex\":2,\"endIndex\":3}}}]}", service.Requests[5]);
                Assert.Equal("[id] column is required in the WHERE clause in order to perform this operation", Assert.Throws<Tn>(() => Run(chain, "DELETE FROM Budget_Sheet1", out affected)).Message);
            }
        }

        [Fact]
        public void DeleteByTheHeaderRowsKeyDeletesNothingOnTheWholeSheetReadFirst()
        {
            using (SheetsService service = new SheetsService())
            {
                string grid = "{\"values\":[[\"Fruit\",\"Amount\"],[\"Plum\",\"12\"],[],[\"Fig\",\"7\"]]}";
                service.Answer(200, Listing).Answer(200, grid).Answer(200, grid);
                IDataAccess chain = Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t;DefineTables=Top=Budget_Sheet1!A1:B2");
                int affected;

                // Id 1 is the header row, not a row of the table: nothing is deleted.
                Run(chain, "DELETE FROM Budget_Sheet1 WHERE Id = 1", out affected);
                Assert.Equal(0, affected);
                Assert.Equal(3, service.Requests.Count);
                Assert.Contains("/values/'Sheet1'!A1:ZZZ?", service.Requests[2]);
            }
        }

        [Fact]
        public void AProcedureRunsTheOperationItsScriptSets()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, "{\"replies\":[{\"addSheet\":{\"properties\":{\"sheetId\":42,\"title\":\"New\"}}}]}");
                int affected;
                List<string> rows = Run(Chain("OAuthAccessToken=t"), "EXEC AddSheet @SpreadsheetId = 'abc', @Title = 'New', @RowCount = 10", out affected);

                Assert.Equal("42|True", Assert.Single(rows));
                Assert.Equal("The input [SpreadsheetId] is required.", Assert.Throws<Tn>(() => Run(Chain("OAuthAccessToken=t"), "EXEC AddSheet @Title = 'New'", out affected)).Message);
                Assert.Equal("POST /v4/spreadsheets/abc:batchUpdate Bearer t {\"requests\":[{\"addSheet\":{\"properties\":{\"title\":\"New\",\"sheetType\":\"GRID\",\"gridProperties\":{\"rowCount\":10}}}}]}", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void AThrottledListingIsTriedAgainThenRefusedWithAdvice()
        {
            using (SheetsService service = new SheetsService())
            {
                string throttled = "{\"error\":{\"code\":429,\"message\":\"Quota exceeded\",\"status\":\"RESOURCE_EXHAUSTED\"}}";
                service.Answer(429, throttled).Answer(429, throttled);
                IDataAccess chain = Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t;RetryWaitTime=10;MaximumRequestRetries=1");

                Assert.Equal("Use Spreadsheet/Folder connection property to avoid 429 and list subset of sheets", Assert.Throws<Tn>(() => chain.GetTables(null, null, null, null)).Message);
                Assert.Equal(2, service.Requests.Count);
            }
        }

        [Fact]
        public void AnApiKeyListsTheSheetsOfTheSpreadsheetIdsGiven()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing);

                Assert.Contains(Chain("SpreadsheetId=" + Id + ";APIKey=k").GetTables(null, null, null, null), table => table.GetTableName() == "Budget_Sheet1");
                Assert.StartsWith(Spreadsheet + "?includeGridData=false&key=k", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void StatementsTheProviderRefusesFailBeforeTheirRequest()
        {
            using (SheetsService service = new SheetsService())
            {
                service.Answer(200, Listing).Answer(200, Header);
                IDataAccess chain = Chain("SpreadsheetId=" + Id + ";OAuthAccessToken=t");
                int affected;

                Assert.Equal("Inserts with ID is not supported", Assert.Throws<Tn>(() => Run(chain, "INSERT INTO Budget_Sheet1 (Id, Name) VALUES ('9', 'x')", out affected)).Message);
                Assert.Equal("The column [Nope] does not exist", Assert.Throws<Tn>(() => Run(chain, "SELECT Nope FROM Budget_Sheet1", out affected)).Message);
                Assert.Equal("You must specify at least one Spreadsheet Id while using the APIKey authentication.", Assert.Throws<Tn>(() => Chain("APIKey=k").GetTables(null, null, null, null)).Message);
                Assert.Equal("The table [Spreadsheets] does not support DELETE.", Assert.Throws<Tn>(() => Run(chain, "DELETE FROM Spreadsheets WHERE Id = 's1'", out affected)).Message);
                Assert.Equal(2, service.Requests.Count);
            }
        }

        [Fact]
        public void ZeroPaddingAddsNoBlockToAnInputOfWholeBlocks()
        {
            byte[] key = new byte[16], iv = new byte[16], plain = new byte[32];
            plain[0] = 7;
            using (Aes aes = Aes.Create())
            {
                aes.Padding = PaddingMode.Zeros;
                byte[] expected = aes.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, 32);

                Assert.Equal(expected, new Ylm(key, iv, CipherMode.CBC, PaddingMode.Zeros, 128).TransformFinalBlock(plain, 0, 32));
            }
        }
    }
}
