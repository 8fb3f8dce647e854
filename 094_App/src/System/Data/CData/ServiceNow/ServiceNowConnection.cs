using App.Data; using EvdeFen.Sql; using System; using System.ComponentModel; using System.Collections; using System.Collections.Generic; using System.ComponentModel.Design; using System.Data; using System.Data.Common; using System.Drawing.Design; using System.Text; using System.Text.RegularExpressions;

namespace System.Data.CData.ServiceNow {
    /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/Members[@name="class"]/*' />
    [LicenseProvider(typeof(ServiceNowConnectionExtraValues))]
    [ToolboxItem("System.Data.CData.ServiceNow.ServiceNowConnectionToolboxItem, System.Data.CData.ServiceNow.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [Designer("System.Data.CData.ServiceNow.ServiceNowConnectionDesigner, System.Data.CData.ServiceNow.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    public class ServiceNowConnection : App.Data.ProviderConnectionBase, IDbConnection, IDisposable, ICloneable {
        #pragma warning disable 0109

        /// <summary>
        /// Cached connection-string builder. The ConnString getter rebuilds it on every access.
        /// </summary>
        internal ServiceNowConnectionStringBuilder connString = null;
        /// <summary>
        /// Set once a license check has succeeded. CheckLicense does nothing further while this is
        /// true.
        /// </summary>
        private bool rtk_pass = false;
        private string rtk = null;
        /// <summary>
        /// Filled through a ref parameter by the runtime-key validation. -1 means no value has been
        /// reported.
        /// </summary>
        private int daysLeft = -1;
        private ServiceNowTransaction _transaction = null;
        [DefaultValue("CData ADO.NET Provider for ServiceNow 2023 - www.vendor.example")]
        [Editor(typeof(System.Data.CData.ServiceNow.AboutServiceNowConnectionTypeEditor), typeof(UITypeEditor))]
        [ParenthesizePropertyName(true)]
        [Description("Information about the component. Click to visit the product web page.")]
        public string About { get { return "CData ADO.NET Provider for ServiceNow 2023 [Build 8839]"; } set { } }

        #pragma warning restore 0109
        private System.ComponentModel.License lob = null;
        /// <summary>
        /// Lock object handed to LicenseManager.LockContext. It is static so that every instance
        /// locks and unlocks with the same object.
        /// </summary>
        private static readonly object licenseManagerLock;
        static ServiceNowConnection() {
            ServiceNowConnection.licenseManagerLock = new object();
            // Runs once per type, before any instance is created, so the "en" localization is in
            // place for the first connection.
            App.Data.LocalizationSetup.r("en");
        }
        /// <summary>
        /// The empty connection string still goes through the licensing logic in the main
        /// constructor.
        /// </summary>
        public ServiceNowConnection() : this("") {}
        /// <summary>
        ///  	Initializes a new instance of <see cref="System.Data.CData.ServiceNow.ServiceNowConnection"/> with an instance of <see cref="System.Data.CData.ServiceNow.ServiceNowConnectionStringBuilder"/>.
        /// </summary>
        /// <param name="settings">A <see cref="System.Data.CData.ServiceNow.ServiceNowConnectionStringBuilder"/> containing the connection settings.</param>
        public ServiceNowConnection(ServiceNowConnectionStringBuilder settings) : this(settings.ConnectionString, null /* rtk */) {	}

        /// <summary>
        /// Initializes a new instance of <see cref="System.Data.CData.ServiceNow.ServiceNowConnection"/> with an instance of <see cref="System.Data.CData.ServiceNow.ServiceNowConnectionStringBuilder"/> and a specified runtime license.
        /// </summary>
        /// <param name="settings">A <see cref="System.Data.CData.ServiceNow.ServiceNowConnectionStringBuilder"/> containing the connection settings.</param>
        /// <param name="rtk">A runtime key generated using the license file included with your installation.</param>
        public ServiceNowConnection(ServiceNowConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {}

        /// <summary>
        ///  Initializes a new instance of <see cref="System.Data.CData.ServiceNow.ServiceNowConnection"/> with a specified connection string.
        /// </summary>
        public ServiceNowConnection(string connectionString) : this(connectionString, null /* rtk */) { }

        /// <summary>
        /// Initializes a new instance of <see cref="System.Data.CData.ServiceNow.ServiceNowConnection"/> with a specified connection string and a runtime license.
        /// </summary>
        /// <param name="connectionString">
        /// The connection properties used to open the ServiceNow connection.
        /// </param>
        /// <param name="rtk">A runtime key generated using the license file included with your installation.</param>
        public ServiceNowConnection(string connectionString, string rtk) {
            // The raw string is stored before licensing, so ConnString and pooling can use it even
            // when validation fails.
            bdx = connectionString;
            try {
                // The case-insensitive IndexOf is only a cheap pre-filter. The tokenizer then
                // finds the actual OEMKey pair, and only the first matching pair is examined,
                // because of the break.
                if (!App.Data.KeywordValidator.GC(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
                    App.Data.ConnectionStringTokenizer kec = new App.Data.ConnectionStringTokenizer(connectionString);
                    for (App.Data.ConnectionStringPair o = kec.x(); o != null; o = kec.x()) {
                        if (App.Data.KeywordValidator.Oi("OEMKey", o.K)) {
                            string pjn = o.H;
                            if (pjn != null) {
                                // A valid OEM key ends the constructor here, and the runtime-key
                                // and LicenseManager branches are skipped.
                                if (App.Data.LicenseValidator.h(pjn)) {
                                    rtk_pass = true;
                                    return;
                                } else if (!App.Data.KeywordValidator.GC(bdw.GetConnectionProperty("logfile"))) {
                                    try {
                                        App.Data.LoggerFactory.i(bdw.GetConnectionProperty("logfile")).c(0, "Error validating license: " + Environment.StackTrace);
                                    } catch (Exception) { }
                                }
                            }
                            break;
                        }
                    }
                }
            } catch (Exception) { }
            // An explicit key is validated by LicenseValidator.w. If validation throws, the
            // exception propagates out of the constructor and rtk_pass stays false.
            if (rtk != null) {
                this.rtk = rtk;
                App.Data.LicenseValidator.w(13, typeof(ServiceNowConnection), rtk, ref daysLeft);
                rtk_pass = true;
            } else if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
                bool lockTaken = false;
                try {
                    System.Threading.Monitor.Enter(typeof(System.ComponentModel.LicenseManager), ref lockTaken);
                    System.ComponentModel.LicenseContext context = System.ComponentModel.LicenseManager.CurrentContext;
                    try {
                        // Validate goes through the LicenseProvider attribute, which is
                        // ServiceNowConnectionExtraValues. That provider can store the saved key
                        // in RuntimeLicense.
                        System.ComponentModel.LicenseManager.CurrentContext = new App.Data.RuntimeLicenseContext();
                        System.ComponentModel.LicenseManager.LockContext(ServiceNowConnection.licenseManagerLock);
                        System.ComponentModel.LicenseManager.Validate(typeof(ServiceNowConnection), this);
                    } catch (Exception) {
                    } finally {
                        // Unlock and restore always run, even if Validate throws. Otherwise the
                        // global context would stay locked or replaced for the rest of the
                        // process.
                        System.ComponentModel.LicenseManager.UnlockContext(ServiceNowConnection.licenseManagerLock);
                        System.ComponentModel.LicenseManager.CurrentContext = context;
                    }
                } finally {
                    if (lockTaken) {
                        System.Threading.Monitor.Exit(typeof(System.ComponentModel.LicenseManager));
                    }
                }
            } else {
                // At design time validation runs outside the lock, and a failure surfaces as an
                // exception from the constructor.
                lob = System.ComponentModel.LicenseManager.Validate(typeof(ServiceNowConnection), this);
            }

        }
            public event App.Data.ProviderConnectionBase.LogEventHandler Log {
            add { v += value; }
            // When the last Log subscriber is removed, the observer is detached from the
            // underlying session.
            remove { v -= value; if (v == null && bdw != null) { bdw.m((App.Data.DataConnectionObserver)null); } }
        }
    
        public event SyncTransformEventHandler SyncTransformSchema {
            add { F = Delegate.Combine(F, value); }
            remove { F = Delegate.Remove(F, value); }
        }

        /// <summary>
        ///  Used internally by CData products to unlock the product.
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/RuntimeLicense/*' />
        [DefaultValue("")]
        [Description("Runtime license key (derived automatically from the development license).")]
        [Browsable(false)]
        [Category("ServiceNow")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
                public string RuntimeLicense {
            get {
                int scc;
                // An empty stored key counts as none, so a key is derived through
                // LicenseValidator.h. If that throws, an empty string is returned instead of null.
                if (rtk != null && rtk.Length > 0) { return rtk; } else try {
                    scc = 0;
                    rtk = App.Data.LicenseValidator.h(13, typeof(ServiceNowConnection), ref scc);
                } catch (Exception) {
                }
                return (rtk == null) ? "" : rtk;
            }
            set {
                if (value != null && value.Length > 0) { rtk = value; }
                // "-" is the only value that clears the key. Null and empty assignments leave the
                // current key unchanged.
                if ("-".Equals(value)) { rtk = null; }
            }
        }

        /// <summary>
        /// Check if the runtime license for the <see cref="System.Data.CData.ServiceNow.ServiceNowConnection"/> is valid.
        /// </summary>
        public bool CheckRuntimeLicense {
            get {
                // A status code of 0 means the key is valid; any other code means invalid.
                int sb = App.Data.LicenseValidator.c(13, rtk);
                if (sb == 0) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        internal override System.Data.Common.DbConnectionStringBuilder ConnString {
        #pragma warning disable 0108
            get {
        #pragma warning restore 0108
                // Only the first access can take the builder object stored in the connection pool.
                // Every later access rebuilds it from bdx, which discards earlier changes made to
                // a returned builder.
                if (connString == null) {
                    App.Data.PooledConnectionInfo yaac = App.Data.ConnectionPoolManager.v().g(bdx);
                    if (yaac != null && yaac.blh != null) {
                        connString = (ServiceNowConnectionStringBuilder) yaac.blh;
                        return connString;
                    }
                    connString = new ServiceNowConnectionStringBuilder(bdx);
                    return connString;
                }
                connString = new ServiceNowConnectionStringBuilder(bdx);
                return connString;
            }
        }
    
        /// <summary>
        ///  Connection properties to be used when the application attempts to connect. 
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/ConnectionString/*' />
        public override string ConnectionString {
            get {
        #pragma warning disable 0108
                ServiceNowConnectionStringBuilder connACA = (ServiceNowConnectionStringBuilder) ConnString;
        #pragma warning restore 0108

                return connACA.ConnectionString;
            }
            set {
        #pragma warning disable 0108
                // Changing the string closes the connection first, so the open session never
                // disagrees with the new settings.
                Close();
        #pragma warning restore 0108
                bdx = value;
            }
        }
    
        internal override App.Data.NativeDataConnection DataConnection {
            // The session is created lazily on first use, so reading properties such as
            // ConnectionTimeout creates it.
            get { if (bdw == null) { Initialize(); } return bdw; }
        }
    
        /// <summary>
        ///  Gets the time to wait while trying to establish a connection before terminating the attempt and generating an error. 
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/ConnectionTimeout/*' />
        public override int ConnectionTimeout {
            get { int rc = DataConnection.gb(); return rc; }
        }

        /// <summary>
        /// Gets  the current database or the database to be used after a connection is opened. 
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/Database/*' />
        public override string Database {
            get { string odr = DataConnection.GetCatalogName(); return odr; }
        }

        /// <summary>
        /// Gets the name or network address of the instance to connect to. 
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/DataSource/*' />
        public override string DataSource { get { return App.Data.ProviderConstants.O; } }
    
        protected override DbProviderFactory DbProviderFactory {
            get { var ocb = ProviderFactory; return ocb; }
        }
    
        public ServiceNowProviderFactory ProviderFactory {
            get { var csw = ServiceNowProviderFactory.Instance; return csw; }
        }
    
        /// <summary>
        /// Gets a string that contains the version of the component database. 
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/ServerVersion/*' />
        public override string ServerVersion { get { return "23.0.8839.0"; } }

        /// <summary>
        /// Indicates the state of the connection to the database.
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/State/*' />
        public override ConnectionState State { get { return (bdw != null && bdw.g()) ? ConnectionState.Open : ConnectionState.Closed; } }
    
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { var oq = BeginTransaction(isolationLevel); return oq; }

        /// <summary>
        /// Registers a function to this connection. This function is unbound, and will not appear in schemas.
        /// </summary>
        public static void RegisterFunction(IFunction function) {
            App.Data.FunctionRegistry.U(function);
        }

        /// <summary>
        /// Starts a database transaction. 
        /// </summary>
        public ServiceNowTransaction BeginTransaction(IsolationLevel isolationLevel) {
            try {
                if (State != ConnectionState.Open) { Open(); }
        #pragma warning disable 0108
                if (bdw.qC(DbOptions.SupportTransaction, false)) {
                    bdw.z((int)isolationLevel);
                    bdw.i();
                    _transaction = new ServiceNowTransaction(this, isolationLevel);
                } else {
                    _transaction = new ServiceNowTransaction(this);
                }
            } catch (Exception g) {
                // Every failure, including one from Open, is rethrown as a provider exception.
                throw App.Data.ErrorFactory.ToServiceNowException(g);
            }
            return _transaction;
        }
    
        public override void EnlistTransaction(System.Transactions.Transaction transaction) { 
        }
    
        public override void ChangeDatabase(string databaseName) {
        }
 
        /// <summary>
        /// Closes the connection to the database. 
        /// </summary>
        /// <remarks>A call to <see cref="ServiceNowConnection.Open()"/> or <see cref="ServiceNowConnection.BeginTransaction(IsolationLevel)"/> will reestablish the connection.</remarks>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/Close/*' />
        /// <seealso cref="Open"/>
        public override void Close() {
            try {
                // Any pending transaction is disposed before the session closes. After that,
                // _transaction no longer refers to a closed connection.
                if (_transaction != null) {
                    _transaction.Dispose();
                    _transaction = null;
                }
                var bpa = State;
                base.Close();
                // StateChange fires only on a real transition, so closing an already closed
                // connection raises no event.
                if (bpa != State) { OnStateChange(new StateChangeEventArgs(bpa, State)); }
            } catch (Exception P0O) {
                {
                    throw App.Data.ErrorFactory.ToServiceNowException(P0O);
                }
            }
        }
    
        /// <summary>
        ///  Creates and returns an ServiceNowCommand object associated with the ServiceNowConnection. 
        /// </summary>
        protected override DbCommand CreateDbCommand() { var hk = new ServiceNowCommand("", this); return hk; }
    
        /// <summary>
        ///  Creates and returns an ServiceNowCommand object associated with the ServiceNowConnection. 
        /// </summary>
        public new ServiceNowCommand CreateCommand() { var ri = new ServiceNowCommand("", this); return ri; }
    
        /// <summary>
        /// Establishes a connection to a ServiceNow database using the property settings specified in the <see cref="System.Data.CData.ServiceNow.ServiceNowConnection.ConnectionString"/>.
        /// </summary>
        /// <include file='ServiceNowConnectionDoc.xml' path='docs/Connection/Open/*' />
        /// <seealso cref="Close"/>
        public override void Open() {
            // Calling Open on an open connection does nothing and raises no event.
            if (State == ConnectionState.Open) { return; }
            try {
                App.Data.PooledConnectionInfo jd = App.Data.ConnectionPoolManager.v().g(bdx);
                // Properties are initialized only when the pool holds no entry for this connection
                // string; pooled entries bring their own properties.
                if (null == jd) {
                    InitializeProperties();
                }
                var xba = State;
                base.Open();
                if (xba != State) { OnStateChange(new StateChangeEventArgs(xba, State)); }
            } catch (ArgumentException) {
                throw;
            } catch (System.Data.Common.DbException) {
                throw;
            } catch (Exception QOV) {
                throw App.Data.ErrorFactory.ToServiceNowException(QOV);
            }
        }
   
        internal override void Initialize() {
            InitializeProperties();
        #pragma warning disable 0108
            // The properties must be initialized before the session is created and receives C.
            bdw = new App.Data.ConnectionSession(ProviderConstants.A);

            bdw.a(C);
        #pragma warning restore 0108
        }
    
        /// <summary>
        /// Requires connString and bdw to be set. Key sources are tried in order: the RTK
        /// connection property, then the session's "rtk" property, then OEMKey.
        /// </summary>
        internal void CheckLicense() {
            if (!rtk_pass) {
                if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk)) {
                    rtk = connString.RTK;
                }
                if (string.IsNullOrEmpty(rtk)) {
                    rtk = bdw.GetConnectionProperty("rtk");
                }
                string oemKey = bdw.GetConnectionProperty("OEMKey");
                if (!App.Data.KeywordValidator.GC(oemKey)) {
                    if (App.Data.LicenseValidator.h(oemKey)) {
                        rtk_pass = true;
                        // Only OEM keys beginning with "DataSync_" read TrialVersionRowsLimit from
                        // the session properties.
                        if (App.Data.KeywordValidator.gq(oemKey, "DataSync_", false)) {
                            bdw.j = bdw.qp("TrialVersionRowsLimit", bdw.j);
                        }
                    } else {
                        string lf = bdw.GetConnectionProperty("logfile");
                        if (!App.Data.KeywordValidator.GC(lf)) {
                            try {
                                App.Data.LoggerFactory.i(lf).c(0, "Error validating license: " + Environment.StackTrace);
                            } catch (Exception) { }
                        }
                    }
                }
                if (!rtk_pass) {
                    try {
                        App.Data.LicenseValidator.w(13, typeof(ServiceNowConnection), rtk, ref daysLeft);
                        rtk_pass = true;
                    } catch (Exception rwpx) {
                        string lf = bdw.GetConnectionProperty("logfile");
                        if (!App.Data.KeywordValidator.GC(lf)) {
                            try {
                                App.Data.LoggerFactory.i(lf).c(0, "Error validating license: " + rwpx.Message);
                            } catch (Exception) { }
                        }
                        // A failed runtime-key check is logged to the configured logfile and then
                        // rethrown to the caller.
                        throw;
                    }
                }
            }
        }
    
        public System.Collections.Hashtable GetLastResult() { var wj = w(); return wj; }
    
        public void TestConnection() { N(); }
    
        public void SetConnectionProperty(string name, object value) {
            C.w(App.Data.KeywordValidator.va(name), value);
            // Only names prefixed "_modify_" are pushed to a live session. Other names change only
            // the stored properties, which are used the next time a session is created.
            if (bdw != null && name.StartsWith("_modify_")) {
                bdw.SetConnectionProperty(App.Data.KeywordValidator.va(name), string.Concat(value));
            }
        }
    
        /// <summary>
        /// Returns schema information for the data source. 
        /// </summary>
        public override System.Data.DataTable GetSchema() { System.Data.DataTable xza = GetSchema(App.Data.SchemaCollections.r); return xza; }

        /// <summary>
        /// Returns the specified schema information for the data source. 
        /// </summary>
        public override System.Data.DataTable GetSchema(string collection) { System.Data.DataTable bke = GetSchema(collection, null); return bke; }
    
        /// <summary>
        /// Returns the specified schema information for the data source. 
        /// </summary>
        public override System.Data.DataTable GetSchema(string collection, string[] restrictions) {
            try {
                // Provider exceptions keep their type; other failures are wrapped.
                return J(collection, restrictions);
            } catch (System.Data.Common.DbException) {
                throw;
            } catch (Exception zga) {
                {
                    throw App.Data.ErrorFactory.ToServiceNowException(zga);
                }
            }
        }
    
        /// <summary>
        /// Runs a custom config command. 
        /// </summary>
        public string Config(string config) { var hu = new App.Data.ConfigParser(config); var fv = k(hu); return fv; }
    
        /// <summary>
        /// Clear the connection pool. 
        /// </summary>
        public static void ClearPool(ServiceNowConnection connection) { if (connection != null) { App.Data.ConnectionPoolManager.v().ClearPool(connection.bdx); } }
    
        /// <summary>
        /// Clear all connection pools. 
        /// </summary>
        public static void ClearAllPools() { App.Data.ConnectionPoolManager.v().ClearAll(); }
    
        /// <summary>
        /// Creates a copy of this connection object complete with all settings.
        /// </summary>
        public object Clone() { object iy = new ServiceNowConnection(ConnectionString, rtk); return iy; }
    
        /// <summary>
        /// Set a schema definition instance for the connection. 
        /// </summary>
        public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
            // Requires an initialized session, because bdw is used without a null check. Passing
            // null clears the definition.
            if (schemaDefinition == null) { bdw.Er(null); } else { bdw.Er(new App.Data.SchemaDefinitionAdapter(schemaDefinition)); }
        }
    
        public void SetSchemaDefinition(object schemaDefinition) {
            if (schemaDefinition == null) { bdw.Er(null); } else { bdw.Er(new App.Data.ObjectSchemaDefinitionAdapter(schemaDefinition)); }
        }
    
        /// <summary>
        ///  Sets a custom logger for this connection instance. 
        /// </summary>
        public void SetCustomLogger(object customLogger) { A = customLogger; }
    
        /// <summary>
        /// Always returns null and never an empty list.
        /// </summary>
        public System.Collections.Generic.List<SQLWarning> GetWarnings() { System.Collections.Generic.List<SQLWarning> ye = null; return ye; }
    
        public void ClearWarnings() { }
    
        /// <summary>
        /// Set a custom factory type for the token store on this connection instance. 
        /// </summary>
        public static void SetTokenStoreFactory(object factory) {
            // Applies process-wide, because the factory is set statically on NativeDataConnection.
            if (factory == null) { throw new ArgumentNullException("Cannot assign null token store factory on connection"); }
            App.Data.NativeDataConnection.t(new App.Data.TokenStoreFactoryAdapter(factory));
        }
    
        /// <summary>
        /// Initializes other properties for normal connections.
        /// </summary>
        private void InitializeProperties() {
            ServiceNowConnectionStringBuilder olkh = (ServiceNowConnectionStringBuilder)ConnString;
            // User input properties are captured once per instance and reused on later calls.
            if (bdy == null) {
                bdy = olkh.UserInputProperties;
            }
        #pragma warning disable 0108
            olkh.PropertyManagerInternal.Wsj(bdy);
        #pragma warning restore 0108
            // Undocumented properties are added after the property manager step, so they end up in
            // bdy after that step runs.
            foreach (KeyValuePair<string, string> ewt in olkh.UndocumentedProperties) {
                bdy.w(App.Data.KeywordValidator.vJ(ewt.Key), ewt.Value);
            }
        }
    
    }
    #region Special
    /// <summary>
    /// License provider for ServiceNowConnection. It always returns a license object, so
    /// LicenseManager.Validate never fails just because this returns null, except when the context
    /// is null.
    /// </summary>
    sealed internal class ServiceNowConnectionExtraValues : LicenseProvider
    {
        public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) {
            int sb = 0;
            System.ComponentModel.License lg = null;
            if (null == context) { return null; }
            if (context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
                string key = null;
                try {
                    // A runtime context with a saved key copies that key into the instance's
                    // RuntimeLicense. The "\0" terminator is appended before the key is encoded.
                    key = context.GetSavedLicenseKey(type, null);
                } catch (Exception) { }
                if (key != null) {
                    lg = new App.Data.LicenseData(System.Text.Encoding.Default.GetBytes(key + "\0"));
                    // Assumes the instance is a ServiceNowConnection; any other type throws
                    // InvalidCastException.
                    ServiceNowConnection spay = (ServiceNowConnection)instance;
                    spay.RuntimeLicense = key;
                }
                if (lg != null) { return lg; }
            }
            // When no saved key is found, a key is derived and saved in the context. The returned
            // license still carries no key data.
            if (lg == null) {
                string key = null;
                try {
                    key = App.Data.LicenseValidator.h(1, type, ref sb);
                } catch (Exception) { }
                if (key != null) {
                    context.SetSavedLicenseKey(type, key);
                }
            }
            return new App.Data.LicenseData(null);
        }
    }
    #endregion
}
