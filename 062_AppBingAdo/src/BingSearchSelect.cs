/*
 * Executes a SELECT against a search table. Execute picks the request URL and limit, then
 * dispatches a BingResponseHandler with this object as dispatcher, so each returned row goes
 * through ProcessRow. A rows@next value of the form 'url|offset' from an earlier page resumes at
 * that offset. A statement with an unknown offset asks only for the total match estimate. Video
 * runtimes in ISO 8601 duration form are rewritten as clock times.
 */
using System;
using System.Text.RegularExpressions;

namespace App.BingAdo
{
internal class BingSearchSelect : BingApiBase, IScriptOperation, Dispatcher {
	private ValueList<string[]> pages;
	private string tableName;
	private ColumnList columns;
	private long rowCount = 0;
	protected internal ItemMap ResultSet = null;
	private bool unknownOffset = false;

	public void Execute(ScriptContext context)
	{
		string nextKey = "rows@next";
		pages = new ValueList<string[]>();
		Configure(context, true);
		tableName = Statement.GetTableName();
		unknownOffset = Statement.HasUnknownOffset();
		columns = SchemaHelper.GetColumns(context, tableName);
		Statement.SetColumns(columns);
		string url;
		string limit = "";
		// An offset of int.MaxValue with limit 1 fetches just the match estimate, which ProcessRow
		// copies into the first selected column.
		if (unknownOffset)
		{
			url = BingApiBase.BaseUrl + Statement.GetPath();
			url = BingApiBase.SetQueryParameter(url, "offset", "" + int.MaxValue, 0);
			limit = "1";
		}
		else
		{
			// rowCount starts at the resumed offset and is passed on as resultsSoFar. This way
			// both the handler's limit and the 1000-row cap in ProcessRow count rows across pages.
			if (!KeywordParser.IsEmpty(Context.Get(nextKey))) {
				string[] parts = KeywordParser.Split(Context.Get(nextKey), "|");
				rowCount = KeywordParser.ToLong(parts[1], 0L);
				url = parts[0];
				url = BingApiBase.SetQueryParameter(url, "offset", "" + rowCount, 0);
			}
			else {
				url = BingApiBase.BaseUrl + Statement.GetPath();
			}
			limit = "" + 1000;
		}
		Request.Set("LimitOutputResults", limit);
		Request.Set("tablename", tableName);
		Request.Set("query:table", tableName);
		Request.Set("sysresults", "TRUE");
		Request.Set("repeatElementXpath", GetXPath(tableName));
		Request.Set("connectionobject", Connection.GetConnectionProperty("connectionobject"));
		Request.Set("url", url);
		Request.Set("resultsSoFar", "" + rowCount);
		Request.Set("requesttype", "GET");
		Context.Dispatch(new BingResponseHandler(), Request, this);
	}

	public string GetBody() {
		string body = "";
		return body;
	}

	public void ProcessRow(PropStore row)
	{
		rowCount++;
		// Rows beyond 1000 in total are dropped without advancing; after resuming at offset 950,
		// only 50 more rows pass.
		if (rowCount > 1000L)
			return;
		if (unknownOffset)
		{
			string alias = SqlQuery.GetStatement().GetColumns().Get(0).GetAlias();
			row.Set(alias, row.Get("totalestimatedmatches"));
		}
		else
		{
			// The first row's attributes become the result-set schema, with the table columns
			// applied once.
			if (ResultSet == null) {
				ResultSet = (ItemMap)row.GetAttributes();
				SchemaHelper.ApplyColumns(ResultSet, columns, "other:xpath");
			}
			if (KeywordParser.EqualsIgnoreCase(tableName, "VideoSearch")) {
				if (!KeywordParser.IsEmpty(row.Get("runtime"))) {
					string runtime = DurationFormatter.FormatDuration(row.Get("runtime"));
					row.Set("runtime", runtime);
				}
			}
		}
		Context.Advance();
	}

	/// <summary>
	/// The groups are: 1 sign, 2 days, 3 the T part, 4 hours, 5 minutes, 6 whole seconds, 7
	/// fraction.
	/// </summary>
	private static Regex DurationPattern = new Regex("([-+]?)P(?:([-+]?[0-9]+)D)?(T(?:([-+]?[0-9]+)H)?(?:([-+]?[0-9]+)M)?(?:([-+]?[0-9]+)(?:[.,]([0-9]{0,9}))?S)?)?");

	private static class DurationFormatter {
		public static string FormatDuration(string duration)
		{
			string result = "";
			Match match = BingSearchSelect.DurationPattern.Match(duration);
			if (match.Success)
			{
				// A bare 'T' with no time fields yields an empty string. Days fold into hours and
				// fractional seconds are dropped: 'PT1H2M3S' gives '1:02:03', 'PT4M5S' gives
				// '04:05', and 'P1DT2H' gives '26:00:00'.
				if (!"T".Equals(GetGroup(match, 3)))
				{
					int seconds = GetNumber(match, 6);
					int minutes = GetNumber(match, 5);
					int hours = GetNumber(match, 4);
					int days = GetNumber(match, 2);

					if (days > 0)
						hours += days * 24;
					if (hours > 0)
						result = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
					else
						result = string.Format("{0:00}:{1:00}", minutes, seconds);
				}
			}
			return result;
		}

		private static int GetNumber(Match match, int group)
		{
			int number = KeywordParser.ToInt(GetGroup(match, group), 0);
			return number;
		}

		private static string GetGroup(Match match, int group)
		{
			string value = match.Groups[group].ToString();
			return value;
		}
	}
}
}
