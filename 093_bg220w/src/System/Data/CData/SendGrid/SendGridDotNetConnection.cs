using EvdeFen.Sql;

namespace System.Data.CData.SendGrid {
  using System;
  using System.CodeDom.Compiler;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Data.Common;
  using System.Windows.Forms;
  using System.Threading;
	using System.Reflection.Emit;

  using global::EvdeFen.Sql;
  using SqlCore = global::EvdeFen.Sql;

	/// <summary>
	/// This is the licence provider named by the LicenseProvider attribute on SendGridConnection.
	/// LicenseManager.Validate calls into GetLicense.
	/// </summary>
	internal sealed class SendGridConnectionExtraValues : System.ComponentModel.LicenseProvider {
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) {
      int daysLeft = 0;
			global::ProviderCore.KeyLicense runtimeLic = null;
			// Without a licence context no licence is produced. LicenseManager then treats the
			// result as a missing licence.
			if (null == context) { 
				return null; 
			}
			if (context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
        // Any failure while reading the saved key is treated the same as no saved key.
        string key = null; try {key = context.GetSavedLicenseKey(type, null);} catch (Exception e) {}
        if (key != null) {
          // The key is passed as bytes with a trailing NUL terminator, encoded with the system
          // default code page.
          runtimeLic = new global::ProviderCore.KeyLicense(System.Text.Encoding.Default.GetBytes(key+"\0"));
          // update runtime key automatically
          ((SendGridConnection) instance).RuntimeLicense = key;
        }
				// At runtime, a saved key ends the lookup here. Otherwise it falls through to
				// fetching a key.
				if (runtimeLic != null) { return runtimeLic; }
			}
			if (runtimeLic == null) {
        // When a key can be obtained, it is saved into the context so that later lookups in that
        // context find it.
        string key = null; try {key = SqlCore.RTK.GetKey(1, type, ref daysLeft);} catch (Exception e) {}
        if (key != null) {
          context.SetSavedLicenseKey(type, key);
        }
      }
			// This path always returns a licence object built with no key bytes, whether or not a
			// key was saved.
			return new global::ProviderCore.KeyLicense(null);
		}

	}

  /// <summary>
  /// A SendGridConnection object represents a unique session to a SendGrid 2.0 server.
  /// </summary>
  [LicenseProvider(typeof(SendGridConnectionExtraValues))]
  [ToolboxItem("System.Data.CData.SendGrid.SendGridConnectionToolboxItem,System.Data.CData.SendGrid.Designer,Version=22.0.0.40,Culture=neutral,PublicKeyToken=f57f3fbecba6b076")]
  [Designer("System.Data.CData.SendGrid.SendGridConnectionDesigner,System.Data.CData.SendGrid.Designer,Version=22.0.0.40,Culture=neutral,PublicKeyToken=f57f3fbecba6b076")]
  public class SendGridConnection : SqlCore.Gp, IDbConnection, IDisposable, ICloneable {
    private string rtk;
    private SendGridTransaction _transaction;
    
    private System.ComponentModel.License lob;
    
    [Editor(typeof(AboutSendGridConnectionTypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
    [ParenthesizePropertyName(true)]
    [Description("Information about the component. Click to visit the product web page.")]
    [DefaultValue("CData ADO.NET Provider for SendGrid 2022 - www.cdata.example")]
    public string About {
      get {
        string s = "CData ADO.NET Provider for SendGrid 2022 [Build 8257]";
        return s;
      }
      set { }
    }

    internal SendGridConnectionStringBuilder connString = null;
    private bool rtk_pass = false;
    private static readonly Object licenseManagerLock = new Object();

    static SendGridConnection() {
      SqlCore.SR.TransSub("en");
    }

    /// <summary>
    /// Initializes a new instance of the SendGridConnection class.
    /// </summary>
    public SendGridConnection() : this("") {
    }

    ~SendGridConnection() {
    }

    /// <summary>
    /// Initializes a new instance of the SendGridConnection class with the specified SendGridConnectionStringBuilder.
    /// </summary>
    public SendGridConnection(SendGridConnectionStringBuilder settings) : this(settings.ConnectionString, null) {
    }

    /// <summary>
    /// Initializes a new instance of the SendGridConnection class with the specified SendGridConnectionStringBuilder and runtime key.
    /// </summary>
    public SendGridConnection(SendGridConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
    }

    /// <summary>
    /// Initializes a new instance of the SendGridConnection class with the specified connection string.
    /// </summary>
    public SendGridConnection(string connectionString) : this(connectionString, null) {
    }

    int daysLeft = -1;

    /// <summary>
    /// Initializes a new instance of the SendGridConnection class with the specified connection string.
    /// </summary>
    public SendGridConnection(string connectionString, string rtk) {
      connectionSettings = connectionString;
      
      try {
        // The connection string is only parsed when it mentions OEMKey somewhere, and the check
        // ignores case. This avoids parsing for the common case.
        if (!SqlCore.Tools.IsNullOrWhiteSpace(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
          var cs = new SqlCore.ConnectionString(connectionString);
          SqlCore.OConnectionStringArgument arg;
          // Arguments are walked in order, and only the first OEMKey argument is considered,
          // because of the break below.
          while ((arg = cs.GetNextConnectionStringArgument()) != null) {
            if (SqlCore.Tools.EqualsIgnoreCase("OEMKey", arg.ArgName)) {
              string value = arg.ArgValue;
              if (value != null) {
                // An accepted OEM key marks the licence as passed and returns from the constructor
                // at once. That skips all of the runtime-key and LicenseManager validation below.
                if (SqlCore.RTK.IsOEMKey(value)) {
                  rtk_pass = true;
                  return;
                }
                // If a log file is configured, a rejected OEM key is logged with the current stack
                // trace. Connection is not refused here.
                if (!SqlCore.Tools.IsNullOrWhiteSpace(dataConnection.GetConnectionProperty("logfile"))) {
                  try {
                    SqlCore.Log.GetLogger(dataConnection.GetConnectionProperty("logfile")).Log(SqlCore.Log.LogLevel.Error, "Error validating license: " + Environment.StackTrace);
                  } catch (Exception e) {

                  }
                }
              }
              break;
            }
          }
        }
      } catch (Exception  e) {}

      // An explicit runtime key takes priority. It is validated directly, and LicenseManager is
      // not consulted.
      if (rtk != null) {
        this.rtk = rtk;
        SqlCore.RTK.CValidate(13, typeof(SendGridConnection), rtk, ref daysLeft);
        rtk_pass = true;
      } else if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
        // LicenseManager.CurrentContext is process-wide state, so it is swapped only while holding
        // this lock. That keeps concurrent constructors from seeing each other's temporary
        // context.
        lock (typeof(System.ComponentModel.LicenseManager)) {
          System.ComponentModel.LicenseContext old = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            // A provider-specific context is installed for validation. LockContext stops other
            // code from replacing it until the matching UnlockContext.
            System.ComponentModel.LicenseManager.CurrentContext = new global::ProviderCore.ProviderLicenseContext();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            // Exceptions from runtime validation are swallowed. Licence failures are instead
            // enforced later, in CheckValidLicense.
            System.ComponentModel.LicenseManager.Validate(typeof(SendGridConnection), this);
          } catch (Exception e) {
            
          } finally {
            // The unlock must happen before the previous context is restored, because
            // CurrentContext cannot be set while it is locked by another object.
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = old;
          }
        }
      } else {
        // Outside runtime, for example in a designer, validation is allowed to throw, and the
        // licence it returns is kept.
        lob = System.ComponentModel.LicenseManager.Validate(typeof(SendGridConnection), this);
      }
    }

    /// <summary>
    /// Event triggered on each new log entry.
    /// </summary>
    public new event SqlCore.Gp.LogEventHandler Log {
      add {
        _logEventHandler += value;
      }
      remove {
        _logEventHandler -= value;
        // When the last log subscriber is removed, logging on the underlying data connection is
        // switched off by passing null.
        if (_logEventHandler == null && dataConnection != null)
          dataConnection.Log(null);
      }
    }
    /// <summary>
    /// Event triggered on Schema Transofrm changes.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema {
      add {
        syncTransformSchemaEventHandler = (SyncTransformEventHandler) Delegate.Combine(syncTransformSchemaEventHandler, value);
      }
      remove {
        syncTransformSchemaEventHandler = (SyncTransformEventHandler) Delegate.Remove(syncTransformSchemaEventHandler, value);
      }
    }
    /// <summary>
    /// Event triggered during Row Transform.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformRow {
      add {
        syncTransformRowEventHandler = (SyncTransformEventHandler) Delegate.Combine(syncTransformRowEventHandler, value);
      }
      remove {
        syncTransformRowEventHandler = (SyncTransformEventHandler) Delegate.Remove(syncTransformRowEventHandler, value);
      }
    }

    /// <summary>
    /// License key stored in designer. This shouldn't be set directly, use RuntimeLicense.
    /// </summary>
    [DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(false)]
    [Category("SendGrid")]
    [Description("Runtime license key (derived automatically from the development license).")]
    public string RuntimeLicense {
      get {
        // A key that was already set is returned as it is. Otherwise a lookup is tried, and its
        // result is cached in rtk.
        if (rtk != null && rtk.Length > 0) {
          return rtk;
        } else {
          try {
            int daysLeft = 0;
            rtk = SqlCore.RTK.GetKey(13, typeof(SendGridConnection), ref daysLeft);
          } catch (Exception e) {

          }
          // The getter never returns null. A failed lookup yields an empty string.
          return  rtk == null ? "" : rtk;
        }
      }
      set {
        // Null or empty values leave the current key unchanged. The single value "-" clears the
        // key.
        if (value != null && value.Length > 0) {
          rtk = value;
        }
        if (("-").Equals(value)) {
          rtk = null;
        }
      }
    }
    /// <summary>
    /// Returns whether or not a valid license key for the component is held by the connection.
    /// </summary>
    public bool CheckRuntimeLicense {
      get {
        // This validates the key held in rtk, and only a result of 0 counts as valid. The property
        // reports the result and does not throw.
        int daysLeft = SqlCore.RTK.Validate(13, rtk);
        return daysLeft == 0 ? true : false;
      }
    }
    internal override DbConnectionStringBuilder ConnString {
      get {
        if (connString == null) {
          // Settings already cached by the connection pool for this connection string are reused,
          // so that custom parameters stored there are kept.
          var cachedSettings = SqlCore.ConnectionPool.GetDefaultPool().GetConnectionSetting(connectionSettings);
          if (cachedSettings != null && cachedSettings.ConnectionSettings != null) {
              connString = (SendGridConnectionStringBuilder) cachedSettings.ConnectionSettings;
              return connString;
          } 
          // With no pooled settings, the builder is parsed from the raw connection string.
          connString = new SendGridConnectionStringBuilder(connectionSettings);
          return connString;
        }
        connString = new SendGridConnectionStringBuilder(connectionSettings);
        return connString;
      }
    }

    /// <summary>
    /// The SendGrid 2.0 connection string.
    /// </summary>
    public override string ConnectionString {
      get {
        // This goes through ConnString so that pooled custom parameters are reflected in the
        // returned string.
        SendGridConnectionStringBuilder connString = (SendGridConnectionStringBuilder)ConnString; // make sure to populate custom connection parameters
        return connString.ConnectionString;
      }
      set {
        // The connection string can only be changed while the connection is closed.
        CheckConnectionClosed();
        connectionSettings = value;
      }
    }

    internal override SqlCore.DataConnection DataConnection {
      get {
        // The data connection is created lazily on first access, so properties such as Database
        // can be read before Open.
        if (dataConnection == null) {
          Initialize();
        }
        return dataConnection;
      }
    }

    /// <summary>
    /// The time to wait while trying to establish a connection before terminating the attempt and generating an error.
    /// </summary>
    public override int ConnectionTimeout {
      get {
        int ct = DataConnection.GetConnectionTimeout();
        return ct;
      }
    }

    /// <summary>
    /// The name of the current database
    /// </summary>
    public override string Database {
      get {
        string catalog = DataConnection.GetCatalogName();
        return catalog;
      }
    }

    /// <summary>
    /// The name of the connection url.
    /// </summary>
    public override string DataSource {
      get {
        // This returns a fixed constant and does not depend on the connection string.
        return SqlCore.Constants.DEFAULT_URL;
      }
    }

    /// <summary>
    /// The DbProviderFactory for the SendGridConnection.
    /// </summary>
    protected override DbProviderFactory DbProviderFactory {
      get {
        return ProviderFactory;
      }
    }

    /// <summary>
    /// The SendGridProviderFactory for the SendGridConnection.
    /// </summary>
    public new SendGridProviderFactory ProviderFactory {
      get {
        return SendGridProviderFactory.Instance;
      }
    }

    /// <summary>
    /// The version of the server.
    /// </summary>
    public override string ServerVersion {
      get {
        return "22.0.8257.0";
      }
    }

    /// <summary>
    /// The state of the connection.
    /// </summary>
    public override ConnectionState State {
      get {
        // A connection counts as open only if the data connection exists and reports itself open.
        // Before Initialize, the state is always Closed.
        return dataConnection != null && dataConnection.IsOpen ? ConnectionState.Open : ConnectionState.Closed;
      }
    }

    /// <summary>
    /// Creates and returns a SendGridTransaction object.
    /// </summary>
    /// <remarks>This method calls the public LocalTransaction instead of the abstract DbTransaction method.</remarks>
    /// <param name="isolationLevel">The transaction isolation level for the transaction.</param>
    /// <returns>An object representing the new transaction.</returns>
    protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
      return BeginTransaction(isolationLevel);
    }

    
    /// <summary>
    /// Registers a custom SQL function.
    /// </summary>
    public static void RegisterFunction(IFunction function) {
      FunctionManager.add(function);
    }
    

    /// <summary>
    /// Creates and returns a SendGridTransaction object.
    /// </summary>
    /// <param name="isolationLevel">The transaction isolation level for the transaction.</param>
    /// <returns>An object representing the new transaction.</returns>
    public new SendGridTransaction BeginTransaction(IsolationLevel isolationLevel) {
      try {
        // Starting a transaction opens the connection implicitly if it is not already open.
        if(State != ConnectionState.Open) {
          Open();
        }

        // The isolation level is applied, and a transaction started, only when the data source
        // reports transaction support. Otherwise the transaction object is created without an
        // isolation level, and nothing starts on the data source.
        if (dataConnection.GetInfo(DbOptions.SupportTransaction, false)) {
          dataConnection.SetTransactionIsolationLevel((int)isolationLevel);
          dataConnection.BeginTransaction();
          // Only one transaction is tracked. A second BeginTransaction replaces the reference
          // without disposing the first.
          _transaction = new SendGridTransaction(this, isolationLevel);
        } else {
          _transaction = new SendGridTransaction(this);
        }
      } catch (Exception e) {
        throw SqlCore.SEHelper.TraceAndTranslate(e);
      }

      return _transaction;
    }

    /// <summary>
    /// Enlists in the specified transaction.
    /// </summary>
    /// <param name="transaction">The transaction to enlist in.</param>
    public override void EnlistTransaction(System.Transactions.Transaction transaction) {
    }

    /// <summary>
    /// Changes the current database.
    /// </summary>
    /// <param name="databaseName">The specified database.
    /// </param>
    public override void ChangeDatabase(string databaseName) {
    }

    /// <summary>
    /// Closes the connection to the data source.
    /// </summary>
    public override void Close() {
      try {
        if (_transaction != null) {
          // Any outstanding transaction is disposed before the connection closes, so it cannot
          // outlive its connection.
          _transaction.Dispose();
          _transaction = null;
        }
        // The state is captured before closing, so that StateChange is raised only when the state
        // actually changes.
        ConnectionState conn = State;
        base.Close();
        if (conn != State)
          OnStateChange(new StateChangeEventArgs(conn, this.State));
      } catch (Exception e) {
        throw SqlCore.SEHelper.TraceAndTranslate(e);
      }
    }

    /// <summary>
    /// Creates and returns a DbCommand object associated with the current connection.
    /// </summary>
    /// <returns>A DbCommand object.</returns>
    protected override System.Data.Common.DbCommand CreateDbCommand() {
      return new SendGridCommand("", this);
    }

    /// <summary>
    /// Creates and returns a SendGridCommand object associated with the current connection.
    /// </summary>
    public new SendGridCommand CreateCommand() {
      return new SendGridCommand("", this);
    }

    /// <summary>
    /// Opens a database connection with the property settings specified by the 
    ///  ConnectionString.
    /// </summary>
    public override void Open() {
      // Opening an open connection does nothing and raises no event.
      if (State == ConnectionState.Open)
        return;
      try {
        var cachedSettings = SqlCore.ConnectionPool.GetDefaultPool().GetConnectionSetting(connectionSettings);
        // Connection properties are built from the connection string only when the pool has no
        // cached settings for it.
        if (cachedSettings == null) {
          InitializeProperties();
        }
        ConnectionState cs = this.State;
        base.Open();
        if (cs != State)
          OnStateChange(new StateChangeEventArgs(cs, this.State));
      } catch (ArgumentException) {
        throw;
      } catch (DbException) {
        throw;
      } catch (Exception e) {
        throw SqlCore.SEHelper.TraceAndTranslate(e);
      }
    }

    internal override void Initialize() {
      // Properties are filled before the data connection is created, because they are passed to it
      // right away.
      InitializeProperties();
      dataConnection = new SqlCore.SendGridDataConnection(SqlCore.Constants.PROVIDER_NAME);
      dataConnection.SetConnectionProperties(connectionProperties);
    }

    internal void CheckValidLicense() {
      if (!rtk_pass) {
        // A key from the connection string is used only when no key was set already. After that,
        // the data connection's rtk property is used as the last source.
        if (String.IsNullOrEmpty(this.connString.RTK) == false && String.IsNullOrEmpty(this.rtk) == true) {
          this.rtk = this.connString.RTK;
        }
        if (String.IsNullOrEmpty(this.rtk) == true) {
          this.rtk = this.dataConnection.GetConnectionProperty("rtk");
        }
        // An accepted OEM key passes the check. A key starting with DataSync_ also applies the row
        // limit from TrialVersionRowsLimit, and keeps the current limit if that property is not
        // set.
        string oeKey = dataConnection.GetConnectionProperty("OEMKey");
        if (!SqlCore.Tools.IsNullOrWhiteSpace(oeKey)) {
          if (SqlCore.RTK.IsOEMKey(oeKey)) {
            rtk_pass = true;
            if (SqlCore.Tools.StartsWith(oeKey, "DataSync_", false)) {
              dataConnection.RowLimit = dataConnection.GetConnectionPropertyInt("TrialVersionRowsLimit", dataConnection.RowLimit);
            }
          } else {
            string logFile = dataConnection.GetConnectionProperty("logfile");
            if (!SqlCore.Tools.IsNullOrWhiteSpace(logFile)) {
              try {
                SqlCore.Log.GetLogger(logFile).Log(SqlCore.Log.LogLevel.Error, "Error validating license: " + Environment.StackTrace);
              } catch (Exception e) {

              }
            }
          }
        }

        // Validation failures are logged when a log file is configured and then rethrown, so the
        // connection attempt fails.
        if (!rtk_pass) {
          try {
            SqlCore.RTK.CValidate(13, typeof(SendGridConnection), rtk, ref daysLeft);
            rtk_pass = true;
          } catch (Exception e) {
            var logFile = dataConnection.GetConnectionProperty("logfile");
            if (!SqlCore.Tools.IsNullOrWhiteSpace(logFile)) {
              try {
                SqlCore.Log.GetLogger(logFile).Log(SqlCore.Log.LogLevel.Error, "Error validating license: " + e.Message);
              } catch (Exception e2) {

              }
            }
            throw;
          }
        }
      }

    }
    
    /// <summary>
    /// Gets a hashtable with properties about the last command executed.
    /// </summary>
    /// <returns>A Hashtable of properties with information about the last command executed.</returns>
    public Hashtable GetLastResult() {
      return base.GetLastResultInternal();
    }

    /// <summary>
    /// Tests the connection with the current settings to verify connectivity.
    /// </summary>
    public void TestConnection() {
      base.TestConnectionInternal();
    }

    /// <summary>
    /// Sets a connection-related property on the Connection instance 
    /// </summary>
    /// <param name="name">The name of the property to set.</param>
    /// <param name="value">The property's new value.</param>
    public void SetConnectionProperty(string name, object value) {
      // Hashtable.Add throws when the normalized key already exists. Each name can therefore only
      // be set once per connection.
      connectionProperties.Add(SqlCore.Tools.NormalizeKey(name), value);
      // Only names starting with _modify_ are forwarded to an already-created data connection.
      // Other properties take effect at the next initialization.
      if (dataConnection != null && name.StartsWith("_modify_")) {
        dataConnection.SetConnectionProperty(SqlCore.Tools.NormalizeKey(name), "" + value);
      }
    }

    /// <summary>
    /// Returns schema information for the data source of this connection.
    /// </summary>
    /// <returns>A DataTable that contains schema information.</returns>
    public override DataTable GetSchema() {
      return GetSchema(SqlCore.GetSchemaCollections.MetaDataCollections);
    }

    /// <summary>
    /// Returns schema information for the data source of this connection, using the specified string for the schema name.
    /// </summary>
    /// <param name="collection">Specifies the name of the schema to return.</param>
    /// <returns>A DataTable that contains schema information.</returns>
    public override DataTable GetSchema(string collection) {
      return GetSchema(collection, null);
    }

    /// <summary>
    /// Returns schema information for the data source of this  DbConnection using the specified string for the schema name and the specified string array for the restriction values.
    /// </summary>
    /// <param name="collection">Specifies the name of the schema to return.</param>
    /// <param name="restrictions">Specifies a set of restriction values for the requested schema.</param>
    /// <returns>A DataTable that contains schema information.</returns>
    public override DataTable GetSchema(string collection,
                                               string[] restrictions) {
      try {
        return GetSchemaInternal(collection, restrictions);
      } catch (DbException) {
        throw;
      } catch (Exception e) {
        throw SqlCore.SEHelper.TraceAndTranslate(e);
      }
    }

    /// <summary>
    /// Executes a command via the server configuration interface.
    /// </summary>
    /// <param name="config">A command to execute on the UserDSN configuration stored on the server.</param>
    /// <returns>Whether or not the command succeeded.</returns>
    public string Config(string config) {
      SqlCore.ConfigParser parser = new SqlCore.ConfigParser(config);
      return base.ExecConfig(parser);
    }

    /// <summary>
    /// Clears the connection pool for the given SendGridConnection.
    /// </summary>
    /// <param name="connection"></param>
    public new static void ClearPool(SendGridConnection connection) {
      if (connection != null) {
        // Only the pool keyed by this connection's raw connection string is cleared. A null
        // connection is ignored.
        SqlCore.ConnectionPool.GetDefaultPool().ClearPool(connection.connectionSettings);
      }
    }

    /// <summary>
    /// Clears all pools in the ConnectionPool.
    /// </summary>
    public new static void ClearAllPools() {
      SqlCore.ConnectionPool.GetDefaultPool().ClearAll();
    }

    /// <summary>
    /// Creates a new connection with the same connection string and runtime key.
    /// </summary>
    public object Clone() {
      // The clone is built from the normalized ConnectionString, not the raw string. It shares the
      // runtime key and is a new, closed connection.
      return new SendGridConnection(ConnectionString, this.rtk);
    }
    

    /// <summary>
    /// Configures schema definitions associated with this connection
    /// </summary>
    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      if (schemaDefinition == null) {
        // Passing null removes any schema override. The data connection is created if needed.
        DataConnection.SetSchemaOverride(null);
      } else {
        DataConnection.SetSchemaOverride(new global::bg220w.SchemaDefinitionAdapter(schemaDefinition));
      }
    }

    /// <summary>
    /// Configures schema definitions associated with this connection
    /// </summary>
    public void SetSchemaDefinition(object schemaDefinition) {
      if (schemaDefinition == null) {
        DataConnection.SetSchemaOverride(null);
      } else {
        DataConnection.SetSchemaOverride(new SqlCore.UntypedSchemaDefinitionAdapter(schemaDefinition));
      }
    }
    
    /// <summary>
    /// Configures custom logger instance using generic type
    /// </summary>
    public void SetCustomLogger(object customLogger) {
      this.customLogger = customLogger;
    }
    
    /// <summary>
    /// Returns the warning generated by the driver and not thrown as an exception
    /// </summary>
    public List<SQLWarning> GetWarnings() {
      // This method currently always returns null and never returns an empty list.
      List<SQLWarning> warnings = null; // default empty warnings
      return warnings;
    }

    /// <summary>
    /// Clears all warnings on current connection
    /// </summary>
    public void ClearWarnings() {
      
    }
    
    /// <summary>
    /// Configures default factory instance for OAuth tokens store
    /// </summary>
    public static void SetTokenStoreFactory(object factory) {
      if (factory == null) {
        // A null factory is rejected. The token store is static and applies to all connections.
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      }

      SqlCore.DataConnection.SetTokenStore(new SqlCore.TokenStoreAdapter(factory));
    }

    private void InitializeProperties() {
      SendGridConnectionStringBuilder settings = (SendGridConnectionStringBuilder)ConnString;

      // Each property is added only if it was not already set through SetConnectionProperty.
      // Explicitly set values therefore win over the connection string.
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("APIKey"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("APIKey"), settings.APIKey.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("AutoCache"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("AutoCache"), settings.AutoCache.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("BrowsableSchemas"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("BrowsableSchemas"), settings.BrowsableSchemas.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("CacheConnection"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("CacheConnection"), settings.CacheConnection.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("CacheLocation"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("CacheLocation"), settings.CacheLocation.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("CacheMetadata"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("CacheMetadata"), settings.CacheMetadata.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("CacheProvider"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("CacheProvider"), settings.CacheProvider.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("CacheTolerance"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("CacheTolerance"), settings.CacheTolerance.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ConnectionLifeTime"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ConnectionLifeTime"), settings.ConnectionLifeTime.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("FirewallPassword"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("FirewallPassword"), settings.FirewallPassword.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("FirewallPort"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("FirewallPort"), settings.FirewallPort.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("FirewallServer"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("FirewallServer"), settings.FirewallServer.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("FirewallType"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("FirewallType"), settings.FirewallType.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("FirewallUser"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("FirewallUser"), settings.FirewallUser.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("IncludeCustomFields"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("IncludeCustomFields"), settings.IncludeCustomFields.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Location"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Location"), settings.Location.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Logfile"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Logfile"), settings.Logfile.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("LogModules"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("LogModules"), settings.LogModules.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("MaxLogFileCount"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("MaxLogFileCount"), settings.MaxLogFileCount.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("MaxLogFileSize"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("MaxLogFileSize"), settings.MaxLogFileSize.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("MaxRows"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("MaxRows"), settings.MaxRows.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Offline"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Offline"), settings.Offline.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Other"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Other"), settings.Other.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("PoolIdleTimeout"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("PoolIdleTimeout"), settings.PoolIdleTimeout.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("PoolMaxSize"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("PoolMaxSize"), settings.PoolMaxSize.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("PoolMinSize"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("PoolMinSize"), settings.PoolMinSize.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("PoolWaitTime"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("PoolWaitTime"), settings.PoolWaitTime.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyAuthScheme"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyAuthScheme"), settings.ProxyAuthScheme.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyAutoDetect"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyAutoDetect"), settings.ProxyAutoDetect.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyExceptions"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyExceptions"), settings.ProxyExceptions.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyPassword"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyPassword"), settings.ProxyPassword.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyPort"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyPort"), settings.ProxyPort.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyServer"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyServer"), settings.ProxyServer.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxySSLType"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxySSLType"), settings.ProxySSLType.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("ProxyUser"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("ProxyUser"), settings.ProxyUser.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("PseudoColumns"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("PseudoColumns"), settings.PseudoColumns.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Readonly"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Readonly"), settings.Readonly.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("RTK"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("RTK"), settings.RTK.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Schema"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Schema"), settings.Schema.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("SSLServerCert"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("SSLServerCert"), settings.SSLServerCert.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Tables"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Tables"), settings.Tables.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Timeout"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Timeout"), settings.Timeout.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("UseConnectionPooling"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("UseConnectionPooling"), settings.UseConnectionPooling.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Verbosity"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Verbosity"), settings.Verbosity.ToString());     
      }
      if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey("Views"))) {
        connectionProperties.Add(SqlCore.Tools.NormalizeKey("Views"), settings.Views.ToString());     
      }
      // Extra properties from the connection string are added only if the name is not already
      // present.
      foreach (KeyValuePair<string, string> prop in settings.UndocumentedProperties) {
        if (!connectionProperties.ContainsKey(SqlCore.Tools.NormalizeKey(prop.Key))) {
          connectionProperties.Add(SqlCore.Tools.NormalizeKey(prop.Key), prop.Value);
        }
      }
    }
  }
    /// <summary>
    /// Provides a UITypeEditor for the SendGridConnection About property. This is largely borrowed from the 
    ///  AboutSqlConnectionTypeEditor in SqlClient.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AboutSendGridConnectionTypeEditor : SqlCore.AboutConnectionTypeEditor {
        /// <summary>
        /// Edits and sets the value of the specified object.
        /// </summary>
        /// <param name="context">The context of the editing control.</param>
        /// <param name="provider">The service provider.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new object value.</returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
            // The first argument is passed through to the base editor unchanged.
            return TryEditValue(0, context, provider, value);
        }
    }
}
