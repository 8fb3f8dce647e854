/*
 * Copies connection properties and caller-supplied values into the key names an OAuth exchange
 * uses. The five-argument T picks the token and refresh token, then hands off to O. O settles
 * client credentials, scope, callback URL and authscheme, then calls the two-argument T for JWT
 * settings. That chain fixes the order, so later steps can read or overwrite keys set earlier. Q
 * maps returned token fields back to property names, and X derives request fields such as
 * redirect_uri, access_type and code from props alone.
 */
using EvdeFen.Sql;
using System;

namespace quabera
{ 
  internal class wBO
  {
    public static string I = "http://localhost:33333";

    public static void T(EvdeFen.Sql.IDataConnection conn, QFu props, string url, string origRedirectUri, string redirectUri)
    {
      // A value already in props wins; the connection property is only read in the else branch,
      // and the refresh token below follows the same order.
      if (!CT.jF(props.Mp("OAuthAccessToken")))
      {
        props.Vh("token", props.Mp("OAuthAccessToken"));
      }
      else if (!CT.jF(conn.GetConnectionProperty("OAuthAccessToken")))
      {
        props.Vh("token", conn.GetConnectionProperty("OAuthAccessToken"));
      }

      if (!CT.jF(props.Mp("OAuthRefreshToken")))
      {
        props.Vh("refresh_token", props.Mp("OAuthRefreshToken"));
      }
      else if (!CT.jF(conn.GetConnectionProperty("OAuthRefreshToken")))
      {
        props.Vh("refresh_token", conn.GetConnectionProperty("OAuthRefreshToken"));
      }

      props.Vh("version", "2.0");

      O(conn, props, url, origRedirectUri, redirectUri);
    }
    public static void O(EvdeFen.Sql.IDataConnection conn, QFu props, string url, string origRedirectUri, string redirectUri)
    {
      byte[] key = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
      string clientId = "";
      string clientSecret = "";

      // clientId is computed only when url passes this check, and clientSecret also needs
      // origRedirectUri. Otherwise both keep their initial values. Any exception is rewrapped as a
      // Tw carrying its message.
      if (!CT.jF(url))
      {
        try
        {
          clientId = CT.Hi(Cl.H(CT.Hi(key), url));
          if (!CT.jF(origRedirectUri))
          {
            clientSecret = CT.Hi(Cl.H(CT.Hi(key), origRedirectUri));
          }
        }
        catch (System.Exception ex)
        {
          throw new Tw("", CT.Hm(ex));
        }
      }

      // Unlike the token keys, scope tests props without negation, so the connection scope is
      // copied only when that test holds for props.
      if (CT.jF(props.Mp("scope")) && !CT.jF(conn.GetConnectionProperty("scope")))
      {
        props.Vh("scope", conn.GetConnectionProperty("scope"));
      }

      if (!CT.jF(conn.GetConnectionProperty("OAuthLaunchBrowserCmd")))
      {
        props.Vh("launch_browser_cmd", conn.GetConnectionProperty("OAuthLaunchBrowserCmd"));
      }

      // callback_url has three sources in order: props CallbackUrl, connection CallbackUrl, then
      // the redirectUri argument.
      if (!CT.jF(props.Mp("CallbackUrl")))
      {
        props.Vh("callback_url", props.Mp("CallbackUrl"));
      }
      else if (!CT.jF(conn.GetConnectionProperty("CallbackUrl")))
      {
        props.Vh("callback_url", conn.GetConnectionProperty("CallbackUrl"));
      }
      else
      {
        props.Vh("callback_url", redirectUri);
      }

      if (!CT.jF(conn.GetConnectionProperty("oauthclientid")))
      {
        props.Vh("client_id", conn.GetConnectionProperty("oauthclientid"));
      }
      if (!CT.jF(conn.GetConnectionProperty("oauthclientsecret")))
      {
        props.Vh("client_secret", conn.GetConnectionProperty("oauthclientsecret"));
      }

      // Only when neither oauthclientid nor oauthclientsecret passes the check are the computed
      // clientId and clientSecret used, and the pair is marked IsEvdeFenOAuth.
      if (CT.jF(conn.GetConnectionProperty("oauthclientid")) && CT.jF(conn.GetConnectionProperty("oauthclientsecret")))
      {
        // Under CloudHub the built-in credentials are rejected unless UseEvdeFenCallback is true.
        if (CT.Og(conn.GetConnectionProperty("EvdeFenApp"), "CloudHub") && !CT.Oa(props.Mp("UseEvdeFenCallback"), false))
        {
          throw new Tw("OAuthException", "Custom OAuth credentials must be specified.");
        }

        props.Vh("client_id", clientId);
        props.Vh("client_secret", clientSecret);
        props.Vh("IsEvdeFenOAuth", "true");

        if (CT.Oa(props.Mp("UseEvdeFenCallback"), false))
        {
          // The callback URL chosen above is moved into state before callback_url is replaced;
          // swapping these two lines would store the replacement in state.
          props.Vh("state", props.Mp("callback_url"));
          props.Vh("callback_url", "https://oauth.example/oauth/");
        }
      }

      else if (CT.Og(conn.GetConnectionProperty("EvdeFenApp"), "CloudHub"))
      {
        props.Vh("IsEvdeFenOAuth", "true");
        props.Vh("state", props.Mp("callback_url"));
        props.Vh("callback_url", "https://oauth.example/oauth/");
      }

      if (!CT.jF(conn.GetConnectionProperty("authscheme")))
      {
        props.Vh("authscheme", conn.GetConnectionProperty("authscheme"));
      }

      T(conn, props);
    }
    public static void T(EvdeFen.Sql.IDataConnection conn, QFu props)
    {
      if (!CT.jF(conn.GetConnectionProperty("oauthusejwt")))
      {
        props.Vh("oauth_use_jwt", conn.GetConnectionProperty("oauthusejwt"));
      }
      if (!CT.jF(conn.GetConnectionProperty("OAuthJWTIssuer")))
      {
        props.Vh("jwt_issuer", conn.GetConnectionProperty("OAuthJWTIssuer"));
      }
      if (!CT.jF(conn.GetConnectionProperty("OAuthJWTSubject")))
      {
        props.Vh("jwt_subject", conn.GetConnectionProperty("OAuthJWTSubject"));
      }
      if (!CT.jF(conn.GetConnectionProperty("OAuthJWTValidityTime")))
      {
        props.Vh("jwt_validity_time", conn.GetConnectionProperty("OAuthJWTValidityTime"));
      }
      if (!CT.jF(conn.GetConnectionProperty("OAuthJWTCertType")))
      {
        props.Vh("jwt_cert_store_type", conn.GetConnectionProperty("OAuthJWTCertType"));
      }
      string jwtCert = conn.GetConnectionProperty("OAuthJWTCert");
      if (!CT.jF(jwtCert))
      {
        props.Vh("jwt_cert_store", jwtCert);
      }

      string authscheme = conn.GetConnectionProperty("authscheme");
      // oauth_use_jwt is forced to true for OAuthJWT, or for auto when a certificate is given,
      // overriding the oauthusejwt value copied above. AzureServicePrincipal with a certificate
      // only turns on the certificate store.
      if (CT.Og(authscheme, "OAuthJWT") || (CT.Og(authscheme, "auto") && !CT.jF(jwtCert)))
      {
        props.Vh("oauth_use_jwt", "true");
        props.Vh("oauth_use_jwt_cert_store", "true");
      }
      else if (CT.Og(authscheme, "AzureServicePrincipal") && !CT.jF(jwtCert))
      {
        props.Vh("oauth_use_jwt_cert_store", "true");
      }

      if (!CT.jF(conn.GetConnectionProperty("OAuthJWTCertPassword")))
      {
        props.Vh("jwt_cert_store_password", conn.GetConnectionProperty("OAuthJWTCertPassword"));
      }
      if (!CT.jF(conn.GetConnectionProperty("OAuthJWTCertSubject")))
      {
        props.Vh("jwt_cert_subject", conn.GetConnectionProperty("OAuthJWTCertSubject"));
      }
    }

    /// <summary>
    /// Maps returned token fields onto connection property names, passing each ggl:-prefixed name
    /// to props.Mq after its copy.
    /// </summary>
    public static void Q(QFu props)
    {
      if (!CT.jF(props.Mp("authtoken")))
      {
        props.Vh("OAuthAccessToken", props.Mp("authtoken"));
        props.Mq("ggl:authtoken");
      }
      if (!CT.jF(props.Mp("refresh_token")))
      {
        props.Vh("OAuthRefreshToken", props.Mp("refresh_token"));
        props.Mq("ggl:refresh_token");
      }
      if (!CT.jF(props.Mp("expires_in")))
      {
        props.Vh("ExpiresIn", props.Mp("expires_in"));
        props.Mq("ggl:expires_in");
      }
      if (!CT.jF(props.Mp("url")))
      {
        props.Vh("URL", props.Mp("url"));
        props.Mq("ggl:url");
      }
    }
    public static void X(QFu props)
    {
      // Mode, prompt, response type and access type are uppercased; for example, AuthMode app
      // becomes authmode APP.
      if (!CT.jF(props.Mp("AuthMode")))
        props.Vh("authmode", props.Mp("AuthMode").ToUpper());

      if (!CT.jF(props.Mp("Scope")))
        props.Vh("scope", props.Mp("Scope"));

      if (!CT.jF(props.Mp("callback_url")))
        props.Vh("redirect_uri", props.Mp("callback_url"));
      else if (!CT.jF(props.Mp("CallbackURL")))
        props.Vh("redirect_uri", props.Mp("CallbackURL"));

      if (!CT.jF(props.Mp("Prompt")))
        props.Vh("prompt", props.Mp("Prompt").ToUpper());

      if (!CT.jF(props.Mp("ResponseType")))
        props.Vh("response_type", props.Mp("ResponseType").ToUpper());

      if (!CT.jF(props.Mp("AccessType")))
        props.Vh("access_type", props.Mp("AccessType").ToUpper());

      // This reads authmode after the uppercased copy above, so an APP mode replaces any
      // AccessType given with OFFLINE. It must stay after the access_type copy.
      if (!CT.jF(props.Mp("authmode")))
      {
        var mode = props.Mp("authmode");
        if (QKV.o(mode, "APP"))
          props.Vh("access_type", "OFFLINE");
      }

      // A refresh_token from the response takes precedence over the stored OAuthRefreshToken.
      if (!CT.jF(props.Mp("refresh_token")))
        props.Vh("refreshToken", props.Mp("refresh_token"));
      else if (!CT.jF(props.Mp("OAuthRefreshToken")))
        props.Vh("refreshToken", props.Mp("OAuthRefreshToken"));

      if (!CT.jF(props.Mp("Verifier")))
        props.Vh("code", props.Mp("Verifier"));
    }
  }

}
