using System;
using rto220B;

namespace EvdeFen.ADO.NET.Sync.Actions {
	/// <summary>
	/// The base of the user actions (Actions.cs) under the names they call: an operation of the provider (OperationBase) whose
	/// run (tD) hands its context to the action's Execute as a Procedure, and whose rows (k, s) go to the action's
	/// ProcessCursor and ProcessParse.
	/// </summary>
	internal class ProcedureActionBase : OperationBase {
		protected internal Procedure procedure;

		public void tD(OperationContext context) {
			((IAction)this).Execute(new Procedure(context));
		}

		public string tp() {
			return ((IAction)this).GetInfo();
		}

		public void k(OperationContext context) {
			((ICursorAction)this).ProcessCursor(new Procedure(context));
		}

		public void s(paJ<NamedValueItem> rows) {
			ParseResult<Response> result = new ParseResult<Response>();
			foreach(NamedValueItem row in rows) {
				result.Add(new Response(row));
			}
			((ICursorAction)this).ProcessParse(result);
		}

		/// <summary>Reads the settings and checks the credentials (OperationBase.n) for the procedure's context.</summary>
		protected internal void Initialize() {
			l = procedure.Context;
			n();
		}

		protected internal string GetParam(string name) {
			return b(name);
		}

		protected internal void RequireParams(string name) {
			V(name);
		}

		protected internal string BuildAPIRequest(AuthorizationHeaderBuilder transfer, HttpTransfer request, Response settings, string method, string url, HttpParams parameters, string body) {
			return n(transfer, request, settings.Item, method, url, parameters, body);
		}

		protected internal void GetXMLResponse(string response, string path, string contentType, ICursorAction cursor) {
			H(response, path, contentType, cursor);
		}

		protected internal void GetSingleObjectResponse(string response, string path, string contentType) {
			V(response, path, contentType);
		}

		/// <summary>
		/// After a response: its headers (the rate limits) are kept by the request client (TwitterRequestClient), so nothing more is read
		/// into the procedure's settings here.
		/// </summary>
		protected internal void GetResponseHeaders(Response settings) {
		}
	}

	/// <summary>An action: an operation (ITwitterOperation) run as Execute, described by GetInfo.</summary>
	internal interface IAction : ITwitterOperation {
		void Execute(Procedure procedure);

		string GetInfo();
	}

	/// <summary>An action that takes the rows of its responses (an IResponseRowHandler): ProcessCursor each, ProcessParse all.</summary>
	internal interface ICursorAction : IResponseRowHandler {
		void ProcessCursor(Procedure procedure);

		void ProcessParse(ParseResult<Response> result);
	}

	/// <summary>
	/// The context of an action (OperationContext): GetParam reads its settings, GetResponse gives them, GetRequest the row being
	/// written, SetParam sets a value of that row, RequestNextPage commits it.
	/// </summary>
	internal sealed class Procedure {
		internal readonly OperationContext Context;

		public Procedure(OperationContext context) {
			Context = context;
		}

		public Response GetResponse() {
			return new Response(Context.WW());
		}

		public string GetParam(string name) {
			return Context.WD(name);
		}

		public Response GetRequest() {
			return new Response(Context.WI());
		}

		public void SetParam(string name, string value) {
			Context.lA(name, value);
		}

		public void RequestNextPage() {
			Context.Wx();
		}
	}

	/// <summary>An item (NamedValueItem) of an action: GetParam reads a value, SetParamRespectingCase sets one.</summary>
	internal sealed class Response {
		internal readonly NamedValueItem Item;

		public Response(NamedValueItem item) {
			Item = item;
		}

		public string GetParam(string name) {
			return Item.WA(name);
		}

		public void SetParamRespectingCase(string name, string value) {
			Item.Jo(name, value);
		}
	}

	/// <summary>The rows of a response (the list IResponseRowHandler.s is given).</summary>
	internal sealed class ParseResult<T> : paJ<T> {
	}

	/// <summary>The error an action ends with (OperationException); Create builds one from the message table (ErrorMessages.b).</summary>
	internal sealed class TwitterException : OperationException {
		public TwitterException(string message) : base(message) {
		}

		public static ProviderException Create(string code, string message) {
			return ErrorMessages.b(code, message);
		}
	}

	/// <summary>The parameters of a request (OrderedNameMap; Add puts one).</summary>
	internal sealed class HttpParams : OrderedNameMap {
	}

	/// <summary>The settings of a request (RequestSettings) from the action's settings.</summary>
	internal sealed class HttpTransfer : RequestSettings {
		public HttpTransfer(Response settings) : base(settings.Item) {
		}
	}

	/// <summary>The transfer of a request (HttpRequestClient); GetAuthorizationHeader gives its response's content type.</summary>
	internal sealed class AuthorizationHeaderBuilder : HttpRequestClient {
		public AuthorizationHeaderBuilder(HttpTransfer request) : base(request) {
		}

		public string GetAuthorizationHeader() {
			return U();
		}
	}
}

namespace EvdeFen.ADO.NET.Sync.Mgmt {
	/// <summary>The text helpers of the actions, under the names they call (TextHelpers's).</summary>
	internal static class Utils {
		public static bool IsNullOrEmpty(string value) {
			return TextHelpers.lk(value);
		}

		public static string GetExceptionMessage(Exception error) {
			return TextHelpers.JA(error);
		}

		public static string DefaultIfEmpty(string value, string defaultValue) {
			return TextHelpers.vD(value, defaultValue);
		}

		public static string[] Split(string value, string separator) {
			return TextHelpers.TY(value, separator);
		}

		public static int ToInt(string value, int defaultValue) {
			return TextHelpers.vY(value, defaultValue);
		}
	}
}

namespace rto220B {
	/// <summary>twitterUserFollowing: the user action UserFollowing.</summary>
	internal sealed class UserFollowingOperation : EvdeFen.ADO.NET.Sync.Actions.UserFollowing {
	}

	/// <summary>twitterUserLookup: the user action UserLookup.</summary>
	internal sealed class UserLookupOperation : EvdeFen.ADO.NET.Sync.Actions.UserLookup {
	}

	/// <summary>twitterUserSearch: the user action UserSearch.</summary>
	internal sealed class UserSearchOperation : EvdeFen.ADO.NET.Sync.Actions.UserSearch {
	}

	/// <summary>twitterUserShow: the user action UserGet.</summary>
	internal sealed class UserShowOperation : EvdeFen.ADO.NET.Sync.Actions.UserGet {
	}

	/// <summary>twitterUserUnfollow: the user action UserUnfollow.</summary>
	internal sealed class UserUnfollowOperation : EvdeFen.ADO.NET.Sync.Actions.UserUnfollow {
	}
}
