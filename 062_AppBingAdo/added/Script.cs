namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>The script file a parsed script element comes from (caq: its path).</summary>
	internal sealed class SchemaInfo {
		internal string caq;

		public SchemaInfo(string path) {
			caq = path;
		}
	}

	/// <summary>An attribute of a parsed script element: M its name, r its value, X its prefix.</summary>
	internal interface IQualifiedNode {
		string M();

		string r();

		string X();
	}

	/// <summary>The base of the parsed script and XML nodes (TreeNode, NamespaceDeclaration3): a copyable object, as CloneableBase.</summary>
	internal abstract class NodeBase : CloneableBase {
	}

	/// <summary>
	/// The steps of a node path ("a/b[2]/@c"): X gives the current step, c moves to the next and says whether there is
	/// one (a leading "/" gives no step).
	/// </summary>
	internal class PathStep {
		private readonly string[] steps;
		private int position;

		public PathStep(string path) {
			steps = (path ?? "").TrimStart('/').Split('/');
		}

		public string X() {
			return position < steps.Length ? steps[position] : "";
		}

		public bool c() {
			position++;
			return position < steps.Length;
		}

		/// <summary>The step at the cursor, moving past it.</summary>
		public string Next() {
			return steps[position++];
		}

		/// <summary>Whether a step is left after the cursor.</summary>
		public bool HasNext() {
			return position < steps.Length;
		}
	}

	/// <summary>The steps of a path for XPathNode2.SelectNode.</summary>
	internal sealed class PathSegment : PathStep {
		public PathSegment(string path) : base(path) {
		}
	}

	/// <summary>The steps of a path for XPathNode2.SelectPath, read one by one (Next, HasNext).</summary>
	internal sealed class PathCursor : PathStep {
		public PathCursor(string path) : base(path) {
		}
	}

	/// <summary>The steps of a path for XPathNode.Select: r the current step, Q moves to the next.</summary>
	internal sealed class PathSteps : PathStep {
		public PathSteps(string path) : base(path) {
		}

		public string r() {
			return X();
		}

		public bool Q() {
			return c();
		}
	}

	/// <summary>A set of element names (N: whether a local name is one of them, any case).</summary>
	internal sealed class NameSet {
		private readonly HashSet<string> names;

		public NameSet(params string[] names) {
			this.names = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
		}

		public bool N(string name) {
			return name != null && names.Contains(name);
		}
	}

	/// <summary>The elements a default element may stand in (T: a select's cases).</summary>
	internal static class NameRegistry {
		public static readonly NameSet T = new NameSet("select");
	}

	/// <summary>The elements whose results may be cached (O: a script).</summary>
	internal static class NodeRegistry {
		public static readonly NameSet O = new NameSet("script");
	}

	/// <summary>Checks of a parsed script's structure: J, that an element has a parent element.</summary>
	internal static class ScriptParser {
		public static void J(TreeNode parent) {
			if (parent == null) {
				throw new MirorelException("", "The element must be inside a script.");
			}
		}
	}

	/// <summary>
	/// A script keyword's names (the element name in each of the script dialects and the attributes it takes); o gives
	/// the name an element is written with.
	/// </summary>
	internal sealed class NamespaceSpec {
		public readonly string Name;
		public readonly string[] Names;
		public readonly string[] Attributes;

		public NamespaceSpec(string name, string mirorelName, string apiName, string arcName, string[] attributes) {
			Name = name;
			Names = new[] { mirorelName, apiName, arcName };
			Attributes = attributes;
		}

		public string o(TreeNode element) {
			return element.GetAlias();
		}
	}

	/// <summary>The base of the run-time script elements (ElementNode, CacheTag): AcceptWriter runs an element, AcceptVisitor hands it to a keyword visitor.</summary>
	internal abstract class CacheTagBase {
		/// <summary>Runs the element on a writer: an element node runs its children, a cache element resolves its cache.</summary>
		public void AcceptWriter(OutputWriter writer) {
			if (this is ElementNode) {
				((ElementNode)this).AcceptWriter(writer);
			} else if (this is CacheTag) {
				((CacheTag)this).ResolveCache(writer);
			}
		}

		/// <summary>Hands the element to a visitor: an element node with its children, a cache element as its keyword.</summary>
		public void AcceptVisitor(KeyWordBase visitor) {
			if (this is ElementNode) {
				((ElementNode)this).AcceptVisitor(visitor);
			} else if (this is CacheTag) {
				((CacheTag)this).Process(visitor);
			}
		}
	}

	/// <summary>A visitor of script keywords: h notes a keyword met by its name.</summary>
	internal class KeyWordBase {
		public readonly List<string> Names = new List<string>();

		public void h(string name) {
			Names.Add(name);
		}
	}

	/// <summary>
	/// The visitor that writes a script as code: i opens an element by name and u a parsed node (eS starts it), eH closes
	/// the last one opened, M writes the construction of a keyword with its arguments.
	/// </summary>
	internal sealed class ElementVisitor : KeyWordBase {
		private readonly Stack<string> open = new Stack<string>();
		private readonly StringBuilder code = new StringBuilder();
		private string pending;

		public ElementVisitor i(string name) {
			pending = name;
			return this;
		}

		public ElementVisitor u(TreeNode node) {
			pending = node.GetPath();
			return this;
		}

		public void eS() {
			open.Push(pending);
			code.Append("// ").Append(pending).AppendLine();
		}

		public void eH() {
			open.Pop();
		}

		public string M(string keyword, object[] args) {
			List<string> values = new List<string>();
			foreach (object arg in args) {
				values.Add(arg == null ? "null" : arg is string ? "\"" + ((string)arg).Replace("\"", "\\\"") + "\"" : arg.ToString());
			}
			string call = "new " + keyword + "(" + string.Join(", ", values.ToArray()) + ")";
			code.Append(call).AppendLine();
			return call;
		}

		public override string ToString() {
			return code.ToString();
		}
	}

	/// <summary>
	/// The writer a script runs on: its values (an expression's [name] reads them), the output stream (h, Kl sets it),
	/// the text lines written (LineWriter), the services it offers (KX: "file.service"), the element being run (s, N on
	/// an error, G at its end; KG the line it is at) and its logger (cdf).
	/// </summary>
	internal sealed class OutputWriter {
		public readonly Logger cdf = new Logger();
		public readonly PropStore Values = new PropStore();
		public readonly List<string> Lines = new List<string>();
		public readonly Stack<CacheTagBase> Elements = new Stack<CacheTagBase>();
		private readonly FileService files = new FileSystemService();
		private WrappedStream output;
		internal int Line;

		public OutputWriter(WrappedStream output) {
			this.output = output;
		}

		public WrappedStream h() {
			return output;
		}

		public void Kl(WrappedStream stream) {
			output = stream;
		}

		public object KX(string service) {
			return service == "file.service" ? files : null;
		}

		public void KG(int line) {
			Line = line;
		}

		public void s(CacheTagBase element) {
			Elements.Push(element);
		}

		public void N(CacheTagBase element, MirorelException error) {
			cdf.P("Error in line " + Line + ".", error);
		}

		public void G(CacheTagBase element) {
			Elements.Pop();
		}
	}

	/// <summary>An attribute's expression: i gives its text with each [name] replaced by the writer's value of that name.</summary>
	internal sealed class ExpressionEvaluator {
		private readonly string expression;
		private readonly TreeNode node;

		public ExpressionEvaluator(string expression, TreeNode node) {
			this.expression = expression;
			this.node = node;
		}

		public string i(OutputWriter writer) {
			return Regex.Replace(expression, @"\[([^\[\]]+)\]", match => writer.Values.Get(match.Groups[1].Value) ?? "");
		}

		public override string ToString() {
			return expression;
		}
	}

	/// <summary>A writer's file service: RO opens a file to read, RT to write ("wf"), gS gives its last change (milliseconds since 1970).</summary>
	internal abstract class FileService {
		public abstract object RO(string path, string mode, bool create);

		public abstract object RT(string path, string mode, bool create);

		public abstract long gS(string path);
	}

	/// <summary>An entry of a folder (o: its path).</summary>
	internal sealed class FileEntry {
		public readonly string o;

		public FileEntry(string path) {
			o = path;
		}
	}

	/// <summary>The file service of the local file system: SY says whether a path is a "dir" or a "file", Rm lists a folder's entries.</summary>
	internal sealed class FileSystemService : FileService {
		public override object RO(string path, string mode, bool create) {
			return new WrappedStream(File.OpenRead(path));
		}

		public override object RT(string path, string mode, bool create) {
			return new WrappedStream(File.Create(path));
		}

		public override long gS(string path) {
			if (!File.Exists(path) && !Directory.Exists(path)) {
				throw new FileNotFoundException("No file " + path + ".", path);
			}
			return (long)(File.GetLastWriteTimeUtc(path) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		public string SY(string path, string options) {
			return Directory.Exists(path) ? "dir" : "file";
		}

		public FileEntry[] Rm(string path, string pattern, string options) {
			List<FileEntry> entries = new List<FileEntry>();
			foreach (string entry in Directory.GetFileSystemEntries(path, pattern)) {
				entries.Add(new FileEntry(entry));
			}
			return entries.ToArray();
		}
	}

	/// <summary>A script file's facts: X its last change (milliseconds since 1970; 0 when it does not exist).</summary>
	internal sealed class FileInfoReader {
		private readonly string path;

		public FileInfoReader(string path) {
			this.path = path;
		}

		public long X() {
			return path == null || !File.Exists(path) ? 0 : (long)(File.GetLastWriteTimeUtc(path) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
	}

	/// <summary>Writes text to a writer as lines (D: a part of the text; a line is written once it is complete).</summary>
	internal sealed class LineWriter {
		private readonly OutputWriter writer;
		private readonly StringBuilder pending = new StringBuilder();

		public LineWriter(OutputWriter writer) {
			this.writer = writer;
		}

		public void D(string text) {
			pending.Append(text);
			string all = pending.ToString();
			int end;
			while ((end = all.IndexOf('\n')) >= 0) {
				writer.Lines.Add(all.Substring(0, end).TrimEnd('\r'));
				all = all.Substring(end + 1);
			}
			pending.Length = 0;
			pending.Append(all);
		}
	}

	/// <summary>The files a writer's output depends on: i adds a cache file to the list.</summary>
	internal static class DependencyTracker {
		public static void i(OutputWriter writer, MessageList dependencies, string file) {
			dependencies.Add(file);
		}
	}

	/// <summary>Paths and names of the script runtime: L the prefix of cache keys, fx a file's full path, fv a list split at a separator.</summary>
	internal static class PathHelper {
		public static string L() {
			return AppDomain.CurrentDomain.FriendlyName;
		}

		public static string fx(OutputWriter writer, string file) {
			return Path.GetFullPath(file);
		}

		public static MessageList fv(string text, string separator) {
			MessageList parts = new MessageList();
			foreach (string part in KeywordParser.Split(text, separator)) {
				if (part.Trim().Length > 0) {
					parts.Add(part.Trim());
				}
			}
			return parts;
		}
	}

	/// <summary>An error's text (s).</summary>
	internal static class ExceptionFormatter {
		public static string s(Exception error) {
			return error.Message;
		}
	}

	/// <summary>The base of the handlers of a writer's request events (CacheRequestHandler).</summary>
	internal abstract class EventHandlerBase {
	}

	/// <summary>A request event: the request's values.</summary>
	internal class RequestEvent : PropStore {
	}

	/// <summary>A request's values as an item handed to a dispatcher; s marks it as a request for content.</summary>
	internal sealed class ContentRequest : PropStore {
		public bool IsContent;

		public ContentRequest(RequestEvent request) {
			KeywordParser.CopyInputs(request, this, true);
		}

		public void s(bool content) {
			IsContent = content;
		}
	}

	/// <summary>The part's name for handing a dispatcher an item (dj: ProcessRow).</summary>
	internal static class DispatcherExtensions {
		public static void dj(this Dispatcher dispatcher, PropStore item) {
			dispatcher.ProcessRow(item);
		}
	}
}
