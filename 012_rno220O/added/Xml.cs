using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace rno220O {
	/// <summary>
	/// A response read as XML (a JSON response becomes XML with the root "json", its arrays' items standing where
	/// the array stands): Select finds elements by a path of local names, Value reads "/a/b" or "/a/b@attribute",
	/// Flatten puts an element's leaves into a row under their paths joined by "_".
	/// </summary>
	internal static class ResponseXml {
		public static XElement Load(string text, string format) {
			if(dK.Tl(format, "json")) {
				using(XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(text), XmlDictionaryReaderQuotas.Max)) {
					XElement root = XElement.Load(reader);
					root.Name = "json";
					return root;
				}
			}
			return XElement.Parse(text);
		}

		private static string NameOf(XElement element) {
			XAttribute item = element.Attribute("item");
			return element.Name.LocalName == "item" && item != null ? item.Value : element.Name.LocalName;
		}

		private static IEnumerable<XElement> Expand(XElement element) {
			if((string)element.Attribute("type") == "array") {
				foreach(XElement item in element.Elements()) {
					yield return item;
				}
			} else {
				yield return element;
			}
		}

		public static List<XElement> Select(XElement root, string path) {
			string[] names = path.Trim('/').Split('/');
			List<XElement> found = new List<XElement>();
			if(names.Length == 0 || NameOf(root) != names[0]) {
				return found;
			}
			found.Add(root);
			for(int i = 1; i < names.Length; i++) {
				List<XElement> next = new List<XElement>();
				foreach(XElement element in found) {
					foreach(XElement child in element.Elements()) {
						if(NameOf(child) == names[i]) {
							next.AddRange(Expand(child));
						}
					}
				}
				found = next;
			}
			return found;
		}

		public static string Value(XElement root, string path) {
			int at = path.IndexOf('@');
			string elementPath = at < 0 ? path : path.Substring(0, at);
			List<XElement> found = Select(root, elementPath);
			if(found.Count == 0) {
				return null;
			}
			if(at < 0) {
				return found[0].Value;
			}
			XAttribute attribute = found[0].Attribute(path.Substring(at + 1));
			return attribute == null ? null : attribute.Value;
		}

		public static void Flatten(XElement element, string prefix, NamedValueSet row) {
			foreach(XAttribute attribute in element.Attributes()) {
				if(!attribute.IsNamespaceDeclaration && attribute.Name.LocalName != "type" && attribute.Name.LocalName != "item") {
					Put(row, prefix + attribute.Name.LocalName, attribute.Value);
				}
			}
			foreach(XElement child in element.Elements()) {
				foreach(XElement item in Expand(child)) {
					string name = prefix + NameOf(child);
					if(item.HasElements) {
						Flatten(item, name + "_", row);
					} else {
						Put(row, name, item.Value);
					}
				}
			}
		}

		private static void Put(NamedValueSet row, string name, string value) {
			if(row.je(name) == 0) {
				row.Fj(name, value);
			}
		}

		/// <summary>
		/// The message of a QuickBooks fault (Fault/Error/Message and Detail) in a response, or null.
		/// </summary>
		public static CodedException Fault(XElement root) {
			foreach(XElement fault in root.DescendantsAndSelf()) {
				if(fault.Name.LocalName == "Fault") {
					foreach(XElement error in fault.Elements()) {
						string code = (string)error.Attribute("code");
						string message = Child(error, "Message");
						string detail = Child(error, "Detail");
						return new CodedException(code ?? "500", message + (dK.jV(detail) ? "" : " " + detail));
					}
				}
			}
			return null;
		}

		private static string Child(XElement element, string name) {
			foreach(XElement child in element.Elements()) {
				if(child.Name.LocalName == name) {
					return child.Value;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The events of the XML parser XmlEventParser (start and end of an element, text, and events nothing here needs).
	/// </summary>
	internal interface IXmlEventHandler {
		void rb(string text);
		void rN(string value);
		void rq(string value);
		void rv(int index, string value);
		void rr(string value, string[] values);
		void rF(string value);
		void rA(string value);
		void rd(string value);
		void rl(string name, string value);
		void rM(string name, string value);
		void b(string uri, string localName, string name, bool empty);
		void M(string uri, string localName, string name, bool empty);
	}

	/// <summary>
	/// An XML parser: ts reads a document, handing its elements and text to the IXmlEventHandler set with tM (the attributes of
	/// the element being started through tO, B, tA and tI); tP selects a path whose value a returns.
	/// </summary>
	internal class XmlEventParser {
		private IXmlEventHandler handler;
		private XElement document;
		private string selected;
		private readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();

		public void tM(IXmlEventHandler handler) {
			this.handler = handler;
		}

		/// <summary>
		/// Whether whitespace-only text is reported (tb) and whether namespaces are processed (tF); the part sets
		/// both as the reader here works.
		/// </summary>
		public void tb(bool value) {
		}

		public void tF(bool value) {
		}

		public void ts(string xml) {
			if(handler == null) {
				document = XElement.Parse(xml);
				return;
			}
			using(XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Prohibit })) {
				while(reader.Read()) {
					switch(reader.NodeType) {
						case XmlNodeType.Element:
							bool empty = reader.IsEmptyElement;
							attributes.Clear();
							for(bool more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute()) {
								if(reader.Prefix != "xmlns" && reader.Name != "xmlns") {
									attributes.Add(new KeyValuePair<string, string>(reader.Name, reader.Value));
								}
							}
							reader.MoveToElement();
							handler.b(reader.NamespaceURI, reader.LocalName, reader.Name, empty);
							if(empty) {
								handler.M(reader.NamespaceURI, reader.LocalName, reader.Name, true);
							}
							break;
						case XmlNodeType.EndElement:
							handler.M(reader.NamespaceURI, reader.LocalName, reader.Name, false);
							break;
						case XmlNodeType.Text:
						case XmlNodeType.CDATA:
							handler.rb(reader.Value);
							break;
					}
				}
			}
		}

		public string tO(string name) {
			foreach(KeyValuePair<string, string> attribute in attributes) {
				if(attribute.Key == name) {
					return attribute.Value;
				}
			}
			return "";
		}

		public int B() {
			return attributes.Count;
		}

		public string tA(int index) {
			return attributes[index].Key;
		}

		public string tI(int index) {
			return attributes[index].Value;
		}

		public void tP(string path) {
			selected = ResponseXml.Value(document, path);
			if(selected == null) {
				throw new CodedException("xml", "The XPath " + path + " was not found.");
			}
		}

		public string a() {
			return selected;
		}
	}

	/// <summary>
	/// Turns a query response into rows: each element at the XPath is a row of its leaves (Line_Amount, ...); the
	/// values at xpaths of the row's own element (count; not the page's maxResults and startPosition) and the aggregates
	/// at agpaths are added to every row. Where the XPath is a repeat element below the entity's node (an invoice's
	/// Line), each is a row of its entity holding only that line (Line_Amount, ...), keyed by &lt;entity&gt;Id and LineId.
	/// </summary>
	internal class QueryRowReader {
		private readonly OperationContext context;
		private readonly string xpath;
		private readonly string nodeName;
		private readonly string entityName;
		private readonly ServiceOperationBase.HttpExchange response;
		private readonly NamedValueMap xpaths;
		private readonly NamedValueMap agpaths;
		private readonly string format;
		private XElement root;

		public QueryRowReader(OperationContext context, string xpath, string nodeName, string entityName, ServiceOperationBase.HttpExchange response, NamedValueMap xpaths, NamedValueMap agpaths, bool pushRows, string format) {
			this.context = context;
			this.xpath = xpath;
			this.nodeName = nodeName;
			this.entityName = entityName;
			this.response = response;
			this.xpaths = xpaths;
			this.agpaths = agpaths;
			this.format = format;
		}

		private XElement Root() {
			return root ?? (root = ResponseXml.Load(response.w(), format));
		}

		/// <summary>
		/// The fault the response reports, or null.
		/// </summary>
		public Exception L() {
			return ResponseXml.Fault(Root());
		}

		public void R() {
			XElement document = Root();
			foreach(XElement element in ResponseXml.Select(document, xpath)) {
				NamedValueSet row = new NamedValueSet();
				XElement entity = element;
				if(xpath.StartsWith(nodeName + "/")) {
					entity = new XElement(element.Parent);
					entity.Elements(element.Name).Remove();
					entity.Add(element);
					row.Fj(entityName + "Id", (string)element.Parent.Element(element.Name.Namespace + "Id"));
					row.Fj("LineId", (string)element.Element(element.Name.Namespace + "Id"));
				}
				ResponseXml.Flatten(entity, "", row);
				foreach(var entry in xpaths) {
					if(entry.Key.StartsWith(xpath)) {
						row.Fj((string)entry.Value, ResponseXml.Value(document, entry.Key));
					}
				}
				foreach(var entry in agpaths) {
					List<XElement> aggregate = ResponseXml.Select(document, entry.Key);
					row.Fj((string)entry.Value, aggregate.Count == 0 ? null : aggregate[0].ToString(SaveOptions.DisableFormatting));
				}
				foreach(string name in row.Names()) {
					context.qh(name, row.jW(name));
				}
				context.jP();
			}
		}
	}

	/// <summary>
	/// Pushes the entities of a create, update or delete response as rows (a BatchItemResponse's fault as a failed
	/// row); with a line key, one row per line, with the entity's Id as the parent key.
	/// </summary>
	internal class ChangeResponseReader {
		private readonly OperationContext context;
		private string lineKey;
		private bool aggregate;

		public ChangeResponseReader(OperationContext context) {
			this.context = context;
		}

		public void H(string pushOnAggregate) {
			aggregate = dK.To(pushOnAggregate, false);
		}

		public void L(string lineKey) {
			this.lineKey = lineKey;
		}

		public void J(string rootPath, string entityName, string response) {
			XElement document = ResponseXml.Load(response, "xml");
			List<XElement> items = ResponseXml.Select(document, rootPath);
			if(items.Count == 0) {
				CodedException fault = ResponseXml.Fault(document);
				if(fault != null) {
					throw fault;
				}
			}
			foreach(XElement item in items) {
				XElement entity = item.Name.LocalName == entityName ? item : null;
				foreach(XElement child in item.Elements()) {
					if(child.Name.LocalName == entityName) {
						entity = child;
					}
				}
				if(entity == null) {
					CodedException fault = ResponseXml.Fault(item);
					context.qh("Success", "false");
					context.qh("ErrorMessage", fault == null ? null : fault.Message);
					context.jP();
					continue;
				}
				NamedValueSet parent = new NamedValueSet();
				ResponseXml.Flatten(entity, "", parent);
				List<XElement> lines = new List<XElement>();
				if(!dK.jV(lineKey)) {
					foreach(XElement child in entity.Elements()) {
						if(child.Name.LocalName == lineKey) {
							lines.Add(child);
						}
					}
				}
				if(lines.Count == 0) {
					Push(parent, entity, null, entityName);
				}
				foreach(XElement line in lines) {
					NamedValueSet row = new NamedValueSet();
					ResponseXml.Flatten(line, "", row);
					row.Fj(entityName + "id", parent.jW("Id"));
					row.Fj(lineKey, row.jW("Id"));
					Push(row, entity, line, entityName);
				}
			}
		}

		private void Push(NamedValueSet row, XElement entity, XElement line, string entityName) {
			foreach(string name in row.Names()) {
				context.qh(name, row.jW(name));
			}
			if(aggregate) {
				context.qh(entityName + "aggregate", entity.ToString(SaveOptions.DisableFormatting));
			}
			context.qh("Success", "true");
			context.jP();
		}
	}

	/// <summary>
	/// Reads a JSON (by) or XML response into rows at a path: each row is handed to the IResponseRowHandler set with C (e, in the
	/// context's current row), or with paging (R) the rows go to g in pages of Z; without a handler w returns them.
	/// </summary>
	internal class ResponseRowReader {
		private readonly OperationContext context;
		private IResponseRowHandler handler;
		private bool paged;
		private int pageSize = 1000;
		private string format = "xml";
		private readonly XhG<NamedValueSet> rows = new XhG<NamedValueSet>();

		public ResponseRowReader(OperationContext context) {
			this.context = context;
		}

		public void C(IResponseRowHandler handler) { this.handler = handler; }
		public void R(bool paged) { this.paged = paged; }
		public void Z(int pageSize) { this.pageSize = pageSize; }
		public void by(string format) { this.format = format; }

		/// <summary>
		/// Whether empty values are kept (f) and whether types are guessed (bg): values stay text here.
		/// </summary>
		public void f(bool value) { }
		public void bg(bool value) { }

		/// <summary>
		/// The response headers (the rows take nothing from them).
		/// </summary>
		public void u(System.Net.WebHeaderCollection headers) { }

		public XhG<NamedValueSet> w() {
			return rows;
		}

		public void T(string text, string path) {
			XElement root = ResponseXml.Load(text, format);
			XhG<NamedValueSet> page = new XhG<NamedValueSet>();
			foreach(XElement element in ResponseXml.Select(root, dK.TB(path, "/" + root.Name.LocalName))) {
				NamedValueSet row = new NamedValueSet();
				ResponseXml.Flatten(element, "", row);
				if(handler == null) {
					rows.Add(row);
				} else if(paged) {
					page.Add(row);
					if(page.Fh() == pageSize) {
						handler.g(page);
						page = new XhG<NamedValueSet>();
					}
				} else {
					context.jU().Ur(true);
					context.jU().UM(row);
					handler.e(context);
				}
			}
			if(handler != null && paged && page.Fh() > 0) {
				handler.g(page);
			}
		}
	}

	/// <summary>
	/// The kind of a value written by the JSON builder JsonPathBuilder (aim: a string).
	/// </summary>
	internal enum JsonBuilderValueKind {
		String
	}

	internal static class uB<T> {
		public static readonly T aim = default(T);
	}

	/// <summary>
	/// Builds a JSON object from paths ("JSON/SyncToken"; the first step is the root).
	/// </summary>
	internal class JsonPathBuilder {
		private readonly List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();

		public void u(string path, string value, JsonBuilderValueKind kind) {
			values.Add(new KeyValuePair<string, string>(path.Substring(path.IndexOf('/') + 1), value));
		}

		public override string ToString() {
			StringBuilder json = new StringBuilder("{");
			foreach(KeyValuePair<string, string> value in values) {
				if(json.Length > 1) {
					json.Append(',');
				}
				json.Append(Quote(value.Key)).Append(':').Append(value.Value == null ? "null" : Quote(value.Value));
			}
			return json.Append('}').ToString();
		}

		private static string Quote(string text) {
			StringBuilder quoted = new StringBuilder("\"");
			foreach(char c in text) {
				if(c == '"' || c == '\\') {
					quoted.Append('\\').Append(c);
				} else if(c < ' ') {
					quoted.Append("\\u").Append(((int)c).ToString("x4"));
				} else {
					quoted.Append(c);
				}
			}
			return quoted.Append('"').ToString();
		}
	}
}
