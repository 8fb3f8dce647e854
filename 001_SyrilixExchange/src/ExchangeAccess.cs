/*
 * Wraps an EWS ExchangeService built from an ExchangeAccessConfiguration and exposes folder, item
 * and appointment operations on it. The constructor first registers the target host for relaxed
 * certificate checks when asked, then builds the service in this order: impersonation, credentials
 * from the configured authentication, a URL from the configuration or from cached auto-discovery,
 * and, when no version is configured, a probe request that picks the schema version and rebuilds
 * the service. Most public operations run through RefreshAuthenticationOnError, which
 * re-authenticates and retries once after a ServiceRequestException. The host set and the
 * auto-discovery cache are static, so every instance in the process shares them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    public class ExchangeAccess
    {
        private readonly ExchangeAccessConfiguration _configuration;
        /// <summary>
        /// Milliseconds (120000 = two minutes); only the four-argument CreateService sets it, which
        /// runs when a detected version replaces the requested one.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 120000;
        /// <summary>
        /// Authentication target used when no Url is configured, i.e. when the server address comes
        /// from auto-discovery.
        /// </summary>
        private const string DEFAULT_URL = "https://outlook.office365.com";
        private readonly ExchangeFolderFinder _exchangeFolderFinder;
        /// <summary>
        /// Applied with IgnoreCase; IsMatch succeeds when any part of the input matches the
        /// pattern.
        /// </summary>
        private const string EMAIL_REGEX = @"[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}";
        /// <summary>
        /// Minimum build numbers, compared as System.Version in DetectServerVersion from highest to
        /// lowest.
        /// </summary>
        private const string EXCHANGE_VERSION_2013_SP1 = "15.0.847.32";
        private const string EXCHANGE_VERSION_2013 = "15.0.516.32";
        private const string EXCHANGE_VERSION_2010_SP2 = "14.2.247.5";
        private const string EXCHANGE_VERSION_2010_SP1 = "14.1.218.15";
        private const string EXCHANGE_VERSION_2010 = "14.0.639.21";
        /// <summary>
        /// Result of DetectServerVersion when the server build is below every threshold above.
        /// </summary>
        private const ExchangeVersion DEFAULT_VERSION = ExchangeVersion.Exchange2007_SP1;
        private readonly ExchangeService _service;

        /// <summary>
        /// IgnoreSsl must run before CreateService, because building the service can already send
        /// requests for auto-discovery and version detection.
        /// </summary>
        public ExchangeAccess(ExchangeAccessConfiguration configuration)
        {
            _configuration = configuration;

            if (_configuration.IgnoreSsl)
            {
                IgnoreSsl(_configuration.Url, _configuration.Username);
            }

            _service = CreateService(_configuration);
            _exchangeFolderFinder = new ExchangeFolderFinder(this, new ExchangeItemTypeFactory(this));
        }

        /// <summary>
        /// Read from the service as finally built, which may be the rebuilt one carrying the
        /// detected version.
        /// </summary>
        public System.Globalization.CultureInfo Culture
        {
            get => _service.PreferredCulture;
        }

        public Uri Url
        {
            get { return _service.Url; }
        }

        public ExchangeVersion RequestedServerVersion
        {
            get { return _service.RequestedServerVersion; }
        }

        public ExchangeFolder GetFolder(string path)
        {
            // The mailbox passed along is the impersonated id when impersonation is set, otherwise
            // the configured MailboxUser, which may be null.
            return _exchangeFolderFinder.GetFolder(path, GetDelegatedMailbox());
        }

        private string GetDelegatedMailbox()
        {
            return _service.ImpersonatedUserId?.Id ?? _configuration.MailboxUser;
        }

        public FindFoldersResults FindFolders(WellKnownFolderName msgFolderRoot, FolderView folderView)
        {
            // If the request throws a ServiceRequestException, credentials are renewed and it is
            // sent once more; a second failure propagates.
            return RefreshAuthenticationOnError(() => _service.FindFolders(msgFolderRoot, folderView));
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            return RefreshAuthenticationOnError(() => _service.FindFolders(parentFolderId, view));
        }

        public Folder GetFolder(FolderId id)
        {
            return RefreshAuthenticationOnError(() => Folder.Bind(_service, id));
        }

        public IEnumerable<ServiceResponse> LoadPropertiesForItems(IEnumerable<Item> itemsToLoad, PropertySet propertySet)
        {
            return RefreshAuthenticationOnError(() => _service.LoadPropertiesForItems(itemsToLoad, propertySet));
        }

        public Item BindItem(string id, PropertySet propertySet)
        {
            return RefreshAuthenticationOnError(() => Item.Bind(_service, id, propertySet));
        }

        public FindItemsResults<Item> FindItems(FolderId folderId, string queryFilter, PagedView view)
        {
            return RefreshAuthenticationOnError(() => _service.FindItems(folderId, queryFilter, view));
        }

        public Appointment CreateAppointment(bool isReminderSet, int conferenceType, bool isResponseRequested, TimeZoneInfo startTimeZone)
        {
            // The appointment is only constructed with the given settings here; nothing in this
            // method saves it to the server.
            return RefreshAuthenticationOnError(() =>
            {
                var appointment = new Appointment(_service)
                {
                    IsReminderSet = isReminderSet,
                    ConferenceType = conferenceType,
                    IsResponseRequested = isResponseRequested,
                    StartTimeZone = startTimeZone
                };
                return appointment;
            });
        }

        public Item CreateNewItem<T>() where T: Item
        {
            // GetConstructor with a type array finds only a public instance constructor taking
            // exactly one ExchangeService.
            var ctor = typeof(T).GetConstructor(new[] { typeof(ExchangeService) });
            if (ctor != null)
            {
                return RefreshAuthenticationOnError(() => (Item)ctor.Invoke(new object[] { _service }));
            }

            // Reached when T has no such constructor; the message includes the type name.
            throw new InvalidOperationException(string.Format(Texts.MissingItemConstructorErrorMessage, typeof(T)));
        }

        /// <summary>
        /// Renews Credentials on the live service without rebuilding it, so retried lambdas pick up
        /// the new credentials.
        /// </summary>
        private void Authenticate()
        {
            Authenticate(_service, _configuration.Url, _configuration.Authentication);
        }

        /// <summary>
        /// Entries are only ever added, so a host stays relaxed for the rest of the process once
        /// any instance registers it.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> _sslIgnoredHosts = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Any certificate is accepted only from the servers of connections that ignore SSL: the host of their Url or,
        /// with auto-discovery, the mail domain of their user, each with its sub-domains. Other servers are checked as usual.
        /// </summary>
        private static void IgnoreSsl(string url, string username)
        {
            Logger.Write(LoggingLevel.Warning, Texts.SslIgnoredWarningMessage);
            _sslIgnoredHosts[GetServerHost(url, username)] = true;
            // The callback reads the whole shared set, so registering a second host keeps the
            // first one accepted. With "example.com" registered, "mail.example.com" passes the
            // suffix test but "badexample.com" does not, because the suffix must start with a dot;
            // senders that are not HttpWebRequest are accepted only without policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (e, s, x, @as) => @as == System.Net.Security.SslPolicyErrors.None
                || e is System.Net.HttpWebRequest request && _sslIgnoredHosts.Keys.Any(host => request.RequestUri.Host.Equals(host, StringComparison.OrdinalIgnoreCase)
                    || request.RequestUri.Host.EndsWith("." + host, StringComparison.OrdinalIgnoreCase));
        }

        private static string GetServerHost(string url, string username)
        {
            if (string.IsNullOrEmpty(url))
            {
                // Everything after the first '@'; a username without '@' gives IndexOf -1, so the
                // whole username is used.
                return username.Substring(username.IndexOf('@') + 1);
            }
            Uri uri;
            return Uri.TryCreate(url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) ? url : "https://" + url, UriKind.Absolute, out uri) ? uri.Host : url;
        }

        private static ExchangeService CreateService(ExchangeAccessConfiguration configuration)
        {
            // With no configured version the enum's default value is requested for the first
            // calls, including the version probe.
            var version = configuration.Version.GetValueOrDefault();
            ExchangeService service = new ExchangeService(version);

            if (configuration.UseImpersonation)
            {
                // Set before the probe so the probe already runs as the impersonated mailbox.
                service.ImpersonatedUserId = GetImpersonatedUser(configuration.MailboxUser);
            }

            Authenticate(service, configuration.Url, configuration.Authentication);

            // Needs credentials for auto-discovery, and may rewrite configuration.Url by adding an
            // https scheme.
            AssignServiceUrl(service, configuration);

            if (!configuration.Version.HasValue)
            {
                // The probe needs both URL and credentials, which is why it comes last.
                var serverVersion = DetectServerVersion(service);
                if (serverVersion != version)
                {
                    // Only URL, impersonation, credentials and timeout are copied into the
                    // replacement service.
                    service = CreateService(service, serverVersion);
                }
            }

            return service;
        }

        private static ExchangeService CreateService(ExchangeService service, ExchangeVersion version)
        {
            return CreateService(service.Url, version, service.ImpersonatedUserId, service.Credentials);
        }

        private static ExchangeService CreateService(Uri url, ExchangeVersion version, ImpersonatedUserId impersonatedUserId, ExchangeCredentials credentials)
        {
            return new ExchangeService(version)
            {
                Url = url,
                ImpersonatedUserId = impersonatedUserId,
                Credentials = credentials,
                Timeout = DEFAULT_TIMEOUT
            };
        }

        /// <summary>
        /// A null authentication falls back to the process's default Windows credentials; otherwise
        /// the authentication object fills AuthenticationData with either plain credentials or an
        /// Authorization header, and anything else is an error.
        /// </summary>
        private static void Authenticate(ExchangeServiceBase service, string url, IAuthentication authentication)
        {
            if (authentication == null)
            {
                service.UseDefaultCredentials = true;
                return;
            }

            service.UseDefaultCredentials = false;
            var data = string.IsNullOrEmpty(url) ? new AuthenticationData(DEFAULT_URL) : new AuthenticationData(url);
            authentication.Authenticate(data, true);

            if (data.Credentials != null)
            {
                service.Credentials = new WebCredentials(data.Credentials);
            }
            else if (data.CreateHeaderDictionary().TryGetValue("Authorization", out string token) && token.StartsWith("Bearer"))
            {
                // "Bearer abc" becomes "abc"; Replace removes every occurrence of "Bearer ".
                service.Credentials = new OAuthCredentials(token.Replace("Bearer ", ""));
            }
            else
            {
                throw ErrorHandling.CreateException(string.Format("Authentication failed: Neither bearer token nor credentials have been returned by authentication '{0}'!", authentication));
            }
        }

        /// <summary>
        /// Keyed by lowercased username; entries never expire and are shared by all instances.
        /// </summary>
        private static readonly IDictionary<string, Uri> _autodiscoveryCache = new Dictionary<string, Uri>();

        private static bool IsEmail(string address)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(address, EMAIL_REGEX, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        private static void AssignServiceUrl(ExchangeService service, ExchangeAccessConfiguration configuration)
        {
            if (string.IsNullOrEmpty(configuration.Url))
            {
                PerformAutoDiscovery(service, configuration.Username);
            }
            else
            {
                if (!configuration.Url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                {
                    configuration.Url = "https://" + configuration.Url;
                }
                try
                {
                    var url = new Uri(configuration.Url);
                    if (url.Segments.Length < 2)
                    {
                        url = new Uri(url, "/EWS/Exchange.asmx");
                    }
                    service.Url = url;
                }
                catch (UriFormatException e)
                {
                    // Covers an address that stays malformed even after the scheme is added.
                    throw new InvalidOperationException(string.Format(Texts.InvalidExchangeAddressErrorMessage, configuration.Url, e.Message), e);
                }
            }
        }

        private static ExchangeVersion DetectServerVersion(ExchangeService service)
        {
            Logger.Write(LoggingLevel.Call, "Attempting to detect exchange-server version.");
            // make some request to the server in order to get the version
            service.FindFolders(WellKnownFolderName.MsgFolderRoot, new FolderView(1));

            // ServerInfo is filled by the probe request above, so reading it earlier would not
            // give the server build.
            var serverVersion = new Version(service.ServerInfo.ToString());
            var result = DEFAULT_VERSION;
            if (serverVersion.Major > 16)
            {
                throw ErrorHandling.CreateException("The exchange-version {0} is currently not supported!", serverVersion);
            }

            if (serverVersion >= new Version(EXCHANGE_VERSION_2013_SP1))
            {
                result = ExchangeVersion.Exchange2013_SP1;
            }
            else if (serverVersion >= new Version(EXCHANGE_VERSION_2013))
            {
                result = ExchangeVersion.Exchange2013;
            }
            else if (serverVersion >= new Version(EXCHANGE_VERSION_2010_SP2))
            {
                result = ExchangeVersion.Exchange2010_SP2;
            }
            else if (serverVersion >= new Version(EXCHANGE_VERSION_2010_SP1))
            {
                result = ExchangeVersion.Exchange2010_SP1;
            }
            else if (serverVersion >= new Version(EXCHANGE_VERSION_2010))
            {
                result = ExchangeVersion.Exchange2010;
            }

            Logger.Write(LoggingLevel.Result, "Detected exchange-server version: '{0}' ({1}).", result, serverVersion);
            return result;
        }

        private static ImpersonatedUserId GetImpersonatedUser(string mailboxUser)
        {
            if (string.IsNullOrEmpty(mailboxUser))
            {
                return null;
            }
            // User principal name unless the value matches the e-mail pattern, in which case it is
            // treated as an SMTP address.
            var idType = ConnectingIdType.PrincipalName;
            if (IsEmail(mailboxUser))
            {
                idType = ConnectingIdType.SmtpAddress;
            }
            return new ImpersonatedUserId(idType, mailboxUser);
        }

        /// <summary>
        /// Only ServiceRequestException triggers the single retry; other exceptions pass through
        /// untouched.
        /// </summary>
        private TResult RefreshAuthenticationOnError<TResult>(Func<TResult> action)
        {
            try
            {
                return action();
            }
            catch (ServiceRequestException e)
            {
                Logger.Write(LoggingLevel.Result, "Retrying operation with updated authentication because an error occurred: " + e.Message);
                Authenticate();
                return action();
            }
        }

        private static void PerformAutoDiscovery(ExchangeService service, string username)
        {
            // A cache hit skips the network; the lowercased key means differently cased usernames
            // share one entry.
            if (_autodiscoveryCache.ContainsKey(username.ToLower()))
            {
                service.Url = _autodiscoveryCache[username.ToLower()];
            }
            else
            {
                Logger.Write(LoggingLevel.Call, "Performing auto-discovery on email-address '{0}'", username);
                AutoDiscoverUrl(service, username);
                // Stored only after AutodiscoverUrl returns, so a failed discovery caches nothing
                // and is tried again next time.
                _autodiscoveryCache.Add(username.ToLower(), service.Url);
                Logger.Write(LoggingLevel.Call, "Auto-discovery on email-address '{0}' successful: Discovered server-address: '{1}'", username, service.Url);
            }
        }

        private static void AutoDiscoverUrl(ExchangeService service, string username)
        {
            // Autodiscover redirections are followed only to absolute https URLs; any other
            // redirection target is refused.
            service.AutodiscoverUrl(username, x => Uri.TryCreate(x, UriKind.Absolute, out Uri redirectionUri) && redirectionUri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
