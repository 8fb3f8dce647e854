using System;
using System.Text;
using EvdeFen.Sql;

namespace MailChimpConnector {
  /// <summary>
  /// The settings and the result of an OAuth 2.0 sign-in: the client (from the inputs client_id and client_secret),
  /// the authorization and token addresses, the callback, the code (t) or refresh token (Qm) to exchange, extra
  /// authorization parameters (YB), and, after the exchange, the access token (YU) with the token request (Yj, YF).
  /// </summary>
  internal class OAuthSettings {
    internal string ClientId;
    internal string ClientSecret;
    internal string Version;
    internal string SuccessText;
    internal string FailureText;
    internal string AuthorizationUrl;
    internal string TokenUrl;
    internal string Callback;
    internal string ResponseType;
    internal string Verifier;
    internal string RefreshToken;
    internal string AccessToken;
    internal string TokenParameters;
    private readonly ColumnValueMap extra = new ColumnValueMap();

    public static OAuthSettings Uf(ExecutionContext context) {
      return new OAuthSettings { ClientId = context.HZ("client_id"), ClientSecret = context.HZ("client_secret") };
    }

    public void S(string version) { Version = version; }
    public void QS(string text) { SuccessText = text; }
    public void Qo(string text) { FailureText = text; }
    public void f(string url) { AuthorizationUrl = url; }
    public void U(string url) { TokenUrl = url; }
    public void P(string callback) { Callback = callback; }
    public void Kf(string responseType) { ResponseType = responseType; }
    public void t(string verifier) { Verifier = verifier; }
    public void Qm(string refreshToken) { RefreshToken = refreshToken; }
    public ColumnValueMap YB() { return extra; }
    public string Yj() { return TokenParameters == null ? null : TokenUrl; }
    public string YF() { return TokenParameters; }
    public string YU() { return AccessToken; }
  }

  /// <summary>The OAuth 2.0 steps: the authorization address, and the exchange of a code for a token.</summary>
  internal static class OAuth2Flow {
    /// <summary>The address the user signs in at: the authorization address with the client, callback and extra parameters.</summary>
    public static string S(OAuthSettings oauth, ExecutionContext context, bool escape) {
      StringBuilder url = new StringBuilder(oauth.AuthorizationUrl);
      url.Append("?response_type=").Append(Value(oauth.ResponseType, escape));
      url.Append("&client_id=").Append(Value(oauth.ClientId, escape));
      url.Append("&redirect_uri=").Append(Value(oauth.Callback, escape));
      foreach (var pair in oauth.YB()) {
        url.Append('&').Append(pair.Key).Append('=').Append(Value(Convert.ToString(pair.Value), escape));
      }
      return url.ToString();
    }

    /// <summary>
    /// Gets the access token. mode 0: exchanges the code (or the refresh token) at the token address. mode 1 would
    /// open a browser and wait for the callback on this machine, which a provider here cannot: it is refused.
    /// </summary>
    public static void S(OAuthSettings oauth, ExecutionContext context, bool escape, int mode) {
      if (mode == 1) {
        throw new MailChimpException("OAuth", "Getting the code through a browser (AuthMode APP) is not supported: get the code at the authorization address and pass it as the verifier (AuthMode WEB).");
      }
      string grant = StringUtil.oN(oauth.Verifier) && !StringUtil.oN(oauth.RefreshToken)
        ? "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(oauth.RefreshToken)
        : "grant_type=authorization_code&code=" + Uri.EscapeDataString(oauth.Verifier ?? "");
      oauth.TokenParameters = grant + "&client_id=" + Value(oauth.ClientId, true) + "&client_secret=" + Value(oauth.ClientSecret, true)
        + "&redirect_uri=" + Value(oauth.Callback, true);
      HttpRequestSettings settings = new HttpRequestSettings(context.gg());
      settings.Wd(oauth.TokenUrl);
      HttpExchange request = new HttpExchange(settings);
      request.x(oauth.TokenParameters);
      try {
        p reader = new p();
        reader.h(new HttpRequestSender().a(request, "POST"));
        if (!reader.e("/json/access_token")) {
          throw new MailChimpException("OAuth", oauth.FailureText);
        }
        reader.G("/json/access_token");
        oauth.AccessToken = reader.d();
      } finally {
        request.Y();
      }
    }

    private static string Value(string value, bool escape) {
      return escape ? Uri.EscapeDataString(value ?? "") : value;
    }
  }
}
