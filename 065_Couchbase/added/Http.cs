namespace Couchbase.Provider {
	using System;
	using System.IO;
	using System.Net;
	using System.Text;

	/// <summary>Hears the headers and the status of an HTTP response.</summary>
	internal interface IResponseListener {
		void OnHeader(string name, string value);

		void OnError(int code, string message);
	}

	/// <summary>Hears the body of an HTTP response (kind 1), in pieces, then its end.</summary>
	internal interface IByteListener {
		void OnData(int kind, long offset, int length, byte[] data);

		void OnEnd(int kind);
	}

	/// <summary>Takes the body of a query's response, then its status.</summary>
	internal interface IResultTarget {
		void OnData(byte[] data, int count);

		void OnEnd(int status, string statusText);
	}

	/// <summary>
	/// An HTTP request to the cluster: its address (Cf), content type (BC), user and password (Cy, hV; by default the
	/// User and Password of the settings it is made with), redirect following (hg), the timeout and proxy of the
	/// settings.
	/// </summary>
	internal sealed class HttpRequest {
		internal string Url;
		internal string ContentType;
		internal string User;
		internal string Password;
		internal bool FollowRedirects = true;
		internal readonly int TimeoutSeconds;
		internal readonly IWebProxy Proxy;

		public HttpRequest(QueryOptions settings) {
			User = settings.MI("User");
			Password = settings.MI("Password");
			TimeoutSeconds = StringUtils.ns(settings.MI("Timeout"), 60);
			string proxyServer = settings.MI("ProxyServer");
			if (!StringUtils.Oj(proxyServer) && !StringUtils.nR(settings.MI("ProxyAutoDetect"), false)) {
				WebProxy proxy = new WebProxy(proxyServer, StringUtils.ns(settings.MI("ProxyPort"), 80));
				if (!StringUtils.Oj(settings.MI("ProxyUser"))) {
					proxy.Credentials = new NetworkCredential(settings.MI("ProxyUser"), settings.MI("ProxyPassword"));
				}
				Proxy = proxy;
			}
		}

		public void BC(string contentType) {
			ContentType = contentType;
		}

		public void Cf(string url) {
			Url = url;
		}

		public void hg(bool followRedirects) {
			FollowRedirects = followRedirects;
		}

		public void Cy(string user) {
			User = user;
		}

		public void hV(string password) {
			Password = password;
		}

		/// <summary>How much of a body the log shows (bodies are not logged).</summary>
		public void CJ(int logLimit) {
		}
	}

	/// <summary>
	/// Sends an HttpRequest with a method (W GET, v POST, F PUT, i DELETE) and the body given to d, and hands the
	/// response to its listener (l) or its result target (c). An HTTP error status is reported after the body; a failure
	/// to reach the server is thrown.
	/// </summary>
	internal sealed class HttpExecutor {
		private readonly HttpRequest request;
		private object listener;
		private IResultTarget target;
		private string body;

		public HttpExecutor(HttpRequest request) {
			this.request = request;
		}

		public void l(object listener) {
			this.listener = listener;
		}

		public void c(IResultTarget target) {
			this.target = target;
		}

		public void d(string body) {
			this.body = body;
		}

		public void W() {
			Send("GET");
		}

		public void v() {
			Send("POST");
		}

		public void F() {
			Send("PUT");
		}

		public void i() {
			Send("DELETE");
		}

		public void y() {
		}

		private void Send(string method) {
			string url = request.Url;
			bool sendsBody = method != "GET" && method != "DELETE";
			if (!sendsBody && !StringUtils.Oj(body)) {
				url += (url.Contains("?") ? "&" : "?") + body;
			}
			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(url);
			web.Method = method;
			web.AllowAutoRedirect = request.FollowRedirects;
			web.Timeout = request.TimeoutSeconds > 0 ? request.TimeoutSeconds * 1000 : System.Threading.Timeout.Infinite;
			web.ReadWriteTimeout = web.Timeout;
			if (request.Proxy != null) {
				web.Proxy = request.Proxy;
			}
			if (!StringUtils.Oj(request.User)) {
				string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(request.User + ":" + request.Password));
				web.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;
			}
			if (sendsBody) {
				byte[] data = Encoding.UTF8.GetBytes(body ?? "");
				web.ContentType = request.ContentType ?? "application/x-www-form-urlencoded";
				web.ContentLength = data.Length;
				using (Stream stream = web.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)web.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new CouchbaseException("Couchbase", "Error when contacting server: " + ex.Message, ex);
				}
			}
			using (response) {
				Deliver(response);
			}
		}

		private void Deliver(HttpWebResponse response) {
			IResponseListener headers = listener as IResponseListener;
			IByteListener bytes = listener as IByteListener;
			if (headers != null) {
				foreach (string name in response.Headers.AllKeys) {
					headers.OnHeader(name, response.Headers[name]);
				}
			}
			byte[] buffer = new byte[8192];
			long offset = 0;
			using (Stream stream = response.GetResponseStream()) {
				int count;
				while ((count = stream.Read(buffer, 0, buffer.Length)) > 0) {
					byte[] piece = new byte[count];
					Array.Copy(buffer, piece, count);
					if (bytes != null) {
						bytes.OnData(1, offset, count, piece);
					}
					if (target != null) {
						target.OnData(piece, count);
					}
					offset += count;
				}
			}
			int status = (int)response.StatusCode;
			if (bytes != null) {
				bytes.OnEnd(1);
			}
			if (headers != null && status >= 400) {
				headers.OnError(status, response.StatusDescription);
			}
			if (target != null) {
				target.OnEnd(status, response.StatusDescription);
			}
		}
	}

	/// <summary>
	/// The credentials a request carries from a credentials file: o gives the file's JSON text for the query service's
	/// creds parameter.
	/// </summary>
	internal static class CredentialHelper {
		public static string o(QueryConnection context, string file, int kind) {
			return StringUtils.h(file).Trim();
		}
	}
}
