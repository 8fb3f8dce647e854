using System;
using System.Data.Common;
namespace rto220B {
	////
	//
	//	Name:		UserFollowersOperation
	//	Remarks:	User Followers
	//
	////
	internal partial class UserFollowersOperation : OperationBase, ITwitterOperation, IResponseRowHandler {
		
		public void tD(OperationContext processInputs) {
			l = processInputs;

			try {
				ListFollowers(l.WW());
			} catch ( System.Exception ex ) { throw new OperationException(TextHelpers.JA(ex)); }

		}

		private void ListFollowers(NamedValueItem element){
			n();

			string url = "https://api.twitter.com/1.1/followers/ids.json";

			//check for id or user name
			if (TextHelpers.lk(l.WD("user_id")) && TextHelpers.lk(l.WD("screen_name"))
				 && (TextHelpers.lk(l.WD("token")) || TextHelpers.lk(l.WD("secret_key")))){
				throw ErrorMessages.b("User Followers", "Either a screen name or user Id must be specified to call this operation with app-only authentication.");
			}

			OrderedNameMap parameters= new OrderedNameMap();
			parameters.P("count", "5000");
			if (!TextHelpers.lk(l.WD("user_id"))) {
				parameters.P("user_id", l.WD("user_id"));
			}
			if (!TextHelpers.lk(l.WD("screen_name"))) {
				parameters.P("screen_name", l.WD("screen_name"));
			}
			if (!TextHelpers.lk(b("nextpagetoken"))) {
				parameters.P("cursor", b("nextpagetoken"));
			}else{
				parameters.P("cursor", "-1");
			}

			//GET followers/ids
			currentCall = IdsCall;
			RequestSettings connection= new RequestSettings(element);
			HttpRequestClient http= new HttpRequestClient(connection);

	 		string response= this.n(http, connection, element, "GET", url, parameters, null);

			this.H(response, "/json", http.U(), this);

			P(element);
		}

		public string tp() {
			string result = "";
			return result;
		}


		public void k(OperationContext processOutputs) {
			if (currentCall == IdsCall) {	//followers/ids
				if (!TextHelpers.lk(processOutputs.WI().WA("ids"))) {
					followerIds = TextHelpers.TY(processOutputs.WI().WA("ids"), ",");
				}
				nextPage = processOutputs.WI().WA("nextpage");
			} else if (currentCall == UserCall) {
				processOutputs.lA("nextpage", nextPage);
				processOutputs.lA("user_id", processOutputs.WI().WA("id"));
				processOutputs.Wx();
			}
		}

		public void s(paJ<NamedValueItem> ioToBeFetched) {
		}

		private string nextPage  = null;

		private int currentCall  = IdsCall;

		private string[] followerIds = {""};

		private static int IdsCall  = 0;	//ids call

		private static int UserCall  = 1;	//user call

		}
}
