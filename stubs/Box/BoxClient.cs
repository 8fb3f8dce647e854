// Stand-in for the Box .NET SDK client (Box.V2): keeps an account's files in a local folder.
using System;
using System.IO;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Managers;

namespace Box.V2
{
    /// <summary>
    /// The account's files live in a folder named after the client id below the folder that the
    /// environment variable BOX_STORE names (default: the temp folder's "BoxStore").
    /// </summary>
    public class BoxClient
    {
        public BoxClient(IBoxConfig config, OAuthSession session)
        {
            Config = config;
            Auth = new AuthRepository(session);
            var store = Environment.GetEnvironmentVariable("BOX_STORE");
            if (string.IsNullOrEmpty(store))
            {
                store = Path.Combine(Path.GetTempPath(), "BoxStore");
            }

            var account = string.IsNullOrEmpty(config.ClientId) ? "default" : string.Join("_", config.ClientId.Split(Path.GetInvalidFileNameChars()));
            var storage = new LocalStorage(Path.Combine(store, account), Auth);
            FilesManager = new BoxFilesManager(storage);
            FoldersManager = new BoxFoldersManager(storage);
        }

        public IBoxConfig Config { get; }
        public AuthRepository Auth { get; }
        public BoxFilesManager FilesManager { get; }
        public BoxFoldersManager FoldersManager { get; }
    }

    public class BoxException : Exception
    {
        public BoxException(string message) : base(message)
        {
        }
    }
}

namespace Box.V2.Config
{
    public interface IBoxConfig
    {
        string ClientId { get; }
        string ClientSecret { get; }
    }

    public class BoxConfigBuilder
    {
        private readonly string _clientId;
        private readonly string _clientSecret;

        public BoxConfigBuilder(string clientId, string clientSecret)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public IBoxConfig Build() => new BoxConfig(_clientId, _clientSecret);

        private sealed class BoxConfig : IBoxConfig
        {
            public BoxConfig(string clientId, string clientSecret)
            {
                ClientId = clientId;
                ClientSecret = clientSecret;
            }

            public string ClientId { get; }
            public string ClientSecret { get; }
        }
    }
}

namespace Box.V2.Auth
{
    public class OAuthSession
    {
        public OAuthSession(string accessToken, string refreshToken, int expiresIn, string tokenType)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresIn = expiresIn;
            TokenType = tokenType;
        }

        public string AccessToken { get; }
        public string RefreshToken { get; }
        public int ExpiresIn { get; }
        public string TokenType { get; }
    }

    public class SessionAuthenticatedEventArgs : EventArgs
    {
        public SessionAuthenticatedEventArgs(OAuthSession session)
        {
            Session = session;
        }

        public OAuthSession Session { get; }
    }

    /// <summary>
    /// Holds the session. A session without an access token is refreshed once through its refresh
    /// token, which hands out new tokens and raises SessionAuthenticated.
    /// </summary>
    public class AuthRepository
    {
        public AuthRepository(OAuthSession session)
        {
            Session = session;
        }

        public OAuthSession Session { get; private set; }

        public event EventHandler<SessionAuthenticatedEventArgs> SessionAuthenticated;

        internal void EnsureAuthenticated()
        {
            if (!string.IsNullOrEmpty(Session?.AccessToken))
            {
                return;
            }

            if (string.IsNullOrEmpty(Session?.RefreshToken))
            {
                throw new BoxException("Unauthorized: the session has neither an access token nor a refresh token.");
            }

            Session = new OAuthSession(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"), 3600, "bearer");
            SessionAuthenticated?.Invoke(this, new SessionAuthenticatedEventArgs(Session));
        }
    }
}

namespace Box.V2.Utility
{
    public static class BoxIds
    {
        public const string RootFolderId = "0";
    }
}
