/*
 * Implements the ADO.NET connection for the Google Analytics provider. It keeps the raw connection
 * string, turns it into a typed settings builder, copies those settings into the shared
 * configuration bag, and hands that bag to a lazily created ConnectionSession that does the actual
 * work. Licensing runs in two stages: the constructors check an OEM key or a runtime key, or ask
 * LicenseManager, which calls GoogleAnalyticsConnectionExtraValues at the end of the file.
 * ValidateLicense can repeat the check once settings and a session exist. Open fills the bag only
 * when the pool has no descriptor for the raw string, and Close disposes any current transaction
 * before closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Transactions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Imaging;
using EvdeFen.Sql;
using AnalyticsConnector;
namespace System.Data.CData.GoogleAnalytics {
    /// <summary>
    /// GoogleAnalyticsConnection is a GoogleAnalytics implementation of an ADO.NET database connection object that can be used to create an open connection to a data source. 
    /// </summary>
    [DesignerAttribute("System.Data.CData.GoogleAnalytics.GoogleAnalyticsConnectionDesigner, System.Data.CData.GoogleAnalytics.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [LicenseProvider(typeof(System.Data.CData.GoogleAnalytics.GoogleAnalyticsConnectionExtraValues))]
    [ToolboxItem("System.Data.CData.GoogleAnalytics.GoogleAnalyticsConnectionToolboxItem, System.Data.CData.GoogleAnalytics.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    public class GoogleAnalyticsConnection : ProviderConnectionBase, IDbConnection, IDisposable, ICloneable {
        /// <summary>
        /// Runtime license key held by this connection. It is set from the constructor argument,
        /// the RuntimeLicense setter, the license provider class, or by ValidateLicense from the
        /// settings or session, and Clone passes it on.
        /// </summary>
        string rtk;
        /// <summary>
        /// The transaction most recently returned by BeginTransaction. Close disposes and clears
        /// it, and a new BeginTransaction replaces it without disposing the previous one.
        /// </summary>
        GoogleAnalyticsTransaction _transaction;
        /// <summary>
        /// Holds the License returned by LicenseManager.Validate when the constructor runs outside
        /// runtime usage mode; that is the only place it is assigned.
        /// </summary>
        private System.ComponentModel.License lob = null;
        /// <summary>
        /// Static key for LicenseManager.LockContext and UnlockContext in the constructor; the same
        /// object must be passed to both calls for the unlock to succeed.
        /// </summary>
        private static readonly Object licenseManagerLock = new Object();

        [EditorAttribute(typeof(AboutGoogleAnalyticsConnectionTypeEditor), typeof(UITypeEditor))]
        [DefaultValue("CData ADO.NET Provider for Google Analytics 2022 - www.cdata.com")]
        [Description("Information about the component. Click to visit the product web page.")]
        [ParenthesizePropertyName(true)]
        public string About {
            // Returns a fixed descriptive string whatever the connection state, and the setter
            // discards any value assigned to it.
            get {
                string resxval = "CData ADO.NET Provider for Google Analytics 2022 [Build 8257]";
    return resxval;
}
            set { }
        }
        /// <summary>
        /// Runs once, before the first use of the type, and sets the message catalog language to
        /// English for every instance.
        /// </summary>
        static GoogleAnalyticsConnection() {
            MessageCatalog.SetLanguage("en");
        }
        /// <summary>
        /// Initializes a new instance of the GoogleAnalyticsConnection class using the default connection string. 
        /// </summary>
        public GoogleAnalyticsConnection() : this(String.Empty) {
        }

        /// <summary>
        /// The finalizer has an empty body and releases nothing.
        /// </summary>
        ~GoogleAnalyticsConnection() {

	
        }
        /// <summary>
        /// Initializes a new instance of the GoogleAnalyticsConnection class and assigns the ConnectionString property with the given GoogleAnalyticsConnectionStringBuilder. 
        /// </summary>
        /// <param name="settings">A GoogleAnalyticsConnectionStringBuilder containing the connection string parameters.</param>
        public GoogleAnalyticsConnection(GoogleAnalyticsConnectionStringBuilder settings) : this(settings.ConnectionString, null) {
        }
        /// <summary>
        /// Initializes a new instance of the GoogleAnalyticsConnection class and assigns the ConnectionString property with the given GoogleAnalyticsConnectionStringBuilder and a runtime license key.
        /// </summary>
        /// <param name="settings">A GoogleAnalyticsConnectionStringBuilder containing the connection string parameters.</param>
        /// <param name="rtk">A valid runtime license key.</param>
        public GoogleAnalyticsConnection(GoogleAnalyticsConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
        }
        /// <summary>
        /// Initializes a new instance of the GoogleAnalyticsConnection class and assigns the given connection string to the ConnectionString property. 
        /// </summary>
        /// <param name="connectionString">The connection properties used to open the GoogleAnalytics data source.</param>
        public GoogleAnalyticsConnection(string connectionString) : this(connectionString, null) {
        }
        /// <summary>
        /// Cached settings builder. The ConnString property fills it, and ValidateLicense reads
        /// this field directly, so it must already be populated, for example through
        /// InitializeProperties calling ConnString, before ValidateLicense runs.
        /// </summary>
        internal GoogleAnalyticsConnectionStringBuilder connString = null;

        /// <summary>
        /// Becomes true once an OEM key or a runtime key has been accepted; while it is true,
        /// ValidateLicense skips every check.
        /// </summary>
        bool rtk_pass = false;

        /// <summary>
        /// Starts at -1 and is passed by reference to LicenseValidator.Validate, which may update
        /// it; nothing else in this class reads it.
        /// </summary>
        int daysLeft = -1;
        /// <summary>
        /// Initializes a new instance of the GoogleAnalyticsConnection class and assigns the given connection string and a runtime license key.
        /// </summary>
        /// <param name="connectionString">The connection properties used to open the GoogleAnalytics data source.</param>
        /// <param name="rtk">A valid runtime license key.</param>
        public GoogleAnalyticsConnection(string connectionString, string rtk){
            // The raw string is kept exactly as given. It is the key for pool lookups in
            // ConnString, Open and ClearPool, and the source the builder is rebuilt from.
            rawConnectionString = connectionString;
            try {
                // The OEM key scan runs only when the string is non-blank and contains OEMKey in
                // any letter case. For example, "Profile=1;oemkey=abc" enters the scan, while an
                // empty string goes straight to the runtime-key checks.
                if(!ConnectionStringParser2.IsNullOrWhitespace(connectionString) && connectionString.IndexOf("OEMKey",StringComparison.CurrentCultureIgnoreCase) > -1){
                    ConnectionStringParser csb = new ConnectionStringParser(connectionString);
                    ConnectionStringPair p = null;
                    // Pairs are read one at a time until GetNextPair returns null. Only the first
                    // pair whose name matches OEMKey is examined, because the loop breaks after it
                    // whether or not the key was accepted.
                    while((p = csb.GetNextPair())!=null){
                        if(ConnectionStringParser2.NameEquals("OEMKey",p.Name)){
                            string value = p.Value;
                            if(value!=null){
                                // An accepted OEM key ends the constructor early, so none of the
                                // runtime-key or LicenseManager checks below run and rtk stays
                                // null.
                                if(LicenseValidator.ValidateOemKey(value)){
                                    rtk_pass = true;
                                    return;
                                }
                                // On a rejected key the stack trace is written to the configured
                                // log file. Exceptions from the logging are swallowed, and the
                                // outer catch swallows anything else, so a bad OEM key never stops
                                // construction.
                                if(!ConnectionStringParser2.IsNullOrWhitespace(this.dataConnection.GetConnectionProperty("logfile"))){
                                    try {
                                        FileLogger.GetLogger(this.dataConnection.GetConnectionProperty("logfile")).log(0,"Error validating license: "+Environment.StackTrace);
                                    }
                                    catch(Exception) {
          
                                    }
                                }
          
                            }
            
                            // Stops the scan after the first OEMKey pair, so a later duplicate
                            // OEMKey entry is never looked at.
                            break;
                        }
                    }
                }
            }
            catch(Exception) {
    
            }
  
                  // Three mutually exclusive paths follow: an explicit runtime key is validated
                  // directly, runtime usage asks LicenseManager under a temporary context, and
                  // design-time usage asks LicenseManager with the current context and keeps the
                  // result.
                  if (rtk != null) {
                    this.rtk = rtk;
                    // Unlike the OEM scan, this call is not inside a try block, so an invalid
                    // runtime key makes the constructor throw and rtk_pass stays false.
                    LicenseValidator.Validate(13, typeof(GoogleAnalyticsConnection),rtk,ref this.daysLeft);
                    this.rtk_pass = true;
                  } else if(System.ComponentModel.LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
  
                      // Locking on the LicenseManager type serializes the context swap and restore
                      // below across threads running this constructor, so two swaps cannot
                      // interleave.
                      lock (typeof(System.ComponentModel.LicenseManager)){	
                              // The caller's license context is saved so that the finally block
                              // can put it back.
                              System.ComponentModel.LicenseContext lcx = System.ComponentModel.LicenseManager.CurrentContext;
                              try {
                                  // A LicenseContextImpl becomes the current context, so the
                                  // license provider receives it during Validate. The context is
                                  // then locked so it cannot be replaced while validation runs.
                                  System.ComponentModel.LicenseManager.CurrentContext = new LicenseContextImpl();
                                  System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
                                  // Any failure here is swallowed, so under runtime usage a
                                  // missing license does not stop construction; ValidateLicense
                                  // can still check later.
                                  System.ComponentModel.LicenseManager.Validate(typeof (GoogleAnalyticsConnection), this);
                              }catch(Exception) {
  
                              }
                              finally {
                                    // The unlock must come before the restore, because
                                    // LicenseManager refuses to change CurrentContext while a
                                    // context lock is held. Reversing these two lines would make
                                    // the finally block throw.
                                    System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
                                  System.ComponentModel.LicenseManager.CurrentContext = lcx;
                              }
                      }
                  } else {
                      // Outside runtime usage the result is kept in lob, and any exception from
                      // Validate propagates out of the constructor.
                      this.lob = System.ComponentModel.LicenseManager.Validate(typeof (GoogleAnalyticsConnection), this);
                  }
        }
        /// <summary>
        /// Declared with new, so code that holds a base-class reference subscribes to the base
        /// event, not this one.
        /// </summary>
        public new event LogEventHandler Log {
            // delegate to the base implementation, just override the name
            add { logHandlers += value; }
            // The cast and the logger reset happen only when a session exists; without one,
            // removing a handler touches only the delegate.
            remove { 
                logHandlers -= value;
                // clear the global logger once there are no subscribers
                if(logHandlers == null && dataConnection != null){
                    ((CDataConnection)dataConnection).updateGlobalLogger(null);
                }
            }
        }
        /// <summary>
        /// Handlers are merged into an untyped Delegate field with Delegate.Combine and
        /// Delegate.Remove, so removing a handler that was never added leaves the field unchanged.
        /// </summary>
        public event SyncTransformEventHandler SyncTransformSchema {
            add { syncTransformSchemaHandlers = Delegate.Combine(syncTransformSchemaHandlers, value); }
            remove { syncTransformSchemaHandlers = Delegate.Remove(syncTransformSchemaHandlers, value); }
        }
        /// <summary>
        /// Same pattern as SyncTransformSchema, kept in its own delegate field so row and schema
        /// subscribers are independent.
        /// </summary>
        public event SyncTransformEventHandler SyncTransformRow {
            add { syncTransformRowHandlers = Delegate.Combine(syncTransformRowHandlers, value); }
            remove { syncTransformRowHandlers = Delegate.Remove(syncTransformRowHandlers, value); }
        }
        [Browsable(false)]
        [DefaultValue("")]
        [Category(@"GoogleAnalytics")]
        [Description(@"Runtime license key (derived automatically from the development license).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string RuntimeLicense {
            // Returns the cached key when one is set. Otherwise it asks LicenseValidator for a
            // key, caches it in rtk, and returns an empty string instead of null when none can be
            // obtained.
            get {
                int daysLeft;
                if(rtk != null && rtk.Length > 0){
                    return rtk;
                }
                try {
                    daysLeft = 0;
                    // The local daysLeft shadows the field, so the day count from this lookup is
                    // discarded; an exception leaves rtk unchanged.
                    rtk = LicenseValidator.GetRuntimeKey(13, typeof (GoogleAnalyticsConnection), ref daysLeft);
                }
                catch(System.Exception) {
                    // unable to retrieve runtime key
                }
                return rtk == null ? "" : rtk;
            }
            // A null or empty value leaves the current key in place, and a non-empty value
            // replaces it.
            set {
  
                if(value != null && value.Length > 0){
                    rtk = value;
                }
  
                         // A single hyphen resets the key. The check above first stores it, since
                         // it is non-empty, and then it is replaced with null here, so the next
                         // getter call looks the key up again.
                         if ("-".Equals(value)) { rtk = null; }
            }
        }
        
        /// <summary>
        /// True only when LicenseValidator.CheckRuntimeKey returns 0 for the current key; any other
        /// return value gives false.
        /// </summary>
        public bool CheckRuntimeLicense {
            get {
                int rv = LicenseValidator.CheckRuntimeKey(13, rtk);
                if (rv == 0) {
                    return true;
                } else {
                    return false;
                }
            }
        }
  
        /// <summary>
        /// Builds the settings for this connection from the raw string. The first call prefers
        /// settings held by a pooled descriptor for the same raw string; every later call builds a
        /// fresh builder from the raw string and replaces the cached one.
        /// </summary>
        internal override System.Data.Common.DbConnectionStringBuilder ConnString {
            get {
                if(connString == null) {
                    // A null descriptor, or one without settings, falls through to parsing the raw
                    // string, so an unpooled connection still gets a builder.
                    ConnectionDescriptor cf = ConnectionPoolManager.GetInstance().GetDescriptor(this.rawConnectionString);
                    if(cf != null && cf.Settings != null) {
                        this.connString = (GoogleAnalyticsConnectionStringBuilder)cf.Settings;
                        return this.connString;
                    } else {
                        connString = new GoogleAnalyticsConnectionStringBuilder(this.rawConnectionString);
                        return connString;
                    }
                } else {
                    // Once connString is set, this branch always runs. Pool settings are therefore
                    // used only on the first call, and later calls never return the pooled
                    // instance.
                    connString = new GoogleAnalyticsConnectionStringBuilder(this.rawConnectionString);
                    return connString;
                }
  
            }
        }
        /// <summary>
        /// The connection string for the GoogleAnalytics data source. 
        /// </summary>
        public override string ConnectionString {
            // The value comes from the builder's ConnectionString, not from rawConnectionString
            // directly.
            get {
                GoogleAnalyticsConnectionStringBuilder cs = (GoogleAnalyticsConnectionStringBuilder) ConnString;
                return cs.ConnectionString;
            }
            set {
                // Closing first disposes any open transaction and closes the current session
                // before the base class stores the new string.
                Close();
                base.ConnectionString = value;
            }
        }
        /// <summary>
        /// Creates the session on first access through Initialize. State reads the field instead,
        /// so checking State never creates a session.
        /// </summary>
        internal override CDataConnection DataConnection { 
            get {
                if(dataConnection == null)
                    Initialize();
                return dataConnection;
            }
        }
        /// <summary>
        /// Retrieves the connection timeout.
        /// </summary>
        public override int ConnectionTimeout {
            get {
                // Reading this, or Database below, goes through DataConnection and so creates the
                // session if it does not exist yet.
                return this.DataConnection.getTimeout();
            }
        }
        /// <summary>
        /// Retrieves the connection database name.
        /// </summary>
        public override string Database {
            get {
                return this.DataConnection.GetCatalogName();
            }
        }
        /// <summary>
        /// Retrieves the data source name.
        /// </summary>
        public override string DataSource {
            get {
                // Reports the configured product name, which is the same for every connection
                // whatever its string.
                return ProviderConfig.ProductName;
            }
        }
        /// <summary>
        /// Retrieves the provider factory.
        /// </summary>
        protected override System.Data.Common.DbProviderFactory DbProviderFactory { 
            get {
                return this.ProviderFactory;
            }
        }
        /// <summary>
        /// Retrieves the provider factory.
        /// </summary>
        public GoogleAnalyticsProviderFactory ProviderFactory{
            get{
                return GoogleAnalyticsProviderFactory.Instance;
            }
        }
        /// <summary>
        /// Retrieves the version of the Google Analytics server.
        /// </summary>
        public override string ServerVersion {
            get {
                // A fixed version string; no call to the service is made.
                return "22.0.8257.0";
            }
        }
        /// <summary>
        /// Retrieves the state of the current connection.
        /// </summary>
        public override ConnectionState State {
            get {
                // Reports Closed when no session has been created yet; otherwise it reports
                // whatever the session says.
                return (this.dataConnection != null && this.dataConnection.isOpen()) ? ConnectionState.Open : ConnectionState.Closed;
            }
        }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
            // Routes the base DbConnection.BeginTransaction through the typed overload below.
            return BeginTransaction(isolationLevel);
        }
        /// <summary>
        /// Registers a new scalar function in all connection instances. 
        /// </summary>
        /// <param name="function">Object with the IFunction interface (and CData.Sql.IScalarFunction) implemented.</param>
        /// <example>
        /// 
        ///  using CData.Sql;
        ///       
        ///  public class Ucase : IScalarFunction {
        ///      public object Evaluate(FunctionParameter[] parameters) {
        ///          if (parameters.Length != 1) {
        ///              throw new FormatException("Invalid number of parameters in function");
        ///          }
        /// 
        ///          string result = Convert.ToString(parameters[0].Value).ToUpper();
        ///          return result;
        ///      }
        ///  }
        /// 
        /// </example>
        public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
            // Registration is static, so no connection instance is needed or touched.
            FunctionRegistry.Register(function);
        }
        /// <summary>
        /// Begins a GoogleAnalytics transaction.
        /// </summary>
        /// <returns>A GoogleAnalyticsTransaction representing the new transaction.</returns>
        public new GoogleAnalyticsTransaction BeginTransaction(IsolationLevel isolationLevel) {
            try {
                // A closed connection is opened first, so BeginTransaction can be the first call
                // on a new connection.
                if(State != ConnectionState.Open) {
                    Open();
                }
                // When the session reports transaction support, the isolation level's enum value
                // goes to SetAutoCommit as an integer before BeginTr starts the transaction; for
                // example, IsolationLevel.ReadCommitted arrives as 4096. Without support, a
                // transaction object is created and neither call is made.
                if(this.dataConnection.GetDataSourceSettings(global::EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
                    this.dataConnection.SetAutoCommit((int) isolationLevel);
                    this.dataConnection.BeginTr();
                    _transaction = new GoogleAnalyticsTransaction(this, isolationLevel);
                } else {
                    _transaction = new GoogleAnalyticsTransaction(this);
                }
            } catch (System.Exception exc) {
                // Every failure, including one raised by Open, is converted by ExceptionFactory,
                // unlike Open itself, which rethrows some exception types unchanged.
                throw ExceptionFactory.ProcessException(exc);
            }
            // The new transaction is also kept in _transaction so that Close can dispose it.
            return _transaction;
        }

        /// <summary>
        /// Enlists in a transaction
        /// </summary>
        /// <param name="transaction">A System.Transactions.Transaction to be enlisted in.</param>
        public override void EnlistTransaction(System.Transactions.Transaction transaction) {

        }
        /// <summary>
        /// Changes the current database.
        /// </summary>
        /// <param name="databaseName">The name of the database to use.</param>
        public override void ChangeDatabase(string databaseName) {

        }
        
        public override void Close() {
            try {
                // The transaction is disposed before the connection closes, so it never outlives
                // the session it belongs to.
                if(_transaction != null) {
                    _transaction.Dispose();
                    _transaction = null;
                }
                // State is sampled before and after the base close, and StateChange is raised only
                // when the two differ, so closing an already closed connection raises nothing.
                ConnectionState original_state = State;
                base.Close();
                if(original_state != State) OnStateChange(new StateChangeEventArgs(original_state, State));
            } catch(Exception e) {
                throw ExceptionFactory.ProcessException(e);
            }
        }
        /// <summary>
        /// Creates and returns a GoogleAnalytics command object associated with the connection. 
        /// </summary>
        /// <returns>A GoogleAnalytics command object associated with the connection.</returns>
        protected override System.Data.Common.DbCommand CreateDbCommand() {
            return new GoogleAnalyticsCommand("", this);
        }
        /// <summary>
        /// Initializes a new instance of the GoogleAnalyticsCommand class. 
        /// </summary>
        /// <returns>A GoogleAnalytics command object associated with the connection.</returns>
        public new GoogleAnalyticsCommand CreateCommand() {
            return new GoogleAnalyticsCommand("", this);
        }

        /// <summary>
        /// Opens a connection with the previously assigned ConnectionString. 
        /// </summary>
        public override void Open(){
            // Opening an already open connection does nothing and raises no StateChange.
            if(State == System.Data.ConnectionState.Open){
                return;
            }
            try
            {
                // When the pool already holds a descriptor for this raw string, the configuration
                // bag is not refilled here; otherwise InitializeProperties copies the settings in
                // before the base class opens.
                ConnectionDescriptor cf = ConnectionPoolManager.GetInstance().GetDescriptor(this.rawConnectionString);
                if(cf == null){
                    this.InitializeProperties();
                }
                // Uses the same before-and-after comparison as Close, so StateChange fires only on
                // an actual transition, such as Closed to Open.
                ConnectionState original_state = State;
                base.Open();
                if(original_state != State) OnStateChange(new StateChangeEventArgs(original_state, State));
            }catch(System.ArgumentException){
                throw;
            }catch(System.Data.Common.DbException){
                throw;
            }catch(System.Exception e){
                throw ExceptionFactory.ProcessException(e);
            }
        }
        /// <summary>
        /// initializes a new instance of the adapter with the current connection configuration and assigns it as the data connection
        /// </summary>
        internal override void Initialize() {

            // The bag must be filled before the session is configured, because config receives the
            // bag as it stands at that moment.
            InitializeProperties();
            
            // Each call creates a new session and replaces any existing one in dataConnection.
            this.dataConnection = new ConnectionSession(ProviderConfig.EditionName);
            
            this.dataConnection.config(this.configbag); 
        }
        /// <summary>
        /// Repeats the license check once settings and a session exist, and does nothing after an
        /// earlier success. It reads the connString and dataConnection fields directly, so both
        /// must already be set.
        /// </summary>
        internal void ValidateLicense() {
            if(!rtk_pass) {
                // Key sources are tried in order and the first non-empty one wins: a key already
                // held, then the RTK setting from the builder, then the session's rtk property.
                if(!string.IsNullOrEmpty(this.connString.RTK) && string.IsNullOrEmpty(this.rtk)) {
                    this.rtk = this.connString.RTK;
                }
  
                if (string.IsNullOrEmpty(this.rtk)){
                    this.rtk = this.dataConnection.GetConnectionProperty("rtk");
                }
  
                // An OEM key from the session is checked even when a runtime key was found. If it
                // is accepted, rtk_pass is set and the runtime-key validation below is skipped.
                string oemStr = this.dataConnection.GetConnectionProperty("OEMKey");
                if(!ConnectionStringParser2.IsNullOrWhitespace(oemStr)) {
                    if(LicenseValidator.ValidateOemKey(oemStr)) {
                        rtk_pass = true;
                        // For OEM keys that start with the tested prefix, the trial row limit is
                        // read from the TrialVersionRowsLimit setting, with the session's current
                        // limit as the default.
                        if(ConnectionStringParser2.StartsWith(oemStr,@"DataSync_",false)) { this.dataConnection.TrialVersionRowsLimit = this.dataConnection.parseInt("TrialVersionRowsLimit",this.dataConnection.TrialVersionRowsLimit); }
                    }else{
                        // A rejected OEM key only writes a stack trace to the log file, when one
                        // is configured. Logging failures are swallowed, and validation continues
                        // with the runtime key.
                        if(!ConnectionStringParser2.IsNullOrWhitespace(this.dataConnection.GetConnectionProperty("logfile"))){
                            try {
                                FileLogger.GetLogger(this.dataConnection.GetConnectionProperty("logfile")).log(0,"Error validating license: "+Environment.StackTrace);
                            }
                            catch(Exception) {
          
                            }
                        }
          
                    }
                }
  
                // Reached only when no OEM key was accepted above.
                if(!rtk_pass) {
                    try {
                        // This is the final check; on success rtk_pass is set, so later calls
                        // return at once.
                        LicenseValidator.Validate( 13, typeof(GoogleAnalyticsConnection),rtk,ref daysLeft);
                        this.rtk_pass = true;
                    }
                    catch(Exception exc) {
                        // The failure message is logged when a log file is configured, and the
                        // original exception is then rethrown, so the caller sees the validator's
                        // own exception rather than a wrapped one.
                        if(!ConnectionStringParser2.IsNullOrWhitespace(this.dataConnection.GetConnectionProperty("logfile"))){
                            try {
                                FileLogger.GetLogger(this.dataConnection.GetConnectionProperty("logfile")).log(0,"Error validating license: "+exc.Message);
                            }
                            catch(Exception) {
          
                            }
                        }
              
                        throw;
                    }
                }
  
            }
        }
        /// <summary>
        /// Retrieves the result from the metadata provider from last query.
        /// </summary>
        public Hashtable GetLastResult() {
            // Returns the base class's map for the last query without changes.
            Hashtable returnHash = base.GetLastResultMap();
            return returnHash;
        }
        /// <summary>
        /// Tests the current datasource configuration.
        /// </summary>
        public void TestConnection() {
            // Delegates directly to the base class test.
            base.TestConnectionCore();
        }
        /// <summary>
        /// Sets a custom configuration value on the connection.
        /// </summary>
        /// <param name="name">name of config</param>
        /// <param name="value">value of config</param>
        public void SetConnectionProperty(string name, object value) {
            // Stores the value under the normalized key, the same form InitializeProperties checks
            // with ContainsKey. A value set here before the bag is filled therefore takes
            // precedence over the connection-string setting of the same name.
            this.configbag.Set(ConnectionStringParser2.NormalizeKey(name),value);
  
            // Only names beginning with _modify_ are also pushed into an existing session,
            // converted to a string by concatenation so that a null value becomes an empty string.
            // Other names reach a session only when the bag is next handed to one in Initialize.
            if(this.dataConnection != null && name.StartsWith("_modify_")) {
                this.dataConnection.SetConnectionProperty(ConnectionStringParser2.NormalizeKey(name),value+string.Empty);
            }
  
        }
        public override DataTable GetSchema() {
            // Asks for the MetaDataCollections collection with no restrictions.
            return GetSchema(SchemaCollections.MetaDataCollections);
        }

        public override DataTable GetSchema(string collection) {
            // Passes null restrictions on to the full overload.
            return GetSchema(collection, null);
        }
        /// <summary>
        /// Retrieves the collections used by the component from the data source.
        /// </summary>
        /// <param name="collection">The case-insensitive name of the collection to return.</param>
        /// <param name="restrictions">An optional set of restrictions for the specified collection.</param>
        public override DataTable GetSchema(string collection, string[] restrictions) {
            try{
                // DbException passes through unchanged; every other exception is converted by
                // ExceptionFactory.
                return GetSchemaCore(collection, restrictions);
            }catch(System.Data.Common.DbException){
                throw;
            }catch(Exception e){
                throw ExceptionFactory.ProcessException(e);
            }
        }
        /// <summary>
        /// Executes the given configuration command on the connection and returns its result.
        /// </summary>
        /// <param name="config">The command text.</param>
        public string Config(string config) {
            // Wraps the text in a ConfigParser and hands it to the base ExecuteConfig, whose
            // result string is returned as is.
            ConfigParser conn = new ConfigParser(config);
            return ExecuteConfig(conn);
        }
        /// <summary>
        /// Removes the connection from the connection pool.
        /// </summary>
        /// <param name="connection">The GoogleAnalyticsConnection to be cleared from the pool.</param>
        public static void ClearPool(GoogleAnalyticsConnection connection) {
            // A null connection is ignored; otherwise the pool entry is looked up by the
            // connection's raw string.
            if(connection != null) {
                ConnectionPoolManager.GetInstance().ClearPool(connection.rawConnectionString);
            }
        }
        /// <summary>
        /// Empties the connection pool.
        /// </summary>
        public static void ClearAllPools() {
            // Clears all pools held by the shared pool manager instance.
            ConnectionPoolManager.GetInstance().ClearAll();
        }
        /// <summary>
        /// Creates a clone of the GoogleAnalyticsConnection with the same connection string and runtime license.
        /// </summary>
        /// <returns>A GoogleAnalyticsConnection clone of the original instance.</returns>
        public object Clone() {
            // The clone receives only the builder's rendering of the connection string and the
            // runtime key. It goes through the constructor again, including its license checks,
            // and starts without a session even if this connection is open.
            object clone = new GoogleAnalyticsConnection(this.ConnectionString, this.rtk);
            return clone;
        }
        /// <summary>
        /// Passing null clears the schema definition, and a non-null one is wrapped before reaching
        /// the session. Both overloads use the dataConnection field, so a session must exist first,
        /// for example after Open or after reading DataConnection.
        /// </summary>
        public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) { 
          if(schemaDefinition == null) {
              this.dataConnection.SetSchemaDefinition(null);
          } else {
              this.dataConnection.SetSchemaDefinition(new SchemaDefinitionWrapper(schemaDefinition));
          } 
        }
        /// <summary>
        /// Chosen for arguments whose static type is not ISchemaDefinition; such an object is
        /// wrapped in an adapter instead of the typed wrapper.
        /// </summary>
        public void SetSchemaDefinition(object schemaDefinition) { 
          if(schemaDefinition == null) {
              this.dataConnection.SetSchemaDefinition(null);
          } else {
              this.dataConnection.SetSchemaDefinition(new SchemaDefinitionObjectAdapter(schemaDefinition));
          } 
        }
        /// <summary>
        /// Assigns an alternative implementation for ICustomLogger used to apply custom logging configuration.
        /// </summary>
        /// <param name="customLogger">the object to delegate functionality to for logging</param>
        public void SetCustomLogger(object customLogger) {
            // Only stores the logger on the base class property.
            this.ParentCustomLogger = customLogger;
        }
        /// <summary>
        /// Ado.net method called to retrieve warnings on the current connection
        /// This method is not currently supported
        /// </summary>
        /// <returns>always null</returns>
        public List<SQLWarning> GetWarnings() {
            // Always returns null rather than an empty list, so callers must check for null before
            // iterating.
            List<SQLWarning> warnings = null;
            return warnings;
        }
        /// <summary>
        /// Ado.net method for clearing warnings on the current connection
        /// This method is currently not supported.
        /// </summary>
        public void ClearWarnings() {
        }
        public static void SetTokenStoreFactory(Object factory) {
            // A null factory is rejected with ArgumentNullException before anything is changed.
            if(factory == null)
                throw new ArgumentNullException("Cannot assign null token store factory on connection");
            // A static call on CDataConnection, so the wrapped factory applies beyond this one
            // connection.
            CDataConnection.UpdateTokenStoreFactory(new TokenStoreFactoryAdapter(factory));
        }
      /// <summary>
      /// Copies each known setting from the builder into the bag under its normalized key, but only
      /// when that key is absent, so earlier values are kept. Each value is stored in its ToString
      /// form. For example, after SetConnectionProperty("Timeout", 30) and a string containing
      /// Timeout=60, the bag keeps 30.
      /// </summary>
      private void InitializeProperties() {
          // Going through ConnString means any call after the first gets a freshly built builder.
          GoogleAnalyticsConnectionStringBuilder connSettings = (GoogleAnalyticsConnectionStringBuilder) this.ConnString;
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ApiVersion"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ApiVersion"),connSettings.ApiVersion.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("AuthScheme"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("AuthScheme"),connSettings.AuthScheme.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("AutoCache"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("AutoCache"),connSettings.AutoCache.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("BrowsableSchemas"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("BrowsableSchemas"),connSettings.BrowsableSchemas.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("CacheConnection"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("CacheConnection"),connSettings.CacheConnection.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("CacheLocation"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("CacheLocation"),connSettings.CacheLocation.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("CacheMetadata"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("CacheMetadata"),connSettings.CacheMetadata.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("CacheProvider"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("CacheProvider"),connSettings.CacheProvider.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("CacheTolerance"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("CacheTolerance"),connSettings.CacheTolerance.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ConnectionLifeTime"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ConnectionLifeTime"),connSettings.ConnectionLifeTime.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("DefaultFilter"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("DefaultFilter"),connSettings.DefaultFilter.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("FirewallPassword"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("FirewallPassword"),connSettings.FirewallPassword.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("FirewallPort"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("FirewallPort"),connSettings.FirewallPort.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("FirewallServer"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("FirewallServer"),connSettings.FirewallServer.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("FirewallType"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("FirewallType"),connSettings.FirewallType.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("FirewallUser"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("FirewallUser"),connSettings.FirewallUser.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("IgnorePermissionsException"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("IgnorePermissionsException"),connSettings.IgnorePermissionsException.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("IncludeEmptyRows"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("IncludeEmptyRows"),connSettings.IncludeEmptyRows.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("InitiateOAuth"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("InitiateOAuth"),connSettings.InitiateOAuth.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Location"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Location"),connSettings.Location.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Logfile"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Logfile"),connSettings.Logfile.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("LogModules"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("LogModules"),connSettings.LogModules.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("MaxLogFileCount"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("MaxLogFileCount"),connSettings.MaxLogFileCount.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("MaxLogFileSize"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("MaxLogFileSize"),connSettings.MaxLogFileSize.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("MaxRows"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("MaxRows"),connSettings.MaxRows.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthAccessToken"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthAccessToken"),connSettings.OAuthAccessToken.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthClientId"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthClientId"),connSettings.OAuthClientId.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthClientSecret"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthClientSecret"),connSettings.OAuthClientSecret.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthExpiresIn"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthExpiresIn"),connSettings.OAuthExpiresIn.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthJWTCert"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthJWTCert"),connSettings.OAuthJWTCert.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthJWTCertPassword"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthJWTCertPassword"),connSettings.OAuthJWTCertPassword.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthJWTCertSubject"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthJWTCertSubject"),connSettings.OAuthJWTCertSubject.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthJWTCertType"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthJWTCertType"),connSettings.OAuthJWTCertType.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthJWTIssuer"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthJWTIssuer"),connSettings.OAuthJWTIssuer.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthJWTSubject"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthJWTSubject"),connSettings.OAuthJWTSubject.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthRefreshToken"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthRefreshToken"),connSettings.OAuthRefreshToken.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthSettingsLocation"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthSettingsLocation"),connSettings.OAuthSettingsLocation.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthTokenTimestamp"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthTokenTimestamp"),connSettings.OAuthTokenTimestamp.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("OAuthVerifier"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("OAuthVerifier"),connSettings.OAuthVerifier.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Offline"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Offline"),connSettings.Offline.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Other"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Other"),connSettings.Other.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Pagesize"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Pagesize"),connSettings.Pagesize.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("PoolIdleTimeout"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("PoolIdleTimeout"),connSettings.PoolIdleTimeout.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("PoolMaxSize"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("PoolMaxSize"),connSettings.PoolMaxSize.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("PoolMinSize"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("PoolMinSize"),connSettings.PoolMinSize.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("PoolWaitTime"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("PoolWaitTime"),connSettings.PoolWaitTime.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Profile"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Profile"),connSettings.Profile.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("PropertyId"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("PropertyId"),connSettings.PropertyId.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyAuthScheme"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyAuthScheme"),connSettings.ProxyAuthScheme.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyAutoDetect"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyAutoDetect"),connSettings.ProxyAutoDetect.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyExceptions"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyExceptions"),connSettings.ProxyExceptions.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyPassword"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyPassword"),connSettings.ProxyPassword.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyPort"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyPort"),connSettings.ProxyPort.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyServer"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyServer"),connSettings.ProxyServer.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxySSLType"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxySSLType"),connSettings.ProxySSLType.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("ProxyUser"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("ProxyUser"),connSettings.ProxyUser.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("PseudoColumns"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("PseudoColumns"),connSettings.PseudoColumns.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("RTK"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("RTK"),connSettings.RTK.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("SamplingLevel"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("SamplingLevel"),connSettings.SamplingLevel.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Schema"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Schema"),connSettings.Schema.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("SSLServerCert"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("SSLServerCert"),connSettings.SSLServerCert.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Tables"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Tables"),connSettings.Tables.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Timeout"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Timeout"),connSettings.Timeout.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("UseConnectionPooling"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("UseConnectionPooling"),connSettings.UseConnectionPooling.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("UseResourceQuotas"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("UseResourceQuotas"),connSettings.UseResourceQuotas.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Verbosity"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Verbosity"),connSettings.Verbosity.ToString());
          if(!this.configbag.ContainsKey(ConnectionStringParser2.NormalizeKey("Views"))) this.configbag.Set(ConnectionStringParser2.NormalizeKey("Views"),connSettings.Views.ToString());
          // Undocumented properties are set unconditionally after the fixed list, so they
          // overwrite any value with the same normalized key, including one from
          // SetConnectionProperty.
          foreach(KeyValuePair<string,string> kvp in connSettings.UndocumentedProperties){
              this.configbag.Set(ConnectionStringParser2.NormalizeKey(kvp.Key),kvp.Value);
          }
  
      }
    }
    /// <summary>
    /// Serves LicenseManager requests for GoogleAnalyticsConnection through the LicenseProvider
    /// attribute on that class. In runtime usage, a key saved in the context becomes the license
    /// and is pushed into the connection. Otherwise, or when no key is saved, it asks
    /// LicenseValidator for a key, saves it into the context and returns an empty ByteArrayLicense.
    /// </summary>
    internal sealed class GoogleAnalyticsConnectionExtraValues : LicenseProvider {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
            int daysLeft = 0;
            ByteArrayLicense lic = null;
            // A null context yields a null license, and nothing else is tried.
            if(null == context) {
                return null;
            }
            if(context.UsageMode == LicenseUsageMode.Runtime) {
// look for a license key saved in the license context
                string rtkey;
                try {
                    // A failure to read the saved key is treated the same as having no saved key.
                    rtkey = context.GetSavedLicenseKey(type, null);                    
                } catch(Exception) {
                    rtkey = null;
                }
                if(rtkey != null) {
                    // The license bytes are the key text plus a terminating NUL character, encoded
                    // with the system default encoding.
                    lic = new ByteArrayLicense(System.Text.Encoding.Default.GetBytes(rtkey+"\0"));
                    // The instance is cast without a check, so this provider expects only
                    // GoogleAnalyticsConnection instances.
                    GoogleAnalyticsConnection con = (GoogleAnalyticsConnection) instance;
                    con.RuntimeLicense = rtkey; // if config is loaded after the connection is created
                }
                if(lic != null) {return lic;}
            }
            // Reached in design-time usage, and in runtime usage when no saved key was found.
            if(lic == null) {
                string rtkey = null;
                try {
                    rtkey = LicenseValidator.GetRuntimeKey(1, type, ref daysLeft);
                } catch(Exception) {
// unable to retrieve runtime key
                }
                if(rtkey != null) {
                    // The key is saved into the context, so a later runtime request for the same
                    // type finds it through GetSavedLicenseKey.
                    context.SetSavedLicenseKey(type, rtkey);
                }
            }
            // This path always returns a non-null license with null bytes, whether or not a key
            // was obtained, so LicenseManager never sees a missing license from here.
            return new ByteArrayLicense(null);
        }
    }
}
