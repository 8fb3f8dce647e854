using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace ShopifyConnector {
	/// <summary>
	/// The values of one record, by position in the record's schema; a position may hold several values.
	/// </summary>
	internal class JsonSerializer {
		internal readonly List<List<string>> Items = new List<List<string>>();

		internal List<string> At(int index) {
			return index < Items.Count ? Items[index] : null;
		}

		internal void Put(int index, List<string> values) {
			while (Items.Count <= index) {
				Items.Add(null);
			}
			Items[index] = values;
		}
	}

	/// <summary>
	/// A record of named attributes (names match in any case; an attribute may hold several values): the inputs of an
	/// operation, a request, and the rows operations push. The schema (name to position) may be shared by the rows of
	/// one response, so a name given to a position (a rename) holds for all of them.
	/// WJ/Get read the first value, vr/Set set one, Wt counts the values, vW reads one, WU lists the names (matching a
	/// pattern with "*"), WF removes the matching values (all for null).
	/// </summary>
	internal class DataRecord {
		private StringMap schema;
		private JsonSerializer values;

		public DataRecord() : this(new StringMap()) {
		}

		public DataRecord(StringMap schema) {
			this.schema = schema;
			values = new JsonSerializer();
		}

		public StringMap GetSchema() {
			return schema;
		}

		public void SetSchema(StringMap schema) {
			this.schema = schema;
		}

		public JsonSerializer GetValues() {
			return values;
		}

		public void SetValues(JsonSerializer values) {
			this.values = values;
		}

		public void ra(StringMap schema) {
			SetSchema(schema);
		}

		public void rg(JsonSerializer values) {
			SetValues(values);
		}

		private List<string> Values(string name) {
			object index = name == null ? null : schema.Get(name);
			return index == null ? null : values.At((int)index);
		}

		private int Position(string name) {
			object index = schema.Get(name);
			if (index != null) {
				return (int)index;
			}
			int next = 0;
			foreach (object position in schema.Values) {
				next = Math.Max(next, (int)position + 1);
			}
			schema.Put(name, next);
			return next;
		}

		public string WJ(string name) {
			List<string> list = Values(name);
			return list == null || list.Count == 0 ? null : list[0];
		}

		public string Get(string name) {
			return WJ(name);
		}

		public void vr(string name, string value) {
			values.Put(Position(name), new List<string> { value });
		}

		public void Set(string name, string value) {
			vr(name, value);
		}

		public void Add(string name, string value) {
			List<string> list = Values(name);
			if (list == null) {
				vr(name, value);
			} else {
				list.Add(value);
			}
		}

		public void SetAt(string name, string value, int index) {
			List<string> list = Values(name);
			if (list == null) {
				list = new List<string>();
				values.Put(Position(name), list);
			}
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		public int Wt(string name) {
			List<string> list = Values(name);
			return list == null ? 0 : list.Count;
		}

		public string vW(string name, int index) {
			List<string> list = Values(name);
			return list == null || index >= list.Count ? null : list[index];
		}

		public string[] WU() {
			return WU("*");
		}

		public string[] WU(string pattern) {
			Regex match = Pattern(pattern);
			List<KeyValuePair<string, int>> names = new List<KeyValuePair<string, int>>();
			foreach (KeyValuePair<string, object> entry in schema) {
				if (values.At((int)entry.Value) != null && match.IsMatch(entry.Key)) {
					names.Add(new KeyValuePair<string, int>(entry.Key, (int)entry.Value));
				}
			}
			names.Sort((left, right) => left.Value.CompareTo(right.Value));
			return names.ConvertAll(entry => entry.Key).ToArray();
		}

		public void WF(string pattern) {
			foreach (string name in WU(pattern ?? "*")) {
				values.Put((int)schema.Get(name), null);
			}
		}

		private static Regex Pattern(string pattern) {
			return new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
		}
	}

	/// <summary>
	/// What an operation runs with: its input record (Wv/GetValue, WC, CE, Wr() for the record itself), the objects of
	/// the request (Wr/GetObject: "connection", "statestore", "query", "pageprovider"), its output row (WO, CH, Wx
	/// pushes it), and the calls of other operations (Cs passes their rows on, CJ collects them, kv/Run hands each to a
	/// row handler, CU reads them one at a time).
	/// </summary>
	internal interface IRequestContext {
		string Wv(string name);
		string GetValue(string name);
		int WC(string name);
		int GetValueCount(string name);
		string CE(string name, int index);
		string GetValueAt(string name, int index);
		object Wr(string name);
		object GetObject(string name);
		DataRecord Wr();
		DataRecord WH();
		DataRecord WO();
		DataRecord GetOutputRow();
		void CH(string name, string value);
		void SetOutput(string name, string value);
		void Wx();
		void PushRow();
		void Cs(IActionHandler handler, DataRecord input);
		DataRecord[] CJ(IActionHandler handler, DataRecord input);
		void kv(IActionHandler handler, DataRecord input, IRowHandler rowHandler);
		void Run(IActionHandler handler, DataRecord input, IRowHandler rowHandler);
		RowIterator CU(IActionHandler handler, DataRecord input);
	}

	/// <summary>The output row a context and the contexts of the operations it calls share.</summary>
	internal sealed class OutputSlot {
		public DataRecord Row = new DataRecord();
	}

	internal class RequestContext : IRequestContext {
		/// <summary>
		/// The part's operations name their entry point (the obfuscated Qg) in several ways; the one that runs is the
		/// first of these names the operation has, taking the context.
		/// </summary>
		private static readonly string[] EntryPoints = { "Qg", "Execute", "ExecuteInsert", "ExecuteDelete", "ExecuteOperation", "ExecuteRequest", "ExecuteDeleteRequest" };

		private readonly DataRecord input;
		private readonly KeyValueMap<string, object> objects;
		private readonly OutputSlot slot;
		private readonly Action<DataRecord> push;

		public RequestContext(DataRecord input, KeyValueMap<string, object> objects, OutputSlot slot, Action<DataRecord> push) {
			this.input = input ?? new DataRecord();
			this.objects = objects;
			this.slot = slot ?? new OutputSlot();
			this.push = push;
		}

		/// <summary>Runs the operation with the context.</summary>
		public static void Invoke(IActionHandler handler, IRequestContext context) {
			foreach (string name in EntryPoints) {
				MethodInfo method = handler.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(IRequestContext) }, null);
				if (method != null) {
					try {
						method.Invoke(handler, new object[] { context });
					} catch (TargetInvocationException e) {
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return;
				}
			}
			throw new ApiException("500", "The operation " + handler.GetType().Name + " can not be run.");
		}

		public string Wv(string name) { return input.WJ(name); }
		public string GetValue(string name) { return Wv(name); }
		public int WC(string name) { return input.Wt(name); }
		public int GetValueCount(string name) { return WC(name); }
		public string CE(string name, int index) { return input.vW(name, index); }
		public string GetValueAt(string name, int index) { return CE(name, index); }
		public object Wr(string name) { return objects.Get(name); }
		public object GetObject(string name) { return Wr(name); }
		public DataRecord Wr() { return input; }
		public DataRecord WH() { return new DataRecord(); }
		public DataRecord WO() { return slot.Row; }
		public DataRecord GetOutputRow() { return WO(); }
		public void CH(string name, string value) { slot.Row.vr(name, value); }
		public void SetOutput(string name, string value) { CH(name, value); }

		/// <summary>Pushes the output row; the next row starts empty (unless a row handler pushed it on already).</summary>
		public void Wx() {
			DataRecord row = slot.Row;
			if (push != null) {
				push(row);
			}
			if (slot.Row == row) {
				slot.Row = new DataRecord();
			}
		}

		public void PushRow() { Wx(); }

		public void Cs(IActionHandler handler, DataRecord input) {
			Invoke(handler, new RequestContext(input, objects, slot, push));
		}

		public DataRecord[] CJ(IActionHandler handler, DataRecord input) {
			List<DataRecord> rows = new List<DataRecord>();
			Invoke(handler, new RequestContext(input, objects, null, rows.Add));
			return rows.ToArray();
		}

		public void kv(IActionHandler handler, DataRecord input, IRowHandler rowHandler) {
			Invoke(handler, new RequestContext(input, objects, slot, row => RowHandlers.Handle(rowHandler, row)));
		}

		public void Run(IActionHandler handler, DataRecord input, IRowHandler rowHandler) {
			kv(handler, input, rowHandler);
		}

		public RowIterator CU(IActionHandler handler, DataRecord input) {
			return new RowIterator(CJ(handler, input));
		}
	}

	/// <summary>The rows of an operation read one at a time: ra tells whether one is left, rQ pushes it to a context.</summary>
	internal class RowIterator {
		private readonly DataRecord[] rows;
		private int position;

		public RowIterator(DataRecord[] rows) {
			this.rows = rows;
		}

		public bool ra() {
			return position < rows.Length;
		}

		public void rQ(IRequestContext context) {
			DataRecord row = rows[position++];
			context.WO().SetSchema(row.GetSchema());
			context.WO().SetValues(row.GetValues());
			context.Wx();
		}

		/// <summary>The timeout of the reads (the rows are read already).</summary>
		public void rp(int timeout) {
		}

		/// <summary>How many rows are read ahead (all are).</summary>
		public void rC(int count) {
		}

		public void rv(int count) {
		}
	}

	/// <summary>The iterator of a bulk read kept between its pages.</summary>
	internal class IteratorState {
		public RowIterator J;
	}

	/// <summary>An operation the provider runs (its entry point: see RequestContext.Invoke).</summary>
	internal interface IActionHandler {
	}

	/// <summary>An operation that takes each row of the response it asked for (Complete) instead of the row being pushed.</summary>
	internal interface IOperation {
		void Complete(IRequestContext context);
		void OnError(ItemList<DataRecord> records);
	}

	/// <summary>Takes the rows of an operation run through IRequestContext.kv.</summary>
	internal interface IRowHandler {
	}

	/// <summary>
	/// The part's row handlers name their method (the obfuscated QE) in several ways; the one that runs is the first of
	/// these names the handler has, taking the row.
	/// </summary>
	internal static class RowHandlers {
		private static readonly string[] Names = { "QE", "ProcessRow", "PrepareRow", "HandleRow" };

		public static void Handle(IRowHandler handler, DataRecord row) {
			foreach (string name in Names) {
				MethodInfo method = handler.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(DataRecord) }, null);
				if (method != null) {
					try {
						method.Invoke(handler, new object[] { row });
					} catch (TargetInvocationException e) {
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return;
				}
			}
		}
	}

	/// <summary>A job MetafieldRequestRunner runs.</summary>
	internal abstract class so {
	}

	/// <summary>
	/// Runs a child request job (Ms) and waits for it (MD); L gives the throttle errors it met.
	/// </summary>
	internal class MetafieldRequestRunner {
		private readonly ChildRequestBatch batch;
		private readonly ItemList<ThrottleException> errors = new ItemList<ThrottleException>();

		public MetafieldRequestRunner(ConnectionInfo connection, ChildRequestBatch batch) {
			this.batch = batch;
		}

		public void Ms() {
			try {
				batch.Run();
			} catch (ThrottleException e) {
				errors.Add(e);
			}
		}

		public void MD() {
		}

		public ItemList<ThrottleException> L() {
			return errors;
		}
	}

	/// <summary>
	/// Where paging goes on: gx (AddPage) gives the next page of the query (a URL, a depth and token, or a marker);
	/// null or empty means there is none.
	/// </summary>
	internal class PageLog {
		private string next;

		public void gx(string page) {
			next = page;
		}

		public void AddPage(string page) {
			gx(page);
		}

		public string GetNextPage() {
			return next;
		}
	}

	internal class PageProvider : PageLog {
	}

	/// <summary>Values kept on the connection between requests (the call limit of the REST API).</summary>
	internal static class iZq {
		public static object P(IRequestContext context, string name) {
			ConnectionInfo connection = context.Wr("connection") as ConnectionInfo;
			return connection == null ? null : connection.State.Get(name);
		}

		public static void h(IRequestContext context, string name, object value) {
			ConnectionInfo connection = context.Wr("connection") as ConnectionInfo;
			if (connection != null) {
				connection.State.Put(name, value);
			}
		}
	}

	/// <summary>A context of its own (A), for reading text into records outside a request.</summary>
	internal class ServiceFactory {
		public IRequestContext A() {
			return new RequestContext(null, new KeyValueMap<string, object>(), null, null);
		}
	}

	/// <summary>The empty record of pagination objects.</summary>
	internal static class PathInfoFactory {
		public static DataRecord w() {
			return new DataRecord();
		}
	}

	/// <summary>Reports rows a statement changed: e the count, o the rows.</summary>
	internal static class xKm {
		public static void e(IRequestContext context, int count) {
			context.CH("@affectedrows", count.ToString());
			context.Wx();
		}

		public static void o(IRequestContext context, ItemList<DataRecord> rows) {
			foreach (DataRecord row in rows) {
				context.WO().SetSchema(row.GetSchema());
				context.WO().SetValues(row.GetValues());
				context.Wx();
			}
		}
	}
}
