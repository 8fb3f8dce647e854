using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.Caching
{
	/// <summary>
	/// The base of the part's request executor: h(context) takes the connection (s), the parsed statement (l), the
	/// runner that calls handlers and collects output rows (K), and builds the request message (M) from the view's
	/// properties with the Action the statement asks for.
	/// </summary>
	internal abstract class RequestBase
	{
		/// <summary>The Xero services a view can belong to.</summary>
		internal enum Oy
		{
			Accounting,
			Payroll,
			Files,
			Assets,
			Projects
		}

		protected internal IRequestMessage M;
		protected internal Oy S;
		protected internal SqlParser l;
		protected internal XeroConnection s;
		protected internal FilterBuilder n;
		protected internal RequestRunner K;

		/// <summary>The timeout, in seconds, of the queries the executor runs back through the connection (0: none).</summary>
		protected internal int cqt;

		protected void h(IRequestContext context)
		{
			s = (XeroConnection) context.BQ("connection");
			l = (SqlParser) context.BQ("query");
			K = (RequestRunner) context.BQ("runner");
			XeroView view = s.GetView(l.GetStatement().GetTable().GetName());
			S = view.Service;
			K.Service = S;
			M = K.BW();
			foreach (KeyValuePair<string, string> property in view.Properties)
			{
				M.QB(property.Key, property.Value);
			}
			M.QB("Action", ActionOf(l.GetStatementType()));
			if (!StringHelper.yu(K.Next))
			{
				M.QB("rows@next", K.Next);
			}
			n = new FilterBuilder();
			cqt = s.Timeout;
		}

		private static string ActionOf(StatementType type)
		{
			switch (type)
			{
				case StatementType.SELECT: return "Get";
				case StatementType.INSERT: return "Post";
				case StatementType.UPDATE: return "Merge";
				case StatementType.DELETE: return "Delete";
				default: return type.ToString();
			}
		}
	}

	/// <summary>
	/// Calls request handlers and collects the output rows: Bk() is the row being filled, dW sets one of its values
	/// and BC() puts a copy of it out.
	/// </summary>
	internal class RequestRunner
	{
		private readonly XeroConnection connection;
		private readonly SqlParser query;
		private readonly ResponseBuilder row = new ResponseBuilder();

		internal readonly List<IRequestMessage> Rows = new List<IRequestMessage>();
		internal RequestBase.Oy Service;

		/// <summary>The most seconds a service call may take (0: no limit).</summary>
		internal int Timeout;

		/// <summary>The token of the service's page to read next ("queriesDone|nextValue"; null: the first).</summary>
		internal string Next;

		public RequestRunner(XeroConnection connection, SqlParser query)
		{
			this.connection = connection;
			this.query = query;
		}

		/// <summary>Runs handler on request; each row it reads goes to writer.</summary>
		public void PQ(IRequestHandler handler, IRequestMessage request, IResultWriter writer)
		{
			handler.ExecuteRequest(new RequestContext(connection, query, this, request, writer));
		}

		/// <summary>Runs a write handler on request and gives back the service's answers.</summary>
		public IRequestMessage[] dX(IRequestHandler handler, IRequestMessage request)
		{
			RequestContext context = new RequestContext(connection, query, this, request, null);
			handler.ExecuteRequest(context);
			return new IRequestMessage[] { (IRequestMessage) context.BQ("response") };
		}

		/// <summary>A new, empty message.</summary>
		public IRequestMessage BW()
		{
			return new RequestMessage();
		}

		public ResponseBuilder Bk()
		{
			return row;
		}

		public void dW(string name, string value)
		{
			row.QB(name, value);
		}

		public void BC()
		{
			RequestMessage copy = new RequestMessage();
			StringHelper.KZ(row, copy, true);
			Rows.Add(copy);
			row.BX(true);
		}
	}
}
