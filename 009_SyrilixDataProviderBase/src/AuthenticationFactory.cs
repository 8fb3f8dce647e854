/*
 * Builds the authentication used for web requests from a parsed connection string. The
 * Authentication value is split on commas, defaulting to anonymous, and each name is resolved in
 * turn: first against descriptions in an authentication definition folder, then against a fixed
 * switch of built-in methods. Every resolved method is wrapped for retry and the list is combined
 * into one sequence. That sequence is cached for the hours given by AuthenticationTimeout.
 * Per-method helpers read User, Password and method-specific keys from the same parser to build
 * credential objects or cookie providers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Web;






namespace Syrilix.Data.ProviderBase
{

public static class AuthenticationFactory
{
    /// <summary>
    /// The switch matches these values against the lowercased method name, so a value containing
    /// upper-case letters cannot be reached through it.
    /// </summary>
    private const string ANONYMOUS_AUTHENTICATION = "anonymous";
    private const string WINDOWS_AUTHENTICATION = "windows";
    private const string BASIC_AUTHENTICATION = "basic";
    private const string IE_COOKIE_AUTHENTICATION = "iecookie";
    private const string INTEGRATED_WINDOWS_AUTHENTICATION = "integratedwindows";
    private const string WINDOWS_INTEGRATED_AUTHENTICATION = "windowsintegrated";

    private const string OFFICE_365_AUTHENTICATION = "office365";
    private const string OFFICE_365_CLAIMS_AUTHENTICATION = "office365_legacy";
    private const string ADFS_AUTHENTICATION = "adfs_legacy";
    private const string ADFS_INTEGRATED_AUTHENTICATION = "adfsintegratedwindows_legacy";
    private const string ADFS_KERBEROS_AUTHENTICATION = "adfskerberos";
    private const string DYNAMICS_CRM_AUTHENTICATION = "dynamicscrmonline_legacy";
    private const string DYNAMICS_CRM_ADFS_AUTHENTICATION = "dynamicscrmadfs_legacy";
    private const string DYNAMICS_CRM_LIVE_AUTHENTICATION = "dynamicscrmonlineliveId";
    private const string XRM_LIVE_AUTHENTICATION = "xrmlive";
    private const string SHAREPOINT_FORM_BASED_AUTHENTICATION = "sharepoint_fba_legacy";
    private const string ADFS_ON_PREMISE_AUTHENTICATION = "adfsonpremise";
    private const string RMUNIFY_AUTHENTICATION = "rmunify_legacy";
    private const string MSOPARTNER_AUTHENTICATION = "msopartner";

    public static IHttpWebRequestAuthentication GetWebRequestAuthentication(ConnectionStringParser parser)
    {
        // The resolved authentication, which is already cached, sequenced and retrying, is only
        // adapted here to the web request interface.
        var authentication = AuthenticationFactory.GetAuthentication(parser);
        return new AuthenticationHandler(authentication);
    }

    public static IAuthentication GetAuthentication(ConnectionStringParser parser)
    {
        Logger.Write(LoggingLevel.Info, "Parsing connection string '{0}'", parser.CreateConnectionString("Password"));

        // Names are split but not trimmed, so "basic, iecookie" yields " iecookie", which matches
        // no built-in case. Empty entries are dropped, so "basic,,anonymous" yields two names,
        // while a value made only of commas yields an empty sequence.
        var authenticationMethodNames = parser.GetValue("Authentication", ANONYMOUS_AUTHENTICATION).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        return GetAuthentication(parser, authenticationMethodNames);
    }

    private static IAuthentication GetAuthentication(ConnectionStringParser parser, IEnumerable<string> authenticationMethodNames)
    {
        // ToList resolves every name immediately, in the order given. An unknown name therefore
        // throws here, before any sequence is built.
        var authentications = authenticationMethodNames.Select(x => GetRetryingAuthentication(GetAuthentication(parser, x))).ToList();
        var authenticationTimeout = parser.GetValue("AuthenticationTimeout", string.Empty);
        // TimeSpan.MaxValue applies when AuthenticationTimeout is missing, does not parse, or is
        // NaN, since NaN fails the range check below.
        var timeout = TimeSpan.MaxValue;
        double hours;
        // The value is in hours and parsed with invariant culture, so "1.5" always means 90
        // minutes, whatever the machine's locale.
        if (double.TryParse(authenticationTimeout, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out hours))
        {
            // TimeSpan.FromHours throws OverflowException beyond TimeSpan.MaxValue.TotalHours, so
            // larger values keep the MaxValue default instead.
            if (hours <= TimeSpan.MaxValue.TotalHours)
            {
                timeout = TimeSpan.FromHours(hours);
            }
        }

        // The cache wraps the whole sequence, so the timeout governs the combined result rather
        // than each method separately.
        return new CachedAuthentication(new AuthenticationSequence(authentications), timeout);
    }

    private static IAuthentication GetRetryingAuthentication(IAuthentication authentication)
    {
        // A method that already retries is returned unchanged, so retries are not nested.
        if (!(authentication is RetryingAuthentication))
        {
            var retryingAuthentication = new RetryingAuthentication(authentication);
            return retryingAuthentication;
        }

        return authentication;
    }

    private static IAuthentication GetAuthentication(ConnectionStringParser parser, string authenticationMethodName)
    {
        var appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Syrilix Cloud Connector\Authentication");
        // The definition path comes from the registry, falling back to the common application data
        // folder. It is read again for every method name.
        var authenticationDefintionPath = RegistryUtility.ReadValue(@"HKEY_LOCAL_MACHINE\Software\Syrilix GmbH\AuthenticationDefinitionPath", appDataFolder);

        var descriptionProvider = new AuthenticationDescriptionProvider(authenticationDefintionPath);
        // Descriptions are checked before the switch, so a description with the same name as a
        // built-in method takes its place.
        if (descriptionProvider.Contains(authenticationMethodName))
        {
            var persistenceFolder = Path.Combine(authenticationDefintionPath, "Persistence");
            // The persistence folder is created on demand. Each described method then stores its
            // state in its own file, named after the method as given, not lowercased, with a
            // .storage extension.
            if (!Directory.Exists(persistenceFolder))
            {
                Directory.CreateDirectory(persistenceFolder);
            }

            var fileSystem = new SafeIOFileSystem();
            var persistence = new JsonFilePersistence(fileSystem, Path.Combine(persistenceFolder, authenticationMethodName + ".storage"));

            // The dynamic method receives every connection string key as a dictionary, not only
            // User and Password.
            return new DynamicAuthentication(descriptionProvider, parser.AsDictionary(), authenticationMethodName, fileSystem, persistence);
        }

        switch (authenticationMethodName.ToLower())
        {
            case ANONYMOUS_AUTHENTICATION:
                return new AnonymousAuthentication();
            case INTEGRATED_WINDOWS_AUTHENTICATION:
            case WINDOWS_INTEGRATED_AUTHENTICATION:
                return new IntegratedAuthentication();
            case WINDOWS_AUTHENTICATION:
                // Windows and Basic share one credential class and differ only in the scheme name
                // passed to it.
                return CreateBasicAuthentication(parser, "Windows");
            case BASIC_AUTHENTICATION:
                return CreateBasicAuthentication(parser, "Basic");
            case IE_COOKIE_AUTHENTICATION:
                return new TokenAuthentication(authenticationDefintionPath);
            case SHAREPOINT_FORM_BASED_AUTHENTICATION:
                return CreateSharePointFbaAuthentication(parser);
            case OFFICE_365_AUTHENTICATION:
                return CreateOffice365Authentication(parser);
            case OFFICE_365_CLAIMS_AUTHENTICATION:
                return CreateOffice365LegacyAuthentication(parser);
            case DYNAMICS_CRM_AUTHENTICATION:
                return CreateDynamicsCrmAuthentication(parser);
            case XRM_LIVE_AUTHENTICATION:
                return CreateDynamicsXrmLiveAuthentication(parser);
            case DYNAMICS_CRM_LIVE_AUTHENTICATION:
                return CreateDynamicsCrmLiveAuthentication(parser);
            case ADFS_AUTHENTICATION:
            case ADFS_INTEGRATED_AUTHENTICATION:
            case ADFS_KERBEROS_AUTHENTICATION:
            case ADFS_ON_PREMISE_AUTHENTICATION:
                // The lowercased name is passed on because CreateAdfsAuthentication and
                // GetBindingName compare it with == against the lowercase constants.
                return new CookieBasedAuthentication(CreateAdfsAuthentication(parser, authenticationMethodName.ToLower()));
            case DYNAMICS_CRM_ADFS_AUTHENTICATION:
                return new CookieBasedAuthentication(CreateDynamicsCrmAdfsAuthentication(parser));
            case RMUNIFY_AUTHENTICATION:
                return new CookieBasedAuthentication(CreateRmUnifyAuthentication(parser));
            case MSOPARTNER_AUTHENTICATION:
                return new CookieBasedAuthentication(CreateMSOPartnerAuthentication(parser));
        }

        // This is reached for any name that is neither described nor among the built-in cases.
        throw ErrorHandling.CreateException("Unknown authentication-method '{0}'!", authenticationMethodName);
    }

    private static IAuthentication CreateDynamicsCrmLiveAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");
        // This provider is the same one CreateDynamicsCrmAuthentication builds; only the online
        // authentication object passed to it differs.
        var cookieProvider = new DynamicsCrmClaimsCookieProvider(new WindowsLiveAuthentication(), user, password);
        return new CookieBasedAuthentication(cookieProvider);
    }

    private static IAuthentication CreateDynamicsXrmLiveAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");
        
        // STS, realm and sign-in URL are optional and default to empty strings.
        var sts = parser.GetValue("SecureTokenService", string.Empty);
        var realm = parser.GetValue("Realm", string.Empty);
        var signInUrl = parser.GetValue("SignInUrl", string.Empty);
        var cookieProvider = new XrmLiveCookieProvider(user, password, sts, realm, signInUrl);
        return new CookieBasedAuthentication(cookieProvider);
    }
    
    private static IAuthentication CreateDynamicsCrmAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");
        var cookieProvider = new DynamicsCrmClaimsCookieProvider(new MicrosoftOnlineAuthentication(), user, password);
        return new CookieBasedAuthentication(cookieProvider);
    }

    private static IAuthentication CreateOffice365Authentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var passwordString = parser.GetValue("Password");

        // Office365Authentication takes a SecureString, so the plain password is copied into one
        // character by character. An empty password gives an empty SecureString.
        var password = new SecureString();
        foreach (var ch in passwordString)
        {
            password.AppendChar(ch);
        }

        return new Office365Authentication(user, password);
    }

    private static IAuthentication CreateOffice365LegacyAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");
        
        var sts = parser.GetValue("SecureTokenService", string.Empty);
        var signInUrl = parser.GetValue("SignInUrl", string.Empty);
        var realm = parser.GetValue("Realm", string.Empty);
        
        // CreateUri turns unset keys into null rather than throwing.
        var stsUri = CreateUri(sts);
        var signInUri = CreateUri(signInUrl);
        var realmUri = CreateUri(realm);

        var cookieProvider = new SharePointClaimsCookieProvider(stsUri, signInUri, realmUri, user, password, true);
        return new CookieBasedAuthentication(cookieProvider);
    }

    private static IAuthentication CreateSharePointFbaAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var passwordString = parser.GetValue("Password");
        
        var cookieProvider = new SharePointFormBasedCookieProvider(user, passwordString);
        return new CookieBasedAuthentication(cookieProvider);
    }

    private static IAuthentication CreateBasicAuthentication(ConnectionStringParser parser, string name)
    {
        var user = parser.GetValue("User");
        var passwordString = parser.GetValue("Password");

        return new BasicAuthentication(name, user, passwordString);
    }

    /// <summary>
    /// Builds the ADFS cookie provider for the four ADFS names. User and Password are read only for
    /// ADFS_AUTHENTICATION and ADFS_ON_PREMISE_AUTHENTICATION; the integrated and Kerberos variants
    /// pass empty credentials. An explicit AdfsBindingName overrides the binding chosen by
    /// GetBindingName.
    /// </summary>
    public static AdfsCookieProvider CreateAdfsAuthentication(ConnectionStringParser parser, string authenticationMethodName)
    {
        var onlineUser = parser.GetValue("OnlineUser", string.Empty);
        var user = string.Empty;
        var password = string.Empty;
        if (authenticationMethodName == ADFS_AUTHENTICATION)
        {
            user = parser.GetValue("User");
            password = parser.GetValue("Password");
        }
        
        var realm = parser.GetValue("Office365UserRealm", string.Empty);
        var adfs = parser.GetValue("AdfsEndpointUrl", string.Empty);
        
        var wsTrustVersion = parser.GetValue("WsTrustVersion", string.Empty);
        var bindingName = parser.GetValue("AdfsBindingName", GetBindingName(authenticationMethodName));
        var sts = parser.GetValue("SecureTokenService", "https://login.microsoftonline.com/extSTS.srf");
        var signInUrl = parser.GetValue("SignInUrl", string.Empty);
        var relyingParty = parser.GetValue("RelyingParty", string.Empty);

        var stsUri = CreateUri(sts);
        var signInUri = CreateUri(signInUrl);
        var realmUri = CreateUri(realm);
        var adfsUri = CreateUri(adfs);
        // On-premise mode drops the STS, requires AdfsEndpointUrl and fills in defaults for the
        // online user, sign-in URI and relying party.
        if (authenticationMethodName == ADFS_ON_PREMISE_AUTHENTICATION)
        {
            stsUri = null;
            
            if (adfsUri == null)
            {
                throw new InvalidOperationException("To use the authentication-method ADFSOnPremise, the AdfsEndpointUrl needs to be specified!");
            }
            
            user = parser.GetValue("User");
            password = parser.GetValue("Password");
            
            if (string.IsNullOrEmpty(onlineUser))
            {
                onlineUser = user;
            }

            if (signInUri == null)
            {
                // The default sign-in URI is the relative path "_trust", which CreateUri would
                // also accept.
                signInUri = new Uri("_trust", UriKind.Relative);
            }

            if (string.IsNullOrEmpty(relyingParty))
            {
                // The relying party uses the first label of the Url host; a host of
                // alpha.beta.local gives "urn:sharepoint:alpha".
                var url = new Uri(parser.GetValue("Url"));
                var sharePointName = url.Host.Split('.')[0];
                relyingParty = string.Format("urn:sharepoint:{0}", sharePointName);
            }
        }

        return new AdfsCookieProvider(realmUri, stsUri, adfsUri, signInUri, wsTrustVersion, bindingName, onlineUser, user, password, relyingParty);
    }

    private static DynamicsCrmAdfsCookieProvider CreateDynamicsCrmAdfsAuthentication(ConnectionStringParser parser)
    {
        var onlineUser = parser.GetValue("OnlineUser");
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");

        var realmString = parser.GetValue("Office365UserRealm", string.Empty);
        // An empty realm becomes null. Otherwise the single-argument Uri constructor requires an
        // absolute URI and throws UriFormatException on a relative one, unlike CreateUri.
        var realm = string.IsNullOrEmpty(realmString) ? null : new Uri(realmString);

        return new DynamicsCrmAdfsCookieProvider(user, password, onlineUser, realm);
    }

    private static RmUnifyCookieProvider CreateRmUnifyAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");
        // PortalUrl and SignInUrl are read without a fallback value, unlike the optional keys read
        // with string.Empty.
        var portalUrl = parser.GetValue("PortalUrl");

        var sts = parser.GetValue("SecureTokenService", string.Empty);
        var msoLogin = parser.GetValue("MsoLoginUrl", string.Empty);
        var signInUrl = parser.GetValue("SignInUrl");
        var realm = parser.GetValue("Realm", string.Empty);

        return new RmUnifyCookieProvider(user, password, portalUrl, sts, msoLogin, signInUrl, realm);
    }

    private static MsoPartnerCookieProvider CreateMSOPartnerAuthentication(ConnectionStringParser parser)
    {
        var user = parser.GetValue("User");
        var password = parser.GetValue("Password");
        var realm = parser.GetValue("Realm", string.Empty);

        return new MsoPartnerCookieProvider(user, password, realm);
    }

    /// <summary>
    /// Gives the default binding: ADFS_INTEGRATED_AUTHENTICATION gives "windowstransport",
    /// ADFS_KERBEROS_AUTHENTICATION gives "kerberosmixed", and every other name gives
    /// "usernamemixed". The comparison is exact, so callers pass the lowercased name.
    /// </summary>
    private static string GetBindingName(string authenticationMethodName)
    {
        if (authenticationMethodName == ADFS_INTEGRATED_AUTHENTICATION)
        {
            return "windowstransport";
        }

        if (authenticationMethodName == ADFS_KERBEROS_AUTHENTICATION)
        {
            return "kerberosmixed";
        }

        return "usernamemixed";
    }

    /// <summary>
    /// Returns null for a null or empty string. Otherwise UriKind.RelativeOrAbsolute accepts both
    /// relative and absolute strings, and a malformed one still throws.
    /// </summary>
    private static Uri CreateUri(string urlString)
    {
        Uri uri = null;
        if (!string.IsNullOrEmpty(urlString))
        {
            uri = new Uri(urlString, UriKind.RelativeOrAbsolute);
        }

        return uri;
    }
}
}
