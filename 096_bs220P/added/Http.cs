// The part's HTTP request: its settings (RequestSettings: address, headers), the exchange (HttpExchange: sends a method with the body and
// hands the answer to its handler as bytes and characters) and the answer buffers (ByteBuffer, AttachmentContent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace bs220P {
	/// <summary>The characters of an answer (r).</summary>
	internal partial interface RB {
		void r(char[] chars, int start, int length);
	}

	/// <summary>The bytes of an answer (F; bcount 1 for the body).</summary>
	internal partial interface RV {
		void F(int bcount, long offset, int size, byte[] data);
	}

	/// <summary>
	/// A request's settings: the address (the settings' "url" until Yu sets one), the authorization (q), the accepted
	/// type (Rp), other headers (T) and where an error answer's message is read (the settings' error paths, WK.L).
	/// </summary>
	internal partial class RequestSettings {
		protected internal string ads;
		internal string Authorization;
		internal string Accept;
		internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
		internal readonly Record Settings;

		public RequestSettings() : this(new Record()) { }

		public RequestSettings(Record settings) {
			Settings = settings;
			ads = settings.Pi("url");
		}

		public void q(string authorization) { Authorization = authorization; }
		public void Rp(string accept) { Accept = accept; }
		public void T(string name, string value) { Headers[name] = value; }
		public void Yu(string url) { ads = url; }

		/// <summary>Gets the address's answer into the writer's buffer (its handler gets it too).</summary>
		public void n(HttpExchange writer, string encoding) { writer.q(); }
	}

	/// <summary>
	/// The exchange of a request (RequestSettings): j sets the body, q/a/f/N/Q send it as GET/POST/DELETE/PUT/multipart POST; the
	/// answer goes to the handler (p) and stays readable (Answer); U is the status. An answer of 400 or above is a ProviderException
	/// with the status as its code and the message at the error path (the service's text when there is none).
	/// </summary>
	internal partial class HttpExchange {
		private readonly RequestSettings request;
		private readonly List<object[]> files = new List<object[]>();
		private object handler;
		private string body;
		private int status;
		internal byte[] Answer = new byte[0];

		public HttpExchange() : this(new RequestSettings()) { }
		public HttpExchange(RequestSettings request) { this.request = request; }

		public void p(object handler) { this.handler = handler; }
		public void j(string body) { this.body = body; }
		public void q(string field, string name, byte[] data) { files.Add(new object[] { field, name, data }); }

		public void q() { Send("GET"); }
		public void a() { Send("POST"); }
		public void f() { Send("DELETE"); }
		public void N() { Send("PUT"); }
		public void Q(string kind) { Send("POST"); }
		public void O() { }
		public int U() { return status; }

		internal string Send(string method) {
			HttpWebRequest http = (HttpWebRequest)WebRequest.Create(request.ads);
			http.Method = method;
			if (!WK.hq(request.Authorization)) {
				http.Headers[HttpRequestHeader.Authorization] = request.Authorization;
			}
			if (!WK.hq(request.Accept)) {
				http.Accept = request.Accept;
			}
			foreach (KeyValuePair<string, string> header in request.Headers) {
				http.Headers[header.Key] = header.Value;
			}
			byte[] content = Content(http);
			if (content != null) {
				http.ContentLength = content.Length;
				using (Stream stream = http.GetRequestStream()) {
					stream.Write(content, 0, content.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)http.GetResponse();
			} catch (WebException e) {
				response = e.Response as HttpWebResponse;
				if (response == null) {
					throw new ProviderException("500", e.Message);
				}
			}
			using (response) {
				status = (int)response.StatusCode;
				using (Stream stream = response.GetResponseStream()) {
					MemoryStream data = new MemoryStream();
					stream.CopyTo(data);
					Answer = data.ToArray();
				}
			}
			string text = Encoding.UTF8.GetString(Answer);
			if (handler is RV) {
				((RV)handler).F(1, 0, Answer.Length, Answer);
			}
			if (status >= 400) {
				throw new ProviderException(status.ToString(), ErrorMessage(text) ?? text);
			}
			if (handler is RB) {
				char[] chars = text.ToCharArray();
				((RB)handler).r(chars, 0, chars.Length);
			}
			return text;
		}

		// The body: the files as multipart form data, else the text (a "file://" text sends that file).
		private byte[] Content(HttpWebRequest http) {
			if (files.Count > 0) {
				string boundary = Guid.NewGuid().ToString("N");
				http.ContentType = "multipart/form-data; boundary=" + boundary;
				MemoryStream data = new MemoryStream();
				foreach (object[] file in files) {
					byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file[0] + "\"; filename=\"" + file[1] + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
					data.Write(head, 0, head.Length);
					byte[] bytes = (byte[])file[2];
					data.Write(bytes, 0, bytes.Length);
					data.Write(Encoding.UTF8.GetBytes("\r\n"), 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				data.Write(end, 0, end.Length);
				return data.ToArray();
			}
			if (body == null) {
				return null;
			}
			if (body.StartsWith("file://")) {
				return File.ReadAllBytes(body.Substring("file://".Length));
			}
			http.ContentType = WK.ha(request.Accept, "application/json");
			return Encoding.UTF8.GetBytes(body);
		}

		// The text at the first of the settings' error message paths ("/json/a/b") that the answer holds.
		private string ErrorMessage(string text) {
			JToken answer;
			try {
				answer = JToken.Parse(text);
			} catch (Newtonsoft.Json.JsonException) {
				return null;
			}
			for (int i = 0; i < request.Settings.PQ("errormessagepaths"); i++) {
				JToken node = JsonRowReader.Select(answer, request.Settings.tL("errormessagepaths", i));
				if (node is JValue && ((JValue)node).Value != null) {
					return Convert.ToString(((JValue)node).Value);
				}
			}
			return null;
		}
	}

	/// <summary>Sends an exchange with a method and gives the answer's text.</summary>
	internal partial class ExchangeSender {
		public string q(HttpExchange exchange, string method) { return exchange.Send(method); }
	}

	/// <summary>A byte buffer: s/C/n add, H is the length, p/x the text (UTF-8), I empties it.</summary>
	internal partial class ByteBuffer {
		private readonly MemoryStream data = new MemoryStream();
		public void s(byte[] bytes) { data.Write(bytes, 0, bytes.Length); }
		public void C(byte[] bytes, int offset, int count) { data.Write(bytes, offset, count); }
		public void n(string text) { s(Encoding.UTF8.GetBytes(text)); }
		public int H() { return (int)data.Length; }
		public string p() { return Encoding.UTF8.GetString(data.ToArray()); }
		public string x() { return p(); }
		public void I() { data.SetLength(0); }
	}

	/// <summary>The bytes of an answer (an attachment's content), kept in memory.</summary>
	internal partial class AttachmentContent {
		private readonly MemoryStream data = new MemoryStream();
		public AttachmentContent(string encoding, object owner) { }
		public void W(byte[] bytes, int offset, int count) { data.Write(bytes, offset, count); }
	}

	internal partial class WK {
		/// <summary>
		/// Sets where an error answer's message is read (the message paths; the code paths and values, the comparison
		/// and the format are the service's error rules as the part gives them).
		/// </summary>
		public static void L(Record settings, string[] messagePaths, string[] codePaths, string[] codeValuePaths, string[] codeValues, string comparison, string[] otherPaths, string[] otherValues, string format) {
			foreach (string path in messagePaths) {
				settings.tJ("errormessagepaths", path);
			}
		}
	}
}
