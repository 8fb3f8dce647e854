namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Net;
	using System.Text;

	using Newtonsoft.Json.Linq;

	/// <summary>The events of a request that HttpSession raises: its status line, each header of the answer and its end.</summary>
	internal interface IHttpEventHandler {
		void OnStatusLine(int code, string text);

		void OnHeaderValue(string name, string value);

		void OnEnd(int code);
	}

	/// <summary>Takes the body of an answer, chunk by chunk (kind 1: body bytes).</summary>
	internal interface IResponseHandler {
		void OnData(int kind, long offset, int length, byte[] data);
	}

	/// <summary>
	/// The settings of a request, from an operation's item: its address ("url"), the seconds it may take ("Timeout",
	/// 60 when not set), the user agent ("UserAgent", a default header), the error paths (KeywordParser.SetErrorPaths)
	/// and the headers added to it.
	/// </summary>
	internal sealed class HttpOptions {
		internal readonly PropStore Input;
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		internal string Accept;
		internal int LogLimit;
		internal bool DefaultHeaders;

		public HttpOptions(PropStore input) {
			Input = input;
		}

		public void SetAccept(string accept) {
			Accept = accept;
		}

		/// <summary>The most characters of an answer written to the trace (0: all).</summary>
		public void SetLogLimit(int limit) {
			LogLimit = limit;
		}

		public void AddHeader(string name, string value) {
			Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>Whether the default headers (Accept, User-Agent) go with the request.</summary>
		public void SetDefaultHeaders(bool send) {
			DefaultHeaders = send;
		}
	}

	/// <summary>
	/// One HTTP request (through WebRequest, so a registered prefix can take it): Send sends it and hands the answer's
	/// status, headers and body to the listener. An answer with an error status is an error: its message and code are
	/// read from the answer at the request's error paths.
	/// </summary>
	internal sealed class HttpSession {
		private readonly HttpOptions options;
		private IHttpEventHandler listener;
		private WebResponse response;

		public HttpSession(HttpOptions options) {
			this.options = options;
		}

		public void SetListener(IHttpEventHandler listener) {
			this.listener = listener;
		}

		public void Send(string method) {
			string url = options.Input.Get("url");
			WebRequest request = WebRequest.Create(url);
			request.Method = KeywordParser.IsEmpty(method) ? "GET" : method.ToUpperInvariant();
			request.Timeout = KeywordParser.ToInt(options.Input.Get("Timeout"), 60) * 1000;
			HttpWebRequest http = request as HttpWebRequest;
			if (options.DefaultHeaders && http != null) {
				if (options.Accept != null) {
					http.Accept = options.Accept;
				}
				if (!KeywordParser.IsEmpty(options.Input.Get("UserAgent"))) {
					http.UserAgent = options.Input.Get("UserAgent");
				}
			}
			foreach (KeyValuePair<string, string> header in options.Headers) {
				request.Headers[header.Key] = header.Value;
			}
			int status;
			try {
				response = request.GetResponse();
				status = response is HttpWebResponse ? (int)((HttpWebResponse)response).StatusCode : 200;
			} catch (WebException ex) {
				if (ex.Response == null) {
					throw new MirorelException("", ex.Message, ex);
				}
				response = ex.Response;
				status = (int)((HttpWebResponse)response).StatusCode;
				throw Error(status, ((HttpWebResponse)response).StatusDescription, Read(response));
			}
			listener.OnStatusLine(status, response is HttpWebResponse ? ((HttpWebResponse)response).StatusDescription : "");
			foreach (string name in response.Headers.AllKeys) {
				listener.OnHeaderValue(name, response.Headers[name]);
			}
			IResponseHandler body = listener as IResponseHandler;
			using (Stream stream = response.GetResponseStream()) {
				byte[] buffer = new byte[8192];
				long offset = 0;
				int count;
				MemoryStream copy = new MemoryStream();
				while ((count = stream.Read(buffer, 0, buffer.Length)) > 0) {
					byte[] chunk = new byte[count];
					Array.Copy(buffer, chunk, count);
					copy.Write(chunk, 0, count);
					if (body != null) {
						body.OnData(1, offset, count, chunk);
					}
					offset += count;
				}
				Log(url, Encoding.UTF8.GetString(copy.ToArray()));
			}
			listener.OnEnd(status);
		}

		public void Close() {
			if (response != null) {
				response.Close();
				response = null;
			}
		}

		private static string Read(WebResponse answer) {
			using (StreamReader reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}

		private void Log(string url, string text) {
			if (options.LogLimit > 0 && text.Length > options.LogLimit) {
				text = text.Substring(0, options.LogLimit);
			}
			Trace.WriteLine(url + ": " + text, "BingProvider");
		}

		/// <summary>The error of an error answer: the message and code at its error paths, else the status.</summary>
		private MirorelException Error(int status, string statusText, string body) {
			Log(options.Input.Get("url"), body);
			string message = null;
			string code = null;
			if (KeywordParser.EqualsIgnoreCase(options.Input.Get("errorformat"), "json")) {
				try {
					JToken root = JToken.Parse(body);
					message = Find(root, options.Input.Get("errorpaths#1"));
					code = Find(root, options.Input.Get("errorpaths#2"));
				} catch (Newtonsoft.Json.JsonException) {
				}
			}
			return new MirorelException(KeywordParser.IsEmpty(code) ? status.ToString() : code,
				KeywordParser.IsEmpty(message) ? "HTTP " + status + " " + statusText : message);
		}

		/// <summary>The first value at one of the paths ("/json/a/[]/b": the root's a, its first item's b).</summary>
		private static string Find(JToken root, string paths) {
			if (KeywordParser.IsEmpty(paths)) {
				return null;
			}
			foreach (string path in paths.Split(',')) {
				JToken node = root;
				string[] steps = KeywordParser.Split(path, "/");
				for (int i = 2; i < steps.Length && node != null; i++) {
					if (node is JArray) {
						node = node.First;
					}
					if (steps[i] != "[]" && node is JObject) {
						node = node[steps[i]];
					} else if (steps[i] != "[]") {
						node = null;
					}
				}
				if (node != null && !(node is JContainer)) {
					return node.ToString();
				}
			}
			return null;
		}
	}

	/// <summary>Turns the bytes of an answer into text (UTF-8), chunk by chunk: a character split between two chunks is kept for the next.</summary>
	internal sealed class TextDecoder {
		private readonly Decoder decoder = Encoding.UTF8.GetDecoder();
		private readonly StringBuilder text = new StringBuilder();

		public void Append(byte[] data) {
			char[] chars = new char[decoder.GetCharCount(data, 0, data.Length)];
			int count = decoder.GetChars(data, 0, data.Length, chars, 0);
			text.Append(chars, 0, count);
		}

		/// <summary>The text decoded since the last read.</summary>
		public string ReadText() {
			string result = text.ToString();
			text.Length = 0;
			return result;
		}
	}
}
