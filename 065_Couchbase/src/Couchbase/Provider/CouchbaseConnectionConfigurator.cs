/*
 * Validates and normalizes the settings a Couchbase query connection will run with.
 * PrepareConnection takes the connection object from the query context and copies a fixed list of
 * its properties into QueryOptions. It then checks, defaults and rewrites those options in a set
 * order: server, service, transactions, durability, host and port, authentication, SSL,
 * separators, paging, type detection, table support and strict comparison. Later steps read values
 * that earlier steps rewrote, so the order matters. Any invalid value throws a CouchbaseException,
 * and options already set before that point stay set.
 */
namespace Couchbase.Provider
{
    using EvdeFen.Sql;

    internal class CouchbaseConnectionConfigurator
    {
        /// <summary>
        /// Each name is copied with whatever the connection returns for it, so an existing option
        /// under one of these names is always overwritten, even by an empty value.
        /// </summary>
        private static string[] PropertyNames = new string[] { "AllowJSONParameters", "AnalyticsPort", "ChildSeparator", "ConnectionMode", "CouchbaseService", "CreateTableRamQuota", "CreateTableSynchronizeDelay", "CredentialsFile", "Dataverse", "DataverseSeparator", "DeleteCollectionsWithBucket", "ExposeTTL", "FlexibleSchemas", "IgnoreChildAggregates", "InferNumSampleValues", "InferSampleSize", "InferSimilarityMetric", "InsertNullValues", "MaxColumnNameSize", "NewChildJoinsMode", "N1QLPort", "NumericStrings", "PageSize", "Password", "PeriodsSeparator", "FlattenArrays", "FlattenObjects", "FlavorSeparator", "QueryExecutionTimeout", "QueryPassthrough", "RowScanDepth", "Server", "StrictComparison", "TableSupport", "TransactionDurability", "TransactionTimeout", "TypeDetectionScheme", "UpdateNullValues", "User", "UseCollectionsForDDL", "UseSSL", "UseTransactions", "WebConsolePort" };

        /// <summary>
        /// Replaces the doctype scheme with infer when the UseInfer property parses as true,
        /// defaulting to false. The match is on the whole string, so "DocType=kind" is left alone.
        /// It must run after the property copy, which would otherwise overwrite it.
        /// </summary>
        private static void ApplyInferDefault(IDataConnection connection, QueryOptions options)
        {
            var useInfer = StringUtils.ToBoolean(connection.GetConnectionProperty("UseInfer"), false);
            if (StringUtils.EqualsIgnoreCase(options.Get("TypeDetectionScheme"), "doctype") && useInfer)
            {
                options.Set("TypeDetectionScheme", "infer");
            }
        }

        public static IDataConnection PrepareConnection(QueryConnection context, QueryOptions options)
        {
            var connection = (IDataConnection)context.GetObject("connection");
            for (int i = 0; i < PropertyNames.Length; i++)
            {
                var name = PropertyNames[i];
                options.Set(name, connection.GetConnectionProperty(name));
            }

            // Username is only a fallback: it fills User when User is empty and never replaces a
            // non-empty User.
            var userName = connection.GetConnectionProperty("Username");
            if (StringUtils.IsNullOrEmpty(options.Get("User")) && !StringUtils.IsNullOrEmpty(userName))
            {
                options.Set("User", userName);
            }
            options.Set("location", ((NativeConnection)connection).GetLocation());
            // Runs before TypeDetectionScheme is parsed further down, so that parsing sees "infer"
            // instead of "doctype".
            ApplyInferDefault(connection, options);
            if (StringUtils.IsNullOrEmpty(options.Get("Server")))
            {
                throw new CouchbaseException("Couchbase", "Must specify Server before connecting to Couchbase");
            }

            // The service keeps its original casing. The cloud port logic below compares it again
            // to pick which port to override.
            var service = options.Get("CouchbaseService");
            if (!(StringUtils.EqualsIgnoreCase(service, "n1ql") || StringUtils.EqualsIgnoreCase(service, "analytics")))
            {
                throw new CouchbaseException("Couchbase", "CouchbaseService must be either 'N1QL' or 'Analytics'");
            }

            var useTransactions = options.Get("UseTransactions");
            // An empty value is treated as "never". Each accepted spelling, in any case, is
            // replaced by the matching CouchbaseContext constant.
            if (StringUtils.IsNullOrEmpty(useTransactions) || StringUtils.EqualsIgnoreCase(useTransactions, "never"))
            {
                options.Set("UseTransactions", CouchbaseContext.NeverValue);
            }
            else if (StringUtils.EqualsIgnoreCase(useTransactions, "always"))
            {
                options.Set("UseTransactions", CouchbaseContext.AlwaysValue);
            }
            else if (StringUtils.EqualsIgnoreCase(useTransactions, "explicit"))
            {
                options.Set("UseTransactions", CouchbaseContext.ExplicitValue);
            }
            else
            {
                throw new CouchbaseException("Couchbase", "UseTransactions must be 'Never', 'Explicit' or 'Always'");
            }

            // Maps any casing to one canonical spelling. For example, "PERSISTTOMAJORITY" is
            // stored as "persistToMajority". An empty value becomes "none".
            var durability = options.Get("TransactionDurability");
            if (StringUtils.IsNullOrEmpty(durability) || StringUtils.EqualsIgnoreCase(durability, "none"))
            {
                options.Set("TransactionDurability", "none");
            }
            else if (StringUtils.EqualsIgnoreCase(durability, "majority"))
            {
                options.Set("TransactionDurability", "majority");
            }
            else if (StringUtils.EqualsIgnoreCase(durability, "majorityandpersistactive"))
            {
                options.Set("TransactionDurability", "majorityAndPersistActive");
            }
            else if (StringUtils.EqualsIgnoreCase(durability, "persisttomajority"))
            {
                options.Set("TransactionDurability", "persistToMajority");
            }
            else
            {
                throw new CouchbaseException("Couchbase", "Invalid TransactionDurability setting");
            }

            // With a comma-separated host list or cloud mode, the hidden _activeServer property
            // replaces Server when it is set. For example, "a,b" with _activeServer "b" gives "b".
            // Otherwise the configured value is kept.
            var isCloud = StringUtils.EqualsIgnoreCase(options.Get("ConnectionMode"), "cloud");
            var server = options.Get("Server");
            if (server.Contains(",") || isCloud)
            {
                server = StringUtils.DefaultIfEmpty(connection.GetConnectionProperty("_activeServer"), server);
            }
            if (isCloud)
            {
                // In cloud mode, a non-empty _activePort overrides only the port of the selected
                // service: N1QLPort for n1ql, otherwise AnalyticsPort.
                var activePort = connection.GetConnectionProperty("_activePort");
                if (!StringUtils.IsNullOrEmpty(activePort))
                {
                    if (StringUtils.EqualsIgnoreCase(service, "n1ql"))
                    {
                        options.Set("N1QLPort", activePort);
                    }
                    else
                    {
                        options.Set("AnalyticsPort", activePort);
                    }
                }
            }

            if (server.StartsWith("https://"))
            {
                options.Set("UseSSL", "true");
                server = FamilyHelpers.SubstringFrom(server, "https://".Length);
            }
            else if (server.StartsWith("http://"))
            {
                options.Set("UseSSL", "false");
                server = FamilyHelpers.SubstringFrom(server, "http://".Length);
            }

            var authScheme = connection.GetConnectionProperty("AuthScheme");
            var clientCert = connection.GetConnectionProperty("SSLClientCert");
            var clientCertType = connection.GetConnectionProperty("SSLClientCertType");
            // An empty or "auto" scheme skips these checks. Each explicit scheme requires its own
            // credentials and blanks the options that belong to the other schemes.
            if (!StringUtils.IsNullOrEmpty(authScheme) && !StringUtils.EqualsIgnoreCase(authScheme, "auto"))
            {
                if (StringUtils.EqualsIgnoreCase(authScheme, "basic"))
                {
                    var user = options.Get("user");
                    var password = options.Get("password");
                    if (StringUtils.IsNullOrEmpty(user) || StringUtils.IsNullOrEmpty(password))
                    {
                        throw new CouchbaseException("Couchbase", "User and Password required for Basic AuthScheme");
                    }
                    options.Set("credentialsfile", "");
                    options.Set("sslclientcert", "");
                }
                else if (StringUtils.EqualsIgnoreCase(authScheme, "credentialsfile"))
                {
                    var credentialsFile = options.Get("credentialsfile");
                    if (StringUtils.IsNullOrEmpty(credentialsFile))
                    {
                        throw new CouchbaseException("Couchbase", "CredentialsFile required for CredentialsFile AuthScheme");
                    }
                    options.Set("user", "");
                    options.Set("password", "");
                    options.Set("sslclientcert", "");
                }
                else if (StringUtils.EqualsIgnoreCase(authScheme, "ssl"))
                {
                    if (!StringUtils.ToBoolean(options.Get("UseSSL"), false))
                    {
                        throw new CouchbaseException("Couchbase", "UseSSL must be true to use SSLCertificate AuthScheme");
                    }
                    if (StringUtils.IsNullOrEmpty(clientCert) || StringUtils.IsNullOrEmpty(clientCertType))
                    {
                        throw new CouchbaseException("Couchbase", "SSLClientCert and SSLClientCertType required for SSL AuthScheme");
                    }
                    options.Set("user", "");
                    options.Set("password", "");
                    options.Set("credentialsfile", "");
                }
                else
                {
                    throw new CouchbaseException("Couchbase", "Unknown AuthScheme " + authScheme);
                }
            }

            // This check applies whatever the AuthScheme is, including empty or auto.
            var useSsl = StringUtils.ToBoolean(options.Get("UseSSL"), false);
            if (!StringUtils.IsNullOrEmpty(clientCert) && !useSsl)
            {
                throw new CouchbaseException("Couchbase", "You must enable UseSSL if you want to use client certificate authentication");
            }

            // Server is written back only after prefix stripping and active-server substitution.
            options.Set("Server", server);
            // Only the text after the first colon is tested. "host:8091" throws, while "host:abc"
            // passes through unchanged.
            var colonIndex = server.IndexOf(':');
            if (colonIndex != -1)
            {
                var port = FamilyHelpers.SubstringFrom(server, colonIndex + 1);
                if (StringUtils.IsNumeric(port))
                {
                    throw new CouchbaseException("Couchbase", "The server option cannot contain a port. Please set a port using the AnalyticsPort, N1QLPort or WebConsolePort option instead.");
                }
            }
            // Compared with case-sensitive Equals on the raw option values.
            if (options.Get("FlavorSeparator").Equals(options.Get("ChildSeparator")))
            {
                throw new CouchbaseException("Couchbase", "ChildSeparator and FlavorSeparator must be different");
            }

            // Values that don't parse fall back to 100 and 1000. If RowScanDepth is 5000 and
            // PageSize is 1000, PageSize is raised to "5000". It is never lowered.
            var rowScanDepth = StringUtils.ToInt(options.Get("RowScanDepth"), 100);
            var pageSize = StringUtils.ToInt(options.Get("PageSize"), 1000);
            if (rowScanDepth > pageSize && rowScanDepth > 0)
            {
                options.Set("PageSize", string.Concat(rowScanDepth));
            }

            // "DocType=kind" splits into scheme "doctype" and field "kind". Without '=', the whole
            // value is lowercased and the field defaults to "doctype". The field keeps its
            // original case.
            var scheme = options.Get("TypeDetectionScheme");
            var equalsIndex = scheme.IndexOf("=");
            string docTypeField = null;
            string schemeName;
            if (equalsIndex == -1)
            {
                schemeName = scheme.ToLower();
            }
            else
            {
                schemeName = FamilyHelpers.SubstringRange(scheme, 0, equalsIndex).ToLower();
                docTypeField = FamilyHelpers.SubstringFrom(scheme, equalsIndex + 1);
            }
            // The lowercased name is stored before it is validated, so an unknown scheme is
            // already in options when the exception below is thrown.
            options.Set("TypeDetectionScheme", schemeName);
            if (schemeName.Equals("doctype"))
            {
                options.Set("doctypefield", docTypeField == null ? "doctype" : docTypeField);
            }
            if (!(schemeName.Equals("doctype") || schemeName.Equals("infer") || schemeName.Equals("rowscan") || schemeName.Equals("none")))
            {
                throw new CouchbaseException("Couchbase", "TypeDetectionScheme must be DocType, Infer, RowScan or None");
            }

            // An empty TableSupport counts as Full. Any other support level forces
            // IgnoreChildAggregates to false.
            var tableSupport = StringUtils.DefaultIfEmpty(options.Get("TableSupport"), "Full");
            if (!StringUtils.EqualsIgnoreCase(tableSupport, "full"))
            {
                options.Set("IgnoreChildAggregates", "false");
            }
            // An unparseable value counts as true here. In that case FlattenArrays is set to "0",
            // overriding the copied setting.
            var ignoreChildAggregates = StringUtils.ToBoolean(options.Get("IgnoreChildAggregates"), true);
            if (ignoreChildAggregates)
            {
                options.Set("FlattenArrays", "0");
            }

            // All four flags are reset to false first, so only the types listed in
            // StrictComparison end up true.
            options.Set(CouchbaseContext.StrictCompareBooleanSetting, "false");
            options.Set(CouchbaseContext.StrictCompareDateSetting, "false");
            options.Set(CouchbaseContext.StrictCompareNumberSetting, "false");
            options.Set(CouchbaseContext.StrictCompareStringSetting, "false");
            // Empty entries are skipped, so "number,,date" is accepted. Entries are not trimmed,
            // so "number, date" throws on " date".
            var strictTypes = StringUtils.Split(options.Get("StrictComparison"), ',');
            for (int i = 0; i < strictTypes.Length; i++)
            {
                var strictType = strictTypes[i];
                if (strictType.Equals(""))
                {
                    continue;
                }
                var lowered = strictType.ToLower();
                if (lowered.Equals("boolean"))
                {
                    options.Set(CouchbaseContext.StrictCompareBooleanSetting, "true");
                }
                else if (lowered.Equals("date"))
                {
                    options.Set(CouchbaseContext.StrictCompareDateSetting, "true");
                }
                else if (lowered.Equals("number"))
                {
                    options.Set(CouchbaseContext.StrictCompareNumberSetting, "true");
                }
                else if (lowered.Equals("string"))
                {
                    options.Set(CouchbaseContext.StrictCompareStringSetting, "true");
                }
                else
                {
                    throw new CouchbaseException("Couchbase", "Unsupported strict type specification: " + strictType);
                }
            }

            // Runs last, after every option has been normalized. The same connection object that
            // came from the context is returned.
            ConnectionCapabilities.Apply(options, connection);
            var result = connection;
            return result;
        }
    }
}
