namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml;

	using EvdeFen.Sql;

	/// <summary>The base of the XML engine's nodes and declarations (XPathNode, XmlAttribute, ...): a copyable object, as CloneableBase.</summary>
	internal abstract class XmlNodeBase : CloneableBase {
	}

	/// <summary>A growing text of the XML engine (xR appends, F gives it): the part's TextBuilder.</summary>
	internal sealed class XmlTextBuilder : TextBuilder {
		public XmlTextBuilder xR(string value) {
			jH(value);
			return this;
		}

		public string F() {
			return ToString();
		}
	}

	/// <summary>The text of an XPathNode2 (ToString gives it): the part's TextBuilder.</summary>
	internal sealed class NodeValue : TextBuilder {
	}

	/// <summary>A list of the XML engine (V counts, P and h read): the engine's ItemList.</summary>
	internal sealed class XmlItemList : ItemList<object> {
		public XmlItemList() {
		}

		public XmlItemList(int capacity) : base(capacity) {
		}

		public int V() {
			return Count();
		}

		public object P(int index) {
			return Get(index);
		}

		public object h(int index) {
			return Get(index);
		}
	}

	/// <summary>The XML engine's text helpers (fb a range, BC the rest, Bd equal in any case, EG empty): the part's StringUtil.</summary>
	internal sealed class XmlStringUtil : StringUtil {
		public static string fb(string value, int start, int end) {
			return K(value, start, end);
		}

		public static string BC(string value, int start) {
			return s(value, start);
		}

		public static bool Bd(string left, string right) {
			return t(left, right);
		}

		public static bool EG(string value) {
			return KeywordParser.IsEmpty(value);
		}
	}

	/// <summary>A setting line of the XML engine ("Name=value"; L the name is, N no value given, J a flag, P the text, c a number): the part's ConfigLine.</summary>
	internal sealed class XmlConfigLine : ConfigLine {
		public XmlConfigLine(string setting) : base(setting) {
		}

		public bool L(string name) {
			return NameEquals(name);
		}

		public bool N() {
			return HasNoValue();
		}

		public bool J() {
			return AsBool();
		}

		public string P() {
			return GetValue();
		}

		public int c() {
			return AsInt();
		}
	}

	/// <summary>A stream of the XML engine (TO closes it): the part's WrappedStream.</summary>
	internal class XmlStream : WrappedStream {
		internal XmlStream(Stream stream) : base(stream) {
		}

		public void TO() {
			Close();
		}
	}

	/// <summary>A file opened to read.</summary>
	internal sealed class FileReadStream : XmlStream {
		public FileReadStream(string path) : base(File.OpenRead(path)) {
		}
	}

	/// <summary>A reader of a stream's text in an encoding (E).</summary>
	internal static class StreamTextReader {
		public static TextReader E(XmlStream stream, Encoding encoding) {
			return new StreamReader((Stream)stream, encoding);
		}
	}

	/// <summary>The XML engine's text encoding (u: UTF-8).</summary>
	internal static class XmlEncoding {
		public static Encoding u() {
			return Encoding.UTF8;
		}
	}

	/// <summary>
	/// The base of the XML engine's components (DocumentWriter): its settings go through Op (a setting line) to the
	/// settings base; lf sets the flag the component shares with its parts; Hf raises an error event (none here); i
	/// gives a text's length (0 for none).
	/// </summary>
	internal abstract class XmlComponentBase : SettingsBase {
		protected internal bool Flag;

		protected XmlComponentBase(object owner) : base(owner) {
		}

		public virtual void lf(bool value) {
			Flag = value;
		}

		protected internal virtual string Op(XmlConfigLine setting) {
			return ReadOption(setting);
		}

		public virtual void Hf(int code, string text) {
		}

		protected internal int i(string text) {
			return text == null ? 0 : text.Length;
		}
	}

	/// <summary>The events the XML parser raises on its owner: an element's start and end, a comment, a processing instruction and the document's end.</summary>
	internal interface IXmlParserEvents {
		void NotifyNodeStart(string tag);

		void NotifyNodeClose(string tag, string content, string tagPath, bool subMatch);

		void NotifyNodeText(string comment);

		void NotifyPair(string pi, string content);

		void NotifyDocumentEnd(string content);
	}

	/// <summary>The error event the XML parser raises on its owner.</summary>
	internal interface IXmlParserErrors {
		void Hf(int code, string text);
	}

	/// <summary>The listener of a DocumentWriter's events.</summary>
	internal interface IDocumentWriterListener {
		void IO(string prefix);

		void Wm(string name, string value);

		void II(string name);

		void Im(string content);

		void WT(string name, string[] path);

		void RW(string tag, string attributeName, string attributeValue, bool subMatch);

		void RH(string tag, string content, string tagPath, bool subMatch);

		void Ix(string tag);

		void IT(string comment);

		void WI(string pi, string content);

		void Iq(string entity);

		void WO(int code, string text);

		void IC(string content);
	}

	/// <summary>
	/// The XML parser of a DocumentWriter (over System.Xml): vY takes text, which is parsed once it is a whole document
	/// (an element's start and end, comments and processing instructions are raised on the owner, IXmlParserEvents); vc selects the
	/// current node by an XPath (cr its local name, cg its name, ce its attributes, cq its contents), cW gives the
	/// namespaces in scope there, ci and cU the declaration's version and encoding, cj the current node's depth, cO the
	/// characters read, X the text read; vj says whether an XPath selects a node, vP whether the node it selects has
	/// text. The other members keep the parser's settings.
	/// </summary>
	internal sealed class XmlParser {
		private readonly object owner;
		private readonly StringBuilder text = new StringBuilder();
		private readonly Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private XmlDocument document;
		private XmlNode current;
		private bool flag, writerFlag, includeIndent, ignoreBadAttributePrefixes, ignoreBadElementPrefixes, cacheContent = true, resolveXPathOnSet, preserveWhitespace;
		private bool allowLeadingDigit, flushOnEol, includeElementPrefix, disableEvalEntityEvent, fireAttributeEvent;
		private string customNamespace, extraSpaceChars = "", extraNameChars = "";
		private int stringProcessingOptions;

		public XmlParser(object owner, object context) {
			this.owner = owner;
		}

		public void lf(bool value) { flag = value; }
		public void vA(bool value) { writerFlag = value; }
		public void vO(bool value) { includeIndent = value; }
		public bool i() { return ignoreBadAttributePrefixes; }
		public void N(bool value) { ignoreBadAttributePrefixes = value; }
		public bool h() { return ignoreBadElementPrefixes; }
		public void Q(bool value) { ignoreBadElementPrefixes = value; }
		public bool cT() { return cacheContent; }
		public void vE(bool value) { cacheContent = value; }
		public bool M() { return resolveXPathOnSet; }
		public void i(bool value) { resolveXPathOnSet = value; }
		public void s(string value) { customNamespace = value; }
		public bool c() { return preserveWhitespace; }
		public void P(bool value) { preserveWhitespace = value; }
		public bool cs() { return allowLeadingDigit; }
		public void vB(bool value) { allowLeadingDigit = value; }
		public bool ck() { return flushOnEol; }
		public void vD(bool value) { flushOnEol = value; }
		public string ca() { return extraSpaceChars; }
		public void vk(string value) { extraSpaceChars = value; }
		public string cd() { return extraNameChars; }
		public void vW(string value) { extraNameChars = value; }
		public bool F() { return includeElementPrefix; }
		public void D(bool value) { includeElementPrefix = value; }
		public bool a() { return disableEvalEntityEvent; }
		public void c(bool value) { disableEvalEntityEvent = value; }
		public bool s() { return fireAttributeEvent; }
		public void h(bool value) { fireAttributeEvent = value; }
		public int r() { return stringProcessingOptions; }
		public void r(int value) { stringProcessingOptions = value; }

		/// <summary>The settings read or set by name (HTMLComments, ErrorOnEmptyAttr, ...).</summary>
		public string Op(XmlConfigLine setting) {
			if (setting.N()) {
				string value;
				return options.TryGetValue(setting.GetName(), out value) ? value : "";
			}
			options[setting.GetName()] = setting.P();
			return "";
		}

		/// <summary>Starts again: no text, no document.</summary>
		public void cB() {
			text.Length = 0;
			document = null;
			current = null;
		}

		public void vY(string part) {
			text.Append(part);
			XmlDocument parsed = new XmlDocument();
			parsed.PreserveWhitespace = preserveWhitespace;
			try {
				parsed.LoadXml(text.ToString());
			} catch (XmlException) {
				return;
			}
			document = parsed;
			current = document.DocumentElement;
			Raise(document.DocumentElement, "");
			if (owner is IXmlParserEvents) {
				((IXmlParserEvents)owner).NotifyDocumentEnd(text.ToString());
			}
		}

		private void Raise(XmlNode node, string path) {
			IXmlParserEvents events = owner as IXmlParserEvents;
			if (events == null) {
				return;
			}
			foreach (XmlNode child in node.ChildNodes) {
				if (child is XmlComment) {
					events.NotifyNodeText(child.Value);
				} else if (child is XmlProcessingInstruction) {
					events.NotifyPair(child.Name, child.Value);
				}
			}
			if (node is XmlElement) {
				string nodePath = path + "/" + node.Name;
				events.NotifyNodeStart(node.Name);
				foreach (XmlNode child in node.ChildNodes) {
					if (child is XmlElement) {
						Raise(child, nodePath);
					}
				}
				events.NotifyNodeClose(node.Name, node.InnerText, nodePath, false);
			}
		}

		public void vc(string xpath) {
			current = document == null ? null : document.SelectSingleNode(xpath);
		}

		public bool vj(string xpath) {
			return document != null && document.SelectSingleNode(xpath) != null;
		}

		public bool vP(string xpath) {
			XmlNode node = document == null ? null : document.SelectSingleNode(xpath);
			return node != null && node.InnerText.Length > 0;
		}

		public int cj() {
			int depth = 0;
			for (XmlNode node = current; node != null && !(node is XmlDocument); node = node.ParentNode) {
				depth++;
			}
			return depth;
		}

		public XmlItemList cW() {
			XmlItemList namespaces = new XmlItemList();
			for (XmlNode node = current; node is XmlElement; node = node.ParentNode) {
				foreach (System.Xml.XmlAttribute attribute in node.Attributes) {
					if (attribute.Name == "xmlns" || attribute.Prefix == "xmlns") {
						namespaces.Add(new NamespaceDeclaration(attribute.Value, attribute.Prefix == "xmlns" ? attribute.LocalName : "xmlns"));
					}
				}
			}
			return namespaces;
		}

		public string cM() {
			return current == null ? "" : current.Prefix;
		}

		public string ci() {
			System.Xml.XmlDeclaration declaration = document == null ? null : document.FirstChild as System.Xml.XmlDeclaration;
			return declaration == null ? "1.0" : declaration.Version;
		}

		public string cU() {
			System.Xml.XmlDeclaration declaration = document == null ? null : document.FirstChild as System.Xml.XmlDeclaration;
			return declaration == null ? "" : declaration.Encoding;
		}

		public string cr() {
			return current == null ? "" : current.LocalName;
		}

		public string cg() {
			return current == null ? "" : current.Name;
		}

		public XmlItemList ce() {
			XmlItemList attributes = new XmlItemList();
			if (current is XmlElement) {
				foreach (System.Xml.XmlAttribute attribute in current.Attributes) {
					attributes.Add(new XmlAttribute(attribute.LocalName, attribute.Value, attribute.Prefix, attribute.NamespaceURI));
				}
			}
			return attributes;
		}

		public string cq() {
			return current == null ? "" : current.InnerXml;
		}

		public int cO() {
			return text.Length;
		}

		public string X() {
			return text.ToString();
		}
	}

	/// <summary>The output settings of a DocumentWriter: the quote character (M, b), the end of line (t, F), the indent (P, t), a reset (a).</summary>
	internal sealed class DocumentWriterSettings {
		private bool flag;
		private char quote = '"';
		private string endOfLine = "\r\n";
		private string indent = "";

		public DocumentWriterSettings(object owner, object context) {
		}

		public void lf(bool value) { flag = value; }
		public char M() { return quote; }
		public void b(char value) { quote = value; }
		public string t() { return endOfLine; }
		public void F(string value) { endOfLine = value; }
		public string P() { return indent; }
		public void t(string value) { indent = value; }

		public void a() {
			quote = '"';
			endOfLine = "\r\n";
			indent = "";
		}
	}

	/// <summary>The name a PathNode matches (b: a name or path, as a QualifiedName matches it).</summary>
	internal sealed class PathNodeName {
		private readonly QualifiedName name;

		public PathNodeName() : this(new QualifiedName()) {
		}

		public PathNodeName(QualifiedName name) {
			this.name = name;
		}

		public bool b(string value) {
			return name.MatchesName(value);
		}
	}

	/// <summary>The document a PathNode was read from.</summary>
	internal sealed class PathNodeDocument {
	}
}
