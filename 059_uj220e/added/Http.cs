using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace uj220e {
	/// <summary>A request body being written (d appends, o is the bytes).</summary>
	internal sealed class RequestBody {
		private readonly MemoryStream bytes = new MemoryStream();

		public void d(byte[] buffer, int offset, int count) {
			bytes.Write(buffer, offset, count);
		}

		public byte[] o() {
			return bytes.ToArray();
		}
	}

	/// <summary>A content stream an operation reads.</summary>
	internal sealed class ContentStream {
		public readonly Stream Content;

		public ContentStream(Stream content) {
			Content = content;
		}
	}

	/// <summary>Opens a file an operation names (s).</summary>
	internal static class FileOpener {
		public static object s(PipelineItem item, string path, int mode) {
			return new ContentStream(File.OpenRead(path));
		}
	}

	/// <summary>The content type of a file by its extension (empty when the part knows none).</summary>
	internal static class ContentTypes {
		public static string X(string fileName) {
			switch(Path.GetExtension(fileName ?? "").ToLowerInvariant()) {
				case ".txt": return "text/plain";
				case ".csv": return "text/csv";
				case ".json": return "application/json";
				case ".xml": return "application/xml";
				case ".pdf": return "application/pdf";
				case ".png": return "image/png";
				case ".jpg":
				case ".jpeg": return "image/jpeg";
				case ".gif": return "image/gif";
				case ".zip": return "application/zip";
				case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
				case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
				default: return "";
			}
		}
	}

	/// <summary>A request's headers and address: Z the authorization, jy the URL, ue the content type, g the accepted type.</summary>
	internal sealed class RequestHeaders {
		public readonly NamedValues Settings;
		public string Authorization;
		public string Url;
		public string ContentType;
		public string Accept;

		public RequestHeaders(NamedValues settings) {
			Settings = settings;
		}

		public void Z(string authorization) {
			Authorization = authorization;
		}

		public void jy(string url) {
			Url = url;
		}

		public void ue(string contentType) {
			ContentType = contentType;
		}

		public void g(string accept) {
			Accept = accept;
		}
	}

	/// <summary>An exchange: the request, its body (E) and, once sent, the answer's status (g).</summary>
	internal sealed class HttpExchange {
		public readonly RequestHeaders Request;
		public byte[] Body;
		public int Status;

		public HttpExchange(RequestHeaders request) {
			Request = request;
		}

		public void E(byte[] body) {
			Body = body;
		}

		public int g() {
			return Status;
		}
	}

	/// <summary>Sends an exchange with a method and returns the answer's text (an error status is kept, not thrown).</summary>
	internal sealed class ExchangeSender {
		public string J(HttpExchange exchange, string method) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(exchange.Request.Url);
			request.Method = method;
			if(exchange.Request.Authorization != null) {
				request.Headers[HttpRequestHeader.Authorization] = exchange.Request.Authorization;
			}
			if(exchange.Request.Accept != null) {
				request.Accept = exchange.Request.Accept;
			}
			if(exchange.Body != null) {
				request.ContentType = exchange.Request.ContentType;
				request.ContentLength = exchange.Body.Length;
				using(Stream body = request.GetRequestStream()) {
					body.Write(exchange.Body, 0, exchange.Body.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch(WebException error) {
				response = error.Response as HttpWebResponse;
				if(response == null) {
					throw new ProviderException("500", error.Message);
				}
			}
			using(response) {
				exchange.Status = (int)response.StatusCode;
				using(StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
					return reader.ReadToEnd();
				}
			}
		}
	}

	/// <summary>
	/// Builds rows from a JSON answer (d): the element at the path (each item of it when it is an array) is read into
	/// the item's output row by its paths ("a/b", "a_b", "a/0/b" and "a_0_b" name the same value; an object or array
	/// is its JSON text), and the writer (l) writes the row.
	/// </summary>
	internal sealed class JsonRowBuilder {
		private readonly PipelineItem item;
		private IRowWriter writer;

		public JsonRowBuilder(PipelineItem item) {
			this.item = item;
		}

		public void l(IRowWriter writer) {
			this.writer = writer;
		}

		public void d(string json, string path) {
			foreach(JToken element in Elements(json, path)) {
				Flatten(element, "", item.jG());
				writer.r(item);
			}
		}

		/// <summary>The elements at a path like "/json/data" (the root is "json").</summary>
		internal static JToken[] Elements(string json, string path) {
			JToken node = JToken.ReadFrom(new Newtonsoft.Json.JsonTextReader(new StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });
			foreach(string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if(name == "json") {
					continue;
				}
				node = node is JObject ? node[name] : null;
				if(node == null) {
					return new JToken[0];
				}
			}
			return node is JArray ? System.Linq.Enumerable.ToArray(node.Children()) : new[] { node };
		}

		internal static void Flatten(JToken node, string prefix, NamedValues row) {
			if(prefix.Length > 0) {
				string value = node.Type == JTokenType.Null ? null : node is JValue ? Convert.ToString(((JValue)node).Value, System.Globalization.CultureInfo.InvariantCulture) : node.ToString(Newtonsoft.Json.Formatting.None);
				if(node.Type == JTokenType.Boolean) {
					value = value.ToLowerInvariant();
				}
				row.Cj(prefix, value);
				row.Cj(prefix.Replace('/', '_'), value);
			}
			if(node is JObject) {
				foreach(JProperty property in ((JObject)node).Properties()) {
					Flatten(property.Value, prefix.Length == 0 ? property.Name : prefix + "/" + property.Name, row);
				}
			} else if(node is JArray) {
				int index = 0;
				foreach(JToken child in node.Children()) {
					Flatten(child, prefix + "/" + index++, row);
				}
			}
		}
	}
}
