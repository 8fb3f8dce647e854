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
			current = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = json });
			return current;
		}
	}
}
