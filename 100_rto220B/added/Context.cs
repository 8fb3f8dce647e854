using System;
using System.Collections.Generic;
using System.Threading;

namespace rto220B {
	/// <summary>An operation: tD runs it in a context, tp describes its inputs and outputs.</summary>
	internal interface ITwitterOperation {
		void tD(OperationContext context);

		string tp();
	}

	/// <summary>Takes the rows an operation called from another one gives (tc).</summary>
	internal interface IOperationRowHandler {
		void tc(NamedValueItem row);
	}

	/// <summary>Takes each row a response reader makes (k, which commits it or not) and the rows at the end (s).</summary>
	internal interface IResponseRowHandler {
		void k(OperationContext context);

		void s(paJ<NamedValueItem> rows);
	}

	/// <summary>Runs an operation from another one, its rows going to a receiver (NJ; Dp with the first row given).</summary>
	internal interface IOperationRunner {
		void NJ(ITwitterOperation operation, NamedValueItem input, IOperationRowHandler receiver);

		void Dp(ITwitterOperation operation, NamedValueItem input, IOperationRowHandler receiver, NamedValueItem firstRow);
	}

	/// <summary>
	/// The context an operation runs in: its input item (WW, WD reads a value, WB counts a name's values, lI reads
	/// one), the row it is writing (WI, lA and Nl set a value, Wx commits the row to where the rows go), the objects
	/// it is given (WJ: "connection", "query", "statestore"), and the runs of other operations (NJ, Dp, Nv, lx, lG).
	/// </summary>
	internal class OperationContext : IOperationRunner {
		private readonly NamedValueItem input;
		private readonly IDictionary<string, object> objects;
		private readonly Action<NamedValueItem> rows;
		private NamedValueItem row = new dSO();

		public OperationContext(NamedValueItem input, IDictionary<string, object> objects, Action<NamedValueItem> rows) {
			this.input = input ?? new dSO();
			this.objects = objects ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			this.rows = rows;
		}

		public NamedValueItem WW() {
			return input;
		}

		public NamedValueItem WI() {
			return row;
		}

		/// <summary>A new, empty item.</summary>
		public NamedValueItem Wc() {
			return new dSO();
		}

		public string WD(string name) {
			return input.WA(name);
		}

		public int WB(string name) {
			return input.Wc(name);
		}

		public string lI(string name, int index) {
			return input.JF(name, index);
		}

		public object WJ(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public void lA(string name, string value) {
			row.Jo(name, value);
		}

		public void Nl(string name, string value, int index) {
			row.Jo(name, value);
		}

		/// <summary>Commits the row being written; the next one starts empty.</summary>
		public void Wx() {
			NamedValueItem done = row;
			row = new dSO();
			if(rows != null) {
				rows(done);
			}
		}

		public void NJ(ITwitterOperation operation, NamedValueItem input, IOperationRowHandler receiver) {
			operation.tD(new OperationContext(input, objects, receiver.tc));
		}

		public void Dp(ITwitterOperation operation, NamedValueItem input, IOperationRowHandler receiver, NamedValueItem firstRow) {
			OperationContext context = new OperationContext(input, objects, receiver.tc);
			if(firstRow != null) {
				context.row = firstRow;
			}
			operation.tD(context);
		}

		/// <summary>Runs an operation and gives its rows.</summary>
		public NamedValueItem[] Nv(ITwitterOperation operation, NamedValueItem input, object unused) {
			List<NamedValueItem> result = new List<NamedValueItem>();
			operation.tD(new OperationContext(input, objects, result.Add));
			return result.ToArray();
		}

		/// <summary>Runs an operation whose rows are this operation's rows.</summary>
		public void lx(ITwitterOperation operation, NamedValueItem input) {
			operation.tD(new OperationContext(input, objects, rows));
		}

		/// <summary>Starts an operation that goes on giving rows (a stream): they are read from what this returns.</summary>
		public StreamRowReader lG(ITwitterOperation operation, NamedValueItem input) {
			StreamRowReader reader = new StreamRowReader();
			reader.Start(() => operation.tD(new OperationContext(input, objects, reader.Put)));
			return reader;
		}
	}

	/// <summary>
	/// The rows of an operation that runs on (a stream), read while it runs: ID(n) starts it, WZ tells whether a row
	/// comes (waiting up to the seconds Ih(seconds) set; 0 waits until one comes or the operation ends), ID() takes it, Ws
	/// commits the last one taken as a row of a context, Ih() stops the operation (its error, if it ended with one, is
	/// given at the next WZ). A wait that ends without a row is an error "timeout".
	/// </summary>
	internal sealed class StreamRowReader {
		private readonly Queue<NamedValueItem> queue = new Queue<NamedValueItem>();
		private Action run;
		private Thread thread;
		private Exception failure;
		private bool ended;
		private int timeout;
		private NamedValueItem taken;

		internal void Start(Action run) {
			this.run = run;
		}

		internal void Put(NamedValueItem row) {
			lock(queue) {
				queue.Enqueue(row);
				Monitor.PulseAll(queue);
			}
		}

		public void ID(int count) {
			if(thread != null) {
				return;
			}
			thread = new Thread(() => {
				try {
					run();
				} catch(Exception error) {
					failure = error;
				} finally {
					lock(queue) {
						ended = true;
						Monitor.PulseAll(queue);
					}
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		public bool WZ() {
			ID(1);
			DateTime until = timeout > 0 ? DateTime.UtcNow.AddMilliseconds(timeout) : DateTime.MaxValue;
			lock(queue) {
				while(queue.Count == 0 && !ended) {
					TimeSpan left = until - DateTime.UtcNow;
					if(left <= TimeSpan.Zero) {
						throw new ProviderException("500", "The stream gave no row before the timeout.");
					}
					Monitor.Wait(queue, left > TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : left);
				}
				if(queue.Count > 0) {
					return true;
				}
			}
			if(failure != null) {
				Exception error = failure;
				failure = null;
				throw error is ProviderException ? (ProviderException)error : new ProviderException("500", TextHelpers.JA(error));
			}
			return false;
		}

		public object ID() {
			lock(queue) {
				taken = queue.Dequeue();
				return taken;
			}
		}

		public void Ws(OperationContext context) {
			TextHelpers.Cx(taken, context.WI(), true);
			context.Wx();
		}

		public void Ih(int seconds) {
			timeout = seconds * 1000;
		}

		/// <summary>Stops the operation that gives the rows.</summary>
		public void Ih() {
			if(thread != null && thread.IsAlive) {
				thread.Interrupt();
			}
			lock(queue) {
				ended = true;
				Monitor.PulseAll(queue);
			}
		}
	}

	/// <summary>What a stream read keeps between the pages of a query: its rows (y).</summary>
	internal sealed class StreamPageState {
		public StreamRowReader y;
	}

	/// <summary>The values an operation keeps between the pages of one query: qv reads, NF sets, qF removes.</summary>
	internal sealed class PageState {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object qv(string name) {
			object value;
			return values.TryGetValue(name, out value) ? value : null;
		}

		public void NF(string name, object value) {
			values[name] = value;
		}

		public void qF(string name) {
			values.Remove(name);
		}
	}
}
