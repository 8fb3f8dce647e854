/*
 * Holds the provider's static identity strings and property-name lists, and answers metadata
 * queries about them. GetSettingValue maps a setting name to a fixed string, or to a value drawn
 * from NodeIdentity, LicenseManager, the executing assembly or the runtime. ResolveProvider
 * forwards to ProviderResolver. The operation list is built once under syncRoot, and the
 * comparison-operator array is also built on first use.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;

namespace App.ProviderMetadata {
    internal sealed class ProviderSettings {

        #region Constant

        public static string BuildNumber = "8257";
        public static string DataSourceName = "Redis";
        public static string ProductCode = "EIRHA";
        public static string ProviderInvariantName = "System.Data.CData.Redis";
        public static string EditionName = "ADO.NET Provider .NET 4.0";
        public static string VersionNumber = "22.0.8257.0";
        public static string ProductName = "CData ADO.NET Provider for Redis 2022";

        /// <summary>
        /// Names of connection properties treated as passwords. GetPasswordPropertyNames hands out
        /// this array itself rather than a copy, and the other name getters do the same with their
        /// arrays.
        /// </summary>
        private static string[] passwordPropertyNames = {"FirewallPassword","OdaPassword","Password","PWD","SSHClientCertPassword","SSHPassword","SSLClientCertPassword"};
        private static string[] keyPropertyNames = {"OAuthEncryptKey","OEMKey","PLI","SSLClientCert"};
        /// <summary>
        /// These are empty arrays rather than null, so callers of the getters can loop over them
        /// without a null check.
        /// </summary>
        private static string[] extraPropertyNames = new string[0];
        private static string[] reservedPropertyNames = new string[0];

        #endregion

        #region Fields

        private static string[] comparisonOperators;
        private static object syncRoot = new Object();
        private static string supportedOperations = null;
        public static bool IsReady = true;

        #endregion

        #region Methods

        public static string GetSupportedOperations() {
            lock (syncRoot) {
                // The list is filled on the first call, inside the lock. The trailing comma is
                // part of the stored text.
                if (supportedOperations == null) {
                     supportedOperations = "select,insert,update,delete,bulkinsert,bulkupdate,bulkdelete,";
                }
                return supportedOperations;
            }
        }

        public static string[] GetComparisonOperators() {
            // Built on the first call; the resulting array holds a single entry, "=".
            if (comparisonOperators == null) {
                List<string> operators = new List<string>();
                operators.Add("=");
                comparisonOperators = operators.ToArray();
            }
            return comparisonOperators;
        }

        public static ProviderHandle ResolveProvider(string providerName) {
            return ProviderResolver.LookupProvider(providerName);
        }

        public static string[] GetKeyPropertyNames() {
            return keyPropertyNames;
        }

        public static string[] GetPasswordPropertyNames() {
            return passwordPropertyNames;
        }

        public static string[] GetExtraPropertyNames() {
            return extraPropertyNames;
        }

        public static string[] GetReservedPropertyNames() {
            return reservedPropertyNames;
        }

        public static void EnableFipsCompliance() {
            // Loads a one-setting connection string into a fresh ConnectionSettings instance. The
            // instance is not kept, so whatever this call achieves happens inside Load.
            new ConnectionSettings().Load("UseFIPSCompliantAPI=true");
        }

        /// <summary>
        /// Compares name against each known setting in turn and returns the first hit; an unknown
        /// name returns null. For example, "Datasource" yields the DataSourceName field, while
        /// "Version" yields a literal rather than VersionNumber, so changing that field alone does
        /// not change this answer.
        /// </summary>
        public static string GetSettingValue(string name) {
            string value = null;
            if (ConnectionStringParser.EqualsIgnoreCase("Product", name)) {
                value = ProductName;
            } else if (ConnectionStringParser.EqualsIgnoreCase("Edition", name)) {
                value = EditionName;
            } else if (ConnectionStringParser.EqualsIgnoreCase("Version", name)) {
                value = "22.0.8257.0";
            } else if (ConnectionStringParser.EqualsIgnoreCase("Datasource", name)) {
                value = DataSourceName;
            } else if (ConnectionStringParser.EqualsIgnoreCase("NodeId", name)) {
                value = NodeIdentity.GetNodeId();
            } else if (ConnectionStringParser.EqualsIgnoreCase("HelpURL", name)) {
                value = "https://docs.vendor.example/help/EIH/ado/default.htm";
            } else if (ConnectionStringParser.EqualsIgnoreCase("SKU", name)) {
                value = "EIH";
            } else if (ConnectionStringParser.EqualsIgnoreCase("Lang", name)) {
                value = "en";
            } else if (ConnectionStringParser.EqualsIgnoreCase("License", name)) {
                value = LicenseManager.GetLicenseText();
            } else if (ConnectionStringParser.EqualsIgnoreCase("Location", name)) {
                // Gives the file path of the assembly that contains this code, not the path of the
                // caller's assembly.
                value = System.Reflection.Assembly.GetExecutingAssembly().Location;
            } else if (ConnectionStringParser.EqualsIgnoreCase("Environment", name)) {
                // Gives the version of the common language runtime, not the version of this
                // provider.
                value = System.Environment.Version.ToString();
            } else if (ConnectionStringParser.EqualsIgnoreCase("DataSyncVersion", name)) {
                value = "Starter";
            } else if (ConnectionStringParser.EqualsIgnoreCase("DataSyncCategory", name)) {
                value = "Source";
            } else if (ConnectionStringParser.EqualsIgnoreCase("AppCfg", name)) {
                value = "";
            } else if (ConnectionStringParser.EqualsIgnoreCase("DefaultLocation", name)) {
                value = GetDefaultLocation();
            } else if (ConnectionStringParser.EqualsIgnoreCase("RealDB", name)) {
                value = "false";
            } else if (ConnectionStringParser.EqualsIgnoreCase("MarketingCategory", name)) {
                value = "database";
            } else if (ConnectionStringParser.EqualsIgnoreCase("WhiteLabel", name)) {
                value = "false";
            } else if (ConnectionStringParser.EqualsIgnoreCase("SNO", name)) {
               // Any exception from the serial-number lookup is swallowed and reported as null,
               // the same result an unknown name gives.
               try { value = LicenseManager.GetSerialNumber(null, null, null); } catch (Exception) { value = null; }
            }
            return value;
        }

        public static LicenseInfo GetLicenseInfo() {
            return LicenseManager.GetLicenseInfo();
        }

        #endregion

        #region Private methods


        /// <summary>
        /// Returns the path with the environment variable left unexpanded; expanding it is up to
        /// the caller.
        /// </summary>
        private static string GetDefaultLocation() {
            return "%APPDATA%\\CData\\Redis Data Provider\\Schema";
        }

        #endregion

    }
}
