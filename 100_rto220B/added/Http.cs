using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace rto220B {
	/// <summary>
	/// The settings of a request, from an operation's settings: the address (Be), the content type (om sets, y()
	/// gives), the authorization header (y sets), other headers (z, "ContentType" among them), the timeout in seconds
	/// ("timeout", 60 when none), a proxy ("proxy_server", "proxy_port", "proxy_user", "proxy_password"), the user
	/// agent ("useragent"), how errors are read from a response (TextHelpers.O), and the names of the values a log would hide
	/// (IH in addresses, IS in headers; ox says whether to hide them: no log is written here).
	/// </summary>
	internal class RequestSettings {
		private readonly OrderedNameMap headers = new OrderedNameMap();
		private readonly paJ<string> hiddenInAddress = new paJ<string>();
		private readonly paJ<string> hiddenInHeaders = new paJ<string>();
		private string contentType = "application/x-www-form-urlencoded";
		private string authorization;
		private string url;
		private bool hide;
		internal readonly NamedValueItem Settings;

		public RequestSettings(NamedValueItem settings) {
			Settings = settings ?? new dSO();
		}

		public void ox(bool hide) {
			this.hide = hide;
		}

		public paJ<string> IH() {
			return hiddenInAddress;
		}

		public paJ<string> IS() {
			return hiddenInHeaders;
		}

		public OrderedNameMap z() {
			return headers;
		}

		public void om(string contentType) {
			this.contentType = contentType;
		}

		public string y() {
			return contentType;
		}

		public void y(string authorization) {
			this.authorization = authorization;
		}

		public void Be(string url) {
			this.url = url;
		}

		internal string Url() {
			return url;
		}

		/// <summary>Makes the request (its method, address, headers, timeout and proxy).</summary>
		internal HttpWebRequest Create(string method) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			int timeout = TextHelpers.vY(Settings.WA("timeout"), 60);
			request.Timeout = timeout > 0 ? timeout * 1000 : System.Threading.Timeout.Infinite;
			request.ReadWriteTimeout = request.Timeout;
			if(!TextHelpers.lk(authorization)) {
				request.Headers[HttpRequestHeader.Authorization] = authorization;
			}
			request.UserAgent = TextHelpers.vD(Settings.WA("useragent"), "TwitterProvider");
			foreach(System.Collections.DictionaryEntry header in headers) {
				if(!TextHelpers.vs((string)header.Key, "ContentType")) {
					request.Headers[(string)header.Key] = Convert.ToString(header.Value);
				}
			}
			string proxy = Settings.WA("proxy_server");
			if(!TextHelpers.lk(proxy)) {
				WebProxy webProxy = new WebProxy(proxy, TextHelpers.vY(Settings.WA("proxy_port"), 80));
				if(!TextHelpers.lk(Settings.WA("proxy_user"))) {
					webProxy.Credentials = new NetworkCredential(Settings.WA("proxy_user"), Settings.WA("proxy_password"));
				}
				request.Proxy = webProxy;
			}
			return request;
		}

		/// <summary>
		/// The error a response body tells, by the settings TextHelpers.O made: the first message found at a message path (with
		/// the code at a code path), or a check path whose value is a check value; null when it tells none.
		/// </summary>
		internal ProviderException Error(string body, string status) {
			JToken document;
			try {
				document = TextHelpers.lk(body) ? null : JsonResponseReader.Parse(body);
			} catch(JsonException) {
				return null;
			}
			if(document == null) {
				return null;
			}
			string code = null;
			for(int i = 0; i < Settings.Wc("errorcodepath"); i++) {
				code = code ?? Value(document, Settings.JF("errorcodepath", i));
			}
			for(int i = 0; i < Settings.Wc("errormessagepath"); i++) {
				string message = Value(document, Settings.JF("errormessagepath", i));
				if(!TextHelpers.lk(message)) {
					return new ProviderException(TextHelpers.vD(code, status), message);
				}
			}
			for(int i = 0; i < Settings.Wc("errorcheckpath"); i++) {
				string value = Value(document, Settings.JF("errorcheckpath", i));
				for(int j = 0; j < Settings.Wc("errorcheckvalue"); j++) {
					if(value != null && value == Settings.JF("errorcheckvalue", j)) {
						return new ProviderException(value, "The service answered with the error code " + value + ".");
					}
				}
			}
			return null;
		}

		private static string Value(JToken document, string path) {
			List<JToken> found = JsonResponseReader.Items(document, path, false);
			return found.Count > 0 ? JsonResponseReader.Text(found[0]) : null;
		}
	}

	/// <summary>
	/// The events of a transfer a receiver takes (y sets it): A each response header, D each part of the response body
	/// (kind 1, its position, length and bytes), v(1) the end of the body.
	/// </summary>
	internal interface ITransferReceiver {
		void A(string name, string value);

		void D(int kind, long position, int length, byte[] data);

		void v(int kind);
	}

	/// <summary>The other events of a transfer (none is sent here).</summary>
	internal interface pJ {
	}

	/// <summary>
	/// A transfer over HTTP with a request's settings: the body to send (C as text, X as bytes), the run (g sends the
	/// response's headers and body to the receiver y; BodyTextReader.S gives the body as text), the response's status (G), content
	/// type (U) and headers (a); F stops a transfer that runs, H ends it. A status of 400 or more is an error: the
	/// one the body tells (by the request's settings) or "HTTP protocol error. status reason.".
	/// </summary>
	internal class HttpRequestClient {
		private readonly RequestSettings request;
		private string text;
		private byte[] bytes;
		private ITransferReceiver receiver;
		private int status;
		private string contentType = "";
		private OrderedNameMap headers = new OrderedNameMap();
		private HttpWebRequest running;
		private bool stopped;

		public HttpRequestClient(RequestSettings request) {
			this.request = request;
		}

		public void C(string body) {
			text = body;
			bytes = null;
		}

		public void X(byte[] body) {
			bytes = body;
			text = null;
		}

		public void y(ITransferReceiver receiver) {
			this.receiver = receiver;
		}

		public string U() {
			return contentType;
		}

		public int G() {
			return status;
		}

		public OrderedNameMap a() {
			return headers;
		}

		/// <summary>Ends the transfer (the response is read and closed by then).</summary>
		public void H() {
			running = null;
		}

		/// <summary>Stops a transfer that runs.</summary>
		public void F() {
			stopped = true;
			HttpWebRequest request = running;
			if(request != null) {
				request.Abort();
			}
		}

		/// <summary>Runs the transfer; the response's body goes to the receiver in parts.</summary>
		public void g(string method) {
			Send(method, true);
		}

		internal string Send(string method, bool toReceiver) {
			stopped = false;
			HttpWebRequest web = request.Create(method);
			running = web;
			byte[] body = bytes ?? (TextHelpers.lk(text) ? null : Encoding.UTF8.GetBytes(text));
			if(body != null && method != "GET") {
				web.ContentType = request.y();
				web.ContentLength = body.Length;
				using(Stream stream = web.GetRequestStream()) {
					stream.Write(body, 0, body.Length);
				}
			} else if(method == "POST" || method == "DELETE") {
				web.ContentLength = 0;
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)web.GetResponse();
			} catch(WebException error) {
				if(stopped) {
					throw new ProviderException("500", "Interrupted.");
				}
				response = error.Response as HttpWebResponse;
				if(response == null) {
					throw new ProviderException("500", error.Message);
				}
			}
			using(response) {
				status = (int)response.StatusCode;
				contentType = response.ContentType ?? "";
				headers = new OrderedNameMap();
				foreach(string name in response.Headers.AllKeys) {
					headers.P(name, response.Headers[name]);
					if(toReceiver && receiver != null) {
						receiver.A(name, response.Headers[name]);
					}
				}
				if(status >= 400 || !toReceiver || receiver == null) {
					string answer;
					using(StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
						answer = reader.ReadToEnd();
					}
					if(status >= 400) {
						ProviderException told = request.Error(answer, status.ToString());
						string message = "HTTP protocol error. " + status + " " + response.StatusDescription + ".";
						throw new ProviderException(status.ToString(), told == null ? message : message + " " + told.Message);
					}
					return answer;
				}
				Stream stream = response.GetResponseStream();
				long position = 0;
				string line;
				try {
					using(StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
						while((line = reader.ReadLine()) != null) {
							byte[] part = Encoding.UTF8.GetBytes(line + "\r\n");
							receiver.D(1, position, part.Length, part);
							position += part.Length;
						}
					}
				} catch(Exception) when(stopped) {
				}
				receiver.v(1);
				return null;
			}
		}
	}

	/// <summary>Runs a transfer and gives the response's body as text (S).</summary>
	internal sealed class BodyTextReader {
		public string S(HttpRequestClient transfer, string method) {
			return transfer.Send(method, false);
		}
	}

	/// <summary>
	/// Looks for the error an answer of the service tells (by the request's settings, TextHelpers.O): d takes the answer, u
	/// gives the error's text (empty when it tells none); b sets whether the answer must be JSON.
	/// </summary>
	internal sealed class ResponseErrorReader {
		private readonly string contentType;
		private readonly RequestSettings request;
		private string message = "";

		public ResponseErrorReader(string contentType, RequestSettings request) {
			this.contentType = contentType;
			this.request = request;
		}

		public void b(bool jsonOnly) {
		}

		public void d(string answer) {
			ProviderException error = request.Error(answer, "500");
			message = error == null ? "" : error.Message;
		}

		public string u() {
			return message;
		}
	}
}
