using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Security.BlockCipher;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider087 {
	/// <summary>
	/// The Quandl provider of part 087, behind its licence check (through its internal classes). The network is not
	/// reached: the connection's Send is answered from the texts a test gives, by URL, and records what was asked.
	/// </summary>
	public class QuandlProviderTests {
		private sealed class AnsweringConnection : ProviderConnection {
			public readonly Dictionary<string, KeyValuePair<int, byte[]>> Answers = new Dictionary<string, KeyValuePair<int, byte[]>>();
			public readonly List<string> Requests = new List<string>();

			public AnsweringConnection(string connectionString) : base(connectionString) {
			}

			public void Answer(string url, int status, string text) {
				Answers[url] = new KeyValuePair<int, byte[]>(status, Encoding.UTF8.GetBytes(text));
			}

			protected internal override byte[] Send(DataNode options, out int status) {
				string url = options.xE("url");
				Requests.Add(url);
				KeyValuePair<int, byte[]> answer = Answers[url];
				status = answer.Key;
				return answer.Value;
			}
		}

		private const string Api = "https://www.quandl.com/api/v3/";

		[Fact]
		public void SchemaReadersListTheDatabasesViewsAndADatasetsColumns() {
			AnsweringConnection connection = new AnsweringConnection("APIKey=k1;DatabaseCode=EOD");
			connection.Answers[Api + "databases/EOD/metadata.json?api_key=k1"] = new KeyValuePair<int, byte[]>(200, Zip("code,name,description\nAAPL,Apple,\"Prices, daily\"\nMSFT,Microsoft,Prices\n"));
			connection.Answer(Api + "datasets/EOD/AAPL/metadata?api_key=k1", 200,
				"{\"dataset\":{\"dataset_code\":\"AAPL\",\"database_code\":\"EOD\",\"column_names\":[\"date\",\"open\",\"Close\",\"close\"],\"newest_available_date\":\"2020-01-31\"}}");

			TableInfo[] views = connection.GetViews(null, null, null);
			Assert.Equal(new[] { "AAPL VIEW", "MSFT VIEW" }, views.Select(v => v.GetTableName() + " " + v.GetTableType()));

			ColumnInfo[] columns = connection.GetColumns(null, null, "AAPL");
			Assert.Equal(new[] { "date Date", "open Double", "Close Double", "close2 Double", "Collapse String", "Transform String" },
				columns.Select(c => c.GetColumnName() + " " + (System.Data.DbType)c.GetDataType()));
			Assert.True(columns[4].GetIsHidden());
			Assert.Equal("none,daily,weekly,monthly,quarterly,annual", columns[4].GetExtraInfo("values"));
			Assert.Equal(2, connection.Requests.Count);
		}

		[Fact]
		public void WithoutADatabaseCodeTheFirstDatabaseIsAskedForOnceAndKeptOnTheConnection() {
			AnsweringConnection connection = new AnsweringConnection("APIKey=k2");
			connection.Answer(Api + "databases?api_key=k2&per_page=1", 200, "{\"databases\":[{\"id\":1,\"database_code\":\"FRED\"}]}");
			connection.Answer(Api + "databases/FRED/metadata.json?api_key=k2", 200, "code,name\nGDP,Gross domestic product\n");

			connection.GetViews(null, null, null);
			Assert.Equal("GDP", connection.GetViews(null, null, null).Single().GetTableName());
			Assert.Equal(1, connection.Requests.Count(r => r.Contains("per_page=1")));
		}

		[Fact]
		public void AnUnknownDatasetFailsWithTheServicesMessage() {
			AnsweringConnection connection = new AnsweringConnection("APIKey=k3;DatabaseCode=EOD");
			connection.Answer(Api + "datasets/EOD/NOPE/metadata?api_key=k3", 404,
				"{\"quandl_error\":{\"code\":\"QECx02\",\"message\":\"You have submitted an incorrect Quandl code.\"}}");

			ProviderException error = Assert.Throws<ProviderException>(() => connection.GetColumns(null, null, "NOPE"));
			Assert.Equal("You have submitted an incorrect Quandl code.", error.Message);
		}

		[Fact]
		public void TheWikiDatabaseNeedsItsViewsListedAndSendsNoRequestForThem() {
			AnsweringConnection missing = new AnsweringConnection("DatabaseCode=WIKI");
			Assert.Contains("Views connection property is required", Assert.Throws<ProviderException>(() => missing.GetViews(null, null, null)).Message);

			AnsweringConnection listed = new AnsweringConnection("DatabaseCode=WIKI;Views=AAPL, IBM");
			Assert.Equal(new[] { "AAPL", "IBM" }, listed.GetViews(null, null, null).Select(v => v.GetTableName()));
			Assert.Empty(listed.Requests);
		}

		[Fact]
		public void TheLicenceCheckLetsNoKeyPass() {
			Assert.Null(ProviderInfo.GetSettingValue("SNO"));
			Assert.Throws<ProviderException>(() => LicenseHelper.I("product-key", "runtime-key", "oem-key"));
			Assert.False(ProviderInfo.GetConfig().Licensed);
		}

		[Fact]
		public void TheHostingNamePicksItsSettingsCatalog() {
			Assert.IsType<ConnectionPropertyCatalog2>(ProviderInfo.CreateProviderHandle("CloudHub").Metadata);
			Assert.Equal("NONE,TUNNEL,SOCKS4,SOCKS5", ProviderInfo.CreateProviderHandle("arcesb").Find("FirewallType")[4]);
			Assert.Null(ProviderInfo.CreateProviderHandle("unknown"));
		}

		[Fact]
		public void TheTwofishTransformDecryptsTheKnownAnswerAndCbcWithPadding() {
			byte[] zeros = new byte[16];
			BlockCipherTransform ecb = new BlockCipherTransform(zeros, null, CipherMode.ECB, PaddingMode.None, 128);
			Assert.Equal(zeros, ecb.TransformFinalBlock(Hex("9F589F5CF6122C32B6BFEC2F2AE8C35A"), 0, 16));

			// CBC: the block "plain" ^ IV, padded to 16 bytes with PKCS#7, was encrypted with CipherCore.
			byte[] key = Encoding.ASCII.GetBytes("0123456789abcdef0123456789abcdef");
			byte[] iv = Encoding.ASCII.GetBytes("fedcba9876543210");
			uint[] subKeys = new uint[40], sBoxes = new uint[1024];
			CipherCore.ExpandKey(key, subKeys, sBoxes);
			byte[] block = Encoding.ASCII.GetBytes("plain\u000b\u000b\u000b\u000b\u000b\u000b\u000b\u000b\u000b\u000b\u000b");
			for (int i = 0; i < 16; i++) {
				block[i] ^= iv[i];
			}
			CipherCore.EncryptBlock(block, subKeys, sBoxes);
			BlockCipherTransform cbc = new BlockCipherTransform(key, iv, CipherMode.CBC, PaddingMode.PKCS7, 128);
			Assert.Equal("plain", Encoding.ASCII.GetString(cbc.TransformFinalBlock(block, 0, 16)));
		}

		[Fact]
		public void APemCertificateAndItsKeyParseIntoCertificateKeyAndPfx() {
			ParseSink sink = new ParseSink();
			int[] format = new int[1];
			InputParser.ParseInput(sink, Encoding.ASCII.GetBytes(Cert + "\n" + Key + "\n"), "secret", null, null, format);

			Assert.Equal(7, format[0]);
			Assert.Contains("CN=quandl.test", sink.Results[0].x.Certificate.Subject);
			Assert.True(sink.Results[1].F.HasPrivate);
			Assert.NotNull(sink.Results[2].I);
		}

		[Fact]
		public void InputThatNoFormatReadsGivesNoResult() {
			ParseSink sink = new ParseSink();
			ProgressLogger logger = new ProgressLogger();
			InputParser.ParseInput(sink, Encoding.ASCII.GetBytes("not a key"), null, logger, null, null);
			Assert.Equal(0, sink.Results.Size());
			Assert.Contains("All attempts to parse the input data failed.", logger.Text.ToString());
		}

		private const string Cert = "-----BEGIN CERTIFICATE-----\nMIICCjCCAXOgAwIBAgIUBHu6YLrZIucIpxCrdmqPDO2DuDEwDQYJKoZIhvcNAQEL\nBQAwFjEUMBIGA1UEAwwLcXVhbmRsLnRlc3QwIBcNMjYxMjEzMTc1MjAyWhgPMjEy\nNjExMTkxNzUyMDJaMBYxFDASBgNVBAMMC3F1YW5kbC50ZXN0MIGfMA0GCSqGSIb3\nDQEBAQUAA4GNADCBiQKBgQCYjINwqPt+8PSvC2NVxLXfWaqxX1QSjqilTA1nbPhL\nwbxfZPPinac9FEmJd0PZgdj0WHDI9yBhZxvJbrOGyIItx2ZeBwsQZZSPjh4TnjJg\nAv0LFAe35i3dY+yJpvOcCOTGK6+MKVY1RgeNKm9OHAy3r8IRGezc3rTwnEYJ7UTZ\nSwIDAQABo1MwUTAdBgNVHQ4EFgQUUQvxZjF+gAZV3bX2oy0+8cteiLkwHwYDVR0j\nBBgwFoAUUQvxZjF+gAZV3bX2oy0+8cteiLkwDwYDVR0TAQH/BAUwAwEB/zANBgkq\nhkiG9w0BAQsFAAOBgQAxD1j8wMeCEgXi6VWsZ9As610YEy3RfQQZMwg8JLuBJwrD\n/UAcxsimp+o3IDgfJa68DTGdCwgIEgjP7uJ/XLi8tcZayCj4jZ1eNrvpQ1mwm1UR\ntbWt2mywNlLO9GE8GotcvCas5i7+gNA8XiMiSvUqK2nlckkoFb7WtCLtb7Y6Tw==\n-----END CERTIFICATE-----";
		private const string Key = "-----BEGIN PRIVATE KEY-----\nMIICdwIBADANBgkqhkiG9w0BAQEFAASCAmEwggJdAgEAAoGBAJiMg3Co+37w9K8L\nY1XEtd9ZqrFfVBKOqKVMDWds+EvBvF9k8+Kdpz0USYl3Q9mB2PRYcMj3IGFnG8lu\ns4bIgi3HZl4HCxBllI+OHhOeMmAC/QsUB7fmLd1j7Imm85wI5MYrr4wpVjVGB40q\nb04cDLevwhEZ7NzetPCcRgntRNlLAgMBAAECgYA1OrKSmSRIgyOeAMdEokMkEFGz\nWqQnZYgLRaJXuHpbVNq6HqvLI1+7vFx8jxUpzFk7ybBxL2opEqVrgCk8mrJxZP0O\nSKwpojjlvB6qzogSkmftXuvioZ72h3M7JyvBeAhlebekdPCGeq1AQ494cRDlclWP\n9MDz8Je3uqi8F+0mgQJBAMXozltgSyzFbhA3RJtxU3C+AmicpETd3yPkOGrztFfK\nucEV/sGMTxSqdoqeNcpKR9bbVFLS+sUTM9xIglYl5FsCQQDFU0DirDjnSJI7ttFe\n4GHB6FhBGXjykWnIGGiU/Lf1xX1HqO6Rmdutww+4InU6rvmM7EOrjVCkOc1hi/wY\n4DHRAkEAj3Gu6AICWr/6h1xXqMbZ8JR30HUAhz29Nxl6XuKmqx8vxah4jrZwtwza\ngJwtZqKyMSOlmaZ7xg2mABq6BVDPkwJATnhTH1E5t9AGRzTmggJdHc2V+x10GZJ2\nLJp4THdLeLM2pN6rML+suqcNgz5AvDuFBeOW7Yve+8/4usf+Uq4lYQJBAJYPKkBz\nuOJm4a33YUjkCAzBc8Wn2hMZQkdIUrJ2qCKLNUs1OirH7nP0Q/GSU2Pw3F6zZFZu\n1wghHkcUIUdF11A=\n-----END PRIVATE KEY-----";

		private static byte[] Zip(string text) {
			MemoryStream stream = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
			using (StreamWriter writer = new StreamWriter(archive.CreateEntry("EOD_metadata.csv").Open())) {
				writer.Write(text);
			}
			return stream.ToArray();
		}

		private static byte[] Hex(string hex) {
			return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
		}
	}
}
