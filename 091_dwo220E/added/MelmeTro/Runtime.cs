using System;
using System.Collections.Generic;
using dwo220E;

namespace MelmeTro {
	/// <summary>An operation of the provider's script runtime: Exec runs it in a context.</summary>
	internal interface MIRORELOperation {
		void Exec(MIRORELContext context);
		string Info();
	}

	/// <summary>A taker of the rows an operation called with it pushes.</summary>
	internal interface MIRORELCallback {
		void FireItem(MIRORELItem item);
	}

	/// <summary>An error of an operation, with its code ("300", "500", or empty).</summary>
	internal class MIRORELException : Exception {
		private readonly string code;

		public MIRORELException(string code, string message) : base(message) {
			this.code = code;
		}

		public MIRORELException(string code, string message, Exception inner) : base(message, inner) {
			this.code = code;
		}

		public string GetCode() {
			return code;
		}
	}

	/// <summary>
	/// A row of named text values in the order they were first set. Setting "name#" adds one more value to the list
	/// "name" (GetAttr("name#2") reads its second value, GetAttr("name") its last); setting "name" replaces the list.
	/// A vector item takes its values by position from SetKeyIndex (name to position) and SetValues.
	/// </summary>
	internal class MIRORELItem {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool vector;

		public string GetAttr(string name) {
			List<string> list;
			int index = 0;
			int hash = name.LastIndexOf('#');
			if(hash > 0 && hash < name.Length - 1 && int.TryParse(name.Substring(hash + 1), out index)) {
				name = name.Substring(0, hash);
			} else if(hash == name.Length - 1) {
				name = name.Substring(0, hash);
			}
			if(!values.TryGetValue(name, out list) || list.Count == 0) {
				return null;
			}
			if(index > 0) {
				return index <= list.Count ? list[index - 1] : null;
			}
			return list[list.Count - 1];
		}

		/// <summary>The value at a position (0 the first) of the list "name".</summary>
		public string GetAttr(string name, int index) {
			return GetAttr(name + "#" + (index + 1));
		}

		public void SetAttr(string name, string value) {
			bool append = name.EndsWith("#");
			if(append) {
				name = name.Substring(0, name.Length - 1);
			}
			List<string> list;
			if(!values.TryGetValue(name, out list)) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			if(!append) {
				list.Clear();
			}
			list.Add(value);
		}

		/// <summary>How many values the list "name" holds (0 when it is not set).</summary>
		public int GetAttrCount(string name) {
			List<string> list;
			return values.TryGetValue(name.TrimEnd('#'), out list) ? list.Count : 0;
		}

		public string[] ListAttrs() {
			return names.ToArray();
		}

		/// <summary>The names matching a pattern ("*" any text, "?" one character).</summary>
		public string[] ListAttrs(string pattern) {
			string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			return names.FindAll(n => System.Text.RegularExpressions.Regex.IsMatch(n, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase)).ToArray();
		}

		/// <summary>Removes the values whose name starts with prefix (every value when prefix is null).</summary>
		public void ClearAttrs(string prefix) {
			for(int i = names.Count - 1; i >= 0; i--) {
				if(prefix == null || names[i].StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
					values.Remove(names[i]);
					names.RemoveAt(i);
				}
			}
		}

		public void Clear() {
			ClearAttrs(null);
		}

		public void UseVectorItem(bool useVector) {
			vector = useVector;
		}

		/// <summary>The names of the values and their positions.</summary>
		public EnO GetKeyIndex() {
			EnO index = new EnO();
			for(int i = 0; i < names.Count; i++) {
				index[names[i]] = i;
			}
			return index;
		}

		/// <summary>Names the positions of the values that SetValues gives.</summary>
		public void SetKeyIndex(EnO keyIndex) {
			Clear();
			SortedDictionary<int, string> byPosition = new SortedDictionary<int, string>();
			foreach(KeyValuePair<string, object> entry in keyIndex) {
				byPosition[Convert.ToInt32(entry.Value)] = entry.Key;
			}
			foreach(string name in byPosition.Values) {
				SetAttr(name, null);
			}
		}

		public void SetValues(IList<string> rowValues) {
			for(int i = 0; i < names.Count && i < rowValues.Count; i++) {
				values[names[i]].Clear();
				values[names[i]].Add(rowValues[i]);
			}
		}

		public MIRORELItem Copy() {
			MIRORELItem copy = new MIRORELItem();
			foreach(string name in names) {
				foreach(string value in values[name]) {
					copy.SetAttr(name + "#", value);
				}
			}
			copy.vector = vector;
			return copy;
		}
	}

	/// <summary>
	/// The context an operation runs in: its input item, the output item it fills and pushes (PushItem), the objects
	/// of the run ("connection", "query", "parameters", "StateStore"; read through the context that started this
	/// one), and the named operations that Call and Iterate run (set with SetOperation, shared with the contexts it
	/// starts). Pushed rows go to the callback of the call, else to the context that started this one, else to Rows.
	/// </summary>
	internal class MIRORELContext {
		private readonly MIRORELItem input;
		private readonly MIRORELContext parent;
		private readonly MIRORELCallback callback;
		private readonly List<MIRORELItem> sink;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Func<MIRORELOperation>> operations;
		private MIRORELItem output = new MIRORELItem();
		public readonly List<MIRORELItem> Rows = new List<MIRORELItem>();

		public MIRORELContext(MIRORELItem input) {
			this.input = input ?? new MIRORELItem();
			operations = new Dictionary<string, Func<MIRORELOperation>>(StringComparer.OrdinalIgnoreCase);
		}

		private MIRORELContext(MIRORELItem input, MIRORELContext parent, MIRORELCallback callback, List<MIRORELItem> sink) {
			this.input = input ?? new MIRORELItem();
			this.parent = parent;
			this.callback = callback;
			this.sink = sink;
			operations = parent.operations;
		}

		public void SetOperation(string name, Func<MIRORELOperation> operation) {
			operations[name] = operation;
		}

		public MIRORELItem GetInputItem() { return input; }
		public string GetInput(string name) { return input.GetAttr(name); }
		public string GetInput(string name, int index) { return input.GetAttr(name + "#" + (index + 1)); }
		public int GetInputCount(string name) { return input.GetAttrCount(name); }
		public MIRORELItem GetOutputItem() { return output; }
		public void SetOutput(string name, string value) { output.SetAttr(name, value); }
		public MIRORELItem CreateItem() { return new MIRORELItem(); }

		public object GetObject(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : parent == null ? null : parent.GetObject(name);
		}

		public void SetObject(string name, object value) { objects[name] = value; }

		public void PushItem() {
			MIRORELItem row = output;
			output = new MIRORELItem();
			Push(row);
		}

		private void Push(MIRORELItem row) {
			if(callback != null) {
				callback.FireItem(row);
			} else if(sink != null) {
				sink.Add(row);
			} else if(parent != null) {
				parent.Push(row);
			} else {
				Rows.Add(row);
			}
		}

		public void Call(MIRORELOperation operation, MIRORELItem item) {
			operation.Exec(new MIRORELContext(item, this, null, null));
		}

		public void Call(string name, MIRORELItem item) {
			Call(Find(name), item);
		}

		/// <summary>Runs the operation; each row it pushes goes to callback, as this context's output item.</summary>
		public void Call(string name, MIRORELItem item, MIRORELCallback rowCallback) {
			Find(name).Exec(new MIRORELContext(item, this, new Forward(rowCallback, this), null));
		}

		/// <summary>Runs the operation on the item and gives the rows it pushed.</summary>
		public MIRORELItem[] GetFeed(MIRORELOperation operation, MIRORELItem item, MIRORELCallback rowCallback) {
			return RunInto(operation, item).ToArray();
		}

		public MIRORELIterator Iterate(MIRORELOperation operation, MIRORELItem item) {
			return new MIRORELIterator(this, operation, item);
		}

		public MIRORELIterator Iterate(string name, MIRORELItem item) {
			return Iterate(Find(name), item);
		}

		internal List<MIRORELItem> RunInto(MIRORELOperation operation, MIRORELItem item) {
			List<MIRORELItem> rows = new List<MIRORELItem>();
			operation.Exec(new MIRORELContext(item, this, null, rows));
			return rows;
		}

		private MIRORELOperation Find(string name) {
			Func<MIRORELOperation> make;
			if(!operations.TryGetValue(name, out make)) {
				throw new MIRORELException("500", "Unknown operation [" + name + "].");
			}
			return make();
		}

		/// <summary>Hands a pushed row to a callback as the output item of the context it was called from.</summary>
		private sealed class Forward : MIRORELCallback {
			private readonly MIRORELCallback target;
			private readonly MIRORELContext context;

			public Forward(MIRORELCallback target, MIRORELContext context) {
				this.target = target;
				this.context = context;
			}

			public void FireItem(MIRORELItem item) {
				context.output = item;
				target.FireItem(item);
				context.output = new MIRORELItem();
			}
		}
	}

	/// <summary>
	/// The rows of an operation read one at a time: the operation runs on the first look. The queue size, overflow
	/// policy and timeout are kept for the caller; the rows are all at hand once the operation has run.
	/// </summary>
	internal class MIRORELIterator {
		private readonly MIRORELContext context;
		private readonly MIRORELOperation operation;
		private readonly MIRORELItem item;
		private List<MIRORELItem> rows;
		private int position;
		private int queueSize;
		private int overflowPolicy;
		private int timeout;

		internal MIRORELIterator(MIRORELContext context, MIRORELOperation operation, MIRORELItem item) {
			this.context = context;
			this.operation = operation;
			this.item = item;
		}

		private void Run() {
			if(rows == null) {
				rows = new List<MIRORELItem>();
				rows = context.RunInto(operation, item);
			}
		}

		public bool HasNext() {
			Run();
			return position < rows.Count;
		}

		public MIRORELItem Next() {
			Run();
			if(position >= rows.Count) {
				throw new MIRORELException("500", "No more items.");
			}
			return rows[position++];
		}

		/// <summary>Writes the next row as a row of the given context.</summary>
		public void Push(MIRORELContext target) {
			MIRORELItem row = Next();
			foreach(string name in row.ListAttrs()) {
				target.SetOutput(name, row.GetAttr(name));
			}
			target.PushItem();
		}

		public void End() {
			rows = new List<MIRORELItem>();
			position = 0;
		}

		public void SetQueueSize(int size) { queueSize = size; }
		public void SetOverflowPolicy(int policy) { overflowPolicy = policy; }
		public void SetTimeout(int seconds) { timeout = seconds; }
	}
}
