/*
 * Sends one prepared request and turns its reply into a single result row. ta configures a reader
 * that maps response paths under /json to element names taken from the request's paired
 * elementname and elementpath entries, and registers this object as the listener whose mk keeps
 * the first row. It then signs the request, sends it through RequestBuilder.V and catches any Nc.
 * The row receives the error, RequestCharge and ExecutedTimestamp, and is passed to output.
 */
using EvdeFen.Sql;

namespace ehp220I
{
	internal class StatementTask : IStatementTask, IRowListener
	{
		private int index;

		private OperationContext context;

		private NamedValues request;

		private NamedValues result;

		private readonly yRe<ColumnInfo> columns;

		private ResponseErrorCollector errorCollector;

		private StatementType statementType;

		private AQc keys;

		private string verb;

		private string resourceId;

		private ProviderDataConnection connection;

		private bool continueOnError;

		public StatementTask(int index, OperationContext context, NamedValues request, StatementType statementType, string resourceId, AQc keys, string verb, bool continueOnError)
		{
			this.context = context;
			this.index = index;
			this.request = request;
			this.statementType = statementType;
			this.keys = keys;
			this.verb = verb;
			this.resourceId = resourceId;
			this.continueOnError = continueOnError;
			connection = (ProviderDataConnection)context.wp("connection");
			columns = connection.kl().R();
		}

		public void ta(StatementTaskResult output)
		{
			RowForwardingReaderHolder reader = new RowForwardingReaderHolder(context);
			reader.R.b("/json");
			reader.R.i(false);
			AQc elements = new AQc();
			int num = 0;
			while (num < request.wX("elementname"))
			{
				string elementName = request.Ug("elementname", num);
				elements.N(request.Ug("elementpath", num), elementName);
				num++;
			}
			reader.R.nn(elements);
			reader.ly(this);
			errorCollector = new ResponseErrorCollector(request);
			reader.R.z(errorCollector);
			// A current timestamp is used when FS.iS holds for HTTPTestFile, otherwise a fixed
			// epoch timestamp. The same string both signs the token and fills x-ms-date.
			string date = FS.iS(connection.GetConnectionProperty("HTTPTestFile")) ? NS.o().A() : NS.e("1970-01-01T00:00:00", "yyyy-MM-dd'T'HH:mm:ss", true).A();
			request.Uw("token", OperationBase.W(request, verb, resourceId, "docs", date));
			request.Uw("x-ms-date", date);
			long timestamp = NS.L().gA();
			RequestBuilder client = new RequestBuilder(context, reader);
			Nc error = null;
			try
			{
				client.V(request);
			}
			catch (Nc ex)
			{
				error = ex;
			}
			// For DELETE, the result is rebuilt from keys through CatalogLookups, replacing any
			// row mk kept from the response.
			if (statementType == StatementType.DELETE)
			{
				BuildDeleteResult();
			}
			if (result == null)
			{
				result = context.wm();
				result.wZ(true);
			}
			// An error recorded by errorCollector takes precedence over the caught exception.
			OperationBase.M(result, (errorCollector.V() == null) ? error : errorCollector.V(), columns);
			result.Uw("RequestCharge", client.f());
			result.Uw("ExecutedTimestamp", string.Empty + timestamp);
			output.tC(result);
			// The result reaches output before the error is rethrown, so a failed statement still
			// reports its row.
			if (error != null && !continueOnError)
			{
				throw error;
			}
		}

		private void BuildDeleteResult()
		{
			result = context.wm();
			result.wZ(true);
			AQc values = (AQc)result.wv();
			CatalogLookups.Qp(values, keys);
			CatalogLookups.P(values, (AQD)result.wj(), keys);
		}

		public void mk(NamedValues row)
		{
			// Only the first forwarded row is kept.
			if (result == null)
			{
				result = row;
			}
		}

		public string tD()
		{
			string text = string.Empty + index;
			return text;
		}
	}
}
