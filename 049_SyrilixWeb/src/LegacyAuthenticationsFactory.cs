/*
 * Maps the method name in the Authentication setting to a concrete authentication, reading the
 * user, password and endpoint settings each kind needs. Create lowercases the name and switches on
 * it. Cookie-based kinds are built by helpers and wrapped in CookieBasedAuthentication, while
 * simple kinds are constructed directly. The ADFS variants share CreateAdfsAuthentication, which
 * picks a binding name and, for the on-premise kind, fills in defaults derived from the target
 * Url. An unknown name yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Web
{
    public class LegacyAuthenticationsFactory : IAuthenticationFactory
    {
        /// <summary>
        /// Method names as written in the Authentication setting; Create compares them with the
        /// lowercased entry.
        /// </summary>
        private const string WINDOWS_AUTHENTICATION = "windows";
        private const string LEGACY_WINDOWS_AUTHENTICATION = "windows_legacy";
        private const string BASIC_AUTHENTICATION = "basic";
        private const string LEGACY_BASIC_AUTHENTICATION = "basic_legacy";
        private const string IE_COOKIE_AUTHENTICATION = "iecookie";
        private const string INTEGRATED_WINDOWS_AUTHENTICATION = "integratedwindows";
        private const string WINDOWS_INTEGRATED_AUTHENTICATION = "windowsintegrated";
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
        private const string ANONYMOUS_AUTHENTICATION = "anonymous";

        public IAuthentication Create(IDictionary<string, string> settings)
        {
            // This folder is used only by the iecookie method. It defaults to the Authentication
            // folder under the common application data directory and can be replaced by the
            // AuthenticationDefinitionPath configuration setting. It is still computed on every
            // call, whichever method is chosen.
            var authenticationDefinitionPath = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Syrilix Cloud Connector\Authentication");

            var authenticationFilePath =
                (string) ConfigurationUtility.GetConfigurationSetting(string.Empty,
                    "AuthenticationDefinitionPath", authenticationDefinitionPath);

            var authenticationName = 
                (string)settings.GetValue("Authentication");

            // The entry is lowercased before matching, so "Basic" and "BASIC" both select basic
            // authentication.
            switch (authenticationName.ToLower())
            {
                case ANONYMOUS_AUTHENTICATION:
                    return new AnonymousAuthentication();
                case INTEGRATED_WINDOWS_AUTHENTICATION:
                case WINDOWS_INTEGRATED_AUTHENTICATION:
                    return new IntegratedAuthentication();
                // windows and basic share one builder and differ only in the scheme name passed
                // along. The _legacy variants do the same with LegacyBasicAuthentication.
                case WINDOWS_AUTHENTICATION:
                    return CreateBasicAuthentication(settings, "Windows");
                case BASIC_AUTHENTICATION:
                    return CreateBasicAuthentication(settings, "Basic");
                case LEGACY_WINDOWS_AUTHENTICATION:
                    return CreateLegacyBasicAuthentication(settings, "Windows");
                case LEGACY_BASIC_AUTHENTICATION:
                    return CreateLegacyBasicAuthentication(settings, "Basic");
                case IE_COOKIE_AUTHENTICATION:
                    return new TokenAuthentication(authenticationFilePath);
                case SHAREPOINT_FORM_BASED_AUTHENTICATION:
                    return CreateSharePointFbaAuthentication(settings);
                case OFFICE_365_CLAIMS_AUTHENTICATION:
                    return CreateOffice365LegacyAuthentication(settings);
                case DYNAMICS_CRM_AUTHENTICATION:
                    return CreateDynamicsCrmAuthentication(settings);
                case XRM_LIVE_AUTHENTICATION:
                    return CreateDynamicsXrmLiveAuthentication(settings);
                case DYNAMICS_CRM_LIVE_AUTHENTICATION:
                    return CreateDynamicsCrmLiveAuthentication(settings);
                case ADFS_AUTHENTICATION:
                case ADFS_INTEGRATED_AUTHENTICATION:
                case ADFS_KERBEROS_AUTHENTICATION:
                case ADFS_ON_PREMISE_AUTHENTICATION:
                    // The four ADFS names share one builder. The lowercased name is passed on
                    // because it decides which credentials are read, which binding is the default,
                    // and whether the on-premise defaults apply.
                    return new CookieBasedAuthentication(
                        CreateAdfsAuthentication(settings, authenticationName.ToLower()));
                case DYNAMICS_CRM_ADFS_AUTHENTICATION:
                    return new CookieBasedAuthentication(
                        CreateDynamicsCrmAdfsAuthentication(settings));
                case RMUNIFY_AUTHENTICATION:
                    return new CookieBasedAuthentication(
                        CreateRmUnifyAuthentication(settings));
                case MSOPARTNER_AUTHENTICATION:
                    return new CookieBasedAuthentication(
                        CreateMSOPartnerAuthentication(settings));
                // EnhancedAuthenticationFactory turns this null into an exception naming the
                // method.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Both Dynamics CRM online builders create the same claims cookie provider; only the
        /// identity service object passed in differs.
        /// </summary>
        private static IAuthentication CreateDynamicsCrmLiveAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            return new CookieBasedAuthentication(
                new DynamicsCrmClaimsCookieProvider(new WindowsLiveAuthentication(), user, password));
        }

        private static IAuthentication CreateDynamicsXrmLiveAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            // Missing optional endpoint settings become empty strings and are passed to the
            // provider unchanged. The Office 365 builder below instead turns them into Uri objects
            // or null.
            var secureTokenService = settings.GetValue("SecureTokenService", string.Empty);
            var realm = settings.GetValue("Realm", string.Empty);
            var signInUrl = settings.GetValue("SignInUrl", string.Empty);

            return new CookieBasedAuthentication(
                new XrmLiveCookieProvider(user, password, secureTokenService, realm, signInUrl));
        }

        private static IAuthentication CreateDynamicsCrmAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            return new CookieBasedAuthentication(
                new DynamicsCrmClaimsCookieProvider(new MicrosoftOnlineAuthentication(), user, password));
        }

        private static IAuthentication CreateOffice365LegacyAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            var secureTokenService = settings.GetValue("SecureTokenService", string.Empty);
            var realm = settings.GetValue("Realm", string.Empty); 
            var signInUrl = settings.GetValue("SignInUrl", string.Empty);

            // CreateUri turns an empty setting into null, so an omitted endpoint reaches the
            // provider as a null Uri rather than an empty string.
            var secureTokenServiceUri = CreateUri(secureTokenService);
            var signInUri = CreateUri(signInUrl);
            var realmUri = CreateUri(realm);

            return new CookieBasedAuthentication(
                new SharePointClaimsCookieProvider(
                    secureTokenServiceUri, signInUri, realmUri, user, password, true));
        }

        private static IAuthentication CreateSharePointFbaAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            return new CookieBasedAuthentication(
                new SharePointFormBasedCookieProvider(user, password));
        }

        private static IAuthentication CreateLegacyBasicAuthentication(IDictionary<string, string> settings, string name)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            return new LegacyBasicAuthentication(name, user, password);
        }

        private static IAuthentication CreateBasicAuthentication(IDictionary<string, string> settings, string name)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            return new BasicAuthentication(name, user, password);
        }

        /// <summary>
        /// This method is public static. It expects the name already lowercased, because it
        /// compares the name with the lowercase constants using ==.
        /// </summary>
        public static AdfsCookieProvider CreateAdfsAuthentication(
            IDictionary<string, string> settings, string authenticationName)
        {
            // OnlineUser defaults to an empty string. User and password stay empty for
            // adfsintegratedwindows_legacy and adfskerberos, because only adfs_legacy reads them
            // here and adfsonpremise reads them further down.
            var onlineUser = settings.GetValue("OnlineUser", string.Empty);
            var user = string.Empty;
            var password = string.Empty;

            if (authenticationName == ADFS_AUTHENTICATION)
            {
                user = settings.GetValue<string>("User");
                password = settings.GetValue<string>("Password");
            }
            
            var userRealm = settings.GetValue("Office365UserRealm", string.Empty);
            var adfsEndpointUrl = settings.GetValue("AdfsEndpointUrl", string.Empty);
            var wsTrustVersion = settings.GetValue("WsTrustVersion", string.Empty);
            // An explicit AdfsBindingName setting overrides the binding that GetBindingName
            // derives from the method name.
            var adfsBindingName = settings.GetValue("AdfsBindingName", GetBindingName(authenticationName));
            // The secure token service falls back to the Microsoft Online extSTS endpoint when the
            // setting is absent.
            var sts = settings.GetValue("SecureTokenService", "https://login.microsoftonline.com/extSTS.srf");
            var signInUrl = settings.GetValue("SignInUrl", string.Empty);
            var relyingParty = settings.GetValue("RelyingParty", string.Empty);

            // CreateUri accepts relative strings, so any of these may be a relative Uri; empty
            // settings become null.
            var stsUri = CreateUri(sts);
            var signInUri = CreateUri(signInUrl);
            var userRealmUri = CreateUri(userRealm);
            var adfsEndpointUri = CreateUri(adfsEndpointUrl);

            // For the on-premise kind, the token service is set to null and AdfsEndpointUrl
            // becomes mandatory. Omitting it stops here with an InvalidOperationException.
            if (authenticationName == ADFS_ON_PREMISE_AUTHENTICATION)
            {
                stsUri = null; // There's no use for a secure token service

                if (adfsEndpointUri == null)
                {
                    throw new InvalidOperationException(
                        "To use the authentication-method ADFSOnPremise, the AdfsEndpointUrl needs to be specified!");
                }

                user = settings.GetValue<string>("User");
                password = settings.GetValue<string>("Password");

                // An empty OnlineUser falls back to the User setting.
                if (string.IsNullOrEmpty(onlineUser))
                {
                    onlineUser = user;
                }

                if (signInUri == null)
                {
                    // Without a SignInUrl, the relative path _trust is used.
                    signInUri = new Uri("_trust", UriKind.Relative);
                }

                if (string.IsNullOrEmpty(relyingParty))
                {
                    // The relying party comes from the first dot-separated label of the Url host,
                    // so a host starting with "portal." gives urn:sharepoint:portal. Url is read
                    // only in this branch and must parse as a Uri.
                    var uri = new Uri(settings.GetValue<string>("Url"));
                    var hostname = uri.Host.Split('.')[0];

                    relyingParty = string.Format("urn:sharepoint:{0}", hostname);
                }
            }

            return new AdfsCookieProvider(
                userRealmUri, stsUri, adfsEndpointUri, signInUri, wsTrustVersion, adfsBindingName,
                onlineUser, user, password, relyingParty);
        }

        private static DynamicsCrmAdfsCookieProvider CreateDynamicsCrmAdfsAuthentication(
            IDictionary<string, string> settings)
        {
            var onlineUser = settings.GetValue("OnlineUser");

            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            var userRealm = settings.GetValue("Office365UserRealm", string.Empty);

            // Unlike the ADFS builder, a non-empty user realm here goes through new Uri with no
            // UriKind, so it must be an absolute URI.
            var userRealmUri = string.IsNullOrEmpty(userRealm) ? 
                null : new Uri(userRealm);

            return new DynamicsCrmAdfsCookieProvider(user, password, onlineUser, userRealmUri);
        }

        private static RmUnifyCookieProvider CreateRmUnifyAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            // PortalUrl and SignInUrl are read without defaults, and SignInUrl is passed as the
            // cookie-receiving URL. The token service, login URL and realm default to empty
            // strings.
            var portalUrl = settings.GetValue<string>("PortalUrl");
            var cookieReceivingUrl = settings.GetValue<string>("SignInUrl");

            var secureTokenService = settings.GetValue("SecureTokenService", string.Empty);
            var msoLoginUrl = settings.GetValue("MsoLoginUrl", string.Empty);
            var realm = settings.GetValue("Realm", string.Empty);

            return new RmUnifyCookieProvider(user, password, portalUrl, secureTokenService,
                msoLoginUrl, cookieReceivingUrl, realm);
        }

        private static MsoPartnerCookieProvider CreateMSOPartnerAuthentication(IDictionary<string, string> settings)
        {
            var user = settings.GetValue<string>("User");
            var password = settings.GetValue<string>("Password");

            var realm = settings.GetValue("Realm", string.Empty);

            return new MsoPartnerCookieProvider(user, password, realm);
        }

        /// <summary>
        /// Default binding per ADFS method: adfsintegratedwindows_legacy gives windowstransport and
        /// adfskerberos gives kerberosmixed. adfs_legacy and adfsonpremise fall through to
        /// usernamemixed.
        /// </summary>
        private static string GetBindingName(string authenticationName)
        {
            if (authenticationName == ADFS_INTEGRATED_AUTHENTICATION)
            {
                return "windowstransport";
            }

            if (authenticationName == ADFS_KERBEROS_AUTHENTICATION)
            {
                return "kerberosmixed";
            }

            return "usernamemixed";
        }

        /// <summary>
        /// A null or empty string gives null; anything else becomes a Uri that may be relative or
        /// absolute.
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
