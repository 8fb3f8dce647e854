/*
 * Holds process-wide product metadata and lists of connection-property names in static fields, all
 * filled by the static constructor before any member runs. Callers read fixed strings through
 * GetInfo by key. The capability string and the operator array are built on first use and cached.
 * The property-name getters return the shared arrays, except GetSensitiveProperties, which merges
 * the secret and password lists into a new array. Edition and license lookups are passed straight
 * to EditionRegistry and xyK.
 */
using System.Collections.Generic;

namespace djo250e
{
    internal sealed class ProductInfo
    {
        public static string BuildNumber;
        public static string DataSourceName;
        public static string ProductId;
        public static string AssemblyName;
        public static string Edition;
        public static string Version;
        public static string ProductName;
        public static string[] EditionSuffixes;
        private static string[] PasswordProperties;
        private static string[] SecretProperties;
        private static string[] OAuthTokenProperties;
        private static string[] ExtraProperties;
        private static string[] Operators;
        /// <summary>
        /// Lock object for capabilityList only. It is created in the static constructor, so
        /// GetCapabilities never locks on null.
        /// </summary>
        private static object SyncRoot;
        /// <summary>
        /// Stays null until the first GetCapabilities call, which sets it once.
        /// </summary>
        private static string capabilityList;
        public static bool IsEnabled;

        public static string GetCapabilities()
        {
            string obj2;
            // Taking the lock around both the null check and the assignment makes concurrent first
            // callers set the value once and all see the same string. The list ends with a comma,
            // so splitting it on ',' gives an empty final element.
            lock (SyncRoot) {
                if (capabilityList == null) {
                     capabilityList = "oauth,assignedid,select,insert,update,delete,";
                }
                obj2 = capabilityList;
            }
            return obj2;
        }
        public static string[] GetOperators() {
            // Builds the array on the first call and keeps it, so later calls return the same
            // array instance and a caller writing into it changes what every later caller sees.
            // Both "<>" and "!=" are listed, followed by the logical AND and OR.
            if (Operators == null)
            {
                var temp = new List<string>();
                temp.Add("=");
                temp.Add(">");
                temp.Add("<");
                temp.Add(">=");
                temp.Add("<=");
                temp.Add("<>");
                temp.Add("!=");
                temp.Add("AND");
                temp.Add("OR");
                Operators = temp.ToArray();
            }
            return Operators;   
        }
        /// <summary>
        /// Returns whatever EditionRegistry.Find gives for x, with no checks of its own.
        /// </summary>
        public static jhh GetEdition(string x) {
            return EditionRegistry.Find(x);
        }
        /// <summary>
        /// Returns the field array itself, not a copy; the password, OAuth and extra getters below
        /// do the same.
        /// </summary>
        public static string[] GetSecretProperties() {
            return SecretProperties;
        }
        public static string[] GetPasswordProperties() =>
            PasswordProperties;

        /// <summary>
        /// Allocates a new array on every call, with the secret names first and then the password
        /// names. With the 26 secret and 12 password entries set in the static constructor, the
        /// result has 38 entries and the passwords start at index 26.
        /// </summary>
        public static string[] GetSensitiveProperties() {
            var result = new string[SecretProperties.Length + PasswordProperties.Length];
            System.Array.Copy(SecretProperties, 0, result, 0, SecretProperties.Length);
            System.Array.Copy(PasswordProperties, 0, result, SecretProperties.Length, PasswordProperties.Length);
            return result;
        }
        public static string[] GetOAuthTokenProperties()  =>
            OAuthTokenProperties;
        public static string[] GetExtraProperties() => 
            ExtraProperties;
        /// <summary>
        /// Hands a fixed setting string to jH on a new ct instance; nothing is stored here.
        /// </summary>
        public static void EnableFipsMode() {
            new ct().jH("UseFIPSCompliantAPI=true");
        }
        /// <summary>
        /// Maps an info key, compared through TextUtil.au, to a value. Unknown keys return null rather
        /// than throwing.
        /// </summary>
        public static string GetInfo(string p0) {
            System.String str;

            // Keys are tested in this order and the first match wins. "License" and "SNO" return
            // from inside their branches, and every other branch falls through to the single
            // return at the end.
            if (TextUtil.au("Product", p0)) {
                str = ProductName;
            } else if (TextUtil.au("Edition", p0)) {
                str = Edition;
            } else if (TextUtil.au("Version", p0)) {
                // This is a literal, not the Version field, so changing only the field does not
                // change the answer for this key.
                str = "25.0.9467.0";
            } else if (TextUtil.au("Datasource", p0)) {
                str = DataSourceName;
            } else if (TextUtil.au("NodeId", p0)) {
                str = ywu.F();
            } else if (TextUtil.au("HelpURL", p0)) {
                str = "https://docs.example/help/DJM/ado/default.htm";
            } else if (TextUtil.au("SKU", p0)) {
                str = "DJM";
            } else if (TextUtil.au("Lang", p0)) {
                str = "en";
            } else if (TextUtil.au("License", p0)) {
                return xyK.k();
            } else if (TextUtil.au("Location", p0)) {
                str = System.Reflection.Assembly.GetExecutingAssembly().Location;
            } else if (TextUtil.au("Environment", p0)) {
                str = System.Environment.Version.ToString();
            } else if (TextUtil.au("DataSyncVersion", p0)) {
                str = "Starter";
            } else if (TextUtil.au("DataSyncCategory", p0)) {
                str = "Source";
            } else if (TextUtil.au("AppCfg", p0)) {
                // Gives an empty string rather than null, which lets a caller tell this known key
                // apart from an unknown one.
                str = "";
            } else if (TextUtil.au("DefaultLocation", p0)) {
                str = GetDefaultLocation();
            } else if (TextUtil.au("RealDB", p0)) {
                str = "false";
            } else if (TextUtil.au("MarketingCategory", p0)) {
                str = "file";
            } else if (TextUtil.au("WhiteLabel", p0)) {
                str = "false";
            } else if (TextUtil.au("SNO", p0)) {
                // Any exception from xyK.y is caught, and "SNO" then yields null, the same as an
                // unknown key.
                try {
                    return xyK.y(null, null, null);
                } catch (global::System.Exception ex) {
                    str = null;
                }
            } else {
                str = null;
            }
            return str;
        }
        public static jjz GetLicenseInfo() {
            return xyK.i();
        }
        private static string GetDefaultLocation() {
            // The %APPDATA% token is returned unexpanded.
            string result = "%APPDATA%\\CData\\JSON Data Provider\\Schema";
            return result;
        }

        /// <summary>
        /// Runs before the first access to any member, so every array and SyncRoot are non-null
        /// whenever a method runs.
        /// </summary>
        static ProductInfo() {
            BuildNumber = "9467";
            DataSourceName = "JSON";
            ProductId = "DJRMA";
            AssemblyName = "System.Data.CData.JSON";
            Edition = "ADO.NET Provider .NET 4.0";
            Version = "25.0.9467.0";
            ProductName = "CData ADO.NET Provider for JSON 2025";
            EditionSuffixes = new string[] {
                    "_ado",
                    "_synch",
                    "_datahubh"
                };
            PasswordProperties = new string[] {
                    "AWSCertificatePassword",
                    "AWSPrivateKeyPassword",
                    "FirewallPassword",
                    "OAuthJWTCertPassword",
                    "OdaPassword",
                    "Password",
                    "ProxyPassword",
                    "PWD",
                    "SSHClientCertPassword",
                    "SSHPassword",
                    "SSLClientCertPassword",
                    "SSOPassword"
                };
            SecretProperties = new string[] {
                    "AccessKey",
                    "ApiKey",
                    "AuthKey",
                    "AuthToken",
                    "AWSAccessKey",
                    "AWSSecretKey",
                    "AWSSessionToken",
                    "AWSWebIdentityToken",
                    "AzureAccessKey",
                    "AzureSharedAccessSignature",
                    "MFAToken",
                    "OAuthAccessToken",
                    "OAuthAccessTokenSecret",
                    "OAuthClientSecret",
                    "OAuthEncryptKey",
                    "OAuthJWTCert",
                    "OAuthJWTPublicKeyId",
                    "OAuthRefreshToken",
                    "OAuthVerifier",
                    "OEMKey",
                    "PLI",
                    "SecretKey",
                    "SSHClientCert",
                    "SSLCert",
                    "SSLClientCert",
                    "SSLServerCert"
                };
            // Three of these names, OAuthAccessToken, OAuthAccessTokenSecret and
            // OAuthRefreshToken, are also in SecretProperties.
            OAuthTokenProperties = new string[] {
                    "OAuthAccessToken",
                    "OAuthAccessTokenSecret",
                    "OAuthExpiresIn",
                    "OAuthRefreshContext",
                    "OAuthRefreshToken",
                    "OAuthTokenTimestamp"
                };
            // An empty array rather than null, so GetExtraProperties always returns something safe
            // to iterate, with zero entries.
            ExtraProperties = new string[0];
            SyncRoot = new object();
            IsEnabled = true;
        }
   }
}
