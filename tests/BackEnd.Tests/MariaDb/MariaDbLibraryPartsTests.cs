using System;
using System.Collections.Generic;
using System.Data.CData.MariaDB;
using System.IO;
using System.Text;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using sr240k;
using Xunit;

namespace BackEnd.Tests.MariaDb
{
    /// <summary>
    /// The MariaDB provider's public connection-string builder, its statement reader and date-function
    /// rewriter, its AWS request signer and sign-in schemes (Cognito refused, STS temporary
    /// credentials read from the service's XML reply) and its EDI schema builder reading a JSON
    /// schema; no database server is needed.
    /// </summary>
    public class MariaDbLibraryPartsTests
    {
        /// <summary>A host connection for the AWS sign-in schemes: its settings by name.</summary>
        private sealed class AwsConnection : rr
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public AwsConnection(params string[] nameValue)
            {
                for (int i = 0; i < nameValue.Length; i += 2)
                {
                    values[nameValue[i]] = nameValue[i + 1];
                }
            }

            public ValueConverter mk() { return null; }
            public ValueConverter mh() { return null; }
            public string OK() { return null; }
            public INumericTypeSizes OE() { return null; }
            public bool DW(string name, bool defaultValue) { string v; return values.TryGetValue(name, out v) ? bool.Parse(v) : defaultValue; }
            public string GetCatalogName() { return null; }
            public string GetSchemaName() { return null; }
            public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(values.Keys); }
            public string GetConnectionProperty(string name) { string v; return values.TryGetValue(name, out v) ? v : null; }
            public void SetConnectionProperty(string name, string value) { values[name] = value; }
            public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }
            public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[0]; }
            public TableInfo[] GetTables(string catalog, string schema, string table) { return new TableInfo[0]; }
            public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
            public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return new ColumnInfo[0]; }
            public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
            public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
            public object GetDbOption(DbOptions option) { return option == DbOptions.Dialect ? "MySQL" : null; }
            public void RegisterFunction(IFunction function) { }
            public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
            public ILogger GetLogger() { return null; }
        }

        [Fact]
        public void AConnectionStringIsBuiltAndReadBack()
        {
            MariaDBConnectionStringBuilder built = new MariaDBConnectionStringBuilder();
            built.Server = "db.example";
            built.Port = "3307";
            built.User = "app";
            built.Password = "p;w=1";
            built.UseSSL = false;
            built.Timeout = 45;
            built.PoolMaxSize = 5;
            built["Zero Dates To Null"] = "true";

            MariaDBConnectionStringBuilder read = new MariaDBConnectionStringBuilder(built.ConnectionString);

            Assert.Equal("db.example", read.Server);
            Assert.Equal("3307", read.Port);
            Assert.Equal("app", read.User);
            Assert.Equal("p;w=1", read.Password);
            Assert.False(read.UseSSL);
            Assert.Equal(45, read.Timeout);
            Assert.Equal(5, read.PoolMaxSize);
            Assert.True(read.ZeroDatesToNull);
            Assert.Equal("3307", read["port"]);
            Assert.Throws<ArgumentException>(() => read["No Such Setting"] = "x");
        }

        [Fact]
        public void DateFunctionsAreRewrittenIntoTheServersForms()
        {
            AwsConnection connection = new AwsConnection();
            SqlStatement statement = new DefaultStatementSource(connection).UB().Parse(
                "SELECT DATEADD(day, 3, created) AS due, DATEDIFF(minute, created, shipped) AS waited FROM orders");

            new MariaDBSqlRewriter().Rewrite(connection, statement);

            string sql = SqlBuilder.CreateBuilder("MySQL").Build(statement);
            Assert.Contains("DATE_ADD(`created`, INTERVAL 3 DAY) AS `due`", sql);
            Assert.Contains("1440 * DATEDIFF(`shipped`, `created`) AS `waited`", sql);
        }

        [Fact]
        public void MillisecondsAreRewrittenAsMicrosecondsOfTheSameLength()
        {
            AwsConnection connection = new AwsConnection();
            SqlStatement statement = new DefaultStatementSource(connection).UB().Parse(
                "SELECT DATEADD(millisecond, 5, created) AS due, {fn TIMESTAMPADD(SQL_TSI_FRAC_SECOND, 7, created)} AS later FROM orders");

            new MariaDBSqlRewriter().Rewrite(connection, statement);

            string sql = SqlBuilder.CreateBuilder("MySQL").Build(statement);
            Assert.Contains("DATE_ADD(`created`, INTERVAL (5 * 1000) MICROSECOND) AS `due`", sql);
            Assert.Contains("TIMESTAMPADD(MICROSECOND, 7, `created`)", sql);
        }

        [Fact]
        public void CognitoSignInIsRefusedWithItsError()
        {
            AwsConnection connection = new AwsConnection("AuthScheme", "AwsCognitoSrp", "User", "u", "Password", "p");
            CognitoTokenProviderFactory scheme = new CognitoTokenProviderFactory();
            Assert.True(scheme.Fr(connection));

            InvalidOperationException refused = Assert.Throws<InvalidOperationException>(() => scheme.Bs().jW(new qrJ(connection, null)));

            Assert.Contains("Cognito sign-in is not available", refused.Message);
        }

        [Fact]
        public void ARequestIsSignedAsAwsSignatureVersion4SignsIt()
        {
            // AWS's Signature Version 4 test suite, "get-vanilla".
            CaseInsensitiveValues headers = new CaseInsensitiveValues();
            headers.S("X-Amz-Date", "20150830T123600Z");

            string authorization = AwsSignerUtils.FormatAwsAuthorization("service", "AKIDEXAMPLE", "wJalrXUtnFEMI/K7MDENG+bPxRfiCYEXAMPLEKEY",
                YH.K("20150830T123600Z", "yyyyMMdd'T'HHmmss'Z'"), "us-east-1", "GET", "https://example.amazonaws.com/", "", headers);

            Assert.Equal("AWS4-HMAC-SHA256 Credential=AKIDEXAMPLE/20150830/us-east-1/service/aws4_request, SignedHeaders=host;x-amz-date, "
                + "Signature=5fa00fa31553b73ebf1942676e86291e8372ff2a2260956d9b8aae1d763fbf31", authorization);
        }

        [Fact]
        public void TemporaryCredentialsAreReadFromTheStsXmlReply()
        {
            string reply = "<AssumeRoleResponse xmlns=\"https://sts.amazonaws.com/doc/2011-06-15/\"><AssumeRoleResult><Credentials>"
                + "<AccessKeyId>ASIATEMP</AccessKeyId><SecretAccessKey>temp-secret</SecretAccessKey>"
                + "<SessionToken>session-token</SessionToken><Expiration>2030-01-01T00:00:00Z</Expiration>"
                + "</Credentials></AssumeRoleResult></AssumeRoleResponse>";
            using (LocalHttpServer sts = new LocalHttpServer(r => new LocalHttpServer.Reply { ContentType = "text/xml", Body = reply }))
            {
                AwsConnection connection = new AwsConnection("AuthScheme", "AwsIAMRoles", "AccessKey", "AKIDEXAMPLE",
                    "SecretKey", "long-term-secret", "RoleARN", "arn:aws:iam::123456789012:role/reader",
                    "Region", "eu-west-1", "STSEndpointOverride", sts.BaseUrl);
                TemporaryCredentialProvider scheme = new TemporaryCredentialProvider();
                Assert.True(scheme.Fr(connection));
                qrJ context = new qrJ(connection, null);

                scheme.Bs().jW(context);

                Assert.Equal("ASIATEMP", context.XI().Xm("AccessKey"));
                Assert.Equal("temp-secret", context.XI().Xm("SecretKey"));
                Assert.Equal("session-token", context.XI().Xm("SecurityToken"));
                LocalHttpServer.Request sent = Assert.Single(sts.Requests);
                Assert.Contains("Action=AssumeRole", sent.Body);
                Assert.StartsWith("AWS4-HMAC-SHA256 Credential=AKIDEXAMPLE/", sent.Headers["Authorization"]);
                Assert.Contains("/eu-west-1/sts/aws4_request, SignedHeaders=content-type;host;x-amz-date, Signature=", sent.Headers["Authorization"]);
            }
        }

        [Fact]
        public void AnEdiSchemaIsBuiltFromItsJsonDefinition()
        {
            string json = "{ \"standard\": \"X12\", \"version\": \"004010\","
                + " \"structure\": [ { \"segment\": \"ST\", \"min\": 1, \"max\": 1 },"
                + " { \"loop\": \"N1\", \"min\": 0, \"max\": 200, \"children\": [ { \"segment\": \"N1\", \"min\": 1, \"max\": 1 } ] } ],"
                + " \"segments\": { \"ST\": { \"description\": \"Transaction Set Header\", \"maxUse\": 1, \"fields\": ["
                + " { \"id\": \"ST01\", \"type\": \"ID\", \"min\": 3, \"max\": 3, \"required\": true, \"codes\": { \"id\": \"143\", \"values\": [ \"850\" ] } },"
                + " { \"id\": \"ST02\", \"type\": \"AN\", \"min\": 4, \"max\": 9, \"required\": true } ] },"
                + " \"N1\": { \"maxUse\": 1, \"fields\": [ { \"id\": \"N101\", \"type\": \"ID\", \"min\": 2, \"max\": 3, \"repeat\": 2 } ] } } }";

            XSS schema = new XYD().G(null, new JsonStream(json), null);

            Assert.Equal("X12_004010_JSON", schema.J());
            XSX st = schema.u("ST");
            Assert.Equal(2, st.K());
            Assert.Equal(3, ((XYU)st.d(0)).VTX());
            Assert.Equal(2, schema.u("N1").K());
            Assert.Equal("{ N1[0,200] }", schema.C(0).ToString());
        }

        /// <summary>A JSON text to read.</summary>
        private sealed class JsonStream : ASZ
        {
            public JsonStream(string text) : base(new MemoryStream(Encoding.UTF8.GetBytes(text)))
            {
            }
        }
    }
}
