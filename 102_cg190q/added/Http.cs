using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace cg190q {
	/// <summary>The receiver of a request's answer: r gets each header, C each piece of the body (kind 1).</summary>
	internal interface IResponseReceiver {
		void r(string headerName, string headerValue);
		void C(int kind, long position, int length, byte[] data);
	}

	/// <summary>The receiver of a request's status (p: code and reason).</summary>
	internal interface IStatusReceiver {
		void p(int code, string text);
	}

	/// <summary>
	/// The settings of a request: its address (Fu, the input's "url"), timeout in seconds (the input's "timeout"),
	/// accepted type (j), content type (sC) and Authorization header (sf).
	/// </summary>
	internal class RequestSettings {
		protected internal string Fu;
		internal int Timeout = 60;
		internal string Accept;
		internal string ContentType;
		internal string Authorization;

		public RequestSettings() {
		}

		public RequestSettings(NamedValueRow input) {
			Fu = input.OT("url");
			Timeout = TextHelpers.Es(input.OT("timeout"), Timeout);
		}

		public void j(string value) { Accept = value; }
		public void sC(string value) { ContentType = value; }
		public void sf(string value) { Authorization = value; }
	}

	/// <summary>
	/// An HTTP client over HttpWebRequest: M sends the request with its method to the settings' address (with the body
	/// d when there is one) and hands the answer's status, headers and body to the receiver (q); an error status is
	/// thrown after the body was read. y ends the client's use.
	/// </summary>
	internal sealed class HttpRequestClient {
		private readonly RequestSettings settings;
		private IResponseReceiver receiver;
		private string body;
		private HttpWebResponse response;

		public HttpRequestClient(RequestSettings settings) {
			this.settings = settings;
		}

		public void q(IResponseReceiver value) { receiver = value; }
		public void d(string value) { body = value; }

		public void M(string method) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(settings.Fu);
			request.Method = TextHelpers.tk(method) ? "GET" : method.ToUpperInvariant();
			if(settings.Timeout > 0) {
				request.Timeout = settings.Timeout * 1000;
			}
			if(!TextHelpers.tk(settings.Accept)) {
				request.Accept = settings.Accept;
			}
			if(!TextHelpers.tk(settings.Authorization)) {
				request.Headers[HttpRequestHeader.Authorization] = settings.Authorization;
			}
			if(!TextHelpers.tk(body)) {
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				request.ContentType = settings.ContentType;
				request.ContentLength = bytes.Length;
				using(Stream stream = request.GetRequestStream()) {
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch(WebException e) {
				response = e.Response as HttpWebResponse;
				if(response == null) {
					throw new RQ("HTTP", e.Message, e);
				}
			}
			int status = (int)response.StatusCode;
			if(receiver is IStatusReceiver) {
				((IStatusReceiver)receiver).p(status, response.StatusDescription);
			}
			foreach(string name in response.Headers.AllKeys) {
				receiver.r(name, response.Headers[name]);
			}
			MemoryStream error = status >= 400 ? new MemoryStream() : null;
			using(Stream stream = response.GetResponseStream()) {
				byte[] buffer = new byte[8192];
				long position = 0;
				int read;
				while((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
					byte[] piece = new byte[read];
					Array.Copy(buffer, piece, read);
					if(error != null) {
						error.Write(piece, 0, read);
					} else {
						receiver.C(1, position, read, piece);
					}
					position += read;
				}
			}
			if(error != null) {
				string text = Encoding.UTF8.GetString(error.ToArray()).Trim();
				throw new RQ(status.ToString(CultureInfo.InvariantCulture), "HTTP protocol error. " + status + " " + response.StatusDescription + "." + (text.Length > 0 ? " " + text : ""));
			}
		}

		public void y() {
			if(response != null) {
				response.Close();
				response = null;
			}
		}
	}

	/// <summary>Text taken in pieces: G decodes bytes (UTF-8, a character split between pieces waits for its rest), i adds text, f gives what was taken since the last f.</summary>
	internal sealed class TextDecoder {
		private readonly Decoder decoder = Encoding.UTF8.GetDecoder();
		private readonly StringBuilder text = new StringBuilder();

		public void G(byte[] data) {
			char[] chars = new char[decoder.GetCharCount(data, 0, data.Length)];
			int count = decoder.GetChars(data, 0, data.Length, chars, 0);
			text.Append(chars, 0, count);
		}

		public void i(string value) { text.Append(value); }

		public string f() {
			string value = text.ToString();
			text.Length = 0;
			return value;
		}
	}
}
