/*
 * Wraps an EWS `ExchangeService` for one connection and exposes its folders, mailbox impersonation
 * or delegation, and culture. A `Connect` overload builds a fresh service, applies credentials and
 * finds the endpoint, either by auto-discovery or from a given address. When no Exchange version
 * was supplied, it probes the server and then runs again with the detected version. `Connect` must
 * come before `Culture`, `ImpersonateToMailbox`, `UseDelegatedMailbox` or `GetFolder`, which
 * otherwise throw. Two static tables are shared by every instance: the auto-discovered endpoints
 * and the hosts whose certificate errors are accepted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class ExchangeAccess
    {
        #region Fields

        /// <summary>
        /// Request timeout for the service, in milliseconds (two minutes).
        /// </summary>
        private const int DEFAULT_TIMEOUT = 120000;
        private const string EMAIL_REGEX = @"[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}";
        /// <summary>
        /// Lowest server build numbers of each release, checked from newest to oldest in
        /// `DetectServerVersion`.
        /// </summary>
        private const string EXCHANGE_VERSION_2013_SP1 = "15.0.847.32";
        private const string EXCHANGE_VERSION_2013 = "15.0.516.32";
        private const string EXCHANGE_VERSION_2010_SP2 = "14.2.247.5";
        private const string EXCHANGE_VERSION_2010_SP1 = "14.1.218.15";
        private const string EXCHANGE_VERSION_2010 = "14.0.639.21";
        /// <summary>
        /// Null until a version is passed in or detected; it decides which schema version
        /// `InitializeService` requests.
        /// </summary>
        private ExchangeVersion? _version;
        private ExchangeService _service;
        private ExchangeFolderFinder _exchangeFolderFinder;
        /// <summary>
        /// Endpoints found by auto-discovery, keyed by the lower-cased user name, so later
        /// connections for the same user skip the discovery round trip.
        /// </summary>
        private static readonly IDictionary<string, Uri> _autodiscoveryCache = new Dictionary<string, Uri>();
        /// <summary>
        /// Hosts registered through `IgnoreSsl`, compared case-insensitively; only the keys are
        /// read.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> _sslIgnoredHosts = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private string _delegatedMailbox;

        #endregion //Fields

        #region Constructors

        public ExchangeAccess(ExchangeVersion? version)
        {
            _version = version;
        }

        public ExchangeAccess()
        {
        }

        #endregion //Constructors

        #region Properties

        public CultureInfo Culture
        {
            get
            {
                CheckIsInitialized();
                return _service.PreferredCulture;
            }
        }

        #endregion //Properties

        #region Methods

        private void CheckIsInitialized()
        {
            if (_service == null)
            {
                throw ErrorHandling.CreateException("The service has not been initialized!");
            }
        }

        /// <summary>
        /// Any certificate is accepted only from the servers of connections that ignore SSL: the host of their url or,
        /// with auto-discovery, the mail domain of their user, each with its sub-domains. Other servers are checked as usual.
        /// </summary>
        public static void IgnoreSsl(string url, string username)
        {
            Logger.Write(LoggingLevel.Warning, Syrilix_Exchange_Texts.SslIgnoredWarningMessage);
            _sslIgnoredHosts[GetServerHost(url, username)] = true;
            // The callback is process-wide and is replaced on every call. Because it reads the
            // shared host set, hosts from earlier calls stay accepted. A request to
            // `a.mail.example.com` passes for a registered `mail.example.com` through the `"." +
            // host` suffix test.
            ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => d == SslPolicyErrors.None
                || a is HttpWebRequest request && _sslIgnoredHosts.Keys.Any(host => request.RequestUri.Host.Equals(host, StringComparison.OrdinalIgnoreCase)
                    || request.RequestUri.Host.EndsWith("." + host, StringComparison.OrdinalIgnoreCase));
        }

        private static string GetServerHost(string url, string username)
        {
            if (string.IsNullOrEmpty(url))
            {
                return username.Substring(username.IndexOf('@') + 1);
            }
            Uri uri;
            return Uri.TryCreate(url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) ? url : "https://" + url, UriKind.Absolute, out uri) ? uri.Host : url;
        }

        public void ImpersonateToMailbox(string mailboxUser)
        {
            CheckIsInitialized();
            // Names matching the e-mail pattern are sent as SMTP addresses, and all others as
            // principal names. The pattern is not anchored, so a match anywhere in the string
            // counts.
            ConnectingIdType type = ConnectingIdType.PrincipalName;
            if (IsEmail(mailboxUser))
            {
                type = ConnectingIdType.SmtpAddress;
            }
            // Set on the current service object only. A later `Connect` builds a new service, so
            // this must be called again afterwards.
            _service.ImpersonatedUserId = new ImpersonatedUserId(type, mailboxUser);
        }

        public void UseDelegatedMailbox(string mailboxUser)
        {
            CheckIsInitialized();
            // Unlike impersonation, this lives on the instance and survives a reconnect;
            // `GetFolder` hands it to the folder finder.
            _delegatedMailbox = mailboxUser;
        }

        private static bool IsEmail(string address)
        {
            return Regex.IsMatch(address, EMAIL_REGEX, RegexOptions.IgnoreCase);
        }

        public ExchangeFolder GetFolder(string path)
        {
            CheckIsInitialized();
            return _exchangeFolderFinder.GetFolder(path, _delegatedMailbox);
        }

        /// <summary>
        /// When no version is known, it connects once with the baseline schema, detects the version
        /// and then calls itself. The recursion stops because `_version` is now set.
        /// </summary>
        public void Connect(string username, string password)
        {
            InitializeService();
            SetCredentials(username, password);
            PerformAutoDiscovery(_service, username);
            if (!_version.HasValue)
            {
                _version = DetectServerVersion();
                Connect(username, password);
            }
        }

        private void SetCredentials(string username, string password)
        {
            // With no password, the default credentials enabled in `InitializeService` stay in
            // use.
            if (string.IsNullOrEmpty(password))
            {
                return;
            }
            _service.UseDefaultCredentials = false;
            _service.Credentials = CreateCredentials(username, password);
        }

        private static NetworkCredential CreateCredentials(string username, string password)
        {
            var index = username.IndexOf('\\');
            if (index < 0)
            {
                return new NetworkCredential(username, password);
            }
            var domain = username.Substring(0, index);
            username = username.Substring(index + 1);
            return new NetworkCredential(username, password, domain);
        }

        private static void PerformAutoDiscovery(ExchangeService service, string username)
        {
            if (_autodiscoveryCache.ContainsKey(username.ToLower()))
            {
                service.Url = _autodiscoveryCache[username.ToLower()];
                return;
            }
            Logger.Write(LoggingLevel.Info, "Performing auto-discovery on email-address '{0}'", username);
            // Redirections are followed only when `IsValidRedirectionUrl` accepts them. If
            // discovery throws, nothing is cached.
            service.AutodiscoverUrl(username, IsValidRedirectionUrl);
            _autodiscoveryCache.Add(username.ToLower(), service.Url);
            Logger.Write(LoggingLevel.Info,
                         "Auto-discovery on email-address '{0}' successful: Discovered server-address: '{1}'", username,
                         service.Url);
        }

        private static bool IsValidRedirectionUrl(string redirectionUrl)
        {
            Uri uri;
            return Uri.TryCreate(redirectionUrl, UriKind.Absolute, out uri) &&
                   uri.Scheme == Uri.UriSchemeHttps;
        }

        public void Connect(string url, string username, string password)
        {
            InitializeService();
            SetCredentials(username, password);
            if (!url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
            {
                url = "https://" + url;
            }
            try
            {
                Uri uri = new Uri(url);
                if (uri.Segments.Count() < 2)
                {
                    uri = new Uri(uri, "/EWS/Exchange.asmx");
                }
                _service.Url = uri;
            }
            catch (UriFormatException e)
            {
                // Malformed addresses surface as `InvalidOperationException`, with the original
                // exception kept as the inner one.
                throw new InvalidOperationException(String.Format(Syrilix_Exchange_Texts.InvalidExchangeAddressErrorMessage, url, e.Message), e);
            }

            if (!_version.HasValue)
            {
                _version = DetectServerVersion();
                Connect(url, username, password);
            }
        }

        private ExchangeVersion DetectServerVersion()
        {
            Logger.Write(LoggingLevel.Info, "Attempting to detect exchange-server version.");
            // A one-item folder search is a small request whose response fills `ServerInfo`. It
            // runs against the baseline schema version requested in `InitializeService`.
            _service.FindFolders(WellKnownFolderName.MsgFolderRoot, new FolderView(1));
            Version frameworkVersion = new Version(_service.ServerInfo.ToString());
            ExchangeVersion version = new ExchangeVersion();
            // Major version 16 is allowed and falls into the first branch below, since it is at
            // least 15.0.847.32.
            if (frameworkVersion.Major > 16)
            {
                throw ErrorHandling.CreateException("The exchange-version {0} is currently not supported!", frameworkVersion);
            }
            if (frameworkVersion >= new Version(EXCHANGE_VERSION_2013_SP1))
            {
                version = ExchangeVersion.Exchange2013_SP1;
            }
            else if (frameworkVersion >= new Version(EXCHANGE_VERSION_2013))
            {
                version = ExchangeVersion.Exchange2013;
            }
            else if (frameworkVersion >= new Version(EXCHANGE_VERSION_2010_SP2))
            {
                version = ExchangeVersion.Exchange2010_SP2;
            }
            else if (frameworkVersion >= new Version(EXCHANGE_VERSION_2010_SP1))
            {
                version = ExchangeVersion.Exchange2010_SP1;
            }
            else if (frameworkVersion >= new Version(EXCHANGE_VERSION_2010))
            {
                version = ExchangeVersion.Exchange2010;
            }
            Logger.Write(LoggingLevel.Debug, "Detected exchange-server version: '{0}' ({1}).", version, frameworkVersion);
            return version;
        }

        private void InitializeService()
        {
            // The baseline version is used while `_version` is unknown, that is, for the probing
            // connection.
            _service = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
            if (_version.HasValue)
            {
                _service = new ExchangeService(_version.Value);
            }
            _service.Timeout = DEFAULT_TIMEOUT;
            _service.UseDefaultCredentials = true;
            // The folder finder and item factory are rebuilt so that they point at the new
            // service, not at one from an earlier connect.
            _exchangeFolderFinder = new ExchangeFolderFinder(_service, new ExchangeItemTypeFactory(_service));
        }

        #endregion //Methods
    }
}
