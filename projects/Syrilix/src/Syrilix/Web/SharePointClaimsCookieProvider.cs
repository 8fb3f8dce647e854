/*
 * Gets cookies for a site by claims sign-in in two requests. RequestToken posts a SOAP WS-Trust
 * issue request with user name and password to the token service and reads the binary security
 * token out of the answer. Login then posts that token to the site's sign-in address and returns
 * the cookies of that one answer. Both requests send their body through Write. When the
 * constructor gets no token service, sign-in address or realm, Login falls back to the defaults
 * below, and a realm is built from the target site.
 */
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Syrilix.Web
{
    /// <summary>
    /// Claims sign-in of a site through a security token service: asks the service (WS-Trust, user
    /// name and password) for a token that applies to the realm, posts the token to the site's
    /// sign-in address and returns the cookies the site answers with. Missing addresses fall back to
    /// the Microsoft online service, the site's own sign-in page and the site as realm. With
    /// requireFedAuthCookie the answer must hold the FedAuth cookie that SharePoint sites set.
    /// </summary>
    public class SharePointClaimsCookieProvider : ICookieProvider
    {
        /// <summary>
        /// Used when no token service is given.
        /// </summary>
        private const string DEFAULT_SECURE_TOKEN_SERVICE = "https://login.microsoftonline.com/extSTS.srf";
        /// <summary>
        /// Appended to the site root when no sign-in address is given.
        /// </summary>
        private const string DEFAULT_SIGN_IN_PATH = "/_forms/default.aspx?wa=wsignin1.0";

        /// <summary>
        /// Reads the token text between the opening and closing BinarySecurityToken tags of the
        /// answer; the tag prefix must be exactly "wsse".
        /// </summary>
        private static readonly Regex _tokenRegex = new Regex("<wsse:BinarySecurityToken[^>]*>(?<token>[^<]*)</wsse:BinarySecurityToken>", RegexOptions.Singleline);
        /// <summary>
        /// Reads a fault message from either an S:Text element or a psf:text element, whichever
        /// comes first, into the group "text".
        /// </summary>
        private static readonly Regex _faultRegex = new Regex("<S:Text[^>]*>(?<text>[^<]*)</S:Text>|<psf:text>(?<text>[^<]*)</psf:text>", RegexOptions.Singleline);

        private readonly string _user;
        private readonly string _password;
        private readonly string _secureTokenService;
        private readonly string _realm;
        private readonly string _signInUrl;
        private readonly bool _requireFedAuthCookie;

        public SharePointClaimsCookieProvider(Uri secureTokenService, Uri signInUrl, Uri realm, string user, string password, bool requireFedAuthCookie)
        {
            _user = user;
            _password = password;
            // Addresses are kept as strings, so a null address becomes null and Login sees it as
            // empty.
            _secureTokenService = secureTokenService?.ToString();
            _realm = realm?.ToString();
            _signInUrl = signInUrl?.ToString();
            _requireFedAuthCookie = requireFedAuthCookie;
        }

        public CookieCollection Login(string targetUrl)
        {
            var site = new Uri(targetUrl).GetLeftPart(UriPartial.Authority);
            var realm = string.IsNullOrEmpty(_realm) ? site : _realm;
            var sts = string.IsNullOrEmpty(_secureTokenService) ? DEFAULT_SECURE_TOKEN_SERVICE : _secureTokenService;
            var signInUrl = string.IsNullOrEmpty(_signInUrl) ? site + DEFAULT_SIGN_IN_PATH : _signInUrl;

            var token = RequestToken(sts, realm);

            // The token is sent as the raw body of this POST.
            var request = (HttpWebRequest)WebRequest.Create(signInUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // A cookie container must be set for response.Cookies to be filled.
            request.CookieContainer = new CookieContainer();
            // With redirects off, the cookies read are those of the sign-in answer itself and not
            // of a page it redirects to.
            request.AllowAutoRedirect = false;
            Write(request, token);

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                // The && binds first: it fails when no cookie came back at all, or when FedAuth is
                // required and not among the returned cookies.
                if (response.Cookies.Count == 0 || _requireFedAuthCookie && response.Cookies["FedAuth"] == null)
                {
                    throw new AuthenticationException($"The sign-in at '{signInUrl}' returned no{(_requireFedAuthCookie ? " FedAuth" : "")} cookie.");
                }

                return response.Cookies;
            }
        }

        public override string ToString()
        {
            return $"Claims authentication for user '{_user}'";
        }

        /// <summary>
        /// Builds a SOAP 1.2 issue request for a SAML 1.0 token with no proof key that applies to
        /// the realm, posts it to the token service and returns the decoded token. Throws an
        /// AuthenticationException when the answer holds no token, adding the service's fault text
        /// where one is found.
        /// </summary>
        private string RequestToken(string sts, string realm)
        {
            // Each inserted value is escaped with SecurityElement.Escape, so characters such as
            // "&" or "<" in the password or an address keep the envelope well-formed XML.
            var envelope =
                "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://www.w3.org/2005/08/addressing\" " +
                "xmlns:u=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">" +
                "<s:Header><a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>" +
                "<a:ReplyTo><a:Address>http://www.w3.org/2005/08/addressing/anonymous</a:Address></a:ReplyTo>" +
                $"<a:To s:mustUnderstand=\"1\">{SecurityElement.Escape(sts)}</a:To>" +
                "<o:Security s:mustUnderstand=\"1\" xmlns:o=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">" +
                $"<o:UsernameToken><o:Username>{SecurityElement.Escape(_user)}</o:Username><o:Password>{SecurityElement.Escape(_password)}</o:Password></o:UsernameToken>" +
                "</o:Security></s:Header><s:Body>" +
                "<t:RequestSecurityToken xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">" +
                "<wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\"><a:EndpointReference>" +
                $"<a:Address>{SecurityElement.Escape(realm)}</a:Address></a:EndpointReference></wsp:AppliesTo>" +
                "<t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>" +
                "<t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>" +
                "<t:TokenType>urn:oasis:names:tc:SAML:1.0:assertion</t:TokenType>" +
                "</t:RequestSecurityToken></s:Body></s:Envelope>";

            var request = (HttpWebRequest)WebRequest.Create(sts);
            request.Method = "POST";
            request.ContentType = "application/soap+xml; charset=utf-8";
            Write(request, envelope);

            string answer;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    answer = reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    answer = reader.ReadToEnd();
                }
            }

            var token = _tokenRegex.Match(answer);
            if (!token.Success)
            {
                var fault = _faultRegex.Match(answer);
                throw new AuthenticationException($"The security token service '{sts}' issued no token for '{realm}'" +
                                                  (fault.Success ? ": " + fault.Groups["text"].Value : "."));
            }

            // The token stands as element text in XML, so entities in it such as "&amp;" are
            // decoded back before it is posted.
            return HttpUtility.HtmlDecode(token.Groups["token"].Value);
        }

        /// <summary>
        /// Sets the content length from the UTF-8 byte count before the request stream is opened,
        /// then writes the whole body.
        /// </summary>
        private static void Write(WebRequest request, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            request.ContentLength = bytes.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
