// The script runtime the cache keyword (CtP) runs in: its element (ScriptElement: attributes, parent, source file), the run's
// context (ScriptRun: output, services, variables, log), the file service (FileService/CWL), the keyword compiler (CBQ/CBg) and
// the small helpers the keyword calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace bs220P {
	/// <summary>A script element: its name (B, I), its parent (H), its attributes (A) and its document (d: the file).</summary>
	internal class ScriptElement {
		public readonly ScriptDocument d;
		public readonly ScriptAttributes A = new ScriptAttributes();
		private readonly string name;
		private readonly ScriptElement parent;

		public ScriptElement(string name, ScriptElement parent, string file) {
			this.name = name;
			this.parent = parent;
			d = new ScriptDocument(file);
		}

		public ScriptElement H() { return parent; }
		public string B() { return name; }
		public string I() { return name; }
	}

	/// <summary>A script document: clw is its file.</summary>
	internal class ScriptDocument {
		public readonly string clw;
		public ScriptDocument(string file) { clw = file; }
	}

	/// <summary>An element's attributes, in order (H walks them).</summary>
	internal class ScriptAttributes {
		private readonly List<ScriptAttribute> attributes = new List<ScriptAttribute>();
		public void Add(string name, string value) { attributes.Add(new ScriptAttribute(name, value)); }
		public CxY H() { return new CxY(attributes); }
	}

	/// <summary>An attribute: name (q) and value (s).</summary>
	internal partial class ScriptAttribute {
		private readonly string name;
		private readonly string value;
		public ScriptAttribute(string name, string value) {
			this.name = name;
			this.value = value;
		}
		public string q() { return name; }
		public string s() { return value; }
	}

	/// <summary>The names a keyword is written with; I gives the one an element uses.</summary>
	internal partial class CQR {
		private readonly string[] names;
		public CQR(params string[] names) { this.names = names; }
		public string I(ScriptElement element) {
			foreach (string name in names) {
				if (name.Equals(element.B())) {
					return name;
				}
			}
			return names[0];
		}
	}

	/// <summary>The element a keyword sits in.</summary>
	internal partial class CQY {
		public static ScriptElement H(ScriptElement parent) { return parent; }
	}

	/// <summary>Names of elements: crh are those whose results a cache keyword may hold (the scripts).</summary>
	internal partial class CgY {
		public static readonly CgY crh = new CgY("script", "mirorel:script", "api:script", "arc:script");
		private readonly string[] names;
		private CgY(params string[] names) { this.names = names; }
		public bool k(string name) { return Array.IndexOf(names, name) >= 0; }
	}

	/// <summary>An attribute's expression: T gives its text with each [name] replaced by the run's value of that name.</summary>
	internal partial class CfI {
		private readonly string text;
		public CfI(string text, ScriptElement element) { this.text = text; }
		public string T(ScriptRun context) {
			return Regex.Replace(text, @"\[([^\]]+)\]", match => context.Variables.ContainsKey(match.Groups[1].Value) ? context.Variables[match.Groups[1].Value] : "");
		}
		public override string ToString() { return text; }
	}

	/// <summary>A run of a script: its output (Al, set by yI), its services (yR by name), its variables and its log (v).</summary>
	internal class ScriptRun {
		private readonly Dictionary<string, object> services = new Dictionary<string, object>();
		private Ctx output;
		public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
		public readonly ScriptRunLog v = new ScriptRunLog();
		public readonly StringBuilder Buffer = new StringBuilder();

		public ScriptRun(Ctx output) {
			this.output = output;
			services["file.service"] = new CWL();
		}

		public object yR(string name) {
			object service;
			return services.TryGetValue(name, out service) ? service : null;
		}

		public Ctx Al() { return output; }
		public void yI(Ctx output) { this.output = output; }
	}

	/// <summary>A run's log: H takes a message with its error (nothing reads them, so none is kept).</summary>
	internal class ScriptRunLog {
		public void H(string message, Exception error) { }
	}

	/// <summary>The file service: LL a file's last change (milliseconds since 1970; an error for a missing file), yZ and em open it.</summary>
	internal class FileService {
		public virtual long LL(string path) {
			if (!File.Exists(path) && !Directory.Exists(path)) {
				throw new ProviderException("500", "The file " + path + " does not exist.");
			}
			return (long)(File.GetLastWriteTimeUtc(path) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		/// <summary>Opens a file to read ("r").</summary>
		public Ctx yZ(string path, string mode, bool create) { return new Ctx(File.OpenRead(path)); }

		/// <summary>Opens a file to write ("wf": written from the start, folders made).</summary>
		public Ctx em(string path, string mode, bool create) {
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			if (create) {
				Directory.CreateDirectory(folder);
			}
			return new Ctx(File.Create(path));
		}
	}

	/// <summary>The file service over folders: Xy tells "dir" or "file", ey lists a folder's entries.</summary>
	internal class CWL : FileService {
		public string Xy(string path, string options) { return Directory.Exists(path) ? "dir" : "file"; }

		public CBM[] ey(string path, string pattern, string options) {
			List<CBM> entries = new List<CBM>();
			foreach (string entry in Directory.GetFileSystemEntries(path, pattern)) {
				entries.Add(new CBM { q = entry });
			}
			return entries.ToArray();
		}
	}

	/// <summary>A folder entry: q is its path.</summary>
	internal partial class CBM {
		public string q;
	}

	/// <summary>A script file: V is its last change (milliseconds since 1970; 0 for none).</summary>
	internal partial class Cgh {
		private readonly string file;
		public Cgh(string file) { this.file = file; }
		public long V() { return file == null || !File.Exists(file) ? 0 : new FileService().LL(file); }
	}

	/// <summary>Bytes gathered in memory: H/p add, B gives them.</summary>
	internal class CfL {
		private readonly MemoryStream data = new MemoryStream();
		public void H(byte[] bytes) { data.Write(bytes, 0, bytes.Length); }
		public void p(int value) { data.WriteByte((byte)value); }
		public byte[] B() { return data.ToArray(); }
	}

	/// <summary>A run's text output: x adds text to its buffer.</summary>
	internal partial class CBz {
		private readonly ScriptRun context;
		public CBz(ScriptRun context) { this.context = context; }
		public void x(string text) { context.Buffer.Append(text); }
	}

	/// <summary>Writes a script's result items to its cache file, one line each.</summary>
	internal partial class CfO {
		public static void Y(ScriptRun context, CgM items, string file) {
			StringBuilder text = new StringBuilder();
			foreach (object item in items) {
				text.Append(item).Append('\n');
			}
			File.WriteAllText(file, text.ToString());
		}
	}

	/// <summary>Bytes as text (UTF-8).</summary>
	internal partial class CfK {
		public static string O(byte[] bytes, int offset, int count) { return Encoding.UTF8.GetString(bytes, offset, count); }
	}

	/// <summary>An error's message.</summary>
	internal partial class Cse {
		public static string O(Exception error) { return WK.sO(error); }
	}

	/// <summary>A keyword compiler: D refuses a keyword it can not compile.</summary>
	internal class CBQ {
		public void D(string keyword) { throw new ProviderException(keyword, "The keyword " + keyword + " can not be compiled by this compiler."); }
	}

	/// <summary>
	/// The compiler of a script into code: H starts an element's code (g), B writes the construction of a keyword
	/// class with its arguments, x ends it.
	/// </summary>
	internal class CBg : CBQ {
		public readonly StringBuilder Code = new StringBuilder();

		public CBg H(ScriptElement element) { return this; }
		public void g() { }

		public string B(string keyword, params object[] args) {
			List<string> values = new List<string>();
			foreach (object arg in args) {
				values.Add(arg == null ? "null" : arg is string ? "\"" + WK.jj((string)arg, false) + "\"" : arg is CfI ? "\"" + WK.jj(arg.ToString(), false) + "\"" : Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture));
			}
			string code = "new " + keyword + "(" + string.Join(", ", values) + ")";
			Code.Append(code).Append(";\n");
			return code;
		}

		public void x() { }
	}

	/// <summary>A handler of a run's result items (eh).</summary>
	internal partial interface RKj {
		void eh(ScriptRun context, CfB item);
	}

	/// <summary>A result item of a run: its named values.</summary>
	internal partial class CfB {
		public readonly Record Values = new Record();
	}

	/// <summary>A row made of a result item's values; s marks it as a row of the result.</summary>
	internal partial class CUh : Record {
		public CUh(CfB item) { WK.yw(item.Values, this, true); }
		public void s(bool record) { PZ(record); }
	}
}
