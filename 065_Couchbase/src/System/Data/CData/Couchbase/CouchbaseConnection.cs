/*
 * Exposes a Couchbase data source as an ADO.NET DbConnection by wrapping a provider-level native
 * connection that is created lazily from a collection of connection properties. The constructors
 * store the raw connection string and then run license validation up front, through an OEMKey
 * found in the string, an explicit runtime key, or the component-model LicenseManager.
 * CheckLicense performs a similar check later, using properties read back from the native
 * connection. Open consults the connection pool and, when no pool entry exists, copies every
 * builder setting into connectionProperties through InitializeProperties before the base class
 * opens. Transactions, schema queries and commands all go through the native connection, and Close
 * disposes the current transaction before closing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Transactions;
using Provider = Couchbase.Provider;
using EvdeFen.Sql;

namespace System.Data.CData.Couchbase {
  /// <summary>
  /// The LicenseProvider attribute makes the LicenseManager.Validate calls in the constructor
  /// consult CouchbaseConnectionExtraValues for this type. The Designer and ToolboxItem attributes
  /// name their types only as strings, so those types are resolved only when a design surface asks
  /// for them.
  /// </summary>
  [LicenseProvider(typeof(CouchbaseConnectionExtraValues))]
  [Designer("System.Data.CData.Couchbase.CouchbaseConnectionDesigner, System.Data.CData.Couchbase.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [ToolboxItem("System.Data.CData.Couchbase.CouchbaseConnectionToolboxItem, System.Data.CData.Couchbase.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class CouchbaseConnection : Provider.ProviderConnection, IDbConnection, IDisposable, ICloneable {
    /// <summary>
    /// Runtime key from the constructor argument, the RuntimeLicense setter, the builder's RTK or
    /// the native connection's rtk property. It stays null until one of these supplies it, and
    /// Clone passes it on to the copy.
    /// </summary>
    private string rtk = null;
    /// <summary>
    /// Builder cached by the ConnString getter. CheckLicense dereferences it without a null check,
    /// so ConnString must have been read first, which InitializeProperties does.
    /// </summary>
    internal CouchbaseConnectionStringBuilder connString = null;
    /// <summary>
    /// Set as soon as any license path succeeds, whether OEM key, explicit runtime key or
    /// LicenseValidator.Validate. While it is true, CheckLicense skips all of its work.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// Passed by ref to LicenseValidator.Validate, which may write to it. It holds -1 until that
    /// happens.
    /// </summary>
    private int daysLeft = -1;
    /// <summary>
    /// Most recent transaction returned by BeginTransaction. Close disposes and clears it. A later
    /// BeginTransaction call replaces the reference without disposing the earlier object.
    /// </summary>
    private CouchbaseTransaction _transaction;
    /// <summary>
    /// Designer-facing text only. The getter returns a fixed build string, and the setter discards
    /// whatever value it is given.
    /// </summary>
    [DefaultValue("CData ADO.NET Provider for Couchbase 2022 - www.vendor.example")]
    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutCouchbaseConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string About { 
      get { 
        return "CData ADO.NET Provider for Couchbase 2022 [Build 8257]";
      }
      set { }
    }
    /// <summary>
    /// Runs once per application domain, before the type is first used, so every connection uses
    /// English for provider localization regardless of the thread's culture.
    /// </summary>
    static CouchbaseConnection() {
      Provider.LocalizationSettings.SetLanguage("en");
    }
    /// <summary>
    /// The default constructor.
    /// </summary>
    public CouchbaseConnection() : this("") {

    }

    /// <summary>
    /// The factory destruct method.
    /// </summary>
    ~CouchbaseConnection() {

    }

    /// <summary>
    /// Initializes a new instance of the CouchbaseConnection class.
    /// </summary>
    public CouchbaseConnection(CouchbaseConnectionStringBuilder settings) : this(settings.ConnectionString, null) {}

    /// <summary>
    /// Initializes a new instance of the CouchbaseConnection class.
    /// </summary>
    public CouchbaseConnection(CouchbaseConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {}

    /// <summary>
    /// Initializes a new instance of the CouchbaseConnection class.
    /// </summary>
    public CouchbaseConnection(string connectionString) : this(connectionString, null) {}
    /// <summary>
    /// Holds the License object returned by LicenseManager.Validate in design-time usage mode. It
    /// stays null on the runtime-key and runtime LicenseManager paths.
    /// </summary>
    private License lob = null; 
    /// <summary>
    /// Static key passed to both LicenseManager.LockContext and UnlockContext. The same object must
    /// be used for both calls, or unlocking throws.
    /// </summary>
    private static readonly object licenseManagerLock = new object();
    /// <summary>
    /// Initializes a new instance of the CouchbaseConnection class with the given connection string.
    /// </summary>
    public CouchbaseConnection(string connectionString, string rtk) {
      // Stored before any license work so that ConnString, Open and pool lookups can use the
      // string even when the OEM key path returns early.
      RawConnectionString = connectionString; 
      // Everything in the OEMKey scan is wrapped, so a parse or lookup failure falls through to
      // the runtime-key and LicenseManager paths below instead of failing construction.
      try {
        // A cheap case-insensitive substring test avoids parsing strings that cannot contain the
        // key. A match inside some other setting's value still triggers a full parse, which then
        // finds no OEMKey setting and changes nothing.
        if (!Provider.StringUtils.IsEmpty(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
          Provider.ConnectionStringParser parser = new Provider.ConnectionStringParser(connectionString);
          // Walks the parsed settings until Next returns null. Only the first setting whose name
          // equals OEMKey, ignoring case, is examined, because the loop breaks right after it.
          for (Provider.ConnectionSetting rs; (rs = parser.Next()) != null;) {
            if (Provider.StringUtils.EqualsIgnoreCase("OEMKey", rs.Name)) {
              string oemkey = (string)rs.Value;
              if (oemkey != null) {
                // A valid OEM key sets rtk_pass and returns immediately. The runtime-key and
                // LicenseManager checks are then skipped entirely, so rtk stays null and lob stays
                // unset.
                if (Provider.LicenseValidator.ValidateOemKey(oemkey)) {
                  rtk_pass = true;
                  return;
                } if (!Provider.StringUtils.IsEmpty(nativeConnection.GetConnectionProperty("logfile"))) {
                  try {
                    Provider.Logger.GetLogger(nativeConnection.GetConnectionProperty("logfile")).Log(Provider.LogLevel.Error, "Error validating license: " + Environment.StackTrace);
                  } catch (Exception) {}
                }
              }
              break;
            }
          }
        }        
      } catch (Exception) {}
      // An explicit runtime key takes priority over LicenseManager. It is stored for
      // RuntimeLicense and Clone and checked with the provider validator. rtk_pass is set only if
      // Validate returns without throwing.
      if (rtk != null) {
        this.rtk = rtk;
        Provider.LicenseValidator.Validate(13, typeof(CouchbaseConnection), rtk, ref daysLeft);
        rtk_pass = true;
      } else if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
        bool licenseManagerLockTaken = false;
        try {
          // Locks on the LicenseManager type so another thread cannot swap CurrentContext between
          // the save and the restore below. Using the lockTaken overload means Exit runs only if
          // Enter actually acquired the lock.
          System.Threading.Monitor.Enter(typeof(System.ComponentModel.LicenseManager), ref licenseManagerLockTaken);
          LicenseContext oldLicense = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            // CurrentContext can only be replaced while the context is unlocked, so it is assigned
            // before LockContext. The finally block reverses that order: it unlocks first and only
            // then restores the saved context.
            System.ComponentModel.LicenseManager.CurrentContext = new Provider.RuntimeLicenseContext();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.Validate(typeof(CouchbaseConnection), this);
          } catch (Exception) {} finally {
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = oldLicense;
          }
        } finally {
          if (licenseManagerLockTaken) { 
            System.Threading.Monitor.Exit(typeof(System.ComponentModel.LicenseManager));
          }
        }
      } else {
        // In design-time mode the standard LicenseManager check runs without a catch, so a
        // LicenseException from a missing design-time license propagates out of the constructor.
        lob = System.ComponentModel.LicenseManager.Validate(typeof(CouchbaseConnection), this); 
      }
    }


    /// <summary>
    /// The logging event.
    /// </summary>
    public new event ConnectionLogHandler Log {
      // Handlers accumulate on the base class's logHandler delegate, which is the one the native
      // connection's logging is routed through.
      add {
        base.logHandler += value;
      }
      // When the last handler is removed and a native connection exists, its log target is reset
      // to null, so log output stops being routed to this now-empty event.
      remove {
        base.logHandler -= value;
        if (base.logHandler == null && base.nativeConnection != null) {
          base.nativeConnection.SetLogTarget(null);
        }
      }
    }

    /// <summary>
    /// The schema transformation event which has information about an event occurring during Sync Schema operation.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema {
      // The base field is a plain Delegate, so Delegate.Combine and Delegate.Remove are used
      // instead of += and -=. Removing a handler that was never added leaves the list unchanged.
      add {
        base.syncTransformSchemaHandler = Delegate.Combine(base.syncTransformSchemaHandler, value);
      }
      remove {
        base.syncTransformSchemaHandler = Delegate.Remove(base.syncTransformSchemaHandler, value);
      }
    }

    /// <summary>
    /// The row transformation event which has information about an event occurring during Sync Schema operation. 
    /// </summary>
    public event SyncTransformEventHandler SyncTransformRow {
      // Same combine-and-remove pattern as SyncTransformSchema, kept on a separate base-class
      // delegate so row and schema handlers are independent.
      add {
        base.syncTransformRowHandler = Delegate.Combine(base.syncTransformRowHandler, value);
      }
      remove {
        base.syncTransformRowHandler = Delegate.Remove(base.syncTransformRowHandler, value);
      }
    }

        /// <summary>
        /// The runtime license.
        /// </summary>
        [Description("Runtime license key (derived automatically from the development license).")]
        [DefaultValue("")]
        [Browsable(false)]
        [Category("Couchbase")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string RuntimeLicense {
            // Returns a cached non-empty key directly. Otherwise it asks the validator to derive
            // one, stores the result in rtk, and turns a null result or any exception into an
            // empty string. The local daysLeft hides the field, so the count written by
            // GetRuntimeLicense is not kept.
            get {
                int daysLeft;
                if (rtk != null && rtk.Length > 0)
                    return rtk;
                try {
                    daysLeft = 0;
                    rtk = Provider.LicenseValidator.GetRuntimeLicense(13, typeof(CouchbaseConnection), ref daysLeft);
                } catch (Exception) {}
                return (rtk == null) ? "" : rtk;
            }
            // Null and empty values leave the key unchanged. The literal "-" clears it: because
            // "-" is non-empty, it is first assigned and then immediately reset to null.
            set {
                if (value != null && value.Length > 0)
                    rtk = value;
                if (("-").Equals(value)) 
                    rtk = null;

            }
        }

        /// <summary>
        /// Determines if the license is valid.
        /// </summary>
        public bool CheckRuntimeLicense {
            // True only when the validator returns 0 for the current rtk; any other result code
            // gives false. It reads rtk exactly as stored, without the lazy derivation that
            // RuntimeLicense performs.
            get {
                int CheckLicense = Provider.LicenseValidator.CheckRuntimeLicense(13, rtk);
                if (CheckLicense == 0) 
                    return true;
                else 
                    return false;
            }
        }

    /// <summary>
    /// On first use, a builder already held by a pool entry for the same raw string is reused, so
    /// pooled connections share parsed settings. If there is no such entry, the builder is parsed
    /// from RawConnectionString and cached in connString.
    /// </summary>
    internal override DbConnectionStringBuilder ConnString {
      get { 
         if (connString == null) {
            Provider.ConnectionPoolEntry poolEntry = Provider.ConnectionPoolManager.GetInstance().GetEntry(RawConnectionString);
            if (poolEntry != null && poolEntry.ConnectionStringBuilder != null) {
              connString = (CouchbaseConnectionStringBuilder)poolEntry.ConnectionStringBuilder;
              return connString;
            }
            connString = new CouchbaseConnectionStringBuilder(RawConnectionString);
          } else {
            connString = new CouchbaseConnectionStringBuilder(RawConnectionString);
          }
          return connString;
      }
    }

    /// <summary>
    /// The connection string used to open the connection.
    /// </summary>
    public override string ConnectionString {
      // Returns the builder's regenerated ConnectionString, which can differ in formatting or key
      // order from the text that was originally assigned.
      get {
          CouchbaseConnectionStringBuilder consString = (CouchbaseConnectionStringBuilder) ConnString;
          string connString = consString.ConnectionString;
          return connString;
      }
      // Closes first, so a native connection opened with the old settings is never left open under
      // a new string. The new raw string is picked up by the next ConnString read or Open.
      set { 
        Close();
        RawConnectionString = value; 
      }
    }

    /// <summary>
    /// Creates the native connection through Initialize on first access, so members that go through
    /// DataConnection work before Open. Members that read nativeConnection directly do not trigger
    /// this creation.
    /// </summary>
    internal override Provider.NativeConnection DataConnection { 
      get { 
        if (nativeConnection == null) {
          Initialize();
        }
        return nativeConnection; 
      }
    }
     
    //
    // Summary
    //     Gets the time to wait while trying to establish a connection before terminating
    //     the attempt and generating an error.
    //
    // Returns:
    //     The time (in seconds) to wait for a connection to open.
    public override int ConnectionTimeout {
      // Reading the timeout through DataConnection creates the native connection as a side effect
      // if it does not exist yet.
      get {
        return DataConnection.GetConnectionTimeout();
      }
    }

    /// <summary>
    /// Retrieves the name of the current catalog or database if it has been set.
    /// </summary>
    public override string Database {
      get {
        return nativeConnection.GetCatalogName();
      }
    }

    /// <summary>
    /// The name of the data source of the provider.
    /// </summary>
    public override string DataSource {
      get {
        // Reports a fixed provider constant, not the server named in the connection string.
        return Provider.ProviderConstants.DataSourceName;
      }
    }

    /// <summary>
    /// Code written against DbConnection, such as DbProviderFactories.GetFactory(DbConnection),
    /// gets the shared CouchbaseProviderFactory.Instance through this override.
    /// </summary>
    protected override System.Data.Common.DbProviderFactory DbProviderFactory 
    {
      get { return this.ProviderFactory; }
    }
    public CouchbaseProviderFactory ProviderFactory {
        get { return CouchbaseProviderFactory.Instance; }
    }

    /// <summary>
    /// The current version of the provider.
    /// </summary>
    public override string ServerVersion {
      // A constant build number rather than a value queried from the server, so it can be read
      // while the connection is closed.
      get {
        return "22.0.8257.0";
      }
    }
     
    /// <summary>
    /// Returns true if the connection is open. False otherwise.
    /// </summary>
    public override ConnectionState State {
      // Reports Open only when a native connection exists and says it is open. Before Initialize
      // has run, the state is always Closed.
      get {
        return (nativeConnection != null && nativeConnection.IsOpen()) ? ConnectionState.Open : ConnectionState.Closed;
      }
    }

    /// <summary>
    /// DbConnection.BeginTransaction routes here, so generic callers get the same
    /// CouchbaseTransaction as callers of the typed overload.
    /// </summary>
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
      return BeginTransaction(isolationLevel);
    }

    /// <summary>
    /// Registers a scalar function to the connection.
    /// </summary>
    public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
      // Static, so the registration is not tied to any connection instance and is made through the
      // FunctionRegistry type itself.
      Provider.FunctionRegistry.Register(function);
    }

    /// <summary>
    /// Returns a CouchbaseTransaction object for this connection instance.
    /// </summary>
    public CouchbaseTransaction BeginTransaction(IsolationLevel isolationLevel) {
      // Opens the connection implicitly when it is not already open. When the native layer reports
      // transaction support (false if the option is absent), the isolation level is passed as its
      // enum integer, for example ReadCommitted as 4096, and a native transaction begins.
      // Otherwise a transaction object is still returned, built without an isolation level, so
      // callers always get a non-null object.
      try
      {
        if (State != ConnectionState.Open)
        {
          Open();
        }
        if (nativeConnection.GetBooleanOption(DbOptions.SupportTransaction, false))
        {
          nativeConnection.SetIsolationLevel((int)isolationLevel);
          nativeConnection.BeginTransaction();
          _transaction = new CouchbaseTransaction(this, isolationLevel);
        }
        else {
          _transaction = new CouchbaseTransaction(this);
        }
      }
      catch (Exception ex)
      {
        // Failures from Open, the option lookup or the native begin are all rethrown through
        // ExceptionMapper.Wrap. In that case _transaction keeps whatever it held before.
        throw Provider.ExceptionMapper.Wrap(ex);
      }
      return _transaction;
    }

    /// <summary>
    /// Does nothing; the connection is not enlisted in the given <see cref="System.Transactions.Transaction"/>. </summary>
    /// <param name="transaction">a reference to an existing <see cref="System.Transactions.Transaction"/></param>
    public override void EnlistTransaction(Transaction transaction) {
    }

    /// <summary>
    /// Does nothing; multiple databases are not supported by this driver.
    /// </summary>
    /// <param name="databaseName">the database name</param>
    public override void ChangeDatabase(string databaseName) {
      return;
    }

    /// <summary>
    /// Close the connection to the database.
    /// </summary>
    public override void Close() {
      // Disposes any pending transaction before the native connection is closed beneath it. State
      // is sampled before and after base.Close, so StateChange fires only on a real Open-to-Closed
      // change; closing an already closed connection raises nothing.
      try {
        if (_transaction != null) {
          _transaction.Dispose();
          _transaction = null;  
        }
        var oldState = State;
        base.Close();
        if (oldState != State) {
          OnStateChange(new StateChangeEventArgs(oldState, State));
        }
      }
      catch (Exception ex)
      {
        // Errors from transaction disposal and from base.Close both leave through
        // ExceptionMapper.Wrap.
        throw Provider.ExceptionMapper.Wrap(ex);
      }
    }
    protected override DbCommand CreateDbCommand() {
      return CreateCommand();
    }
      
    /// <summary>
    /// Creates a new CouchbaseCommand object
    /// </summary>
    public CouchbaseCommand CreateCommand() {
      // The command starts with empty text and is bound to this connection. Creating it does not
      // open the connection.
      return new CouchbaseCommand("", this);
    }
    /// <summary>
    /// Opens a connection to a database using the connection string supplied in the Database property.
    /// </summary>
    public override void Open() {
      // Does nothing when the connection is already open. If there is no pool entry for this raw
      // string, builder settings are copied into connectionProperties first. If there is one, the
      // pooled settings are relied on and InitializeProperties is skipped.
      if (State != ConnectionState.Open) {
            try {
                Provider.ConnectionPoolEntry poolEntry = Provider.ConnectionPoolManager.GetInstance().GetEntry(RawConnectionString);
                if (poolEntry == null) {
                    InitializeProperties();
                }
                var oldState = State;
                base.Open();
                if (oldState != State) {
                    OnStateChange(new StateChangeEventArgs(oldState, State));
                }
            } catch (ArgumentException) {
                throw;
            } catch (DbException) {
                throw;
            } catch (Exception ex) {
                    throw Provider.ExceptionMapper.Wrap(ex);
            }
        }
    }

    /// <summary>
    /// Properties are filled before the SessionConnection is created, so SetProperties receives the
    /// complete set. Calling Initialize again replaces nativeConnection with a new instance.
    /// </summary>
    internal override void Initialize()
    {
      InitializeProperties();
        nativeConnection = new Provider.SessionConnection(Provider.ProviderConstants.ProviderName);
        
        nativeConnection.SetProperties(connectionProperties);
    }


    
    /// <summary>
    /// Does nothing once rtk_pass is set. It requires both connString and nativeConnection to be
    /// assigned, because it reads from both without null checks.
    /// </summary>
    internal void CheckLicense() {
        if (!rtk_pass) {
            // Key priority is: an rtk already held, then the builder's RTK, then the native
            // connection's rtk property. Each later source is consulted only while rtk is still
            // null or empty.
            if (!String.IsNullOrEmpty(connString.RTK) && String.IsNullOrEmpty(rtk)) 
                rtk = connString.RTK;
            if (String.IsNullOrEmpty(rtk))
                rtk = nativeConnection.GetConnectionProperty("rtk");
            // A non-empty OEMKey property is validated first. If it passes, the runtime-key check
            // below is skipped.
            string oemkey = nativeConnection.GetConnectionProperty("OEMKey");
            if (!Provider.StringUtils.IsEmpty(oemkey))
            {
                if (Provider.LicenseValidator.ValidateOemKey(oemkey)) {
                    rtk_pass = true;
                    if (Provider.StringUtils.StartsWith(oemkey, "DataSync_", false)) {
                        // Keys starting with DataSync_ also take TrialVersionRowsLimit from the
                        // connection properties, with the current TrialRowsLimit passed as the
                        // fallback value.
                        nativeConnection.TrialRowsLimit = nativeConnection.GetIntConnectionProperty("TrialVersionRowsLimit", nativeConnection.TrialRowsLimit);
                    }
                }
                else
                {
                    // An invalid OEM key does not throw. It only writes the current stack trace to
                    // the configured logfile, if there is one, and then falls through to
                    // runtime-key validation.
                    string logFile = nativeConnection.GetConnectionProperty("logfile");
                    if (!Provider.StringUtils.IsEmpty(logFile))
                    {
                        try
                        {
                            Provider.Logger.GetLogger(logFile).Log(Provider.LogLevel.Error, "Error validating license: " + System.Environment.StackTrace);
                        }
                        catch (Exception ex) { }
                    }
                }
            } if (!rtk_pass) {
                // Reached when no OEM key passed. The runtime key is validated; on failure, the
                // message is logged to the configured logfile when one is set, and the original
                // exception is rethrown. Logging errors are swallowed so they never replace that
                // exception.
                try {
                    Provider.LicenseValidator.Validate(13, typeof(CouchbaseConnection), rtk, ref daysLeft);
                    rtk_pass = true;
                } catch (Exception ex) {
                    string logFile = nativeConnection.GetConnectionProperty("logfile");
                    if (!Provider.StringUtils.IsEmpty(logFile)) {
                        try {
                            Provider.Logger.GetLogger(logFile).Log(Provider.LogLevel.Error, "Error validating license: " + ex.Message);
                        } catch (Exception logEx) { }
                    }
                    throw;
                }
            }
        }   
	}

    /// <summary>
    /// Returns a Hashtable with the results of the last driver command, if any.
    /// </summary>
    public Hashtable GetLastResult() {
      return GetLastResultCore();
    }
    /// <summary>
    /// Verifies that the database and user credentials are valid.
    /// </summary>
    public void TestConnection() {
      TestConnectionCore();
    }
    /// <summary>
    /// Manually set connection properties. This method can be used to override properties not exposed in the provided connection string, or
    /// complex properties such as logging or authentication that require multiple parameters.
    /// </summary>
    /// <param name="name">The connection property's user-facing name.</param>
    /// <param name="value">The connection property's value. The value must be of the correct serialization type: Integer, String, or Boolean.</param>
    public void SetConnectionProperty(string name, object value) {
      // The key is normalized the same way InitializeProperties normalizes its keys. Because
      // InitializeProperties only fills keys that are absent, a value set here before Open wins
      // over the connection-string value.
      connectionProperties.Set(Provider.StringUtils.NormalizeKey(name), value);
      // Once the native connection exists, only names beginning with _modify_ (a case-sensitive
      // test on the raw name) are forwarded to it. The value is converted by string concatenation,
      // so null becomes an empty string. Other names take effect only at the next Initialize.
      if (nativeConnection != null && name.StartsWith("_modify_")) {
          nativeConnection.SetConnectionProperty(Provider.StringUtils.NormalizeKey(name), value + "");
      }
   }
    /// <summary>
    /// Retrieves the schema for the data provider.
    /// </summary>
    /// <returns></returns>
    public override DataTable GetSchema() {
        // With no arguments, returns the MetaDataCollections listing, which names the collections
        // the other overloads accept.
        return GetSchema(Provider.SchemaCollectionNames.MetaDataCollections);
    }


    /// <summary>
    /// Returns schema information for the data source of this CouchbaseConnection
    /// using the specified string for the schema name.
    /// </summary>
    public override DataTable GetSchema(string collection) {
      return GetSchema(collection, null);
    }

    /// <summary>
    /// DbException propagates unchanged. Any other failure from GetSchemaCore is wrapped through
    /// ExceptionMapper.
    /// </summary>
    public override DataTable GetSchema(string collection, string[] restrictions) {
      try {
        return GetSchemaCore(collection, restrictions);
      }
      catch (DbException) {
        throw;
      }
      catch (Exception ex)
      {
        throw Provider.ExceptionMapper.Wrap(ex);
      }
    }
    /// <summary>
    /// Parses the configuration text into ConfigSettings and returns whatever string the base
    /// connection's ApplyConfig produces for it.
    /// </summary>
    public string Config(string config) {
      var _cp = new Provider.ConfigSettings(config);
      return base.ApplyConfig(_cp);
    }
    /// <summary>
    /// Closes any pooled connections to the specified database.
    /// </summary>
    public static void ClearPool(CouchbaseConnection connection) {
      // A null connection is ignored. The pool is identified by RawConnectionString, the same key
      // Open and ConnString use for their pool lookups.
      if (connection != null)
        Provider.ConnectionPoolManager.GetInstance().ClearPool(connection.RawConnectionString);
    }
    /// <summary>
    /// Closes any pooled connections across all database.
    /// </summary>
    public static void ClearAllPools() {
      // Clears every pool held by the pool manager singleton, regardless of which connection
      // created it.
      Provider.ConnectionPoolManager.GetInstance().ClearAll();
    }
    /// <summary>
    /// Clones the connection.
    /// </summary>
    public object Clone() {
      // The copy is built from the regenerated ConnectionString rather than RawConnectionString,
      // and it reuses rtk, so its constructor runs the license checks again. It starts with no
      // native connection and no transaction of its own.
      return new CouchbaseConnection(ConnectionString, rtk);
    }
    /// <summary>
    /// Implementation specific method to set the schema definition.
    /// </summary>
    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      // Null clears the schema definition on the native connection; a non-null value is wrapped in
      // SchemaDefinitionAdapter. Both paths go through DataConnection, which creates the native
      // connection if needed.
      if (schemaDefinition == null)
        DataConnection.SetSchemaDefinition((Provider.SchemaDefinitionBase)null);
      else
        DataConnection.SetSchemaDefinition(new Provider.SchemaDefinitionAdapter(schemaDefinition));
    }
    /// <summary>
    /// Implementation specific method to set the schema definition.
    /// </summary>
    public void SetSchemaDefinition(object schemaDefinition) {
      // Same as the typed overload, but any object is wrapped in ObjectSchemaDefinitionAdapter. C#
      // picks the ISchemaDefinition overload at compile time whenever the argument's static type
      // implements that interface.
      if (schemaDefinition == null)
        DataConnection.SetSchemaDefinition((Provider.SchemaDefinitionBase)null);
      else
        DataConnection.SetSchemaDefinition(new Provider.ObjectSchemaDefinitionAdapter(schemaDefinition));
    }
    /// <summary>
    /// Sets a custom logger for the connection.
    /// </summary>
    public void SetCustomLogger(object customLogger) {
        // Only stores the object on the base class. It is not checked or wrapped here.
        externalLogger = customLogger;
    }
    /// <summary>
    /// Get a list of the warnings from the most recent operation against the connection.
    /// </summary>
    public List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
      List<global::EvdeFen.Sql.SQLWarning> warnings = null;
      return warnings;
    }
    /// <summary>
    /// Clear all warnings from the connection.
    /// </summary>
    public void ClearWarnings() {
    }

    /// <summary>
    /// Static and applied through NativeConnection, so it is not scoped to a single connection
    /// instance. Null is rejected before any adapter is created.
    /// </summary>
    public static void SetTokenStoreFactory(object factory)
    {
        if (factory == null) {
            throw new ArgumentNullException("Cannot assign null token store factory on connection");
        }
        Provider.NativeConnection.SetTokenStoreFactory(new Provider.TokenStoreFactoryAdapter(factory));
    }
    /// <summary>
    /// Copies each builder setting into connectionProperties under its normalized key, but only
    /// when that key is absent. For example, after SetConnectionProperty("Timeout", 60), a string
    /// containing Timeout=30 still leaves 60 stored. A second call adds nothing for these fixed
    /// keys.
    /// </summary>
    private void InitializeProperties() 
    {

            // Reading ConnString here also fills the connString field, which CheckLicense later
            // dereferences.
            CouchbaseConnectionStringBuilder builder = (CouchbaseConnectionStringBuilder) ConnString;
            // Every block below follows the same check-then-set pattern with the same literal as
            // both the lookup key and the stored key, so each literal must match in both places.
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("AllowJSONParameters"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("AllowJSONParameters"), builder.AllowJSONParameters);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("AnalyticsPort"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("AnalyticsPort"), builder.AnalyticsPort);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("AuthScheme"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("AuthScheme"), builder.AuthScheme);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("AutoCache"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("AutoCache"), builder.AutoCache);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("BrowsableSchemas"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("BrowsableSchemas"), builder.BrowsableSchemas);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CacheConnection"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CacheConnection"), builder.CacheConnection);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CacheLocation"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CacheLocation"), builder.CacheLocation);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CacheMetadata"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CacheMetadata"), builder.CacheMetadata);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CacheProvider"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CacheProvider"), builder.CacheProvider);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CacheTolerance"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CacheTolerance"), builder.CacheTolerance);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ChildSeparator"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ChildSeparator"), builder.ChildSeparator);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ConnectionLifeTime"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ConnectionLifeTime"), builder.ConnectionLifeTime);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ConnectionMode"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ConnectionMode"), builder.ConnectionMode);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CouchbaseService"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CouchbaseService"), builder.CouchbaseService);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CreateTableRamQuota"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CreateTableRamQuota"), builder.CreateTableRamQuota);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("CredentialsFile"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("CredentialsFile"), builder.CredentialsFile);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Dataverse"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Dataverse"), builder.Dataverse);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("DataverseSeparator"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("DataverseSeparator"), builder.DataverseSeparator);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("DNSServer"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("DNSServer"), builder.DNSServer);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ExposeTTL"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ExposeTTL"), builder.ExposeTTL);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FirewallPassword"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FirewallPassword"), builder.FirewallPassword);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FirewallPort"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FirewallPort"), builder.FirewallPort);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FirewallServer"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FirewallServer"), builder.FirewallServer);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FirewallType"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FirewallType"), builder.FirewallType);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FirewallUser"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FirewallUser"), builder.FirewallUser);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FlattenArrays"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FlattenArrays"), builder.FlattenArrays);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FlattenObjects"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FlattenObjects"), builder.FlattenObjects);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FlavorSeparator"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FlavorSeparator"), builder.FlavorSeparator);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("FlexibleSchemas"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("FlexibleSchemas"), builder.FlexibleSchemas);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("GenerateSchemaFiles"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("GenerateSchemaFiles"), builder.GenerateSchemaFiles);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("IgnoreChildAggregates"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("IgnoreChildAggregates"), builder.IgnoreChildAggregates);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("InferNumSampleValues"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("InferNumSampleValues"), builder.InferNumSampleValues);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("InferSampleSize"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("InferSampleSize"), builder.InferSampleSize);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("InferSimilarityMetric"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("InferSimilarityMetric"), builder.InferSimilarityMetric);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("InsertNullValues"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("InsertNullValues"), builder.InsertNullValues);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Location"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Location"), builder.Location);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Logfile"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Logfile"), builder.Logfile);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("LogModules"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("LogModules"), builder.LogModules);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("MaxLogFileCount"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("MaxLogFileCount"), builder.MaxLogFileCount);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("MaxLogFileSize"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("MaxLogFileSize"), builder.MaxLogFileSize);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("MaxRows"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("MaxRows"), builder.MaxRows);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("N1QLPort"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("N1QLPort"), builder.N1QLPort);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("NewChildJoinsMode"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("NewChildJoinsMode"), builder.NewChildJoinsMode);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("NumericStrings"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("NumericStrings"), builder.NumericStrings);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Offline"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Offline"), builder.Offline);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Other"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Other"), builder.Other);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Pagesize"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Pagesize"), builder.Pagesize);
            }
            // Credentials such as Password are copied like any other setting and are then handed
            // to the native connection by Initialize's SetProperties call.
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Password"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Password"), builder.Password);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("PeriodsSeparator"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("PeriodsSeparator"), builder.PeriodsSeparator);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("PoolIdleTimeout"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("PoolIdleTimeout"), builder.PoolIdleTimeout);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("PoolMaxSize"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("PoolMaxSize"), builder.PoolMaxSize);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("PoolMinSize"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("PoolMinSize"), builder.PoolMinSize);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("PoolWaitTime"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("PoolWaitTime"), builder.PoolWaitTime);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyAuthScheme"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyAuthScheme"), builder.ProxyAuthScheme);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyAutoDetect"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyAutoDetect"), builder.ProxyAutoDetect);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyExceptions"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyExceptions"), builder.ProxyExceptions);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyPassword"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyPassword"), builder.ProxyPassword);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyPort"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyPort"), builder.ProxyPort);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyServer"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyServer"), builder.ProxyServer);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxySSLType"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxySSLType"), builder.ProxySSLType);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ProxyUser"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ProxyUser"), builder.ProxyUser);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("PseudoColumns"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("PseudoColumns"), builder.PseudoColumns);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("QueryExecutionTimeout"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("QueryExecutionTimeout"), builder.QueryExecutionTimeout);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey(""))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey(""), builder.QueryPassthrough);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Readonly"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Readonly"), builder.Readonly);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("RowScanDepth"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("RowScanDepth"), builder.RowScanDepth);
            }
            // The RTK setting goes into connectionProperties like the rest. CheckLicense
            // separately reads connString.RTK before asking the native connection for its rtk
            // property.
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("RTK"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("RTK"), builder.RTK);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Server"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Server"), builder.Server);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("SSLClientCert"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("SSLClientCert"), builder.SSLClientCert);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("SSLClientCertPassword"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("SSLClientCertPassword"), builder.SSLClientCertPassword);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("SSLClientCertSubject"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("SSLClientCertSubject"), builder.SSLClientCertSubject);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("SSLClientCertType"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("SSLClientCertType"), builder.SSLClientCertType);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("SSLServerCert"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("SSLServerCert"), builder.SSLServerCert);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("StrictComparison"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("StrictComparison"), builder.StrictComparison);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Tables"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Tables"), builder.Tables);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("TableSupport"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("TableSupport"), builder.TableSupport);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Timeout"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Timeout"), builder.Timeout);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("TransactionDurability"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("TransactionDurability"), builder.TransactionDurability);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("TransactionTimeout"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("TransactionTimeout"), builder.TransactionTimeout);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("TypeDetectionScheme"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("TypeDetectionScheme"), builder.TypeDetectionScheme);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("UpdateNullValues"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("UpdateNullValues"), builder.UpdateNullValues);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("UseCollectionsForDDL"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("UseCollectionsForDDL"), builder.UseCollectionsForDDL);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("UseConnectionPooling"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("UseConnectionPooling"), builder.UseConnectionPooling);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("User"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("User"), builder.User);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("UseSSL"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("UseSSL"), builder.UseSSL);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("UseTransactions"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("UseTransactions"), builder.UseTransactions);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("ValidateJSONParameters"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("ValidateJSONParameters"), builder.ValidateJSONParameters);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Verbosity"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Verbosity"), builder.Verbosity);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("Views"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("Views"), builder.Views);
            }
            if(!connectionProperties.ContainsKey(Provider.StringUtils.NormalizeKey("WebConsolePort"))) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey("WebConsolePort"), builder.WebConsolePort);
            }
            // Undocumented builder properties are applied last and without the presence check, so
            // they overwrite same-named values from the blocks above or from earlier
            // SetConnectionProperty calls.
            foreach(var pair in builder.UndocumentedProperties) {
                connectionProperties.Set(Provider.StringUtils.NormalizeKey(pair.Key), pair.Value);
            }

    }
  }
}
