using System;
using System.IO;
using System.Net;
using System.Text;

namespace rno220O {
	/// <summary>
	/// The base of the service operations: it reads the inputs (U, or the record C), holds the OAuth settings (S,
	/// used when I is set), sends requests to the QuickBooks Online REST API and writes entity XML back from
	/// extracted nodes.
	/// </summary>
	internal abstract class ServiceOperationBase {
		protected internal OperationContext U;
		protected internal NamedValueSet C;
		protected internal OAuthSettings S;
		protected internal bool I;
		// The line (line key and Id) an update of one line changes: the inputs go into it only.
		protected internal string[] updateLine;
		// The element keys (Line_Amount, DisplayName) that took an input's value.
		private readonly System.Collections.Generic.HashSet<string> written = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);

		protected internal virtual int hb() {
			return 0;
		}

		/// <summary>
		/// Takes the OAuth settings from the operation's inputs; useOAuth signs the requests.
		/// </summary>
		protected void H(bool useOAuth) {
			S = new OAuthSettings(U.jd("oauthaccesstoken"));
			I = useOAuth;
		}

		/// <summary>
		/// As H, with the settings read from the current record (C) where it has them.
		/// </summary>
		protected void u(bool useOAuth, bool fromRecord) {
			string token = fromRecord && C != null ? C.jW("oauthaccesstoken") : null;
			S = new OAuthSettings(dK.jV(token) ? U.jd("oauthaccesstoken") : token);
			I = useOAuth;
		}

		protected string u(HttpExchange request, string method, string url, NamedValueMap parameters, string edition, string body, bool sign) {
			return l(request, method, url, parameters, edition, body, sign, "application/xml", 0);
		}

		protected string l(HttpExchange request, string method, string url, NamedValueMap parameters, string edition, string body, bool sign, string accept) {
			return l(request, method, url, parameters, edition, body, sign, accept, 0);
		}

		/// <summary>
		/// Sends one request (the parameters are added to the URL's query as they are given, already encoded where
		/// needed) and returns the response text; a status other than 2xx raises CodedException with the status and the
		/// service's message.
		/// </summary>
		protected string l(HttpExchange request, string method, string url, NamedValueMap parameters, string edition, string body, bool sign, string accept, int timeout) {
			StringBuilder full = new StringBuilder(url);
			if(parameters != null) {
				foreach(var entry in parameters) {
					full.Append(full.ToString().IndexOf('?') < 0 ? '?' : '&').Append(entry.Key).Append('=').Append(entry.Value);
				}
			}
			request.p.Lr(full.ToString());
			request.p.p(accept);
			if(sign) {
				request.p.T("Authorization", OAuthAuthorizer.H(S, method, full.ToString()));
			}
			if(timeout > 0) {
				request.p.Timeout = timeout;
			}
			if(method == "GET") {
				request.E.T();
			} else {
				if(body != null) {
					request.E.D(body);
				}
				request.E.m();
			}
			return request.w();
		}

		/// <summary>
		/// The entity's elements written back as XML from the extracted nodes (of the extractor or the given list);
		/// an element whose key (Line_Amount, DisplayName) the inputs name takes the input's value, or is left out where
		/// that value is NULL. With skipFirst the list is a node's children, written as they are.
		/// </summary>
		protected string R(XmlNodeExtractor extractor, NodeList<XmlTreeNode> nodes, bool fromNode) {
			NodeList<XmlTreeNode> list = nodes ?? extractor.C();
			if(!fromNode && extractor != null && list.S() == 1) {
				list = list.H().R;
			}
			StringBuilder xml = new StringBuilder();
			foreach(XmlTreeNode node in list) {
				Write(xml, node, null);
			}
			// A column the statement sets (other than to NULL) that is no element here would be dropped: refused instead.
			for(int index = 0; C != null && index < C.je("setcolumns"); index++) {
				if(C.jW(C.FI("setcolumns", index)) != null && !written.Contains(C.FI("setcolumns", index))) {
					throw new CodedException("500", "The column " + C.FI("setcolumns", index) + " is not a field of the record read; it can not be set by this update.");
				}
			}
			return xml.ToString();
		}

		/// <summary>
		/// As R, leaving out the line (an element named lineKey, "Line" by default) whose Id is lineId.
		/// </summary>
		protected string Q(XmlNodeExtractor extractor, string lineId, string lineKey) {
			NodeList<XmlTreeNode> list = extractor.C();
			if(list.S() == 1) {
				list = list.H().R;
			}
			StringBuilder xml = new StringBuilder();
			foreach(XmlTreeNode node in list) {
				Write(xml, node, new string[] { dK.TB(lineKey, "Line"), lineId });
			}
			return xml.ToString();
		}

		/// <summary>
		/// The entity's elements from the record's values (C) for a create: each column named in "columns" becomes an
		/// element, a name with "_" a nested one (PrimaryEmailAddr_Address gives PrimaryEmailAddr/Address).
		/// </summary>
		protected string L() {
			StringBuilder xml = new StringBuilder();
			for(int index = 0; index < C.je("columns"); index++) {
				string column = C.FI("columns", index);
				string[] path = column.Split('_');
				foreach(string step in path) {
					xml.Append('<').Append(step).Append('>');
				}
				xml.Append(dK.jp(C.jW(column)));
				for(int step = path.Length - 1; step >= 0; step--) {
					xml.Append("</").Append(path[step]).Append('>');
				}
				xml.Append("\r\n");
			}
			return xml.ToString();
		}

		/// <summary>
		/// Whether an extracted element is a line of the entity (the line key of the inputs, "Line" by default).
		/// </summary>
		protected bool x(string elementName) {
			string lineKey = U == null ? null : U.jd("linekey");
			return dK.Tl(elementName, dK.TB(lineKey, "Line"));
		}

		private void Write(StringBuilder xml, XmlTreeNode node, string[] skipLine, bool asIs = false) {
			if(skipLine != null && dK.Tl(node.T, skipLine[0]) && node.R.S() > 0 && dK.Tl(node.R.J(0).s, skipLine[1])) {
				return;
			}
			asIs = asIs || updateLine != null && dK.Tl(node.T, updateLine[0]) && !(node.R.S() > 0 && dK.Tl(node.R.J(0).s, updateLine[1]));
			// A field the statement sets to NULL is left out: a full update clears a field it does not send.
			if(!asIs && C != null && node.R.S() == 0 && !dK.jV(node.u) && C.je(node.u) > 0 && C.jW(node.u) == null) {
				return;
			}
			xml.Append('<').Append(node.T);
			foreach(XmlTreeNode attribute in node.B) {
				xml.Append(' ').Append(attribute.T).Append("=\"").Append(dK.jp(attribute.s)).Append('"');
			}
			xml.Append('>');
			if(node.R.S() > 0) {
				foreach(XmlTreeNode child in node.R) {
					Write(xml, child, skipLine, asIs);
				}
			} else {
				string input = !asIs && C != null && !dK.jV(node.u) ? C.jW(node.u) : null;
				if(input != null) {
					written.Add(node.u);
				}
				xml.Append(dK.jp(input ?? node.s));
			}
			xml.Append("</").Append(node.T).Append(">\r\n");
		}

		/// <summary>
		/// The OAuth settings of a request: the access token and the content type the request is signed for.
		/// </summary>
		internal class OAuthSettings {
			public readonly string AccessToken;
			public string ContentType;

			public OAuthSettings(string accessToken) {
				AccessToken = accessToken;
			}

			public void mS(string contentType) {
				ContentType = contentType;
			}
		}

		/// <summary>
		/// One HTTP exchange: p its request properties, E its transport; w and x read the response.
		/// </summary>
		internal class HttpExchange {
			public readonly Properties p = new Properties();
			public readonly Transport E;

			public HttpExchange(NamedValueSet inputs) {
				E = new Transport(this);
			}

			public string w() {
				return E.Response == null ? "" : Encoding.UTF8.GetString(E.Response);
			}

			public byte[] x() {
				return E.Response;
			}

			/// <summary>
			/// Clears the last response before the next request.
			/// </summary>
			public void a() {
				E.Response = null;
				E.Body = null;
			}

			public void V() {
				E.D();
			}
		}

		internal class Properties {
			public string Url;
			public string ContentType;
			public string Accept;
			public int Timeout;
			public readonly WebHeaderCollection Headers = new WebHeaderCollection();

			public void Lr(string url) { Url = url; }
			public void hF(string contentType) { ContentType = contentType; }
			public void p(string accept) { Accept = accept; }
			public void T(string name, string value) { Headers[name] = value; }
			public void ho(string authorization) { Headers["Authorization"] = authorization; }
		}

		internal class Transport {
			private readonly HttpExchange owner;
			public byte[] Body;
			public byte[] Response;
			public WebHeaderCollection ResponseHeaders = new WebHeaderCollection();

			public Transport(HttpExchange owner) {
				this.owner = owner;
			}

			public void S(byte[] body) { Body = body; }
			public void D(string body) { Body = Encoding.UTF8.GetBytes(body); }

			/// <summary>
			/// Ends the exchange (nothing stays open between requests).
			/// </summary>
			public void D() { }

			public WebHeaderCollection H() { return ResponseHeaders; }

			public void T() { Send("GET"); }
			public void m() { Send("POST"); }

			private void Send(string method) {
				Properties p = owner.p;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(p.Url);
				request.Method = method;
				request.Headers.Add(p.Headers);
				if(p.Accept != null) {
					request.Accept = p.Accept;
				}
				if(p.Timeout > 0) {
					request.Timeout = p.Timeout;
				}
				if(method != "GET") {
					request.ContentType = p.ContentType;
					byte[] body = Body ?? new byte[0];
					request.ContentLength = body.Length;
					using(Stream stream = request.GetRequestStream()) {
						stream.Write(body, 0, body.Length);
					}
				}
				HttpWebResponse response;
				try {
					response = (HttpWebResponse)request.GetResponse();
				} catch(WebException ex) {
					if(ex.Response == null) {
						throw new CodedException("500", ex.Message);
					}
					using(HttpWebResponse error = (HttpWebResponse)ex.Response) {
						string text = Encoding.UTF8.GetString(Read(error));
						throw new CodedException(((int)error.StatusCode).ToString(), "HTTP " + (int)error.StatusCode + ": " + text);
					}
				}
				using(response) {
					ResponseHeaders = response.Headers;
					Response = Read(response);
				}
			}

			private static byte[] Read(HttpWebResponse response) {
				using(Stream stream = response.GetResponseStream())
				using(MemoryStream copy = new MemoryStream()) {
					stream.CopyTo(copy);
					return copy.ToArray();
				}
			}
		}
	}

	/// <summary>
	/// OAuth: H gives a request's Authorization header (the bearer access token); C runs the authorization of a
	/// new token, which needs Intuit's OAuth server and a browser.
	/// </summary>
	internal class OAuthAuthorizer {
		public static string H(ServiceOperationBase.OAuthSettings settings, string method, string url) {
			if(settings == null || dK.jV(settings.AccessToken)) {
				throw new CodedException("401", "OAuthAccessToken must be set to sign requests to QuickBooks Online.");
			}
			return "Bearer " + settings.AccessToken;
		}

		public static void C(OAuthAuthorizationState helper, OperationContext context, bool refresh, int mode) {
			throw new CodedException("OAuth", "The OAuth authorization needs Intuit's OAuth server, which cannot be reached from here; set OAuthAccessToken instead.");
		}
	}

	/// <summary>
	/// The state of an OAuth authorization (OAuthAuthorizer.C): its messages, the token and the values returned.
	/// </summary>
	internal class OAuthAuthorizationState {
		private readonly OperationContext context;
		private string successMessage;
		private string failureMessage;
		private readonly NamedValueMap returned = new NamedValueMap();
		private readonly NamedValueMap callback = new NamedValueMap();

		public OAuthAuthorizationState(OperationContext context) {
			this.context = context;
		}

		public void DT(string message) { successMessage = message; }
		public void Dm(string message) { failureMessage = message; }
		public string m() { return context.jd("oauthaccesstoken"); }
		public NamedValueMap xC() { return returned; }
		public NamedValueMap xe() { return callback; }
		public string o() { return context.jd("oauthurl"); }
		public string xy() { return (string)returned.C("status"); }
		public string xb() { return (string)returned.C("contenttype"); }
	}

	/// <summary>
	/// Writes downloaded bytes to a local file.
	/// </summary>
	internal class FileDownloadWriter {
		public static void w(OperationContext context, byte[] data, string path, int mode) {
			File.WriteAllBytes(path, data ?? new byte[0]);
		}
	}
}
