using System;

namespace djo250e {
	/// <summary>
	/// A file store over a SharePoint client (the SharePoint REST and SOAP handlers give it): SharePoint is not
	/// reachable from here, so every call is refused.
	/// </summary>
	internal sealed class SharePointFileStore : IFileStore {
		public SharePointFileStore(object client, object context) {
		}

		private static Exception Refused() {
			return new NotSupportedException("SharePoint storage is not available: SharePoint can't be reached from here.");
		}

		public void VW(StorageEntry entry) { throw Refused(); }
		public void IK() { }
		public void ro() { }
		public bool Vj(StorageEntry entry) { throw Refused(); }
		public void on(StorageEntry entry, QVS content) { throw Refused(); }
		public yFF VV(StorageEntry entry) { throw Refused(); }
		public void oT(StorageEntry source, StorageEntry target) { throw Refused(); }
		public void oY(StorageEntry source, StorageEntry target) { throw Refused(); }
	}
}
