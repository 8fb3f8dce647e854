/*
 * Looks up a connection-string setting by key and hands back its current value. The key is first
 * normalized: matches of the `regex` field are removed and the rest is lowercased. It is then
 * tested against a fixed, alphabetical run of lowercase names, each tied to one strongly typed
 * property of this builder. Keys that match no name fall through to two looser cases backed by a
 * lazily created string dictionary: names in a provider-supplied list of extra settings, and any
 * key beginning with `_persist_`. Both of those cases report success even when nothing is stored,
 * leaving the value null; any other key returns false.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms.Design;

namespace System.Data.CData.Couchbase
{
    public partial class CouchbaseConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Overrides the base lookup so that typed properties and extra settings are read through
        /// one entry point. The first test that matches ends the search. A key can therefore never
        /// reach the dictionary-backed cases if it equals a documented name, even if it also
        /// appears in the extra-settings list.
        /// </summary>
        public override bool TryGetValue(string key, out object value)
        {
            // Reassigning the parameter changes only the local copy, so the caller's string is
            // untouched. Every later comparison and dictionary lookup uses this normalized form.
            // For example, "ConnectionMode" becomes "connectionmode" here and so meets the branch
            // for that name no matter how the caller cased it.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();

            // The out parameter must be assigned on every path, and null is the default. It is
            // what the caller gets on a false return and on a `_persist_` key with no stored
            // entry.
            value = null;
        
        
            
            // Each branch compares the whole normalized key with one lowercase literal, and a zero
            // result counts as a match. The literals must stay lowercase, because the key has
            // already been lowercased. The literals are distinct, so their order affects only how
            // many comparisons run before a hit, not which branch wins.
            if (_comparer.Compare(key, "allowjsonparameters") == 0)
            {
                value = this.AllowJSONParameters;
                return true;
            }
            
            if (_comparer.Compare(key, "analyticsport") == 0)
            {
                value = this.AnalyticsPort;
                return true;
            }
            
            if (_comparer.Compare(key, "authscheme") == 0)
            {
                value = this.AuthScheme;
                return true;
            }
            
            if (_comparer.Compare(key, "autocache") == 0)
            {
                value = this.AutoCache;
                return true;
            }
            
            if (_comparer.Compare(key, "browsableschemas") == 0)
            {
                value = this.BrowsableSchemas;
                return true;
            }
            
            if (_comparer.Compare(key, "cacheconnection") == 0)
            {
                value = this.CacheConnection;
                return true;
            }
            
            if (_comparer.Compare(key, "cachelocation") == 0)
            {
                value = this.CacheLocation;
                return true;
            }
            
            if (_comparer.Compare(key, "cachemetadata") == 0)
            {
                value = this.CacheMetadata;
                return true;
            }
            
            if (_comparer.Compare(key, "cacheprovider") == 0)
            {
                value = this.CacheProvider;
                return true;
            }
            
            if (_comparer.Compare(key, "cachetolerance") == 0)
            {
                value = this.CacheTolerance;
                return true;
            }
            
            if (_comparer.Compare(key, "childseparator") == 0)
            {
                value = this.ChildSeparator;
                return true;
            }
            
            // The property is spelled ConnectionLifeTime, but the caller never needs that casing.
            // Thanks to normalization, "connectionlifetime", "ConnectionLifetime" and
            // "CONNECTIONLIFETIME" all land here.
            if (_comparer.Compare(key, "connectionlifetime") == 0)
            {
                value = this.ConnectionLifeTime;
                return true;
            }
            
            if (_comparer.Compare(key, "connectionmode") == 0)
            {
                value = this.ConnectionMode;
                return true;
            }
            
            if (_comparer.Compare(key, "couchbaseservice") == 0)
            {
                value = this.CouchbaseService;
                return true;
            }
            
            if (_comparer.Compare(key, "createtableramquota") == 0)
            {
                value = this.CreateTableRamQuota;
                return true;
            }
            
            if (_comparer.Compare(key, "credentialsfile") == 0)
            {
                value = this.CredentialsFile;
                return true;
            }
            
            if (_comparer.Compare(key, "dataverse") == 0)
            {
                value = this.Dataverse;
                return true;
            }
            
            if (_comparer.Compare(key, "dataverseseparator") == 0)
            {
                value = this.DataverseSeparator;
                return true;
            }
            
            if (_comparer.Compare(key, "dnsserver") == 0)
            {
                value = this.DNSServer;
                return true;
            }
            
            if (_comparer.Compare(key, "exposettl") == 0)
            {
                value = this.ExposeTTL;
                return true;
            }
            
            // Each firewall setting has its own branch and returns its own property. Asking for
            // "firewall" alone matches none of them and continues down the list.
            if (_comparer.Compare(key, "firewallpassword") == 0)
            {
                value = this.FirewallPassword;
                return true;
            }
            
            if (_comparer.Compare(key, "firewallport") == 0)
            {
                value = this.FirewallPort;
                return true;
            }
            
            if (_comparer.Compare(key, "firewallserver") == 0)
            {
                value = this.FirewallServer;
                return true;
            }
            
            if (_comparer.Compare(key, "firewalltype") == 0)
            {
                value = this.FirewallType;
                return true;
            }
            
            if (_comparer.Compare(key, "firewalluser") == 0)
            {
                value = this.FirewallUser;
                return true;
            }
            
            if (_comparer.Compare(key, "flattenarrays") == 0)
            {
                value = this.FlattenArrays;
                return true;
            }
            
            if (_comparer.Compare(key, "flattenobjects") == 0)
            {
                value = this.FlattenObjects;
                return true;
            }
            
            if (_comparer.Compare(key, "flavorseparator") == 0)
            {
                value = this.FlavorSeparator;
                return true;
            }
            
            if (_comparer.Compare(key, "flexibleschemas") == 0)
            {
                value = this.FlexibleSchemas;
                return true;
            }
            
            if (_comparer.Compare(key, "generateschemafiles") == 0)
            {
                value = this.GenerateSchemaFiles;
                return true;
            }
            
            if (_comparer.Compare(key, "ignorechildaggregates") == 0)
            {
                value = this.IgnoreChildAggregates;
                return true;
            }
            
            if (_comparer.Compare(key, "infernumsamplevalues") == 0)
            {
                value = this.InferNumSampleValues;
                return true;
            }
            
            if (_comparer.Compare(key, "infersamplesize") == 0)
            {
                value = this.InferSampleSize;
                return true;
            }
            
            if (_comparer.Compare(key, "infersimilaritymetric") == 0)
            {
                value = this.InferSimilarityMetric;
                return true;
            }
            
            if (_comparer.Compare(key, "insertnullvalues") == 0)
            {
                value = this.InsertNullValues;
                return true;
            }
            
            if (_comparer.Compare(key, "location") == 0)
            {
                value = this.Location;
                return true;
            }
            
            if (_comparer.Compare(key, "logfile") == 0)
            {
                value = this.Logfile;
                return true;
            }
            
            if (_comparer.Compare(key, "logmodules") == 0)
            {
                value = this.LogModules;
                return true;
            }
            
            if (_comparer.Compare(key, "maxlogfilecount") == 0)
            {
                value = this.MaxLogFileCount;
                return true;
            }
            
            if (_comparer.Compare(key, "maxlogfilesize") == 0)
            {
                value = this.MaxLogFileSize;
                return true;
            }
            
            if (_comparer.Compare(key, "maxrows") == 0)
            {
                value = this.MaxRows;
                return true;
            }
            
            // Lowercasing leaves digits alone, so "N1QLPort" normalizes to "n1qlport" and matches
            // this literal exactly.
            if (_comparer.Compare(key, "n1qlport") == 0)
            {
                value = this.N1QLPort;
                return true;
            }
            
            if (_comparer.Compare(key, "newchildjoinsmode") == 0)
            {
                value = this.NewChildJoinsMode;
                return true;
            }
            
            if (_comparer.Compare(key, "numericstrings") == 0)
            {
                value = this.NumericStrings;
                return true;
            }
            
            if (_comparer.Compare(key, "offline") == 0)
            {
                value = this.Offline;
                return true;
            }
            
            if (_comparer.Compare(key, "other") == 0)
            {
                value = this.Other;
                return true;
            }
            
            if (_comparer.Compare(key, "pagesize") == 0)
            {
                value = this.Pagesize;
                return true;
            }
            
            // The value comes back exactly as the property getter returns it; this method neither
            // masks nor transforms it.
            if (_comparer.Compare(key, "password") == 0)
            {
                value = this.Password;
                return true;
            }
            
            if (_comparer.Compare(key, "periodsseparator") == 0)
            {
                value = this.PeriodsSeparator;
                return true;
            }
            
            if (_comparer.Compare(key, "poolidletimeout") == 0)
            {
                value = this.PoolIdleTimeout;
                return true;
            }
            
            if (_comparer.Compare(key, "poolmaxsize") == 0)
            {
                value = this.PoolMaxSize;
                return true;
            }
            
            if (_comparer.Compare(key, "poolminsize") == 0)
            {
                value = this.PoolMinSize;
                return true;
            }
            
            if (_comparer.Compare(key, "poolwaittime") == 0)
            {
                value = this.PoolWaitTime;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyauthscheme") == 0)
            {
                value = this.ProxyAuthScheme;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyautodetect") == 0)
            {
                value = this.ProxyAutoDetect;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyexceptions") == 0)
            {
                value = this.ProxyExceptions;
                return true;
            }
            
            if (_comparer.Compare(key, "proxypassword") == 0)
            {
                value = this.ProxyPassword;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyport") == 0)
            {
                value = this.ProxyPort;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyserver") == 0)
            {
                value = this.ProxyServer;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyssltype") == 0)
            {
                value = this.ProxySSLType;
                return true;
            }
            
            if (_comparer.Compare(key, "proxyuser") == 0)
            {
                value = this.ProxyUser;
                return true;
            }
            
            if (_comparer.Compare(key, "pseudocolumns") == 0)
            {
                value = this.PseudoColumns;
                return true;
            }
            
            if (_comparer.Compare(key, "queryexecutiontimeout") == 0)
            {
                value = this.QueryExecutionTimeout;
                return true;
            }
            
            if (_comparer.Compare(key, "querypassthrough") == 0)
            {
                value = this.QueryPassthrough;
                return true;
            }
            
            if (_comparer.Compare(key, "readonly") == 0)
            {
                value = this.Readonly;
                return true;
            }
            
            if (_comparer.Compare(key, "rowscandepth") == 0)
            {
                value = this.RowScanDepth;
                return true;
            }
            
            if (_comparer.Compare(key, "rtk") == 0)
            {
                value = this.RTK;
                return true;
            }
            
            if (_comparer.Compare(key, "server") == 0)
            {
                value = this.Server;
                return true;
            }
            
            // These five SSL names share a prefix, but each comparison covers the full string.
            // "sslclientcertpassword" therefore does not stop at the shorter "sslclientcert"
            // branch; it goes on to its own.
            if (_comparer.Compare(key, "sslclientcert") == 0)
            {
                value = this.SSLClientCert;
                return true;
            }
            
            if (_comparer.Compare(key, "sslclientcertpassword") == 0)
            {
                value = this.SSLClientCertPassword;
                return true;
            }
            
            if (_comparer.Compare(key, "sslclientcertsubject") == 0)
            {
                value = this.SSLClientCertSubject;
                return true;
            }
            
            if (_comparer.Compare(key, "sslclientcerttype") == 0)
            {
                value = this.SSLClientCertType;
                return true;
            }
            
            if (_comparer.Compare(key, "sslservercert") == 0)
            {
                value = this.SSLServerCert;
                return true;
            }
            
            if (_comparer.Compare(key, "strictcomparison") == 0)
            {
                value = this.StrictComparison;
                return true;
            }
            
            // "tables" and "tablesupport" are separate settings, and the whole-string comparison
            // keeps a request for one from returning the other.
            if (_comparer.Compare(key, "tables") == 0)
            {
                value = this.Tables;
                return true;
            }
            
            if (_comparer.Compare(key, "tablesupport") == 0)
            {
                value = this.TableSupport;
                return true;
            }
            
            if (_comparer.Compare(key, "timeout") == 0)
            {
                value = this.Timeout;
                return true;
            }
            
            if (_comparer.Compare(key, "transactiondurability") == 0)
            {
                value = this.TransactionDurability;
                return true;
            }
            
            if (_comparer.Compare(key, "transactiontimeout") == 0)
            {
                value = this.TransactionTimeout;
                return true;
            }
            
            if (_comparer.Compare(key, "typedetectionscheme") == 0)
            {
                value = this.TypeDetectionScheme;
                return true;
            }
            
            if (_comparer.Compare(key, "updatenullvalues") == 0)
            {
                value = this.UpdateNullValues;
                return true;
            }
            
            if (_comparer.Compare(key, "usecollectionsforddl") == 0)
            {
                value = this.UseCollectionsForDDL;
                return true;
            }
            
            if (_comparer.Compare(key, "useconnectionpooling") == 0)
            {
                value = this.UseConnectionPooling;
                return true;
            }
            
            // "user" and "usessl" share their first three letters but are told apart by the full
            // comparison, so a request for "usessl" returns the UseSSL property rather than User.
            if (_comparer.Compare(key, "user") == 0)
            {
                value = this.User;
                return true;
            }
            
            if (_comparer.Compare(key, "usessl") == 0)
            {
                value = this.UseSSL;
                return true;
            }
            
            if (_comparer.Compare(key, "usetransactions") == 0)
            {
                value = this.UseTransactions;
                return true;
            }
            
            if (_comparer.Compare(key, "validatejsonparameters") == 0)
            {
                value = this.ValidateJSONParameters;
                return true;
            }
            
            if (_comparer.Compare(key, "verbosity") == 0)
            {
                value = this.Verbosity;
                return true;
            }
            
            if (_comparer.Compare(key, "views") == 0)
            {
                value = this.Views;
                return true;
            }
            
            if (_comparer.Compare(key, "webconsoleport") == 0)
            {
                // This is the last documented name. A key that gets past here is not one of the
                // builder's typed properties and is checked only against the extra settings below.
                value = this.WebConsolePort;
                return true;
            }
            
            // The list test uses ordinary exact string equality, not `_comparer`. It therefore
            // only succeeds when the list holds the key in its already-normalized lowercase form.
            // Reading the list here also triggers its lazy creation on first use.
            if (ProviderUndocumentedPropertyList.Contains(key))
            {
                // A listed name counts as known whether or not a value has been stored for it. If
                // none has, the caller gets true with a null value, which tells "known but unset"
                // apart from the false of an unknown key.
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                else
                    value = null;
                // Returning true here keeps listed names from falling through to the `_persist_`
                // test and the final false.
                return true;
            }

            // Any key with this prefix is accepted without needing a list entry, so new persisted
            // settings work with no change to this method. The prefix is tested on the normalized
            // key, so it must be lowercase in whatever form survives the regex replacement.
            if (key.StartsWith("_persist_"))
            {
                // The dictionary uses default exact string keys, so an entry is found only if it
                // was stored under the same normalized, lowercase spelling. There is no else
                // branch because the null assigned at the top already covers the missing case.
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                // As with listed names, a `_persist_` key reports success even when no entry
                // exists. Callers must check the value for null rather than rely on the boolean
                // alone.
                return true;
            }

            // Only keys that matched no documented name, are not in the extra-settings list and
            // lack the `_persist_` prefix reach this point. The value is still null.
            return false;
        }

        

        // All other undocumented properties can be handled here,   
        // without needing to modify each time we add a new one
        internal Dictionary<string, string> UndocumentedProperties
        {
           // The dictionary is created on first access, so callers never see null and no
           // constructor has to set it up. Once created, the same instance is returned on each
           // later access, so entries added through this property stay visible to later lookups.
           get
           {
               // Only the first call allocates; the backing field then holds the instance for the
               // builder's lifetime.
               if (_undocumentedProperties == null)
                _undocumentedProperties = new Dictionary<string, string>();
            
               return _undocumentedProperties;
           }           
        }

        /// <summary>
        /// This is the fixed set of extra setting names that the lookup accepts without the
        /// `_persist_` prefix. It is compared against normalized keys, so its entries only match if
        /// they are lowercase and free of whatever the regex field removes.
        /// </summary>
        List<string> ProviderUndocumentedPropertyList
        {
            get
            {
                // The list is filled once, from GetDefaultUndocumentedPropertyList, on first read,
                // and the same instance is reused after that. Changes made to the returned list
                // therefore affect every later lookup on this builder.
                if (_providerUndocumentedPropertyList == null)
                _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();

                return _providerUndocumentedPropertyList;
            }
        }
    }
}
