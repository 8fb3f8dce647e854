/*
 * Five actions that each turn a procedure's parameters into one signed request to a Twitter REST
 * endpoint and pass the reply to a base-class response method. Execute stores the procedure, runs
 * ExecuteRequest on the procedure's response and rewraps any exception as a TwitterException built
 * from the message Utils extracts. ExecuteRequest checks the inputs, fills HttpParams, and builds
 * the request from an HttpTransfer and an AuthorizationHeaderBuilder over that response, sending
 * the same builder's header with it. The two cursor actions pass themselves to GetXMLResponse, so
 * ProcessCursor runs during parsing and keeps paging state in fields.
 */
using System;
using System.IO;
using System.Data.CData.Twitter;

namespace EvdeFen.ADO.NET.Sync.Actions {
	/// <summary>
	/// Fetches the ids a user follows, up to 5000 per page, then looks each id up as its own row;
	/// CURRENT_OP tells ProcessCursor which of the two phases is calling back.
	/// </summary>
	internal class UserFollowing : ProcedureActionBase, IAction, ICursorAction {
		public
		void Execute(Procedure procedureToRun) {
			procedure = procedureToRun;

			try {
				ExecuteRequest(procedure.GetResponse());
			} catch (Exception ex) {
				// Only the message string is passed on; the caught exception is not attached as an
				// inner exception.
				throw new TwitterException(EvdeFen.ADO.NET.Sync.Mgmt.Utils.GetExceptionMessage(ex));
			}
		}

		private
		void ExecuteRequest(Response response) {
			Initialize();

			string url = "https://api.twitter.com/1.1/friends/ids.json";
			string userId = procedure.GetParam("User_Id");
			string screenName = procedure.GetParam("screen_name");

			// Throws only when both identifiers are empty and token or secret_key is also empty;
			// with both credentials present, the request is sent with neither user_id nor
			// screen_name.
			if (EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId) && EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName)
				&& (EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(procedure.GetParam("token")) || EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(procedure.GetParam("secret_key"))))
				throw TwitterException.Create("User Following", "Either a screen name or user Id must be specified to call this operation with app-only authentication.");

			HttpParams parameters = new HttpParams();
			// Requests the largest page the code asks for, 5000 ids, so a following list of 12000
			// takes three pages.
			parameters.Add("count", "5000");

			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId))
				parameters.Add("user_id", userId);
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName))
				parameters.Add("screen_name", screenName);

			// Add the HTTP Paging token to the request.
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(procedure.GetParam("nextpagetoken")))
				parameters.Add("cursor", procedure.GetParam("nextpagetoken"));
			else
				parameters.Add("cursor", "-1");

			// Set before GetXMLResponse so the callbacks raised while parsing collect ids and the
			// next cursor, not rows.
			CURRENT_OP = USER_IDS_DEFAULT;

			HttpTransfer transfer = new HttpTransfer(response);
			AuthorizationHeaderBuilder authBuilder = new AuthorizationHeaderBuilder(transfer);
			string request = BuildAPIRequest(authBuilder, transfer, response, "GET", url, parameters, null);
			GetXMLResponse(request, "/json", authBuilder.GetAuthorizationHeader(), this);

			GetResponseHeaders(response);

			// The ids' users are looked up (as the followers' are), each a row through ProcessCursor.
			CURRENT_OP = FILE_OFFSET;
			// If the response carried no ids, userIds still holds its default of one empty string.
			rto220B.UserFollowersOperation.LookUp(this, this, userIds, response.Item);
		}

		/// <summary>
		/// Returns an empty string; no details are reported for this action.
		/// </summary>
		public
		string GetInfo() {
			string info = "";
			return info;
		}

		public
		void ProcessCursor(Procedure cursorProcedure) {
			// In the id phase, a value such as "12,34" becomes {"12","34"} and the page cursor is
			// saved; in the lookup phase, every row gets that same saved cursor as nextpage and
			// its user_id from the looked-up id.
			if (CURRENT_OP == USER_IDS_DEFAULT) {
				if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(cursorProcedure.GetRequest().GetParam("ids")))
					userIds = EvdeFen.ADO.NET.Sync.Mgmt.Utils.Split(cursorProcedure.GetRequest().GetParam("ids"), ",");
				cursorString = cursorProcedure.GetRequest().GetParam("nextpage");
			} else if (CURRENT_OP == FILE_OFFSET) {
				cursorProcedure.SetParam("nextpage", cursorString);
				cursorProcedure.SetParam("user_id", cursorProcedure.GetRequest().GetParam("id"));

				// Called once for each looked-up row.
				cursorProcedure.RequestNextPage();
			}
		}

		public
		void ProcessParse(ParseResult<Response> parseResult) {
		}

		/// <summary>
		/// Starts in the id phase; ExecuteRequest switches it to FILE_OFFSET only after the id
		/// response is fully read.
		/// </summary>
		private int CURRENT_OP = USER_IDS_DEFAULT;
		/// <summary>
		/// Next-page cursor from the id response, copied onto each looked-up row.
		/// </summary>
		private string cursorString = null;
		private string[] userIds = { "" };

		/// <summary>
		/// Static fields used as phase markers and compared by value.
		/// </summary>
		private static int USER_IDS_DEFAULT = 0;
		private static int FILE_OFFSET = 1;
	}

	/// <summary>
	/// Looks up users by id or screen name in one request and returns the reply as a single object.
	/// </summary>
	internal class UserLookup : ProcedureActionBase, IAction {
		public
		void Execute(Procedure procedureToRun) {
			procedure = procedureToRun;

			try {
				ExecuteRequest(procedure.GetResponse());
			} catch (Exception ex) {
				throw new TwitterException(EvdeFen.ADO.NET.Sync.Mgmt.Utils.GetExceptionMessage(ex));
			}
		}

		private
		void ExecuteRequest(Response response) {
			Initialize();

			string url = "https://api.twitter.com/1.1/users/lookup.json";
			string userId = GetParam("user_id");
			string screenName = GetParam("screen_name");
			// include_entities falls back to "false" when not given.
			string includeEntities = EvdeFen.ADO.NET.Sync.Mgmt.Utils.DefaultIfEmpty(procedure.GetParam("include_entities"), "false");

			// Unlike UserFollowing, this check does not depend on the token or secret_key.
			if (EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId) && EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName))
				throw TwitterException.Create("User Lookup", "Either a screen name or user Id must be specified to call this operation with app-only authentication.");

			HttpParams parameters = new HttpParams();
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId))
				parameters.Add("user_id", userId);
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName))
				parameters.Add("screen_name", screenName);

			parameters.Add("include_entities", includeEntities);

			HttpTransfer transfer = new HttpTransfer(response);
			AuthorizationHeaderBuilder authBuilder = new AuthorizationHeaderBuilder(transfer);
			string request = BuildAPIRequest(authBuilder, transfer, response, "GET", url, parameters, null);
			GetSingleObjectResponse(request, "/json", authBuilder.GetAuthorizationHeader());
		}

		public
		string GetInfo() {
			string info = "";
			return info;
		}
	}

	/// <summary>
	/// Searches users by search terms, 20 per page, and carries a page number forward through
	/// ProcessCursor.
	/// </summary>
	internal class UserSearch : ProcedureActionBase, IAction, ICursorAction {
		public
		void Execute(Procedure procedureToRun) {
			procedure = procedureToRun;

			try {
				ExecuteRequest(procedure.GetResponse());
			} catch (Exception ex) {
				throw new TwitterException(EvdeFen.ADO.NET.Sync.Mgmt.Utils.GetExceptionMessage(ex));
			}
		}

		private
		void ExecuteRequest(Response response) {
			Initialize();

			string url = "https://api.twitter.com/1.1/users/search.json";
			// The incoming paging token is the page to request now; below it is replaced by the
			// following page number.
			page = GetParam("nextpagetoken");

			// Stays -1 when no token is given, and is also the fallback passed to ToInt.
			int pageNumber = -1;

			string includeEntities = EvdeFen.ADO.NET.Sync.Mgmt.Utils.DefaultIfEmpty(procedure.GetParam("include_entities"), "false");

			RequireParams("searchterms");
			HttpParams parameters = new HttpParams();
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(GetParam("searchterms")))
				parameters.Add("q", GetParam("searchterms"));
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(page))
			{
				parameters.Add("page", page);
				pageNumber = EvdeFen.ADO.NET.Sync.Mgmt.Utils.ToInt(page, pageNumber);
			}

			parameters.Add("per_page", "20");
			parameters.Add("include_entities", includeEntities);

			// A page beyond 50 returns before any request is built, so no rows and no further page
			// are produced; token "51" gives pageNumber 51 and stops here.
			if (pageNumber > 50)
				return;

			// Empty token means page one was requested, so "2" comes next; token "7" gives "8". A
			// non-numeric token makes int.Parse throw, which Execute rewraps.
			if (EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(page))
				page = "2";
			else
				page = (int.Parse(page) + 1) + "";
			HttpTransfer transfer = new HttpTransfer(response);
			AuthorizationHeaderBuilder authBuilder = new AuthorizationHeaderBuilder(transfer);
			string request = BuildAPIRequest(authBuilder, transfer, response, "GET", url, parameters, null);
			GetXMLResponse(request, "/json", authBuilder.GetAuthorizationHeader(), this);
		}

		public
		string GetInfo() {
			string info = "";
			return info;
		}

		public
		void ProcessCursor(Procedure cursorProcedure) {
			// Every callback writes the same next page number computed before the request.
			cursorProcedure.GetRequest().SetParamRespectingCase("nextpage", page);
			cursorProcedure.RequestNextPage();
		}

		public
		void ProcessParse(ParseResult<Response> parseResult) {
		}

		/// <summary>
		/// Overwritten from the paging token in ExecuteRequest before any use.
		/// </summary>
		private string page = "1"; // Next page to request.
	}

	/// <summary>
	/// Fetches one user by id or screen name and returns the reply as a single object.
	/// </summary>
	internal class UserGet : ProcedureActionBase, IAction {
		public
		void Execute(Procedure procedureToRun) {
			procedure = procedureToRun;

			try {
				ExecuteRequest(procedure.GetResponse());
			} catch (Exception ex) {
				throw new TwitterException(EvdeFen.ADO.NET.Sync.Mgmt.Utils.GetExceptionMessage(ex));
			}
		}

		private
		void ExecuteRequest(Response response) {
			Initialize();

			string url = "https://api.twitter.com/1.1/users/show.json";
			string userId = procedure.GetParam("user_id");
			string screenName = procedure.GetParam("screen_name");

			if (EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId) && EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName))
				throw TwitterException.Create("User Show", "The user_id or screen_name must be specified.");

			HttpParams parameters = new HttpParams();
			// Rereads the procedure parameters instead of reusing userId and screenName; either or
			// both may be sent.
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(procedure.GetParam("user_id")))
				parameters.Add("user_id", procedure.GetParam("user_id"));
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(procedure.GetParam("screen_name")))
				parameters.Add("screen_name", procedure.GetParam("screen_name"));


			HttpTransfer transfer = new HttpTransfer(response);
			AuthorizationHeaderBuilder authBuilder = new AuthorizationHeaderBuilder(transfer);
			string request = BuildAPIRequest(authBuilder, transfer, response, "GET", url, parameters, null);
			GetSingleObjectResponse(request, "/json", authBuilder.GetAuthorizationHeader());
		}

		public
		string GetInfo() {
			string info = "";
			return info;
		}
	}

	/// <summary>
	/// Unfollows one user, named by id or screen name, with a single POST.
	/// </summary>
	internal class UserUnfollow : ProcedureActionBase, IAction {
		public
		void Execute(Procedure procedureToRun) {
			procedure = procedureToRun;

			try {
				ExecuteRequest(procedure.GetResponse());
			} catch (Exception ex) {
				throw new TwitterException(EvdeFen.ADO.NET.Sync.Mgmt.Utils.GetExceptionMessage(ex));
			}
		}

		private
		void ExecuteRequest(Response response) {
			Initialize();

			// The input parameter is named id but is sent below as user_id.
			string userId = GetParam("id");
			string screenName = GetParam("screen_name");

			if (EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId) && EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName))
				throw TwitterException.Create("User Unfollow", "The user_id or screen_name must be specified.");

			string url = "https://api.twitter.com/1.1/friendships/destroy.json";

			HttpParams parameters = new HttpParams();
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(userId))
				parameters.Add("user_id", userId);
			if (!EvdeFen.ADO.NET.Sync.Mgmt.Utils.IsNullOrEmpty(screenName))
				parameters.Add("screen_name", screenName);

			HttpTransfer transfer = new HttpTransfer(response);
			AuthorizationHeaderBuilder authBuilder = new AuthorizationHeaderBuilder(transfer);
			// Uses POST, unlike the other actions here, which all use GET.
			string request = BuildAPIRequest(authBuilder, transfer, response, "POST", url, parameters, null);
			GetSingleObjectResponse(request, "/json", authBuilder.GetAuthorizationHeader());
		}

		public
		string GetInfo() {
			string info = "";
			return info;
		}
	}

}
