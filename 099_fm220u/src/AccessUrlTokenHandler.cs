/*
 * Hg stores the access_url value read through OP in the context as AccessURL before the base Hg
 * runs, and Hw removes the state entry.
 */
namespace fm220u {
	internal class AccessUrlTokenHandler: OAuthTokenHandler {
		public override void Hg(OperationContext c, OAuthSettings d) {
			c.FM("AccessURL", (string)d.OP().f("access_url"));
			base.Hg(c, d);
		}
		public override void Hw(OperationContext c, OAuthSettings d) {
			d.OP().Remove("state");
		}
	}
}
