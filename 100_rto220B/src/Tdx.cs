/*
 * Provider metadata is held as static state that the static constructor sets up once: identity
 * strings, groups of connection property names (passwords, secrets, token fields), a permission
 * list and filter operators. Callers read these through parameterless accessors. w(string) answers
 * named detail lookups by testing the key against a fixed series of names and returning a
 * constant, a static field, or a value computed by another class. Everything is static, so every
 * caller shares the same strings and arrays.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace rto220B
{
    internal sealed class Tdx
    {
        /// <summary>
        /// These public identity strings are mutable and are assigned only in the static
        /// constructor. w(string) returns t for Product, u for Edition and q for Datasource, so
        /// reassigning those fields changes the answers it gives.
        /// </summary>
        public static string y;
        public static string q;
        public static string O;
        public static string I;
        public static string u;
        public static string C;
        public static string t;
        /// <summary>
        /// These name lists are filled by the static constructor. K, m, S and e hand out the same
        /// array instances, so a caller that writes into a returned array changes what every later
        /// caller sees.
        /// </summary>
        private static string[] passwordProperties;
        private static string[] secretProperties;
        private static string[] oauthTokenProperties;
        private static string[] extraProperties;
        /// <summary>
        /// Stays null until w() first runs, then holds the cached operator array.
        /// </summary>
        private static string[] filterOperators;
        /// <summary>
        /// Lock object for j(). It is created in the static constructor, so it exists before any
        /// call can reach the Monitor.Enter.
        /// </summary>
        private static object syncRoot;
        /// <summary>
        /// Cache for j(). It is null until the first call assigns it under the lock.
        /// </summary>
        private static string permissions;
        /// <summary>
        /// Public flag that the static constructor sets to true.
        /// </summary>
        public static bool fbp;
        /// <summary>
        /// Returns the comma-separated permission names and builds the string on first use. The
        /// string ends with a comma, so splitting it on commas gives seven names plus an empty last
        /// element.
        /// </summary>
        public static string j()
        {
            bool flag = false;
            string result;
            try
            {
                // This is the lock-statement pattern. flag becomes true only once the lock is
                // actually taken, so the finally block releases the monitor only when it was
                // entered.
                System.Threading.Monitor.Enter(syncRoot, ref flag);
                // Only the first caller under the lock assigns the string. Every later caller gets
                // the same instance back.
                if (permissions == null)
                {
                    permissions = "oauth,assignedid,select,insert,update,delete,replicate,";
                }
                // The value is captured while the lock is held and returned after the monitor is
                // released.
                result = permissions;
            }
            finally
            {
                if (flag)
                {
                    System.Threading.Monitor.Exit(syncRoot);
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the two-element array { "=", "AND" } on first call without the lock used by j().
        /// Concurrent first calls may each build an array, and the last assignment is kept; the
        /// contents are equal either way.
        /// </summary>
        public static string[] w()
        {
            if (filterOperators == null)
            {
                List<string> list = new List<string>();
                list.Add("=");
                list.Add("AND");
                filterOperators = list.ToArray();
            }
            return filterOperators;
        }
        /// <summary>
        /// This overload of j is told apart from the parameterless one only by its string argument.
        /// It returns whatever Tdc.a gives for the name.
        /// </summary>
        public static VB j(string name)
        {
            VB vB = Tdc.a(name);
            return vB;
        }
        /// <summary>
        /// Returns the nine secret property names. Two of them, OAuthAccessToken and
        /// OAuthAccessTokenSecret, also appear in S().
        /// </summary>
        public static string[] m()
        {
            return secretProperties;
        }
        /// <summary>
        /// Returns the five password property names, including the short form PWD alongside
        /// Password.
        /// </summary>
        public static string[] K()
        {
            return passwordProperties;
        }
        /// <summary>
        /// Returns the four OAuth token property names, covering the expiry and timestamp fields as
        /// well as the token and its secret.
        /// </summary>
        public static string[] S()
        {
            return oauthTokenProperties;
        }
        /// <summary>
        /// Returns an empty array rather than null, so callers can iterate it without a null check.
        /// </summary>
        public static string[] e()
        {
            return extraProperties;
        }
        /// <summary>
        /// Creates a new Z, passes it the setting string through k, and keeps no reference to the
        /// instance.
        /// </summary>
        public static void V()
        {
            new Z().k("UseFIPSCompliantAPI=true");
        }
        /// <summary>
        /// Maps a product-detail key to its value, with the matching done by TextHelpers.vs. The checks run
        /// in order and the first match wins. An unrecognised key yields null.
        /// </summary>
        public static string w(string key)
        {
            string result;
            if (TextHelpers.vs("Product", key))
            {
                result = t;
            }
            else
            {
                if (TextHelpers.vs("Edition", key))
                {
                    result = u;
                }
                else
                {
                    if (TextHelpers.vs("Version", key))
                    {
                        // This is a literal equal to C rather than a read of C, so changing C
                        // alone leaves the Version answer unchanged.
                        result = "22.0.8257.0";
                    }
                    else
                    {
                        if (TextHelpers.vs("Datasource", key))
                        {
                            result = q;
                        }
                        else
                        {
                            if (TextHelpers.vs("NodeId", key))
                            {
                                // Evaluated on every lookup by calling dYa.u(), not cached here.
                                result = dYa.u();
                            }
                            else
                            {
                                if (TextHelpers.vs("HelpURL", key))
                                {
                                    result = "https://cdn.example/help/RTH/ado/default.htm";
                                }
                                else
                                {
                                    if (TextHelpers.vs("SKU", key))
                                    {
                                        result = "RTH";
                                    }
                                    else
                                    {
                                        if (TextHelpers.vs("Lang", key))
                                        {
                                            result = "en";
                                        }
                                        else
                                        {
                                            if (TextHelpers.vs("License", key))
                                            {
                                                // TdK.O() is called afresh each time License is
                                                // requested.
                                                result = TdK.O();
                                            }
                                            else
                                            {
                                                if (TextHelpers.vs("Location", key))
                                                {
                                                    // Location of the assembly that contains this code,
                                                    // as reported by reflection at call time.
                                                    result = Assembly.GetExecutingAssembly().Location;
                                                }
                                                else
                                                {
                                                    if (TextHelpers.vs("Environment", key))
                                                    {
                                                        // The runtime version as a four-part dotted string
                                                        // from Environment.Version.
                                                        result = Environment.Version.ToString();
                                                    }
                                                    else
                                                    {
                                                        if (TextHelpers.vs("DataSyncVersion", key))
                                                        {
                                                            result = "Standard";
                                                        }
                                                        else
                                                        {
                                                            if (TextHelpers.vs("DataSyncCategory", key))
                                                            {
                                                                result = "Source";
                                                            }
                                                            else
                                                            {
                                                                if (TextHelpers.vs("AppCfg", key))
                                                                {
                                                                    result = "OAUTH_WEB";
                                                                }
                                                                else
                                                                {
                                                                    if (TextHelpers.vs("DefaultLocation", key))
                                                                    {
                                                                        // The returned path still contains the %APPDATA%
                                                                        // token. A caller that needs a real folder must
                                                                        // expand environment variables itself.
                                                                        result = Tdx.GetDefaultLocation();
                                                                    }
                                                                    else
                                                                    {
                                                                        if (TextHelpers.vs("RealDB", key))
                                                                        {
                                                                            result = "false";
                                                                        }
                                                                        else
                                                                        {
                                                                            if (TextHelpers.vs("MarketingCategory", key))
                                                                            {
                                                                                result = "social";
                                                                            }
                                                                            else
                                                                            {
                                                                                if (TextHelpers.vs("WhiteLabel", key))
                                                                                {
                                                                                    result = "false";
                                                                                }
                                                                                else
                                                                                {
                                                                                    // An exception from TdK.a is caught and reported as
                                                                                    // null, the same result as an unrecognised key. A
                                                                                    // caller therefore cannot tell a failure apart from
                                                                                    // an unknown name.
                                                                                    if (TextHelpers.vs("SNO", key))
                                                                                    {
                                                                                        try
                                                                                        {
                                                                                            result = TdK.a(null, null, null);
                                                                                            return result;
                                                                                        }
                                                                                        catch (Exception)
                                                                                        {
                                                                                            result = null;
                                                                                            return result;
                                                                                        }
                                                                                    }
                                                                                    // Reached only when no name matched, which gives the
                                                                                    // null result described above.
                                                                                    result = null;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Forwards to TdK.m() and returns its result unchanged.
        /// </summary>
        public static pac P()
        {
            pac result = TdK.m();
            return result;
        }
        /// <summary>
        /// Returns a fixed path string with the %APPDATA% variable left unexpanded.
        /// </summary>
        private static string GetDefaultLocation()
        {
            string result = "%APPDATA%\\CData\\Twitter Data Provider\\Schema";
            return result;
        }
        /// <summary>
        /// Runs once, before the first access to any member. After it finishes, every field except
        /// filterOperators and permissions is non-null; those two are filled lazily by w() and j().
        /// </summary>
        static Tdx()
        {
            Tdx.y = "8257";
            Tdx.q = "Twitter";
            Tdx.O = "RTRHA";
            Tdx.I = "System.Data.CData.Twitter";
            Tdx.u = "ADO.NET Provider .NET 4.0";
            Tdx.C = "22.0.8257.0";
            Tdx.t = "CData ADO.NET Provider for Twitter 2022";
            // The local array variable is reused, but each field receives a newly allocated array
            // before the variable is reassigned. As a result, the password, secret and token lists
            // never share storage.
            string[] array = new string[5];
            array[0] = "FirewallPassword";
            array[1] = "OdaPassword";
            array[2] = "Password";
            array[3] = "ProxyPassword";
            array[4] = "PWD";
            Tdx.passwordProperties = array;
            // Nine secret names, including OAuthEncryptKey, OEMKey and PLI.
            array = new string[9];
            array[0] = "AuthKey";
            array[1] = "AuthToken";
            array[2] = "OAuthAccessToken";
            array[3] = "OAuthAccessTokenSecret";
            array[4] = "OAuthClientSecret";
            array[5] = "OAuthEncryptKey";
            array[6] = "OAuthVerifier";
            array[7] = "OEMKey";
            array[8] = "PLI";
            Tdx.secretProperties = array;
            // Four token-related names for S(); two of them duplicate entries in the secret list.
            array = new string[4];
            array[0] = "OAuthAccessToken";
            array[1] = "OAuthAccessTokenSecret";
            array[2] = "OAuthExpiresIn";
            array[3] = "OAuthTokenTimestamp";
            Tdx.oauthTokenProperties = array;
            // A zero-length array, so e() never returns null.
            Tdx.extraProperties = new string[0];
            Tdx.syncRoot = new object();
            // Set last, after all lists and the lock object exist.
            Tdx.fbp = true;
        }
    }
}
