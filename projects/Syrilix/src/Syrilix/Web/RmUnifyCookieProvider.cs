/*
 * Signs in at a portal by posting its sign-in form into one shared cookie container, then
 * optionally continues at the target site. Login first posts user and password, and counts the
 * sign-in as failed when the container then holds no cookie for the portal address. With a realm
 * set, it adds the cookies of a Microsoft partner sign-in for that realm under the target address.
 * Otherwise, with a Microsoft online sign-in address set, it sends one GET to the target so the
 * redirects fill the container. The result is the container's cookies for the target address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Text;
using System.Web;

namespace Syrilix.Web
{
    /// <summary>
    /// Signs in at an RM Unify portal with its sign-in form and returns the cookies the target site
    /// gets after the redirects. Where a Microsoft online realm is set, the sign-in continues with
    /// the Microsoft partner sign-in for that realm.
    /// </summary>
    public class RmUnifyCookieProvider : ICookieProvider
    {
        private readonly string _user;
        private readonly string _password;
        private readonly string _portalUrl;
        private readonly string _secureTokenService;
        private readonly string _msoLoginUrl;
        private readonly string _signInUrl;
        private readonly string _realm;

        public RmUnifyCookieProvider(string user, string password, string portalUrl, string secureTokenService,
            string msoLoginUrl, string signInUrl, string realm)
        {
            _user = user;
            _password = password;
            _portalUrl = portalUrl;
            _secureTokenService = secureTokenService;
            _msoLoginUrl = msoLoginUrl;
            _signInUrl = signInUrl;
            _realm = realm;
        }

        public CookieCollection Login(string targetUrl)
        {
            // One container serves every request of this sign-in, so cookies set by the portal and
            // its redirects are sent along to later requests.
            var cookies = new CookieContainer();
            // The sign-in address is resolved against the portal address; with no sign-in address
            // the portal address itself is posted to.
            var signInUri = new Uri(new Uri(_portalUrl), _signInUrl ?? string.Empty);
            var form = new Dictionary<string, string> { { "UserName", _user }, { "Password", _password } };
            if (!string.IsNullOrEmpty(_secureTokenService))
            {
                // The token service address goes into the form as its return address, so the
                // portal forwards there after the sign-in.
                form.Add("ReturnUrl", _secureTokenService);
            }

            var landing = Post(signInUri, form, cookies);
            // The check only looks at cookies stored for the portal address; cookies set for other
            // hosts during the redirects do not count.
            if (cookies.GetCookies(new Uri(_portalUrl)).Count == 0)
            {
                throw new AuthenticationException($"The RM Unify sign-in at '{signInUri}' returned no cookies.");
            }

            if (!string.IsNullOrEmpty(_realm))
            {
                // The partner sign-in runs with its own requests, and its cookies are then merged
                // into the shared container under the target address.
                var partnerCookies = new MsoPartnerCookieProvider(_user, _password, _realm).Login(targetUrl);
                cookies.Add(new Uri(targetUrl), partnerCookies);
            }
            else if (!string.IsNullOrEmpty(_msoLoginUrl) && landing != null)
            {
                // Here the Microsoft online sign-in address is only tested for being set. The GET
                // follows redirects so the target's cookies reach the container.
                Get(new Uri(targetUrl), cookies);
            }

            return cookies.GetCookies(new Uri(targetUrl));
        }

        /// <summary>
        /// Sends the form URL-encoded and follows redirects, for example UserName "a b" and
        /// Password "p&amp;q" become "UserName=a+b&amp;Password=p%26q". Returns the address of the
        /// final response.
        /// </summary>
        private static Uri Post(Uri uri, IDictionary<string, string> form, CookieContainer cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = true;
            request.ContentType = "application/x-www-form-urlencoded";
            var body = new StringBuilder();
            foreach (var field in form)
            {
                body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value));
            }

            var bytes = Encoding.UTF8.GetBytes(body.ToString());
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return response.ResponseUri;
            }
        }

        /// <summary>
        /// Reads the body to its end only so the whole response is consumed before it is disposed;
        /// the content is not used.
        /// </summary>
        private static void Get(Uri uri, CookieContainer cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = true;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                reader.ReadToEnd();
            }
        }

        public override string ToString()
        {
            return $"RM Unify authentication for user '{_user}'";
        }
    }
}
