/*
 * Thin wrappers around the WinINet API. SetCookie and GetCookies write and read the shared cookie
 * store. InternetOpen, InternetConnect, HttpOpenRequest and HttpSendRequest make up a sequence:
 * open a session, connect to a host on port 443, open a secure GET of "/" and send it. Each handle
 * they return must be released with CloseHandle. Every call goes through Check, so the static
 * IgnoreErrors switch turns failures either into a Win32Exception or into a false result or zero
 * handle for all callers at once.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Syrilix.Web
{
    /// <summary>
    /// The Windows Internet (WinINet) cookie store and request calls that Internet Explorer shares:
    /// writing and reading cookies, and one GET request to a host so the store refreshes them.
    /// Failed calls throw a Win32Exception unless IgnoreErrors is set.
    /// </summary>
    internal static class WindowsInternet
    {
        private const int INTERNET_OPEN_TYPE_PRECONFIG = 0;
        private const short INTERNET_DEFAULT_HTTPS_PORT = 443;
        private const int INTERNET_SERVICE_HTTP = 3;
        private const int INTERNET_FLAG_SECURE = 0x00800000;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// Static and shared by all callers; while it is set, failures come back as false or
        /// IntPtr.Zero instead of throwing.
        /// </summary>
        public static bool IgnoreErrors { get; set; }

        public static void SetCookie(Uri url, Cookie cookie)
        {
            // Builds the cookie string WinINet expects, for example value "abc" with no path and
            // no expiry gives "abc; path=/". An expiry adds "; expires=" with the time in UTC in
            // RFC 1123 form.
            var data = cookie.Value + "; path=" + (string.IsNullOrEmpty(cookie.Path) ? "/" : cookie.Path);
            // DateTime.MinValue is the Expires value of a cookie with no expiry; such a cookie is
            // written without one.
            if (cookie.Expires != DateTime.MinValue)
            {
                data += "; expires=" + cookie.Expires.ToUniversalTime().ToString("R");
            }

            Check(InternetSetCookie(url.ToString(), cookie.Name, data));
        }

        public static CookieCollection GetCookies(string url)
        {
            var result = new CookieCollection();
            var size = 0;
            // The first call passes no buffer only to learn the needed size. Failing with
            // insufficient buffer is the expected outcome; any other failure, such as no cookie
            // for the address, gives an empty collection without an exception.
            if (!InternetGetCookie(url, null, null, ref size) && Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
            {
                return result;
            }

            var data = new StringBuilder(size + 1);
            // With IgnoreErrors set, a failed second call also ends with an empty collection.
            if (!Check(InternetGetCookie(url, null, data, ref size)))
            {
                return result;
            }

            var host = new Uri(url).Host;
            // WinINet returns only name and value pairs, for example "a=1; b=2" gives cookies a
            // "1" and b "2". Path "/" and the address's host are filled in, and a pair without "="
            // becomes a cookie with an empty value.
            foreach (var pair in data.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = pair.IndexOf('=');
                var name = (separator < 0 ? pair : pair.Substring(0, separator)).Trim();
                var value = separator < 0 ? string.Empty : pair.Substring(separator + 1).Trim();
                result.Add(new Cookie(name, value, "/", host));
            }

            return result;
        }

        public static IntPtr InternetOpen()
        {
            // Uses the system's preconfigured proxy settings.
            return CheckHandle(InternetOpen("Syrilix", INTERNET_OPEN_TYPE_PRECONFIG, null, null, 0));
        }

        public static IntPtr InternetConnect(IntPtr session, string host)
        {
            // Always connects on the HTTPS port.
            return CheckHandle(InternetConnect(session, host, INTERNET_DEFAULT_HTTPS_PORT, null, null, INTERNET_SERVICE_HTTP, 0, IntPtr.Zero));
        }

        public static IntPtr HttpOpenRequest(IntPtr connection)
        {
            // The secure flag makes this request go over TLS; it always requests the root path
            // "/".
            return CheckHandle(HttpOpenRequest(connection, "GET", "/", null, null, null, INTERNET_FLAG_SECURE, IntPtr.Zero));
        }

        public static void HttpSendRequest(IntPtr request)
        {
            Check(HttpSendRequest(request, null, 0, IntPtr.Zero, 0));
        }

        public static void CloseHandle(IntPtr handle)
        {
            // A zero handle is skipped, so handles left zero by a failed call under IgnoreErrors
            // can be passed in.
            if (handle != IntPtr.Zero)
            {
                Check(InternetCloseHandle(handle));
            }
        }

        /// <summary>
        /// Returns the result unchanged so callers can branch on it. The error code must be read
        /// right after the failing call, before another API call overwrites it.
        /// </summary>
        private static bool Check(bool succeeded)
        {
            if (!succeeded && !IgnoreErrors)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return succeeded;
        }

        /// <summary>
        /// A zero handle counts as failure; under IgnoreErrors the zero is returned to the caller.
        /// </summary>
        private static IntPtr CheckHandle(IntPtr handle)
        {
            Check(handle != IntPtr.Zero);
            return handle;
        }

        /// <summary>
        /// Each import sets SetLastError so Marshal.GetLastWin32Error in Check reports the error of
        /// that call.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetSetCookie(string url, string cookieName, string cookieData);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookie(string url, string cookieName, StringBuilder cookieData, ref int size);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr InternetOpen(string agent, int accessType, string proxy, string proxyBypass, int flags);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr InternetConnect(IntPtr session, string serverName, short serverPort, string userName,
            string password, int service, int flags, IntPtr context);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr HttpOpenRequest(IntPtr connection, string verb, string objectName, string version,
            string referrer, string[] acceptTypes, int flags, IntPtr context);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool HttpSendRequest(IntPtr request, string headers, int headersLength, IntPtr optional, int optionalLength);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetCloseHandle(IntPtr handle);
    }
}
