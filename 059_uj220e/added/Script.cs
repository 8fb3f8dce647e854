using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace uj220e {
	/// <summary>A node of a script (the include directive IncludeDirective): its name (jT) and how it prints (Bh).</summary>
	internal abstract class ScriptNode {
		public abstract string jT();

		public abstract void Bh(PrintedText consumer);
	}

	/// <summary>
	/// An element of a script document: its name, attributes (ccd), document (ccl, with its directory cca), line (f),
	/// the document state (M) and the documents it links to (t) or is linked from (J).
	/// </summary>
	internal sealed class ScriptElement {
		public readonly string Name;
		public readonly ElementAttributes ccd;
		public readonly DocumentPlace ccl;
		public readonly int f;
		public readonly List<ScriptElement> Children = new List<ScriptElement>();
		public readonly List<ScriptElement> Linked = new List<ScriptElement>();
		public ScriptElement Parent;
		private readonly ElementState state = new ElementState();

		public ScriptElement(XmlElement element, DocumentPlace document) {
			Name = element.Name;
			ccl = document;
			ccd = new ElementAttributes(element.Attributes);
			IXmlLineInfo line = element as IXmlLineInfo;
			f = line == null ? 0 : line.LineNumber;
			foreach(XmlNode child in element.ChildNodes) {
				if(child is XmlElement) {
					Children.Add(new ScriptElement((XmlElement)child, document));
				}
			}
		}

		public ElementState M() {
			return state;
		}

		public void t(ScriptElement document) {
			Linked.Add(document);
		}

		public void J(ScriptElement parent) {
			Parent = parent;
		}
	}

	/// <summary>The attributes of an element (I walks them as ElementAttribute).</summary>
	internal sealed class ElementAttributes {
		private readonly List<ElementAttribute> attributes = new List<ElementAttribute>();

		public ElementAttributes(XmlAttributeCollection attributes) {
			foreach(XmlAttribute attribute in attributes) {
				this.attributes.Add(new ElementAttribute(attribute.Name, attribute.Value));
			}
		}

		public KeyWalker I() {
			return new KeyWalker(attributes);
		}
	}

	/// <summary>An attribute: name (u) and value (M).</summary>
	internal sealed class ElementAttribute {
		private readonly string name;
		private readonly string value;

		public ElementAttribute(string name, string value) {
			this.name = name;
			this.value = value;
		}

		public string u() {
			return name;
		}

		public string M() {
			return value;
		}
	}

	/// <summary>A script document's place: its directory (cca).</summary>
	internal sealed class DocumentPlace {
		public readonly string cca;

		public DocumentPlace(string directory) {
			cca = directory;
		}
	}

	/// <summary>An element's state: the document it included (cck).</summary>
	internal sealed class ElementState {
		public string cck;
	}

	/// <summary>The names a directive is written with (b gives an element's name; Contains tells one).</summary>
	internal sealed class DirectiveNames {
		private readonly string[] names;

		public DirectiveNames(params string[] names) {
			this.names = names;
		}

		public string b(ScriptElement element) {
			return element.Name;
		}

		public bool Contains(string name) {
			return Array.Exists(names, item => string.Equals(item, name, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>A file attribute's text (ToString) and its value in a context (v).</summary>
	internal sealed class FileAttribute {
		private readonly string text;

		public FileAttribute(string text, ScriptElement element) {
			this.text = text;
		}

		public string v(ScriptRun context) {
			return text;
		}

		public override string ToString() {
			return text;
		}
	}

	/// <summary>The run of a script: the current line (Jv), the directive running (u, v), its failure (t) and the engine (n).</summary>
	internal sealed class ScriptRun {
		public readonly ScriptEngineState n = new ScriptEngineState();
		public int Line;
		public readonly List<ScriptNode> Running = new List<ScriptNode>();
		public ProviderException Failure;

		public void Jv(int line) {
			Line = line;
		}

		public void u(ScriptNode node) {
			Running.Add(node);
		}

		public void t(ScriptNode node, ProviderException failure) {
			Failure = failure;
		}

		public void v(ScriptNode node) {
			Running.Remove(node);
		}
	}

	/// <summary>The script engine's state: the documents being run (bvy).</summary>
	internal sealed class ScriptEngineState {
		public readonly DocumentStack bvy = new DocumentStack();
	}

	/// <summary>A stack of documents: o is the count, N pushes, R pops.</summary>
	internal sealed class DocumentStack {
		private readonly Stack<string> items = new Stack<string>();

		public int o() {
			return items.Count;
		}

		public void N(string item) {
			items.Push(item);
		}

		public string R() {
			return items.Pop();
		}
	}

	/// <summary>A script document that runs (jS) in a context; ji is its address.</summary>
	internal abstract class ScriptDocument {
		public abstract string ji();

		public abstract void jS(ScriptRun context);
	}

	/// <summary>A script document read from a file (M loads it into c); running it runs its include directives.</summary>
	internal sealed class ScriptFileDocument : ScriptDocument {
		private readonly string source;
		private readonly string uri;
		public ScriptElement c;

		public ScriptFileDocument(string source, string uri) {
			this.source = source;
			this.uri = uri;
		}

		public void M() {
			XmlDocument document = new XmlDocument();
			using(XmlTextReader reader = new XmlTextReader(new StringReader(ScriptFiles.W(null, source))) { Namespaces = false }) {
				document.Load(reader);
			}
			c = new ScriptElement(document.DocumentElement, new DocumentPlace(Path.GetDirectoryName(Path.GetFullPath(source))));
		}

		public override string ji() {
			return uri;
		}

		public override void jS(ScriptRun context) {
			Run(c, context);
		}

		private static void Run(ScriptElement element, ScriptRun context) {
			if(IncludeDirective.e.Contains(element.Name)) {
				new IncludeDirective(element).Br(context);
				return;
			}
			foreach(ScriptElement child in element.Children) {
				Run(child, context);
			}
		}
	}

	/// <summary>Where script files are found: I resolves a path in a directory, W reads a file, Vu resolves '~' (the application's directory), t is a file's URI; u and y look up documents already loaded (none are kept).</summary>
	internal static class ScriptFiles {
		public static string I(ScriptRun context, string directory, string file) {
			return Path.GetFullPath(Path.Combine(directory ?? "", file));
		}

		public static string W(ScriptRun context, string path) {
			try {
				return File.ReadAllText(path);
			} catch(IOException error) {
				throw new ProviderException("500", error.Message);
			} catch(UnauthorizedAccessException error) {
				throw new ProviderException("500", error.Message);
			}
		}

		public static string Vu(ScriptRun context, string resource) {
			return Path.GetFullPath(resource.Replace("~", AppDomain.CurrentDomain.BaseDirectory));
		}

		public static string t(string resource) {
			return new Uri(Path.GetFullPath(resource)).AbsoluteUri;
		}

		public static ScriptDocument u(ScriptRun context, string source, string uri) {
			return null;
		}

		public static ScriptDocument y(ScriptRun context, string resource, string directory, string original) {
			return null;
		}
	}

	/// <summary>The script engine's features (M tells whether one is on; none is).</summary>
	internal static class ScriptFeatures {
		public static bool M(int feature) {
			return false;
		}
	}

	/// <summary>An error of a script directive: the directive's name, the message and its element.</summary>
	internal sealed class DirectiveException : ProviderException {
		public readonly string Directive;
		public readonly ScriptElement Element;

		public DirectiveException(string directive, string message, ScriptElement element) : base("500", message) {
			Directive = directive;
			Element = element;
		}
	}

	/// <summary>Takes the text of a printed node (y).</summary>
	internal class PrintedText {
		protected readonly StringBuilder text = new StringBuilder();

		public void y(string value) {
			text.Append(value);
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>Prints nodes as code: l a line mark for an element, y a new line, J text, u a call's arguments, v a context argument, s the end of a statement.</summary>
	internal sealed class CodePrinter : PrintedText {
		public CodePrinter l(ScriptElement element) {
			text.Append("// line ").Append(element.f);
			return this;
		}

		public CodePrinter y() {
			text.Append(Environment.NewLine);
			return this;
		}

		public CodePrinter J(string value) {
			text.Append(value);
			return this;
		}

		public CodePrinter u(params object[] arguments) {
			List<string> values = new List<string>();
			foreach(object argument in arguments) {
				values.Add(argument == null ? "null" : "\"" + argument.ToString().Replace("\"", "\\\"") + "\"");
			}
			text.Append(string.Join(", ", values.ToArray()));
			return this;
		}

		public CodePrinter v() {
			text.Append("context");
			return this;
		}

		public void s() {
			text.Append(";").Append(Environment.NewLine);
		}
	}

	/// <summary>Reads and writes a file at positions (mY writes, DD reads from where the last call ended).</summary>
	internal abstract class PositionedFile {
		public abstract void mY(long position, byte[] buffer, int offset, int count);

		public abstract long DD(byte[] buffer, int offset, int count);
	}
}

namespace zq1b8f {
	/// <summary>A store of bytes in memory: q writes at a position, dr reads on from the end of the last write or read.</summary>
	internal static class MemoryByteStore {
		private static readonly MemoryStream store = new MemoryStream();

		public static void q(long position, byte[] buffer, int offset, int count) {
			lock(store) {
				store.Position = position;
				store.Write(buffer, offset, count);
			}
		}

		public static long dr(byte[] buffer, int offset, int count) {
			lock(store) {
				return store.Read(buffer, offset, count);
			}
		}
	}
}
