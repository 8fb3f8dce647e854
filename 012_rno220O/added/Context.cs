using System;
using System.Collections.Generic;

namespace rno220O {
	/// <summary>
	/// A set of named values, each name with one or more values (names ignore case): the inputs of an operation,
	/// a result row.
	/// </summary>
	internal class NamedValueSet {
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> order = new List<string>();

		public string jW(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
		}

		public void Fj(string name, string value) {
			jz(name);
			Add(name, value);
		}

		public void Add(string name, string value) {
			List<string> list;
			if(!values.TryGetValue(name, out list)) {
				values[name] = list = new List<string>();
				order.Add(name);
			}
			list.Add(value);
		}

		/// <summary>
		/// Removes a name; null removes every name.
		/// </summary>
		public void jz(string name) {
			if(name == null) {
				values.Clear();
				order.Clear();
			} else if(values.Remove(name)) {
				order.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		public int je(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		public string FI(string name, int index) {
			return values[name][index];
		}

		public string[] je() {
			return order.ToArray();
		}

		public IEnumerable<string> Names() {
			return order.ToArray();
		}

		/// <summary>
		/// A copy of the values (jg) that UM puts into another row.
		/// </summary>
		public NamedValueSet jg() {
			NamedValueSet copy = new NamedValueSet();
			System.Data.CData.QuickBooksOnline.Utils.CopyValues(this, copy, false);
			return copy;
		}

		public void UM(NamedValueSet source) {
			System.Data.CData.QuickBooksOnline.Utils.CopyValues(source, this, false);
		}

		/// <summary>
		/// Clears the row (true) before new columns are put in.
		/// </summary>
		public void Ur(bool clear) {
			if(clear) {
				jz(null);
			}
		}

		/// <summary>
		/// Makes sure the row has the given columns (empty where it has none).
		/// </summary>
		public void Ul(string[] names) {
			foreach(string name in names) {
				if(je(name) == 0) {
					Add(name, null);
				}
			}
		}
	}

	/// <summary>
	/// An operation that runs on a request context (br executes it).
	/// </summary>
	internal interface IRequestHandler {
		void br(OperationContext context);
		string bt();
	}

	/// <summary>
	/// Takes the rows an operation run through OperationContext.MF reports.
	/// </summary>
	internal interface IRowReceiver {
		void bh(NamedValueSet row);
	}

	/// <summary>
	/// Callbacks of the response parser ResponseRowReader: e for each row (in the context's current row), g for a page of rows.
	/// </summary>
	internal interface IResponseRowHandler {
		void e(OperationContext context);
		void g(XhG<NamedValueSet> rows);
	}

	/// <summary>
	/// Runs an operation as its record counter: the operation sees FROMRECORDCOUNTER set and does its work.
	/// </summary>
	internal class RecordCounterOperation : IRequestHandler {
		private readonly IRequestHandler inner;

		public RecordCounterOperation(IRequestHandler inner) {
			this.inner = inner;
		}

		public void br(OperationContext context) {
			context.jj().Fj("FROMRECORDCOUNTER", "true");
			inner.br(context);
		}

		public string bt() {
			return inner.bt();
		}
	}

	/// <summary>
	/// The context an operation runs in: its inputs, the objects it shares (the connection), the output row it
	/// fills (qh) and commits (jP), and the rows committed so far (or the IRowReceiver they are handed to).
	/// </summary>
	internal class OperationContext {
		private NamedValueSet inputs;
		private readonly Dictionary<string, object> objects;
		private readonly IRowReceiver sink;
		private readonly OperationContext parent;
		private NamedValueSet current = new NamedValueSet();
		public readonly XhG<NamedValueSet> Rows = new XhG<NamedValueSet>();

		public OperationContext(NamedValueSet inputs) : this(inputs, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), null, null) {
		}

		protected OperationContext(NamedValueSet inputs, Dictionary<string, object> objects, IRowReceiver sink, OperationContext parent) {
			this.inputs = inputs;
			this.objects = objects;
			this.sink = sink;
			this.parent = parent;
		}

		public string jd(string name) {
			return inputs.jW(name);
		}

		public int jA(string name) {
			return inputs.je(name);
		}

		public string qy(string name, int index) {
			return inputs.FI(name, index);
		}

		public NamedValueSet jj() {
			return inputs;
		}

		/// <summary>
		/// Runs an operation through its record counter (RecordCounterOperation) on the current inputs.
		/// </summary>
		public void jj(IRequestHandler counter) {
			qO(counter, inputs);
		}

		public void qO(IRequestHandler operation, NamedValueSet values) {
			inputs = values;
			operation.br(this);
		}

		public NamedValueSet jh() {
			return new NamedValueSet();
		}

		public object jh(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public void SetObject(string name, object value) {
			objects[name] = value;
		}

		public void qh(string name, string value) {
			current.Fj(name, value);
		}

		public NamedValueSet jU() {
			return current;
		}

		/// <summary>
		/// Commits the current output row and starts a new one.
		/// </summary>
		public void jP() {
			NamedValueSet row = current;
			current = new NamedValueSet();
			Commit(row);
		}

		private void Commit(NamedValueSet row) {
			if(sink != null) {
				sink.bh(row);
			} else if(parent != null) {
				parent.Commit(row);
			} else {
				Rows.Add(row);
			}
		}

		/// <summary>
		/// Runs another operation on the given inputs in a context of its own that shares the objects; its rows go
		/// to rowSink (or, without one, to this context's rows).
		/// </summary>
		public void MF(IRequestHandler operation, NamedValueSet values, IRowReceiver rowSink) {
			NamedValueSet copy = values.jg();
			operation.br(new RequestContext(copy, objects, rowSink, this));
		}
	}

	internal class RequestContext : System.Data.CData.QuickBooksOnline.RequestExecutor {
		public RequestContext(NamedValueSet inputs) : base(inputs) {
		}

		public RequestContext(NamedValueSet inputs, Dictionary<string, object> objects, IRowReceiver sink, OperationContext parent) : base(inputs, objects, sink, parent) {
		}
	}
}

namespace System.Data.CData.QuickBooksOnline {
	using rno220O;

	/// <summary>
	/// NamedValueSet under the names QuickBooksOnlineCmdProxy calls.
	/// </summary>
	internal class NameValues : NamedValueSet {
		public string Get(string name) {
			return jW(name);
		}

		public void Set(string name, string value) {
			Fj(name, value);
		}

		public void Clear(string name) {
			jz(name);
		}
	}

	/// <summary>
	/// The request context (OperationContext) under the names QuickBooksOnlineCmdProxy calls.
	/// </summary>
	internal class RequestCommand : OperationContext {
		public RequestCommand(NamedValueSet inputs) : base(inputs) {
		}

		protected RequestCommand(NamedValueSet inputs, Collections.Generic.Dictionary<string, object> objects, IRowReceiver sink, OperationContext parent) : base(inputs, objects, sink, parent) {
		}

		public object GetObject(string name) {
			return jh(name);
		}

		public string GetInput(string name) {
			return jd(name);
		}

		public NameValues GetInputs() {
			NameValues copy = new NameValues();
			Utils.CopyValues(jj(), copy, false);
			return copy;
		}

		public NameValues CreateValues() {
			return new NameValues();
		}

		public void SetOutput(string name, string value) {
			qh(name, value);
		}

		public void CommitRow() {
			jP();
		}

		public void Execute(IRequestHandler operation, NameValues values, IRowReceiver rowSink) {
			MF(operation, values, rowSink);
		}
	}

	internal class RequestExecutor : RequestCommand {
		public RequestExecutor(NamedValueSet inputs) : base(inputs) {
		}

		protected RequestExecutor(NamedValueSet inputs, Collections.Generic.Dictionary<string, object> objects, IRowReceiver sink, OperationContext parent) : base(inputs, objects, sink, parent) {
		}

		public void Execute(IRequestHandler operation, NameValues values) {
			MF(operation, values, null);
		}
	}
}
