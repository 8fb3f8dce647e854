using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace bz220n
{
	/// <summary>An operation the provider runs in a context (lz); tR gives its next-page mark (none here).</summary>
	internal interface IOperation
	{
		void lz(OperationContext context);

		string tR();
	}

	/// <summary>Takes each row an operation writes when the caller runs it through OperationContext.lA.</summary>
	internal interface IRowHandler
	{
		void tH(NamedValues row);
	}

	/// <summary>Takes the rows a response reader (JsonRowReader) reads: w the page's rows, o each row as the context's row.</summary>
	internal interface IResponseRowHandler
	{
		void o(OperationContext context);

		void w(afe<NamedValues> rows);
	}

	/// <summary>
	/// An item of named attributes (names match in any case; an attribute may hold several values): the inputs of an
	/// operation and the rows it writes. Hv/Mz() keep the text the row was read from (My() gives it).
	/// </summary>
	internal class NamedValues
	{
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> names = new List<string>();
		private string text;

		/// <summary>Sets the attribute to one value.</summary>
		public void Ag(string name, string value) {
			if (!values.ContainsKey(name)) {
				names.Add(name);
			}
			values[name] = new List<string> { value };
		}

		/// <summary>Adds a value to the attribute.</summary>
		public void Add(string name, string value) {
			List<string> list;
			if (values.TryGetValue(name, out list)) {
				list.Add(value);
			} else {
				Ag(name, value);
			}
		}

		/// <summary>The value of the attribute (null when it has none); an error when it has several.</summary>
		public string Mk(string name) {
			List<string> list;
			if (name == null || !values.TryGetValue(name, out list)) {
				return null;
			}
			if (list.Count > 1) {
				throw new mo("500", "More than one value is available for the attribute [" + name + "].");
			}
			return list[0];
		}

		/// <summary>The attribute's value at index (null when it has none there).</summary>
		public string Ab(string name, int index) {
			List<string> list;
			return name != null && values.TryGetValue(name, out list) && index < list.Count ? list[index] : null;
		}

		/// <summary>How many values the attribute holds.</summary>
		public int MP(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		/// <summary>The names of the attributes, in the order they were set.</summary>
		public string[] Names() {
			return names.ToArray();
		}

		/// <summary>Takes the attributes whose names match pattern ("*" any text; null: all) out of the item.</summary>
		public void My(string pattern) {
			Regex match = new Regex("^" + Regex.Escape(pattern ?? "*").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
			foreach (string name in names.FindAll(n => match.IsMatch(n))) {
				values.Remove(name);
				names.Remove(name);
			}
		}

		/// <summary>The text the row was read from ("" when none).</summary>
		public string My() {
			return text ?? "";
		}

		public string Mz() {
			return text;
		}

		public void Hv(string value) {
			text = value;
		}

		/// <summary>A copy of the attributes.</summary>
		public NamedValues Mw() {
			NamedValues copy = new NamedValues();
			copy.CopyFrom(this, true);
			return copy;
		}

		/// <summary>Sets the attributes of source on this item.</summary>
		public void Mz(NamedValues source) {
			CopyFrom(source, true);
		}

		/// <summary>Starts the item anew (clear: without its attributes).</summary>
		public void Mw(bool clear) {
			if (clear) {
				My("*");
			}
		}

		/// <summary>Copies every attribute of source (overwrite: also the ones this item has).</summary>
		public void CopyFrom(NamedValues source, bool overwrite) {
			foreach (string name in source.names) {
				if (overwrite || !values.ContainsKey(name)) {
					if (!values.ContainsKey(name)) {
						names.Add(name);
					}
					values[name] = new List<string>(source.values[name]);
				}
			}
		}
	}

	/// <summary>
	/// Where an operation runs: its input (MH, MC), the objects the caller hands it (MM: "connection", "query"), and
	/// its output: CU sets an attribute of the row being written (MU), MJ writes it. Rows go to the context's sink:
	/// the caller's rows (CF), a handler (lA) or a list (CI).
	/// </summary>
	internal class OperationContext
	{
		private readonly NamedValues input;
		private readonly Dictionary<string, object> objects;
		private readonly Action<NamedValues> sink;
		private NamedValues item;

		/// <summary>The row being written starts with the input's attributes (an operation that writes its own clears them).</summary>
		public OperationContext(NamedValues input, Dictionary<string, object> objects, Action<NamedValues> sink) {
			this.input = input;
			this.item = input.Mw();
			this.objects = objects;
			this.sink = sink;
		}

		public string MC(string name) {
			return input.Ab(name, 0);
		}

		public NamedValues MH() {
			return input;
		}

		/// <summary>A new, empty item.</summary>
		public NamedValues MF() {
			return new NamedValues();
		}

		public object MM(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public void CU(string name, string value) {
			item.Ag(name, value);
		}

		public NamedValues MU() {
			return item;
		}

		/// <summary>Makes row the row being written.</summary>
		internal void MU(NamedValues row) {
			item = row;
		}

		/// <summary>Writes the row being written and starts a new one.</summary>
		public void MJ() {
			NamedValues row = item;
			item = new NamedValues();
			sink(row);
		}

		/// <summary>Runs the operation on parameters; the rows it writes are written by this context.</summary>
		public void CF(IOperation operation, NamedValues parameters) {
			operation.lz(new OperationContext(parameters, objects, sink));
		}

		/// <summary>
		/// Runs the operation on parameters and hands each row it writes to handler, as the row this context is
		/// writing: the handler may add to it and write it (MJ), or keep it; after the handler this context writes a new row.
		/// </summary>
		public void lA(IOperation operation, NamedValues parameters, IRowHandler handler) {
			operation.lz(new OperationContext(parameters, objects, row => {
				item = row;
				try {
					handler.tH(row);
				} finally {
					item = new NamedValues();
				}
			}));
		}

		/// <summary>Runs the operation on parameters and returns the rows it writes.</summary>
		public NamedValues[] CI(IOperation operation, NamedValues parameters) {
			List<NamedValues> rows = new List<NamedValues>();
			operation.lz(new OperationContext(parameters, objects, rows.Add));
			return rows.ToArray();
		}
	}
}
