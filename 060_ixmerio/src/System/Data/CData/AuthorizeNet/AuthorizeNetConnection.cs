using ProviderEngine;

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Security;
using System.Security.Permissions;
using System.Transactions;

namespace System.Data.CData.AuthorizeNet {
  /// <summary>
  /// Provides facilities to connect to AuthorizeNet data.
  /// </summary>
  [Designer("System.Data.CData.AuthorizeNet.AuthorizeNetConnectionDesigner, System.Data.CData.AuthorizeNet.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [LicenseProvider(typeof(AuthorizeNetConnectionExtraValues))]
  [ToolboxItem("System.Data.CData.AuthorizeNet.AuthorizeNetConnectionToolboxItem, System.Data.CData.AuthorizeNet.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class AuthorizeNetConnection : CoreConnection, IDbConnection, IDisposable, ICloneable {
    private String rtk;
    private AuthorizeNetTransaction _transaction;
    // Can be used to validate license.
    private System.ComponentModel.License license;
    // Can be used by the runtime license tooling
    private static readonly System.Object licenseManagerLock;
    
    /// <summary>
    /// Information about the component. Click to visit the product web page.
    /// </summary>
    [DefaultValue(@"CData ADO.NET Provider for Authorize.Net 2022 - www.provider.example")]
    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true), Editor(typeof(AboutAuthorizeNetConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public String About {
      get {
        // The setter ignores assignments, so this text is constant. The setter exists only so
        // designers can show the property.
        String about = "CData ADO.NET Provider for Authorize.Net 2022 [Build 8257]";
        return about;
      }
      set {
        // do nothing
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetConnection"/> class.
    /// </summary>
    static AuthorizeNetConnection() {
      // The lock object must exist before any instance runs the runtime licence check, which locks
      // the LicenseManager context with it.
      licenseManagerLock = new object();
      Localization.SetLanguage("en");
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetConnection"/> class.
    /// </summary>
    public AuthorizeNetConnection() 
      : this("") {
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="AuthorizeNetConnection"/> class.
    /// </summary>
    ~AuthorizeNetConnection() {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetConnection"/> class.
    /// </summary>
    /// <param name="settings">The <see cref="AuthorizeNetConnectionStringBuilder"/> containing the settings.</param>
    public AuthorizeNetConnection(AuthorizeNetConnectionStringBuilder settings) : 
        this(settings.ConnectionString, null) {
    }

    /// <summary>
    /// The key passed here is validated at once in the main constructor, instead of relying on the
    /// LicenseManager.
    /// </summary>
    public AuthorizeNetConnection(AuthorizeNetConnectionStringBuilder settings, String rtk) : 
        this(settings.ConnectionString, rtk) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetConnection"/> class.
    /// </summary>
    /// <param name="connectionString">The connection settings to use. Argument for constructor.</param>
    public AuthorizeNetConnection(String connectionString) : 
        this(connectionString, null) {
    }

    /// <summary>
    /// The connection-string builder is cached lazily by the ConnString getter.
    /// </summary>
    internal AuthorizeNetConnectionStringBuilder connString = null;
    /// <summary>
    /// This is set once an OEM key or runtime key has been validated; CheckLicense then skips all
    /// further checks.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// This is filled by LicenseChecker.Validate through ref; -1 means no validation has reported a
    /// value yet.
    /// </summary>
    private int daysLeft = -1;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AuthorizeNetConnection"/> class.
    /// </summary>
    /// <param name="connectionString">The connection settings to use. Argument for constructor.</param>
    public AuthorizeNetConnection(String connectionString, string rtk) {
      // The raw string is stored before any licence work, so it is kept even if the checks below
      // return early or fail.
      connectionStringValue = connectionString;
      try {
        // The string is parsed only when it contains "OEMKey" in any letter case. This avoids
        // parsing every connection string.
        if (!StringUtil.IsNullOrEmpty(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
          ConnectionStringParser dcsBuilder = new ConnectionStringParser(connectionString);
          ConnectionStringPair pair;
          // Only the first pair named OEMKey is examined; the break below stops the scan whether
          // or not that key is valid.
          while ((pair = dcsBuilder.NextPair()) != null) {
            if (StringUtil.EqualsIgnoreCase("OEMKey", pair.Name)) {
              string lic = pair.Value;
              if (lic != null) {
                // A valid OEM key returns at once, which skips both the runtime key and the
                // LicenseManager validation below.
                if (LicenseChecker.IsValidOemKey(lic)) {
                  rtk_pass = true;
                  return;
                }
                // dataConnection is normally not yet built in a constructor. Any failure here is
                // absorbed by the outer empty catch, so logging is attempted but not assured.
                if (!StringUtil.IsNullOrEmpty(dataConnection.GetConnectionProperty("logfile"))) {
                  try {
                    LogWriter.Open(dataConnection.GetConnectionProperty("logfile")).Write(0, "Error validating license: " + Environment.StackTrace);
                  } catch (Exception) {}
                }
              }
              break;
            }
          }
        }
      } catch (Exception) {}
      // An explicit runtime key is validated directly. Any failure from Validate propagates out of
      // the constructor, and rtk_pass is set only if it does not throw.
      if (rtk != null) {
        this.rtk = rtk;
        LicenseChecker.Validate(13, typeof(AuthorizeNetConnection), rtk, ref daysLeft);
        rtk_pass = true;
      } else {
        // At run time the check runs under a temporary RuntimeLicenseContext. Any validation
        // failure is swallowed here, and the connection is checked again later through
        // CheckLicense.
        if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
          bool __lockWasTaken = false;
          try {
            // The LicenseManager type is locked so that swapping the global CurrentContext does
            // not race with other threads doing the same. Monitor.Enter with ref records whether
            // the lock was actually taken, for the finally block.
            System.Threading.Monitor.Enter(typeof(global::System.ComponentModel.LicenseManager), ref __lockWasTaken);
            global::System.ComponentModel.LicenseContext licenseContext = System.ComponentModel.LicenseManager.CurrentContext;
            try {
              System.ComponentModel.LicenseManager.CurrentContext = new RuntimeLicenseContext();
              // LockContext stops other code from replacing CurrentContext while this validation
              // runs. It must be undone with the same object before the original context is
              // restored.
              System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.Validate(typeof(AuthorizeNetConnection), this);
            } catch (Exception) {
            } finally {
              // Unlocking happens before restoring, because CurrentContext cannot be set while it
              // is locked.
              System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.CurrentContext = licenseContext;
            }
          } finally {
            if (__lockWasTaken) {
              System.Threading.Monitor.Exit(typeof(global::System.ComponentModel.LicenseManager));
            }
          }
        } else {
          // At design time the LicenseManager result is kept, and a failure propagates out of the
          // constructor.
          license = System.ComponentModel.LicenseManager.Validate(typeof(AuthorizeNetConnection), this);
        }
      }
    }

    /// <summary>
    /// Notification that some log message or an exception has been thrown.
    /// </summary>
    public event CoreConnection.LogEventHandler Log {
      add {
        logHandler += value;
      }
      remove {
        logHandler -= value;
        // When the last handler is removed, the listener on the underlying connection is detached
        // so log events are no longer raised.
        if (this.logHandler == null && dataConnection != null) dataConnection.SetLogListener(null);
      }
    }

    /// <summary>
    /// Notification that schema is being transformed.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema {
      add {
        syncTransformSchemaHandler = (SyncTransformEventHandler)Delegate.Combine(syncTransformSchemaHandler, value);
      }
      remove {
        syncTransformSchemaHandler = (SyncTransformEventHandler)Delegate.Remove(syncTransformSchemaHandler, value);
      }
    }
    
    /// <summary>
    /// Notification that a value is being transformed.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformRow {
      add {
        syncTransformRowHandler = (SyncTransformEventHandler)Delegate.Combine(syncTransformRowHandler, value);
      }
      remove {
        syncTransformRowHandler = (SyncTransformEventHandler)Delegate.Remove(syncTransformRowHandler, value);
      }
    }

    /// <summary>
    /// The runtime license set at design time for distribution of your application, applet or ActiveX control at run time without Microsoft Visual Studio.
    /// </summary>
    [Description("Runtime license key (derived automatically from the development license).")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [DefaultValue("")]
    [Category("AuthorizeNet")]
    [Browsable(false)]
    public String RuntimeLicense {
      get {
        // A null or empty key falls back to the key the licence tooling derives; failures in that
        // lookup leave it empty.
        if (!(this.rtk != null && this.rtk.Length > 0)) {
          // null and not just the empty string
          // get the key from license manager, set it and return
          try {
            int licenseDays = 0;
            this.rtk = LicenseChecker.GetRuntimeLicense(13, typeof(AuthorizeNetConnection), ref licenseDays);
          } catch (Exception) {
          }
          // This never returns null; the empty string is returned when no key could be obtained.
          return (this.rtk == null ? "" : this.rtk);
        }
        return this.rtk;
      }
      set {
        // Null or empty assignments are ignored and keep the current key, so a designer cannot
        // clear the key by accident.
        if (value != null && value.Length > 0) {
          this.rtk = value;
        }
        // "-" is the only value that clears the stored key.
        if ("-".Equals(value)) {
          this.rtk = null;
        }
      }
    }
    
    /// <summary>
    /// Determines whether the runtime license has been set.
    /// </summary>
    public bool CheckRuntimeLicense {
      get {
        // Only a result of 0 counts as a runtime licence being present.
        int ret = LicenseChecker.CheckRuntimeLicense(13, this.rtk);
        if (ret == 0) {
          return true;
        }
        return false;
      }
    }

    internal override global::System.Data.Common.DbConnectionStringBuilder ConnString {
      get {
        // On first use, settings cached by the pool for the same string are reused when available;
        // otherwise the string is parsed.
        if (connString == null) {
          PooledEntry result = ConnectionPoolManager.GetInstance().Find(connectionStringValue);
          if (result != null && result.Settings != null) {
            connString = (AuthorizeNetConnectionStringBuilder)result.Settings;
            return connString;
          } else {
            connString = new AuthorizeNetConnectionStringBuilder(connectionStringValue);
            return connString;
          }
        }
        // After the first call, every access builds a new builder from connectionStringValue, so
        // later string changes are always reflected.
        connString = new AuthorizeNetConnectionStringBuilder(connectionStringValue);
        return connString;
      }
    }

    /// <summary>
    /// Gets or sets the string used to connect to the data source.
    /// </summary>
    public override String ConnectionString {
      get {
        // The string is rebuilt through the builder, so the value returned may be normalised and
        // need not match the text that was set exactly.
        AuthorizeNetConnectionStringBuilder builder = ((AuthorizeNetConnectionStringBuilder)(ConnString));
        String connstr = builder.ConnectionString;
        return connstr;
      }
      
      set {
        // The string cannot be changed while the connection is open; EnsureClosed guards this.
        EnsureClosed();
        connectionStringValue = value;
      }
    }
    
    internal override DataConnectionBase DataConnection {
      get {
        // The data connection is created lazily on first use, which also loads the properties.
        if ((dataConnection == null)) {
          Initialize();
        }
        return dataConnection;
      }
    }
    
    /// <summary>
    /// Gets the time to wait while establishing a connection before terminating the attempt and generating an 
    /// error.
    /// </summary>
    public override int ConnectionTimeout {
      get {
        int timeout = DataConnection.GetTimeout();
        return timeout;
      }
    }
    
    /// <summary>
    /// Gets the name of the current catalog.
    /// </summary>
    public override String Database {
      get {
        String database = DataConnection.GetCatalogName();
        return database;
      }
    }
    
    /// <summary>
    /// Gets the name of the server.
    /// </summary>
    public override String DataSource {
      get {
        // This is the provider's fixed server name; it is not read from the connection string.
        String dataSource = ProviderInfo.ServerName;
        return dataSource;
      }
    }
    
    protected override DbProviderFactory DbProviderFactory {
      get {
        DbProviderFactory providerFactory = ProviderFactory;
        return providerFactory;
      }
    }

    /// <summary>
    /// Gets the <see cref="AuthorizeNetProviderFactory"/> Instance.
    /// </summary>
    public AuthorizeNetProviderFactory ProviderFactory {
      get {
        AuthorizeNetProviderFactory value = AuthorizeNetProviderFactory.Instance;
        return value;
      }
    }

    /// <summary>
    /// Gets the version of the CData ADO.NET Provider for Authorize.Net.
    /// </summary>
    public override string ServerVersion {
      get {
        // This is the provider build version, not a version reported by the server.
        return "22.0.8257.0";
      }
    }

    /// <summary>
    /// Gets the current state of the AuthorizeNetConnection.
    /// </summary>
    public override System.Data.ConnectionState State {
      get {
        // A connection that was never initialised counts as Closed.
        ConnectionState state = ((dataConnection == null) || !dataConnection.IsOpen()) ? ConnectionState.Closed : ConnectionState.Open;
        return state;
      }
    }
    
    /// <summary>
    /// Starts a database transaction.
    /// </summary>
    ///<param name="isolationLevel">Specifies the transaction locking behavior for the AuthorizeNetConnection.</param>
    protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {
      DbTransaction value = BeginTransaction(isolationLevel);
      return value;
    }

    /// <summary>
    /// Registers a function so it can be accessed from SQL.
    /// </summary>
    ///<param name="function">The function to be registered.</param>
    public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
        FunctionRegistry.Register(function);
    }

    #region "Support"
    #region "Transactions"
    /// <summary>
    /// Starts a database transaction with the specified isolation level.
    /// </summary>
    /// <param name="isolationLevel">The transaction isolation level for this connection.</param>
    /// <returns>An object representing the new transaction.</returns>
    /// <exception cref="T:System.Data.CData.AuthorizeNet.AuthorizeNetException">An error occurred while trying to enlist a connection
    /// in a transaction.</exception>
    public new AuthorizeNetTransaction BeginTransaction(IsolationLevel isolationLevel) {
      try {
        // Beginning a transaction opens the connection implicitly if needed.
        if (State != ConnectionState.Open) {
          Open();
        }
        // The real transaction and its isolation level are sent only when the provider reports
        // support. Otherwise a transaction object is still returned, but nothing is sent to the
        // data source.
        if (dataConnection.GetConfigAsBool(global::EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
          dataConnection.SetIsolationLevel((int)isolationLevel);
          dataConnection.BeginTransaction();
          _transaction = new AuthorizeNetTransaction(this, isolationLevel);
        } else {
          _transaction = new AuthorizeNetTransaction(this);
        }
      } catch (Exception e) {
        // Exceptions are wrapped so callers see the provider's exception type.
        throw ExceptionHelper.Wrap(e);
      }
      return _transaction;
    }
    
    /// <summary>
    /// Enlist the Transaction in the underlying connection.
    /// </summary>
    ///<param name="transaction">the Transaction to be used. </param>
    public override void EnlistTransaction(System.Transactions.Transaction transaction) {
    }
    #endregion

    #region "Database Methods"
    /// <summary>
    /// Changes the current catalog for this AuthorizeNetConnection to the specified value.
    /// </summary>
    /// <param name="databaseName">The databaseName.</param>
    public override void ChangeDatabase(String databaseName) {
    }

    /// <summary>
    /// Closes the connection.
    /// </summary>
    public override void Close() {
      try {
        // Any active transaction is disposed before the connection closes, and the reference is
        // cleared so a later Close does not dispose it again.
        if (_transaction != null) {
          _transaction.Dispose();
          _transaction = null;
        }
      
        // The state is captured before closing so StateChange is raised only when the state really
        // changed.
        var currentState = State;
        base.Close();
        if (currentState != State) {
          OnStateChange(new StateChangeEventArgs(currentState, State));
        }
      } catch (Exception e) {
        throw ExceptionHelper.Wrap(e);
      }
    }

    /// <summary>
    /// Creates and returns a AuthorizeNetCommand object associated with the AuthorizeNetConnection.
    /// </summary>
    /// <returns>A AuthorizeNetCommand object.</returns>
    protected override DbCommand CreateDbCommand() {
      DbCommand command = new AuthorizeNetCommand("", this);
      return command;
    }

    /// <summary>
    /// Creates and returns a AuthorizeNetCommand object associated with the AuthorizeNetConnection.
    /// </summary>
    /// <returns>A AuthorizeNetCommand object.</returns>
    public new AuthorizeNetCommand CreateCommand() {
      AuthorizeNetCommand command = new AuthorizeNetCommand("", this);
      return command;
    }
    
    /// <summary>
    /// Sets AuthorizeNetConnection State
    /// </summary>
    public override void Open() {
      // Opening an already-open connection does nothing and raises no event.
      if ((this.State == ConnectionState.Open)) { return; }
      try {
        // Properties are loaded only when no pool entry exists for this string; a pooled entry
        // already carries its settings.
        PooledEntry check = ConnectionPoolManager.GetInstance().Find(connectionStringValue);
        if (check == null) {
          this.InitializeProperties();
        }
        var currentState = State;
        base.Open();
        if (currentState != State) {
          OnStateChange(new StateChangeEventArgs(currentState, State));
        }
      } catch (ArgumentException) {
        // Argument and provider exceptions are rethrown unchanged; anything else is wrapped.
        throw;
      } catch (DbException) {
        throw;
      } catch (Exception e) {
        throw ExceptionHelper.Wrap(e);
      }
    }
    
    /// <summary>
    /// Sets up the provider.
    /// </summary>
    internal override void Initialize() {
      // Properties must be loaded before the data connection is created, because Initialize
      // receives them.
      InitializeProperties();
      dataConnection = new AuthorizeNetDataConnection(ProviderInfo.Descriptor);
      dataConnection.Initialize(properties);
    }

    #region "Custom Commands"
    internal void CheckLicense() {
      if (!rtk_pass) {
        // The key from the connection string is used only when no key was given in code.
        if (string.IsNullOrEmpty(connString.RTK) == false && string.IsNullOrEmpty(rtk)) {
          rtk = connString.RTK;
        }
        if (string.IsNullOrEmpty(rtk)) {
          // As a last source, the key is read from the data connection's own properties.
          rtk = dataConnection.GetConnectionProperty("rtk");
        }
        String lic = dataConnection.GetConnectionProperty("OEMKey");
        if (StringUtil.IsNullOrEmpty(lic) == false) {
          // A valid OEM key with the "DataSync_" prefix also takes the trial row limit from the
          // TrialVersionRowsLimit property, and keeps the current limit when that property is not
          // set.
          if (LicenseChecker.IsValidOemKey(lic)) {
            rtk_pass = true;
            if (StringUtil.StartsWith(lic, "DataSync_", false)) {
              dataConnection.TrialRowsLimit = dataConnection.GetIntProperty("TrialVersionRowsLimit", dataConnection.TrialRowsLimit);
            }
          } else {
            string logFile = dataConnection.GetConnectionProperty("logfile");
            if (StringUtil.IsNullOrEmpty(logFile) == false) {
              try {
                LogWriter.Open(logFile).Write(0, "Error validating license: " + Environment.StackTrace);
              } catch (Exception) {}
            }
          }
        }
        if (rtk_pass == false) {
          try {
            // Validation failures are logged when a log file is set and then rethrown, so the
            // caller sees the original error.
            LicenseChecker.Validate(13, typeof(AuthorizeNetConnection), rtk, ref daysLeft);
            rtk_pass = true;
          } catch (Exception ex) {
            string logFile = dataConnection.GetConnectionProperty("logfile");
            if (StringUtil.IsNullOrEmpty(logFile) == false) {
              try {
                LogWriter.Open(logFile).Write(0, "Error validating license: " + ex.Message);
              } catch (Exception) {}
            }
            throw;
          }
        }
      }
    }
    
    /// <summary>
    /// Gets last query information.
    /// </summary>
    /// <returns>The result of the execution.</returns>
    public System.Collections.Hashtable GetLastResult() {
      System.Collections.Hashtable ht = GetLastMetaInfo();
      return ht;
    }
    
    /// <summary>
    /// Tests the connection.
    /// </summary>
    public void TestConnection() {
      TestConnect();
    }
    
    /// <summary>
    /// Sets any connection properties not specified in the connection string.
    /// </summary>
    /// <remarks><para>The <b>SetConnectionProperty</b> function is used to set any <c>AuthorizeNet</c> 
    /// connection properties not specified in the connection string.</para></remarks>
    public void SetConnectionProperty(string name, object value) {
      properties.Set(StringUtil.NormalizeKey(name), value);
      // Properties are always stored for the next initialisation. Only names starting with
      // "_modify_" are also pushed to a live data connection, as strings.
      if (dataConnection != null && name.StartsWith("_modify_")) {
        dataConnection.SetConnectionProperty(StringUtil.NormalizeKey(name), "" + value);
      }
    }
    #endregion

    #region "GetSchema"
    /// <summary>
    /// Returns schema information for the data source of this 
    /// <see cref='System.Data.CData.AuthorizeNet.AuthorizeNetConnection'/>.
    /// </summary>
    /// <returns>A <see cref='System.Data.DataTable'/> that contains schema information.
    /// </returns>
    public override DataTable GetSchema() {
      // With no arguments, this returns the MetaDataCollections list of the available schema
      // collections.
      DataTable dataTable = GetSchema(SchemaCollections.MetaDataCollections);
      return dataTable;
    }
    
    /// <summary>
    /// Returns schema information for the data source of this 
    /// <see cref='System.Data.CData.AuthorizeNet.AuthorizeNetConnection'/> using the specified string for the schema 
    /// name.
    /// </summary>
    /// <param name="collection">Specifies the name of the collection required.</param>
    /// <returns>A <see cref='System.Data.DataTable'/> that contains schema information.
    /// </returns>
    public override DataTable GetSchema(string collection) {
      DataTable dataTable = GetSchema(collection, null);
      return dataTable;
    }

    /// <summary>
    /// Returns schema information for the data source of this 
    /// <see cref='System.Data.CData.AuthorizeNet.AuthorizeNetConnection'/> using the specified string for the schema 
    /// name.
    /// </summary>
    /// <param name="collection">Specifies the name of the collection required.</param>
    /// <param name="restrictions">restrictions to use.</param>
    /// <returns>A <see cref='System.Data.DataTable'/> that contains schema information.
    /// </returns>
    public override DataTable GetSchema(string collection, string[] restrictions) {
      try {
        // Provider exceptions pass through unchanged; other exceptions are wrapped.
        return GetSchemaInternal(collection, restrictions);
      } catch (DbException) {
        throw;
      } catch (Exception ex) {
        throw ExceptionHelper.Wrap(ex);
      }
    }
    #endregion    
    
    #region "SQL Configuration"
    /// <summary>
    /// Execute the given sql configuration command
    /// </summary>
    /// <param name="config">The sql configuration command</param>
    public string Config(string config) {
      ConfigStatement parsed = new ConfigStatement(config);
      string res = Handle(parsed);
      return res;
    }
    #endregion

    #region "Pooling"
    ///<summary>
    /// Clears the connection pool for the given connection.
    ///</summary>
    ///<param name="connection">Connection to clear the pool for.</param>
    public static void ClearPool(AuthorizeNetConnection connection) {
      if ((connection != null)) {
        // Pools are keyed by the raw connection string, so only connections with exactly the same
        // string share the pool being cleared. A null connection does nothing.
        ConnectionPoolManager.GetInstance().ClearPool(connection.connectionStringValue);
      }
    }

    ///<summary>
    /// Clears all connection pools.
    ///</summary>
    public static void ClearAllPools() {
      ConnectionPoolManager.GetInstance().ClearAll();
    }
    #endregion

    /// <summary>
    /// Performs a clone of the connection using the current connection string and rtk.
    /// </summary>
    /// <returns>The cloned connection.</returns>
    public object Clone() {
      // The clone uses the rebuilt connection string and the same runtime key, and starts closed
      // with its own licence check.
      object clone = new AuthorizeNetConnection(this.ConnectionString, this.rtk);
      return clone;
    }
    
    /// <summary>
    /// Sets schema definition for this connection.
    /// </summary>
    /// <param name="schemaDefinition">The schema definition to use.</param>
    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      if ((schemaDefinition == null)) {
        // Passing null clears any schema definition. These methods go through the lazy
        // DataConnection property, so dataConnection need not exist yet.
        DataConnection.SetSchemaDefinition(null);
      }
      else {
        DataConnection.SetSchemaDefinition(new SchemaDefinitionAdapter(schemaDefinition));
      }
    }
    
    /// <summary>
    /// Sets schema definition for this connection.
    /// </summary>
    /// <param name="schemaDefinition">The schema definition (or reader) to use.</param>
    public void SetSchemaDefinition(object schemaDefinition) {
      if ((schemaDefinition == null)) {
        DataConnection.SetSchemaDefinition(null);
      }
      else {
        DataConnection.SetSchemaDefinition(new ReflectionSchemaProvider(schemaDefinition));
      }
    }
    
    /// <summary>
    /// Sets custom logger
    /// </summary>
    /// <param name="customLogger">custom logger to use.</param>
    public void SetCustomLogger(object customLogger) {
      log = customLogger;
    }

    /// <summary>
    /// Gets SQLWarnings (if any).
    /// </summary>
    /// <returns>null</returns>
    public System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
      // This always returns null and never an empty list.
      System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> warnings = null;
      return warnings;
    }

    /// <summary>
    /// Clears SQLWarnings (if any).
    /// </summary>
    public void ClearWarnings() {
    }
    
    /// <summary>
    /// Sets custom token store factory.
    /// </summary>
    public static void SetTokenStoreFactory(object factory) {
      if (factory == null) {
        // Null is rejected because the factory is set globally for all connections through
        // DataConnectionBase.
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      }
      DataConnectionBase.SetTokenStoreFactory(new TokenStoreFactoryAdapter(factory));
    }
    #endregion
    #endregion

    private void InitializeProperties() {
      AuthorizeNetConnectionStringBuilder settings = ((AuthorizeNetConnectionStringBuilder)(ConnString));
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("AutoCache")))) {
        properties.Set(StringUtil.NormalizeKey("AutoCache"), settings.AutoCache.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("BrowsableSchemas")))) {
        properties.Set(StringUtil.NormalizeKey("BrowsableSchemas"), settings.BrowsableSchemas.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("CacheConnection")))) {
        properties.Set(StringUtil.NormalizeKey("CacheConnection"), settings.CacheConnection.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("CacheLocation")))) {
        properties.Set(StringUtil.NormalizeKey("CacheLocation"), settings.CacheLocation.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("CacheMetadata")))) {
        properties.Set(StringUtil.NormalizeKey("CacheMetadata"), settings.CacheMetadata.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("CacheProvider")))) {
        properties.Set(StringUtil.NormalizeKey("CacheProvider"), settings.CacheProvider.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("CacheTolerance")))) {
        properties.Set(StringUtil.NormalizeKey("CacheTolerance"), settings.CacheTolerance.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ConnectionLifeTime")))) {
        properties.Set(StringUtil.NormalizeKey("ConnectionLifeTime"), settings.ConnectionLifeTime.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("FirewallPassword")))) {
        properties.Set(StringUtil.NormalizeKey("FirewallPassword"), settings.FirewallPassword.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("FirewallPort")))) {
        properties.Set(StringUtil.NormalizeKey("FirewallPort"), settings.FirewallPort.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("FirewallServer")))) {
        properties.Set(StringUtil.NormalizeKey("FirewallServer"), settings.FirewallServer.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("FirewallType")))) {
        properties.Set(StringUtil.NormalizeKey("FirewallType"), settings.FirewallType.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("FirewallUser")))) {
        properties.Set(StringUtil.NormalizeKey("FirewallUser"), settings.FirewallUser.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Location")))) {
        properties.Set(StringUtil.NormalizeKey("Location"), settings.Location.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Logfile")))) {
        properties.Set(StringUtil.NormalizeKey("Logfile"), settings.Logfile.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("LoginID")))) {
        properties.Set(StringUtil.NormalizeKey("LoginID"), settings.LoginID.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("LogModules")))) {
        properties.Set(StringUtil.NormalizeKey("LogModules"), settings.LogModules.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("MaxLogFileCount")))) {
        properties.Set(StringUtil.NormalizeKey("MaxLogFileCount"), settings.MaxLogFileCount.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("MaxLogFileSize")))) {
        properties.Set(StringUtil.NormalizeKey("MaxLogFileSize"), settings.MaxLogFileSize.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("MaxRows")))) {
        properties.Set(StringUtil.NormalizeKey("MaxRows"), settings.MaxRows.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Offline")))) {
        properties.Set(StringUtil.NormalizeKey("Offline"), settings.Offline.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Other")))) {
        properties.Set(StringUtil.NormalizeKey("Other"), settings.Other.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("PoolIdleTimeout")))) {
        properties.Set(StringUtil.NormalizeKey("PoolIdleTimeout"), settings.PoolIdleTimeout.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("PoolMaxSize")))) {
        properties.Set(StringUtil.NormalizeKey("PoolMaxSize"), settings.PoolMaxSize.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("PoolMinSize")))) {
        properties.Set(StringUtil.NormalizeKey("PoolMinSize"), settings.PoolMinSize.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("PoolWaitTime")))) {
        properties.Set(StringUtil.NormalizeKey("PoolWaitTime"), settings.PoolWaitTime.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyAuthScheme")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyAuthScheme"), settings.ProxyAuthScheme.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyAutoDetect")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyAutoDetect"), settings.ProxyAutoDetect.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyExceptions")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyExceptions"), settings.ProxyExceptions.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyPassword")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyPassword"), settings.ProxyPassword.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyPort")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyPort"), settings.ProxyPort.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyServer")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyServer"), settings.ProxyServer.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxySSLType")))) {
        properties.Set(StringUtil.NormalizeKey("ProxySSLType"), settings.ProxySSLType.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("ProxyUser")))) {
        properties.Set(StringUtil.NormalizeKey("ProxyUser"), settings.ProxyUser.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("PseudoColumns")))) {
        properties.Set(StringUtil.NormalizeKey("PseudoColumns"), settings.PseudoColumns.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("RTK")))) {
        properties.Set(StringUtil.NormalizeKey("RTK"), settings.RTK.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("SSLServerCert")))) {
        properties.Set(StringUtil.NormalizeKey("SSLServerCert"), settings.SSLServerCert.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Tables")))) {
        properties.Set(StringUtil.NormalizeKey("Tables"), settings.Tables.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Timeout")))) {
        properties.Set(StringUtil.NormalizeKey("Timeout"), settings.Timeout.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("TransactionKey")))) {
        properties.Set(StringUtil.NormalizeKey("TransactionKey"), settings.TransactionKey.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("UseConnectionPooling")))) {
        properties.Set(StringUtil.NormalizeKey("UseConnectionPooling"), settings.UseConnectionPooling.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("UseSandbox")))) {
        properties.Set(StringUtil.NormalizeKey("UseSandbox"), settings.UseSandbox.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Verbosity")))) {
        properties.Set(StringUtil.NormalizeKey("Verbosity"), settings.Verbosity.ToString());
      }
      // Initialize the settings required for a connection.
      if ((!properties.ContainsKey(StringUtil.NormalizeKey("Views")))) {
        properties.Set(StringUtil.NormalizeKey("Views"), settings.Views.ToString());
      }
      // Extra pairs from the builder are applied last and always overwrite the properties above,
      // whether they were set before or not.
      foreach (System.Collections.Generic.KeyValuePair<string, string> pair in settings.UndocumentedProperties) {
        properties.Set(StringUtil.NormalizeKey(pair.Key), pair.Value);
      }
    }
  }
}
