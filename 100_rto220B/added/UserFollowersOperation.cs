using System;
using System.Collections.Generic;

namespace rto220B {
	/// <summary>The user lookup of the followers (the other half of UserFollowersOperation).</summary>
	internal partial class UserFollowersOperation {
		private void P(NamedValueItem element) {
			currentCall = UserCall;
			LookUp(this, this, followerIds, element);
		}

		/// <summary>
		/// After the ids of followers or friends (UserFollowing): with LookUpUsers (the default) their users are looked up
		/// (users/lookup.json, 100 ids a request, at most MaxUserLookup ids, 100 when none is given), each user a row
		/// (rows.k); without it each id is a row.
		/// </summary>
		internal static void LookUp(OperationBase operation, IResponseRowHandler rows, string[] found, NamedValueItem element) {
			List<string> ids = new List<string>(found);
			ids.RemoveAll(id => TextHelpers.lk(id));
			if(!TextHelpers.vx(operation.b("LookUpUsers"), true)) {
				foreach(string id in ids) {
					operation.l.WI().Jo("id", id);
					rows.k(operation.l);
				}
				return;
			}
			int most = Math.Min(ids.Count, TextHelpers.vY(operation.b("MaxUserLookup"), 100));
			for(int start = 0; start < most; start += 100) {
				OrderedNameMap parameters = new OrderedNameMap();
				parameters.P("user_id", string.Join(",", ids.GetRange(start, Math.Min(100, most - start)).ToArray()));
				RequestSettings connection = new RequestSettings(element);
				HttpRequestClient http = new HttpRequestClient(connection);
				string response = operation.n(http, connection, element, "GET", "https://api.twitter.com/1.1/users/lookup.json", parameters, null);
				operation.H(response, "/json", http.U(), rows);
			}
		}
	}
}
