/*
 * Holds fixed descriptive strings and property-name lists for a data provider and answers setting
 * lookups by key. The static constructor fills every field before any member is used. Callers then
 * read values through the getters or GetSettingValue, which checks a key against a fixed sequence
 * of names. CreateProviderHandle passes a name to ProviderLocator to build a handle. Only
 * GetSelectKeywords takes a lock, on the shared syncRoot object.
 */
using System;

namespace App.Security.BlockCipher
{
    internal sealed class ProviderInfo
    {
        public static string
            BuildNumber,
            ProductName,
            ProductCode,
            ProviderTypeName,
            EditionName,
            VersionString,
            ProductTitle;

        private static string[] passwordProperties;
        private static string[] keyProperties;
        private static string[] reservedNames;
        private static string[] reservedKeys;
        private static string[] comparisonOperators;
        private static object syncRoot;
        private static string selectKeywords;
        public static bool IsInitialized;

        /// <summary>
        /// Fills selectKeywords on first call and returns that same string on every later call,
        /// under a lock on syncRoot.
        /// </summary>
        public static string GetSelectKeywords()
        {
            bool lockTaken = default;
            object lockObject = default;
            string result;
            try
            {
                // The ref lockTaken overload records whether the lock was actually taken, so the
                // finally block releases the monitor only when it is held.
                System.Threading.Monitor.Enter(lockObject = syncRoot, ref lockTaken);
                if (selectKeywords == null)
                {
                    selectKeywords = "transactions,limit,select,";
                }
                result = selectKeywords;
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(lockObject);
            }
            return result;
        }

        /// <summary>
        /// Builds the six-entry operator array on the first call and caches it in
        /// comparisonOperators, so later calls return the same array instance.
        /// </summary>
        public static string[] GetComparisonOperators()
        {
            if (comparisonOperators == null)
            {
                var list = new System.Collections.Generic.List<string>();
                list.Add("=");
                list.Add(">");
                list.Add(">=");
                list.Add("<");
                list.Add("<=");
                list.Add("AND");
                comparisonOperators = list.ToArray();
            }
            return comparisonOperators;
        }

        public static ProviderHandle CreateProviderHandle(string newValue)
        {
            return ProviderLocator.FindProvider(newValue);
        }

        /// <summary>
        /// This getter and the three that follow return the shared static array itself rather than
        /// a copy, so a caller that changes an element changes it for every later caller.
        /// </summary>
        public static string[] GetKeyProperties()
        {
            string[] properties = keyProperties;
            return properties;
        }

        public static string[] GetPasswordProperties()
        {
            string[] properties = passwordProperties;
            return properties;
        }

        public static string[] GetReservedNames()
        {
            string[] names = reservedNames;
            return names;
        }

        public static string[] GetReservedKeys()
        {
            string[] keys = reservedKeys;
            return keys;
        }

        /// <summary>
        /// Compares the key with each known setting name in a fixed order and returns the value for
        /// the first match; an unmatched key falls through to null.
        /// </summary>
        public static string GetSettingValue(string key)
        {
            if (KeyMatcher.QK("Product", key))
            {
                return ProductTitle;
            }
            if (KeyMatcher.QK("Edition", key))
            {
                return EditionName;
            }
            if (KeyMatcher.QK("Version", key))
            {
                // Returns a literal equal to the value the static constructor assigns to
                // VersionString, not the field itself.
                return "20.0.7654.0";
            }
            if (KeyMatcher.QK("Datasource", key))
            {
                return ProductName;
            }
            if (KeyMatcher.QK("NodeId", key))
            {
                return MachineIdentity.n();
            }
            if (KeyMatcher.QK("HelpURL", key))
            {
                return "https://help.example/BRF/ado/default.htm";
            }
            if (KeyMatcher.QK("SKU", key))
            {
                return "BRF";
            }
            if (KeyMatcher.QK("License", key))
            {
                return LicenseHelper.c();
            }
            if (KeyMatcher.QK("Location", key))
            {
                // Returns the file path of the assembly that contains this code.
                return System.Reflection.Assembly.GetExecutingAssembly().Location;
            }
            if (KeyMatcher.QK("Environment", key))
            {
                // Returns the version of the common language runtime running the process.
                return System.Environment.Version.ToString();
            }
            if (KeyMatcher.QK("DataSyncVersion", key))
            {
                return "Starter";
            }
            if (KeyMatcher.QK("DataSyncCategory", key))
            {
                return "Source";
            }
            if (KeyMatcher.QK("AppCfg", key))
            {
                return "";
            }
            if (KeyMatcher.QK("DefaultLocation", key))
            {
                return GetDefaultLocation();
            }
            if (KeyMatcher.QK("RealDB", key))
            {
                return "false";
            }
            if (KeyMatcher.QK("MarketingCategory", key))
            {
                return "ecommerce";
            }
            if (KeyMatcher.QK("SNO", key))
            {
                // Any exception from LicenseHelper.I becomes a null result, so a caller cannot
                // tell a failure here from an unknown key.
                try
                {
                    return LicenseHelper.I(null, null, null);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        public static ProviderConfig GetConfig()
        {
            return LicenseHelper.I();
        }

        /// <summary>
        /// Determine schema location.
        /// </summary>
        private static string GetDefaultLocation()
        {
            return "%APPDATA%\\CData\\Quandl Data Provider\\Schema";
        }

        /// <summary>
        /// The runtime runs this once, before any static member is first used, so syncRoot and the
        /// arrays are already set when the getters run. IsInitialized is set last, after every
        /// other field.
        /// </summary>
        static ProviderInfo()
        {
            BuildNumber = "7654";
            ProductName = "Quandl";
            ProductCode = "BRRFA";
            ProviderTypeName = "System.Data.CData.Quandl";
            EditionName = "ADO.NET Provider .NET 4.0";
            VersionString = "20.0.7654.0";
            ProductTitle = "CData ADO.NET Provider for Quandl 2020";
            passwordProperties = new string[]
            {
                "FirewallPassword",
                "OdaPassword",
                "Password",
                "ProxyPassword",
                "PWD"
            };
            keyProperties = new string[]
            {
                "APIKey",
                "OAuthEncryptKey",
                "OEMKey"
            };
            // Empty arrays rather than null, so callers can loop over them without a null check.
            reservedNames = new string[0];
            reservedKeys = new string[0];
            syncRoot = new object();
            IsInitialized = true;
        }
    }
}
