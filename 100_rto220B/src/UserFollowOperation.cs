using System;
using System.Data.Common;
namespace rto220B {
	////
	//
	//	Name:		UserFollowOperation
	//	Remarks:	Follow User
	//
	////
	internal class UserFollowOperation : OperationBase, Um {
		
		public void tD(dFT processInputs) {
			l = processInputs;

			try {
				FollowUser(l.WW());
			} catch ( System.Exception ex ) { throw new HZ(GO.JA(ex)); }

		}

		private void FollowUser(dSB element){
			n();

			string userId = b("id");
			string screenName= b("screen_name");
			bool follow= GO.vx(b("follow"), false);

			//check if id or screen name is present
			if (GO.lk(userId) && GO.lk(screenName)){
				throw ErrorMessages.b("User Follow", "The user_id or screen_name must be specified.");
			}

			//POST friendships/create
			string url= "https://api.twitter.com/1.1/friendships/create.json";
			var parameters= new dcZ();
			//set the url params with values from the Input
			if (!GO.lk(userId)) {
				parameters.P("user_id", userId);
			}
			if (!GO.lk(screenName)) {
				parameters.P("screen_name", screenName);
			}
			if (follow) {
				parameters.P("follow", follow);
			}

			dp connection= new dp(element);
			pS http= new pS(connection);

	   		string response = this.n(http, connection, element, "POST", url, parameters, null);

			this.V(response, "/json", http.U());

		}

		public string tp() {
			string result = "";
			return result;
		}



		}
}
