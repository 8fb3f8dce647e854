namespace fm220u {
	internal class GetOAuthAuthorizationUrlOperation: jD {
		public string Dz() {
			string c = "";
			return c;
		}
		/// <summary>
		/// Emits one row holding the OAuth authorization URL.
		/// </summary>
		public void DU(UVi c) {
			NUo oauth = NUo.XS(c);
			string url = NUE.Q(oauth, c, true);
			c.FM("url", url);
			c.jT();
		}
	}
}
