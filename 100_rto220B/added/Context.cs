using System;
using System.Collections.Generic;
using System.Threading;

namespace rto220B {
	/// <summary>An operation: tD runs it in a context, tp describes its inputs and outputs.</summary>
	internal interface Um {
		void tD(dFT context);

		string tp();
	}

	/// <summary>Takes the rows an operation called from another one gives (tc).</summary>
	internal interface em {
		void tc(dSB row);
	}

	/// <summary>Takes each row a response reader makes (k, which commits it or not) and the rows at the end (s).</summary>
	internal interface dF {
		void k(dFT context);

		void s(paJ<dSB> rows);
	}

	/// <summary>Runs an operation from another one, its rows going to a receiver (NJ; Dp with the first row given).</summary>
	internal interface dFH {
		void NJ(Um operation, dSB input, em receiver);

		void Dp(Um operation, dSB input, em receiver, dSB firstRow);
	}

	/// <summary>
	/// The context an operation runs in: its input item (WW, WD reads a value, WB counts a name's values, lI reads
	/// one), the row it is writing (WI, lA and Nl set a value, Wx commits the row to where the rows go), the objects
	/// it is given (WJ: "connection", "query", "statestore"), and the runs of other operations (NJ, Dp, Nv, lx, lG).
	/// </summary>
	internal class dFT : dFH {
		private readonly dSB input;
		private readonly IDictionary<string, object> objects;
		private readonly Action<dSB> rows;
		private dSB row = new dSO();

		public dFT(dSB input, IDictionary<string, object> objects, Action<dSB> rows) {
			this.input = input ?? new dSO();
			this.objects = objects ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			this.rows = rows;
		}

		public dSB WW() {
			return input;
		}

		public dSB WI() {
			return row;
		}

		/// <summary>A new, empty item.</summary>
		public dSB Wc() {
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
			dSB done = row;
			row = new dSO();
			if(rows != null) {
				rows(done);
			}
		}

		public void NJ(Um operation, dSB input, em receiver) {
			operation.tD(new dFT(input, objects, receiver.tc));
		}

		public void Dp(Um operation, dSB input, em receiver, dSB firstRow) {
			dFT context = new dFT(input, objects, receiver.tc);
			if(firstRow != null) {
				context.row = firstRow;
			}
			operation.tD(context);
		}

		/// <summary>Runs an operation and gives its rows.</summary>
		public dSB[] Nv(Um operation, dSB input, object unused) {
			List<dSB> result = new List<dSB>();
			operation.tD(new dFT(input, objects, result.Add));
			return result.ToArray();
		}

		/// <summary>Runs an operation whose rows are this operation's rows.</summary>
		public void lx(Um operation, dSB input) {
			operation.tD(new dFT(input, objects, rows));
		}

		/// <summary>Starts an operation that goes on giving rows (a stream): they are read from what this returns.</summary>
		public dSm lG(Um operation, dSB input) {
			dSm reader = new dSm();
			reader.Start(() => operation.tD(new dFT(input, objects, reader.Put)));
			return reader;
		}
	}

	/// <summary>
	/// The rows of an operation that runs on (a stream), read while it runs: ID(n) starts it, WZ tells whether a row
	/// comes (waiting up to the seconds Ih(seconds) set; 0 waits until one comes or the operation ends), ID() takes it, Ws
	/// commits the last one taken as a row of a context, Ih() stops the operation (its error, if it ended with one, is
	/// given at the next WZ). A wait that ends without a row is an error "timeout".
	/// </summary>
	internal sealed class dSm {
		private readonly Queue<dSB> queue = new Queue<dSB>();
		private Action run;
		private Thread thread;
		private Exception failure;
		private bool ended;
		private int timeout;
		private dSB taken;

		internal void Start(Action run) {
			this.run = run;
		}

		internal void Put(dSB row) {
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
						throw new TB("500", "The stream gave no row before the timeout.");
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
				throw error is TB ? (TB)error : new TB("500", GO.JA(error));
			}
			return false;
		}

		public object ID() {
			lock(queue) {
				taken = queue.Dequeue();
				return taken;
			}
		}

		public void Ws(dFT context) {
			GO.Cx(taken, context.WI(), true);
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
	internal sealed class pIS {
		public dSm y;
	}

	/// <summary>The values an operation keeps between the pages of one query: qv reads, NF sets, qF removes.</summary>
	internal sealed class ZV {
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
