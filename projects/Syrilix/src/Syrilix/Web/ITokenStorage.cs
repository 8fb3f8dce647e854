using System;

namespace Syrilix.Web
{
    /// <summary>
    /// Keeps refresh tokens per URL.
    /// </summary>
    public interface ITokenStorage
    {
        void AddToken(String url, String token);

        String[] GetTokens(String url);
    }
}
