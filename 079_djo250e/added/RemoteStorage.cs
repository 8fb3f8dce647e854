using System;

namespace djo250e {
	/// <summary>
	/// A file store over a SharePoint client (the SharePoint REST and SOAP handlers give it): SharePoint is not
	/// reachable from here, so every call is refused.
	/// </summary>
	internal sealed class yFw : yVh {
		public yFw(object client, object context) {
		}

		private static Exception Refused() {
			return new NotSupportedException("SharePoint storage is not available: SharePoint can't be reached from here.");
		}

		public void VW(ynD entry) { throw Refused(); }
		public void IK() { }
		public void ro() { }
		public bool Vj(ynD entry) { throw Refused(); }
		public void on(ynD entry, QVS content) { throw Refused(); }
		public yFF VV(ynD entry) { throw Refused(); }
		public void oT(ynD source, ynD target) { throw Refused(); }
		public void oY(ynD source, ynD target) { throw Refused(); }
	}
}
