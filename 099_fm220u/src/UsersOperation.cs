namespace fm220u {
	/// <summary>
/// This class is responsible for the retrieval of data from the 'Users' table.
/// </summary>
internal class UsersOperation: ServiceOperationBase, IProviderOperation {
		/// <summary>
		/// Reads the profile of the account that owns the token.
		/// </summary>
		public void DU(OperationContext c) {
			Rp(c);
			string url = cnb + "users/me";
			m.OR("repeatElementXpath", "/json/data/");
			m.OR("url", url);
			c.FS(new JsonGetRequest(), m);
		}
		public string Dz() {
			return null;
		}
	}
}
