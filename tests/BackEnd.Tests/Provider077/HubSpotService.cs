using System;
using System.Net;
using BackEnd.Tests.Providers;

namespace BackEnd.Tests.Provider077 {
	/// <summary>
	/// Stands in for the HubSpot API: the part's requests to its fixed address are sent to a local listener (a WebRequest
	/// prefix registered for that address), which answers from the test's data.
	/// </summary>
	internal static class HubSpotService {
		private const string ServiceAddress = "https://api.hubapi.com/";
		private static LocalHttpServer current;

		private sealed class ToLocalListener : IWebRequestCreate {
			public WebRequest Create(Uri uri) {
				return WebRequest.CreateDefault(new Uri(current.BaseUrl + uri.PathAndQuery.TrimStart('/')));
			}
		}

		static HubSpotService() {
			WebRequest.RegisterPrefix(ServiceAddress, new ToLocalListener());
		}

		public static LocalHttpServer Start(int status, string json) {
			return Start(request => json, status);
		}

		/// <summary>A service that answers each request with the JSON the test gives for it (404 for null).</summary>
		public static LocalHttpServer Start(Func<LocalHttpServer.Request, string> answer, int status = 200) {
			current = new LocalHttpServer(request => {
				string json = answer(request);
				return new LocalHttpServer.Reply { Status = json == null ? 404 : status, ContentType = "application/json", Body = json ?? "{\"status\":\"error\",\"message\":\"Not found: " + request.PathAndQuery + "\"}" };
			});
			return current;
		}
	}
}
