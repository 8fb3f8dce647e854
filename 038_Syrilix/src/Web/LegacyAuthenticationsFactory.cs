/*
 * Turns a settings dictionary into an IAuthentication chosen by the lowercased Authentication
 * setting. Create maps each key to a private builder that reads User, Password and settings
 * specific to that type, and most builders wrap a cookie provider in CookieBasedAuthentication.
 * The four ADFS_* keys share CreateAdfsAuthentication, whose binding name and credential handling
 * depend on the key. URL settings pass through CreateUri, so empty values become null instead of
 * throwing. An unrecognised key yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Syrilix.Common;

namespace Syrilix.Web
{ 
    internal class LegacyAuthenticationsFactory : IAuthenticationFactory
    {
        /// <summary>
        /// Keys are matched against the setting after ToLower, so the setting's case does not
        /// matter: "Basic" and "BASIC" both select BASIC_AUTHENTICATION.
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
            // Resolved on each call, but only the IE_COOKIE_AUTHENTICATION branch passes it on.
            // The AuthenticationDefinitionPath setting overrides this default folder under common
            // application data.
            string defaultAuthDefinitionsLocation = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Syrilix Cloud Connector\Authentication");

            string iecookieAuthenticationDefinitionsLocation = ConfigurationUtility.GetConfigurationSetting<string>(
                string.Empty,
                @"AuthenticationDefinitionPath",
                defaultAuthDefinitionsLocation);

            string value = settings.GetValue("Authentication");

            switch (value.ToLower())
            {
                case ANONYMOUS_AUTHENTICATION:
                    return new AnonymousAuthentication();
                // Two spellings select the same integrated authentication.
                case INTEGRATED_WINDOWS_AUTHENTICATION:
                case WINDOWS_INTEGRATED_AUTHENTICATION:
                    return new IntegratedAuthentication();
                // The windows and basic keys share one builder and differ only in the name string
                // passed on; the legacy pair below does the same with LegacyBasicAuthentication.
                case WINDOWS_AUTHENTICATION:
                    return CreateBasicAuthentication(settings, "Windows");
                case BASIC_AUTHENTICATION:
                    return CreateBasicAuthentication(settings, "Basic");
                case LEGACY_WINDOWS_AUTHENTICATION:
                    return CreateLegacyBasicAuthentication(settings, "Windows");
                case LEGACY_BASIC_AUTHENTICATION:
                    return CreateLegacyBasicAuthentication(settings, "Basic");
                case IE_COOKIE_AUTHENTICATION:
                    return new TokenAuthentication(iecookieAuthenticationDefinitionsLocation);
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
                // All four keys share one builder, and the lowercased key is passed on so that it
                // picks the binding name and decides whether User and Password are read.
                case ADFS_AUTHENTICATION:
                case ADFS_INTEGRATED_AUTHENTICATION:
                case ADFS_KERBEROS_AUTHENTICATION:
                case ADFS_ON_PREMISE_AUTHENTICATION:
                    return new CookieBasedAuthentication(CreateAdfsAuthentication(settings, value.ToLower()));
                case DYNAMICS_CRM_ADFS_AUTHENTICATION:
                    return new CookieBasedAuthentication(CreateDynamicsCrmAdfsAuthentication(settings));
                case RMUNIFY_AUTHENTICATION:
                    return new CookieBasedAuthentication(CreateRmUnifyAuthentication(settings));
                case MSOPARTNER_AUTHENTICATION:
                    return new CookieBasedAuthentication(CreateMSOPartnerAuthentication(settings));
                // Callers receive null for an unknown key rather than an exception.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Pairs the claims cookie provider with WindowsLiveAuthentication, where
        /// CreateDynamicsCrmAuthentication uses MicrosoftOnlineAuthentication with the same user
        /// and password.
        /// </summary>
        private static IAuthentication CreateDynamicsCrmLiveAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");

            return new CookieBasedAuthentication(new DynamicsCrmClaimsCookieProvider(new WindowsLiveAuthentication(), user, password));
        }

        /// <summary>
        /// SecureTokenService, Realm and SignInUrl are optional and are passed on as raw strings,
        /// empty when unset. Unlike in CreateOffice365LegacyAuthentication, they are not turned
        /// into Uri objects here.
        /// </summary>
        private static IAuthentication CreateDynamicsXrmLiveAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");
            string secureTokenService = settings.GetValue("SecureTokenService", string.Empty);
            string realm = settings.GetValue("Realm", string.Empty);
            string signInUrl = settings.GetValue("SignInUrl", string.Empty);

            return new CookieBasedAuthentication(new XrmLiveCookieProvider(user, password, secureTokenService, realm, signInUrl));
        }

        private static IAuthentication CreateDynamicsCrmAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");

            return new CookieBasedAuthentication(new DynamicsCrmClaimsCookieProvider(new MicrosoftOnlineAuthentication(), user, password));
        }

        /// <summary>
        /// Reads the same optional endpoint settings as CreateDynamicsXrmLiveAuthentication but
        /// converts them with CreateUri, so an unset value becomes a null Uri.
        /// </summary>
        private static IAuthentication CreateOffice365LegacyAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");
            string secureTokenService = settings.GetValue("SecureTokenService", string.Empty);
            string realm = settings.GetValue("Realm", string.Empty);
            string signInUrl = settings.GetValue("SignInUrl", string.Empty);

            Uri secureTokenServiceUri = CreateUri(secureTokenService);
            Uri signInUri = CreateUri(signInUrl);
            Uri realmUri = CreateUri(realm);

            return new CookieBasedAuthentication(new SharePointClaimsCookieProvider(secureTokenServiceUri, signInUri, realmUri, user, password, true));
        }

        /// <summary>
        /// Needs only User and Password, and the provider is wrapped in CookieBasedAuthentication
        /// like the other cookie-based schemes.
        /// </summary>
        private static IAuthentication CreateSharePointFbaAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");

            return new CookieBasedAuthentication(new SharePointFormBasedCookieProvider(user, password));
        }

        /// <summary>
        /// Takes the same inputs as CreateBasicAuthentication but builds LegacyBasicAuthentication;
        /// name is "Windows" or "Basic" depending on the key.
        /// </summary>
        private static IAuthentication CreateLegacyBasicAuthentication(
            IDictionary<string, string> settings,
            string name)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");

            return new LegacyBasicAuthentication(name, user, password);
        }

        /// <summary>
        /// User and Password are read without a fallback value, whereas optional settings elsewhere
        /// pass string.Empty as the default.
        /// </summary>
        private static IAuthentication CreateBasicAuthentication(IDictionary<string, string> settings, string name)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");
            return new BasicAuthentication(name, user, password);
        }

        /// <summary>
        /// Builds the cookie provider for the four ADFS_* keys. User and Password are read only for
        /// ADFS_AUTHENTICATION and ADFS_ON_PREMISE_AUTHENTICATION; the integrated and Kerberos
        /// variants pass empty strings. The token service defaults to a fixed online sign-in
        /// endpoint, and AdfsBindingName overrides the binding that GetBindingName derives from the
        /// key.
        /// </summary>
        public static AdfsCookieProvider CreateAdfsAuthentication(IDictionary<string, string> settings, string authenticationName)
        {
            string onlineUser = settings.GetValue("OnlineUser", string.Empty);
            string user = string.Empty;
            string password = string.Empty;
            if (authenticationName == ADFS_AUTHENTICATION)
            {
                user = settings.GetValue("User");
                password = settings.GetValue("Password");
            }
            string realm = settings.GetValue("Office365UserRealm", string.Empty);
            string authenticationUrl = settings.GetValue("AdfsEndpointUrl", string.Empty);
            string trustVersion = settings.GetValue("WsTrustVersion", string.Empty);
            // The default binding is computed from the key first and used only when
            // AdfsBindingName is unset; for example, adfskerberos with no setting gives
            // "kerberosmixed".
            string bindingName = settings.GetValue("AdfsBindingName", GetBindingName(authenticationName));

            string secureTokenService = settings.GetValue("SecureTokenService", @"https://login.microsoftonline.com/extSTS.srf");
            string signInUrl = settings.GetValue("SignInUrl", string.Empty);
            string relyingParty = settings.GetValue("RelyingParty", string.Empty);

            Uri stsUri = CreateUri(secureTokenService);
            Uri signInUri = CreateUri(signInUrl);
            Uri userRealmUri = CreateUri(realm);
            Uri authUri = CreateUri(authenticationUrl);
            
            // The on-premise key drops the online token service and instead requires
            // AdfsEndpointUrl. It reads User and Password and fills missing values: OnlineUser
            // falls back to User, and SignInUrl falls back to the relative Uri "_trust".
            if (authenticationName == ADFS_ON_PREMISE_AUTHENTICATION)
            {
                stsUri = null;
                if (authUri == null)
                {
                    throw new InvalidOperationException("To use the authentication-method ADFSOnPremise, the AdfsEndpointUrl needs to be specified!");
                }
                user = settings.GetValue("User");
                password = settings.GetValue("Password");
                if (string.IsNullOrEmpty(onlineUser))
                {
                    onlineUser = user;
                }
                if (signInUri == null)
                {
                    signInUri = new Uri("_trust", UriKind.Relative);
                }
                // Without a RelyingParty setting, the identifier is built from the first label of
                // the Url setting's host, so host srv.x.y gives "urn:sharepoint:srv". Url must
                // then be an absolute URL, or the Uri constructor throws.
                if (string.IsNullOrEmpty(relyingParty))
                {
                    Uri sharepointOnPremiseUrl = new Uri(settings.GetValue("Url"));
                    string hostname = sharepointOnPremiseUrl.Host.Split('.')[0];

                    relyingParty = $"urn:sharepoint:{hostname}";
                }
            }

            return new AdfsCookieProvider(userRealmUri, stsUri, authUri, signInUri, trustVersion, bindingName, onlineUser, user, password, relyingParty);
        }

        /// <summary>
        /// Unlike CreateUri, this parses the realm as an absolute Uri only, so a relative
        /// Office365UserRealm throws and an empty one yields null. OnlineUser is read without a
        /// default here.
        /// </summary>
        private static DynamicsCrmAdfsCookieProvider CreateDynamicsCrmAdfsAuthentication(IDictionary<string, string> settings)
        {
            string onlineUser = settings.GetValue("OnlineUser");
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");
            string realm = settings.GetValue("Office365UserRealm", string.Empty);

            Uri userRealmUri = string.IsNullOrEmpty(realm) ? null : new Uri(realm);

            return new DynamicsCrmAdfsCookieProvider(user, password, onlineUser, userRealmUri);
        }

        /// <summary>
        /// Reads PortalUrl and SignInUrl without a fallback, and the token service, login URL and
        /// realm with empty defaults, passing all of them as strings to RmUnifyCookieProvider.
        /// </summary>
        private static RmUnifyCookieProvider CreateRmUnifyAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");
            string portalUrl = settings.GetValue("PortalUrl");
            string signInUrl = settings.GetValue("SignInUrl");
            string secureTokenService = settings.GetValue("SecureTokenService", string.Empty);
            string msoLoginUrl = settings.GetValue("MsoLoginUrl", string.Empty);
            string realm = settings.GetValue("Realm", string.Empty);

            return new RmUnifyCookieProvider(user, password, portalUrl, secureTokenService, msoLoginUrl, signInUrl, realm);
        }

        /// <summary>
        /// Realm is optional and defaults to an empty string.
        /// </summary>
        private static MsoPartnerCookieProvider CreateMSOPartnerAuthentication(IDictionary<string, string> settings)
        {
            string user = settings.GetValue("User");
            string password = settings.GetValue("Password");
            string realm = settings.GetValue("Realm", string.Empty);

            return new MsoPartnerCookieProvider(user, password, realm);
        }

        /// <summary>
        /// Maps the integrated and Kerberos keys to their binding names; every other key, including
        /// adfs_legacy and adfsonpremise, gets "usernamemixed".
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
        /// Returns the passed url string as a <seealso cref="Uri"/>, or null if the argument is empty or null
        /// </summary>
        private static Uri CreateUri(string urlString)
        {
            Uri result = null;
            if (!string.IsNullOrEmpty(urlString))
            {
                // RelativeOrAbsolute also accepts relative paths, so a relative SignInUrl yields a
                // relative Uri instead of an exception.
                result = new Uri(urlString, UriKind.RelativeOrAbsolute);
            }

            return result;
        }
    }
}
