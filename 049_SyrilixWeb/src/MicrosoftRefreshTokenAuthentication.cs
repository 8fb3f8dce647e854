/*
 * Adds an Authorization header from an access token obtained by redeeming stored refresh tokens
 * through IHttp. A new token is fetched only when the cached one has expired or a new one is
 * forced. The stored refresh tokens are tried in order until one is accepted, and the rotated
 * refresh token from the response is stored again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using Syrilix.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Syrilix.Web
{
    public class MicrosoftRefreshTokenAuthentication : BaseAuthentication
    {
        private readonly IHttp _http;
        private readonly string _clientId;
        private readonly ITokenStorage _storage;
        /// <summary>
        /// Kept across calls on this instance and replaced on every refresh.
        /// </summary>
        private AccessToken _accessToken = AccessToken.None;

        public MicrosoftRefreshTokenAuthentication(IHttp http, string clientId, ITokenStorage storage)
        {
            _http = http;
            _clientId = clientId;
            _storage = storage;
        }

        public override bool IsCacheable => false;

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            if (_accessToken.IsExpired | forceNewAuth)
            {
                _accessToken = RefreshAccessToken(authenticationData);
            }

            // The header value is the token type and the token value separated by a space, for
            // example Bearer followed by the token.
            authenticationData.AddHeader(
                "Authorization", _accessToken.Type + " " + _accessToken.Value);
        }

        private AccessToken RefreshAccessToken(AuthenticationData authenticationData)
        {
            var refreshTokens = _storage.GetTokens(authenticationData.Url);

            if (refreshTokens == null || !refreshTokens.Any())
            {
                throw new AuthenticationException("No refresh token found! Please authenticate first.");
            }

            var json = GetNewRefreshToken(refreshTokens);

            // Missing fields fall back to token type Bearer, a lifetime of 3600 seconds, and empty
            // strings for both tokens, which the checks below reject. An expires_in of 1800 makes
            // the token expire half an hour from now.
            var tokenType = json["token_type"]?.Value<string>() ?? "Bearer";
            var refreshToken = json["refresh_token"]?.Value<string>() ?? "";
            var expiresIn = json["expires_in"]?.Value<int>() ?? 3600;
            var token = json["access_token"]?.Value<string>() ?? "";

            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                throw ErrorHandling.CreateException("No refresh token was returned!");
            }

            if (string.IsNullOrWhiteSpace(token))
            {
                throw ErrorHandling.CreateException("No access token was returned!");
            }

            var expires = DateTime.Now.AddSeconds(expiresIn);
            var newAccessToken = new AccessToken(tokenType, token, expires);

            // The rotated refresh token is saved under the request URL so the next refresh uses
            // it. The access token stays only in memory.
            _storage.AddToken(authenticationData.Url, refreshToken);

            return newAccessToken;
        }

        private JObject GetNewRefreshToken(string[] refreshTokens)
        {
            // Tokens are tried in the order storage returns them. An AuthenticationException moves
            // on to the next token and is rethrown only for the last one; any other exception ends
            // the loop at once. With tokens A and B, a rejected A leads to B, and B's response is
            // returned.
            var queue = new Queue<string>(refreshTokens);

            do
            {
                var refreshToken = queue.Dequeue();

                try
                {
                    return GetNewRefreshToken(refreshToken);
                }
                catch (AuthenticationException)
                {
                    if (queue.Any())
                    {
                        continue;
                    }

                    throw;
                }
            } while (queue.Any());

            return new JObject();
        }

        private JObject GetNewRefreshToken(string refreshToken)
        {
            var postData = "grant_type=refresh_token&client_id=" + _clientId +
                           "&refresh_token=" + refreshToken;

            var response = _http.ExecuteRequest(postData);

            var jsonResponse = JsonConvert.DeserializeObject<JObject>(response);

            if (jsonResponse == null)
            {
                throw ErrorHandling.CreateException("Unable to parse response!");
            }

            // An error_description becomes an AuthenticationException, the exception type that
            // lets the caller try the next stored token.
            if (jsonResponse.ContainsKey("error_description"))
            {
                var errorDescription = jsonResponse["error_description"]?.Value<string>();

                throw ErrorHandling.CreateException<AuthenticationException>(errorDescription);
            }

            return jsonResponse;
        }
    }
}
