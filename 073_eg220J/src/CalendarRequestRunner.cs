/*
 * Runs one HTTP request against the calendar API for an operation context and turns the JSON reply
 * into rows. Fu reads the access token, limit and running row count from the context, configures
 * the request and the JsonRowReader, and sends. Bytes from M go to a UTF-8 decoder whose text
 * reaches the reader through h, and q takes each row. When a reply yields no rows, Fu parses the
 * buffered reply again to find nextPageToken, which N and Q expose to CalendarSelectOperation.
 * That operation reuses one runner across pages, so Fu resets its per-request state first.
 */
using System;
using System.Xml.XPath;
using Microsoft.VisualBasic.CompilerServices;

using EvdeFen;
using EvdeFen.Sql;
using EvdeFen.Sql.Util;
using EvdeFen.Objects;

namespace eg220J
{
	internal class CalendarRequestRunner : ICalendarOperation, Lf, yL, ITextSink, IHttpResponseListener
	{
		private TextDecoder decoder;

		private bool emptyPage;

		private string tableName;

		public void Fu(OperationContext context)
		{
			this.decoder = new TextDecoder("UTF8", this);
			this.responseBuffer = new ResponseBytes();
			// Reset on every call; the select loop reuses the runner and would otherwise keep
			// reading a stale token and never stop.
			this.nextPageToken = "";
			string accessToken = context.KF("oauthaccesstoken");
			if (IC.Ui(accessToken))
			{
				throw CalendarErrors.D("500", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
			}
			// -1 means no limit; q tests for it before comparing counts.
			this.limit = IC.Ui(context.KF("limit")) ? -1 : IC.Ug(context.KF("limit"));
			// Row count from earlier pages, taken from the count part of rows@next, so q's limit
			// test covers the whole result.
			this.resultsSoFar = IC.Ui(context.KF("resultssofar")) ? 0 : IC.Ug(context.KF("resultssofar"));
			RequestSettings settings = new RequestSettings(context.KK());
			settings.I("Bearer " + accessToken);
			settings.ut("application/json");
			this.tableName = context.KF("tableName");
			if (IC.U(context.KF("verbosity"), 0) < 3)
			{
				settings.ag(10000);
			}
			this.httpClient = new HttpRequestSender(settings);
			this.httpClient.e(context.KF("postdata"));
			this.httpClient.f(this);
			this.jsonParser = new JsonRowReader(context);
			this.jsonParser.Y(this);
			this.jsonParser.f(true);
			this.jsonParser.t("|");
			this.jsonParser.H(JsonRowReader.adx);
			this.ConfigureParser(context);
			try
			{
				this.httpClient.H(context.KF("requesttype"));
			}
			catch (ProviderException requestError)
			{
				// HTTP errors are mapped into not-found or credential errors; the finally block
				// still closes the client.
				this.HandleRequestError(requestError);
			}
			finally
			{
				this.httpClient.X();
			}
			// An exception caught inside the M byte callback is only stored there, so it surfaces
			// here after the request ends.
			if (this.writeError != null)
			{
				throw this.writeError;
			}
			this.jsonParser.P();
			// No rows came out of the reply, so the page counts as empty and the buffered bytes
			// are parsed again under /json to read the page token.
			if (this.jsonParser.A() == 0)
			{
				this.emptyPage = true;
				this.jsonParser.Y(null);
				if (IC.U(this.contentType, "application/json", true))
				{
					this.jsonParser.Q(this.responseBuffer.N(), "/json");
				}
				if (this.jsonParser.x().gX() > 0)
				{
					LWL pageInfo = this.jsonParser.x().CR(0);
					this.nextPageToken = pageInfo.KJ("nextpagetoken");
				}
			}
			else
			{
				this.emptyPage = false;
			}
		}

		private void HandleRequestError(ProviderException error)
		{
			// The buffer holds only what M kept, so the phrase checks below only see the first
			// part of a long reply.
			string response = this.responseBuffer.N();
			int status = this.httpClient.C();
			// 404 with "Not Found", 400 with an invalid id, or 403 on the AccessControlRules table
			// all mean the keyed row is missing; this test runs before the 401 check.
			bool rowNotFound = (status == 404 && response != null && response.Contains("Not Found"))
				|| (status == 400 && response != null && response.Contains("Invalid resource id value."))
				|| (status == 403 && response != null && IC.dt(this.tableName, "AccessControlRules"));
			bool authenticationFailed = status == 401 && response != null && response.Contains("Request had invalid authentication credentials. Expected OAuth 2 access token, login cookie or other valid authentication credential");
			if (rowNotFound)
			{
				throw new NotFoundException("A row with that key was not found");
			}
			if (authenticationFailed)
			{
				throw new CredentialsException("401", IC.ST(error));
			}
			// Any other failure is rethrown unchanged.
			throw error;
		}

		private void ConfigureParser(OperationContext context)
		{
			LXp pageXPaths = new LXp();
			LXp aggregateXPaths = new LXp();
			LXp commaSeparatedXPaths = new LXp();
			// The xpath and name lists are read by the same index, so the nth xpath is paired with
			// the nth name.
			for (int index = 0; index < context.KE("aggregatexpaths"); index++)
			{
				aggregateXPaths.x(context.Co("aggregatexpaths", index), context.Co("aggregatenames", index));
			}
			for (int index = 0; index < context.KE("commaseparatedxpaths"); index++)
			{
				commaSeparatedXPaths.x(context.Co("commaseparatedxpaths", index), context.Co("commaseparatednames", index));
			}
			this.jsonParser.N(commaSeparatedXPaths);
			this.jsonParser.I(aggregateXPaths);
			this.jsonParser.P(true);
			this.jsonParser.rq(true);
			yfH<string> repeatXPaths = new yfH<string>();
			for (int index = 0; index < context.KE("repeatElementXPath"); index++)
			{
				repeatXPaths.Add(context.Co("repeatElementXPath", index));
			}
			// Exposes the reply's page token on each row as _nextPageToken_, which q reads on a
			// page's last row.
			pageXPaths.x("/json/nextPageToken", "_nextPageToken_");
			this.jsonParser.k(pageXPaths, repeatXPaths, true);
		}

		public void q(OperationContext context)
		{
			this.rowCount++;
			LWL row = context.Ko();
			// Set on the first row from the reader's row count and kept for the rest of the
			// runner's life.
			if (this.pageRowCount == 0)
			{
				this.pageRowCount = this.jsonParser.A();
			}
			// A row is passed on only when there is no limit or the total stays within it; with
			// limit 25 and resultsSoFar 20, rows 1 to 5 go out and row 6 is dropped.
			if (!(this.limit < this.rowCount + this.resultsSoFar && this.limit != -1))
			{
				// On the page's last row, when the limit is not exactly reached, it writes
				// total|token to rows@next, e.g. "50|abc" after 30 rows on top of 20.
				if (this.rowCount == this.pageRowCount && this.limit != this.rowCount + this.resultsSoFar)
				{
					string pageToken = row.KJ("_nextPageToken_");
					if (!IC.Ui(pageToken))
					{
						context.CT("rows@next", (this.rowCount + this.resultsSoFar).ToString() + "|" + pageToken);
					}
				}
				this.emptyPage = false;
				context.Kp();
			}
		}

		public string N()
		{
			string result = this.nextPageToken;
			return result;
		}

		public void B(yfH<LWL> rows)
		{
		}

		public void d(int index, string value)
		{
		}

		public void R(string name, int index, string value)
		{
		}

		public void K(int index, string value)
		{
		}

		public void R(int index)
		{
		}

		public void o(int index, string value)
		{
		}

		public void T(string name, string value)
		{
			// Header names are compared in lower case; the stored value later decides whether Fu
			// parses the buffer again as JSON.
			if (name.ToLower().Equals("content-type"))
			{
				this.jsonParser.e(value);
				this.contentType = value;
			}
		}

		public void y(int index, string name, string value)
		{
		}

		public void X(string name, bool[] flags)
		{
		}

		public void u(string first, string second, string third, string fourth, string fifth, bool flag)
		{
		}

		public void M(byte[] data, string name, string value, string text, bool[] flags)
		{
		}

		public void y(string text)
		{
		}

		public void d(int index)
		{
		}

		public void d(string name, int index, string value)
		{
		}

		public void M(int kind, long position, int length, byte[] data)
		{
			// Only kind 1 chunks are handled. The buffer takes whole chunks while it holds fewer
			// than 1024 bytes, so it can grow past that by one chunk.
			if (kind == 1)
			{
				try
				{
					if (this.responseBuffer.O() < 1024)
					{
						this.responseBuffer.D(data);
					}
					this.decoder.W(data, 0, data.Length);
				}
				catch (global::System.Exception ex)
				{
					this.writeError = ex;
				}
			}
		}

		/// <summary>
		/// True only when the last request produced no rows; the select loop keeps paging while
		/// this holds.
		/// </summary>
		public bool Q()
		{
			bool result = this.emptyPage;
			return result;
		}

		public void h(char[] buffer, int offset, int count)
		{
			this.jsonParser.r(new string(buffer, offset, count));
		}

		public string FV()
		{
			string result = "";
			return result;
		}

		private JsonRowReader jsonParser = null;

		private global::System.Exception writeError = null;

		/// <summary>
		/// -1 stands for no limit, matching the default Fu sets when none is given.
		/// </summary>
		private int limit = -1;

		private int pageRowCount = 0;

		private int rowCount = 0;

		private int resultsSoFar = 0;

		private ResponseBytes responseBuffer = new ResponseBytes();

		private string nextPageToken = "";

		private HttpRequestSender httpClient = null;

		private string contentType = "";
	}
}
