/*
 * Holds cookies obtained for a URL together with their creation time, and persists them to a file
 * by binary serialization. The URL and the times travel in the serialization headers. Expiry is
 * derived from the cookies: session cookies mean no expiry date, and otherwise the earliest cookie
 * expiry counts. Refresh pushes the cookies into the WindowsInternet cookie store, sends one
 * request to the host, and reads the cookies back. It saves the result only when the token was
 * loaded from a file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    [Serializable]
    internal class AuthenticationToken
    {
        private const string FILE_EXTENSION = ".auth";
        private const string URL_REPLACEMENT = "http(s)?://";
        private const char URL_DELIMITER = '/';
        private const char URL_DELIMITER_REPLACEMENT = '_';
        private readonly string _fileName;
        /// <summary>
        /// MinValue means the creation time is unknown, as for a file without a creation-time
        /// header.
        /// </summary>
        private DateTime _creationTime = DateTime.MinValue;

        public AuthenticationToken(Uri url, CookieCollection cookies)
        {
            WindowsInternet.IgnoreErrors = true;

            Cookies = cookies;
            Url = url;
            _creationTime = DateTime.Now;
        }

        /// <summary>
        /// Reads a file written by Save. The cookie collection is the serialized object, and the
        /// header callback takes the URL from header 0 and, when present, the creation time from
        /// header 2. Header 1 is ignored because ExpiryDate is always recomputed from the cookies.
        /// </summary>
        private AuthenticationToken(string filePath)
        {
            WindowsInternet.IgnoreErrors = true;

            _fileName = filePath;

            BinaryFormatter formatter = new BinaryFormatter();

            using (Stream file = File.OpenRead(_fileName))
            {
                Cookies = (CookieCollection)formatter.Deserialize(file, headers => {
                    // Headers:
                    // 0: Url (Mandatory)
                    Url = (Uri)headers[0].Value;
                    // 1: ExpiryDate (Optional) Do not use.

                    // 2: CreationTime (Optional) 
                    if (headers.Length > 2 && (headers[2].Value is DateTime))
                    {
                        _creationTime = (DateTime)headers[2].Value;
                    }

                    return string.Empty;
                });
            }
        }

        /// <summary>
        /// Creates a token without a URL or file name, so Url stays null.
        /// </summary>
        public AuthenticationToken(CookieCollection cookies)
        {
            Cookies = cookies;
            _creationTime = DateTime.Now;
        }

        public CookieCollection Cookies { get; private set; }

        public DateTime ExpiryDate
        {
            get
            {
                return GetExpiryDate();
            }
        }

        private bool IsSessionAutenticationToken
        {
            get
            {
                // This is also true for an empty collection, since All holds vacuously.
                // GetExpiryDate then returns MinValue instead of reaching ElementAt(0).
                return Cookies.Cast<Cookie>().All(x => x.Expires == DateTime.MinValue);
            }
        }

        public bool IsExpired
        {
            get
            {
                // A session token reports MinValue, which is earlier than any current time, so
                // IsExpired is true for it as well.
                return ExpiryDate < DateTime.Now;
            }
        }

        public string ExpiryDateString
        {
            get
            {
                DateTime expiryDate = ExpiryDate;
                // MinValue is checked before IsExpired, so session tokens are described as session
                // cookies rather than as expired.
                if (expiryDate == DateTime.MinValue)
                {
                    string creationTimeMessage = string.Empty;
                    if (_creationTime != DateTime.MinValue)
                    {
                        creationTimeMessage = string.Format(" (Created at {0})", _creationTime);
                    }

                    return "Session-Cookie" + creationTimeMessage;
                }

                if (IsExpired == false)
                {
                    return "Valid until " + expiryDate.ToHumanReadableDateTime();
                }

                return "Expired at: " + expiryDate.ToHumanReadableDateTime() + " ";
            }
        }

        public Uri Url { get; private set; }

        /// <summary>
        /// Session cookies carry MinValue. In a mix with persistent cookies they sort first, so the
        /// result is MinValue and the token counts as a session token.
        /// </summary>
        private DateTime GetExpiryDate()
        {
            if (IsSessionAutenticationToken)
            {
                return DateTime.MinValue;
            }

            // The first cookie that expires can determine the minimum expiry date.
            return Cookies.Cast<Cookie>().OrderBy(x => x.Expires).ElementAt(0).Expires;
        }

        public string GetFileName()
        {
            return Regex.Replace(Url.ToString(), URL_REPLACEMENT, string.Empty, RegexOptions.IgnoreCase)
                        .Replace(URL_DELIMITER, URL_DELIMITER_REPLACEMENT)
                        .Trim(URL_DELIMITER_REPLACEMENT) + FILE_EXTENSION;
        }

        public static AuthenticationToken Load(string fileName)
        {
            return new AuthenticationToken(fileName);
        }

        /// <summary>
        /// Load depends on this order, reading the URL from index 0 and the creation time from
        /// index 2.
        /// </summary>
        public void Save(string fileName)
        {
            Logger.Write(LoggingLevel.Debug, "Saving authentication token to file '{0}'.", fileName);

            BinaryFormatter formatter = new BinaryFormatter();

            using (Stream file = File.Create(fileName))
            {
                Header[] headers = new Header[3];
                headers[0] = new Header("Url", Url);
                headers[1] = new Header("ExpiryDate", ExpiryDate);
                headers[2] = new Header("CreationTime", _creationTime);
                formatter.Serialize(file, Cookies, headers);
            }
        }

        public void ResetCookies(CookieCollection cookies)
        {
            Cookies = cookies;
            _creationTime = DateTime.Now;
        }

        /// <summary>
        /// The returned cookies replace the current ones. A token that did not come from Load only
        /// logs a warning, so its new cookies stay in memory.
        /// </summary>
        public void Refresh()
        {
            Logger.Write(LoggingLevel.Information, "Starting to refresh authentication token for '{0}'", Url);

            foreach (Cookie cookie in Cookies)
            {
                WindowsInternet.SetCookie(Url, cookie);                
            }

            IntPtr session = WindowsInternet.InternetOpen();
            IntPtr connectionHandle = WindowsInternet.InternetConnect(session, Url.Host);
            IntPtr requestHandle = WindowsInternet.HttpOpenRequest(connectionHandle);

            WindowsInternet.HttpSendRequest(requestHandle);
            WindowsInternet.CloseHandle(requestHandle);
            WindowsInternet.CloseHandle(connectionHandle);
            WindowsInternet.CloseHandle(session);

            Cookies = WindowsInternet.GetCookies(Url.ToString());

            if (String.IsNullOrEmpty(_fileName))
            {
                Logger.Write(LoggingLevel.Warning, "Saving authentication token failed because the file name is empty!");
                return;
            }

            Save();
        }

        /// <summary>
        /// Refresh checks the same condition before calling this, so from there the exception is
        /// never reached.
        /// </summary>
        private void Save()
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                throw new InvalidOperationException("The parameterless Save()-method can only be used if the AuthenticationToken was created by using a filename. " +
                    "Please create the AuthenticationToken by using the static Load()-method and specify a file name. Alternatively, use the Save() method overload which expects a file name.");
            }

            Save(_fileName);
        }
    }
}
