using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>An operation the provider runs (its command map, ProviderSetup.h), or a request handler: kZ runs it on a context.</summary>
	internal interface IOperation
	{
		void kZ(OperationContext context);

		string rX();
	}

	/// <summary>Takes the rows a request hands back, one at a time (the context's row being written is the row).</summary>
	internal interface IRowHandler
	{
		void rp(NamedValues row);
	}

	/// <summary>
	/// A row of named values, also used for an operation's settings: its header (wv, name to index, without regard to
	/// case) and values (wj). Uw sets a value (a name ending in # adds one more to the list of that name, read by wX and
	/// Ug, set by kw), wD reads one, wO lists the names that match a pattern ("rsdattr:*"), wZ empties the row. Rows a
	/// reader reads share its header (ph) and each have their values (pn).
	/// </summary>
	internal class NamedValues
	{
		private AQc header = new AQc();
		private AQD values = new AQD();
		private readonly Dictionary<string, List<string>> lists = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public void Uw(string name, string value) {
			if (name.EndsWith("#")) {
				string list = name.Substring(0, name.Length - 1);
				kw(list, value, wX(list));
			} else {
				Set(name, value);
			}
		}

		internal void Set(string name, object value) {
			object index = header.N(name);
			if (index == null) {
				header.N(name, header.G());
				index = header.G() - 1;
			}
			while (values.A() <= (int)index) {
				values.Add(null);
			}
			values.Set((int)index, value);
		}

		internal object Value(string name) {
			object index = header.N(name);
			return index == null ? null : values.d((int)index);
		}

		public string wD(string name) {
			object value = Value(name);
			return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>How many values the list of that name holds.</summary>
		public int wX(string name) {
			List<string> list;
			return lists.TryGetValue(name, out list) ? list.Count : 0;
		}

		public string Ug(string name, int index) {
			List<string> list;
			return lists.TryGetValue(name, out list) && index < list.Count ? list[index] : null;
		}

		public void kw(string name, string value, int index) {
			List<string> list;
			if (!lists.TryGetValue(name, out list)) {
				lists[name] = list = new List<string>();
			}
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		/// <summary>The names that match pattern, where a trailing * stands for any rest.</summary>
		public string[] wO(string pattern) {
			bool prefix = pattern.EndsWith("*");
			string stem = prefix ? pattern.Substring(0, pattern.Length - 1) : pattern;
			return Names().FindAll(n => prefix ? n.StartsWith(stem, StringComparison.OrdinalIgnoreCase) : FS.SG(n, stem)).ToArray();
		}

		/// <summary>Empties the row (when clear is set).</summary>
		public void wZ(bool clear) {
			if (clear) {
				header = new AQc();
				values = new AQD();
				lists.Clear();
			}
		}

		public object wv() {
			return header;
		}

		/// <summary>Removes the values whose names match pattern ("*": all).</summary>
		public void wv(string pattern) {
			List<string> kept = Names();
			kept.RemoveAll(n => Array.IndexOf(wO(pattern), n) >= 0);
			NamedValues rest = new NamedValues();
			foreach (string name in kept) {
				rest.Set(name, Value(name));
			}
			header = rest.header;
			values = rest.values;
		}

		public object wj() {
			return values;
		}

		/// <summary>Takes every value (and list) of source.</summary>
		public void wj(NamedValues source) {
			source.CopyTo(this, true);
		}

		public void ph(object columnMap) {
			header = (AQc)columnMap;
		}

		public void pn(object rowValues) {
			values = (AQD)rowValues;
		}

		/// <summary>The names of the values, in column order.</summary>
		internal List<string> Names() {
			List<string> names = new List<string>();
			AQh keys = AFB.cx(header);
			while (keys.pQ()) {
				names.Add(Convert.ToString(keys.pI()));
			}
			return names;
		}

		internal void CopyTo(NamedValues target, bool overwrite) {
			foreach (string name in Names()) {
				if (overwrite || target.header.N(name) == null) {
					target.Set(name, Value(name));
				}
			}
			foreach (KeyValuePair<string, List<string>> list in lists) {
				if (overwrite || target.wX(list.Key) == 0) {
					target.lists[list.Key] = new List<string>(list.Value);
				}
			}
		}
	}

	/// <summary>
	/// The context an operation runs in: its input (ww, wU: the connection's settings and the operation's own values),
	/// the named objects (wp(name): "connection", "query", "statestore", and those set by aD), the row being written
	/// (wp(), am, wy) and the operations and requests it runs with other settings (aC writes their rows, aF gives them
	/// back, kU hands them to a taker).
	/// </summary>
	internal class OperationContext
	{
		private readonly ProviderDataConnection connection;
		private readonly SqlParser query;
		private readonly yRm state;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private NamedValues input;
		private List<NamedValues> output = new List<NamedValues>();
		private NamedValues current = new NamedValues();
		private IRowHandler taker;
		internal int RowsAffected = -1;

		public OperationContext(ProviderDataConnection connection, SqlParser query, NamedValues input, yRm state) {
			this.connection = connection;
			this.query = query;
			this.input = input;
			this.state = state;
		}

		/// <summary>The rows the operation wrote.</summary>
		internal List<NamedValues> Output {
			get { return output; }
		}

		public object wp(string name) {
			if (FS.SG(name, "connection")) {
				return connection;
			}
			if (FS.SG(name, "query")) {
				return query;
			}
			if (FS.SG(name, "statestore")) {
				return state;
			}
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public void aD(string name, object value) {
			objects[name] = value;
		}

		/// <summary>The row being written.</summary>
		public NamedValues wp() {
			return current;
		}

		public NamedValues wm() {
			return new NamedValues();
		}

		public NamedValues ww() {
			return input;
		}

		public string wU(string name) {
			return input.wD(name);
		}

		public void am(string name, string value) {
			current.Uw(name, value);
		}

		/// <summary>Writes the current row out and starts a new one.</summary>
		public void wy() {
			output.Add(current);
			current = new NamedValues();
		}

		/// <summary>Hands a row a request read to the taker of the running request (or writes it out).</summary>
		internal void Deliver(NamedValues row) {
			current = row;
			if (taker == null) {
				wy();
				return;
			}
			taker.rp(row);
			if (current == row) {
				current = new NamedValues();
			}
		}

		/// <summary>Runs the operation with the settings as its input; the rows it writes are written out.</summary>
		public void aC(IOperation operation, NamedValues settings) {
			Run(operation, settings, null, output);
		}

		/// <summary>Runs the operation with the settings as its input and gives back the rows it writes.</summary>
		public NamedValues[] aF(IOperation operation, NamedValues settings) {
			List<NamedValues> rows = new List<NamedValues>();
			Run(operation, settings, null, rows);
			return rows.ToArray();
		}

		/// <summary>Runs the request with the settings as its input; its rows go to rows (IRowHandler.rp).</summary>
		public void kU(IOperation operation, NamedValues settings, IRowHandler rows) {
			Run(operation, settings, rows, output);
		}

		private void Run(IOperation operation, NamedValues settings, IRowHandler rows, List<NamedValues> target) {
			NamedValues previousInput = input;
			IRowHandler previousTaker = taker;
			List<NamedValues> previousOutput = output;
			input = settings;
			taker = rows;
			output = target;
			try {
				operation.kZ(this);
			} finally {
				input = previousInput;
				taker = previousTaker;
				output = previousOutput;
				current = new NamedValues();
			}
		}
	}

	/// <summary>Counts the rows an operation changed.</summary>
	internal static class Azz
	{
		public static void u(OperationContext context, int count) {
			context.RowsAffected = Math.Max(context.RowsAffected, 0) + count;
		}
	}

	/// <summary>A value kept in the state store between the pages of a query; rr clears it.</summary>
	internal interface Ph
	{
		void rr();
	}

	/// <summary>The state kept between the pages of one query: tm reads, kQ keeps.</summary>
	internal sealed class yRm
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object tm(string name) {
			lock (values) {
				object value;
				return values.TryGetValue(name, out value) ? value : null;
			}
		}

		public void kQ(string name, object value) {
			lock (values) {
				values[name] = value;
			}
		}
	}

	/// <summary>The key of the running thread, under which a query keeps its partition ranges.</summary>
	internal static class yRi
	{
		public static string L() {
			return System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The name of the column that holds each record's JSON text when a reader reads named elements.</summary>
	internal static class AzO
	{
		public static string f = "result";
	}

	/// <summary>How the request builder (RequestBuilder) treats a request and its response.</summary>
	internal enum RequestFlags
	{
		/// <summary>Rows at the repeat path, a failed request an error.</summary>
		standard = 0,
		/// <summary>A stored procedure's call: the response is its return value.</summary>
		I = 1,
		/// <summary>Each record's JSON text also goes into the columns that x names.</summary>
		RawJson = 2,
		/// <summary>Documents read page by page (the response's continuation is kept).</summary>
		Documents = 3,
		/// <summary>A failed request is an error whose message the response gives.</summary>
		errorHandling = 4,
		/// <summary>A failed request gives no rows and no error (RequestBuilder.G tells).</summary>
		ignoreErrors = 5,
		/// <summary>The request keeps the connection's Timeout.</summary>
		timeout = 6
	}

	/// <summary>The settings of the requests an operation sends (the context's "opSettings"): its RequestFlags flags, raw JSON columns (x) and content type (Hb).</summary>
	internal sealed class RequestSettings
	{
		private readonly List<RequestFlags> flags = new List<RequestFlags>();
		internal readonly Dictionary<string, string> RawColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal string ContentType;

		public RequestSettings(OperationContext context) {
		}

		public void f(RequestFlags flag) {
			if (!flags.Contains(flag)) {
				flags.Add(flag);
			}
		}

		internal bool Has(RequestFlags flag) {
			return flags.Contains(flag);
		}

		/// <summary>Names a column that holds the JSON text of each record at path.</summary>
		public void x(string column, string path) {
			RawColumns[column] = path;
		}

		public void Hb(string contentType) {
			ContentType = contentType;
		}
	}

	/// <summary>
	/// An operation that reads by partition range, one range after another (RangeReadRunner): mU is the operation that reads one
	/// range, mQ whether it reads by range at all, kX sets the next range (or continuation) on the request, mt takes a
	/// row read (true: stop).
	/// </summary>
	internal interface IRangeReadingOperation
	{
		IOperation mU();

		bool mQ();

		void kX(NamedValues request, NamedValues previousResult, int page);

		bool mt(NamedValues row);
	}

	/// <summary>
	/// Runs a range-reading operation: without ranges its operation runs once on the context (writing its rows); with
	/// ranges, the operation runs once per range the next request names (kX), and each row goes to mt.
	/// </summary>
	internal sealed class RangeReadRunner
	{
		public void H(OperationContext context, IRangeReadingOperation operation) {
			if (!operation.mQ()) {
				operation.mU().kZ(context);
				return;
			}
			NamedValues previous = null;
			int page = 0;
			while (true) {
				NamedValues request = context.wm();
				FS.yt(context.ww(), request, true);
				operation.kX(request, previous, page++);
				if (FS.iS(request.wD("rows@next"))) {
					return;
				}
				previous = null;
				foreach (NamedValues row in context.aF(operation.mU(), request)) {
					previous = row;
					if (operation.mt(row)) {
						return;
					}
				}
			}
		}
	}

	/// <summary>Runs requests and keeps the rows they give: tB runs, tF gives the rows.</summary>
	internal abstract class RequestRunner
	{
		public abstract void tB();

		public abstract yRe<NamedValues> tF();
	}

	/// <summary>Runs a request runner (RequestRunner) on a connection, keeping the errors it raises (Y) beside its rows (tF).</summary>
	internal sealed class ConnectionRequestRunner
	{
		private readonly RequestRunner runner;
		private readonly yRe<FN> errors = new yRe<FN>();

		public ConnectionRequestRunner(ProviderDataConnection connection, RequestRunner runner) {
			this.runner = runner;
		}

		public void tB() {
			try {
				runner.tB();
			} catch (Exception ex) {
				errors.Add(new FN(ex));
			}
		}

		public yRe<FN> Y() {
			return errors;
		}

		public yRe<NamedValues> tF() {
			return runner.tF();
		}
	}
}
