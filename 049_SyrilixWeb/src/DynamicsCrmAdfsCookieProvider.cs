/*
 * Signs a user in to Dynamics CRM through an ADFS server and a chain of WS-Federation hops, and
 * returns the cookies the CRM site sets at the end. The constructor works out the ADFS
 * usernamemixed endpoint from the user's realm. Login stores the target URL and runs four POSTs in
 * a fixed order. Each POST feeds on the previous response: first a SOAP token request to ADFS,
 * then the trimmed token to the Microsoft Online login page, then the form fields that page
 * returns to the CRM access-control service, and finally that service's fields to the target URL.
 */
namespace Syrilix.Web
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Reflection;
  using System.Text;
  using System.Web;
  using System.Xml;
  using System.Xml.Linq;
  using Syrilix.Common;

  public class DynamicsCrmAdfsCookieProvider : ICookieProvider
  {
    private const string DYNAMICS_CRM_ACCESS_CONTROL_FEDERATION_URL_TEMPLATE = "https://dynamics{0}.accesscontrol.windows.net/v2/wsfederation";
    private const string MICROSOFT_ONLINE_LOGIN_URL = "https://login.microsoftonline.com/login.srf";

    private const string HTTP_REQUEST_MIME_TYPE_SOAP = "application/soap+xml; charset=utf-8";

    private const string SAML1_DEFINITION = "urn:oasis:names:tc:SAML:1.0:assertion";

    private const string MICROSOFT_FEDERATION_URN = "urn:federation:MicrosoftOnline";

    private const string ELEMENT_WA = "wa";

    private const string ELEMENT_WCTX = "wctx";

    private const string ELEMENT_WRESULT = "wresult";

    private const string AUTH_URL = "AuthURL";

    private const string ADFS_STS_USERNAMEMIXED_ENDPOINT = "/adfs/services/trust/2005/usernamemixed";

    private const string FOURTH_REQUEST_TEMPLATE = "wa={0}&wresult={1}";

    private const string THIRD_REQUEST_TEMPLATE = "wctx={0}&wresult={1}&wa={2}";

    private const string SECOND_REQUEST_TEMPLATE = "wa=wsignin1.0&wresult={0}&wctx={1}";

    private const string WCTX_TEMPLATE = "wa=wsignin1.0&wtrealm=https%3a%2f%2fdynamics{0}.accesscontrol.windows.net%2f&wctx={1}&wreply=https%3a%2f%2fdynamics{0}.accesscontrol.windows.net%2fv2%2fwsfederation";

    private const string INNER_WCTX_TEMPLATE = "pr=wsfederation&rm={0}&ry={1}";

    private const string XML_ELEMENT_ENVELOPE = "Envelope";

    private const string XML_ELEMENT_BODY = "Body";

    private const string XML_ELEMENT_REQUEST_SECURITY_TOKEN_RESPONSE = "RequestSecurityTokenResponse";

    private const string XML_ELEMENT_REQUESTED_ATTACHED_REFERENCE = "RequestedAttachedReference";

    private const string XML_ELEMENT_REQUESTED_UNATTACHED_REFERENCE = "RequestedUnattachedReference";

    private readonly XNamespace _nsSoapEnvelope = "http://www.w3.org/2003/05/soap-envelope";

    private readonly XNamespace _nsTrust = "http://schemas.xmlsoap.org/ws/2005/02/trust";

    private string _targetUrl;

    private readonly string _userName;

    private readonly string _password;

    private readonly Uri _adfsUrl;

    /// <summary>
    /// The online user is used only for the realm lookup and is not stored. An empty string counts
    /// as missing for all three string arguments.
    /// </summary>
    public DynamicsCrmAdfsCookieProvider(string userName, string password, string onlineUser, Uri realmUri)
    {
      if (string.IsNullOrEmpty(userName))
      {
        throw new ArgumentNullException(nameof(userName));
      }

      this._userName = userName;
      if (string.IsNullOrEmpty(password))
      {
        throw new ArgumentNullException(nameof(password));
      }

      this._password = password;
      if (string.IsNullOrEmpty(onlineUser))
      {
        throw new ArgumentNullException(nameof(onlineUser));
      }

      // With no realm URI the public GetUserRealm endpoint is used. The lookup result must contain
      // an "AuthURL" entry, which must be an absolute URI.
      if (realmUri == null)
      {
        realmUri = new Uri("https://login.microsoftonline.com/GetUserRealm.srf");
      }

      Uri result = new Uri(O365Utility.GetUserRealmFromOffice365(realmUri, onlineUser)["AuthURL"]);
      // Only the scheme, host and port of AuthURL are kept, so any path or query is dropped before
      // the fixed usernamemixed path is appended.
      this._adfsUrl = new Uri($"{result.GetLeftPart(UriPartial.Authority)}/adfs/services/trust/2005/usernamemixed");
    }

    public CookieCollection Login(string targetUrl)
    {
      if (string.IsNullOrEmpty(targetUrl))
      {
        throw new ArgumentNullException(nameof(targetUrl));
      }

      // Instance state read by the second, third and fourth steps, so it must be set before
      // ReadCookies runs.
      this._targetUrl = targetUrl;
      return this.ReadCookies();
    }

    public override string ToString()
    {
      return $"Dynamics CRM ADFS authentication for the user '{this._userName}' (ADFS-Url: '{this._adfsUrl}')";
    }

    /// <summary>
    /// The order is fixed because each step parses or forwards the raw body of the step before it.
    /// </summary>
    private CookieCollection ReadCookies()
    {
      string firstResponse = this.GetFirstResponse();
      string secondResponse = this.GetSecondResponse(firstResponse);
      string thirdResponse = this.GetThirdResponse(secondResponse);
      return this.GetCookiesFromFourthResponse(thirdResponse);
    }

    private string GetFirstResponse()
    {
      // The embedded SOAP template takes four placeholders in this order: user name, password,
      // federation URN and SAML 1.0 assertion URN. SecurityElement.Escape turns XML special
      // characters such as < and & into entities so that the credentials stay text inside the
      // envelope.
      string text = string.Format(Assembly.GetExecutingAssembly().ReadEmbeddedStringResource("SoapRequestForSecurityTokenFromSts.xml"), System.Security.SecurityElement.Escape(this._userName), System.Security.SecurityElement.Escape(this._password), "urn:federation:MicrosoftOnline", "urn:oasis:names:tc:SAML:1.0:assertion");
      string result;
      using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(this._adfsUrl.ToString(), text, "application/soap+xml; charset=utf-8"))
      {
        Stream responseStream = httpWebResponse.GetResponseStream();
        // A missing body stream is reported with the ADFS URL so the failing hop can be
        // identified.
        if (responseStream == null)
        {
          throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasEmptyErrorMessage, this._adfsUrl);
        }
        using (StreamReader streamReader = new StreamReader(responseStream))
        {
          result = streamReader.ReadToEnd();
          return result;
        }
      }
    }

    /// <summary>
    /// Returns the RequestSecurityTokenResponse element as compact XML, and that string becomes the
    /// wresult of the next step. If Envelope, Body or RequestSecurityTokenResponse is missing, an
    /// XmlException named after that element is raised, then wrapped together with the raw
    /// response.
    /// </summary>
    private string ParseFirstResponse(string response)
    {
      XDocument xDocument = XDocument.Parse(response);
      try
      {
        XElement xElement = xDocument.Element(this._nsSoapEnvelope + "Envelope");
        if (xElement == null)
        {
          throw new XmlException("Envelope");
        }
        XElement xElement2 = xElement.Element(this._nsSoapEnvelope + "Body");
        if (xElement2 == null)
        {
          throw new XmlException("Body");
        }
        XElement xElement3 = xElement2.Element(this._nsTrust + "RequestSecurityTokenResponse");
        if (xElement3 == null)
        {
          throw new XmlException("RequestSecurityTokenResponse");
        }
        // The attached and unattached reference children are removed, so the forwarded token
        // response no longer contains them. Both are optional, and a missing one is skipped.
        XElement xElement4 = xElement3.Element(this._nsTrust + "RequestedAttachedReference");
        if (xElement4 != null)
        {
          xElement4.Remove();
        }
        XElement xElement5 = xElement3.Element(this._nsTrust + "RequestedUnattachedReference");
        if (xElement5 != null)
        {
          xElement5.Remove();
        }
        StringBuilder stringBuilder = new StringBuilder();
        XmlWriterSettings settings = new XmlWriterSettings
        {
          Indent = false
        };
        using (XmlWriter w = XmlWriter.Create(stringBuilder, settings))
        {
          xElement3.WriteTo(w);
        }
        return stringBuilder.ToString();
      }
      catch (Exception innerException)
      {
        throw ErrorHandling.CreateException(innerException, Syrilix_Web_Texts.CouldNotParseResponseErrorMessage, response);
      }
    }

    private string GetSecondResponse(string firstResponse)
    {
      string text = this.ParseFirstResponse(firstResponse);
      // Scheme, host and port of the target form the rm value. The full target URL goes into ry.
      string urlEncoded = new Uri(this._targetUrl).GetLeftPart(UriPartial.Authority).ToString(CultureInfo.InvariantCulture);
      string urlEncoded2 = string.Format("pr=wsfederation&rm={0}&ry={1}", HttpUtility.UrlEncode(urlEncoded), HttpUtility.UrlEncode(this._targetUrl));
      // Encoding is layered. The inner context is URL-encoded into the outer wctx, which is
      // URL-encoded again into the sign-in body at the next line. The CRM system name fills both
      // {0} slots of the realm and reply addresses.
      string urlEncoded3 = string.Format("wa=wsignin1.0&wtrealm=https%3a%2f%2fdynamics{0}.accesscontrol.windows.net%2f&wctx={1}&wreply=https%3a%2f%2fdynamics{0}.accesscontrol.windows.net%2fv2%2fwsfederation", CrmUrlUtility.GetCrmSystemName(this._targetUrl), HttpUtility.UrlEncode(urlEncoded2));
      string text2 = string.Format("wa=wsignin1.0&wresult={0}&wctx={1}", HttpUtility.UrlEncode(text), HttpUtility.UrlEncode(urlEncoded3));
      string result;
      using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest("https://login.microsoftonline.com/login.srf", text2))
      {
        Stream responseStream = httpWebResponse.GetResponseStream();
        if (responseStream == null)
        {
          throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasEmptyErrorMessage, "https://login.microsoftonline.com/login.srf");
        }
        using (StreamReader streamReader = new StreamReader(responseStream))
        {
          result = streamReader.ReadToEnd();
          return result;
        }
      }
    }

    private string GetThirdResponse(string secondResponse)
    {
      // The three fields are read from the HTML form in the login response. They are HTML-decoded
      // to undo attribute entity escaping, and wctx and wresult are then URL-encoded for the form
      // body. wa is inserted without URL encoding.
      string urlEncoded = HttpUtility.HtmlDecode(Html.ReadHtmlInput("wctx", secondResponse));
      string urlEncoded2 = HttpUtility.HtmlDecode(Html.ReadHtmlInput("wresult", secondResponse));
      string wa = HttpUtility.HtmlDecode(Html.ReadHtmlInput("wa", secondResponse));
      string text = string.Format("wctx={0}&wresult={1}&wa={2}", HttpUtility.UrlEncode(urlEncoded), HttpUtility.UrlEncode(urlEncoded2), wa);
      // The access-control host is picked from the CRM system name of the target, the same name
      // used for the realm in the second step.
      string uri = string.Format("https://dynamics{0}.accesscontrol.windows.net/v2/wsfederation", CrmUrlUtility.GetCrmSystemName(this._targetUrl));
      string result;
      using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(uri, text))
      {
        Stream responseStream = httpWebResponse.GetResponseStream();
        if (responseStream == null)
        {
          throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasEmptyErrorMessage, uri);
        }
        using (StreamReader streamReader = new StreamReader(responseStream))
        {
          result = streamReader.ReadToEnd();
          return result;
        }
      }
    }

    /// <summary>
    /// Posts wa and wresult back to the target URL and copies the response cookies into a new
    /// collection.
    /// </summary>
    private CookieCollection GetCookiesFromFourthResponse(string thirdResponse)
    {
      string urlEncoded = HttpUtility.HtmlDecode(Html.ReadHtmlInput("wa", thirdResponse));
      string urlEncoded2 = HttpUtility.HtmlDecode(Html.ReadHtmlInput("wresult", thirdResponse));
      string text = string.Format("wa={0}&wresult={1}", HttpUtility.UrlEncode(urlEncoded), HttpUtility.UrlEncode(urlEncoded2));
      CookieCollection cookieCollection = new CookieCollection();
      try
      {
        CookieCollection cookies;
        using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(this._targetUrl, text))
        {
          cookies = httpWebResponse.Cookies;
        }
        foreach (var elem in cookies.Cast<Cookie>())
        {
          cookieCollection.Add(elem);
        }
        return cookieCollection;
      }
      catch (WebException ex)
      {
        if (ex.Response == null)
        {
          throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasNullErrorMessage, this._targetUrl);
        }
        HttpWebResponse httpWebResponse2 = ex.Response as HttpWebResponse;
        if (httpWebResponse2 == null)
        {
          throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasNullErrorMessage, this._targetUrl);
        }
        foreach (var elem in httpWebResponse2.Cookies.Cast<Cookie>())
        {
          cookieCollection.Add(elem);
        }
      }

      return cookieCollection;
    }
  }
}
