/*
 * Implements an ADO.NET connection for NetSuite on top of the EvdeFen.Sql CDataConnection base,
 * which holds the raw connection string, the shared property set and a provider that is built on
 * first use. The connection string is parsed into a NetSuiteConnectionStringBuilder, or taken from
 * a pool entry when one exists. InitializeProperties copies every builder value into the property
 * set before a NetSuiteProvider is created from it. Open, schema queries, transactions and
 * configuration calls all go through that provider, and setting ConnectionString discards it so
 * the next access rebuilds it. License state is gathered in the constructor and checked again by
 * ValidateLicense, which records success in rtk_pass so that later calls return at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Transactions;
using System.Drawing.Design;
using EvdeFen.Sql;

namespace System.Data.CData.NetSuite {
  /// <summary>
  /// LicenseProviderAttribute names the provider that LicenseManager.Validate consults when the
  /// constructor validates this type; the toolbox and designer attributes only matter to
  /// design-time tooling.
  /// </summary>
  [ToolboxItem("System.Data.CData.NetSuite.NetSuiteConnectionToolboxItem, System.Data.CData.NetSuite.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
[LicenseProviderAttribute(typeof(NetSuiteConnectionExtraValues))]
[Designer("System.Data.CData.NetSuite.NetSuiteConnectionDesigner, System.Data.CData.NetSuite.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
public class NetSuiteConnection : global::EvdeFen.Sql.CDataConnection, IDbConnection, IDisposable, ICloneable {
    /// <summary>
    /// Holds the builder most recently returned by ConnString. ValidateLicense reads this field
    /// directly, so ConnString must have run before that method, which InitializeProperties does.
    /// </summary>
    internal NetSuiteConnectionStringBuilder connString = null;
    /// <summary>
    /// Becomes true once any license check succeeds: a valid OEM key in the constructor, an
    /// explicit key, or ValidateLicense. Nothing in this class sets it back to false, so
    /// ValidateLicense returns at once after the first success.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// Written by reference only by ValidateRuntimeKey in the constructor and in ValidateLicense;
    /// it stays -1 until one of them runs. RuntimeLicense and CheckRuntimeLicense use locals of the
    /// same name and never touch it.
    /// </summary>
    private int daysLeft = -1;
  /// <summary>
  /// Occurs when information messages are available for the adapter.
  /// </summary>
  /// <value>Information messages for the adapter.</value>
  /// <remarks>The log messages can be written to a file or the console by setting the LogFile property.</remarks>
  public event LogHandler Log {
    add {
      logHandler += value;
    }
    remove {
      logHandler -= value;
      // Clearing the provider's logger happens only when the last handler is removed and a
      // provider already exists. Adding a handler changes only the delegate field and does not
      // push a logger to the provider here.
      if (logHandler == null && provider != null) {
        provider.SetLogger(null);
      }
    }
  }
  public event SyncTransformEventHandler SyncTransformSchema {
    // Delegate.Combine and Delegate.Remove work on untyped delegate fields. Removing a handler
    // that was never added leaves the field unchanged, and removing the last one leaves null.
    add { syncTransformSchemaHandler = Delegate.Combine(syncTransformSchemaHandler, value); }
    remove { syncTransformSchemaHandler = Delegate.Remove(syncTransformSchemaHandler, value); }
  }
  public event SyncTransformEventHandler SyncTransformRow {
    add { syncTransformRowHandler = Delegate.Combine(syncTransformRowHandler, value); }
    remove { syncTransformRowHandler = Delegate.Remove(syncTransformRowHandler, value); }
  }
  /// <summary>
  /// Runtime key for this connection. Null or empty means none has been supplied or derived yet; it
  /// may be filled from the constructor argument, the RuntimeLicense getter or ValidateLicense.
  /// </summary>
  string rtk;
  /// <summary>
  /// Only the transaction from the most recent BeginTransaction is tracked; Close disposes it and
  /// clears the field.
  /// </summary>
  NetSuiteTransaction _transaction;
  
  [Editor(typeof(AboutNetSuiteConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
  [DefaultValue("CData ADO.NET Provider for NetSuite 2022 - www.vendor.example")]
  [ParenthesizePropertyName(true)]
  [Description("Information about the component. Click to visit the product web page.")]
  public string About {
    // The setter discards any value, so this getter always returns the same fixed text whatever is
    // assigned.
    get { return "CData ADO.NET Provider for NetSuite 2022 [Build 8291]"; }
    set { }
  }

  /// <summary>
  /// Browsable(false) hides the property from property grids, while Content serialization
  /// visibility still lets designers persist its value.
  /// </summary>
  [Category("NetSuite")]
  [Browsable(false)]
  [DefaultValue("")]
  [Description("Runtime license key (derived automatically from the development license)."),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  public string RuntimeLicense {
    get {
      // A non-empty cached key is returned as is; only a null or empty key triggers a lookup.
      if (rtk != null && rtk.Length > 0) { }
      else {
        try {
          // This local hides the daysLeft field, so a lookup here never updates the connection's
          // stored day count.
          int daysLeft = 0;
          // Any exception from the lookup is swallowed and leaves rtk as it was.
          rtk = LicenseValidator.GetRuntimeKey(13, typeof(NetSuiteConnection), ref daysLeft);
        } catch (Exception) { }
        // A failed lookup is stored as "", and because the emptiness check above treats "" like
        // null, the next read tries the lookup again.
        if (rtk == null)
          rtk = "";
      }
      return rtk;
    }
    set {
      // Null and empty values are ignored, so assigning "" cannot clear the key. Only "-" clears
      // it: it first passes the length test and sets rtk to "-", then the next test resets rtk to
      // null.
      if (value != null && value.Length > 0)
        rtk = value;
      if ("-".Equals(value))
        rtk = null;
    }
  }
  
  public bool CheckRuntimeLicense {
    get {
      // Reads the current rtk without deriving one. Any non-zero count, positive or negative,
      // yields true, and only exactly zero yields false.
      int daysLeft = LicenseValidator.GetDaysLeft(13, rtk);
      if (daysLeft != 0)
        return true;
      return false;
    }
  }
  
  /// <summary>
  /// The pool is consulted only while no builder has been cached; a pool entry with stored
  /// properties is then reused as the builder. In every other case, including every call after a
  /// builder exists, the raw string is parsed into a new builder, so changes made to a builder
  /// returned earlier are not kept.
  /// </summary>
  internal override System.Data.Common.DbConnectionStringBuilder ConnString {
    get {
      if (connString == null) {
        ConnectionPoolInfo info = ConnectionPoolManager.GetInstance().GetPoolInfo(connectionStringValue);
        if (info != null && info.ConnProps != null) {
          // The double cast through object converts the pool's stored property object to the
          // NetSuite builder type; an entry of another type would throw InvalidCastException here.
          connString = (NetSuiteConnectionStringBuilder)(object)info.ConnProps;
          return connString;
        }
      }
      connString = new NetSuiteConnectionStringBuilder(connectionStringValue);
      return connString;
    }
  }
  public override string ConnectionString {
    get {
      // Returns the builder's serialized form rather than the raw string that was assigned, so key
      // order or formatting may differ from the input.
      NetSuiteConnectionStringBuilder cb = (NetSuiteConnectionStringBuilder)ConnString;
      return cb.ConnectionString;
    }
    set {
      // The provider is reset before the new string is stored, so the next access to
      // DataConnection builds a fresh provider from the new value.
      ResetProvider();
      connectionStringValue = value;
    }
  }
  /// <summary>
  /// Lazy creation: the first read of DataConnection runs Initialize. ConnectionTimeout and
  /// Database therefore create a provider even on a closed connection.
  /// </summary>
  internal override ConnectionProvider DataConnection { get { if (provider == null) Initialize(); return provider; } }

  public override int ConnectionTimeout { get { return DataConnection.GetConnectionTimeout(); } }
  public override string Database { get { return DataConnection.GetCatalogName(); } }
  /// <summary>
  /// Read from static provider info, so it does not create a provider.
  /// </summary>
  public override string DataSource { get { return ProviderInfo.DataSourceName; } }
  protected override DbProviderFactory DbProviderFactory { get { return ProviderFactory; } }
  /// <summary>Returns a new instance of the provider's class that implements the <see cref="DbProviderFactory" />.</summary>
  /// <value>A new instance of <see cref="NetSuiteProviderFactory" />.</value>
  public NetSuiteProviderFactory ProviderFactory { get { return NetSuiteProviderFactory.Instance; } }
  /// <summary>
  /// Fixed string; it does not query the server.
  /// </summary>
  public override string ServerVersion { get { return "22.0.8291.0"; } }
  public override ConnectionState State {
    // No separate state field is kept: a missing provider or one that reports not open both give
    // Closed.
    get { return (provider != null && provider.IsOpen()) ? ConnectionState.Open : ConnectionState.Closed; }
  }
  /// <summary>
  /// Registers a custom scalar function
  /// </summary>
  public static void RegisterFunction(IFunction function) {
    // Static call into FunctionManager; the function is not tied to any particular connection
    // instance.
    FunctionManager.Register(function);
  }

  static NetSuiteConnection() {
    // The static constructor runs once, before the first use of the type, so localization is set
    // before any connection exists.
    Localization.SetLanguage("en");
  }

  //Default constructor.
  public NetSuiteConnection() : this("") { }
  /// <summary>
  /// The finalizer does no work; nothing is closed or disposed when an unclosed connection is
  /// collected.
  /// </summary>
  ~NetSuiteConnection() { }
  //Initializes the connection with custom settings.
  public NetSuiteConnection(NetSuiteConnectionStringBuilder settings) : this(settings.ConnectionString, null) { }
  /// <summary>
  /// Passing a non-null rtk sends the main constructor down its explicit-key branch instead of
  /// LicenseManager validation.
  /// </summary>
  public NetSuiteConnection(NetSuiteConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) { }
  //Initializes the connection with a connection string.
  public NetSuiteConnection(string connectionString) : this(connectionString, null) { }
  /// <summary>
  /// Order of checks: an OEMKey entry in the connection string first, then the explicit rtk
  /// argument, then LicenseManager validation. A valid OEM key ends construction before either of
  /// the later two runs.
  /// </summary>
  public NetSuiteConnection(string connectionString, string rtk) {
    connectionStringValue = connectionString;
    try {
      // A case-insensitive substring test avoids parsing: a string with no "OEMKey" text anywhere
      // skips straight to the runtime-key path.
      if (StringUtil.IsNullOrEmpty(connectionString) == false && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
        ItemList items = new ItemList(connectionString);
        ConnectionItem item;
        // Items are walked until the first key equal to OEMKey, ignoring case. The break after
        // that match, valid or not, means any later duplicate OEMKey entry is never examined.
        while ((item = items.Next()) != null) {
          if (StringUtil.EqualsIgnoreCase("OEMKey", item.Key)) {
            if (item.Value != null) {
              // On a valid key the constructor returns here, so this.rtk stays unset and neither
              // the explicit key nor LicenseManager is consulted.
              if (LicenseValidator.ValidateOemKey(item.Value)) {
                rtk_pass = true;
                return;
              } else {
                // Any exception raised while parsing or logging is caught by the outer handler,
                // and construction continues with the runtime-key path below.
                if (!StringUtil.IsNullOrEmpty(provider.GetConnectionProperty("logfile"))) {
                  try {
                    LogWriter.Open(provider.GetConnectionProperty("logfile")).Write(0, "Error validating license: " + Environment.StackTrace);
                  } catch (Exception) {}
                }
              }
            }
            break;
          }
        }
      }
    } catch (Exception) {}
    // ValidateRuntimeKey writes the field daysLeft. rtk_pass is set only if that call returns
    // normally; an exception from it leaves the constructor uncaught.
    if (rtk != null) {
      this.rtk = rtk;
      LicenseValidator.ValidateRuntimeKey(13, typeof(NetSuiteConnection), rtk, ref daysLeft);
      rtk_pass = true;
    } else {
      // Outside runtime mode the else branch below validates under the current context, keeps the
      // License in lob and lets failures propagate. In runtime mode, failures are swallowed and
      // the returned License is discarded.
      if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
        // The lock on the LicenseManager type keeps threads in this path from interleaving the
        // context swap and the validation.
        lock (typeof(System.ComponentModel.LicenseManager)) {
          var context = System.ComponentModel.LicenseManager.CurrentContext;
          try {
            // A fresh RuntimeLicenseContext is installed before LockContext, because
            // CurrentContext cannot be assigned while it is locked.
            System.ComponentModel.LicenseManager.CurrentContext = new RuntimeLicenseContext();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.Validate(typeof(NetSuiteConnection), this);
          } catch (Exception) {
          } finally {
            // Unlock comes before restoring the saved context for the same reason. Both steps are
            // in finally, so the original context comes back even when Validate throws.
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            System.ComponentModel.LicenseManager.CurrentContext = context;
          }
        }
      }
      else lob = System.ComponentModel.LicenseManager.Validate(typeof(NetSuiteConnection), this);
    }
  }

  /// <summary>
  /// License object from design-time validation; it stays null when the constructor took the
  /// runtime-mode, explicit-key or OEM-key path.
  /// </summary>
  System.ComponentModel.License lob = null;
  /// <summary>
  /// Static key shared by every instance; LockContext and UnlockContext must be given the same
  /// object for the unlock to succeed.
  /// </summary>
  static readonly object licenseManagerLock = new object();
  /// <summary>
  /// Begins a database transaction with the specified <see cref="IsolationLevel">isolation level</see>.
  /// </summary>
  /// <param name="isolationLevel">This parameter is not supported and will be ignored.</param>
  /// <returns>An object representing the new transaction.</returns>
  /// <remarks>The isolation level is optional. This parameter is not supported, and will have no effect on the behavior of transactions.</remarks>
  protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
    // Forwards to the public BeginTransaction, which may open the connection first.
    return BeginTransaction(isolationLevel);
  }

  /// <summary>
  /// Begins a database transaction with the specified isolation level, opening the connection first if needed.
  /// </summary>
  public new NetSuiteTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) {
    try {
      // An implicit Open here can itself throw, and that error goes through the mapping below.
      if (State != ConnectionState.Open) this.Open();
      // SupportsOption is asked with false as its second argument. If transactions are supported,
      // the isolation level is passed to the provider as its integer enum value before the
      // provider transaction starts.
      if (provider.SupportsOption(DbOptions.SupportTransaction, false)) {
        provider.SetIsolationLevel((int)isolationLevel);
        provider.BeginTransaction();
        this._transaction = new NetSuiteTransaction(this, isolationLevel);
      } else {
        // Without provider support, the transaction object is created with no isolation level and
        // the provider is not asked to start anything.
        this._transaction = new NetSuiteTransaction(this);
      }
    } catch (Exception e) {
      // Every failure, including ones from Open, is rethrown as a mapped exception rather than the
      // original.
      throw ExceptionMapper.Map(e);
    }
    return _transaction;
  }
  /// <summary>
  /// <note>This method is not currently supported by the CData .NET Provider for NetSuite.
  /// Transactions are managed by the <see cref="System.Data.CData.NetSuite.NetSuiteTransaction.Commit">Commit</see> and <see cref="System.Data.CData.NetSuite.NetSuiteTransaction.Rollback">Rollback</see> methods in <see cref="System.Data.CData.NetSuite.NetSuiteTransaction">NetSuiteTransaction</see></note>
  /// Explicitly assigns a transaction to the <see cref="System.Data.Common.DbConnection">NetSuiteConnection</see>.
  /// </summary>
  /// <param name="transaction">The <see cref="Transaction">Transaction</see> to be associated with the connection.</param>
  public override void EnlistTransaction(Transaction transaction) {
  }
  /// <summary>
  /// Changes the NetSuiteConnection's current database to a new database instance. You cannot change the database for an open connection.
  /// </summary>
  /// <param name="databaseName">Specifies the name of the database instance to use.</param>
  /// <remarks>This method is not currently supported by the CData .NET Provider for NetSuite.</remarks>
  public override void ChangeDatabase(string databaseName) {
  }
  /// <summary>
  /// Closes the current NetSuite connection.
  /// </summary>
  public override void Close() {
    try {
      if (this._transaction != null) {
        // The tracked transaction is disposed before the provider closes, and the field is cleared
        // so a reopened connection does not carry it over.
        this._transaction.Dispose();
        this._transaction = null;
      }

      // State is read before and after base.Close. StateChange fires only if it actually changed,
      // so closing an already closed connection raises no event.
      var previousState = this.State;
      base.Close();
      if (previousState != this.State) OnStateChange(new StateChangeEventArgs(previousState, this.State));
    } catch (Exception e) {
      throw ExceptionMapper.Map(e);
    }
  }
  /// <summary>
  /// Creates and returns a DbCommand object associated with the current connection.
  /// </summary>
  /// <returns>A <see cref="DbCommand" /> object.</returns>
  protected override DbCommand CreateDbCommand() {
    // Commands start with empty text and are bound to this connection; the protected and public
    // factories behave identically.
    return new NetSuiteCommand("", this);
  }
  /// <summary>
  /// Creates and returns a <see cref="NetSuiteCommand"/> object associated with the current connection.
  /// </summary>
  /// <returns>A <see cref="NetSuiteCommand"/> object.</returns>
  public new NetSuiteCommand CreateCommand() {
    return new NetSuiteCommand("", this);
  }
  /// <summary>
  /// Opens a connection to the data source with the settings specified in the ConnectionString.
  /// </summary>
  public override void Open() {
    // Already open: returns without re-reading properties and without raising StateChange.
    if (State == ConnectionState.Open) return;
    try {
      // With an existing pool entry the property set is not refreshed here; only when the pool has
      // no entry does InitializeProperties run before base.Open.
      ConnectionPoolInfo info = ConnectionPoolManager.GetInstance().GetPoolInfo(connectionStringValue);
      if (info == null)
        InitializeProperties();
      var previousState = this.State;
      base.Open();
      // As in Close, StateChange fires only on a real change, for example Closed to Open.
      if (previousState != this.State) OnStateChange(new StateChangeEventArgs(previousState, this.State));
    } catch (ArgumentException) {
      // Argument and DbException errors are rethrown unchanged, keeping their types; anything else
      // is converted by ExceptionMapper.
      throw;
    } catch (DbException) {
      throw;
    } catch (Exception e) {
      throw ExceptionMapper.Map(e);
    }
  }
  internal override void Initialize() {
    // Properties must be filled before the provider is created, because SetProperties hands the
    // property set to the new provider.
    InitializeProperties();
    provider = new NetSuiteProvider(ProviderInfo.Definition);
    provider.SetProperties(properties);
  }
  
  internal void ValidateLicense() {
    // Once any earlier check has passed, this method does nothing further.
    if (rtk_pass)
      return;
    // Key sources in priority order: an rtk already held, then the builder's RTK value, then the
    // provider's "rtk" connection property. For example, with no rtk held and RTK set in the
    // connection string, the builder value is used and the provider is not asked.
    if (!String.IsNullOrEmpty(connString.RTK) && String.IsNullOrEmpty(rtk)) {
      rtk = connString.RTK;
    }
    if (String.IsNullOrEmpty(rtk)) {
      rtk = provider.GetConnectionProperty("rtk");
    }
    // The OEM key is re-read from the provider's properties, so it is checked here even when the
    // constructor did not see it.
    string oemkey = provider.GetConnectionProperty("OEMKey");
    if (!StringUtil.IsNullOrEmpty(oemkey)) {
      if (LicenseValidator.ValidateOemKey(oemkey)) {
        rtk_pass = true;
        // For OEM keys starting with "DataSync_", RowsLimit is replaced by the
        // TrialVersionRowsLimit property, with the current limit passed as the fallback value.
        if (StringUtil.StartsWith(oemkey, "DataSync_", false)) {
          provider.RowsLimit = provider.GetIntProperty("TrialVersionRowsLimit", provider.RowsLimit);
        }
      } else {
        // An invalid OEM key is only logged when a log file is configured; control then falls
        // through to the runtime-key check below.
        var logfile = provider.GetConnectionProperty("logfile");
        if (!StringUtil.IsNullOrEmpty(logfile)) {
          try {
            LogWriter.Open(logfile).Write(0, "Error validating license: " + Environment.StackTrace);
          } catch (Exception) {}
        }
      }
    }
    // The runtime key is the last resort, used only if no OEM key passed.
    if (!rtk_pass) {
      try {
        LicenseValidator.ValidateRuntimeKey(13, typeof(NetSuiteConnection), rtk, ref daysLeft);
        rtk_pass = true;
      } catch (Exception e) {
        var logfile = provider.GetConnectionProperty("logfile");
        if (!StringUtil.IsNullOrEmpty(logfile)) {
          try {
            LogWriter.Open(logfile).Write(0, "Error validating license: " + e.Message);
          } catch (Exception) {}
        }
        // After the failure is logged, the original exception is rethrown, so callers see the
        // validator's error rather than a mapped one.
        throw;
      }
    }
  }
  public Hashtable GetLastResult() {
    // Thin wrapper over the base class result; its contents depend on the last provider operation.
    return GetProviderLastResult();
  }
  public void TestConnection() {
    TestProviderConnection();
  }

  public void SetConnectionProperty(string name, object value) {
    // The value is always stored in the shared property set under its normalized key, so it takes
    // part in the next InitializeProperties and Initialize.
    properties.Set(StringUtil.NormalizeKey(name), value);
    // Only names starting with "_modify_" are pushed to an existing provider. The test uses the
    // raw name with a case-sensitive, culture-sensitive StartsWith, and the value is sent as text:
    // passing 30 sends "30", and a null value sends "".
    if (provider != null && name.StartsWith("_modify_")) {
      provider.SetConnectionProperty(StringUtil.NormalizeKey(name), "" + value);
    }
  }
  /// <summary>
  ///     Returns the schema collection specified by the collection name.
  /// </summary>
  /// <returns>
  ///     A <see cref="DataTable" /> created from the metadata operation.
  /// </returns>
  public override System.Data.DataTable GetSchema() {
    // With no argument, the collection that lists the available metadata collections is returned.
    return GetSchema(SchemaCollectionNames.MetaDataCollections);
  }

  /// <summary>
  ///     Returns schema information for the data source of this <see cref="DbConnection" />
  ///     using the specified string for the schema name.
  /// </summary>
  /// <returns>
  ///     A <see cref="DataTable" /> created from the metadata operation.
  /// </returns>
  public override System.Data.DataTable GetSchema(string collection) {
    // Passes null restrictions, so the collection is returned unfiltered.
    return GetSchema(collection, null);
  }

  /// <summary>
  ///     Returns schema information for the data source of this <see cref="DbConnection" />
  ///     using the specified string for the schema name.
  /// </summary>
  /// <returns>
  ///     A <see cref="DataTable" /> created from the metadata operation.
  /// </returns>
  public override System.Data.DataTable GetSchema(string collection, string[] restrictions) {
    try {
      // As in Open, DbException passes through unchanged and other errors are mapped.
      return GetProviderSchema(collection, restrictions);
    } catch (DbException) {
      throw;
    } catch (Exception e) {
      throw ExceptionMapper.Map(e);
    }
  }
  public string Config(string config) {
    // The text is wrapped in a ConfigCommand and run through the base class; the string result
    // comes from ExecuteConfig.
    ConfigCommand cfg = new ConfigCommand(config);
    return ExecuteConfig(cfg);
  }
  /// <summary>
  ///     Clears the connection pool that the connection belongs to if connection pooling is enabled.
  /// </summary>
  /// <param name="connection">The <see cref="NetSuiteConnection"/> object to be pooled.</param>
  public static void ClearPool(NetSuiteConnection connection) {
    // A null connection is ignored. The pool is identified by the raw connection string, the same
    // key that Open and ConnString use for lookups.
    if (connection != null) {
      ConnectionPoolManager.GetInstance().ClearPool(connection.connectionStringValue);
    }
  }
  /// <summary>
  ///     Clears all connection pools.
  /// </summary>
  public static void ClearAllPools() {
    // Affects the pools of every connection, open or not.
    ConnectionPoolManager.GetInstance().ClearAll();
  }
  /// <summary>
  ///  Clones an existing instance of NetSuiteConnection
  /// </summary>
  /// <remarks> The Clone method creates an identical copy of this instance of the NetSuiteConnection object and its properties.</remarks>
  /// <returns>A new copy of this NetSuiteConnection object</returns>
  public object Clone() {
    // Only the serialized connection string and the current rtk are copied. The provider, the
    // property set, open state, event handlers and the transaction are not. A null rtk sends the
    // copy through LicenseManager validation, while a set rtk takes the explicit-key path.
    NetSuiteConnection newConnection = new NetSuiteConnection(this.ConnectionString, this.rtk);
    return newConnection;
  }

  public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
    // Null clears the schema source. Reading DataConnection creates the provider if none exists
    // yet.
    if (schemaDefinition == null) {
      DataConnection.SetSchemaSource(null);
    } else {
      DataConnection.SetSchemaSource(new SchemaSource(schemaDefinition));
    }
  }
  /// <summary>
  /// The typed overload is picked for values statically typed as ISchemaDefinition, including a
  /// bare null literal; any other object is wrapped in ObjectSchemaSource.
  /// </summary>
  public void SetSchemaDefinition(Object schemaDefinition) {
    if (schemaDefinition == null) {
      DataConnection.SetSchemaSource(null);
    } else {
      DataConnection.SetSchemaSource(new ObjectSchemaSource(schemaDefinition));
    }
  }
  public void SetCustomLogger(object customLogger) {
    // Only stored in the inherited field; nothing in this method hands it to a provider that
    // already exists.
    this.customLogger = customLogger;
  }
  public System.Collections.Generic.List<SQLWarning> GetWarnings() {
    // Returns null rather than an empty list, so callers must check for null before iterating.
    System.Collections.Generic.List<SQLWarning> warnings = null;
    return warnings;
  }
  public void ClearWarnings() { }
  /// <summary>
  /// Static: the adapter is installed on ConnectionProvider for all connections, not just this one.
  /// </summary>
  public static void SetTokenStoreFactory(object factory) {
    if (factory == null) {
      throw new ArgumentNullException("Cannot assign null token store factory on connection");
    }
    ConnectionProvider.SetTokenStoreFactory(new TokenStoreFactoryAdapter(factory));
  }
  /// <summary>
  /// Each value goes in as its ToString text, and only when its normalized key is absent. Values
  /// placed earlier, for example through SetConnectionProperty, therefore win over the connection
  /// string.
  /// </summary>
  private void InitializeProperties() {
    // Normalize properties and ensure the internal property set contains all properties.
    NetSuiteConnectionStringBuilder connectionProps = (NetSuiteConnectionStringBuilder)ConnString;
    // Every pair below follows the same rule. For example, if SetConnectionProperty("Timeout", 60)
    // ran earlier and the string has Timeout=30, the property set keeps 60.
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AccountId")))
      properties.Set(StringUtil.NormalizeKey("AccountId"), connectionProps.AccountId.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AccountSupportsSuiteAnalyticsConnect")))
      properties.Set(StringUtil.NormalizeKey("AccountSupportsSuiteAnalyticsConnect"), connectionProps.AccountSupportsSuiteAnalyticsConnect.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AggregateColumnMode")))
      properties.Set(StringUtil.NormalizeKey("AggregateColumnMode"), connectionProps.AggregateColumnMode.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ApplicationId")))
      properties.Set(StringUtil.NormalizeKey("ApplicationId"), connectionProps.ApplicationId.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AuthKey")))
      properties.Set(StringUtil.NormalizeKey("AuthKey"), connectionProps.AuthKey.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AuthScheme")))
      properties.Set(StringUtil.NormalizeKey("AuthScheme"), connectionProps.AuthScheme.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AuthToken")))
      properties.Set(StringUtil.NormalizeKey("AuthToken"), connectionProps.AuthToken.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("AutoCache")))
      properties.Set(StringUtil.NormalizeKey("AutoCache"), connectionProps.AutoCache.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("BrowsableSchemas")))
      properties.Set(StringUtil.NormalizeKey("BrowsableSchemas"), connectionProps.BrowsableSchemas.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CacheConnection")))
      properties.Set(StringUtil.NormalizeKey("CacheConnection"), connectionProps.CacheConnection.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CacheLocation")))
      properties.Set(StringUtil.NormalizeKey("CacheLocation"), connectionProps.CacheLocation.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CacheMetadata")))
      properties.Set(StringUtil.NormalizeKey("CacheMetadata"), connectionProps.CacheMetadata.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CacheProvider")))
      properties.Set(StringUtil.NormalizeKey("CacheProvider"), connectionProps.CacheProvider.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CacheTolerance")))
      properties.Set(StringUtil.NormalizeKey("CacheTolerance"), connectionProps.CacheTolerance.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CallbackURL")))
      properties.Set(StringUtil.NormalizeKey("CallbackURL"), connectionProps.CallbackURL.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ConnectionLifeTime")))
      properties.Set(StringUtil.NormalizeKey("ConnectionLifeTime"), connectionProps.ConnectionLifeTime.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("CustomFieldPermissions")))
      properties.Set(StringUtil.NormalizeKey("CustomFieldPermissions"), connectionProps.CustomFieldPermissions.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("FirewallPassword")))
      properties.Set(StringUtil.NormalizeKey("FirewallPassword"), connectionProps.FirewallPassword.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("FirewallPort")))
      properties.Set(StringUtil.NormalizeKey("FirewallPort"), connectionProps.FirewallPort.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("FirewallServer")))
      properties.Set(StringUtil.NormalizeKey("FirewallServer"), connectionProps.FirewallServer.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("FirewallType")))
      properties.Set(StringUtil.NormalizeKey("FirewallType"), connectionProps.FirewallType.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("FirewallUser")))
      properties.Set(StringUtil.NormalizeKey("FirewallUser"), connectionProps.FirewallUser.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("IncludeChildTables")))
      properties.Set(StringUtil.NormalizeKey("IncludeChildTables"), connectionProps.IncludeChildTables.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("IncludeCustomFieldColumns")))
      properties.Set(StringUtil.NormalizeKey("IncludeCustomFieldColumns"), connectionProps.IncludeCustomFieldColumns.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("IncludeCustomListTables")))
      properties.Set(StringUtil.NormalizeKey("IncludeCustomListTables"), connectionProps.IncludeCustomListTables.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("IncludeCustomRecordTables")))
      properties.Set(StringUtil.NormalizeKey("IncludeCustomRecordTables"), connectionProps.IncludeCustomRecordTables.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("IncludeReferenceColumns")))
      properties.Set(StringUtil.NormalizeKey("IncludeReferenceColumns"), connectionProps.IncludeReferenceColumns.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("InitiateOAuth")))
      properties.Set(StringUtil.NormalizeKey("InitiateOAuth"), connectionProps.InitiateOAuth.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Location")))
      properties.Set(StringUtil.NormalizeKey("Location"), connectionProps.Location.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Logfile")))
      properties.Set(StringUtil.NormalizeKey("Logfile"), connectionProps.Logfile.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("LogModules")))
      properties.Set(StringUtil.NormalizeKey("LogModules"), connectionProps.LogModules.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("MaximumConcurrentSessions")))
      properties.Set(StringUtil.NormalizeKey("MaximumConcurrentSessions"), connectionProps.MaximumConcurrentSessions.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("MaxLogFileCount")))
      properties.Set(StringUtil.NormalizeKey("MaxLogFileCount"), connectionProps.MaxLogFileCount.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("MaxLogFileSize")))
      properties.Set(StringUtil.NormalizeKey("MaxLogFileSize"), connectionProps.MaxLogFileSize.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("MaxRows")))
      properties.Set(StringUtil.NormalizeKey("MaxRows"), connectionProps.MaxRows.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("NetsuiteDateFormat")))
      properties.Set(StringUtil.NormalizeKey("NetsuiteDateFormat"), connectionProps.NetsuiteDateFormat.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("NetsuiteLongDateFormat")))
      properties.Set(StringUtil.NormalizeKey("NetsuiteLongDateFormat"), connectionProps.NetsuiteLongDateFormat.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("NetsuiteMetadataFolder")))
      properties.Set(StringUtil.NormalizeKey("NetsuiteMetadataFolder"), connectionProps.NetsuiteMetadataFolder.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthAccessToken")))
      properties.Set(StringUtil.NormalizeKey("OAuthAccessToken"), connectionProps.OAuthAccessToken.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthAccessTokenSecret")))
      properties.Set(StringUtil.NormalizeKey("OAuthAccessTokenSecret"), connectionProps.OAuthAccessTokenSecret.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthClientId")))
      properties.Set(StringUtil.NormalizeKey("OAuthClientId"), connectionProps.OAuthClientId.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthClientSecret")))
      properties.Set(StringUtil.NormalizeKey("OAuthClientSecret"), connectionProps.OAuthClientSecret.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthExpiresIn")))
      properties.Set(StringUtil.NormalizeKey("OAuthExpiresIn"), connectionProps.OAuthExpiresIn.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthRefreshToken")))
      properties.Set(StringUtil.NormalizeKey("OAuthRefreshToken"), connectionProps.OAuthRefreshToken.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthSettingsLocation")))
      properties.Set(StringUtil.NormalizeKey("OAuthSettingsLocation"), connectionProps.OAuthSettingsLocation.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthTokenTimestamp")))
      properties.Set(StringUtil.NormalizeKey("OAuthTokenTimestamp"), connectionProps.OAuthTokenTimestamp.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthVerifier")))
      properties.Set(StringUtil.NormalizeKey("OAuthVerifier"), connectionProps.OAuthVerifier.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("OAuthVersion")))
      properties.Set(StringUtil.NormalizeKey("OAuthVersion"), connectionProps.OAuthVersion.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Offline")))
      properties.Set(StringUtil.NormalizeKey("Offline"), connectionProps.Offline.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Other")))
      properties.Set(StringUtil.NormalizeKey("Other"), connectionProps.Other.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Pagesize")))
      properties.Set(StringUtil.NormalizeKey("Pagesize"), connectionProps.Pagesize.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Password")))
      properties.Set(StringUtil.NormalizeKey("Password"), connectionProps.Password.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("PoolIdleTimeout")))
      properties.Set(StringUtil.NormalizeKey("PoolIdleTimeout"), connectionProps.PoolIdleTimeout.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("PoolMaxSize")))
      properties.Set(StringUtil.NormalizeKey("PoolMaxSize"), connectionProps.PoolMaxSize.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("PoolMinSize")))
      properties.Set(StringUtil.NormalizeKey("PoolMinSize"), connectionProps.PoolMinSize.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("PoolWaitTime")))
      properties.Set(StringUtil.NormalizeKey("PoolWaitTime"), connectionProps.PoolWaitTime.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyAuthScheme")))
      properties.Set(StringUtil.NormalizeKey("ProxyAuthScheme"), connectionProps.ProxyAuthScheme.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyAutoDetect")))
      properties.Set(StringUtil.NormalizeKey("ProxyAutoDetect"), connectionProps.ProxyAutoDetect.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyExceptions")))
      properties.Set(StringUtil.NormalizeKey("ProxyExceptions"), connectionProps.ProxyExceptions.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyPassword")))
      properties.Set(StringUtil.NormalizeKey("ProxyPassword"), connectionProps.ProxyPassword.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyPort")))
      properties.Set(StringUtil.NormalizeKey("ProxyPort"), connectionProps.ProxyPort.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyServer")))
      properties.Set(StringUtil.NormalizeKey("ProxyServer"), connectionProps.ProxyServer.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxySSLType")))
      properties.Set(StringUtil.NormalizeKey("ProxySSLType"), connectionProps.ProxySSLType.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ProxyUser")))
      properties.Set(StringUtil.NormalizeKey("ProxyUser"), connectionProps.ProxyUser.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("PseudoColumns")))
      properties.Set(StringUtil.NormalizeKey("PseudoColumns"), connectionProps.PseudoColumns.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Readonly")))
      properties.Set(StringUtil.NormalizeKey("Readonly"), connectionProps.Readonly.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("ReportDoublesAsDecimal")))
      properties.Set(StringUtil.NormalizeKey("ReportDoublesAsDecimal"), connectionProps.ReportDoublesAsDecimal.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("RequestMemorizedTransactions")))
      properties.Set(StringUtil.NormalizeKey("RequestMemorizedTransactions"), connectionProps.RequestMemorizedTransactions.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("RoleId")))
      properties.Set(StringUtil.NormalizeKey("RoleId"), connectionProps.RoleId.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("RowScanDepth")))
      properties.Set(StringUtil.NormalizeKey("RowScanDepth"), connectionProps.RowScanDepth.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("RTK")))
      properties.Set(StringUtil.NormalizeKey("RTK"), connectionProps.RTK.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Schema")))
      properties.Set(StringUtil.NormalizeKey("Schema"), connectionProps.Schema.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Scope")))
      properties.Set(StringUtil.NormalizeKey("Scope"), connectionProps.Scope.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("SSLServerCert")))
      properties.Set(StringUtil.NormalizeKey("SSLServerCert"), connectionProps.SSLServerCert.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Tables")))
      properties.Set(StringUtil.NormalizeKey("Tables"), connectionProps.Tables.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Timeout")))
      properties.Set(StringUtil.NormalizeKey("Timeout"), connectionProps.Timeout.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("UseAsyncServices")))
      properties.Set(StringUtil.NormalizeKey("UseAsyncServices"), connectionProps.UseAsyncServices.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("UseConnectionPooling")))
      properties.Set(StringUtil.NormalizeKey("UseConnectionPooling"), connectionProps.UseConnectionPooling.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("UseInternalNamesForCustomizations")))
      properties.Set(StringUtil.NormalizeKey("UseInternalNamesForCustomizations"), connectionProps.UseInternalNamesForCustomizations.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("User")))
      properties.Set(StringUtil.NormalizeKey("User"), connectionProps.User.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("UserTimezoneOffset")))
      properties.Set(StringUtil.NormalizeKey("UserTimezoneOffset"), connectionProps.UserTimezoneOffset.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("UseSimpleNames")))
      properties.Set(StringUtil.NormalizeKey("UseSimpleNames"), connectionProps.UseSimpleNames.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("UseUpserts")))
      properties.Set(StringUtil.NormalizeKey("UseUpserts"), connectionProps.UseUpserts.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Verbosity")))
      properties.Set(StringUtil.NormalizeKey("Verbosity"), connectionProps.Verbosity.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Version")))
      properties.Set(StringUtil.NormalizeKey("Version"), connectionProps.Version.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("Views")))
      properties.Set(StringUtil.NormalizeKey("Views"), connectionProps.Views.ToString());
    if (!properties.ContainsKey(StringUtil.NormalizeKey("WebServiceHost")))
      properties.Set(StringUtil.NormalizeKey("WebServiceHost"), connectionProps.WebServiceHost.ToString());
    // Unlike the fixed keys above, these entries are set unconditionally, so they overwrite any
    // existing entry with the same normalized key, including one set through
    // SetConnectionProperty.
    foreach (var item in connectionProps.UndocumentedProperties) {
      properties.Set(StringUtil.NormalizeKey(item.Key), item.Value);
    }
  }
}
} // System.Data.CData.NetSuite
