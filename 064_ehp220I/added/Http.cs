using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ehp220I
{
	/// <summary>
	/// The request builder: sends the request its settings describe (url, requesttype, postdata; token as the
	/// Authorization header, x-ms-date, x-ms-version, partitionkey, x-ms-max-item-count, x-ms-continuation,
	/// x-ms-session-token, enablecrosspartition, x-ms-documentdb-isquery, partitionid as the service's headers; the
	/// content type from contenttype, content-type or the operation's settings; Timeout in seconds, 0 for none) and
	/// reads the response: to its reader when it has one, else the records at repeatelementxpath (JsonRecords) go to
	/// the context one by one. With
	/// pushedItems set, the last row carries the next page's mark (rows@next: the continuation and the number of items
	/// given so far). Y is the response's continuation, f its request charge, q its session token, N how many records
	/// it held, cnx its headers; a failed request is an error with the text at the error paths (errorxpath), unless
	/// the operation's settings ignore errors (G then tells).
	/// </summary>
	internal class RequestBuilder : IOperation
	{
		private static readonly string[][] Headers = new string[][] {
			new string[] { "x-ms-date", "x-ms-date" },
			new string[] { "x-ms-version", "x-ms-version" },
			new string[] { "partitionkey", "x-ms-documentdb-partitionkey" },
			new string[] { "x-ms-max-item-count", "x-ms-max-item-count" },
			new string[] { "x-ms-continuation", "x-ms-continuation" },
			new string[] { "x-ms-session-token", "x-ms-session-token" },
			new string[] { "enablecrosspartition", "x-ms-documentdb-query-enablecrosspartition" },
			new string[] { "x-ms-documentdb-isquery", "x-ms-documentdb-isquery" },
			new string[] { "partitionid", "x-ms-documentdb-partitionkeyrangeid" }
		};

		private OperationContext context;
		private readonly IResponseReceiver reader;
		internal readonly Response cnx = new Response();
		private bool failed;
		private int count;

		public RequestBuilder() {
		}

		public RequestBuilder(OperationContext context, IResponseReceiver reader) {
			this.context = context;
			this.reader = reader;
		}

		public void kZ(OperationContext context) {
			this.context = context;
			V(context.ww());
		}

		public string rX() {
			return null;
		}

		public string Y() {
			return (string)cnx.Q().N("x-ms-continuation");
		}

		public string f() {
			return (string)cnx.Q().N("x-ms-request-charge");
		}

		public string q() {
			return (string)cnx.Q().N("x-ms-session-token");
		}

		public bool G() {
			return failed;
		}

		public int N() {
			return count;
		}

		/// <summary>Sends the request the settings describe and reads its response.</summary>
		public void V(NamedValues settings) {
			RequestSettings operation = context == null ? null : context.wp("opSettings") as RequestSettings;
			string body;
			try {
				body = Send(settings, operation);
			} catch (Nc ex) {
				if (operation != null && operation.Has(RequestFlags.ignoreErrors)) {
					failed = true;
					return;
				}
				throw ex;
			}
			if (reader != null) {
				reader.Read(body);
				return;
			}
			JsonRecords records = new JsonRecords();
			records.Configure(settings);
			if (operation != null && operation.Has(RequestFlags.RawJson)) {
				records.RawColumns(operation.RawColumns);
			}
			records.Load(body);
			count = records.Count;
			string pushed = settings.wD("pushedItems");
			NamedValues previous = null;
			int given = 0;
			while (records.X()) {
				if (previous != null) {
					context.Deliver(previous);
				}
				previous = new NamedValues();
				previous.ph(records.H());
				previous.pn(records.C());
				given++;
			}
			if (previous != null) {
				if (pushed != null && !FS.iS(Y())) {
					previous.Uw("rows@next", Y() + "|" + (FS.SS(pushed, 0) + given).ToString(CultureInfo.InvariantCulture));
				}
				context.Deliver(previous);
			}
		}

		private string Send(NamedValues settings, RequestSettings operation) {
			string url = settings.wD("url");
			if (FS.iS(url)) {
				throw BBB.i("500", "The request has no URL.");
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = FS.Sa(settings.wD("requesttype"), "GET").ToUpperInvariant();
			request.Accept = "application/json";
			int timeout = FS.SS(settings.wD("Timeout"), 60);
			if (timeout > 0) {
				request.Timeout = timeout * 1000;
			}
			if (!FS.iS(settings.wD("token"))) {
				request.Headers[HttpRequestHeader.Authorization] = settings.wD("token");
			}
			foreach (string[] header in Headers) {
				if (!FS.iS(settings.wD(header[0]))) {
					request.Headers[header[1]] = settings.wD(header[0]);
				}
			}
			string postData = settings.wD("postdata");
			if (postData != null && request.Method != "GET" && request.Method != "DELETE") {
				byte[] data = Encoding.UTF8.GetBytes(postData);
				request.ContentType = FS.Sa(settings.wD("contenttype"), FS.Sa(settings.wD("content-type"), FS.Sa(operation == null ? null : operation.ContentType, "application/json")));
				request.ContentLength = data.Length;
				using (Stream stream = request.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			try {
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					cnx.Take(response);
					return Read(response);
				}
			} catch (WebException ex) {
				if (ex.Response == null) {
					throw BBB.i("500", "The request to {0} failed: {1}", url, ex.Message);
				}
				using (HttpWebResponse response = (HttpWebResponse)ex.Response) {
					cnx.Take(response);
					string text = Read(response);
					string status = ((int)response.StatusCode).ToString(CultureInfo.InvariantCulture);
					if (reader != null) {
						reader.Fail(status, text);
					}
					throw Failure(settings, status, text);
				}
			}
		}

		private static string Read(WebResponse response) {
			using (StreamReader text = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				return text.ReadToEnd();
			}
		}

		/// <summary>The error of a failed response: its message and code at the error paths of its JSON body (else the body and the status).</summary>
		internal static Nc Failure(NamedValues settings, string status, string body) {
			string message = null;
			string code = null;
			try {
				JToken document = JsonRecords.Parse(body);
				message = First(document, settings.wD("errorxpath"));
				code = First(document, settings.wD("errorcodexpath"));
			} catch (JsonException) {
			}
			return new Nc(FS.Sa(code, status), FS.Sa(message, body));
		}

		private static string First(JToken document, string paths) {
			foreach (string path in (paths ?? "").Split(',')) {
				foreach (JToken found in JsonRecords.Select(document, path)) {
					if (found.Type != JTokenType.Null) {
						return found is JValue ? Convert.ToString(((JValue)found).Value, CultureInfo.InvariantCulture) : found.ToString(Formatting.None);
					}
				}
			}
			return null;
		}

		/// <summary>The headers of the last response (Q, by name without regard to case).</summary>
		internal sealed class Response
		{
			private AQc headers = new AQc();

			internal void Take(WebResponse response) {
				headers = new AQc();
				foreach (string name in response.Headers.AllKeys) {
					headers.N(name, response.Headers[name]);
				}
			}

			public AQc Q() {
				return headers;
			}
		}
	}

	/// <summary>The request that adds a document (the AddDocument operation): sent as RequestBuilder sends any.</summary>
	internal sealed class AddDocumentRequest : RequestBuilder
	{
	}
}
