using System;
using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The context an operation runs in: its input record (vv(); vh(name) reads a value of it, vS/CA its indexed
	/// values), the objects it shares with the operations it starts (vD/fQ: "connection", "query", "ExcelFileManager",
	/// "ExcelFile", ...), and its output record (vW(); Cx(name, value) sets a value, vU() emits the record).
	/// An inner operation (CT, iO) shares the output record of the context that started it. An emitted record goes to
	/// the receiver the operation was started with (iO), else to the context that started it (CT), and at the top to
	/// the sink the context was made with; after that the output is cleared for the next.
	/// </summary>
	internal class OperationContext {
		private readonly OperationContext parent;
		private readonly Dictionary<string, object> objects;
		private readonly OperationRecord input;
		private readonly OperationRecord output;
		private readonly IResultReceiver receiver;
		private readonly Action<OperationRecord> sink;

		/// <summary>A top-level context: records it emits go to sink (as copies).</summary>
		public OperationContext(OperationRecord input, Action<OperationRecord> sink) {
			this.input = input ?? MRR.m();
			this.sink = sink;
			output = MRR.m();
			objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		}

		private OperationContext(OperationContext parent, OperationRecord input, IResultReceiver receiver) {
			this.parent = parent;
			this.input = input ?? MRR.m();
			this.receiver = receiver;
			// An inner operation writes into the same output record, so the receiver (or the outer context) emits
			// what the inner one filled in.
			output = parent.output;
			objects = parent.objects;
		}

		/// <summary>The value of the input setting, or null.</summary>
		public string vh(string name) {
			return input.vR(name);
		}

		/// <summary>The number of values of an indexed input setting.</summary>
		public int vS(string name) {
			return input.vA(name);
		}

		/// <summary>The value at index of an indexed input setting.</summary>
		public string CA(string name, int index) {
			return input.fg(name, index);
		}

		/// <summary>The shared object stored under the name, or null.</summary>
		public object vD(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>Stores a shared object under the name.</summary>
		public void fQ(string name, object value) {
			objects[name] = value;
		}

		/// <summary>The input record.</summary>
		public OperationRecord vv() {
			return input;
		}

		/// <summary>The settings record the operation runs with (its input).</summary>
		public OperationRecord vg() {
			return input;
		}

		/// <summary>The output record.</summary>
		public OperationRecord vW() {
			return output;
		}

		/// <summary>Sets a value of the output record ("name#" adds one more).</summary>
		public void Cx(string name, string value) {
			output.fU(name, value);
		}

		/// <summary>Puts a value at index among the output record's values of the name.</summary>
		public void ix(string name, string value, int index) {
			output.NM(name, value, index);
		}

		/// <summary>Emits the output record and clears it for the next one.</summary>
		public void vU() {
			if(receiver != null) {
				// The receiver gets a copy it may keep (RowOperation collects them); the output itself stays filled for the
				// receiver to add to and emit through the outer context (ListColumnsOperation, SelectOperation).
				receiver.hC(output.Copy());
			} else if(parent != null) {
				parent.vU();
			} else if(sink != null) {
				sink(output.Copy());
			}
			output.ClearValues();
		}

		/// <summary>Runs an inner operation on the input; what it emits is emitted by this context.</summary>
		public void CT(IOperation operation, OperationRecord operationInput) {
			new OperationContext(this, operationInput, null).Run(operation);
		}

		/// <summary>Runs an inner operation on the input; each record it emits is handed to the receiver.</summary>
		public void iO(IOperation operation, OperationRecord operationInput, IResultReceiver resultReceiver) {
			new OperationContext(this, operationInput, resultReceiver).Run(operation);
		}

		/// <summary>
		/// Runs the operation in this context. What it set in the output and did not emit itself (a write operation
		/// reports its file, sheet and RowIds that way: InsertOperation, DeleteRowOperation) is emitted when it ends.
		/// </summary>
		public void Run(IOperation operation) {
			operation.Ng(this);
			if(output.HasValues()) {
				vU();
			}
		}

		/// <summary>Reports a change the operation made (a title and its detail) to the connection's log.</summary>
		public void CO(string title, string detail) {
			EvdeFen.Sql.IDataConnection connection = vD("connection") as EvdeFen.Sql.IDataConnection;
			EvdeFen.Sql.ILogger logger = connection == null ? null : connection.GetLogger();
			if(logger != null) {
				logger.Log(2, ExcelLogModule.wf, "{0}: {1}", title, detail);
			}
		}
	}
}
