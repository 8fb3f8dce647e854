namespace ixmerio {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Xml;

	/// <summary>
	/// An item of the script runtime: named values, names compared without letter case; a name holds a list of
	/// values ("name#2" is its second). lt reads, ul sets, kX sets one position, uS appends, lj counts, le lists the
	/// names that match a pattern (* any text); lC/ld is the item's mark.
	/// </summary>
	internal class ScriptItem {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool mark;

		private static void Split(string name, out string key, out int index) {
			int hash = name.LastIndexOf('#');
			int position;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out position) && position > 0) {
				key = name.Substring(0, hash);
				index = position - 1;
			} else {
				key = name;
				index = -1;
			}
		}

		public string lt(string name) {
			string key;
			int index;
			Split(name, out key, out index);
			List<string> list;
			if (!values.TryGetValue(key, out list)) {
				return null;
			}
			index = Math.Max(index, 0);
			return index < list.Count ? list[index] : null;
		}

		public void ul(string name, string value) {
			string key;
			int index;
			Split(name, out key, out index);
			if (index < 0) {
				List(key).Clear();
				index = 0;
			}
			kX(key, value, index);
		}

		public void kX(string name, string value, int index) {
			List<string> list = List(name);
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		public void uS(string name, string value) {
			List(name).Add(value);
		}

		public int lj(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		public string[] le(string pattern) {
			Regex match = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
			List<string> found = new List<string>();
			foreach (string name in names) {
				if (values[name].Count > 0 && match.IsMatch(name)) {
					found.Add(name);
				}
			}
			return found.ToArray();
		}

		public bool lC() {
			return mark;
		}

		public void ld(bool value) {
			mark = value;
		}

		/// <summary>The names that hold values, in the order they were first set.</summary>
		internal IEnumerable<string> Names() {
			foreach (string name in names) {
				if (values[name].Count > 0) {
					yield return name;
				}
			}
		}

		internal List<string> Values(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list : new List<string>();
		}

		/// <summary>Copies the values to target; keepExisting leaves the names target holds already.</summary>
		internal void CopyTo(ScriptItem target, bool keepExisting) {
			foreach (string name in Names()) {
				if (keepExisting && target.lj(name) > 0) {
					continue;
				}
				List<string> list = target.List(name);
				list.Clear();
				list.AddRange(values[name]);
			}
			target.mark = target.mark || mark;
		}

		internal void Clear(string pattern) {
			foreach (string name in pattern == "*" ? new List<string>(names) : new List<string>(le(pattern))) {
				values[name].Clear();
			}
		}

		internal ScriptItem Copy() {
			ScriptItem copy = new ScriptItem();
			CopyTo(copy, false);
			return copy;
		}

		private List<string> List(string name) {
			List<string> list;
			if (!values.TryGetValue(name, out list)) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			return list;
		}
	}

	/// <summary>
	/// An operation that a script calls by name (Hr: its name, Hk: runs it in its context).
	/// </summary>
	internal interface IScriptOperation {
		string Hr();

		void Hk(OperationContext context);
	}

	/// <summary>
	/// Takes the rows a request's answer gives, one by one.
	/// </summary>
	internal interface IRowReceiver {
		void Hf(ScriptItem row);
	}

	/// <summary>
	/// The context an operation runs in: its input (lt(), li), the objects the run gives it (lu: "connection",
	/// "query", "statestore"), the output item it fills (lj, Yj, lW) and gives on (lN), new items (lf), other
	/// operations it runs (Yd) and the definitions of scripts (kb).
	/// </summary>
	internal sealed class OperationContext {
		private readonly ScriptRun run;
		private readonly ScriptItem input;
		private readonly Action<ScriptItem> output;
		private ScriptItem current = new ScriptItem();

		internal OperationContext(ScriptRun run, ScriptItem input, Action<ScriptItem> output) {
			this.run = run;
			this.input = input;
			this.output = output;
		}

		public ScriptItem lt() {
			return input;
		}

		public string li(string name) {
			return input.lt(name);
		}

		public int lp(string name) {
			return input.lj(name);
		}

		public object lu(string name) {
			return run.Object(name);
		}

		public ScriptItem lf() {
			return new ScriptItem();
		}

		public ScriptItem lj() {
			return current;
		}

		public void Yj(string name, string value) {
			current.ul(name, value);
		}

		public void lW(string pattern) {
			current.Clear(pattern);
		}

		/// <summary>Gives the output item on (to the script that called the operation) and starts a new one.</summary>
		public void lN() {
			ScriptItem item = current;
			current = new ScriptItem();
			output(item);
		}

		/// <summary>Runs another operation on an input; its rows go where this context's go.</summary>
		public void Yd(IScriptOperation operation, ScriptItem operationInput) {
			operation.Hk(new OperationContext(run, operationInput, output));
		}

		/// <summary>The info items of a script (its columns, inputs and outputs, "info:type" telling which).</summary>
		public ScriptItem[] kb(string scriptName, ScriptItem scriptInput, object unused) {
			return run.Definition(scriptName).InfoItems();
		}

		/// <summary>Gives the rows of a result to a row handler.</summary>
		public void kY(PushedRows result, ScriptItem settings, IRowReceiver handler) {
			foreach (ScriptItem row in result.Rows) {
				current = row.Copy();
				handler.Hf(current);
			}
		}
	}

	/// <summary>
	/// A state that a run keeps between calls under a handle.
	/// </summary>
	internal class HandleState {
	}

	/// <summary>
	/// The states kept under handles (Ol reads one).
	/// </summary>
	internal sealed class HandleStateStore {
		internal static readonly HandleStateStore Shared = new HandleStateStore();
		private readonly Dictionary<string, HandleState> states = new Dictionary<string, HandleState>();

		public HandleState Ol(string handle) {
			lock (states) {
				HandleState state;
				return handle != null && states.TryGetValue(handle, out state) ? state : null;
			}
		}

		internal void Remove(string handle) {
			lock (states) {
				states.Remove(handle);
			}
		}
	}

	/// <summary>
	/// Closes the state kept under a handle.
	/// </summary>
	internal static class HandleStateCloser {
		public static void F(string handle) {
			XmlIteratorState state = HandleStateStore.Shared.Ol(handle) as XmlIteratorState;
			if (state != null && state.G != null) {
				state.HH();
			}
			HandleStateStore.Shared.Remove(handle);
		}
	}

	/// <summary>
	/// Rows kept from an earlier read: Si tells whether all were read, SH ends the reading.
	/// </summary>
	internal sealed class CachedRows {
		internal readonly List<ScriptItem> Rows = new List<ScriptItem>();
		internal bool Complete;

		public bool Si() {
			return Complete;
		}

		public void SH() {
			Rows.Clear();
			Complete = true;
		}
	}

	/// <summary>
	/// A result's rows (pushed as they are).
	/// </summary>
	internal sealed class PushedRows {
		internal readonly List<ScriptItem> Rows = new List<ScriptItem>();
	}

	/// <summary>
	/// The operations the scripts call by name (op="..."): the part's Authorize.Net operations.
	/// </summary>
	internal static class ScriptOperations {
		private static readonly Dictionary<string, Func<IScriptOperation>> operations = new Dictionary<string, Func<IScriptOperation>>(StringComparer.OrdinalIgnoreCase) {
			{ "authorizedotnetadoReceiveData", () => new ReportingOperation() },
			{ "authorizedotnetadoSendData", () => new PaymentTransactionOperation() },
			{ "authorizedotnetadoTestConnection", () => new UnsettledTransactionListOperation() },
		};

		public static IScriptOperation Create(string name) {
			Func<IScriptOperation> create;
			if (name == null || !operations.TryGetValue(name, out create)) {
				throw new ws("500", "The operation {0} is not supported.", name);
			}
			return create();
		}
	}

	/// <summary>
	/// A table (.rsd) or procedure (.mirorel) definition script: its info (title, columns as attr items, inputs,
	/// outputs) and its statements (set, call, push, and the method blocks a statement kind selects).
	/// </summary>
	internal sealed class ScriptDefinition {
		public readonly string Title;
		public readonly string Description;
		public readonly bool Hidden;
		public readonly List<ScriptItem> Attrs = new List<ScriptItem>();
		public readonly List<ScriptItem> Inputs = new List<ScriptItem>();
		public readonly List<ScriptItem> Outputs = new List<ScriptItem>();
		internal readonly XmlElement Root;

		private ScriptDefinition(string name, XmlElement root) {
			Root = root;
			foreach (XmlElement info in Children(root, "info")) {
				Title = info.GetAttribute("title");
				Description = info.GetAttribute("description");
				Hidden = ValueHelpers.ak(info.GetAttribute("other:ishidden"), false) || ValueHelpers.ak(info.GetAttribute("other:isinternal"), false);
				foreach (XmlNode node in info.ChildNodes) {
					XmlElement element = node as XmlElement;
					if (element == null) {
						continue;
					}
					ScriptItem item = new ScriptItem();
					foreach (XmlAttribute attribute in element.Attributes) {
						item.ul(attribute.Name, attribute.Value);
					}
					item.ul("info:name", element.GetAttribute("name"));
					item.ul("info:type", element.Name);
					if (element.Name == "attr") {
						Attrs.Add(item);
					} else if (element.Name == "input") {
						Inputs.Add(item);
					} else if (element.Name == "output") {
						Outputs.Add(item);
					}
				}
			}
			if (string.IsNullOrEmpty(Title)) {
				Title = Path.GetFileNameWithoutExtension(name);
			}
		}

		/// <summary>Reads a script's text; its prefixes (mirorel:, xs:, other:) are kept as parts of the names.</summary>
		public static ScriptDefinition Parse(string name, string text) {
			XmlDocument document = new XmlDocument();
			using (XmlTextReader reader = new XmlTextReader(new StringReader(text))) {
				reader.Namespaces = false;
				reader.DtdProcessing = DtdProcessing.Prohibit;
				document.Load(reader);
			}
			return new ScriptDefinition(name, document.DocumentElement);
		}

		internal static IEnumerable<XmlElement> Children(XmlElement parent, string localName) {
			foreach (XmlNode node in parent.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element != null && LocalName(element) == localName) {
					yield return element;
				}
			}
		}

		internal static string LocalName(XmlElement element) {
			int colon = element.Name.IndexOf(':');
			return colon < 0 ? element.Name : element.Name.Substring(colon + 1);
		}

		public ScriptItem[] InfoItems() {
			List<ScriptItem> items = new List<ScriptItem>();
			items.AddRange(Attrs);
			items.AddRange(Inputs);
			items.AddRange(Outputs);
			return items.ToArray();
		}
	}

	/// <summary>
	/// A run of scripts for one statement: the objects its operations ask for, the operations it made (kept for the
	/// next page), and the interpretation of a script's statements into rows.
	/// </summary>
	internal sealed class ScriptRun {
		private readonly Func<string, ScriptDefinition> definitions;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, IScriptOperation> operations = new Dictionary<string, IScriptOperation>(StringComparer.OrdinalIgnoreCase);

		public ScriptRun(Func<string, ScriptDefinition> definitions, object connection, object query) {
			this.definitions = definitions;
			objects["connection"] = connection;
			objects["query"] = query;
			objects["statestore"] = HandleStateStore.Shared;
		}

		internal object Object(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		internal ScriptDefinition Definition(string name) {
			return definitions(name);
		}

		/// <summary>
		/// Runs a script on an input: its statements, and the block of method (GET for a query) when one is given;
		/// gives the rows its push statements push.
		/// </summary>
		public List<ScriptItem> Run(ScriptDefinition script, string method, ScriptItem input) {
			List<ScriptItem> rows = new List<ScriptItem>();
			Execute(script.Root, method, input, new Dictionary<string, ScriptItem>(StringComparer.OrdinalIgnoreCase), rows);
			return rows;
		}

		private void Execute(XmlElement block, string method, ScriptItem item, Dictionary<string, ScriptItem> bound, List<ScriptItem> rows) {
			foreach (XmlNode node in block.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element == null) {
					continue;
				}
				switch (ScriptDefinition.LocalName(element)) {
					case "set":
						item.ul(element.GetAttribute("attr"), element.GetAttribute("value"));
						break;
					case "script":
						if (ValueHelpers.ai(element.GetAttribute("method"), method)) {
							Execute(element, method, item, bound, rows);
						}
						break;
					case "call":
						Call(element, element.GetAttribute("op"), method, item, bound, rows);
						break;
					case "push":
						if (element.HasAttribute("op")) {
							Call(element, element.GetAttribute("op"), method, item, bound, rows);
						} else {
							ScriptItem pushed;
							rows.Add(element.HasAttribute("item") && bound.TryGetValue(element.GetAttribute("item"), out pushed) ? pushed.Copy() : item.Copy());
						}
						break;
				}
			}
		}

		/// <summary>
		/// Runs an operation on a copy of the item; each row it gives runs the call's body with the row bound to the
		/// call's output name (a push op pushes the rows itself).
		/// </summary>
		private void Call(XmlElement element, string name, string method, ScriptItem item, Dictionary<string, ScriptItem> bound, List<ScriptItem> rows) {
			IScriptOperation operation;
			if (!operations.TryGetValue(name, out operation)) {
				operation = ScriptOperations.Create(name);
				operations[name] = operation;
			}
			string output = element.HasAttribute("output") ? element.GetAttribute("output") : element.GetAttribute("out");
			bool push = ScriptDefinition.LocalName(element) == "push";
			operation.Hk(new OperationContext(this, item.Copy(), row => {
				if (push) {
					rows.Add(row);
					return;
				}
				Dictionary<string, ScriptItem> inner = new Dictionary<string, ScriptItem>(bound, StringComparer.OrdinalIgnoreCase);
				if (!string.IsNullOrEmpty(output)) {
					inner[output] = row;
				}
				Execute(element, method, row, inner, rows);
			}));
		}
	}
}
