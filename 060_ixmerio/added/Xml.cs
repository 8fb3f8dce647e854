namespace ixmerio {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Xml;

	using EvdeFen.Sql;

	/// <summary>
	/// A request's settings: its address (fD), content type (Mf), whether redirects are followed (MG), the
	/// operation's settings (its "timeout" in seconds) and the cookies the answers set.
	/// </summary>
	internal sealed class RequestSettings {
		internal readonly ScriptItem Settings;
		internal readonly CookieContainer Cookies = new CookieContainer();
		internal string Url;
		internal string ContentType;
		internal bool FollowRedirects = true;

		public RequestSettings(ScriptItem settings) {
			Settings = settings ?? new ScriptItem();
		}

		public void fD(string url) {
			Url = url;
		}

		public void Mf(string contentType) {
			ContentType = contentType;
		}

		public void MG(bool followRedirects) {
			FollowRedirects = followRedirects;
		}
	}

	/// <summary>
	/// A post over a request: its body as given (G) or as form fields (A); n sends it, M gives the cookies the answer
	/// set, B lets the answer go.
	/// </summary>
	internal sealed class PostRequest {
		internal readonly RequestSettings Request;
		private readonly StringBuilder form = new StringBuilder();
		private string body;
		private IgnoreCaseMap cookies = new IgnoreCaseMap();

		public PostRequest(RequestSettings request) {
			Request = request;
		}

		public void G(string text) {
			body = text;
		}

		public void A(string name, string value) {
			form.Append(form.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		internal string Body {
			get { return body ?? form.ToString(); }
		}

		public void n() {
			new PostSender().c(this, "POST");
		}

		public void B() {
			body = null;
		}

		public IgnoreCaseMap M() {
			return cookies;
		}

		internal void Received(CookieCollection received) {
			foreach (Cookie cookie in received) {
				cookies.uN(cookie.Name, cookie.Value);
			}
		}
	}

	/// <summary>
	/// Sends a post with a method and gives the answer's text; an answer with an HTTP error status is refused with
	/// its status and text.
	/// </summary>
	internal sealed class PostSender {
		public string c(PostRequest post, string method) {
			RequestSettings request = post.Request;
			WebRequest web = WebRequest.Create(request.Url);
			web.Method = method;
			int timeout = ValueHelpers.aN(request.Settings.lt("timeout"), 0);
			if (timeout > 0) {
				web.Timeout = timeout * 1000;
			}
			HttpWebRequest http = web as HttpWebRequest;
			if (http != null) {
				http.AllowAutoRedirect = request.FollowRedirects;
				http.CookieContainer = request.Cookies;
			}
			if (method != "GET") {
				byte[] data = Encoding.UTF8.GetBytes(post.Body);
				web.ContentType = request.ContentType;
				web.ContentLength = data.Length;
				using (Stream stream = web.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			try {
				using (WebResponse response = web.GetResponse()) {
					HttpWebResponse httpResponse = response as HttpWebResponse;
					if (httpResponse != null) {
						post.Received(httpResponse.Cookies);
					}
					return Read(response);
				}
			} catch (WebException e) {
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response == null) {
					throw new ws("HTTP", e.Message, e);
				}
				using (response) {
					throw new ws("HTTP", "{0} {1}: {2}", (int)response.StatusCode, response.StatusDescription, Read(response));
				}
			}
		}

		private static string Read(WebResponse response) {
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}
	}

	/// <summary>
	/// Reads an XML text by paths of element names ("/Envelope/Body/Fault"; namespaces and prefixes are not part
	/// of the names): GV loads, eu tells whether a path is there, eY moves to it, jf is the text there, V its XML.
	/// </summary>
	internal sealed class XmlPathReader {
		private XmlDocument document;
		private XmlElement current;

		public void GV(string text) {
			document = Load(text);
		}

		public bool eu(string path) {
			return Select(document, path).Count > 0;
		}

		public void eY(string path) {
			List<XmlElement> found = Select(document, path);
			current = found.Count > 0 ? found[0] : null;
		}

		public string jf() {
			return current == null ? null : current.InnerText;
		}

		public string V() {
			return current == null ? null : current.OuterXml;
		}

		internal static XmlDocument Load(string text) {
			XmlDocument document = new XmlDocument();
			using (XmlReader reader = XmlReader.Create(new StringReader(text.TrimStart('\uFEFF', ' ', '\r', '\n', '\t')), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) {
				document.Load(reader);
			}
			return document;
		}

		/// <summary>The elements at a path (absolute from the document, else from node; * is any element).</summary>
		internal static List<XmlElement> Select(XmlNode node, string path) {
			List<XmlElement> current = new List<XmlElement>();
			List<XmlNode> start = new List<XmlNode> { path.StartsWith("/") ? (node.OwnerDocument ?? node) : node };
			foreach (string step in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				current = new List<XmlElement>();
				foreach (XmlNode parent in start) {
					foreach (XmlNode child in parent.ChildNodes) {
						XmlElement element = child as XmlElement;
						if (element != null && (step == "*" || element.LocalName == step)) {
							current.Add(element);
						}
					}
				}
				start = new List<XmlNode>(current.ToArray());
			}
			return current;
		}
	}

	/// <summary>
	/// The page filter of a paged read: M tells whether a row ends a page (it carries the next page's mark), c marks
	/// such a row (lC).
	/// </summary>
	internal sealed class PageMark {
		public bool M(ScriptItem row) {
			return !ValueHelpers.rW(row.lt("rows@next"));
		}

		public void c(ScriptItem row) {
			row.ld(true);
		}
	}

	/// <summary>
	/// Sends an operation's request (settings "uri", "method", "contenttype", "data") and reads the XML answer into
	/// rows: one per element at each "repeatelement" (and per element at a "subrepeatelement" below it), its values
	/// by element path ("a_b", the second of a name "b_1") and by column (the columns' "other:xPath", else their
	/// name). A "resultcodexpath" whose value is not "resultsuccesscode" refuses the answer with the text at
	/// "errormsgxpath" (the first of its paths, "a|b", that the answer holds); without one, that text is the rows' ""
	/// value. Each row goes to the handler as the context's output item.
	/// </summary>
	internal class XmlRequestReader {
		public static string M = "DOCUMENT";
		public static string a = "RELATIONAL";
		public static string dqo = "FLATTENEDDOCUMENTS";

		protected OperationContext v;
		protected ScriptItem dqq;
		protected SqlParser dqs;
		protected IDataConnection dqr;
		protected bool dqu;
		protected PageMark dqv;
		protected CachedRows d;
		protected object l;
		protected object S;

		/// <summary>Takes the context: its input with the connection's settings, its query and connection.</summary>
		protected void q(OperationContext context) {
			v = context;
			dqq = context.lt().Copy();
			dqs = context.lu("query") as SqlParser;
			dqr = context.lu("connection") as IDataConnection;
			l = dqs;
			S = dqr;
			ConnectionInputs.q(context, dqq);
			if (ValueHelpers.ak(dqq.lt("enablepaging"), false)) {
				dqv = new PageMark();
			}
		}

		/// <summary>Gives kept rows again.</summary>
		public static void q(OperationContext context, ScriptItem settings, CachedRows rows) {
			foreach (ScriptItem row in rows.Rows) {
				context.lW("*");
				row.CopyTo(context.lj(), false);
				context.lN();
			}
		}

		/// <summary>Reads the table's element path from its info ("xpath") as the repeated element.</summary>
		public static void n(ScriptItem settings, TableInfo table) {
			string xpath = table.GetExtraInfo("xpath");
			if (!ValueHelpers.rW(xpath)) {
				settings.ul("repeatelement", xpath);
			}
		}

		/// <summary>The repeated element of a table path (with a child table's path below it); gives the parent path.</summary>
		public static string R(ScriptItem settings, string xpath, string parent, string child, string dataModel) {
			if (ValueHelpers.rW(xpath)) {
				return xpath;
			}
			settings.ul("repeatelement", ValueHelpers.rW(child) ? xpath : xpath.TrimEnd('/') + "/" + child.Replace('.', '/'));
			return xpath;
		}

		/// <summary>Gives the rows of a pending result on.</summary>
		protected void c(PushedRows pending) {
			v.kY(pending, dqq, (IRowReceiver)this);
		}

		public void G(OperationContext context, ColumnTable columns, ScriptItem settings, IRowReceiver handler) {
			Read(context, columns, settings, handler, new PostSender().c(Post(settings), ValueHelpers.ax(settings.lt("method"), "POST")));
		}

		protected void o(OperationContext context, ColumnTable columns, ScriptItem settings, IRowReceiver handler, bool pushRowsNext) {
			G(context, columns, settings, handler);
		}

		/// <summary>Reads with the script's output items as the columns (their "columnname" or "info:name").</summary>
		protected void o(OperationContext context, ScriptItem[] outputs, ScriptItem settings, IRowReceiver handler, bool pushRowsNext) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ScriptItem output in outputs) {
				string xpath = output.lt("other:xPath");
				columns.Add(new ColumnInfo(0, null, null, null, null, output.lt("columnname") ?? output.lt("info:name"), null, (int)System.Data.DbType.String, 0, 0, 0, 0, false, false, false, true, false, false, false, null, null, xpath == null ? null : new List<string> { "other:xPath", xpath }));
			}
			G(context, new ColumnTable(columns.ToArray()), settings, handler);
		}

		/// <summary>Reads with the dotted columns ("a.b") as columns at their element paths ("a/b").</summary>
		protected void J(OperationContext context, TypedList<string> dotted, ColumnTable columns, ScriptItem settings, IRowReceiver handler, bool pushRowsNext) {
			List<ColumnInfo> all = new List<ColumnInfo>(columns.Columns);
			foreach (string name in dotted) {
				all.Add(new ColumnInfo(0, null, null, null, null, name, null, (int)System.Data.DbType.String, 0, 0, 0, 0, false, false, false, true, false, false, false, null, null, new List<string> { "other:xPath", name.Replace('.', '/') }));
			}
			G(context, new ColumnTable(all.ToArray()), settings, handler);
		}

		private static PostRequest Post(ScriptItem settings) {
			RequestSettings request = new RequestSettings(settings);
			request.fD(settings.lt("uri"));
			request.Mf(settings.lt("contenttype"));
			PostRequest post = new PostRequest(request);
			post.G(settings.lt("data") ?? "");
			return post;
		}

		internal static void Read(OperationContext context, ColumnTable columns, ScriptItem settings, IRowReceiver handler, string answer) {
			XmlDocument document = XmlPathReader.Load(answer);
			string error = null;
			foreach (string errorPath in ValueHelpers.ax(settings.lt("errormsgxpath"), "").Split('|')) {
				if (error == null && !ValueHelpers.rW(errorPath) && XmlPathReader.Select(document, errorPath).Count > 0) {
					error = XmlPathReader.Select(document, errorPath)[0].InnerText;
				}
			}
			string codePath = settings.lt("resultcodexpath");
			if (!ValueHelpers.rW(codePath) && XmlPathReader.Select(document, codePath).Count > 0) {
				string code = XmlPathReader.Select(document, codePath)[0].InnerText;
				if (!ValueHelpers.ai(code, ValueHelpers.ax(settings.lt("resultsuccesscode"), code))) {
					throw new ws(code, error ?? code);
				}
				error = null;
			}
			bool pushWithoutSub = ValueHelpers.ak(settings.lt("pushrowifmissingsubrepeat"), true);
			List<string> subPaths = settings.Values("subrepeatelement");
			foreach (string path in settings.Values("repeatelement")) {
				if (ValueHelpers.rW(path)) {
					continue;
				}
				foreach (XmlElement node in XmlPathReader.Select(document, path)) {
					List<XmlElement> subs = new List<XmlElement>();
					foreach (string subPath in subPaths) {
						if (!ValueHelpers.rW(subPath) && subPath.StartsWith(path.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase)) {
							subs.AddRange(XmlPathReader.Select(node, subPath.Substring(path.TrimEnd('/').Length + 1)));
						}
					}
					if (subs.Count == 0) {
						if (subPaths.Count == 0 || pushWithoutSub) {
							Give(context, columns, handler, Row(node, path, subs, null, error));
						}
						continue;
					}
					foreach (XmlElement sub in subs) {
						Give(context, columns, handler, Row(node, path, subs, sub, error));
					}
				}
			}
		}

		private static ScriptItem Row(XmlElement node, string path, List<XmlElement> subs, XmlElement keep, string error) {
			ScriptItem row = new ScriptItem();
			if (!HasElements(node)) {
				row.ul(Key(path), node.InnerText);
			}
			Flatten(node, "", row, subs, keep);
			if (error != null) {
				row.ul("", error);
			}
			return row;
		}

		private static void Give(OperationContext context, ColumnTable columns, IRowReceiver handler, ScriptItem row) {
			for (int i = 0; i < columns.q(); i++) {
				string value = row.lt(Key(ValueHelpers.ax(columns.Wj(i, "other:xPath"), columns.h(i))));
				if (value != null) {
					row.ul(columns.h(i), value);
				}
			}
			context.lW("*");
			row.CopyTo(context.lj(), false);
			handler.Hf(context.lj());
		}

		/// <summary>The key of an element path: its names in lower case joined by "_".</summary>
		internal static string Key(string path) {
			return path.Trim().Trim('/').Replace('/', '_').ToLowerInvariant();
		}

		private static bool HasElements(XmlElement node) {
			foreach (XmlNode child in node.ChildNodes) {
				if (child is XmlElement) {
					return true;
				}
			}
			return false;
		}

		private static void Flatten(XmlElement node, string prefix, ScriptItem row, List<XmlElement> skip, XmlElement keep) {
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (XmlNode child in node.ChildNodes) {
				XmlElement element = child as XmlElement;
				if (element == null || (element != keep && skip.Contains(element))) {
					continue;
				}
				string name = element.LocalName.ToLowerInvariant();
				int index;
				seen.TryGetValue(name, out index);
				seen[name] = index + 1;
				string key = (prefix.Length == 0 ? "" : prefix + "_") + name + (index > 0 ? "_" + index.ToString(CultureInfo.InvariantCulture) : "");
				if (HasElements(element)) {
					Flatten(element, key, row, skip, keep);
				} else {
					row.ul(key, element.InnerText);
				}
			}
		}
	}

	/// <summary>
	/// The address and error settings of the generic XML read: a table's own address, and whether errors go into
	/// the result as rows.
	/// </summary>
	internal static class XmlReadSettings {
		/// <summary>Whether a table's own address is looked up: when no address is given.</summary>
		public static bool J(string uri) {
			return ValueHelpers.rW(uri);
		}

		/// <summary>A table's own address (its info "uri"), or null.</summary>
		public static string F(OperationContext context, string table) {
			try {
				return StatementHelpers.h(context, table, true).GetExtraInfo("uri");
			} catch (ws) {
				return null;
			}
		}

		/// <summary>The connection's settings for the read's requests: its Timeout.</summary>
		public static void F(OperationContext context, ScriptItem settings, IDataConnection connection) {
			StatementHelpers.q(settings, connection);
		}

		/// <summary>Whether errors go into the result as rows: the "pusherrorsinresultset" setting.</summary>
		public static bool n(OperationContext context, ScriptItem settings, object query, object connection) {
			return ValueHelpers.ak(settings.lt("pusherrorsinresultset"), false);
		}
	}
}
