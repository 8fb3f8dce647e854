// Stand-in for the Dropbox .NET SDK client (Dropbox.Api): keeps an account's files in a local folder.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    public class DropboxClientConfig
    {
        public DropboxClientConfig(string userAgent)
        {
            UserAgent = userAgent;
        }

        public string UserAgent { get; }

        public HttpClient HttpClient { get; set; }
    }

    /// <summary>
    /// The account's files live in a folder named after the app key below the folder that the
    /// environment variable DROPBOX_STORE names (default: the temp folder's "DropboxStore").
    /// </summary>
    public class DropboxClient : IDisposable
    {
        private readonly string _refreshToken;
        private string _accessToken;

        public DropboxClient(string oauth2AccessToken, string oauth2RefreshToken, string appKey, string appSecret, DropboxClientConfig config)
        {
            _accessToken = oauth2AccessToken;
            _refreshToken = oauth2RefreshToken;
            var store = Environment.GetEnvironmentVariable("DROPBOX_STORE");
            if (string.IsNullOrEmpty(store))
            {
                store = Path.Combine(Path.GetTempPath(), "DropboxStore");
            }

            var account = string.IsNullOrEmpty(appKey) ? "default" : string.Join("_", appKey.Split(Path.GetInvalidFileNameChars()));
            Files = new FilesUserRoutes(Path.Combine(store, account), () => _accessToken);
        }

        public FilesUserRoutes Files { get; }

        /// <summary>
        /// Gets a new access token for the refresh token; without a refresh token nothing changes.
        /// </summary>
        public Task<bool> RefreshAccessToken()
        {
            if (string.IsNullOrEmpty(_refreshToken))
            {
                return Task.FromResult(false);
            }

            _accessToken = "access-" + Guid.NewGuid().ToString("N");
            return Task.FromResult(true);
        }

        public void Dispose()
        {
        }
    }

    public class AuthError
    {
        public AuthError(bool isExpiredAccessToken)
        {
            IsExpiredAccessToken = isExpiredAccessToken;
        }

        public bool IsExpiredAccessToken { get; }
    }

    public class AuthException : Exception
    {
        public AuthException(AuthError errorResponse, string message) : base(message)
        {
            ErrorResponse = errorResponse;
        }

        public AuthError ErrorResponse { get; }
    }

    public class ApiException<TError> : Exception
    {
        public ApiException(TError errorResponse, string message) : base(message)
        {
            ErrorResponse = errorResponse;
        }

        public TError ErrorResponse { get; }
    }
}
