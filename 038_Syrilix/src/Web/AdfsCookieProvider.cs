/*
 * Signs a user in to a site that trusts ADFS and returns that site's authentication cookies. The
 * flow has three steps: it asks the ADFS STS for a bearer token over WS-Trust, can trade that
 * token at a second STS for a SAML token, and then posts the token to the site's sign-in page. The
 * constructor fills in defaults. Login resolves the ADFS URL (through a user realm lookup when
 * none was given), the realm and an absolute sign-in URL, and stores them in fields. Later calls
 * keep those stored values. ReadCookies then runs RequestAdfsToken, the optional
 * ExchangeTokenSafely, the POST and ExtractCookies in that order. The binding name picks the WCF
 * binding and also forms the last segment of the ADFS endpoint path.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Syrilix.Common;
using Microsoft.IdentityModel.Protocols.WSTrust;
using System.IdentityModel.Protocols.WSTrust;
using Microsoft.IdentityModel.Protocols.WSTrust.Bindings;

namespace Syrilix.Web
{
	/// <summary>
	/// Provider for cookies for authentication through ADFS
	/// </summary>
	public class AdfsCookieProvider : ICookieProvider
	{
		#region Constants

		public const string MicrosoftOnlineExtSts = "https://login.microsoftonline.com/extSTS.srf";
		private const string AUTH_URL = "AuthURL";
		private const string ADFS_STS_USERNAMEMIXED_ENDPOINT = "/adfs/services/trust/2005/usernamemixed";
		private const string MICROSOFTONLINE_FEDERATION_URN = "urn:federation:MicrosoftOnline";
		private const string SP_DEFAULT_SIGN_IN_PATH = "/_forms/default.aspx?wa=wsignin1.0";
		private const string WS_SECURITY_NAMESPACE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

		private const string FEDERAL_AUTHENTICATION_COOKIE_NAME = "FedAuth";
		private const string RT_FA_COOKIE_NAME = "rtFA";
		private const string SECURITY_TOKEN_NODE = "BinarySecurityToken";
		private const string ADFS_QUERY_STRING = "wa=wsignin1.0&wctx={0}&wresult={1}";

		#endregion

		#region Private variables

		/// <summary>
		/// Starts as the Feb 2005 format and is replaced by the 1.3 format only in the constructor.
		/// Its ToString supplies the version segment of the ADFS endpoint path.
		/// </summary>
		private readonly ITrustFormat _trustFormat = new TrustFeb2005Format();
		private readonly string _adPassword;
		private readonly string _relyingParty;
		private readonly string _adUser;
		private readonly IDictionary<string, WSTrustBindingBase> _trustBindings;
		/// <summary>
		/// When the constructor gets null, Login fills this from the user realm lookup on its first
		/// call and keeps it for later calls.
		/// </summary>
		private Uri _adfsUrl;
		private Uri _realm;
		private readonly string _bindingName;
		private readonly Uri _realmUrl;
		private readonly Uri _exchangeTokenUrl;
		private readonly string _onlineUser;
		/// <summary>
		/// May be relative until Login resolves it against the target host.
		/// </summary>
		private Uri _signInUrl;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AdfsCookieProvider"/> class.
		/// </summary>
		/// <param name="realmUrl"></param>
		/// <param name="exchangeTokenUrl"></param>
		/// <param name="adfsUrl">URL to ADFS</param>
		/// <param name="signInUrl"></param>
		/// <param name="trustVersion">WS-Trust version (possible values: WSTrust13, WSTrustFeb2005)</param>
		/// <param name="bindingName"></param>
		/// <param name="onlineUser"></param>
		/// <param name="adUser"></param>
		/// <param name="adPassword"></param>
		/// <param name="relyingParty"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public AdfsCookieProvider(Uri realmUrl, Uri exchangeTokenUrl, Uri adfsUrl, Uri signInUrl, string trustVersion, string bindingName, string onlineUser, string adUser, string adPassword, string relyingParty)
		{
			_realmUrl = realmUrl;
			_exchangeTokenUrl = exchangeTokenUrl;
			_adfsUrl = adfsUrl;
			_signInUrl = signInUrl;
			_bindingName = bindingName;
			_onlineUser = onlineUser;
			_adUser = adUser;
			_adPassword = adPassword;
			_relyingParty = relyingParty;
			// Only trustVersion is checked; the other arguments either get the defaults below or
			// are stored as given.
			ErrorHandling.CheckForNull("trustVersion", trustVersion);

			// The online user falls back to the AD user and is used only for the realm lookup.
			if (string.IsNullOrEmpty(_onlineUser))
			{
				_onlineUser = _adUser;
			}

			if (_signInUrl == null)
			{
				// A relative default that Login turns into an absolute URL on the target host.
				_signInUrl = new Uri(SP_DEFAULT_SIGN_IN_PATH, UriKind.Relative);
			}

			if (string.IsNullOrEmpty(_relyingParty))
			{
				_relyingParty = MICROSOFTONLINE_FEDERATION_URN;
			}

			if (_realmUrl == null)
			{
				_realmUrl = new Uri("https://login.microsoftonline.com/GetUserRealm.srf");
			}

			_trustBindings = CreateTrustBindings();

			// Any other value, including WSTrustFeb2005 or an unknown string, keeps the Feb 2005
			// format.
			if (trustVersion.Equals(TrustVersion.WSTrust13.ToString(), StringComparison.InvariantCultureIgnoreCase))
			{
				_trustFormat = new Trust13Format();
			}
		}

		/// <summary>
		/// GetWsTrustBinding lowercases names before matching these keys. The same names become the
		/// last path segment of the ADFS endpoint. A name starting with "username" or "kerberos"
		/// also gets user name credentials set.
		/// </summary>
		private static IDictionary<string, WSTrustBindingBase> CreateTrustBindings()
		{
			return new Dictionary<string, WSTrustBindingBase>
			{
				{ "windows", new WindowsWSTrustBinding() },
				{ "windowsmixed", new WindowsWSTrustBinding(SecurityMode.TransportWithMessageCredential) },
				{ "windowstransport", new WindowsWSTrustBinding(SecurityMode.Transport) },
				{ "certificate", new CertificateWSTrustBinding() },
				{ "certificatemixed", new CertificateWSTrustBinding(SecurityMode.TransportWithMessageCredential) },
				{ "certificatetransport", new CertificateWSTrustBinding(SecurityMode.Transport) },
				{ "username", new UserNameWSTrustBinding() },
				{ "usernamemixed", new UserNameWSTrustBinding(SecurityMode.TransportWithMessageCredential) },
				{ "usernamebasictransport", new UserNameWSTrustBinding(SecurityMode.Transport, HttpClientCredentialType.Basic) },
				{ "usernamedigesttransport", new UserNameWSTrustBinding(SecurityMode.Transport, HttpClientCredentialType.Digest) },
				{ "kerberosmixed", new KerberosWSTrustBinding(SecurityMode.TransportWithMessageCredential) },
				{ "issuedtokenasymmetricbasic256", new WindowsWSTrustBinding() }
			};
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
			// An empty string also throws ArgumentNullException.
			if (string.IsNullOrEmpty(targetUrl))
			{
				throw new ArgumentNullException("targetUrl");
			}

			if (_adfsUrl == null)
			{
				Uri onlineRealm = new Uri(O365Utility.GetUserRealmFromOffice365(_realmUrl, _onlineUser)[AUTH_URL]);
				_adfsUrl = new Uri(string.Format("{0}{1}", onlineRealm.GetLeftPart(UriPartial.Authority), ADFS_STS_USERNAMEMIXED_ENDPOINT));
			}

			Uri targetUri = new Uri(targetUrl);

			if (_realm == null)
			{
				_realm = new Uri(targetUri.GetLeftPart(UriPartial.Authority));
			}

			if (!_signInUrl.IsAbsoluteUri)
			{
				Uri tenantUri = new Uri(targetUri.GetLeftPart(UriPartial.Authority));
				_signInUrl = new Uri(tenantUri, _signInUrl);
			}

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
			// The placeholder order in the resource text must match this argument order.
			return string.Format(Syrilix_Web_Texts.AdfsAuthenticationInfo, _exchangeTokenUrl, _onlineUser, _signInUrl, _realmUrl, _realm, _adfsUrl);
		}

		#endregion

		#region Methods

		private CookieCollection ReadCookies()
		{
			SecurityToken adfsSecurityToken;
			// The response supplies the token XML, and the out token is what the exchange step
			// presents as its credential.
			RequestSecurityTokenResponse adfsToken = RequestAdfsToken(out adfsSecurityToken);

			// ADFS 3.0 doesn't preferr SAML 2.0 => Exchange saml to saml v1.0
			if (_exchangeTokenUrl != null)
			{
				// The exchanged response replaces the ADFS response entirely, so everything below
				// uses the exchanged token.
				adfsToken = ExchangeTokenSafely(adfsSecurityToken);
			}

			// Searches every descendant of the token XML for a wsse BinarySecurityToken element;
			// the result is null when none exists.
			XElement securityToken = XDocument.Parse(adfsToken.RequestedSecurityToken.SecurityTokenXml.OuterXml).Descendants().FirstOrDefault(c => c.Name == XName.Get(SECURITY_TOKEN_NODE, WS_SECURITY_NAMESPACE));

			string tokenAsString = adfsToken.RequestedSecurityToken.SecurityTokenXml.OuterXml;
			// Inserts the full token XML into the embedded template at {0}. The result is
			// URL-encoded as wresult, with the realm as wctx.
			string samlToken = string.Format(AssemblyExtender.ReadEmbeddedStringResource(Assembly.GetExecutingAssembly(), "SamlTokenTemplate.xml"), tokenAsString);
			string query = string.Format(ADFS_QUERY_STRING, _realm, HttpUtility.UrlEncode(samlToken));

			// When a BinarySecurityToken exists, its text content replaces the whole form body, so
			// the template-based query is sent only for tokens without one.
			if (securityToken != null)
			{
				query = securityToken.Value;
			}

			byte[] postData = Encoding.UTF8.GetBytes(query);
			HttpWebRequest webRequest = Http.CreatePostRequest(_signInUrl);

			using (Stream requestStream = webRequest.GetRequestStream())
			{
				requestStream.Write(postData, 0, postData.Length);
			}

			// The "as" cast yields null for a non-HTTP response, and that case throws with the
			// request URI.
			using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
			{
				if (webResponse == null)
				{
					throw ErrorHandling.CreateException(Syrilix_Web_Texts.RequestReturnedNullErrorMessage, webRequest.RequestUri);
				}

				return ExtractCookies(webResponse, webRequest);
			}
		}

		/// <summary>
		/// Builds a bearer Issue request scoped to the relying party. The method returns the
		/// response message and passes out the parsed token, and ReadCookies needs both.
		/// </summary>
		private RequestSecurityTokenResponse RequestAdfsToken(out SecurityToken securityToken)
		{
			WSTrustChannelFactory channelFactory = GetWsTrustChannelFactory();

			RequestSecurityToken request = new RequestSecurityToken
			{
				RequestType = _trustFormat.Issue,
				KeyType = _trustFormat.Bearer,
				AppliesTo = new EndpointReference(_relyingParty)
			};

			IWSTrustChannelContract channel = channelFactory.CreateChannel();

			RequestSecurityTokenResponse requestSecurityToken;
			securityToken = channel.Issue(request, out requestSecurityToken);
			return requestSecurityToken;
		}

		private WSTrustChannelFactory GetWsTrustChannelFactory()
		{
			string url = GetAdfsEndPointUrl();

			// Throws ArgumentException for an unknown binding name before any request is made.
			WSTrustChannelFactory channelFactory = new WSTrustChannelFactory(GetWsTrustBinding(_bindingName), new EndpointAddress(url));

			// The selected trust format is given the factory before any credentials are set on it.
			_trustFormat.Assign(channelFactory);

			// Only bindings whose names start with these prefixes get the AD user name and
			// password; the others rely on the binding's own credential type.
			if (_bindingName.StartsWith("username") || _bindingName.StartsWith("kerberos"))
			{
				if (channelFactory.Credentials != null)
				{
					UserNamePasswordClientCredential credential = channelFactory.Credentials.UserName;
					credential.UserName = _adUser;
					credential.Password = _adPassword;
				}
			}

			return channelFactory;
		}

		private string GetAdfsEndPointUrl()
		{
			string url = _adfsUrl.GetLeftPart(UriPartial.Authority);
			string trust = _trustFormat.ToString();
			return string.Format("{0}/adfs/services/trust/{1}/{2}", url, trust, _bindingName);
		}

		private WSTrustBindingBase GetWsTrustBinding(string bindingName)
		{
			// Lowercasing makes the lookup case-insensitive, and names not in the table throw
			// ArgumentException.
			if (_trustBindings.ContainsKey(bindingName.ToLower()))
			{
				return _trustBindings[bindingName.ToLower()];
			}

			throw new ArgumentException(string.Format("Unknown binding type '{0}'", bindingName));
		}

		private RequestSecurityTokenResponse ExchangeTokenSafely(SecurityToken adfsToken)
		{
			try
			{
				return ExchangeToken(adfsToken);
			}
			catch (MessageSecurityException messageSecurityException)
			{
				// We don't want to expoas MessageSecurityException-stuff outside of our scope. The inner exception
				// (as in Microsoft.IdentityModel.Protocols.WSTrust) usually describes the issue quite well.
				if (messageSecurityException.InnerException != null)
				{
					// Exceptions of other types pass through unchanged, and a
					// MessageSecurityException without an inner exception is rethrown as is.
					throw messageSecurityException.InnerException;
				}

				throw;
			}
		}

		/// <summary>
		/// Exchanges the token received from ADFS for a SAML token
		/// </summary>
		/// <param name="adfsToken">The token from ADFS</param>
		/// <returns></returns>
		private RequestSecurityTokenResponse ExchangeToken(SecurityToken adfsToken)
		{
			// The exchange always uses Feb 2005 trust, whatever _trustFormat is, and presents the
			// ADFS token as an issued-token credential.
			IssuedTokenWSTrustBinding binding = new IssuedTokenWSTrustBinding
			{
				SecurityMode = SecurityMode.TransportWithMessageCredential,
				KeyType = SecurityKeyType.BearerKey,
				EnableRsaProofKeys = true,
				TrustVersion = TrustVersion.WSTrustFeb2005,
			};

			WSTrustChannelFactory factory = CreateTrustChannelFactory(binding);

			// Asks for a SAML token scoped to the realm with no proof key. Only the out response
			// is used; the returned token is discarded.
			RequestSecurityToken request = new RequestSecurityToken("http://schemas.xmlsoap.org/ws/2005/02/trust/Issue", "http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey")
			{
				AppliesTo = new EndpointReference(_realm.AbsoluteUri),
				TokenType = SecurityTokenTypes.Saml
			};

			// Prepares the factory so that the next line can build a channel that carries the ADFS
			// token.
			factory.ConfigureChannelFactory<IWSTrustChannelContract>();
			WSTrustChannel channel = (WSTrustChannel) factory.CreateChannelWithIssuedToken(adfsToken);

			RequestSecurityTokenResponse requestSecurityToken;
			channel.Issue(request, out requestSecurityToken);

			return requestSecurityToken;
		}

		private WSTrustChannelFactory CreateTrustChannelFactory(Binding binding)
		{
			WSTrustChannelFactory factory = new WSTrustChannelFactory(binding, new EndpointAddress(_exchangeTokenUrl))
			{
				TrustVersion = TrustVersion.WSTrustFeb2005
			};

			if (factory.Credentials != null)
			{
				// Turns off interactive credential selection so the exchange never prompts.
				factory.Credentials.SupportInteractive = false;
			}

			return factory;
		}

		/// <summary>
		/// FedAuth is required, and GetCookie throws when it is missing; rtFA is added only when
		/// present. Both cookies get the sign-in host as their domain.
		/// </summary>
		private static CookieCollection ExtractCookies(HttpWebResponse webResponse, HttpWebRequest webRequest)
		{
			CookieCollection cookieCollection = new CookieCollection();

			Cookie fedAuthCookie = GetCookie(webResponse, webRequest.RequestUri.Host, FEDERAL_AUTHENTICATION_COOKIE_NAME);
			cookieCollection.Add(fedAuthCookie);

			ExtractCookie(RT_FA_COOKIE_NAME, webResponse, webRequest.RequestUri.Host, cookieCollection);

			return cookieCollection;
		}

		private static Cookie GetCookie(HttpWebResponse webResponse, string domain, string cookieName)
		{
			if (webResponse.Cookies[cookieName] == null)
			{
				throw ErrorHandling.CreateException(Syrilix_Web_Texts.CookieNotFoundErrorMessage, cookieName);
			}

			// Creates a new cookie that copies only the name and value. It fixes path "/", Secure,
			// HttpOnly and the host domain, and sets none of the response cookie's other
			// attributes.
			Cookie cookie = new Cookie(cookieName, webResponse.Cookies[cookieName].Value)
			{
				Path = "/",
				Secure = true,
				HttpOnly = true,
				Domain = domain
			};
			return cookie;
		}

		private static void ExtractCookie(string cookieName, HttpWebResponse webResponse, string host, CookieCollection cookieCollection)
		{
			if (!CookieExists(webResponse, cookieName))
			{
				return;
			}

			Cookie fedAuthCookie = GetCookie(webResponse, host, cookieName);
			cookieCollection.Add(fedAuthCookie);
		}

		/// <summary>
		/// Lets ExtractCookie skip an absent cookie instead of letting GetCookie throw.
		/// </summary>
		private static bool CookieExists(HttpWebResponse webResponse, string cookieName)
		{
			return webResponse.Cookies[cookieName] != null;
		}

		#endregion
	}
}
