/*
 * Signs a user in to Dynamics CRM Online through the Microsoft Online login page and returns the
 * cookies of the final response. The ICrmAuthentication supplies the login base URL, the PPSX
 * pattern, and the realm and federation URLs, the last two derived from the target URL.
 * LoginInternal fetches the login form, posts the credentials, relays the returned token through a
 * federation endpoint when there is one, and posts the final token to the target, passing each
 * response's cookies to the next request.
 */
namespace Syrilix.Web
{
  using System;
  using System.Linq;
  using System.Net;
  using System.Web;

  using Syrilix.Common;

  public class DynamicsCrmClaimsCookieProvider : ICookieProvider
  {
    private const string LOGIN_URL = "/login.srf";

    private const string POST_URL = "/ppsecure/post.srf";

    private const string SIGNIN_QUERY_STRING = "wa=wsignin1.0&wresult={0}";

    private readonly ICrmAuthentication _authentication;

    private readonly string _password;

    private readonly PathUtility _pathUtility = new PathUtility(false, false, '/');

    private readonly string _userName;

    /// <summary>
    /// No argument is checked here; a null authentication fails only once Login runs.
    /// </summary>
    public DynamicsCrmClaimsCookieProvider(ICrmAuthentication authentication, string userName, string password)
    {
      this._userName = userName;
      this._password = password;
      this._authentication = authentication;
    }

    public CookieCollection Login(string targetUrl)
    {
      return this.LoginInternal(targetUrl);
    }

    public override string ToString()
    {
      return $"Dynamics CRM Online authentication for the user '{this._userName}'";
    }

    private CookieCollection LoginInternal(string targetUrl)
    {
      string rootUrl = DynamicsCrmClaimsCookieProvider.GetRootUrl(targetUrl);
      string text = DynamicsCrmClaimsCookieProvider.FormatUrlEncoded("pr=wsfederation&rm={0}&ry={1}", rootUrl, targetUrl);
      string text2 = DynamicsCrmClaimsCookieProvider.FormatUrlEncoded("?wa=wsignin1.0&wtrealm={0}", this._authentication.GetPostRealm(targetUrl));
      HttpWebResponse httpWebResponse = Http.ExecuteGetRequest(this._pathUtility.Combine(new[] { this._authentication.BaseUrl, "/login.srf" }) + text2, false);
      string responseText = Http.GetResponseText(httpWebResponse);
      // PPFT goes into the credentials body as read, without URL encoding, and the PPSX part is
      // added only when the pattern finds a non-empty value.
      string token = Html.ReadHtmlInput("PPFT", responseText);
      string val = Html.ReadValue(this._authentication.PpsxRegex, responseText, string.Empty);
      string value = string.Empty;
      if (!string.IsNullOrEmpty(val))
      {
        value = string.Format("&PPSX={0}", val);
      }
      string text3 = string.Format("login={0}&passwd={1}{2}&PPFT={3}", HttpUtility.UrlEncode(this._userName), HttpUtility.UrlEncode(this._password), value, token);
      httpWebResponse = Http.ExecutePostRequest(this._pathUtility.Combine(new[] { this._authentication.BaseUrl, "/ppsecure/post.srf" }) + text2, text3, httpWebResponse.Cookies);
      string text4 = Http.GetResponseText(httpWebResponse);
      string text5 = Html.ReadHtmlInput("wresult", text4);
      text5 = HttpUtility.HtmlDecode(text5);
      text3 = DynamicsCrmClaimsCookieProvider.FormatUrlEncoded("wa=wsignin1.0&wresult={0}&wctx={1}", text5, text);
      // When the authentication has no federation URL, the wresult from the credentials post goes
      // straight to the target, and the wctx body built above is never sent.
      if (!string.IsNullOrEmpty(this._authentication.GetFederationUrl(targetUrl)))
      {
        httpWebResponse = Http.ExecutePostRequest(this._authentication.GetFederationUrl(targetUrl), text3, httpWebResponse.Cookies);
        text4 = Http.GetResponseText(httpWebResponse);
        text5 = Html.ReadHtmlInput("wresult", text4);
        text5 = HttpUtility.HtmlDecode(text5);
      }
      text3 = DynamicsCrmClaimsCookieProvider.FormatUrlEncoded("wa=wsignin1.0&wresult={0}", text5);
      httpWebResponse = Http.ExecutePostRequest(targetUrl, text3, httpWebResponse.Cookies);
      // Only the last response's cookies are returned; earlier cookies are passed forward but not
      // merged into the result.
      return httpWebResponse.Cookies;
    }

    private static string GetRootUrl(string url)
    {
      Uri uri = new Uri(url);
      string text = uri.Scheme + "://";
      string text2 = uri.Host;
      return text + text2;
    }

    /// <summary>
    /// Every parameter is URL-encoded before formatting, while the literal text of the format
    /// string is left unchanged.
    /// </summary>
    private static string FormatUrlEncoded(string format, params string[] parameters)
    {
      object[] args = parameters.Select(x => HttpUtility.UrlEncode(x)).ToArray();
      return string.Format(format, args);
    }
  }
}
