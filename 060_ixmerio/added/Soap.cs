namespace ixmerio {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Security;
	using System.Text;
	using System.Xml;

	/// <summary>
	/// A text's length (K), as the web service clients test their values.
	/// </summary>
	internal abstract class YCB {
		public int K(string value) {
			return value == null ? 0 : value.Length;
		}
	}

	/// <summary>
	/// The component that owns a web service client.
	/// </summary>
	internal class ServiceClientOwner {
	}

	/// <summary>
	/// A property read (c) or set on a client: its name (F(name) matches it, letter case ignored), its index (q)
	/// and the value set (F() as a number, y() as true or false).
	/// </summary>
	internal sealed class ClientProperty {
		private readonly string name;
		private readonly int index;
		private readonly string value;
		private readonly bool read;

		public ClientProperty(string name, int index, string value, bool read) {
			this.name = name;
			this.index = index;
			this.value = value;
			this.read = read;
		}

		public bool F(string other) {
			return ValueHelpers.ai(name, other);
		}

		public bool c() {
			return read;
		}

		public int q() {
			return index;
		}

		public int F() {
			return ValueHelpers.aN(value, 0);
		}

		public bool y() {
			return ValueHelpers.ak(value, false);
		}

		internal string Value {
			get { return value; }
		}
	}

	/// <summary>
	/// The base of a SOAP web service client: its request (p) of a method (R) with its parameters (L text, s XML,
	/// n an element), sent (E) to the client's URL as a SOAP 1.1 call; the answer's values at the paths given with
	/// I are read (w) as the client's properties. A SOAP fault is refused with its text.
	/// </summary>
	internal class SoapClientBase : YCB {
		private const string Namespace = "http://schemas.microsoft.com/sharepoint/soap/";
		protected internal TextBuffer p = new TextBuffer();
		private readonly Dictionary<string, string> paths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string url;
		private string method;
		private string answer;

		public SoapClientBase(object settings) {
			url = settings as string;
		}

		/// <summary>Empties the request, the answer and the read values.</summary>
		public virtual void jj() {
			p = p ?? new TextBuffer();
			p.c();
			paths.Clear();
			values.Clear();
			answer = null;
		}

		/// <summary>Reads or sets a property: URL, or a value read from the answer.</summary>
		protected internal virtual string eO(ClientProperty property) {
			if (property.F("URL")) {
				if (property.c()) {
					return url ?? "";
				}
				url = property.Value;
				return "";
			}
			string value;
			return property.c() && values.TryGetValue(property.Value ?? "", out value) ? value : "";
		}

		protected void q() {
			p.c();
			paths.Clear();
			values.Clear();
		}

		protected void R(string name, TextBuffer responsePath) {
			method = name;
			responsePath.y("/Envelope/Body/" + name + "Response/" + name + "Result");
		}

		protected void L(string name, string value) {
			p.E("<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">");
		}

		protected void s(string name, string xml) {
			p.E("<" + name + ">" + xml + "</" + name + ">");
		}

		protected void n(string element, string attributes, string content) {
			p.E("<" + element + attributes + ">" + content + "</" + element + ">");
		}

		protected void I(string path, string name) {
			paths[name] = path;
		}

		/// <summary>Sends the request and reads the values at the paths given with I.</summary>
		protected void w(string body, string recordPath) {
			E(body);
			XmlDocument document = XmlPathReader.Load(answer);
			foreach (KeyValuePair<string, string> path in paths) {
				List<XmlElement> found = XmlPathReader.Select(document, path.Value);
				values[path.Key] = found.Count == 0 ? "" : found[0].InnerXml;
			}
		}

		/// <summary>Sends the request's body as a call of the method to the client's URL; keeps the answer.</summary>
		protected void E(string body) {
			if (ValueHelpers.rW(url)) {
				throw new WebServiceException(900, "URL not specified.");
			}
			string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + method + " xmlns=\"" + Namespace + "\">" + body + "</" + method + "></soap:Body></soap:Envelope>";
			byte[] data = Encoding.UTF8.GetBytes(envelope);
			WebRequest request = WebRequest.Create(url);
			request.Method = "POST";
			request.ContentType = "text/xml; charset=utf-8";
			request.Headers["SOAPAction"] = "\"" + Namespace + method + "\"";
			using (Stream stream = request.GetRequestStream()) {
				stream.Write(data, 0, data.Length);
			}
			try {
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
					answer = reader.ReadToEnd();
				}
			} catch (WebException e) {
				if (e.Response == null) {
					throw new WebServiceException(500, e.Message);
				}
				using (StreamReader reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8)) {
					XmlPathReader fault = new XmlPathReader();
					fault.GV(reader.ReadToEnd());
					fault.eY("/Envelope/Body/Fault/faultstring");
					throw new WebServiceException(500, fault.jf() ?? e.Message);
				}
			}
		}
	}
}
