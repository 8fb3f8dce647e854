/*
 * Sends one HTTP request to a search API and streams the JSON response into a row aggregator,
 * which emits rows up to a row limit and stores a continuation key for the next page. Execute
 * reads its settings from the script context, sets up the HTTP options and the aggregator,
 * registers this object as both HTTP listener and row listener, then sends the request. OnData
 * decodes body chunks and feeds the text to the aggregator, which calls CheckLimit for each row.
 * An exception raised while feeding is stored and rethrown after Send returns, and the session is
 * closed in every case.
 */
using System;
using System.Runtime.ExceptionServices;

namespace App.BingAdo
{
internal class BingResponseHandler : IScriptOperation, IRowHandler, IHttpEventHandler, IResponseHandler {
	private HttpSession session;
	private Exception error;
	private TextDecoder decoder;
	private TypedList<string> paths;
	private long rowCount = 0L;
	private long resultsSoFar = 0L;
	private ResultsAggregator aggregator = null;
	private string url = "";
	private long limit = 1000L;
	private long pageRowCount = 0L;
	private string nextKey = "rows@next";
	private string tableName = "";
	private bool isWebSearch = false;
	public static readonly string JsonContentType = "application/json";

	/// <summary>
	/// Counts every row but advances the context only while rowCount plus resultsSoFar stays within
	/// limit. For web search, a next-page key is saved with page size 50 whenever the aggregator's
	/// row count matches this page's count. Otherwise the key is saved only when exactly 100 rows
	/// have been seen and they match the aggregator's count.
	/// </summary>
	public void CheckLimit(ScriptContext context) {
		rowCount++;
		if (isWebSearch) {
			pageRowCount++;
			if (rowCount + resultsSoFar <= limit) {
				if (aggregator.GetStats().RowCount() == pageRowCount) {
					SaveNextPage(context, 50);
				}
				context.Advance();
			}
		}
		else {
			bool withinLimit = rowCount + resultsSoFar <= limit;
			if (withinLimit) {
				bool pageFull = aggregator.GetStats().RowCount() == rowCount && rowCount == 100L;
				if (pageFull) {
					SaveNextPage(context, 100);
				}
				context.Advance();
			}
		}
	}

	private void SaveNextPage(ScriptContext context, int pageSize) {
		// Lowers limit to the response's totalestimatedmatches when that is smaller, passing the
		// current limit as the parse fallback.
		limit = Math.Min(limit, KeywordParser.ToLong(context.CurrentItem().Get("totalestimatedmatches"), limit));
		// Example: limit 1000, pageSize 100, resultsSoFar 200, rowCount 100 gives next = max(900,
		// 300) = 900. That is within the limit, so the output is url|300, the offset where the
		// next page starts.
		long next = Math.Max(limit - pageSize, resultsSoFar + rowCount);
		if (next <= limit) {
			context.SetOutput(nextKey, url + "|" + Math.Min(rowCount + resultsSoFar, next));
		}
	}

	public void Execute(ScriptContext context) {
		HttpOptions options = new HttpOptions(context.GetInput());
		try {
			decoder = new TextDecoder();
			options.SetAccept(JsonContentType);
			// Caps the logged size at 10000 unless verbosity is 3 or higher.
			if (KeywordParser.ToInt(context.Get("verbosity"), 0) < 3) {
				options.SetLogLimit(10000);
			}
			url = context.Get("url");
			tableName = context.Get("query:table");
			isWebSearch = KeywordParser.EqualsIgnoreCase(tableName, "search") || KeywordParser.EqualsIgnoreCase(tableName, "websearch");
			if (!KeywordParser.IsEmpty(context.Get("LimitOutputResults"))) {
				limit = KeywordParser.ToLong(context.Get("LimitOutputResults"), limit);
			}
			options.AddHeader("Ocp-Apim-Subscription-Key", context.Get("ApiKey"));
			options.SetDefaultHeaders(true);
			string requestType = context.Get("requesttype");
			aggregator = new ResultsAggregator(context);
			aggregator.SetStreaming(true);
			aggregator.SetStrict(false);
			if (!KeywordParser.IsEmpty(context.Get("resultsSoFar"))) {
				resultsSoFar = KeywordParser.ToLong(context.Get("resultsSoFar"), 0L);
			}
			aggregator.SetRowListener(this);
			aggregator.SetIncludeRaw(false);
			aggregator.SetFormat("json");
			ItemMap aggregates = new ItemMap();
			// Aggregate xpaths and names are paired by index, and both are lowercased.
			for (int index = 0; index < context.Count("aggregatexpaths"); index++) {
				aggregates.Add(context.GetAt("aggregatexpaths", index).ToLower(), context.GetAt("aggregatenames", index).ToLower());
			}
			aggregator.SetAggregates(aggregates);
			int pathIndex = 1;
			// The "search" table uses four fixed category paths and turns on the searchtype
			// column. Other tables read XPaths1, XPaths2 and so on, stopping at the first empty
			// one.
			if (KeywordParser.EqualsIgnoreCase(tableName, "search")) {
				paths = new TypedList<string>();
				paths.Add("/json/images/value");
				paths.Add("/json/videos/value");
				paths.Add("/json/news/value");
				paths.Add("/json/webPages/value");
				aggregator.SetAggregateEnabled(true);
				aggregator.SetAggregatePaths(paths);
			}
			else {
				paths = new TypedList<string>();
				while (!KeywordParser.IsEmpty(context.Get("XPaths" + pathIndex))) {
					paths.Add(context.Get("XPaths" + pathIndex));
					pathIndex++;
				}
			}
			ItemMap totals = new ItemMap();
			// Both web-search table names read the total from under webPages. Other tables read it
			// from the JSON root.
			if (isWebSearch) {
				totals.Add("/json/webPages/totalEstimatedMatches", "totalestimatedmatches");
			}
			else {
				totals.Add("/json/totalEstimatedMatches", "totalestimatedmatches");
			}
			aggregator.Initialize(totals, paths, true);
			session = new HttpSession(options);
			session.SetListener(this);
			session.Send(requestType);
			// Rethrows an error captured in OnData with its original stack trace, so Finish is
			// skipped on failure.
			if (error != null) {
				ExceptionDispatchInfo.Capture(error).Throw();
			}
			aggregator.Finish();
		}
		finally {
			session.Close();
		}
	}

	public void OnBatchLoaded(TypedList<PropStore> rows) {
	}

	public string GetBody() {
		string body = "";
		return body;
	}

	public void OnStatusLine(int code, string text) {
	}

	public void OnRedirect(string location, int code, string text) {
	}

	public void OnHeaderSent(int index, string header) {
	}

	public void OnCode(int code) {
	}

	public void OnBodyStart(int code, string text) {
	}

	/// <summary>
	/// Passes the response Content-Type to the aggregator.
	/// </summary>
	public void OnHeaderValue(string name, string value) {
		if (KeywordParser.EqualsIgnoreCase(name, "Content-Type")) {
			aggregator.SetContentType(value);
		}
	}

	public void OnChunk(int index, string name, string value) {
	}

	public void OnCookie(string cookie, bool[] accept) {
	}

	public void OnFile(string name, string path, string contentType, string encoding, string disposition, bool overwrite) {
	}

	public void OnBinaryBody(byte[] data, string name, string contentType, string encoding, bool[] handled) {
	}

	public void OnText(string text) {
	}

	public void OnEnd(int code) {
	}

	public void OnSegment(string name, int index, string value) {
	}

	public void OnData(int kind, long offset, int length, byte[] data) {
		// Only kind 1 data is processed. After the first error is stored, later chunks are
		// ignored. The decoder accumulates the bytes, and ReadText yields the text that is fed to
		// the aggregator.
		if (kind == 1 && error == null) {
			try {
				decoder.Append(data);
				aggregator.Feed(decoder.ReadText());
			}
			catch (Exception ex) {
				error = ex;
			}
		}
	}

	public sealed class ResultsAggregator : JsonResultsParser, IJsonEventHandler, IPathHandler {
		private bool aggregateEnabled = false;
		private TypedList<string> aggregatePaths = new TypedList<string>();

		public ResultsAggregator(ScriptContext context)
		    : base(context) {
		}

		/// <summary>
		/// A path such as /json/news/value splits into "", json, news and value, so parts[2] gives
		/// the category ("news"), which is passed through Unqualify. The column is added only when
		/// the current row already has cells.
		/// </summary>
		public void OnValue(string value) {
			if (aggregateEnabled) {
				string path = currentPath.ToString();
				if (aggregatePaths.Contains(path)) {
					string[] parts = KeywordParser.Split(path, "/");
					string searchType = KeywordParser.Unqualify(parts[2]);
					if (currentRow.Count() > 0) {
						AddValue(currentRow, "searchtype", searchType);
					}
				}
			}
			base.OnValue(value);
		}

		/// <summary>
		/// Reuses the column's index or assigns the next free one, then grows the row to fit it. If
		/// the cell already holds a list, the value is appended; otherwise the cell is overwritten.
		/// Finally the row buffer is cleared and the row is marked ready.
		/// </summary>
		private void AddValue(MessageList row, string column, string value) {
			object existing = columnIndexes.Get(column);
			int index;
			if (existing == null) {
				index = columnIndexes.Count();
				columnIndexes.Set(column, index);
			}
			else {
				index = (int)existing;
			}
			if (index >= row.Count()) {
				row.EnsureSize(index + 1);
			}
			object cell = row.Get(index);
			if (cell is MessageList) {
				((MessageList)cell).Add(value);
			}
			else {
				row.Set(value, index);
			}
			rowBuffer.SetLength(0);
			rowReady = true;
		}

		public void SetAggregateEnabled(bool enabled) {
			aggregateEnabled = enabled;
		}

		public void SetAggregatePaths(TypedList<string> paths) {
			aggregatePaths = paths;
		}
	}
}
}
