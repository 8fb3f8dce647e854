/*
 * Obtains authentication cookies for a target site by running a four-step sign-in chain. The
 * constructor resolves the user's realm and builds the username/password WS-Trust endpoint on that
 * realm's host. Login stores the target URL, and ReadCookies then runs four posts in turn: a SOAP
 * token request to that endpoint, the trimmed token response to the online login page, that page's
 * hidden form fields to the access-control federation endpoint, and the final form fields to the
 * target URL. Each step's response text is the only input to the next. _targetUrl must be set
 * before any step runs, so the chain has to start from Login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.Web
{
	/// <summary>
	/// Provider for cookies for authentication through ADFS
	/// </summary>
	internal class DynamicsCrmAdfsCookieProvider : ICookieProvider
	{
		#region Constants

		/// <summary>
		/// {0} receives the system name that CrmUrlUtility derives from the target URL, here and in
		/// WCTX_TEMPLATE.
		/// </summary>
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
		/// <summary>
		/// wa goes in as read from the page, without URL encoding, unlike wctx and wresult.
		/// </summary>
		private const string THIRD_REQUEST_TEMPLATE = "wctx={0}&wresult={1}&wa={2}";
		private const string SECOND_REQUEST_TEMPLATE = "wa=wsignin1.0&wresult={0}&wctx={1}";
		/// <summary>
		/// Both {0} slots get the same system name, and the realm and reply addresses are already
		/// percent-encoded. {1} gets the URL-encoded inner context.
		/// </summary>
		private const string WCTX_TEMPLATE = "wa=wsignin1.0&wtrealm=https%3a%2f%2fdynamics{0}.accesscontrol.windows.net%2f&wctx={1}&wreply=https%3a%2f%2fdynamics{0}.accesscontrol.windows.net%2fv2%2fwsfederation";
		/// <summary>
		/// rm gets the URL-encoded scheme and authority of the target, and ry gets the URL-encoded
		/// full target URL. The result is URL-encoded again into WCTX_TEMPLATE, and that result
		/// once more into the post body.
		/// </summary>
		private const string INNER_WCTX_TEMPLATE = "pr=wsfederation&rm={0}&ry={1}";

		private const string XML_ELEMENT_ENVELOPE = "Envelope";
		private const string XML_ELEMENT_BODY = "Body";
		private const string XML_ELEMENT_REQUEST_SECURITY_TOKEN_RESPONSE = "RequestSecurityTokenResponse";
		private const string XML_ELEMENT_REQUESTED_ATTACHED_REFERENCE = "RequestedAttachedReference";
		private const string XML_ELEMENT_REQUESTED_UNATTACHED_REFERENCE = "RequestedUnattachedReference";

		#endregion

		#region Private variables

		/// <summary>
		/// Set by Login and read by every request step; a later Login call on the same instance
		/// replaces it.
		/// </summary>
		private string _targetUrl;
		private readonly XNamespace _nsSoapEnvelope = "http://www.w3.org/2003/05/soap-envelope";
		private readonly XNamespace _nsTrust = "http://schemas.xmlsoap.org/ws/2005/02/trust";
		private readonly string _userName;
		private readonly string _password;
		private readonly Uri _adfsUrl;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicsCrmAdfsCookieProvider"/> class.
		/// </summary>
		/// <param name="userName">User id for the site</param>
		/// <param name="password">Password for the site</param>
		/// <param name="onlineUser"></param>
		/// <param name="realmUri">Url to ADFS</param>
		/// <exception cref="ArgumentNullException"></exception>
		public DynamicsCrmAdfsCookieProvider(string userName, string password, string onlineUser, Uri realmUri)
		{
			// Empty strings are rejected as well as null, and both raise ArgumentNullException.
			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentNullException("userName");
			}

			_userName = userName;

			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentNullException("password");
			}

			_password = password;

			// onlineUser feeds only the realm lookup and is not kept.
			if (string.IsNullOrEmpty(onlineUser))
			{
				throw new ArgumentNullException("onlineUser");
			}

			// A null realmUri falls back to the fixed GetUserRealm address.
			if (realmUri == null)
			{
				realmUri = new Uri("https://login.microsoftonline.com/GetUserRealm.srf");
			}

			// The realm lookup runs here, so its failures surface at construction rather than at
			// Login. A missing AuthURL entry fails at this indexer.
			Uri onlineRealm = new Uri(O365Utility.GetUserRealmFromOffice365(realmUri, onlineUser)[AUTH_URL]);
			_adfsUrl = new Uri(string.Format("{0}{1}", onlineRealm.GetLeftPart(UriPartial.Authority), ADFS_STS_USERNAMEMIXED_ENDPOINT));
		}

		#endregion

		#region Implementation of ICookieProvider

		/// <summary>
		/// Logs in to ADFS using WS-Trust. And returns the security cookies
		/// </summary>
		/// <param name="targetUrl">Url of site which uses ADFS</param>
		/// <returns>Collection of cookies for the site</returns>
		public CookieCollection Login(string targetUrl)
		{
			if (string.IsNullOrEmpty(targetUrl))
			{
				throw new ArgumentNullException("targetUrl");
			}

			// Kept in a field because the second, third and fourth steps all read it.
			_targetUrl = targetUrl;

			return ReadCookies();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override string ToString()
		{
			// Shows the user name and endpoint but never the password.
			return string.Format("Dynamics CRM ADFS authentication for the user '{0}' (ADFS-Url: '{1}')", _userName, _adfsUrl);
		}

		#endregion

		#region Methods

		/// <summary>
		/// The order is fixed, because each step parses the previous step's response; no step can
		/// be skipped or reordered.
		/// </summary>
		private CookieCollection ReadCookies()
		{
			string firstResponse = GetFirstResponse();
			string secondResponse = GetSecondResponse(firstResponse);
			string thirdResponse = GetThirdResponse(secondResponse);
			return GetCookiesFromFourthResponse(thirdResponse);
		}

		private string GetFirstResponse()
		{
			// The embedded template's placeholders receive the escaped user name and password, the
			// federation URN and the SAML 1.0 namespace. SecurityElement.Escape turns characters
			// such as & or < into entities, so credentials cannot break the SOAP markup.
			string soapTemplate = string.Format(
				AssemblyExtender.ReadEmbeddedStringResource(Assembly.GetExecutingAssembly(), "SoapRequestForSecurityTokenFromSts.xml"),
				SecurityElement.Escape(_userName),
				SecurityElement.Escape(_password),
				MICROSOFT_FEDERATION_URN,
				SAML1_DEFINITION);

			string response;

			using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(_adfsUrl.ToString(), soapTemplate, HTTP_REQUEST_MIME_TYPE_SOAP))
			{
				Stream responseStream = httpWebResponse.GetResponseStream();

				// A null stream is reported as an empty response naming the endpoint.
				if (responseStream == null)
				{
					throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasEmptyErrorMessage, _adfsUrl);
				}
				using (StreamReader reader = new StreamReader(responseStream))
				{
					response = reader.ReadToEnd();
				}
			}

			return response;
		}

		/// <summary>
		/// Walks Envelope, Body, then RequestSecurityTokenResponse, throwing an XmlException named
		/// after the first missing element. It drops the optional attached and unattached reference
		/// children and returns the rest of the token response as unindented XML.
		/// </summary>
		private string ParseFirstResponse(string response)
		{
			// Parsing sits outside the try, so malformed XML escapes as the parser's own exception
			// without the wrapping below.
			XDocument doc = XDocument.Parse(response);

			try
			{
				XElement envelopeNode = doc.Element(_nsSoapEnvelope + XML_ELEMENT_ENVELOPE);

				if (envelopeNode == null)
				{
					throw new XmlException(XML_ELEMENT_ENVELOPE);
				}

				XElement bodyNode = envelopeNode.Element(_nsSoapEnvelope + XML_ELEMENT_BODY);

				if (bodyNode == null)
				{
					throw new XmlException(XML_ELEMENT_BODY);
				}

				XElement requestSecurityTokenResponseNode = bodyNode.Element(_nsTrust + XML_ELEMENT_REQUEST_SECURITY_TOKEN_RESPONSE);

				if (requestSecurityTokenResponseNode == null)
				{
					throw new XmlException(XML_ELEMENT_REQUEST_SECURITY_TOKEN_RESPONSE);
				}

				XElement requestedAttachedReferenceNode = requestSecurityTokenResponseNode.Element(_nsTrust + XML_ELEMENT_REQUESTED_ATTACHED_REFERENCE);

				// Either reference may be absent; removal is then skipped.
				if (requestedAttachedReferenceNode != null)
				{
					requestedAttachedReferenceNode.Remove();
				}

				XElement requestedUnattachedReferenceNode = requestSecurityTokenResponseNode.Element(_nsTrust + XML_ELEMENT_REQUESTED_UNATTACHED_REFERENCE);

				if (requestedUnattachedReferenceNode != null)
				{
					requestedUnattachedReferenceNode.Remove();
				}

				StringBuilder sb = new StringBuilder();
				XmlWriterSettings settings = new XmlWriterSettings
				{
					Indent = false
				};

				// Disposing the writer flushes it into sb, which is why sb is read only after the
				// using block.
				using (XmlWriter xmlWriter = XmlWriter.Create(sb, settings))
				{
					requestSecurityTokenResponseNode.WriteTo(xmlWriter);
				}

				return sb.ToString();
			}
			catch (Exception problem)
			{
				// Every failure inside the try, including the XmlExceptions above, is wrapped
				// together with the full response text.
				throw ErrorHandling.CreateException(problem, Syrilix_Web_Texts.CouldNotParseResponseErrorMessage, response);
			}
		}

		private string GetSecondResponse(string firstResponse)
		{
			string responseForWebLogin = ParseFirstResponse(firstResponse);
			string doubleEncodedTargetInWctx = new Uri(_targetUrl).GetLeftPart(UriPartial.Authority).ToString(CultureInfo.InvariantCulture);

			string innerWctx = string.Format(INNER_WCTX_TEMPLATE,
				HttpUtility.UrlEncode(doubleEncodedTargetInWctx),
				HttpUtility.UrlEncode(_targetUrl));

			string wctx = string.Format(WCTX_TEMPLATE,
				CrmUrlUtility.GetCrmSystemName(_targetUrl),
				HttpUtility.UrlEncode(innerWctx));

			string postBody = string.Format(SECOND_REQUEST_TEMPLATE,
				HttpUtility.UrlEncode(responseForWebLogin),
				HttpUtility.UrlEncode(wctx));

			string response;

			// No content type is passed here, unlike the SOAP post in the first step.
			using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(MICROSOFT_ONLINE_LOGIN_URL, postBody))
			{
				Stream responseStream = httpWebResponse.GetResponseStream();

				if (responseStream == null)
				{
					throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasEmptyErrorMessage, MICROSOFT_ONLINE_LOGIN_URL);
				}
				using (StreamReader reader = new StreamReader(responseStream))
				{
					response = reader.ReadToEnd();
				}
			}

			return response;
		}

		private string GetThirdResponse(string secondResponse)
		{
			// The login page returns an HTML form. Its input values are HTML-decoded here, and
			// wctx and wresult are URL-encoded again for the next post.
			string wctx = HttpUtility.HtmlDecode(Html.ReadHtmlInput(ELEMENT_WCTX, secondResponse));
			string wresult = HttpUtility.HtmlDecode(Html.ReadHtmlInput(ELEMENT_WRESULT, secondResponse));
			string wa = HttpUtility.HtmlDecode(Html.ReadHtmlInput(ELEMENT_WA, secondResponse));

			string postBody = string.Format(THIRD_REQUEST_TEMPLATE, HttpUtility.UrlEncode(wctx), HttpUtility.UrlEncode(wresult), wa);

			// The federation endpoint is chosen by the same system name used in the second step's
			// wctx.
			string url = string.Format(DYNAMICS_CRM_ACCESS_CONTROL_FEDERATION_URL_TEMPLATE, CrmUrlUtility.GetCrmSystemName(_targetUrl));

			string response;

			using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(url, postBody))
			{
				Stream responseStream = httpWebResponse.GetResponseStream();

				if (responseStream == null)
				{
					throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasEmptyErrorMessage, url);
				}
				using (StreamReader reader = new StreamReader(responseStream))
				{
					response = reader.ReadToEnd();
				}
			}

			return response;
		}

		/// <summary>
		/// Posts the federation endpoint's wa and wresult back to the target URL and collects the
		/// cookies set on that response.
		/// </summary>
		private CookieCollection GetCookiesFromFourthResponse(string thirdResponse)
		{
			string wa = HttpUtility.HtmlDecode(Html.ReadHtmlInput(ELEMENT_WA, thirdResponse));
			string wresult = HttpUtility.HtmlDecode(Html.ReadHtmlInput(ELEMENT_WRESULT, thirdResponse));

			// Both values are URL-encoded here, unlike wa in the third step.
			string postBody = string.Format(FOURTH_REQUEST_TEMPLATE, HttpUtility.UrlEncode(wa), HttpUtility.UrlEncode(wresult));

			CookieCollection cookies = new CookieCollection();

			try
			{
				using (HttpWebResponse httpWebResponse = Http.ExecutePostRequest(_targetUrl, postBody))
				{
					foreach (Cookie cookie in httpWebResponse.Cookies.Cast<Cookie>())
					{
						cookies.Add(cookie);
					}
				}
			}
			catch (WebException e)
			{
				// A WebException that still carries an HTTP response, such as an error status, can
				// hold the sign-in cookies, so they are read from it instead of failing. Only a
				// missing or non-HTTP response is fatal.
				if (e.Response == null)
				{
					throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasNullErrorMessage, _targetUrl);
				}

				HttpWebResponse webResponse = e.Response as HttpWebResponse;

				if (webResponse == null)
				{
					throw ErrorHandling.CreateException(Syrilix_Web_Texts.ResponseWasNullErrorMessage, _targetUrl);
				}

				foreach (Cookie cookie in webResponse.Cookies.Cast<Cookie>())
				{
					cookies.Add(cookie);
				}
			}

			// The collection can be empty if no response set cookies; emptiness is not treated as
			// an error.
			return cookies;
		}

		#endregion
	}
}
