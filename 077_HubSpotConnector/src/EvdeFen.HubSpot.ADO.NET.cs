/*
 * Keeps the state of one connector connection and answers property, credential, provider-list and
 * metadata requests for it. Connection properties live in one dictionary. Reads normalise the key
 * first, and a few special names fall back to computed values when no entry is stored.
 * OpenConnection and CloseConnection each run inside a trace scope and log what happened. Open can
 * then verify the link through the data-access layer, and a failed open closes the connection
 * again. The catalog and schema listings either ask the metadata source and filter by
 * comma-separated patterns, or build a single current entry and merge in entries from user-defined
 * views. The other metadata methods each set a query-options object and hand off to shared
 * helpers.
 */
namespace HubSpotConnector
{
    using System;

    using System.Data.SqlTypes;
    using System.Transactions;
    using System.Text.RegularExpressions;

    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Contexts;

    using EvdeFen.Sql;

    using System.ComponentModel.Design;

    public partial class DataConnection : BaseConnection, EvdeFen.Sql.IDataConnection, IMetadataProvider {
	public static object SyncRoot = new object();
        private static long counter = 0;
        /// <summary>
        /// Static default built by OR-ing individual CapabilityFlags bits. It is shared by every
        /// instance and can be reassigned, because it is neither readonly nor const.
        /// </summary>
        public static UInt32 DefaultFlags = CapabilityFlags.O | CapabilityFlags.Y | CapabilityFlags.I | CapabilityFlags.v | CapabilityFlags.m | CapabilityFlags.P | CapabilityFlags.H | CapabilityFlags.w | CapabilityFlags.u;
        private static LookupDictionary<string, bool> flagCache;
        private static object staticLock = new object();
        private static object initLock = new object();
        private static bool initialized = false;
	protected internal MetadataBuilder MetadataReader;
	/// <summary>
	/// Property store for this connection. GetRawProperty and LookupProperty pass the name through
	/// StringHelper.jN before ContainsKey, so entries only match if they were stored under that
	/// same normalised form.
	/// </summary>
	protected internal LookupDictionary<string, object> ConnectionProperties = new LookupDictionary<string, object>();
	protected internal ConnectionStringBuilder ConnectionBuilder = new ConnectionStringBuilder();
	private string productInfo = ProductInfo.n();
	private string queryIdHeader = "Q-Id";
	/// <summary>
	/// Set once in the constructor from Kh(). GetRawProperty and LookupProperty return it for the
	/// "_userconnection" name when no entry with that name is stored.
	/// </summary>
	private string userConnectionId = null;
	protected internal DataConnection.ConnectionOptions Options = null;
	/// <summary>
	/// Read by IsOpen, GetCatalogName and GetSchemaName. CloseConnection runs its shutdown calls
	/// only while this is true, and SetConnectionProperty rejects ordinary names while it is true.
	/// </summary>
	private bool isOpen = false;
	public int ActiveCommands = -1;
	private PoolManager poolManager;
	private IDataAccess dataAccess;
	private Dialect dialect;
	private ILogger logger;
	private string connectionTag;
        private string connectionDescription;
	private IConnectionMessageSink messageSink = null;
	private StatementInfo schemaAccessor;
	private RecordParser catalogAccessor;
	private CacheDriver cacheDriver;
        private ConnectionProperties cacheProperties;
	private ITransformEvents transformEvents;
	private RebuildOptions rebuildOptions;
        /// <summary>
        /// Starts with every bit set. The constructor assigns the same value again.
        /// </summary>
        private UInt32 capabilityFlags = UInt32.MaxValue;
	private StatementMetadata statementMetadata = null;
	private ProviderCore providerCore;
	private DataAdapter primaryAdapter = null;
	private DataAdapter secondaryAdapter = null;
	private DataAdapter auxiliaryAdapter = null;
	private global::ConnectionProperties connectionSettings = null;
	private StatementCache statementCache = null;
	private ResultCache resultCache = null;
	private SessionState sessionState = null;
	private ResultFilters resultFilters = null;
	private bool stateFlag = false;
	private PropertyGroup propertyGroup = null;
	private ITableTypeExtension tableTypeExtension = null;
	private CredentialProvider credentialProvider = null;
	private SourceDataTimeFormats sourceDataTimeFormats;
	/// <summary>
	/// catalogName and schemaName, when non-null, take priority in GetCatalogName and
	/// GetSchemaName. When they are null, those getters compute the value on each call.
	/// </summary>
	private string defaultCatalogName;
	private string defaultSchemaName;
	private string resolvedCatalog;
	private string catalogName;
	private string schemaName;
	private string resolvedSchema;
	private string[] cachedNames = null;
        private static LogWriter2 defaultLogger = null;
	/// <summary>
	/// GetOptionalProvider returns the shared defaultFactory only while this is true.
	/// </summary>
	private bool useFactory = false;
	private ConnectionStatistics statistics = null;
	private TransactionState transactionState = null;
	private CacheSettings cacheSettings;
        internal ConnectionMode ReadMode = ConnectionMode.btx;
        internal ConnectionMode WriteMode = ConnectionMode.O;
        private TableNameSet tableNames = null;
        /// <summary>
        /// Static, so SetDefaultFactory changes the optional provider for every connection whose
        /// useFactory is true.
        /// </summary>
        private static ProviderFactory defaultFactory = null;

	private bool readOnly = false;
        private IMetadataProvider metadataProvider = null;
        private SessionHandle sessionHandle = null;
        private QueryLimiter queryLimiter;

	/// <summary>
	/// Static and readonly: one table is shared by all connections for the life of the process.
	/// </summary>
	private static readonly LookupDictionary<string, TokenStoreEntry[]> tokenStoreEntries = new LookupDictionary<string, TokenStoreEntry[]>();
	/// <summary>
	/// Per-instance pattern that matches runs of one or more whitespace characters.
	/// </summary>
	private Regex whitespace = new Regex("\\s+");

        /// <summary>
        /// The cast to string picks the string constructor explicitly for the null argument.
        /// </summary>
        public DataConnection() : this((string)null) {
        }

        /// <summary>
        /// Only builds helpers and stores the connection string in ConnectionBuilder through V.
        /// Nothing is opened here. MetadataBuilder and ProviderCore receive this instance before
        /// its options exist, and the logger comes from LoggerFactory.C().
        /// </summary>
        public DataConnection(string connectionString) {
	    this.userConnectionId = Kh();
	    this.MetadataReader = new MetadataBuilder(this);
	    this.providerCore = new ProviderCore(this);
	    this.statementMetadata = null;
	    this.ConnectionBuilder.V(connectionString);
	    this.Options = new DataConnection.ConnectionOptions();
	    this.capabilityFlags = uint.MaxValue;
	    this.tableNames = null;
	    this.logger = LoggerFactory.C();
	    this.statistics = new ConnectionStatistics();
        }

	/// <summary>
	/// An explicitly stored catalogName wins. Otherwise BB is called with the current open state
	/// each time, and its result is not cached.
	/// </summary>
	public string GetCatalogName() {
	    string name;
	    bool notSet = this.catalogName == null;
	    if (!notSet) {
		name = this.catalogName;
	    } else {
		name = this.BB(this.isOpen);
	    }
	    return name;
	}

	/// <summary>
	/// Same pattern as GetCatalogName: a stored schemaName wins, otherwise Br is called with
	/// isOpen.
	/// </summary>
	public string GetSchemaName() {
	    string name;
	    bool notSet = this.schemaName == null;
	    if (!notSet) {
		name = this.schemaName;
	    } else {
		name = this.Br(this.isOpen);
	    }
	    return name;
	}

        public bool IsOpen() {
	    bool open = this.isOpen;
	    return open;
	}

	/// <summary>
	/// Deletes entries while walking the property keys. When Qj(prefix) is true every key is
	/// removed; otherwise only keys that start with prefix (case-sensitive, ordinal StartsWith
	/// rules of string) are removed.
	/// </summary>
	protected internal void RemoveProperties(string prefix) {
	    MapEntryEnumerator keys = this.ConnectionProperties.C();
	    while (keys.SU()) {
		string key = (string)keys.Sf();
		bool keep = !StringHelper.Qj(prefix) && !key.StartsWith(prefix);
		if (!keep) {
		    this.ConnectionProperties.t(key);
		}
	    }
	}

	/// <summary>
	/// Order matters. The trace scope is started, the open call runs and success or failure is
	/// logged, then the scope is disposed. Only after that do TF and the optional verification run,
	/// so their exceptions are not wrapped or logged by this method.
	/// </summary>
	public virtual void OpenConnection() {
	    ConnectionScope scope = TraceManager.J.t(OperationNames.S + ".connect");
	    try {
		scope.k();
		// Suffix appended to the log lines. It stays empty unless ConnectionBuilder.L() passes the
		// Qj check; for example, a value "Pro" gives " Edition: [Pro].".
		String edition = "";
		bool hasEdition = !StringHelper.Qj(this.ConnectionBuilder.L());
		if (hasEdition) {
		    edition = " " + MessageFormatter.C("Edition: [{0}].", new object[] { this.ConnectionBuilder.L() });
		}
		try {
		    // This is the only statement covered by the failure handler. Any exception here is
		    // logged at level 0 together with the connection string and the two log-setting names.
		    // The half-opened connection is then closed before the error is rethrown, wrapped with
		    // ErrorSource.CORE.
		    this.tP(this.WT().u());
		} catch (Exception error) {
		    this.aP(0, LogModule.J, "Failed to open {0} connection. Version: [{1}].{2}", new object[] { "HubSpot", "25.0.9434.0", edition });
		    this.aP(0, LogModule.J, "Connection String: {0}", new object[] { this.To() });
		    this.ta("EVDEFEN_LOG_FILE");
		    this.ta("EVDEFEN_LOG_VERBOSITY");
		    // CloseConnection runs its shutdown steps only when isOpen is already true. Either way
		    // it logs a close message and replaces the logger, so a failed open always leaves a
		    // fresh logger behind.
		    this.CloseConnection();
		    throw ErrorHelper.ww(error, ErrorSource.CORE);
		}
		this.aP(1, LogModule.J, MessageFormatter.C("Opened {0} connection. Version: {1}. Git: {2}.", new object[] { "HubSpot", "25.0.9434.0", "a0dac3ac7e11e8372df73673f1cac90112f25a3a" }) + edition, new object[0]);
		this.aP(1, LogModule.J, MessageFormatter.C("Connection String: {0}", new object[] { this.To() }), new object[0]);
		this.ta("EVDEFEN_LOG_FILE");
		this.ta("EVDEFEN_LOG_VERBOSITY");
		// Each string from StringHelper.o(3) becomes its own level-1 log entry after the success
		// messages.
		string[] lines = StringHelper.o(3);
		for (int i = 0; i < lines.Length; i++) {
		    string line = lines[i];
		    this.aP(1, LogModule.J, line, new object[0]);
		}
	    } finally {
		bool hasScope = scope != null;
		if (hasScope) {
		    scope.Dispose();
		}
	    }
	    // TF runs outside the trace scope, after the scope has been disposed.
	    this.TF();
	    // ConnectOnOpen defaults to false, so VerifyConnection only runs when the property parses
	    // as true.
	    bool skipVerify = !this.GetBoolProperty("ConnectOnOpen", false);
	    if (!skipVerify) {
		this.VerifyConnection();
	    }
	}

	/// <summary>
	/// Safe to call on a connection that is not open: hG and TD are skipped, but "Closed" is still
	/// logged and the logger is still swapped. A failure in hG or TD is logged at level 1 and
	/// rethrown wrapped with CORE, and in that case the logger is not replaced.
	/// </summary>
	public virtual void CloseConnection() {
	    ConnectionScope scope = TraceManager.J.t(OperationNames.S + ".disconnect");
	    try {
		try {
		    bool open = this.isOpen;
		    if (open) {
			this.hG();
			this.TD();
		    }
		} catch (Exception error) {
		    this.aP(1, LogModule.J, "Failed to close {0} connection. {1}", new object[] { "HubSpot", StringHelper.kP(error) });
		    throw ErrorHelper.ww(error, ErrorSource.CORE);
		}
		this.aP(1, LogModule.J, MessageFormatter.C("Closed {0} connection", new object[] { "HubSpot" }), new object[0]);
		bool hasLogger = this.logger != null;
		if (hasLogger) {
		    bool closeable = this.logger is CloseableLogger;
		    if (closeable) {
			((CloseableLogger)this.logger).aa();
		    }
		    // The logger is replaced even when it is not a CloseableLogger, so each close leaves a
		    // new LoggerFactory.C() instance in place.
		    this.logger = LoggerFactory.C();
		}
	    } finally {
		bool hasScope = scope != null;
		if (hasScope) {
		    scope.Dispose();
		}
	    }
	}

	/// <summary>
	/// Uses the access object from fG and calls TestConnection on it. A failure is logged at level
	/// 2 under LogModule.t and rethrown wrapped with CORE.
	/// </summary>
	public virtual void VerifyConnection() {
	    IDataAccess access = this.fG();
	    try {
		access.TestConnection();
	    } catch (Exception error) {
		this.logger.Log(2, LogModule.t, error);
		throw ErrorHelper.ww(error, ErrorSource.CORE);
	    }
	}

	/// <summary>
	/// Walks the access chain starting at fa() through GetNext, calls r on the first node that is a
	/// UB, and stops there. Any exception, including one from r, is rethrown wrapped with CORE.
	/// </summary>
	public void ReleaseChain() {
	    IDataAccess access = this.fa();
	    try {
		while (access.GetNext() != null) {
		    bool releasable = access is UB;
		    if (releasable) {
			((UB)access).r();
			break;
		    }
		    access = access.GetNext();
		}
	    } catch (Exception error) {
		throw ErrorHelper.ww(error, ErrorSource.CORE);
	    }
	}

	private bool IsExternalToken(string value) {
	    bool external = !StringHelper.Qj(value) && StringHelper.bb(value, "externalToken://", true);
	    return external;
	}

        private string GetExternalTokenLocation() {
            string sourceName = null;
            string location = null;
            // CustomTokenStores is read as pairs: each even slot holds a store key and the
            // following odd slot holds the connection-property name. Only the property names are
            // used here.
            string[] stores = this.tN(DbOptions.CustomTokenStores);
            bool hasStores = stores != null;
            if (hasStores) {
                for (int i = 0; i < stores.Length; i = i + 2) {
                    string propertyName = stores[i + 1];
                    // Store properties are read through GetStringProperty, which has no
                    // "_defaultlocation" fallback. The two named properties below go through
                    // GetConnectionProperty instead.
                    string value = this.GetStringProperty(propertyName);
                    bool external = this.IsExternalToken(value);
                    if (external) {
                        bool unset = StringHelper.Qj(location);
                        if (unset) {
                            sourceName = propertyName;
                            location = value;
                        } else {
                            bool same = location.Equals(value);
                            if (!same) {
                                throw ErrorFactory.C(ErrorSource.INIT, 327683, "externalToken:// properties '{0}' and '{1}' have different values", new object[] { sourceName, propertyName });
                            }
                        }
                    }
                }
            }
            string credentials = this.GetConnectionProperty("credentialslocation");
            bool credentialsExternal = this.IsExternalToken(credentials);
            if (credentialsExternal) {
                bool unset = StringHelper.Qj(location);
                if (unset) {
                    sourceName = "credentialslocation";
                    location = credentials;
                } else {
                    bool same = location.Equals(credentials);
                    if (!same) {
                        throw ErrorFactory.C(ErrorSource.INIT, 327683, "externalToken:// properties '{0}' and '{1}' have different values", new object[] { sourceName, "credentialslocation" });
                    }
                }
            }
            string oauthSettings = this.GetConnectionProperty("OAuthSettingsLocation");
            bool oauthExternal = this.IsExternalToken(oauthSettings);
            if (oauthExternal) {
                bool unset = StringHelper.Qj(location);
                if (unset) {
                    sourceName = "OAuthSettingsLocation";
                    location = oauthSettings;
                } else {
                    bool same = location.Equals(oauthSettings);
                    if (!same) {
                        throw ErrorFactory.C(ErrorSource.INIT, 327683, "externalToken:// properties '{0}' and '{1}' have different values", new object[] { sourceName, "OAuthSettingsLocation" });
                    }
                }
            }
            return StringHelper.ov(location, "");
        }

	private CredentialProvider CreateCredentialProvider() {
	    LookupDictionary<string, string> locations = new LookupDictionary<string, string>();
	    string[] stores = this.tN(DbOptions.CustomTokenStores);
	    bool hasStores = stores != null;
	    if (hasStores) {
		for (int i = 0; i < stores.Length; i = i + 2) {
		    string propertyName = stores[i + 1];
		    string value = this.GetConnectionProperty(propertyName);
		    bool hasValue = !StringHelper.Qj(value);
		    if (hasValue) {
			locations.t(stores[i], value);
		    }
		}
	    }
	    string credentials = this.GetConnectionProperty("credentialslocation");
	    bool hasCredentials = !StringHelper.Qj(credentials);
	    if (hasCredentials) {
		locations.t("credentials", credentials);
	    }
	    string oauthSettings = this.GetConnectionProperty("OAuthSettingsLocation");
	    bool hasOAuth = !StringHelper.Qj(oauthSettings);
	    if (hasOAuth) {
		locations.t("oauth", oauthSettings);
	    }
	    CredentialProvider provider = new TokenStoreProvider(this, locations);
	    return provider;
	}

        /// <summary>
        /// Returns the stored field as it is. It is not built on demand, and
        /// CreateCredentialProvider does not fill it.
        /// </summary>
        public CredentialProvider GetCredentialProvider() {
	    CredentialProvider provider = this.credentialProvider;
	    return provider;
	}

	/// <summary>
	/// Returns null unless useFactory is set. Otherwise it returns whatever static factory was last
	/// given to SetDefaultFactory, which may itself be null.
	/// </summary>
	public OptionalProvider GetOptionalProvider() {
	    OptionalProvider provider = this.useFactory ? defaultFactory : null;
	    return provider;
	}

        /// <summary>
        /// Static assignment with no locking; the last call wins for all connections.
        /// </summary>
        public static void SetDefaultLogger(LogWriter2 writer) {
            defaultLogger = writer;
        }

	public static void SetDefaultFactory(ProviderFactory factory) {
	    defaultFactory = factory;
	}

        /// <summary>
        /// Reads from the source name that LocationSource.L() returns. If Qj treats that name as
        /// empty, an empty list is returned and ReadProviders is not called.
        /// </summary>
        public static ItemList<ProviderDescriptor> LoadDefaultProviders() {
	    string source = LocationSource.L();
	    bool hasSource = !StringHelper.Qj(source);
	    ItemList<ProviderDescriptor> providers;
	    if (!hasSource) {
		providers = new ItemList<ProviderDescriptor>();
	    } else {
		providers = DataConnection.ReadProviders(source);
	    }
	    return providers;
	}

	/// <summary>
	/// A source for which Qj is true is replaced by "ado". Each record row becomes one descriptor,
	/// but only when column 8 parses as true; rows where it is missing or false are skipped.
	/// </summary>
	public static ItemList<ProviderDescriptor> ReadProviders(string source) {
	    bool hasSource = !StringHelper.Qj(source);
	    if (!hasSource) {
		source = "ado";
	    }
	    ItemList<ProviderDescriptor> providers = new ItemList<ProviderDescriptor>();
	    ProviderRecord record = ConnectionKind.V(source);
	    // d() advances to the next row and is called before each row is read. A null record gives
	    // an empty list.
	    for (bool more = record != null && record.d(); more; more = record.d()) {
		string flagText = record.X(6);
		string firstText = record.X(11);
		string secondText = record.X(10);
		string enabledText = record.X(8);
		bool enabled = StringHelper.oh(enabledText, false);
		if (enabled) {
		    bool flag = false;
		    bool hasFlag = !StringHelper.Qj(flagText);
		    if (hasFlag) {
			try {
			    // Parse exceptions are swallowed on purpose, so bad text in a column keeps that
			    // column's default instead of rejecting the row. Empty column text keeps the
			    // defaults: false, 255 and 65535.
			    flag = StringHelper.ob(flagText, false);
			} catch (Exception) {
			}
		    }
		    int firstValue = 255;
		    bool hasFirst = !StringHelper.Qj(firstText);
		    if (hasFirst) {
			try {
			    firstValue = StringHelper.ok(firstText, 255);
			} catch (Exception) {
			}
		    }
		    int secondValue = 65535;
		    bool hasSecond = !StringHelper.Qj(secondText);
		    if (hasSecond) {
			try {
			    secondValue = StringHelper.ok(secondText, 255);
			} catch (Exception) {
			}
		    }
		    // The constructor takes record columns in the order 0, 7, 1, 2, 3, 5, 4, 15, 16, 17,
		    // then the three parsed values. The column numbers do not follow the parameter order.
		    providers.Add(new ProviderDescriptor(record.X(0), record.X(7), record.X(1), record.X(2), record.X(3), record.X(5), record.X(4), record.X(15), record.X(16), record.X(17), flag, firstValue, secondValue));
		}
	    }
	    return providers;
	}

	/// <summary>
	/// Sorts the list in place with ProviderDescriptor.V before copying it into an array. An empty
	/// result gives a zero-length array, not null.
	/// </summary>
	public static ProviderDescriptor[] GetProviderArray(string source) {
	    ItemList<ProviderDescriptor> providers = DataConnection.ReadProviders(source);
	    bool isEmpty = providers == null || providers.Eh() == 0;
	    ProviderDescriptor[] result;
	    if (isEmpty) {
		result = new ProviderDescriptor[0];
	    } else {
		providers.z(new Comparison<ProviderDescriptor>(ProviderDescriptor.V));
		result = providers.m(typeof(ProviderDescriptor));
	    }
	    return result;
	}

	/// <summary>
	/// When multiple catalogs are supported (the option, or ConnectionBuilder.m()), the metadata
	/// source is asked and the result is optionally filtered. Otherwise the method builds one entry
	/// for the current catalog and merges in catalogs found through the user-defined views. If
	/// Options.L is false it returns an empty array.
	/// </summary>
	public CatalogInfo[] GetCatalogs() {
	    bool multipleCatalogs = this.GQ(DbOptions.SupportsMultipleCatalogs, false) || this.ConnectionBuilder.m();
	    CatalogInfo[] result;
	    if (multipleCatalogs) {
		CatalogInfo[] catalogs;
		catalogs = this.hz().GetCatalogs();
		bool noFilter = StringHelper.Qj(this.Options.bmk);
		if (!noFilter) {
		    // Options.bmk holds comma-separated patterns. A catalog is kept for each pattern that
		    // oE accepts, because the inner loop does not stop after the first match.
		    string[] patterns = StringHelper.ml(this.Options.bmk, ",");
		    CatalogList filtered = new CatalogList();
		    for (int i = 0; i < catalogs.Length; i++) {
			CatalogInfo catalog = catalogs[i];
			for (int j = 0; j < patterns.Length; j++) {
			    bool matches = StringHelper.oE(patterns[j], catalog.GetCatalogName());
			    if (matches) {
				filtered.H(catalog);
			    }
			}
		    }
		    result = filtered.q();
		} else {
		    result = catalogs;
		}
	    } else {
		// Options.C receives this connection before Options.L is read. The same call comes before
		// the flags read in GetSchemas.
		this.Options.C(this);
		bool noCatalogs = !this.Options.L;
		if (!noCatalogs) {
		    CatalogInfo[] single = new CatalogInfo[1];
		    single[0] = new CatalogInfo(this.GetCatalogName(), null);
		    CatalogInfo[] catalogs = single;
		    CatalogInfo[] extra = null;
		    // The view lookup is skipped when ConnectionBuilder.m() is true or when Qj(WD()) is
		    // true.
		    bool skipViews = this.ConnectionBuilder.m() || StringHelper.Qj(this.WD());
		    if (!skipViews) {
			MetadataQuery query = new MetadataQuery(this, null);
			// UserDefinedViewsStore is looked up once to test it and again to use it. When it is
			// absent, only the filter from WD() is added to the query.
			bool hasStore = this.LookupProperty("UserDefinedViewsStore") != null;
			if (hasStore) {
			    object store = this.LookupProperty("UserDefinedViewsStore");
			    query.t(new UserViewsStore(this, store));
			}
			query.t(MetadataFilter.C(this, this.WD()));
			bool hasResults = query.m();
			if (hasResults) {
			    extra = query.X();
			}
		    }
		    bool hasExtra = extra != null;
		    if (hasExtra) {
			CatalogList merged = new CatalogList(catalogs);
			for (int i = 0; i < extra.Length; i++) {
			    CatalogInfo catalog = extra[i];
			    // Catalogs from the views whose name s() finds already in the list (a result other
			    // than -1) are dropped, so the current catalog is never listed twice.
			    bool exists = merged.s(catalog.GetCatalogName()) != -1;
			    if (!exists) {
				merged.H(catalog);
			    }
			}
			result = merged.q();
		    } else {
			result = catalogs;
		    }
		} else {
		    result = new CatalogInfo[0];
		}
	    }
	    return result;
	}

	/// <summary>
	/// catalog is the caller's filter. When the source does not support meta-query filters, an
	/// empty filter is replaced by the current catalog name, as long as that name passes the Qj
	/// check; for example, null with current catalog "main" becomes "main".
	/// </summary>
	public SchemaInfo[] GetSchemas(string catalog) {
	    string catalogFilter = catalog;
	    bool supportsFilter = this.ty(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter);
	    if (!supportsFilter) {
		bool keepCatalog = !StringHelper.Qj(catalogFilter) || StringHelper.Qj(this.GetCatalogName());
		if (!keepCatalog) {
		    catalogFilter = this.GetCatalogName();
		}
	    }
	    bool multipleSchemas = this.GQ(DbOptions.SupportsMultipleSchemas, false) || this.ConnectionBuilder.m();
	    SchemaInfo[] result;
	    if (multipleSchemas) {
		bool noCatalogFilter = StringHelper.Qj(this.Options.bmk);
		SchemaInfo[] schemas;
		if (!noCatalogFilter) {
		    // With a catalog pattern list set, schemas are gathered per catalog that Ba returns
		    // for the filter, so the bmk patterns also restrict the schema listing.
		    CatalogInfo[] catalogs = this.Ba(catalogFilter);
		    SchemaList collected = new SchemaList();
		    for (int i = 0; i < catalogs.Length; i++) {
			CatalogInfo info = catalogs[i];
			collected.m(this.hz().GetSchemas(info.GetCatalogName()));
		    }
		    schemas = collected.X();
		} else {
		    schemas = this.hz().GetSchemas(catalogFilter);
		}
		bool noSchemaFilter = StringHelper.Qj(this.Options.bml);
		if (!noSchemaFilter) {
		    // Options.bml works like bmk but is matched against schema names.
		    string[] patterns = StringHelper.ml(this.Options.bml, ",");
		    SchemaList filtered = new SchemaList();
		    for (int i = 0; i < schemas.Length; i++) {
			SchemaInfo schema = schemas[i];
			for (int j = 0; j < patterns.Length; j++) {
			    bool matches = StringHelper.oE(patterns[j], schema.GetSchemaName());
			    if (matches) {
				filtered.H(schema);
			    }
			}
		    }
		    result = filtered.X();
		} else {
		    result = schemas;
		}
	    } else {
		this.Options.C(this);
		string currentSchema = this.GetSchemaName();
		// When Options.y is set, the current schema name is passed through StringHelper.jX first.
		currentSchema = this.Options.y ? StringHelper.jX(currentSchema) : currentSchema;
		SchemaInfo[] single = new SchemaInfo[1];
		// The single entry carries the catalog filter only when Options.L is true and the schema
		// name only when Options.bmi is true; otherwise those parts are null.
		single[0] = new SchemaInfo(!this.Options.L ? null : catalogFilter, !this.Options.bmi ? null : currentSchema, null);
		SchemaInfo[] schemas = single;
		SchemaInfo[] extra = null;
		bool skipViews = this.ConnectionBuilder.m() || StringHelper.Qj(this.WD());
		if (!skipViews) {
		    MetadataQuery query = new MetadataQuery(this, null);
		    bool hasStore = this.LookupProperty("UserDefinedViewsStore") != null;
		    if (hasStore) {
			object store = this.LookupProperty("UserDefinedViewsStore");
			query.t(new UserViewsStore(this, store));
		    }
		    query.t(MetadataFilter.C(this, this.WD()));
		    bool hasResults = query.m();
		    if (hasResults) {
			extra = query.o();
		    }
		}
		bool hasExtra = extra != null;
		if (hasExtra) {
		    SchemaList merged = new SchemaList(schemas);
		    for (int i = 0; i < extra.Length; i++) {
			SchemaInfo schema = extra[i];
			// Duplicates from the views are detected by catalog and schema name together, so the
			// same schema name under another catalog is still added.
			bool exists = merged.t(schema.GetCatalogName(), schema.GetSchemaName()) != -1;
			if (!exists) {
			    merged.H(schema);
			}
		    }
		    result = merged.X();
		} else {
		    result = schemas;
		}
	    }
	    return result;
	}

        public virtual TableInfo[] GetTables(string catalog, string schema, string table) {
	    TableQueryOptions options = new TableQueryOptions();
	    options.y = false;
	    options.I = true;
	    options.D = false;
	    options.h = false;
	    ITableTypeExtension extension = this.Wo();
	    TableInfo[] tables = this.d(catalog, schema, table, extension.GetTableTypes(), options);
	    return tables;
	}

	public virtual TableInfo[] GetViews(string catalog, string schema, string table) {
	    TableQueryOptions options = new TableQueryOptions();
	    options.y = false;
	    options.I = true;
	    options.D = false;
	    options.h = false;
	    ITableTypeExtension extension = this.Wo();
	    TableInfo[] views = this.d(catalog, schema, table, extension.GetViewTypes(), options);
	    return views;
	}

	public virtual TableInfo[] GetAllTables(string catalog, string schema, string table) {
	    TableQueryOptions options = new TableQueryOptions();
	    options.y = false;
	    options.I = false;
	    options.D = false;
	    options.h = false;
	    TableInfo[] tables = this.d(catalog, schema, table, (string[])null, options);
	    return tables;
	}

	/// <summary>
	/// Plain column listing with flags w and o on. FindColumnsFiltered sets k on, w off, and takes
	/// o from its caller.
	/// </summary>
	public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) {
	    ColumnQueryOptions options = new ColumnQueryOptions();
	    options.k = false;
	    options.w = true;
	    options.o = true;
	    options.U = false;
	    ColumnInfo[] columns = this.C(catalog, schema, table, options);
	    return columns;
	}

	public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table) {
	    IndexQueryOptions options = new IndexQueryOptions();
	    options.E = false;
	    options.W = false;
	    options.T = false;
	    options.h = false;
	    IndexInfo[] indexes = this.ds(catalog, schema, table, options);
	    return indexes;
	}

	public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
	    PrimaryKeyQueryOptions options = new PrimaryKeyQueryOptions();
	    PrimaryKeyInfo[] keys = this.g(catalog, schema, table, options);
	    return keys;
	}

	public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
	    ProcedureQueryOptions options = new ProcedureQueryOptions();
	    options.c = false;
	    options.O = true;
	    options.H = false;
	    options.m = false;
	    SpInfo[] procedures = this.p(catalog, schema, procedure, options);
	    return procedures;
	}

	/// <summary>
	/// GetProcedureColumns and GetProcedureParameters differ only in flag V: true here, false in
	/// GetProcedureParameters.
	/// </summary>
	public virtual SpParameterInfo[] GetProcedureColumns(string catalog, string schema, string procedure) {
	    ProcedureParameterOptions options = new ProcedureParameterOptions();
	    options.S = false;
	    options.t = true;
	    options.V = true;
	    options.G = false;
	    SpParameterInfo[] parameters = this.Y(catalog, schema, procedure, options);
	    return parameters;
	}

	public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
	    ProcedureParameterOptions options = new ProcedureParameterOptions();
	    options.S = false;
	    options.t = true;
	    options.V = false;
	    options.G = false;
	    SpParameterInfo[] parameters = this.Y(catalog, schema, procedure, options);
	    return parameters;
	}

	/// <summary>
	/// Uses dr and dd with their own option types, not the p and Y helpers used by the procedure
	/// methods above.
	/// </summary>
	public virtual SpInfo[] GetStoredProcedures(string catalog, string schema, string procedure) {
	    ProcedureSearchOptions options = new ProcedureSearchOptions();
	    options.E = false;
	    options.W = true;
	    options.h = false;
	    SpInfo[] procedures = this.dr(catalog, schema, procedure, options);
	    return procedures;
	}

	public virtual SpParameterInfo[] GetSpParameters(string catalog, string schema, string procedure) {
	    ParameterSearchOptions options = new ParameterSearchOptions();
	    options.E = false;
	    options.W = true;
	    options.T = false;
	    SpParameterInfo[] parameters = this.dd(catalog, schema, procedure, options);
	    return parameters;
	}

        /// <summary>
        /// Calls the filtered variant with filtered = false.
        /// </summary>
        public SchemaTables FindTables(string catalog, string schema, string table) {
	    SchemaTables tables = this.FindTablesFiltered(catalog, schema, table, false);
	    return tables;
	}

	/// <summary>
	/// ExpandCatalogSchemas is read from this connection (default true). SortTables comes from the
	/// factory-wide baseOptions (default true), not from this connection's properties. Any error is
	/// rethrown wrapped as METADATA.
	/// </summary>
	public SchemaTables FindTablesFiltered(string catalog, string schema, string table, bool filtered) {
	    TableQueryOptions options = new TableQueryOptions();
	    options.y = this.GQ(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
	    options.I = filtered;
	    options.D = HubSpotFactory.baseOptions.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.SortTables, true);
	    try {
		ITableTypeExtension extension = this.Wo();
		return new SchemaTables(this.d(catalog, schema, table, extension.GetTableTypes(), options));
	    } catch (Exception error) {
		throw ErrorHelper.ww(error, ErrorSource.METADATA);
	    }
	}

	public SchemaTables FindViews(string catalog, string schema, string table) {
	    SchemaTables views = this.FindViewsFiltered(catalog, schema, table, false);
	    return views;
	}

	/// <summary>
	/// Same as FindTablesFiltered, except that the extension's view types are requested.
	/// </summary>
	public SchemaTables FindViewsFiltered(string catalog, string schema, string table, bool filtered) {
	    TableQueryOptions options = new TableQueryOptions();
	    options.y = this.GQ(DbOptions.ExpandCatalogSchemas, true);
	    options.I = filtered;
	    options.D = HubSpotFactory.baseOptions.GetConfigAsBoolean(DbOptions.SortTables, true);
	    try {
		ITableTypeExtension extension = this.Wo();
		return new SchemaTables(this.d(catalog, schema, table, extension.GetViewTypes(), options));
	    } catch (Exception error) {
		throw ErrorHelper.ww(error, ErrorSource.METADATA);
	    }
	}

	/// <summary>
	/// Hands the work to w with false as the final argument, without wrapping errors.
	/// </summary>
	public TableCollection FindTableSet(string catalog, string schema, string table) {
	    TableCollection tables = this.w(catalog, schema, table, false);
	    return tables;
	}

	/// <summary>
	/// FindProcedureSet and FindProcedureSetRaw differ only in flag V (true here, false in the Raw
	/// form). Errors from either are wrapped as METADATA.
	/// </summary>
	public ProcedureResult FindProcedureSet(string catalog, string schema, string procedure) {
	    ProcedureParameterOptions options = new ProcedureParameterOptions();
	    options.S = true;
	    options.t = false;
	    options.V = true;
	    try {
		return new ProcedureResult(this.Y(catalog, schema, procedure, options));
	    } catch (Exception error) {
		throw ErrorHelper.ww(error, ErrorSource.METADATA);
	    }
	}

	public ProcedureResult FindProcedureSetRaw(string catalog, string schema, string procedure) {
	    ProcedureParameterOptions options = new ProcedureParameterOptions();
	    options.S = true;
	    options.t = false;
	    options.V = false;
	    try {
		return new ProcedureResult(this.Y(catalog, schema, procedure, options));
	    } catch (Exception error) {
		throw ErrorHelper.ww(error, ErrorSource.METADATA);
	    }
	}

	/// <summary>
	/// Unlike FindTables and FindViews, this shortcut passes filtered = true.
	/// </summary>
	public PropertyGroup FindColumnsList(string catalog, string schema, string table) {
	    PropertyGroup columns = this.FindColumnsFiltered(catalog, schema, table, true);
	    return columns;
	}

	public PropertyGroup FindColumnsFiltered(string catalog, string schema, string table, bool filtered) {
	    // A non-null table name is passed through IdentifierEscaper.C before the lookup. Null is
	    // passed through unchanged.
	    table = table != null ? IdentifierEscaper.C(table) : table;
	    ColumnQueryOptions options = new ColumnQueryOptions();
	    options.k = true;
	    options.w = false;
	    options.o = filtered;
	    try {
		return new PropertyGroup(this.C(catalog, schema, table, options));
	    } catch (Exception error) {
		throw ErrorHelper.ww(error, ErrorSource.METADATA);
	    }
	}

	/// <summary>
	/// When no accessor is stored, a new RecordParser is returned on every call and is not kept.
	/// GetSchemaAccessor, by contrast, caches its object.
	/// </summary>
	public RecordParser GetCatalogAccessor() {
	    bool exists = this.catalogAccessor != null;
	    RecordParser accessor;
	    if (!exists) {
		accessor = new RecordParser(this);
	    } else {
		accessor = this.catalogAccessor;
	    }
	    return accessor;
	}

	/// <summary>
	/// Builds a data-access object for the cache database. The cache driver is created on first
	/// use, then the driver name and cache connection string from ff() are both required, each
	/// failing with CORE 327683 and a message naming the property. Settings are filled from KT()
	/// and this connection's properties. reuse selects GZ; otherwise k is used.
	/// </summary>
	public IRealDbDataAccess CreateCacheDataAccess(bool reuse) {
	    bool hasDriver = this.cacheDriver != null;
	    if (!hasDriver) {
		this.cacheDriver = new CacheDriver(this);
	    }
	    string driverName = this.ff().e();
	    bool driverSet = !StringHelper.Qj(driverName);
	    if (!driverSet) {
		throw ErrorFactory.C(ErrorSource.CORE, 327683, "No driver for the cache database was configured. Set this with the CacheDriver property.", new object[0]);
	    }
	    string cacheConnection = this.ff().d();
	    bool connectionSet = !StringHelper.Qj(cacheConnection);
	    if (!connectionSet) {
		throw ErrorFactory.C(ErrorSource.CORE, 327683, "The connection string to the cache was not configured. Set this with the CacheConnection property.", new object[0]);
	    }
	    ConnectionProperties settings = new ConnectionProperties();
	    CacheDriverInfo info = this.KT();
	    // Each value is concatenated with "" to make a string. In C# a bool becomes "True" or
	    // "False", so cgk = true is stored as "True".
	    this.mJ(settings, "storegmtdatetime", "" + info.cgk);
	    this.mJ(settings, "datetimestringformat", this.GetConnectionProperty("DateTimeStringFormat"));
	    this.mJ(settings, "booleanasbit", this.GetConnectionProperty("BooleanAsBit"));
	    this.mJ(settings, "ignoretypeerrors", this.GetConnectionProperty("ignoretypeerrors"));
	    this.mJ(settings, "verbosity", this.GetConnectionProperty("Verbosity"));
	    this.mJ(settings, "providername", driverName);
	    this.mJ(settings, "connectionstring", cacheConnection);
	    this.mJ(settings, "commandtimeout", "" + info.cfx);
	    this.mJ(settings, "tablenamemaxsize", "" + info.cfz);
	    this.mJ(settings, "replaceinvaliddateswithnull", "" + info.x);
	    this.mJ(settings, "bytespercharacter", "" + info.g);
	    this.mJ(settings, "userconnectionid", this.WQ());
	    // Carries this connection's CaseSensitive option (default false) into the cache settings,
	    // for example as "False".
	    this.mJ(settings, "storevalueascaesensitive", "" + this.GQ(DbOptions.CaseSensitive, false));
	    // The two identifier-case entries are only written when the matching info flags yv and yQ
	    // are set. Otherwise the keys are left out of the settings.
	    bool lowerCase = info.yv;
	    if (lowerCase) {
		this.mJ(settings, "storeslowercaseidentifiers", "" + info.i);
	    }
	    bool upperCase = info.yQ;
	    if (upperCase) {
		this.mJ(settings, "storesuppercaseidentifiers", "" + info.cgi);
	    }
	    this.mJ(settings, "schema", this.TR());
	    IRealDbDataAccess access;
	    if (reuse) {
		access = this.cacheDriver.GZ(driverName, settings);
	    } else {
		access = this.cacheDriver.k(driverName, settings);
	    }
	    IRealDbDataAccess result = access;
	    return result;
	}

        /// <summary>
        /// Uses the table-name set from TI() as the resolution context.
        /// </summary>
        public LookupDictionary<string, PropertyGroup> GetStatementTables(SqlStatement statement) {
	    LookupDictionary<string, PropertyGroup> tables = this.ResolveStatement(statement, this.TI());
	    return tables;
	}

	/// <summary>
	/// A null statement gives an empty dictionary instead of an error. Otherwise i fills a new
	/// dictionary, starting with a null third argument.
	/// </summary>
	public virtual LookupDictionary<string, PropertyGroup> ResolveStatement(SqlStatement statement, TableNameSet names) {
	    bool hasStatement = statement != null;
	    LookupDictionary<string, PropertyGroup> result;
	    if (!hasStatement) {
		result = new LookupDictionary<string, PropertyGroup>();
	    } else {
		LookupDictionary<string, PropertyGroup> tables = new LookupDictionary<string, PropertyGroup>();
		this.i(statement, tables, (string)null, names);
		result = tables;
	    }
	    return result;
	}

        /// <summary>
        /// Created lazily on first call and reused afterwards. No lock is taken, so two threads
        /// calling at the same moment could each create one.
        /// </summary>
        public StatementInfo GetSchemaAccessor() {
	    bool exists = this.schemaAccessor != null;
	    if (!exists) {
		this.schemaAccessor = new StatementInfo(this);
	    }
	    StatementInfo accessor = this.schemaAccessor;
	    return accessor;
	}

        public ItemList<string> ListConnectionPropertyNames() {
	    ItemList<string> names = this.ListConnectionProperties(null);
	    return names;
	}

	/// <summary>
	/// A null prefix lists every key. A null key is always included. Otherwise bb(key, prefix,
	/// true) decides.
	/// </summary>
	public ItemList<string> ListConnectionProperties(string prefix) {
	    ItemList<string> names = new ItemList<string>();
	    MapEntryEnumerator keys = this.ConnectionProperties.C();
	    while (keys.SU()) {
		string key = (string)keys.Sf();
		bool matches = prefix == null || key == null || StringHelper.bb(key, prefix, true);
		if (matches) {
		    names.Add(key);
		}
	    }
	    ItemList<string> result = names;
	    return result;
	}

        /// <summary>
        /// While the connection is open, only null names or names starting with "_" are accepted;
        /// any other name is silently ignored. The "_modify_" prefix is removed before storing, so
        /// "_modify_Timeout" is stored as "Timeout" even on an open connection.
        /// </summary>
        public void SetConnectionProperty(string name, string value) {
	    bool allowed = !this.IsOpen() || name == null || name.StartsWith("_");
	    if (allowed) {
		bool modify = name.StartsWith("_modify_");
		if (modify) {
		    name = name.Substring("_modify_".Length);
		}
		this.w(name, (object)value);
	    }
	}

        /// <summary>
        /// Goes through LookupProperty, so "_userconnection" and "_defaultlocation" resolve. A
        /// stored value that is not a string comes back as null.
        /// </summary>
        public string GetConnectionProperty(string name) {
	    object value = this.LookupProperty(name);
	    bool isString = value is string;
	    string result;
	    if (!isString) {
		result = null;
	    } else {
		result = (string)value;
	    }
	    return result;
	}

	/// <summary>
	/// Goes through GetRawProperty, so "_defaultlocation" is not resolved here; only stored entries
	/// and "_userconnection" are. A non-string value comes back as null.
	/// </summary>
	public string GetStringProperty(string name) {
	    object value = this.GetRawProperty(name);
	    bool isString = value is string;
	    string result;
	    if (!isString) {
		result = null;
	    } else {
		result = (string)value;
	    }
	    return result;
	}

	/// <summary>
	/// A stored entry always wins over the special name. Without one, oR tests the name against
	/// "_userconnection", and the id set in the constructor is returned on a match.
	/// </summary>
	public object GetRawProperty(string name) {
	    string key = StringHelper.jN(name);
	    bool present = this.ConnectionProperties.ContainsKey(key);
	    object result;
	    if (!present) {
		bool isUserConnection = StringHelper.oR("_userconnection", name);
		if (isUserConnection) {
		    result = this.userConnectionId;
		} else {
		    result = null;
		}
	    } else {
		result = this.ConnectionProperties.C(key);
	    }
	    return result;
	}

	public object LookupProperty(string name) {
	    string key = StringHelper.jN(name);
	    bool present = this.ConnectionProperties.ContainsKey(key);
	    object result;
	    if (!present) {
		bool isUserConnection = StringHelper.oR("_userconnection", name);
		string location;
		if (isUserConnection) {
		    result = this.userConnectionId;
		} else {
		    bool isDefaultLocation = StringHelper.oR("_defaultlocation", name);
		    if (isDefaultLocation) {
			location = this.GetConnectionProperty("Location");
			bool isEmpty = location == null || location.Length <= 0;
			if (isEmpty) {
			    try {
				FileLocator locator = new FileLocator(this.TA());
				location = locator.X();
			    } catch (Exception) {
			    }
			} else {
			    bool isFileUrl = location.StartsWith("file://");
			    if (isFileUrl) {
				location = StringHelper.k(location);
			    }
			}
			result = location;
		    } else {
			result = null;
		    }
		}
	    } else {
		result = this.ConnectionProperties.C(key);
	    }
	    return result;
	}

	/// <summary>
	/// Only ApiException falls back to the default. Any other exception thrown while parsing
	/// reaches the caller.
	/// </summary>
	public bool GetBoolProperty(string name, bool defaultValue) {
	    bool result;
	    try {
		result = StringHelper.ob(this.GetConnectionProperty(name), defaultValue);
	    } catch (ApiException) {
		result = defaultValue;
	    }
	    return result;
	}

	/// <summary>
	/// Integer counterpart of GetBoolProperty, with the same ApiException-only fallback.
	/// </summary>
	public int GetIntProperty(string name, int defaultValue) {
	    int result;
	    try {
		result = StringHelper.ok(this.GetConnectionProperty(name), defaultValue);
	    } catch (ApiException) {
		result = defaultValue;
	    }
	    return result;
	}

	/// <summary>
	/// Only stores the flag; none of the members here read it apart from IsReadOnly.
	/// </summary>
	public void SetReadOnly(bool value) {
            this.readOnly = value;
	}

	public bool IsReadOnly() {
	    bool value = this.readOnly;
	    return value;
	}
    }
}
