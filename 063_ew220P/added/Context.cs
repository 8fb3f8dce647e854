using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ew220P
{
	/// <summary>An operation the command map names (ProviderSetup.Q), or a request handler: FB runs it on a context.</summary>
	internal interface IOperation
	{
		void FB(OperationContext context);

		string Fj();
	}

	/// <summary>Takes the rows a request hands back, one at a time.</summary>
	internal interface IRowHandler
	{
		void FK(NamedValues row);
	}

	/// <summary>
	/// The context an operation runs in: its input (the connection's settings and the operation's own values, Ry/RT),
	/// the named objects (RL: "connection", "query", "StateStore"), the row being written (RL(), hK, RW) and the
	/// requests it runs through a handler (xp, hW, hn, hj, Bj).
	/// </summary>
	internal class OperationContext
	{
		private readonly ProviderDataConnection connection;
		private readonly SqlParser query;
		private readonly NamedValues input;
		private readonly PageState state;
		private readonly List<NamedValues> output = new List<NamedValues>();
		private NamedValues current = new NamedValues();
		private IRowHandler sink;
		internal int RowsAffected = -1;

		public OperationContext(ProviderDataConnection connection, SqlParser query, NamedValues input, PageState state) {
			this.connection = connection;
			this.query = query;
			this.input = input;
			this.state = state ?? new PageState();
		}

		/// <summary>The rows the operation wrote.</summary>
		public List<NamedValues> Output {
			get { return output; }
		}

		public NamedValues RA() {
			return new NamedValues();
		}

		public NamedValues Ry() {
			return input;
		}

		public string RT(string name) {
			return input.Rj(name);
		}

		public object RL(string name) {
			if (vm.RP(name, "connection")) {
				return connection;
			}
			if (vm.RP(name, "query")) {
				return query;
			}
			if (vm.RP(name, "StateStore")) {
				return state;
			}
			return null;
		}

		/// <summary>The row being written.</summary>
		public NamedValues RL() {
			return current;
		}

		public void hK(string name, string value) {
			current.pR(name, value);
		}

		/// <summary>Writes the current row out and starts a new one.</summary>
		public void RW() {
			output.Add(current);
			current = new NamedValues();
		}

		/// <summary>Writes a row that a reader read.</summary>
		internal void Write(NamedValues row) {
			current = row;
			RW();
		}

		/// <summary>Hands a row that a request read to the taker of the running request (or writes it out).</summary>
		internal void Deliver(NamedValues row) {
			current = row;
			if (sink == null) {
				RW();
			} else {
				sink.FK(row);
			}
		}

		/// <summary>Runs a request with the settings; rows go to rows.</summary>
		public void xp(IOperation handler, NamedValues settings, IRowHandler rows) {
			Run(handler, settings, rows);
		}

		/// <summary>Runs a request with the settings and an extra input row; rows go to rows.</summary>
		public void Bj(IOperation handler, NamedValues settings, IRowHandler rows, NamedValues extra) {
			if (extra != null) {
				vm.MH(extra, settings, false);
			}
			Run(handler, settings, rows);
		}

		/// <summary>Runs a request with the settings; its rows are written out.</summary>
		public void hW(IOperation handler, NamedValues settings) {
			Run(handler, settings, null);
		}

		/// <summary>Runs a request with the settings and gives its rows back.</summary>
		public NamedValues[] hn(IOperation handler, NamedValues settings) {
			Collector rows = new Collector();
			Run(handler, settings, rows);
			return rows.Rows.ToArray();
		}

		/// <summary>Sends the request and gives the reader of its rows, to be read page by page.</summary>
		public ResponseReader hj(IOperation handler, NamedValues settings) {
			return ((RequestBuilderBase)handler).Open(this, settings);
		}

		private void Run(IOperation handler, NamedValues settings, IRowHandler rows) {
			RequestBuilderBase request = handler as RequestBuilderBase;
			if (request != null) {
				request.N = settings;
			}
			IRowHandler previous = sink;
			sink = rows;
			try {
				handler.FB(this);
			} finally {
				sink = previous;
				current = new NamedValues();
			}
		}

		private sealed class Collector : IRowHandler
		{
			internal readonly List<NamedValues> Rows = new List<NamedValues>();

			public void FK(NamedValues row) {
				Rows.Add(row);
			}
		}
	}

	/// <summary>Counts the rows an operation changed.</summary>
	internal static class RowsAffectedCounter
	{
		public static void d(OperationContext context, int count) {
			context.RowsAffected = Math.Max(context.RowsAffected, 0) + count;
		}
	}

	/// <summary>The state kept between the pages of one query (the page iterator): uA reads, xo keeps, uW drops.</summary>
	internal sealed class PageState
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object uA(string name) {
			object value;
			return values.TryGetValue(name, out value) ? value : null;
		}

		public void xo(string name, object value) {
			values[name] = value;
		}

		public void uW(string name) {
			values.Remove(name);
		}
	}

	/// <summary>The reader of a query read page by page (all documents of a database).</summary>
	internal sealed class PagedQueryReader
	{
		public ResponseReader D;
	}
}
