using System;
using System.Collections.Generic;
using System.Linq;
using BackEnd.Tests.Providers;

namespace BackEnd.Tests.Provider065 {
	/// <summary>
	/// A Couchbase cluster on localhost for the provider's tests: the web console's /pools answers the server version,
	/// the query service answers each statement from the results the test gives (by a piece of its text); the
	/// statements it is sent are kept.
	/// </summary>
	internal sealed class CouchbaseServer : IDisposable {
		private readonly LocalHttpServer server;

		public readonly Dictionary<string, string> Results = new Dictionary<string, string>();
		public readonly List<string> Statements = new List<string>();

		public CouchbaseServer() {
			server = new LocalHttpServer(Answer);
		}

		public int Port {
			get { return new Uri(server.BaseUrl).Port; }
		}

		public List<LocalHttpServer.Request> Requests {
			get { return server.Requests; }
		}

		private LocalHttpServer.Reply Answer(LocalHttpServer.Request request) {
			if (request.PathAndQuery.StartsWith("/pools")) {
				return Json("{\"implementationVersion\":\"7.1.3-3479-enterprise\",\"isEnterprise\":true}");
			}
			string statement = request.Body.Split('&').Where(p => p.StartsWith("statement=")).Select(p => Uri.UnescapeDataString(p.Substring(10).Replace('+', ' '))).FirstOrDefault();
			lock (Statements) {
				Statements.Add(statement);
			}
			foreach (KeyValuePair<string, string> result in Results) {
				if (statement != null && statement.Contains(result.Key)) {
					return result.Value.StartsWith("{") ? Json(result.Value, 400) : Json("{\"results\":" + result.Value + ",\"status\":\"success\"}");
				}
			}
			return Json("{\"errors\":[{\"code\":12003,\"msg\":\"No results for this statement\"}],\"status\":\"fatal\"}", 404);
		}

		private static LocalHttpServer.Reply Json(string body, int status = 200) {
			return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
		}

		public void Dispose() {
			server.Dispose();
		}
	}
}
