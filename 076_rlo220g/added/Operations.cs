using System.Collections.Generic;

namespace rlo220g {
	/// <summary>An operation: fp runs it in a context; fz names what it gives (null for rows).</summary>
	internal interface IOperation {
		void fp(jlb context);

		string fz();
	}

	/// <summary>Takes the rows of an operation that another one runs (jlb.pi).</summary>
	internal interface IRowHandler {
		void fs(jcx row);
	}

	/// <summary>
	/// The context an operation runs in: its settings (yL, ya), the objects the caller hands it (yc, qO; the
	/// connection, the query, the state store; shared with the operations it runs), and its output row (ys, nG),
	/// which yr pushes: to the handler of an operation that another one runs with one (the row becomes the caller's
	/// output row while the handler has it), else to the context's rows.
	/// </summary>
	internal class jlb {
		private readonly jcx settings;
		private readonly Dictionary<string, object> objects;
		private readonly jlb caller;
		private readonly IRowHandler handler;
		private readonly RowList<jcx> rows = new RowList<jcx>();
		private jcx row = new jcx();

		public jlb(jcx settings) : this(settings, new Dictionary<string, object>(global::System.StringComparer.OrdinalIgnoreCase), null, null) {
		}

		private jlb(jcx settings, Dictionary<string, object> objects, jlb caller, IRowHandler handler) {
			this.settings = settings;
			this.objects = objects;
			this.caller = caller;
			this.handler = handler;
		}

		/// <summary>The rows pushed to this context.</summary>
		public RowList<jcx> Rows {
			get { return rows; }
		}

		/// <summary>The affected-row count an operation gives (StatementOutcome.x); -1 when none.</summary>
		public int AffectedRows = -1;

		public jcx yL() {
			return settings;
		}

		/// <summary>A copy of the settings.</summary>
		public jcx yK() {
			jcx copy = new jcx();
			copy.tX(settings);
			return copy;
		}

		public string ya(string name) {
			return settings.yG(name);
		}

		public object yc(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public void qO(string name, object value) {
			objects[name] = value;
		}

		public jcx ys() {
			return row;
		}

		public void nG(string name, string value) {
			row.qK(name, value);
		}

		/// <summary>Pushes a copy of the output row.</summary>
		public void yr() {
			jcx written = new jcx();
			written.tX(row);
			if(handler == null) {
				rows.Add(written);
				return;
			}
			caller.row = written;
			try {
				handler.fs(written);
			} finally {
				caller.row = new jcx();
			}
		}

		/// <summary>Pushes a row a reader made (it becomes the output row for the push).</summary>
		public void Push(jcx written) {
			row = written;
			yr();
			row = new jcx();
		}

		/// <summary>Runs the operation in this context.</summary>
		public void yy(IOperation operation) {
			operation.fp(this);
		}

		/// <summary>Runs the operation (none for null) with the settings, its rows going to the handler.</summary>
		public void pi(IOperation operation, jcx operationSettings, IRowHandler rowHandler) {
			py(operation, operationSettings, rowHandler);
		}

		/// <summary>Runs the operation with the settings and gives back its rows.</summary>
		public jcx[] qX(IOperation operation, jcx operationSettings) {
			return py(operation, operationSettings, null);
		}

		/// <summary>Runs the operation with the settings and gives back its rows (or hands them to the handler).</summary>
		public jcx[] py(IOperation operation, jcx operationSettings, IRowHandler rowHandler) {
			jlb context = new jlb(operationSettings, objects, this, rowHandler);
			if(operation != null) {
				operation.fp(context);
			}
			return context.rows.ToArray(typeof(jcx));
		}

		/// <summary>Runs the operation with the settings, its rows pushed in this context.</summary>
		public void nJ(IOperation operation, jcx operationSettings) {
			foreach(jcx written in qX(operation, operationSettings)) {
				Push(written);
			}
		}

		/// <summary>Runs the operation with the settings and gives a reader over its rows.</summary>
		public RowReader qw(IOperation operation, jcx operationSettings) {
			return new RowReader(qX(operation, operationSettings));
		}
	}

	/// <summary>
	/// The rows of an operation, read a few at a time (SheetSelectOperation's pages): tp tells whether one is left, tn pushes the
	/// next one into a context (marked "rows@next" when more follow). ti, te and ta take the timeout, the read-ahead
	/// and the number of readers; the rows are all read when the reader is made.
	/// </summary>
	internal sealed class RowReader {
		private readonly jcx[] rows;
		private int position;

		public RowReader(jcx[] rows) {
			this.rows = rows;
		}

		public void ti(int timeout) {
		}

		public void te(int readAhead) {
		}

		public void ta(int readers) {
		}

		public bool tp() {
			return position < rows.Length;
		}

		public void tn(jlb context) {
			jcx next = rows[position++];
			if(tp()) {
				next.qK("rows@next", "1");
			}
			context.Push(next);
		}
	}

	/// <summary>What SheetSelectOperation keeps between its pages: the reader (q).</summary>
	internal sealed class SelectPageState {
		public RowReader q;
	}

	/// <summary>The store an operation keeps its state in between the calls of one statement: pu puts, hs reads, hu removes.</summary>
	internal sealed class StateStore {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public object hs(string name) {
			object value;
			return values.TryGetValue(name, out value) ? value : null;
		}

		public void pu(string name, object value) {
			values[name] = value;
		}

		public void hu(string name) {
			values.Remove(name);
		}
	}

	/// <summary>Makes a context with no settings (v), for the batches that InsertOperation runs on other threads.</summary>
	internal sealed class ContextFactory {
		public object v() {
			return new jlb(ItemFactory.R());
		}
	}

	/// <summary>Makes an empty item (R).</summary>
	internal static class ItemFactory {
		public static jcx R() {
			return new jcx();
		}
	}

	/// <summary>Writes a statement's outcome: x the affected-row count, k the rows.</summary>
	internal static class StatementOutcome {
		public static void x(jlb context, int count) {
			context.AffectedRows = count;
		}

		public static void k(jlb context, PIQ<jcx> written) {
			foreach(jcx item in written) {
				context.Push(item);
			}
		}
	}
}
