using EvdeFen.Objects;

namespace eg220J {
	/// <summary>An operation of the provider (select, update, request, schema readers): Fu runs it in a context.</summary>
	internal interface ICalendarOperation {
		void Fu(OperationContext context);
	}

	/// <summary>Takes the rows an operation that another one runs (OperationContext.Eg) writes.</summary>
	internal interface IRowHandler {
		void Fp(LWL row);
	}

	/// <summary>
	/// The context an operation runs in: its input item (KF, KE, Co; a name it lacks is read from the context that
	/// ran it), the objects the caller hands it (Ky), and its output row (Ko), which Kp writes: for an operation that
	/// another one runs with a handler, the row is the caller's and goes to the handler; else it goes to the result
	/// rows (dropped for Cp).
	/// </summary>
	internal class OperationContext {
		private readonly OperationContext parent;
		private readonly LWL input;
		private readonly IRowHandler handler;
		private readonly bool keepRows;
		private readonly KeyValueMap<string, object> objects = new KeyValueMap<string, object>(global::System.StringComparer.OrdinalIgnoreCase);
		private LWL output = new LWL();
		private readonly yfH<LWL> rows = new yfH<LWL>();

		public OperationContext(LWL input) {
			this.input = input;
			this.keepRows = true;
		}

		private OperationContext(OperationContext parent, LWL input, IRowHandler handler) {
			this.parent = parent;
			this.input = input;
			this.handler = handler;
		}

		/// <summary>The rows written to this context.</summary>
		public yfH<LWL> Rows {
			get { return rows; }
		}

		public void Put(string name, object value) {
			objects.Put(name, value);
		}

		public object Ky(string name) {
			object value = objects.Get(name);
			return value == null && parent != null ? parent.Ky(name) : value;
		}

		public string KF(string name) {
			string value = input.KJ(name);
			return value == null && parent != null ? parent.KF(name) : value;
		}

		public int KE(string name) {
			return input.KL(name);
		}

		public string Co(string name, int index) {
			return input.gy(name, index);
		}

		/// <summary>The input item, which the request settings read (RequestSettings).</summary>
		public LWL KK() {
			return input;
		}

		public LWL KX() {
			return new LWL();
		}

		public LWL Ko() {
			return handler != null ? parent.Ko() : output;
		}

		public void CT(string name, string value) {
			Ko().gd(name, value);
		}

		public void Kp() {
			if(handler != null) {
				handler.Fp(parent.Ko());
				return;
			}
			if(keepRows) {
				rows.Add(output);
			}
			output = new LWL();
		}

		/// <summary>Runs an operation on an input item; each row it writes goes to the handler.</summary>
		public void Eg(ICalendarOperation operation, LWL input, IRowHandler handler) {
			operation.Fu(new OperationContext(this, input, handler));
		}

		/// <summary>Runs an operation for what it checks; the rows it writes are dropped.</summary>
		public void Cp(ICalendarOperation operation, LWL input) {
			operation.Fu(new OperationContext(this, input, null));
		}
	}
}
