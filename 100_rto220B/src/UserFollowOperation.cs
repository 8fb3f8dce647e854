using System;
using System.Data.Common;
namespace rto220B {
	////
	//
	//	Name:		UserFollowOperation
	//	Remarks:	Follow User
	//
	////
	internal class UserFollowOperation : OperationBase, ITwitterOperation {
		
		public void tD(OperationContext processInputs) {
			l = processInputs;

			try {
				FollowUser(l.WW());
			} catch ( System.Exception ex ) { throw new OperationException(TextHelpers.JA(ex)); }

		}

		private void FollowUser(NamedValueItem element){
			n();

			string userId = b("id");
			string screenName= b("screen_name");
			bool follow= TextHelpers.vx(b("follow"), false);

			//check if id or screen name is present
			if (TextHelpers.lk(userId) && TextHelpers.lk(screenName)){
				throw ErrorMessages.b("User Follow", "The user_id or screen_name must be specified.");
			}

			//POST friendships/create
			string url= "https://api.twitter.com/1.1/friendships/create.json";
			var parameters= new OrderedNameMap();
			//set the url params with values from the Input
			if (!TextHelpers.lk(userId)) {
				parameters.P("user_id", userId);
			}
			if (!TextHelpers.lk(screenName)) {
				parameters.P("screen_name", screenName);
			}
			if (follow) {
				parameters.P("follow", follow);
			}

			RequestSettings connection= new RequestSettings(element);
			HttpRequestClient http= new HttpRequestClient(connection);

	   		string response = this.n(http, connection, element, "POST", url, parameters, null);

			this.V(response, "/json", http.U());

		}

		public string tp() {
			string result = "";
			return result;
		}



		}
}
