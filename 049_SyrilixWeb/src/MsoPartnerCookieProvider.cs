/*
 * Signs a user in to a SharePoint-style site through the Microsoft Online partner login, replaying
 * a browser flow over raw HTTPS on port 443 and returning only the rtFa and FedAuth cookies. Each
 * step works on the full raw response text. Regexes pull Set-Cookie pairs, Location redirects and
 * login-form fields out of it. Three GETs follow redirects from the target URL, a fourth GET
 * fetches the login form, a POST of the credentials yields a token "t", and a final POST of that
 * token to the realm returns the cookies. Cookies are passed along by hand as name/value
 * dictionaries.
 */
namespace Syrilix.Web
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Text.RegularExpressions;
  using System.Web;

  using Syrilix.Common;
  using Syrilix.Diagnostics;
  using Syrilix.Xml;

  public class MsoPartnerCookieProvider : ICookieProvider
  {
    private const string CONTENT_TYPE_APPLICATION_FORM = "application/x-www-form-urlencoded";

    private const string TEMPLATE_SHAREPOINT_DEFAULT_REALM = "{0}/_forms/default.aspx?wa=wsignin1.0";

    /// <summary>
    /// Lazy groups take the name up to the first '=' and the value up to the first ';'. For
    /// example, "Set-Cookie: a=b=c;" gives name "a" and value "b=c". A Set-Cookie line with no ';'
    /// is not matched.
    /// </summary>
    private const string REGEX_ALL_COOKIES = "Set-Cookie\\: (.*?)=(.*?);";

    private const string REGEX_LOCATION = "Location: (.*?)\r";

    private const string REGEX_NEXT_URL_IN_LOGIN_FORM = "<form id=\"credentials\"([^>]*?)action=\"([^>]*?)\">";

    private const string REGEX_PPSX = "<input type=\"hidden\" id=\"PPSX\" name=\"PPSX\" value=\"([^>]*?)\"/>";

    /// <summary>
    /// Matches only when the attributes appear in exactly this order with this id. Otherwise the
    /// PPFT value becomes an empty string.
    /// </summary>
    private const string REGEX_PPFT = "<input type=\"hidden\" name=\"PPFT\" id=\"i0327\" value=\"([^>]*?)\"/>";

    private static readonly List<string> RELEVANT_COOKIES = new List<string>
    {
      "rtFa",
      "FedAuth"
    };

    private readonly string _userName;

    private readonly string _password;

    private string _realm;

    public MsoPartnerCookieProvider(string userName, string password, string realm)
    {
      ErrorHandling.CheckForNull("userName", userName);
      ErrorHandling.CheckForNull("password", password);
      _userName = userName;
      _password = password;
      _realm = realm;
    }

    /// <summary>
    /// A missing realm is derived once from the first target's authority plus the default sign-in
    /// form path, then kept for later calls on this instance.
    /// </summary>
    public CookieCollection Login(string targetUrl)
    {
      ErrorHandling.CheckForNull("targetUrl", targetUrl);
      if (string.IsNullOrEmpty(_realm))
      {
        var uri = new Uri(targetUrl);
        _realm = string.Format(TEMPLATE_SHAREPOINT_DEFAULT_REALM, uri.GetLeftPart(UriPartial.Authority));
      }

      return GetAuthCookies(targetUrl);
    }

    public override string ToString()
    {
      return $"Microsoft Online Partner authentication for the user '{_userName}'";
    }

    /// <summary>
    /// Cookies from the second GET go with the third GET, and cookies from the third GET go with
    /// the final token POST. The login-form GET and the credential POST use only the cookies of the
    /// login page itself.
    /// </summary>
    private CookieCollection GetAuthCookies(string targetUrl)
    {
      Dictionary<string, string> nextCookies;
      Dictionary<string, string> nextCookies2;
      var url = GetThirdUrl(GetSecondUrl(targetUrl), out nextCookies);
      var url2 = GetFourthUrl(url, nextCookies, out nextCookies2);
      string nextUrl;
      string loginTemplate;
      Dictionary<string, string> msoCookies;
      GetLoginDataForNextStep(url2, out nextUrl, out loginTemplate, out msoCookies);
      var token = GetToken(nextUrl, loginTemplate, msoCookies);
      return GetCookiesWithToken(token, nextCookies2);
    }

    private static string GetSecondUrl(string url)
    {
      Logger.Write(LoggingLevel.Verbose, "First Step - GET request to '{0}'...", url);
      var requestResponse = GetRequestResponse(url);
      return GetLocationRedirect(url, requestResponse);
    }

    private static string GetRequestResponse(
      string targetUrl,
      string payload = null,
      Dictionary<string, string> cookies = null,
      string contentType = null)
    {
      var secureSocketWebRequest = new SecureSocketWebRequest(targetUrl, payload, cookies, contentType, 443);
      return secureSocketWebRequest.GetResponse();
    }

    private static string GetLocationRedirect(string url, string data)
    {
      var value = Regex.Match(data, REGEX_LOCATION).Groups[1].Value;
      if (!value.StartsWith("/"))
      {
        return value;
      }
      var uri = new Uri(url);
      return string.Format("{0}{1}", uri.GetLeftPart(UriPartial.Authority), value);
    }

    private static string GetThirdUrl(string url, out Dictionary<string, string> nextCookies)
    {
      Logger.Write(LoggingLevel.Verbose, "Second Step - GET request to '{0}'...", url);
      var requestResponse = GetRequestResponse(url);
      nextCookies = GetCookies(requestResponse);
      return GetLocationRedirect(url, requestResponse);
    }

    private static Dictionary<string, string> GetCookies(string data)
    {
      var matchCollection = Regex.Matches(data, REGEX_ALL_COOKIES);
      var dictionary = new Dictionary<string, string>();
      foreach (Match match in matchCollection)
      {
        var value = match.Groups[1].Value;
        var value2 = match.Groups[2].Value;
        // When one response sets the same cookie name twice, the last value is kept.
        dictionary[value] = value2;
      }

      return dictionary;
    }

    private static string GetFourthUrl(string url, Dictionary<string, string> cookies, out Dictionary<string, string> nextCookies)
    {
      Logger.Write(LoggingLevel.Verbose, "Third Step - GET request to '{0}'...", url);
      var requestResponse = GetRequestResponse(url, cookies: cookies);
      nextCookies = GetCookies(requestResponse);
      return GetLocationRedirect(url, requestResponse);
    }

    private static void GetLoginDataForNextStep(string url, out string nextUrl, out string loginTemplate, out Dictionary<string, string> msoCookies)
    {
      Logger.Write(LoggingLevel.Verbose, "Fourth Step - GET request to '{0}'...", url);
      var requestResponse = GetRequestResponse(url);
      GetRequiredDataParts(requestResponse, out msoCookies, out nextUrl, out loginTemplate);
    }

    private static void GetRequiredDataParts(
      string data,
      out Dictionary<string, string> msoCookies,
      out string nextUrl,
      out string loginTemplate)
    {
      // The next URL is the action attribute of the form with id "credentials". PPSX and PPFT are
      // baked into the template, and {0} and {1} are left for the URL-encoded user name and
      // password added in GetToken.
      msoCookies = GetCookies(data);
      nextUrl = Regex.Match(data, REGEX_NEXT_URL_IN_LOGIN_FORM).Groups[2].Value;
      var value = Regex.Match(data, REGEX_PPSX).Groups[1].Value;
      var value2 = Regex.Match(data, REGEX_PPFT).Groups[1].Value;
      loginTemplate = "login={0}&passwd={1}&PPSX=" + value + "&PPFT=" + value2 + "&type=11&LoginOptions=3&NewUser=1&idsbho=1&PwdPad=&sso=&vv=&uiver=1&i12=1&i13=Webkit&i14=537.36&i15=1920&i16=955";
    }

    private string GetToken(string url, string loginTemplate, Dictionary<string, string> msoCookies)
    {
      var payload = string.Format(loginTemplate, HttpUtility.UrlEncode(_userName), HttpUtility.UrlEncode(_password));
      Logger.Write(LoggingLevel.Verbose, "Fifth Step - POST request to '{0}' with userName '{1}'...", url, _userName);
      var requestResponse = GetRequestResponse(url, payload, msoCookies, CONTENT_TYPE_APPLICATION_FORM);
      // The token is the HTML-decoded value of the form input named "t" in the credential POST
      // response.
      return HttpUtility.HtmlDecode(Html.ReadHtmlInput("t", requestResponse));
    }

    private CookieCollection GetCookiesWithToken(string token, Dictionary<string, string> spoCookies)
    {
      var payload = "t=" + HttpUtility.UrlEncode(token);
      Logger.Write(LoggingLevel.Verbose, "Sixth Step - POST request to '{0}' with security token...", _realm);
      return GetRelevantCookies(GetRequestResponse(_realm, payload, spoCookies));
    }

    /// <summary>
    /// Only cookies named exactly rtFa or FedAuth are kept; the match is case-sensitive. All other
    /// Set-Cookie pairs in the final response are dropped.
    /// </summary>
    private static CookieCollection GetRelevantCookies(string data)
    {
      var matchCollection = Regex.Matches(data, REGEX_ALL_COOKIES);
      var cookieCollection = new CookieCollection();
      foreach (Match match in matchCollection)
      {
        var value = match.Groups[1].Value;
        var value2 = match.Groups[2].Value;
        if (RELEVANT_COOKIES.Contains(value))
        {
          cookieCollection.Add(new Cookie(value, value2));
        }
      }

      return cookieCollection;
    }
  }
}
