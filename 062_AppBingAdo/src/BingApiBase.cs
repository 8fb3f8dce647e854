/*
 * Base class for the provider's operations. Configure must run first: it binds the script context
 * and connection, builds the request store with the API key and connection id, and sets the static
 * BaseUrl from the connection's API version. When asked, it also checks and wraps the parsed SQL
 * statement. SetQueryParameter rewrites URL query strings, such as the paging offset.
 */
using System;

namespace App.BingAdo
{
internal class BingApiBase {
	/*
	* Determines the XPath, where to get the data in case of NESTED JSON
	*/
	public string GetXPath(string table) {
		return !KeywordParser.IsEmpty(Context.Get("xpath")) ? Context.Get("xpath") : "/json";
	}

	protected internal void Configure(ScriptContext context, bool parseQuery) {
		Context = context;
		Connection = (DataConnection)context.GetObject("connection");
		// An existing Request is kept, so a second Configure call adds to the values already set
		// rather than starting over.
		if (Request == null) {
			Request = context.NewItem();
		}
		InputMapper.Apply(context, Request);
		KeywordParser.CopyInputs(context.GetInput(), Request, false);
		SqlQuery = (EvdeFen.Sql.SqlParser)context.GetObject("query");
		Request.Set("ApiKey", Connection.GetConnectionProperty("ApiKey"));
		Request.Set("connectionid", Connection.GetConnectionId());
		string version = Connection.GetConnectionProperty("APIVersion");
		// An empty APIVersion gives v7.0/; otherwise the value is lower-cased and suffixed, so
		// 'V5' becomes 'v5.0/'.
		if (KeywordParser.IsEmpty(version))
			version = "v7.0/";
		else
			version = version.ToLower() + ".0/";

		BaseUrl = "https://api.cognitive.microsoft.com/bing/" + version;
		// Stored procedures, and calls with parseQuery false, leave Statement as it was. Only
		// DELETE, SELECT, INSERT and UPDATE pass IsSupported; any other type throws.
		bool checkStatement = parseQuery && SqlQuery != null && !SqlQuery.IsStoredProcedure();
		if (checkStatement) {
			EvdeFen.Sql.StatementType type = SqlQuery.GetStatementType();
			if (IsSupported(type))
				Statement = new BingStatement(SqlQuery.GetStatement());
			else
				throw new MirorelException("", "Unsupported operation");
		}
		KeywordParser.SetErrorPaths(Request, new string[] { "/json/message", "/json/errors/[]/message" }, new string[] { "/json/statusCode", "/json/errors/[]/code" }, new string[] { "/json/message" }, null, null, null, null, "json");
	}

	private static bool IsSupported(EvdeFen.Sql.StatementType type) {
		return type == EvdeFen.Sql.StatementType.DELETE || type == EvdeFen.Sql.StatementType.SELECT || type == EvdeFen.Sql.StatementType.INSERT || type == EvdeFen.Sql.StatementType.UPDATE;
	}

	public static string SetQueryParameter(string url, string name, string value, int quoting) {
		if (quoting == 1)   // string
			value = "'" + value + "'";
		if (quoting == 2)  // json
			value = "\"" + value + "\"";
		// The first 'name=' is located, and its value runs to the next '&' or to the end of the
		// URL. For example, setting offset to 100 in '...&offset=50' yields '...&offset=100'. Any
		// quotes added above are URL-encoded along with the value.
		if (url.Contains(name + "=")) {
			int start = url.IndexOf(name + "=") + name.Length + 1;
			int end = 0;
			for (int index = start; index < url.Length; index++) {
				if (url[index] == '&') {
					end = index;
					break;
				}
			}
			if (end == 0)
				end = url.Length;
			string oldValue = StringUtil.Substring(url, start, end);
			url = KeywordParser.Replace(url, name + "=" + oldValue, name + "=" + KeywordParser.UrlEncode(value));
		}
		else {
			if (url.Contains("?"))
				url = url + "&" + name + "=" + KeywordParser.UrlEncode(value);
			else
				url = url + "?" + name + "=" + KeywordParser.UrlEncode(value);
		}
		return url;
	}

	protected internal PropStore Request = null;
	protected internal PropStore PendingRequest = null;
	protected internal ScriptContext Context = null;
	protected internal DataConnection Connection = null;
	protected internal EvdeFen.Sql.SqlParser SqlQuery = null;
	protected internal BingStatement Statement = null;
	/// <summary>
	/// This is static, so every Configure call on any instance overwrites the single base URL that
	/// all operations read.
	/// </summary>
	public static string BaseUrl = "";
}
}
