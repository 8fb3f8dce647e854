namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The client credentials and tokens of an OAuth sign-in, as given in a connection string or
    /// persisted after a refresh.
    /// </summary>
    public class OAuthData
    {
        public OAuthData(string clientId, string clientSecret, string accessToken, string refreshToken)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        /// <summary>
        /// The values set here are kept; empty ones are taken from the other data.
        /// </summary>
        public OAuthData Merge(OAuthData other)
        {
            if (other == null)
            {
                return this;
            }

            return new OAuthData(
                string.IsNullOrEmpty(ClientId) ? other.ClientId : ClientId,
                string.IsNullOrEmpty(ClientSecret) ? other.ClientSecret : ClientSecret,
                string.IsNullOrEmpty(AccessToken) ? other.AccessToken : AccessToken,
                string.IsNullOrEmpty(RefreshToken) ? other.RefreshToken : RefreshToken);
        }
    }
}
