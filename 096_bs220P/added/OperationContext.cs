// The context an operation runs in: its input settings, the objects it is given (the connection, the query),
// the output row it fills, and where each finished row goes. An operation run from another (et, Xv) fills the same
// output row as the one that ran it, so a handler that changes a row and hands it on (PK) hands on that row.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace bs220P {
	internal class OperationContext {
		private readonly Record inputs;
		private readonly Dictionary<string, object> items;
		private readonly hD rows;
		private readonly Record[] row;

		public OperationContext(Record inputs, Dictionary<string, object> items, hD rows) : this(inputs, items, rows, new Record[] { new Record() }) {
		}

		private OperationContext(Record inputs, Dictionary<string, object> items, hD rows, Record[] row) {
			this.inputs = inputs;
			this.items = items;
			this.rows = rows;
			this.row = row;
		}

		public Record PP() { return inputs; }
		public string Pt(string name) { return inputs.Pi(name); }
		public int PX(string name) { return inputs.PQ(name); }
		public string Xu(string name, int index) { return inputs.tL(name, index); }

		public object PJ(string name) {
			object item;
			return items.TryGetValue(name, out item) ? item : null;
		}

		// The output row being filled.
		public Record PJ() { return row[0]; }
		public Record Ph() { return new Record(); }
		public void Xh(string name, string value) { row[0].tP(name, value); }

		// Hands the output row on; the next one starts empty (unless the handler already handed it on further).
		public void PK() {
			Record done = row[0];
			rows.Gh(done);
			if (row[0] == done) {
				row[0] = new Record();
			}
		}

		// Runs an operation on the settings given; its rows go to the handler.
		public void et(eD operation, Record settings, hD handler) { Run(operation, new OperationContext(settings, items, handler, row)); }
		public void FQ(eD operation, Record settings, hD handler, object unused) { et(operation, settings, handler); }

		// Runs an operation on the settings given; its rows are this context's rows.
		public void Xv(eD operation, Record settings) { Run(operation, new OperationContext(settings, items, rows, row)); }
		public void XN(eD operation, Record settings) { Xv(operation, settings); }

		internal static void Run(eD operation, OperationContext context) {
			MethodInfo run = operation.GetType().GetMethod("GF", new Type[] { typeof(OperationContext) });
			try {
				run.Invoke(operation, new object[] { context });
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
