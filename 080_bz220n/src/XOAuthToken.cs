/*
 * Holds an access token, a refresh token and a validity flag; after construction only the refresh
 * token can change, and the parameterless constructor gives two empty strings marked valid.
 */
namespace bz220n
{
    internal class XOAuthToken
	{
		private string _access;
		private string _refresh;

		private bool _valid;

		public XOAuthToken() : this("", "", true)
		{
		}

		public XOAuthToken(string access, string refresh) : this(access, refresh, true)
		{
		}

		public XOAuthToken(string access, string refresh, bool valid)
		{
			this._access = access;
			this._refresh = refresh;
			this._valid = valid;
		}

		public string getAccessToken()
		{
			return _access;
		}

		public string getRefreshToken()
		{
			return _refresh;
		}

		public bool isValid()
		{
			return this._valid;
		}

		public void setRefreshToken(string refresh)
		{
			_refresh = refresh;
		}
	}
}
