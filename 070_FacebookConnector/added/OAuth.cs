using System;
using System.Collections.Generic;

namespace FacebookConnector {
  /// <summary>
  /// The values of an OAuth exchange, read from a request's inputs (client_id, client_secret, callbackurl,
  /// AccessToken, and the verifier "code"): el() the client id, eO() the secret, eP() the callback, eg() the access
  /// token; N and i set the authorize and token addresses, EN/es the response type, w the version, cN/cS the texts a
  /// browser page shows, o a local callback; ek() holds extra parameters and, after an exchange, the answer's values;
  /// eJ() is the last answer's text.
  /// </summary>
  internal class AuthContext {
    private readonly DataRow input;
    private readonly NameValueCollection extra = new NameValueCollection();
    private string responseType = "";
    private string callback;
    internal string AuthorizeUrl;
    internal string TokenUrl;
    internal string Version;
    internal string AccessToken;
    internal string Response;

    private AuthContext(DataRow input) {
      this.input = input;
      callback = StringHelper.hm(input.fg("callbackurl"), input.fg("CallbackUrl"));
      AccessToken = StringHelper.hm(input.fg("AccessToken"), input.fg("oauthaccesstoken"));
    }

    public static AuthContext aJ(SelectRequest request) {
      return new AuthContext(request.ff());
    }

    public static AuthContext ad(DataRow parameters) {
      return new AuthContext(parameters);
    }

    public string el() {
      return StringHelper.hm(input.fg("client_id"), input.fg("OAuthClientId"));
    }

    public string eO() {
      return StringHelper.hm(input.fg("client_secret"), input.fg("OAuthClientSecret"));
    }

    public string eP() {
      return callback ?? "";
    }

    public string eg() {
      return AccessToken ?? "";
    }

    public string es() {
      return responseType;
    }

    public void EN(string type) {
      responseType = type;
    }

    public void N(string url) {
      AuthorizeUrl = url;
    }

    public void i(string url) {
      TokenUrl = url;
    }

    public void w(string version) {
      Version = version;
    }

    public void cN(string text) {
    }

    public void cS(string text) {
    }

    public void o(string url) {
      if (StringHelper.qP(callback)) {
        callback = url;
      }
    }

    public NameValueCollection ek() {
      return extra;
    }

    public string eJ() {
      return Response ?? "";
    }

    /// <summary>The verifier the caller got back from the sign-in page.</summary>
    internal string Verifier() {
      return StringHelper.hm(input.fg("Verifier"), StringHelper.hm(input.fg("oauthverifier"), input.fg("code")));
    }
  }

  /// <summary>
  /// The OAuth steps: Jd is the address of the sign-in page; hX gets the access token with the verifier the sign-in
  /// gave (a POST of the code to the token address); without a verifier it refuses, as a sign-in in a browser cannot
  /// be made here.
  /// </summary>
  internal static class OAuthHelper {
    public static string Jd(AuthContext auth, SelectRequest request, bool unused) {
      List<string> pairs = new List<string> {
        "client_id=" + StringHelper.qc(auth.el()),
        "redirect_uri=" + StringHelper.qc(auth.eP()),
        "response_type=" + StringHelper.qc(StringHelper.hm(auth.es(), "code"))
      };
      foreach (string name in auth.ek().Keys) {
        pairs.Add(StringHelper.qc(name) + "=" + StringHelper.qc((string)auth.ek().v(name)));
      }
      return auth.AuthorizeUrl + "?" + string.Join("&", pairs);
    }

    public static void hX(AuthContext auth, SelectRequest request, bool unused, int mode) {
      string verifier = auth.Verifier();
      if (StringHelper.qP(verifier)) {
        throw new ConnectorAuthException("No OAuth verifier was given: the sign-in in a browser is not available. Give the verifier, or the OAuthAccessToken.");
      }
      HttpRequest settings = new HttpRequest(request.ff());
      settings.nP("application/x-www-form-urlencoded");
      settings.QX(auth.TokenUrl);
      HttpPost post = new HttpPost(settings);
      post.k("code=" + StringHelper.qc(verifier) + "&client_id=" + StringHelper.qc(auth.el()) + "&client_secret=" + StringHelper.qc(auth.eO()) +
        "&redirect_uri=" + StringHelper.qc(auth.eP()));
      auth.Response = new HttpClient().a(post);
      Newtonsoft.Json.Linq.JToken json = AsyncRequest.Parse(auth.Response);
      foreach (string name in new[] { "access_token", "expires_in", "expires" }) {
        Newtonsoft.Json.Linq.JToken value = AsyncRequest.Select(json, "/json/" + name);
        if (value != null) {
          auth.ek().N(name == "expires_in" ? "expires" : name, AsyncRequest.Text(value));
        }
      }
      auth.AccessToken = (string)auth.ek().v("access_token");
      request.Bl("OAuthAccessToken", auth.AccessToken);
    }
  }

  /// <summary>The message of an error answer at the first of the paths that holds one, else the error's own message.</summary>
  internal static class ErrorParser {
    public static string f(string response, string format, string unused, string message, string messagePaths, string codePaths, string unused2) {
      try {
        Newtonsoft.Json.Linq.JToken json = AsyncRequest.Parse(response);
        foreach (string path in StringHelper.cW(messagePaths, true)) {
          Newtonsoft.Json.Linq.JToken value = AsyncRequest.Select(json, path);
          if (value != null) {
            return AsyncRequest.Text(value);
          }
        }
      } catch (LookupException) {
      }
      return message;
    }
  }

  /// <summary>An OAuth step that cannot be made.</summary>
  internal class ConnectorAuthException : Exception {
    public ConnectorAuthException(string message) : base(message) {
    }
  }

  /// <summary>The operation that gets an access token (the token exchange of OAuthTokenExchanger).</summary>
  internal class AccessTokenFetcher : OAuthTokenExchanger {
  }

  /// <summary>The operation that gives the address of the sign-in page (OAuthDialogRequest's).</summary>
  internal class AuthorizationRequest : OAuthDialogRequest {
  }
}
