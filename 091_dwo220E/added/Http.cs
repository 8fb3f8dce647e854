using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using MelmeTro;

namespace dwo220E {
	/// <summary>A taker of a response's body as it arrives (r gets each chunk).</summary>
	internal interface y {
		void r(byte[] data, int offset, int count);
	}

	/// <summary>
	/// The settings of one HTTP request: Op its URL, RU its proxy (null: the default), Ow the read timeout in
	/// seconds, RR its Authorization header, m another header. The item's proxy settings (ProxyServer, ProxyPort)
	/// are read when RU gets null.
	/// </summary>
	internal sealed class HttpRequestSettings {
		internal readonly MIRORELItem Item;
		internal string Url;
		internal IWebProxy Proxy;
		internal int TimeoutSeconds = 60;
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

		public HttpRequestSettings(MIRORELItem item) { Item = item; }

		public void Op(string url) { Url = url; }

		public void RU(IWebProxy proxy) {
			Proxy = proxy;
			string server = Item.GetAttr("ProxyServer");
			if(proxy == null && !Vn.cm(server)) {
				Proxy = new WebProxy(server, Vn.OJ(Item.GetAttr("ProxyPort"), 80));
			}
		}

		public void Ow(int seconds) { TimeoutSeconds = seconds; }
		public void RR(string authorization) { m("Authorization", authorization); }
		public void m(string name, string value) { Headers.Add(new KeyValuePair<string, string>(name, value)); }
	}

	/// <summary>
	/// An HTTP exchange: i gives the body to send, E the taker of a streamed answer, F sends the request and
	/// streams the answer to the taker, Send sends it and gives the answer's text; D gives the answer's headers,
	/// L ends the exchange. An answer with an error status raises the status and its text.
	/// </summary>
	internal sealed class HttpExchange {
		private readonly HttpRequestSettings options;
		private byte[] body;
		private y handler;
		private EnO responseHeaders;
		private HttpWebResponse response;

		public HttpExchange(HttpRequestSettings options) { this.options = options; }

		public void i(byte[] data) { body = data; }
		public void E(y value) { handler = value; }
		public EnO D() { return responseHeaders; }

		private Stream Open(string method) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(options.Url);
			request.Method = method;
			request.ReadWriteTimeout = options.TimeoutSeconds * 1000;
			request.Timeout = options.TimeoutSeconds * 1000;
			if(options.Proxy != null) request.Proxy = options.Proxy;
			foreach(KeyValuePair<string, string> header in options.Headers) {
				if(Vn.OQ(header.Key, "Content-Type")) request.ContentType = header.Value;
				else if(Vn.OQ(header.Key, "Accept")) request.Accept = header.Value;
				else if(Vn.OQ(header.Key, "User-Agent")) request.UserAgent = header.Value;
				else if(Vn.OQ(header.Key, "Content-Length")) continue;
				else request.Headers[header.Key] = header.Value;
			}
			if(body != null) {
				request.ContentLength = body.Length;
				using(Stream output = request.GetRequestStream()) output.Write(body, 0, body.Length);
			}
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch(WebException ex) {
				HttpWebResponse failed = ex.Response as HttpWebResponse;
				if(failed == null) throw new MIRORELException("HttpException", ex.Message, ex);
				string text;
				using(StreamReader reader = new StreamReader(failed.GetResponseStream())) text = reader.ReadToEnd();
				failed.Close();
				throw new MIRORELException(((int)failed.StatusCode).ToString(), (int)failed.StatusCode + " " + failed.StatusDescription + (text.Length > 0 ? ": " + text : ""), ex);
			}
			responseHeaders = new EnO();
			foreach(string name in response.Headers.AllKeys) responseHeaders.h(name, response.Headers[name]);
			return response.GetResponseStream();
		}

		public string Send(string method) {
			using(StreamReader reader = new StreamReader(Open(method), Encoding.UTF8, true)) return reader.ReadToEnd();
		}

		public void F(string method) {
			using(Stream input = Open(method)) {
				byte[] buffer = new byte[65536];
				int n;
				while((n = input.Read(buffer, 0, buffer.Length)) > 0) {
					if(handler != null) handler.r(buffer, 0, n);
				}
			}
		}

		public void L() {
			if(response != null) {
				response.Close();
				response = null;
			}
		}
	}

	/// <summary>Sends an exchange's request and reads its answer as text.</summary>
	internal sealed class Od {
		public string R(HttpExchange connection, string method) { return connection.Send(method); }
	}

	/// <summary>
	/// A rule for retrying a request after an error answer: G the path in the answer to look at, v the value
	/// that matches, h the most retries, W the wait in seconds, U how the value matches (e.g. CONTAINS).
	/// </summary>
	internal sealed class RetryRule {
		public string Name;
		public string Path;
		public string Value;
		public int MaxRetries = -1;
		public int WaitSeconds = -1;
		public string MatchMode;

		public RetryRule(string name) { Name = name; }

		public void G(string path) { Path = path; }
		public void v(string value) { Value = value; }
		public void h(int maxRetries) { MaxRetries = maxRetries; }
		public void W(int waitSeconds) { WaitSeconds = waitSeconds; }
		public void U(string matchMode) { MatchMode = matchMode; }
	}

	/// <summary>
	/// The writer of a test file of the HTTP exchanges (the __genhttptestfile setting): k makes one for a
	/// file and its parameters; W adds a text to it.
	/// </summary>
	internal sealed class Oy {
		private readonly string file;
		private readonly string parameters;

		private Oy(string file, string parameters) {
			this.file = file;
			this.parameters = parameters;
		}

		public static Oy k(string file, string parameters) { return new Oy(file, parameters); }

		public void W(string text) { File.AppendAllText(file, text); }
	}

	/// <summary>Errors of the HTTP settings.</summary>
	internal static class HttpSettingsErrors {
		public static MIRORELException r(string code, string message) { return new MIRORELException(code, message); }
	}
}
