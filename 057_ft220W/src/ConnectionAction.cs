/*
 * HTTP operation that sends and accepts JSON and maps error responses to errors for the user. Ma
 * chooses its response sink from the context's isAuthorization value. dU checks 302 first as a
 * credentials error. Next it maps 500 with 'ID must be' and 400 with 'not valid for Guid' to an
 * invalid-ID error. An empty-bodied 401 calls qM("iterator") on the statestore, stores a new token
 * in _session and throws oCF wrapping the exception; with no stored session it reports a
 * credentials error.
 */
using System;

namespace ft220W {
	internal class ConnectionAction : HttpOperation {
		public ConnectionAction() {
		}
		public ConnectionAction(ENQ context) : base(context) {
		}
		public override ResponseSinkBase Ma() {
			if (!oCm.Ah(this.d.aq("isAuthorization"))) {
				return new RawBodySink(this.d);
			}
			RawOutputSink reader = new RawOutputSink(this.d);
			reader.n.H(oBg.csv);
			reader.n.wF(true);
			return reader;
		}
		public override void Mh() {
			cmz.D("application/json");
			cmz.TA("application/json");
			cmz.Ql(false);
			cmz.eT(true);
		}
		public override void dU(Exception exception) {
			string responseBody = x.E();
			int statusCode = cmy.Q();
			if (statusCode == 302) {
				throw ScriptErrors.E("500", "Please check your credentials again.", new object[0]);
			}
			if (((statusCode == 500)) && oCm.RR(responseBody, "ID must be", true)) {
				throw new ToR("Please specify a valid ID");
			}
			if (((statusCode == 400)) && oCm.RR(responseBody, "not valid for Guid", true)) {
				throw new ToR("Please specify a valid ID");
			}
			if (((statusCode == 401)) && oCm.Ah(responseBody)) {
				((ThT)this.d.aK("statestore")).qM("iterator");
				oXN connection = (oXN)this.d.aK("CONNECTION");
				if (oCm.Ah(connection.GetConnectionProperty("_session"))) {
					throw ScriptErrors.E("500", "Please check your credentials again.", new object[0]);
				}
				string token = CommonUtils.RequestToken(this.d, this.d.dh());
				connection.SetConnectionProperty("_session", token);
				throw new oCF(exception);
			}
			base.dU(exception);
		}
	}
}
