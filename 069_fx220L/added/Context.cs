using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace fx220L
{
	/// <summary>An operation, or a request handler: aI runs it on a context.</summary>
	internal interface IOperation
	{
		void aI(OperationContext context);

		string au();
	}

	/// <summary>Takes the rows a request hands back, one at a time.</summary>
	internal interface IRowTaker
	{
		void aj(ValueRow row);
	}

	/// <summary>Runs a request whose rows go to a taker.</summary>
	internal interface IRequestRunner
	{
		void mT(IOperation handler, ValueRow settings, IRowTaker rows);
	}

	/// <summary>
	/// A row, or an operation's settings: named values (names ignore case), each name holding one value or a list of
	/// them. GV reads the first, TG sets one (a name ending in '#' adds one more under the name without it), mG sets
	/// the one at an index, Tc adds one; Gu counts a name's values and TS reads one; GP lists the names that match
	/// "prefix*"; Gk maps the names to their positions and Gz gives the first values, in the order the names came.
	/// </summary>
	internal sealed class ValueRow
	{
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		internal IEnumerable<string> Names() {
			return names.ToArray();
		}

		private List<string> Values(string name) {
			List<string> list;
			if (!values.TryGetValue(name, out list)) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			return list;
		}

		internal void Copy(ValueRow from, string name) {
			List<string> list = Values(name);
			list.Clear();
			list.AddRange(from.values[name]);
		}

		public string GV(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
		}

		public void TG(string name, string value) {
			if (name.EndsWith("#")) {
				Tc(name.Substring(0, name.Length - 1), value);
				return;
			}
			List<string> list = Values(name);
			list.Clear();
			list.Add(value);
		}

		public void mG(string name, string value, int index) {
			List<string> list = Values(name);
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		public void Tc(string name, string value) {
			Values(name).Add(value);
		}

		public int Gu(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		public string TS(string name, int index) {
			List<string> list;
			return values.TryGetValue(name, out list) && index >= 0 && index < list.Count ? list[index] : null;
		}

		internal List<string> All(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list : new List<string>();
		}

		public string[] GP(string pattern) {
			string prefix = pattern.TrimEnd('*');
			return names.FindAll(n => n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToArray();
		}

		public pEs Gk() {
			pEs columns = new pEs();
			for (int i = 0; i < names.Count; i++) {
				columns.y(names[i], i);
			}
			return columns;
		}

		public pEm Gz() {
			pEm row = new pEm();
			foreach (string name in names) {
				row.Add(GV(name));
			}
			return row;
		}

		/// <summary>The first values, as Gz() (the flag asks for them as a copy, which Gz() always gives).</summary>
		public pEm Gz(bool copy) {
			return Gz();
		}

	}

	/// <summary>
	/// The context an operation runs in: its input (Gc(), GT), the named objects (Gc: "connection", "query",
	/// "PageProvider", "StateStore" and those BV sets), the row being written (Gh, Bj, Ge) and the requests and
	/// operations it runs (Be writes their rows out, BD gives them back, mT hands them to a taker).
	/// </summary>
	internal sealed class OperationContext : IRequestRunner
	{
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly List<ValueRow> output = new List<ValueRow>();
		private ValueRow input;
		private ValueRow current = new ValueRow();
		private IRowTaker taker;
		internal pZi Batch;
		internal int RowsAffected = -1;

		public OperationContext(DataConnectionBase connection, SqlParser query, ValueRow input, QueryPageProvider pages) {
			this.input = input;
			objects["connection"] = connection;
			objects["query"] = query;
			objects["PageProvider"] = pages;
			objects["StateStore"] = connection.State;
		}

		/// <summary>The rows written out.</summary>
		internal List<ValueRow> Output {
			get { return output; }
		}

		public ValueRow GR() {
			return new ValueRow();
		}

		public ValueRow Gc() {
			return input;
		}

		public object Gc(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public string GT(string name) {
			return input.GV(name);
		}

		public void BV(string name, object value) {
			objects[name] = value;
		}

		public void Gf(pZi batch) {
			Batch = batch;
		}

		public ValueRow Gh() {
			return current;
		}

		public void Bj(string name, string value) {
			current.TG(name, value);
		}

		/// <summary>Writes the current row out and starts a new one.</summary>
		public void Ge() {
			output.Add(current);
			current = new ValueRow();
		}

		/// <summary>Hands a row a request read to the taker of the running request (or writes it out).</summary>
		internal void Deliver(ValueRow row) {
			current = row;
			if (taker == null) {
				Ge();
			} else {
				taker.aj(row);
			}
		}

		public void Be(IOperation handler, ValueRow settings) {
			Run(handler, settings, null);
		}

		public void mT(IOperation handler, ValueRow settings, IRowTaker rows) {
			Run(handler, settings, rows);
		}

		public ValueRow[] BD(IOperation handler, ValueRow settings) {
			Collector rows = new Collector();
			Run(handler, settings, rows);
			return rows.Rows.ToArray();
		}

		private void Run(IOperation handler, ValueRow settings, IRowTaker rows) {
			ValueRow previousInput = input;
			IRowTaker previousTaker = taker;
			input = settings;
			taker = rows;
			try {
				handler.aI(this);
			} finally {
				input = previousInput;
				taker = previousTaker;
				current = new ValueRow();
			}
		}

		private sealed class Collector : IRowTaker
		{
			internal readonly List<ValueRow> Rows = new List<ValueRow>();

			public void aj(ValueRow row) {
				Rows.Add(row);
			}
		}
	}

	/// <summary>Takes the next page's token of a query (Ie).</summary>
	internal interface IPageTokenSink
	{
		void Ie(string token);
	}

	/// <summary>
	/// The page provider of a query: W sets the page size and l the first row; Ie queues the next page, as
	/// "row:size" (a token that is no number stands for the first row) or as it is given (r(true): a service's links).
	/// x reads the first row and the page size back from such a token.
	/// </summary>
	internal sealed class QueryPageProvider : IPageTokenSink
	{
		private int size;
		private int offset;
		private bool raw;
		internal string Next;

		public void W(int pageSize) {
			size = pageSize;
		}

		public void l(int firstRow) {
			offset = firstRow;
		}

		public void r(bool asGiven) {
			raw = asGiven;
		}

		public void Ie(string token) {
			if (raw) {
				Next = token;
				return;
			}
			int row;
			if (!int.TryParse(token, out row)) {
				row = offset;
			}
			Next = row + ":" + size;
		}

		public static int x(string token, int[] pageSize) {
			string[] parts = token.Split(':');
			if (parts.Length > 1) {
				pageSize[0] = bh.H(parts[1], 0);
			}
			return bh.H(parts[0], 0);
		}
	}

	/// <summary>The values a connection keeps between queries (tokens, tenant ids).</summary>
	internal sealed class ConnectionValues
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
	}

	/// <summary>
	/// A batch of statements run as one: F tells whether the statement runs now (no batch is being collected), o
	/// counts the rows a statement changed.
	/// </summary>
	internal sealed class pZi
	{
		internal readonly IOperation Operation;

		public pZi(IOperation operation) {
			Operation = operation;
		}

		public static bool F(ValueRow input) {
			return !bh.GU(input.GV("batchmode"), false);
		}

		public static void o(OperationContext context, int count) {
			context.RowsAffected = Math.Max(context.RowsAffected, 0) + count;
		}
	}
}
