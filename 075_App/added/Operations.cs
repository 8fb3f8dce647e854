namespace App.Sorting {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Text;

	using EvdeFen.Sql;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// An item the operations read and write: attributes by name (case-insensitive), each with one or more values.
	/// </summary>
	internal class FeedEntry {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The attribute's (first) value; null when it is not set.</summary>
		public string EG(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
		}

		/// <summary>Sets the attribute to the one value.</summary>
		public void vJ(string name, string value) {
			EH(name);
			vR(name, value);
		}

		/// <summary>Adds a value to the attribute.</summary>
		public void vR(string name, string value) {
			List<string> list;
			if (!values.TryGetValue(name, out list)) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			list.Add(value);
		}

		/// <summary>How many values the attribute has.</summary>
		public int Ea(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		/// <summary>The attribute's value at index.</summary>
		public string vo(string name, int index) {
			return values[name][index];
		}

		/// <summary>Removes the attribute.</summary>
		public void EH(string name) {
			if (values.Remove(name)) {
				names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>The attribute names, in the order they were set.</summary>
		public string[] EZ() {
			return names.ToArray();
		}
	}

	/// <summary>
	/// An operation the provider runs on a request context (its input item, its output rows). The search and
	/// document operations name their run Execute, the sheet operations Process; each base class gives the other
	/// name to the same run.
	/// </summary>
	internal interface IRequestHandler {
		void Execute(RequestContext context);

		void Process(RequestContext context);
	}

	/// <summary>
	/// Receives the items an operation run through RequestContext.fd gives, one at a time.
	/// </summary>
	internal interface IEntryReceiver {
		void ProcessResponse(FeedEntry previousResults);
	}

	/// <summary>
	/// The context an operation runs in: its input item, the statement and table it runs for, the data connection,
	/// and the rows it writes (uG sets a field of the current row, ua/Ei close the row).
	/// </summary>
	internal class RequestContext {
		private readonly FeedEntry input;
		private FeedEntry current = new FeedEntry();
		private IEntryReceiver receiver;
		internal readonly List<FeedEntry> Rows = new List<FeedEntry>();
		internal readonly IDataConnection Connection;
		internal readonly SqlParser Statement;
		internal readonly SearchTable Table;

		/// <summary>The fields (name, value) of the last item an operation run through fd gave.</summary>
		internal readonly ItemList<string[]> LastFields = new ItemList<string[]>();

		public RequestContext(IDataConnection connection, SqlParser statement, SearchTable table, FeedEntry input) {
			Connection = connection;
			Statement = statement;
			Table = table;
			this.input = input ?? new FeedEntry();
		}

		/// <summary>An input value ("" when it is not set).</summary>
		public string ES(string name) {
			return input.EG(name) ?? "";
		}

		/// <summary>The input item.</summary>
		public FeedEntry EW() {
			return input;
		}

		/// <summary>A new, empty item (for the input of an inner operation).</summary>
		public FeedEntry ER() {
			return new FeedEntry();
		}

		/// <summary>How many values the input attribute has.</summary>
		public int Ev(string name) {
			return input.Ea(name);
		}

		/// <summary>The input attribute's value at index.</summary>
		public string ui(string name, int index) {
			return input.vo(name, index);
		}

		/// <summary>The row being written.</summary>
		public FeedEntry Eo() {
			return current;
		}

		/// <summary>Sets a field of the row being written.</summary>
		public void uG(string name, string value) {
			current.vJ(name, value);
		}

		/// <summary>Closes the row being written, with its title (the "title" field when none is set).</summary>
		public void ua(string title, string description) {
			if (current.EG("title") == null && title != null) {
				current.vJ("title", title);
			}
			Ei();
		}

		/// <summary>Closes the row being written: it goes to the receiver of fd, or to Rows.</summary>
		public void Ei() {
			FeedEntry row = current;
			current = new FeedEntry();
			if (receiver != null) {
				receiver.ProcessResponse(row);
			} else {
				Rows.Add(row);
			}
		}

		/// <summary>Runs an operation on input and gives the rows it wrote.</summary>
		public virtual FeedEntry[] uZ(IRequestHandler handler, FeedEntry input) {
			RequestContext inner = new RequestContext(Connection, Statement, Table, input);
			handler.Execute(inner);
			return inner.Rows.ToArray();
		}

		/// <summary>Runs an operation on input; each row it writes goes to receiver (its fields in LastFields).</summary>
		public void fd(IRequestHandler handler, FeedEntry input, IEntryReceiver receiver) {
			RequestContext inner = new RequestContext(Connection, Statement, Table, input);
			inner.receiver = new FieldsReceiver(this, receiver);
			handler.Execute(inner);
		}

		private sealed class FieldsReceiver : IEntryReceiver {
			private readonly RequestContext outer;
			private readonly IEntryReceiver receiver;

			public FieldsReceiver(RequestContext outer, IEntryReceiver receiver) {
				this.outer = outer;
				this.receiver = receiver;
			}

			public void ProcessResponse(FeedEntry row) {
				outer.LastFields.Clear();
				foreach (string name in row.EZ()) {
					outer.LastFields.Add(new[] { name, row.EG(name) });
				}
				receiver.ProcessResponse(row);
			}
		}
	}

	/// <summary>
	/// The context the sheet operations run in: the rows of an inner operation come back with their plain field
	/// names in the provider's namespace ("ggl:").
	/// </summary>
	internal class SpreadsheetService : RequestContext {
		public SpreadsheetService(IDataConnection connection, FeedEntry input) : base(connection, null, null, input) {
		}

		public override FeedEntry[] uZ(IRequestHandler handler, FeedEntry input) {
			FeedEntry[] rows = base.uZ(handler, input);
			for (int i = 0; i < rows.Length; i++) {
				FeedEntry named = new FeedEntry();
				foreach (string name in rows[i].EZ()) {
					for (int j = 0; j < rows[i].Ea(name); j++) {
						named.vR(name.IndexOf(':') < 0 ? "ggl:" + name : name, rows[i].vo(name, j));
					}
				}
				rows[i] = named;
			}
			return rows;
		}
	}

	/// <summary>
	/// The base of the search operations: k takes the context (the statement, its table, the query builder m, and
	/// the input crw of the request, which starts with the connection's properties).
	/// </summary>
	internal class SearchOperationBase {
		protected internal RequestContext N;
		protected internal FeedEntry crw;
		protected internal SqlParser crx;
		protected internal SearchQueryBuilder m;
		protected internal IDataConnection o;
		protected internal string G;
		protected internal SearchTable M;

		/// <summary>The fields (name, value) of the item the request gave last.</summary>
		protected internal ItemList<string[]> F {
			get { return N.LastFields; }
		}

		protected internal void k(RequestContext args) {
			N = args;
			o = args.Connection;
			crx = args.Statement;
			M = args.Table;
			crw = new FeedEntry();
			foreach (string name in o.ListConnectionPropertyNames()) {
				crw.vJ(name, o.GetConnectionProperty(name));
			}
			if (crx != null) {
				G = crx.GetStatement().GetTableName();
				m = new SearchQueryBuilder(crx.GetStatement(), M);
			}
		}

		public void Process(RequestContext context) {
			((IRequestHandler)this).Execute(context);
		}

		/// <summary>
		/// The table's path of its rows in the service's answer ("repeatelementxpath", from the table's "other:xpath").
		/// </summary>
		protected internal void B() {
			crw.vJ("repeatelementxpath", M.GetExtraInfo("other:xpath"));
		}

		/// <summary>
		/// The URL with name=value added to its query (the value URL-encoded; in double quotes when quotes is 1).
		/// </summary>
		public static string k(string url, string name, string value, int quotes) {
			string text = quotes == 1 ? "\"" + value + "\"" : value;
			return url + (url.IndexOf('?') < 0 ? "?" : url.EndsWith("?") || url.EndsWith("&") ? "" : "&") + name + "=" + Uri.EscapeDataString(text ?? "");
		}
	}

	/// <summary>
	/// The request of the search operations: sends the request (input "url", "requesttype"; the API key and search
	/// engine id are added unless "authset") and reads the JSON answer. Each element at the row path (input
	/// "repeatelementxpath", else "xpathbyid") gives a row with the columns' values at their paths
	/// ("columnnames" / "other:xpath"), and "totalresults"; up to "limit" rows (with "resultsSoFar" already given).
	/// The last row of a page carries "rows@next" ("url|count") when the service has a next page.
	/// </summary>
	internal class SearchRequestHandler : IRequestHandler {
		public void Process(RequestContext context) {
			Execute(context);
		}

		public void Execute(RequestContext context) {
			string url = context.ES("url");
			if (!FeatureChecker.gS(context.ES("authset"), "true")) {
				if (FeatureChecker.tG(context.ES("ApiKey"))) {
					throw SearchErrors.h("500", "The connection property {0} must be set.", new object[] { "APIKey" });
				}
				if (FeatureChecker.tG(context.ES("CustomSearchId"))) {
					throw SearchErrors.h("500", "The connection property {0} must be set.", new object[] { "CustomSearchId" });
				}
				url = SearchOperationBase.k(SearchOperationBase.k(url, "key", context.ES("ApiKey"), 0), "cx", context.ES("CustomSearchId"), 0);
			}
			int limit = FeatureChecker.L(context.ES("limit"), -1);
			int soFar = FeatureChecker.L(context.ES("resultsSoFar"), 0);
			JToken root = JToken.Parse(Send(context, url));
			string total = Select(root, "searchInformation/totalResults");
			string rowPath = FeatureChecker.gC(context.ES("repeatelementxpath"), context.ES("xpathbyid"));
			JToken found = Select(root, rowPath, true);
			List<JToken> items = new List<JToken>();
			if (found is JArray) {
				items.AddRange(found);
			} else if (found != null) {
				items.Add(found);
			}
			string next = Select(root, "queries/nextPage/startIndex");
			for (int i = 0; i < items.Count; i++) {
				if (limit >= 0 && soFar >= limit) {
					return;
				}
				soFar++;
				context.uG("totalresults", total);
				for (int c = 0; c < context.Ev("columnnames"); c++) {
					string path = context.ui("other:xpath", c);
					context.uG(context.ui("columnnames", c), FeatureChecker.tG(path) ? null : Select(items[i], path));
				}
				if (i == items.Count - 1 && !FeatureChecker.tG(next) && (limit < 0 || soFar < limit)) {
					context.uG("rows@next", SetStart(url, next) + "|" + soFar);
				}
				context.Ei();
			}
		}

		private static string Send(RequestContext context, string url) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = FeatureChecker.gC(context.ES("requesttype"), "GET");
			request.Timeout = FeatureChecker.L(context.ES("timeout"), 60) * 1000;
			try {
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					return new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
				}
			} catch (WebException ex) {
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new GoogleSheetsException("500", ex.Message);
				}
				string body = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
				string message = null;
				try {
					message = Select(JToken.Parse(body), "error/message");
				} catch (Exception) {
				}
				throw new GoogleSheetsException(((int)response.StatusCode).ToString(), message ?? body);
			}
		}

		private static string SetStart(string url, string start) {
			int at = url.IndexOf("&start=", StringComparison.Ordinal);
			if (at >= 0) {
				int end = url.IndexOf('&', at + 1);
				url = url.Substring(0, at) + (end < 0 ? "" : url.Substring(end));
			}
			return SearchOperationBase.k(url, "start", start, 0);
		}

		/// <summary>The text at a path ("a/b", or "/json/a/b" from the document's root).</summary>
		private static string Select(JToken token, string path) {
			JToken found = Select(token, path, false);
			return found == null || found is JContainer ? null : found.ToString();
		}

		private static JToken Select(JToken token, string path, bool keepArray) {
			if (path.StartsWith("/json")) {
				path = path.Substring(5);
			}
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (token is JArray) {
					token = ((JArray)token).Count > 0 ? token[0] : null;
				}
				token = token is JObject ? token[part] : null;
				if (token == null) {
					return null;
				}
			}
			return token is JArray && !keepArray ? (((JArray)token).Count > 0 ? token[0] : null) : token;
		}
	}

	/// <summary>
	/// A search filter: the URL parameter (f), its value (M) and the operator (b).
	/// </summary>
	internal class SearchFilter {
		public string f;
		public string M;
		public string b;

		public SearchFilter(string name, string value, string op) {
			f = name;
			M = value;
			b = op;
		}
	}

	/// <summary>
	/// The base of the query builder: e writes the statement's ORDER BY as "column direction" items, comma-separated.
	/// </summary>
	internal class QueryBuilderBase {
		protected internal string e(SqlStatement statement, bool withTable) {
			SqlQueryStatement query = statement as SqlQueryStatement;
			if (query == null) {
				return "";
			}
			List<string> items = new List<string>();
			foreach (SqlOrderSpec order in query.GetOrderBy()) {
				SqlColumn column = order.GetExpr() as SqlColumn;
				string name = column == null ? order.GetExpr().ToString() : column.GetColumnName();
				items.Add(name + " " + order.GetOrder());
			}
			return string.Join(",", items.ToArray());
		}
	}

	/// <summary>
	/// A side of a comparison as the builder reads it: a column of the table (k = USER; E the column, d its name) or
	/// a value (k = VALUE; d the value as text).
	/// </summary>
	internal class ComparisonOperand {
		public DataTypeMapper.OperandKind k = DataTypeMapper.OperandKind.NONE;
		public ColumnInfo E;
		public string d;
	}

	/// <summary>
	/// A registered function of the provider's SQL (name, return type, argument counts, aggregate).
	/// </summary>
	internal class ProviderFunction : IFunction {
		private readonly string name;
		private readonly int returnType;
		private readonly int minArgs;
		private readonly int maxArgs;
		private readonly bool aggregate;

		public ProviderFunction(string name, int returnType, int minArgs, int maxArgs, bool aggregate) {
			this.name = name;
			this.returnType = returnType;
			this.minArgs = minArgs;
			this.maxArgs = maxArgs;
			this.aggregate = aggregate;
		}

		/// <summary>The service computes it (the search's total results); it is not evaluated here.</summary>
		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) {
			throw new NotSupportedException("The function " + name + " is computed by the service.");
		}

		public IFunctionArg Prepare(IFunctionArg[] args) { return null; }
		public string GetName() { return name; }
		public int GetReturnDataType() { return returnType; }
		public int GetMaxArgs() { return maxArgs; }
		public int GetMinArgs() { return minArgs; }
		public bool IsServerSideFunction() { return true; }
		public bool IsAggregateFunction() { return aggregate; }
		public bool IsPreEvaluatable() { return false; }
	}

	/// <summary>
	/// The functions registered for the provider's SQL.
	/// </summary>
	internal static class FunctionRegistry {
		internal static readonly KeyValueMap<string, IFunction> Functions = new KeyValueMap<string, IFunction>(StringComparer.OrdinalIgnoreCase);

		public static void k(IFunction function) {
			lock (Functions) {
				Functions.Put(function.GetName(), function);
			}
		}
	}

	/// <summary>
	/// The provider's errors as GoogleSheetsException, with {n} filled from args.
	/// </summary>
	internal static class SearchErrors {
		public static GoogleSheetsException h(string code, string message, params object[] args) {
			return new GoogleSheetsException(code, MessageFormatter.Format(message, args));
		}
	}

	/// <summary>
	/// The operations' errors (code: the operation's error name).
	/// </summary>
	internal static class ErrorFactory {
		public static GoogleSheetsException h(string code, string message, params object[] args) {
			return new GoogleSheetsException(code, MessageFormatter.Format(message, args));
		}
	}

	/// <summary>
	/// An error of the provider's operations, with its code.
	/// </summary>
	internal class GoogleSheetsException : Exception {
		public readonly string Code;

		public GoogleSheetsException(string code, string message) : base(message) {
			Code = code;
		}

		public GoogleSheetsException(string code, string message, params object[] args) : base(MessageFormatter.Format(message, args)) {
			Code = code;
		}
	}

	/// <summary>
	/// An error the service gave (its answer's text, or the error met on the way).
	/// </summary>
	internal class GoogleApiException : Exception {
		public GoogleApiException(string message) : base(message) {
		}

		public GoogleApiException(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>
	/// Message texts with {n} filled from args ({n} without an argument stays as it is).
	/// </summary>
	internal static class MessageFormatter {
		public static string Format(string message, object[] args) {
			if (args == null) {
				return message;
			}
			for (int i = 0; i < args.Length; i++) {
				message = message.Replace("{" + i + "}", Convert.ToString(args[i]));
			}
			return message;
		}
	}
}
