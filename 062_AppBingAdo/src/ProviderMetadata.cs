/*
 * Holds fixed descriptive values for the data provider and hands them out through static getters.
 * Connection lookup is passed straight on to ConnectorResolver, and the masking key lists are
 * returned as the stored arrays. The pseudo-column and operator lists are built on the first
 * request and kept in static fields for every later call. GetMetadataValue answers named metadata
 * queries from these values, from the runtime, or from LicenseManager and NodeIdentity, and
 * returns null for any name it does not handle.
 */
using App.BingAdo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Reflection;

namespace App.BingAdo
{
    internal sealed class ProviderMetadata
    {
        /// <summary>
        /// Matches the third part of VersionString and of the version string that GetMetadataValue
        /// returns.
        /// </summary>
        static public string BuildNumber = "8257";
        static public string DatasourceName = "Microsoft Bing";

        static public string ProductCode = "BMRHA";

        // namespace for the product
        static public string ProviderInvariantName = "System.Data.CData.Bing";

        // Edition : SKU of the Product
        static public string EditionName = "ADO.NET Provider .NET 4.0";

        // Version : like product version 1.0.xxxx.0
        static public string VersionString = "22.0.8257.0";

        //Name of the product
        static public string ProductName = "CData ADO.NET Provider for Microsoft Bing 2022";

        // list of sensitive properties for connnection masking

        static string[] passwordKeys = new string[] {
                    "FirewallPassword", "OdaPassword", "Password", "ProxyPassword", "PWD" };
        static string[] sensitiveKeys = new string[] {
                    "APIKey", "OAuthEncryptKey", "OEMKey", "PLI"};
        /// <summary>
        /// The reserved and hidden lists are empty, so their getters return zero-length arrays
        /// rather than null.
        /// </summary>
        static string[] reservedKeys = new string[] {
        };
        static string[] hiddenKeys = new string[] {
        };

        /// <summary>
        /// Guards the one-time setup of pseudoColumns in GetPseudoColumns.
        /// </summary>
        static object syncRoot = new object();

        static string pseudoColumns = null;

        public static bool IsEnabled = true;

        /// <summary>
        /// Builds the comma-separated list on the first call while holding syncRoot, and returns
        /// the cached string on every later call. The value ends with a comma, so splitting it on
        /// commas gives an empty last item.
        /// </summary>
        static public string GetPseudoColumns()
        {
            lock (syncRoot)
            {
                if (pseudoColumns == null)
                {
                    pseudoColumns = "assignedid,orderby,limit,select,count,"; //sql operation supported
                    return pseudoColumns;
                }
                else
                    return pseudoColumns;
            }
        }

        /// <summary>
        /// Creates the six-entry operator array once and stores it in supportedOperators. Later
        /// calls return that same instance, so a caller that writes into it changes what every
        /// later caller sees.
        /// </summary>
        static public string[] GetSupportedOperators()
        {
            if (supportedOperators == null)
            {
                List<string> o = new List<string>();
                o.Add("=");
                o.Add(">");
                o.Add(">=");
                o.Add("<");
                o.Add("<=");
                o.Add("AND");
                supportedOperators = o.ToArray();
            }
            return supportedOperators;
        }
        static string[] supportedOperators = null;

        /// <summary>
        /// Passes the type straight to ConnectorResolver, so an unknown name gives null here too.
        /// </summary>
        public static Connection FindConnection(string connectionType)
        {
            return ConnectorResolver.FindConnection(connectionType);
        }

        /// <summary>
        /// Returns the stored array itself, not a copy; the same holds for the other key getters
        /// below.
        /// </summary>
        static public string[] GetSensitiveKeys()
        {
            return sensitiveKeys;
        }
        static public string[] GetPasswordKeys()
        {
            return passwordKeys;
        }

        static public string[] GetReservedKeys()
        {
            return reservedKeys;
        }

        static public string[] GetHiddenKeys()
        {
            return hiddenKeys;
        }

        static public void EnableFipsCompliance()
        {
            new ConnectionSettings().i("UseFIPSCompliantAPI=true");
        }

        /// <summary>
        /// Tests key against each supported name in order with KeywordParser.LU and returns the
        /// value of the first branch that passes; a key that passes no test gives null. Most
        /// answers come from literals or the static fields above, while NodeId, License, Location
        /// and Environment are read only when asked for.
        /// </summary>
        static public string GetMetadataValue(string key)
        {
            /*      following are supported paramters      */
            /*      Product > Returns product name         */
            /*      Edition (e.g ADO.NET Provider)         */
            /*      Version (e.g 10.0.xxxx.0)              */
            /*      Datasource  (Microsoft Bing)           */
            /*      NodeId                                 */
            /*      HelpURL (documentation URL)            */
            /*      SKU                                    */
            /*      Lang                                   */
            /*      License  (License)                     */
            /*      Location (Assembly Dll Location)       */
            /*      Environment (e.g CLR 2.0)              */
            /*      DataSyncVersion (e.g Starter)          */
            /*      DataSyncCategory (e.g Source)          */
            /*      AppCfg                                 */
            /*      DefaultLocation                        */
            /*      RealDB (e.g. true or false)            */
            /*      MarketingCategory (eg db, cloud, other)*/
            /*      WhiteLabel (eg. true or false)         */
            /*      SNO                                    */

            if (KeywordParser.LU("Product", key))
                return ProductName;
            else if (KeywordParser.LU("Edition", key))
                return EditionName;
            else if (KeywordParser.LU("Version", key))
                return "22.0.8257.0";
            else if (KeywordParser.LU("Datasource", key))
                return DatasourceName;
            else if (KeywordParser.LU("NodeId", key))
                return NodeIdentity.D();
            else if (KeywordParser.LU("HelpURL", key))
                return "https://docs.example/help/BMH/ado/default.htm";
            else if (KeywordParser.LU("SKU", key))
                return "BMH";
            else if (KeywordParser.LU("Lang", key))
                return "en";
            else if (KeywordParser.LU("License", key))
                return LicenseManager.K();
            else if (KeywordParser.LU("Location", key))
                return System.Reflection.Assembly.GetExecutingAssembly().Location;
            else if (KeywordParser.LU("Environment", key))
                return System.Environment.Version.ToString();
            else if (KeywordParser.LU("DataSyncVersion", key))
                return "Starter";
            else if (KeywordParser.LU("DataSyncCategory", key))
                return "Source";
            else if (KeywordParser.LU("AppCfg", key))
                return "";
            else if (KeywordParser.LU("DefaultLocation", key))
                return GetDefaultSchemaLocation();
            else if (KeywordParser.LU("RealDB", key))
                return "false";
            else if (KeywordParser.LU("MarketingCategory", key))
                return "other";
            else if (KeywordParser.LU("WhiteLabel", key))
                return "false";
            else if (KeywordParser.LU("SNO", key))
            {
                // Any exception from LicenseManager.V is caught, so SNO yields null instead of
                // throwing, which is the same result as an unknown key.
                try
                {
                    return LicenseManager.V(null, null, null);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
                return null;
        }

        static public LicenseInfo GetLicenseDetails()
        {
            /*      Returns the license details     */
            return LicenseManager.D(); 
        }


        static string GetDefaultSchemaLocation()
        {
            // The %APPDATA% token is returned as it stands; nothing here replaces it with the real
            // folder path.
            return @"%APPDATA%\CData\Bing Data Provider\Schema";
        }
    }
}
