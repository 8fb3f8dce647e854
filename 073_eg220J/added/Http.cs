using System;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Objects;

namespace eg220J {
	/// <summary>Takes what an HTTP request brings back: each response header (T) and each piece of the body (M, kind 1).</summary>
	internal interface IHttpResponseListener {
		void T(string name, string value);

		void M(int kind, long position, int length, byte[] data);
	}

	/// <summary>Takes the text a decoder (TextDecoder) makes.</summary>
	internal interface ITextSink {
		void h(char[] buffer, int offset, int count);
	}

	/// <summary>The settings of one request: the URL (the input item's "url"), authorization, content type, timeout.</summary>
	internal sealed class RequestSettings {
		internal readonly string url;
		internal string authorization;
		internal string contentType;
		internal int timeout;

		public RequestSettings(LWL input) {
			url = input.KJ("url");
		}

		public void I(string authorization) {
			this.authorization = authorization;
		}

		public void ut(string contentType) {
			this.contentType = contentType;
		}

		/// <summary>The timeout in milliseconds.</summary>
		public void ag(int timeout) {
			this.timeout = timeout;
		}
	}

	/// <summary>
	/// One HTTP request (through System.Net's WebRequest): H sends it with a method and the body (e), hands the
	/// response's headers and body to the listener (f), and throws ProviderException with the status for a status of 400 or more.
	/// </summary>
	internal sealed class HttpRequestSender {
		private readonly RequestSettings settings;
		private string body;
		private IHttpResponseListener listener;
		private WebResponse response;
		private int status;

		public HttpRequestSender(RequestSettings settings) {
			this.settings = settings;
		}

		public void e(string body) {
			this.body = body;
		}

		public void f(IHttpResponseListener listener) {
			this.listener = listener;
		}

		/// <summary>The response's status code (0 before one came).</summary>
		public int C() {
			return status;
		}

		public void H(string method) {
			WebRequest request = WebRequest.Create(settings.url);
			request.Method = method;
			if(settings.authorization != null) {
				request.Headers["Authorization"] = settings.authorization;
			}
			if(settings.timeout > 0) {
				request.Timeout = settings.timeout;
			}
			if(!IC.Ui(body)) {
				byte[] data = Encoding.UTF8.GetBytes(body);
				request.ContentType = settings.contentType;
				request.ContentLength = data.Length;
				using(Stream stream = request.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			try {
				response = request.GetResponse();
			} catch(WebException ex) {
				if(ex.Response == null) {
					throw new ProviderException("500", ex.Message);
				}
				response = ex.Response;
			}
			HttpWebResponse httpResponse = response as HttpWebResponse;
			status = httpResponse == null ? 200 : (int)httpResponse.StatusCode;
			foreach(string name in response.Headers.AllKeys) {
				listener.T(name, response.Headers[name]);
			}
			using(Stream stream = response.GetResponseStream()) {
				byte[] buffer = new byte[8192];
				long position = 0;
				int read;
				while((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
					byte[] piece = new byte[read];
					Array.Copy(buffer, piece, read);
					listener.M(1, position, read, piece);
					position += read;
				}
			}
			if(status >= 400) {
				throw new ProviderException(status.ToString(), "HTTP " + status + (httpResponse == null ? "" : " " + httpResponse.StatusDescription));
			}
		}

		/// <summary>Closes the response.</summary>
		public void X() {
			if(response != null) {
				response.Close();
				response = null;
			}
		}
	}

	/// <summary>Bytes kept from a response: D adds, O is the count, N the UTF-8 text.</summary>
	internal sealed class ResponseBytes {
		private readonly MemoryStream bytes = new MemoryStream();

		public void D(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public int O() {
			return (int)bytes.Length;
		}

		public string N() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}

	/// <summary>Decodes bytes in an encoding (a character split over two pieces is kept for the next) and hands the text on.</summary>
	internal sealed class TextDecoder {
		private readonly Decoder decoder;
		private readonly ITextSink sink;

		public TextDecoder(string encoding, ITextSink sink) {
			this.decoder = (IC.dt(encoding, "UTF8") ? Encoding.UTF8 : Encoding.GetEncoding(encoding)).GetDecoder();
			this.sink = sink;
		}

		public void W(byte[] data, int offset, int count) {
			char[] text = new char[decoder.GetCharCount(data, offset, count)];
			int length = decoder.GetChars(data, offset, count, text, 0);
			sink.h(text, 0, length);
		}
	}
}
