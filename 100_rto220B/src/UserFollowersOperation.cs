using System;
using System.Data.Common;
namespace rto220B {
	////
	//
	//	Name:		UserFollowersOperation
	//	Remarks:	User Followers
	//
	////
	internal partial class UserFollowersOperation : OperationBase, Um, dF {
		
		public void tD(dFT processInputs) {
			l = processInputs;

			try {
				ListFollowers(l.WW());
			} catch ( System.Exception ex ) { throw new HZ(GO.JA(ex)); }

		}

		private void ListFollowers(dSB element){
			n();

			string url = "https://api.twitter.com/1.1/followers/ids.json";

			//check for id or user name
			if (GO.lk(l.WD("user_id")) && GO.lk(l.WD("screen_name"))
				 && (GO.lk(l.WD("token")) || GO.lk(l.WD("secret_key")))){
				throw ErrorMessages.b("User Followers", "Either a screen name or user Id must be specified to call this operation with app-only authentication.");
			}

			dcZ parameters= new dcZ();
			parameters.P("count", "5000");
			if (!GO.lk(l.WD("user_id"))) {
				parameters.P("user_id", l.WD("user_id"));
			}
			if (!GO.lk(l.WD("screen_name"))) {
				parameters.P("screen_name", l.WD("screen_name"));
			}
			if (!GO.lk(b("nextpagetoken"))) {
				parameters.P("cursor", b("nextpagetoken"));
			}else{
				parameters.P("cursor", "-1");
			}

			//GET followers/ids
			currentCall = IdsCall;
			dp connection= new dp(element);
			pS http= new pS(connection);

	 		string response= this.n(http, connection, element, "GET", url, parameters, null);

			this.H(response, "/json", http.U(), this);

			P(element);
		}

		public string tp() {
			string result = "";
			return result;
		}


		public void k(dFT processOutputs) {
			if (currentCall == IdsCall) {	//followers/ids
				if (!GO.lk(processOutputs.WI().WA("ids"))) {
					followerIds = GO.TY(processOutputs.WI().WA("ids"), ",");
				}
				nextPage = processOutputs.WI().WA("nextpage");
			} else if (currentCall == UserCall) {
				processOutputs.lA("nextpage", nextPage);
				processOutputs.lA("user_id", processOutputs.WI().WA("id"));
				processOutputs.Wx();
			}
		}

		public void s(paJ<dSB> ioToBeFetched) {
		}

		private string nextPage  = null;

		private int currentCall  = IdsCall;

		private string[] followerIds = {""};

		private static int IdsCall  = 0;	//ids call

		private static int UserCall  = 1;	//user call

		}
}
