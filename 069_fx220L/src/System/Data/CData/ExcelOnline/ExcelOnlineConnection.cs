/*
 * Provides an ADO.NET connection that keeps a raw connection string, parses it into a typed
 * settings builder when needed, copies those settings into the inherited property store, and
 * lazily creates the driver connection that the base class opens, closes and queries. Licensing
 * runs in two stages. The constructor tries an OEM key from the connection string, then an
 * explicit runtime key, then the component-model license manager. ValidateMode repeats the check
 * against the driver's properties and sets rtk_pass once any route succeeds. Open, Close,
 * BeginTransaction and GetSchema wrap unexpected exceptions through the exception factory, and
 * Open and Close raise StateChange only when the state really moves.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Collections;

using System.ComponentModel;
using System.Drawing.Design;

using Excel = EvdeFen.Sql;
using PCL;
using PCL.Collections;
using System.Transactions;

namespace System.Data.CData.ExcelOnline 
{
  /// <summary>
  /// The class is not partial, so connectionString, _connectionProps, _DataConnection, _Log and the
  /// other fields used here without a declaration are inherited from the aliased Connection base.
  /// The license provider attribute names the type that LicenseManager.Validate consults in the
  /// constructor.
  /// </summary>
  [LicenseProvider(typeof(ExcelOnlineConnectionExtraValues))]
  [Designer("System.Data.CData.ExcelOnline.ExcelOnlineConnectionDesigner, System.Data.CData.ExcelOnline.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [ToolboxItem("System.Data.CData.ExcelOnline.ExcelOnlineConnectionToolboxItem, System.Data.CData.ExcelOnline.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]    
  public class ExcelOnlineConnection : Excel.Connection, System.Data.IDbConnection, ICloneable
  {
    #region Properties

    /// <summary>
    /// Runtime license key. Null or empty means not yet known. The constructor, the RuntimeLicense
    /// getter and setter, and ValidateMode all fill it. Clone passes it on to the copy.
    /// </summary>
    private string rtk;

    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutExcelOnlineConnectionTypeEditor), typeof(UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    [DefaultValue("CData ADO.NET Provider for Microsoft Excel Online 2022 - www.cdata.com")]
    public string About {
      get { 
      	// The text is built from fixed parts, and any '/' is replaced by a space before the prefix
      	// is added. The setter discards whatever is assigned, so About always reads the same
      	// string.
      	return "CData ADO.NET Provider for " + ChrLib.ReplaceAll("Microsoft Excel Online" + " 2022 [Build 8257]", "/", " "); 
      }
      set { //NOOP
      }
    }
    #endregion
    /// <summary>
    /// The most recent transaction returned by BeginTransaction. Close disposes it and sets it back
    /// to null.
    /// </summary>
    ExcelOnlineTransaction _transaction;
    /// <summary>
    /// Holds the license object that LicenseManager.Validate returns. It is assigned only on the
    /// design-time path of the constructor.
    /// </summary>
    private System.ComponentModel.License lob;

    #region Constructors and destructors

    /// <summary>
    /// Runs once per AppDomain, before any instance is built or any static member is used. It sets
    /// the library's culture name to "en" for every connection.
    /// </summary>
    static ExcelOnlineConnection() {     
      CultureUtil.CultureName = "en";
    }
    
    /// <summary>
    /// An empty connection string contains no OEMKey, so this path always falls through to the
    /// runtime key or license manager check.
    /// </summary>
    public ExcelOnlineConnection()
      : this(string.Empty) {
    }

    ~ExcelOnlineConnection() {
    }

    /// <summary>
    /// settings.ConnectionString is read in the constructor initializer, so a null builder raises
    /// NullReferenceException before any license check runs.
    /// </summary>
    public ExcelOnlineConnection(ExcelOnlineConnectionStringBuilder settings)
      : this(settings.ConnectionString, (string)null) {
    }

    public ExcelOnlineConnection(ExcelOnlineConnectionStringBuilder settings, string rtk)
      : this(settings.ConnectionString, rtk) {
    }

    public ExcelOnlineConnection(string connectionString)
      : this(connectionString, (string)null) {
    }

#pragma warning disable 1587

    /// <summary>
    /// Create a ExcelOnlineConnection with the given connection string and runtime license key
    /// </summary>
    /// <param name="connectionString">The connection string</param>
    /// <param name="rtk">The runtime license key</param>  
    
#pragma warning restore 1587

    internal ExcelOnlineConnectionStringBuilder connString = null;
    /// <summary>
    /// Becomes true once an OEM key or runtime key has been verified. ValidateMode returns at once
    /// while it is true, so a verified connection is never checked again.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// Stays -1 until LicenseReader.Verify writes it through its out parameter.
    /// </summary>
    int daysLeft = -1;
    
    /// <summary>
    /// Every public constructor ends here. The connection string is stored first, so later property
    /// reads can parse it even if the license checks below throw.
    /// </summary>
    public ExcelOnlineConnection(string connectionString, string rtk) {
      this.connectionString = connectionString;
      try {
      	// The cheap case-insensitive substring test avoids parsing strings that cannot contain the
      	// key. A match inside some other value is filtered out by the exact key comparison below.
      	if(!StringUtil.IsNullOrWhiteSpace(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
      		ConnectionStringBuilder cs = new ConnectionStringBuilder(connectionString);
	      	// Only the first OEMKey entry is examined. The break after it stops the loop whether
	      	// or not that key verified.
	      	foreach(KeyValuePair entry in cs) {
	      		if(StringUtil.EqualsIgnoreCase("OEMKey", entry.Key)) {
	      			string key = entry.Value;
	      			if(key != null) {
	      				// A valid OEM key returns from the constructor immediately. This skips
	      				// both the runtime-key verification and the LicenseManager call.
	      				if(LicenseReader.VerifyOEMKey(key)) {
	      					rtk_pass = true;
	      					return;
	      				} else if(!StringUtil.IsNullOrWhiteSpace(_DataConnection.GetConnectionProperty("logfile"))) {
	      					try {
	      						ConnectionLogFactory.GetConnectionLog(_DataConnection.GetConnectionProperty("logfile")).log(Excel.ConnectionLogLevel.None, "Error validating license: " + Environment.StackTrace);
	      					} catch(Exception e) {
                    
                  }
	      				}
	      			}
	      			break;
	      		}
	      	}
      	}
      } catch(Exception e) {

      }
      
      // This step sits outside the try, so an exception from Verify propagates out of the
      // constructor. rtk_pass is set only if Verify returns normally.
      if (rtk != null)
      {
        this.rtk = rtk;
        LicenseReader.Verify(LICFileID.RTKID, typeof(ExcelOnlineConnection), rtk, out daysLeft);
        rtk_pass = true;
      }
      else
      {
        // At runtime, validation uses a RuntimeLicenseContext installed just for this call. Any
        // failure is swallowed, so the object is still built and rtk_pass stays false.
        if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
        {
          // The lock on the LicenseManager type object serializes threads that swap the global
          // context here. LockContext additionally stops other code from replacing CurrentContext
          // until the matching UnlockContext call.
          lock (typeof(System.ComponentModel.LicenseManager))
          {
            System.ComponentModel.LicenseContext ctx = System.ComponentModel.LicenseManager.CurrentContext;
            try
            {
              System.ComponentModel.LicenseManager.CurrentContext = new RuntimeLicenseContext();
              System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.Validate(typeof(ExcelOnlineConnection), this);
            }
            catch (System.Exception e) {
            }
            finally {
              // Unlock must be given the same object that was passed to LockContext, and the
              // original context is put back afterwards. This restores global state even when
              // Validate throws.
              System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.CurrentContext = ctx;
            }
          }
        } else {
        	// At design time a missing license makes Validate throw, and that exception leaves the
        	// constructor uncaught.
        	lob = System.ComponentModel.LicenseManager.Validate(typeof(ExcelOnlineConnection), this);
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// A single static key shared by all instances. It is passed to both LockContext and
    /// UnlockContext, so the pair always match.
    /// </summary>
    private static readonly object licenseManagerLock = new object();

    /// <summary>
    /// Handlers go into the inherited _Log delegate. Removing the last handler also detaches the
    /// logger from an existing driver connection, so no further log calls reach it.
    /// </summary>
    public event Excel.Connection.LogHandler Log {
      add { _Log += value; }
      remove {
        _Log -= value;
        if (_Log == null && _DataConnection != null) {
          ((Excel.MConnection)_DataConnection).SetLogger(null);
        }
      }
    }
    
    /// <summary>
    /// The schema and row transform handlers are stored as untyped delegates in inherited fields.
    /// Combine and Remove keep multicast order and return null once the last handler is removed.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema {
      add { _SyncTransformSchema = Delegate.Combine(_SyncTransformSchema, value); }
      remove { _SyncTransformSchema = Delegate.Remove(_SyncTransformSchema, value); }
    }

    public event SyncTransformEventHandler SyncTransformRow {
      add { _SyncTransformRow = Delegate.Combine(_SyncTransformRow, value); }
      remove { _SyncTransformRow = Delegate.Remove(_SyncTransformRow, value); }
    }

    [Description("Runtime license key (derived automatically from the development license).")]
    [DefaultValue("")]
    [Category("ExcelOnline")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      // The cached key wins. Otherwise it is read from the license file once and cached. A failed
      // retrieval is swallowed, the status is discarded, and the getter returns "" rather than
      // null.
      get
      {
        if (!string.IsNullOrEmpty(rtk))
        {
          return rtk;
        }
        int status;
        try
        {
          this.rtk = LicenseReader.Retrieve(LICFileID.RTKID, typeof(ExcelOnlineConnection), out status);
        }
        catch (Exception e) {
        }
        return rtk == null ? "" : rtk;
      }
      // Null and empty values leave the key unchanged. "-" is the clear signal: it is first stored
      // and then reset to null, so the next get retrieves the key from the license file again.
      set
      {
        if (!string.IsNullOrEmpty(value)) this.rtk = value;
        if ("-".Equals(value)) this.rtk = null;
      }
    }

    public bool CheckRuntimeLicense {
      get {
        // Passes the current key, which may be null. A status of 0 means valid, and every other
        // status yields false.
        int ret = LicenseReader.CheckAndGetLicenseStatus(LICFileID.RTKID, rtk);
        if (ret == 0) return true;
        return false;
      }
    }

    /// <summary>
    /// On the first call the configuration manager is asked for a registered configuration for this
    /// string, and its settings object is reused when present. Otherwise, and on every later call,
    /// a fresh builder is parsed from connectionString, so edits made through the ConnectionString
    /// setter are picked up. The cast throws InvalidCastException if the registered settings are of
    /// another builder type.
    /// </summary>
    internal override DbConnectionStringBuilder ConnString {
      get {
        if(connString == null) {
          Excel.ConnectionConfiguration cnf = Excel.ConnectionManager.Instance.InsertConfiguration(this.connectionString);
          if(cnf != null && cnf.Settings != null) {
            connString = (ExcelOnlineConnectionStringBuilder)cnf.Settings;
            return connString;
          }
          connString = new ExcelOnlineConnectionStringBuilder(this.connectionString);
          return connString;
        }
        connString = new ExcelOnlineConnectionStringBuilder(this.connectionString);
        return connString;
      }
    }

    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public override string ConnectionString {
      get {
        // The value returned is the builder's rebuilt string. Its form can differ from the text
        // that was assigned, for example in key order or casing.
        ExcelOnlineConnectionStringBuilder cs = (ExcelOnlineConnectionStringBuilder)this.ConnString;
        return cs.ConnectionString;
      }
      set {
        // Assigning a new string closes the connection first, which also disposes any open
        // transaction.
        Close();

        this.connectionString = value;
      }
    }

    /// <summary>
    /// The first access calls Initialize, which fills the property store and configures a new
    /// driver object. Properties such as ConnectionTimeout and Database go through here, so reading
    /// them creates the driver without opening it.
    /// </summary>
    internal override Excel.MConnection DataConnection {
      get { 
        if(_DataConnection == null) {
          Initialize();
        }
        return _DataConnection; 
      }
    }

    public override int ConnectionTimeout {
      get { return DataConnection.CommandTimeout; }
    }

    public override string Database {
      get { return DataConnection.GetCatalogName(); }
    }

    public override string DataSource {
      get {
        // Comes from a static provider property, not from the connection string.
        return ExcelOnlineConnectionProperties.Server;
      }
    }

    protected override DbProviderFactory DbProviderFactory {
      get { return ProviderFactory; }
    }

    public ExcelOnlineProviderFactory ProviderFactory {
      get { return ExcelOnlineProviderFactory.Instance; }
    }

    public override string ServerVersion {
      // A fixed string, not queried from the server.
      get { return "22.0.8257.0"; }
    }
    public override ConnectionState State {
      // Closed until a driver object exists and reports itself open.
      get { return (_DataConnection == null || !_DataConnection.IsOpen()) ? ConnectionState.Closed : ConnectionState.Open; }
    }

    protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {
      return BeginTransaction(isolationLevel);
    }

    /// <summary>
    /// Registers with a static registry, so the function becomes available to every connection in
    /// the process, not just one instance.
    /// </summary>
    public static void RegisterFunction(Excel.IFunction function) {
      FunctionRegistry.Register(function);
    }

    /// <summary>
    /// An unopened connection is opened first. Isolation level and begin are sent to the driver
    /// only if it reports transaction support. Otherwise a transaction object is returned without
    /// an isolation level. The previous _transaction is overwritten without being disposed here.
    /// Any failure, including from Open, is wrapped by the exception factory.
    /// </summary>
    public ExcelOnlineTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) {
      try {
        if (this.State != ConnectionState.Open) {
          this.Open();
        }
        if (_DataConnection.GetOption(Excel.DbOptions.SupportTransaction, false)) {
          _DataConnection.SetIsolationLevel((int)isolationLevel);
          _DataConnection.BeginTransaction();
          _transaction = new ExcelOnlineTransaction(this, isolationLevel);
        } else {
          _transaction = new ExcelOnlineTransaction(this);
        }
        return _transaction;
      } catch (Exception ex) {
        throw Excel.ExceptionFactory.CreateDataException(ex);
      }
    }

    /// <summary>
    ///   Enlist a transaction. Do not use it since it won't work.
    /// </summary>
    /// <param name="transaction">Transaction.</param>
    public override void EnlistTransaction(Transaction transaction) {
      ; // NOOP. Transaction not supported.
    }

    /// <summary>
    ///   Change the database. Do not use it since it won't work.
    /// </summary>
    /// <param name="databaseName">Database name.</param>
    public override void ChangeDatabase(string databaseName) {
      ; // NOOP. Change Database not supported.
    }

    /// <summary>
    ///   Close the connection.
    /// </summary>
    public override void Close() {
      // The tracked transaction is disposed before base.Close, while the driver connection still
      // exists.
      try {   
        if (_transaction != null) {
          _transaction.Dispose();
          _transaction = null;
        }
        
        // The state is captured before closing, so StateChange fires only on a real Open to Closed
        // transition. Closing an already closed connection raises no event.
        ConnectionState old = State;
        base.Close();
 
        if (old != State) {
          OnStateChange(new StateChangeEventArgs(old, State));
        }
      } catch (Exception ex) {
        throw (Excel.ExceptionFactory.CreateDataException(ex));
      }
    }

    /// <summary>
    ///   Create a command to execute on this connection
    /// </summary>
    /// <returns>The command that was created</returns>
    protected override DbCommand CreateDbCommand() {
      // Commands start with empty text and are bound to this connection. The public CreateCommand
      // below hides the base method and returns the provider command type directly.
      return new ExcelOnlineCommand(string.Empty, this);
    }

    public ExcelOnlineCommand CreateCommand() {
      return new ExcelOnlineCommand(string.Empty, this);
    }

    /// <summary>
    ///   Open the provider connection.
    /// </summary>
    public override void Open() {
      // Opening an open connection is a no-op, and no StateChange event is raised.
      if (State == ConnectionState.Open) { 
        return;
      }

      try {
        // The connection string is registered with the configuration manager. Only when no
        // configuration comes back are the builder values copied into the property store before
        // the base open runs.
        Excel.ConnectionConfiguration cnf = Excel.ConnectionManager.Instance.InsertConfiguration(this.connectionString);
        if(cnf == null) {
          InitializeProperties();
        }
        
        var old = State;
        base.Open();
   
        if (old != State) {
          OnStateChange(new StateChangeEventArgs(old, State));
        }
      } catch (ArgumentException) { // Don't wrap Argument exceptions.
        throw;
      } catch (DbException) { // Don't wrap DbExceptions
        throw;
      } catch (Exception e) {
        throw Excel.ExceptionFactory.CreateDataException(e);
      }
    }

    /// <summary>
    /// The order is required: properties must be in the store before Configure reads them. Each
    /// call replaces any existing driver object with a new one.
    /// </summary>
    internal override void Initialize() {
      InitializeProperties();
      _DataConnection = new Excel.MConnection(ExcelOnlineConnectionProperties.PROVIDER_IDENT);
      _DataConnection.Configure(this._connectionProps);
    }

    /// <summary>
    /// Requires connString and _DataConnection to be set, since both are dereferenced. Key
    /// resolution order is: an already known rtk, then the builder's RTK, then the driver's "rtk"
    /// property.
    /// </summary>
    internal void ValidateMode() {

      if (rtk_pass) return;

      if(!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk)) {
      	rtk = connString.RTK;
      }

      if(string.IsNullOrEmpty(rtk)) {
      	rtk = _DataConnection.GetConnectionProperty("rtk");
      }
      	
      // An OEM key from the driver properties can still pass here even when the constructor found
      // none in the connection string.
      string OEMKey = _DataConnection.GetConnectionProperty("OEMKey");
      
      if(!StringUtil.IsNullOrWhiteSpace(OEMKey)) {
      	if(LicenseReader.VerifyOEMKey(OEMKey)) {
      		rtk_pass = true;
      		// Only keys with this prefix change the driver's trial row limit.
      		if(OEMKey.StartsWith("DataSync_")) {
      			// The current limit is passed as the default, so the limit stays unchanged when
      			// the property is absent.
      			this._DataConnection.TrialVersionRowsLimit = this._DataConnection.GetIntIfExists("TrialVersionRowsLimit", this._DataConnection.TrialVersionRowsLimit);
      		}
      	} else if(!StringUtil.IsNullOrWhiteSpace(_DataConnection.GetConnectionProperty("logfile"))) {
      		try {
      			ConnectionLogFactory.GetConnectionLog(_DataConnection.GetConnectionProperty("logfile")).log(Excel.ConnectionLogLevel.None, "Error validating license: " + Environment.StackTrace);
      		} catch(Exception e) {
                  
          }
      	}	
      }

      // The last route is runtime-key verification. Success marks the connection as licensed.
      // Failure is logged with its message when a logfile is configured, then rethrown with its
      // original stack.
      if (!rtk_pass) {
        try {
          LicenseReader.Verify(LICFileID.RTKID, typeof(ExcelOnlineConnection), rtk, out daysLeft);
          rtk_pass = true;
        } catch(Exception e) {
          if(!StringUtil.IsNullOrWhiteSpace(_DataConnection.GetConnectionProperty("logfile"))) {
            try {
              ConnectionLogFactory.GetConnectionLog(_DataConnection.GetConnectionProperty("logfile")).log(Excel.ConnectionLogLevel.None, "Error validating license: " + e.Message);
            } catch(Exception e2) {
                    
            }
          }
          throw;
        }
      }
    }

    public System.Collections.Hashtable GetLastResult()
    {
      // Exposes the base GetLastResponse result unchanged, as a Hashtable.
      return GetLastResponse();
    }

		public void TestConnection() {
			TestConnect();
		}

    public void SetConnectionProperty(string name, object value)
    {
      // The value is stored under the normalized name. Because InitializeProperties only fills
      // keys that are absent, a value set here before Initialize overrides the connection-string
      // value.
      _connectionProps.Set(PCL.StringUtil.NormalizeCase(name), value);
      // The prefix test uses the raw name. Only "_modify_" properties are pushed to an existing
      // driver immediately, converted to a string, where a null value becomes "".
      if (_DataConnection != null && name.StartsWith("_modify_"))
      {
        _DataConnection.SetConnectionProperty(PCL.StringUtil.NormalizeCase(name), "" + value);
      }
    }

		/// <summary>
		/// The no-argument overload lists the metadata collections. The one-argument overload
		/// passes null restrictions. Both reach the three-argument form, which lets DbException
		/// through and wraps all other errors.
		/// </summary>
		public override DataTable GetSchema() {
			return GetSchema(CollectionNames.MetaDataCollections);
		}

    public override DataTable GetSchema(string collection) {
			return GetSchema(collection, null);
		}

    public override DataTable GetSchema(string collection, string[] restrictions) {
			try {
				return GetSchemaInternal(collection, restrictions);
      }
      catch (DbException) {
				throw;
      }
      catch (Exception e) {
				throw Excel.ExceptionFactory.CreateDataException(e);
			}
		}

    public string Config(string config) {
      // The statement text is wrapped in an entity object, and the string that __Config returns is
      // handed back unchanged.
      CDataEntity stmt = new CDataEntity(config);
      return __Config(stmt);
    }

    /// <summary>
    ///   ClearPool (synchronized)
    /// </summary>
    /// <param name="connection">The connection to clear</param>
    public static void ClearPool(ExcelOnlineConnection connection) {
      // Pools are keyed by the raw connectionString field, not the normalized ConnectionString. A
      // null connection is ignored.
      if(connection != null) {
        Excel.ConnectionManager.Instance.ClearPool(connection.connectionString);
      }
    }

    /// <summary>
    ///   ClearAllPools (Synchronized).
    /// </summary>
    public static void ClearAllPools() {
      // Clears every pool the configuration manager holds, for all connections in the process.
      Excel.ConnectionManager.Instance.ClearAll();
    }

    /// <summary>
    ///   Clones connection.
    /// </summary>
    /// <returns>Returns cloned connection.</returns>
    public object Clone() {
      // The copy receives the normalized connection string and the current key. It starts closed
      // with no transaction, and its constructor runs the license checks again.
      return new ExcelOnlineConnection(ConnectionString, this.rtk);
    }

    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition)
    {
      // A null definition is passed on as null. Any other value is wrapped in the adapter that
      // matches its static type, which decides the overload. Both overloads create the driver
      // session if needed.
      if (schemaDefinition == null)
      {
        DataConnection.SetSchemaDefinition(null);
      }
      else
      {
        DataConnection.SetSchemaDefinition(new SchemaDefinitionWrapper(schemaDefinition));
      }
    }

    public void SetSchemaDefinition(Object schemaDefinition)
    {
      if (schemaDefinition == null)
      {
        DataConnection.SetSchemaDefinition(null);
      }
      else
      {
        DataConnection.SetSchemaDefinition(new SchemaDefinitionWrapper2(schemaDefinition));
      }
    }

    public void SetCustomLogger(Object customLogger)
    {
      // The logger object is stored as given, without checks.
      ExcelOnlineCustomLogger = customLogger;
    }

    public List<Excel.SQLWarning> GetWarnings() {
      // GetWarnings always returns null, not an empty list, so callers must test for null.
      // ClearWarnings has no effect.
      List<Excel.SQLWarning> returnList = null;
      return returnList;
    }

    public void ClearWarnings() { }

    public static void SetTokenStoreFactory(Object factory)
    {
      // The factory is static and shared by every connection. A null factory throws
      // ArgumentNullException before the current factory is replaced.
      if (factory == null)
      {
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      }
      Excel.MConnection.TokenStoreFactory = new ExcelOnlineTokenStoreFactory(factory);
    }

    #endregion

    #region Initialize ConnectionProperties

      /// <summary>
      /// For each known setting, the builder's value is copied into the property store as a string,
      /// but only if that key is not already there. A bool setting of true, for example, is stored
      /// as "True". Keys pass through NormalizeCase, so lookups must normalize their names the same
      /// way.
      /// </summary>
      private void InitializeProperties() {
      ExcelOnlineConnectionStringBuilder cnstr = (ExcelOnlineConnectionStringBuilder)this.ConnString;
      
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("AllowFormula")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("AllowFormula"), cnstr.AllowFormula.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("AuthScheme")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("AuthScheme"), cnstr.AuthScheme.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("AutoCache")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("AutoCache"), cnstr.AutoCache.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("AzureEnvironment")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("AzureEnvironment"), cnstr.AzureEnvironment.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("AzureTenant")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("AzureTenant"), cnstr.AzureTenant.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("BrowsableSchemas")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("BrowsableSchemas"), cnstr.BrowsableSchemas.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("CacheConnection")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("CacheConnection"), cnstr.CacheConnection.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("CacheLocation")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("CacheLocation"), cnstr.CacheLocation.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("CacheMetadata")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("CacheMetadata"), cnstr.CacheMetadata.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("CacheProvider")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("CacheProvider"), cnstr.CacheProvider.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("CacheTolerance")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("CacheTolerance"), cnstr.CacheTolerance.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("CallbackURL")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("CallbackURL"), cnstr.CallbackURL.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ConnectionLifeTime")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ConnectionLifeTime"), cnstr.ConnectionLifeTime.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("DefineTables")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("DefineTables"), cnstr.DefineTables.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Drive")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Drive"), cnstr.Drive.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("FirewallPassword")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("FirewallPassword"), cnstr.FirewallPassword.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("FirewallPort")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("FirewallPort"), cnstr.FirewallPort.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("FirewallServer")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("FirewallServer"), cnstr.FirewallServer.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("FirewallType")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("FirewallType"), cnstr.FirewallType.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("FirewallUser")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("FirewallUser"), cnstr.FirewallUser.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Header")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Header"), cnstr.Header.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("IncludeSharePointSites")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("IncludeSharePointSites"), cnstr.IncludeSharePointSites.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("InitiateOAuth")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("InitiateOAuth"), cnstr.InitiateOAuth.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Location")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Location"), cnstr.Location.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Logfile")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Logfile"), cnstr.Logfile.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("LogModules")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("LogModules"), cnstr.LogModules.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("MaxLogFileCount")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("MaxLogFileCount"), cnstr.MaxLogFileCount.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("MaxLogFileSize")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("MaxLogFileSize"), cnstr.MaxLogFileSize.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("MaxRows")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("MaxRows"), cnstr.MaxRows.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthAccessToken")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthAccessToken"), cnstr.OAuthAccessToken.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthClientId")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthClientId"), cnstr.OAuthClientId.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthClientSecret")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthClientSecret"), cnstr.OAuthClientSecret.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthExpiresIn")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthExpiresIn"), cnstr.OAuthExpiresIn.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthGrantType")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthGrantType"), cnstr.OAuthGrantType.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthRefreshToken")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthRefreshToken"), cnstr.OAuthRefreshToken.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthSettingsLocation")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthSettingsLocation"), cnstr.OAuthSettingsLocation.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthTokenTimestamp")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthTokenTimestamp"), cnstr.OAuthTokenTimestamp.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("OAuthVerifier")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("OAuthVerifier"), cnstr.OAuthVerifier.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Offline")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Offline"), cnstr.Offline.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Other")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Other"), cnstr.Other.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Pagesize")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Pagesize"), cnstr.Pagesize.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("PoolIdleTimeout")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("PoolIdleTimeout"), cnstr.PoolIdleTimeout.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("PoolMaxSize")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("PoolMaxSize"), cnstr.PoolMaxSize.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("PoolMinSize")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("PoolMinSize"), cnstr.PoolMinSize.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("PoolWaitTime")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("PoolWaitTime"), cnstr.PoolWaitTime.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyAuthScheme")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyAuthScheme"), cnstr.ProxyAuthScheme.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyAutoDetect")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyAutoDetect"), cnstr.ProxyAutoDetect.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyExceptions")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyExceptions"), cnstr.ProxyExceptions.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyPassword")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyPassword"), cnstr.ProxyPassword.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyPort")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyPort"), cnstr.ProxyPort.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyServer")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyServer"), cnstr.ProxyServer.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxySSLType")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxySSLType"), cnstr.ProxySSLType.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ProxyUser")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ProxyUser"), cnstr.ProxyUser.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("PseudoColumns")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("PseudoColumns"), cnstr.PseudoColumns.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Readonly")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Readonly"), cnstr.Readonly.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("RowScanDepth")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("RowScanDepth"), cnstr.RowScanDepth.ToString());
      // RTK is copied like any other setting. ValidateMode reads the builder's RTK directly and
      // uses the driver's "rtk" property only as a later fallback.
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("RTK")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("RTK"), cnstr.RTK.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SharepointURL")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SharepointURL"), cnstr.SharepointURL.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ShowSharedDocuments")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ShowSharedDocuments"), cnstr.ShowSharedDocuments.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLCertStore")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLCertStore"), cnstr.SSLCertStore.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLCertStorePassword")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLCertStorePassword"), cnstr.SSLCertStorePassword.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLCertStoreSubject")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLCertStoreSubject"), cnstr.SSLCertStoreSubject.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLCertStoreType")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLCertStoreType"), cnstr.SSLCertStoreType.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLPEM")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLPEM"), cnstr.SSLPEM.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLPEMKey")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLPEMKey"), cnstr.SSLPEMKey.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("SSLPEMKeyPassword")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("SSLPEMKeyPassword"), cnstr.SSLPEMKeyPassword.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Tables")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Tables"), cnstr.Tables.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Timeout")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Timeout"), cnstr.Timeout.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("TypeDetectionScheme")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("TypeDetectionScheme"), cnstr.TypeDetectionScheme.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("UseConnectionPooling")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("UseConnectionPooling"), cnstr.UseConnectionPooling.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("UsePagination")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("UsePagination"), cnstr.UsePagination.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("UseSandbox")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("UseSandbox"), cnstr.UseSandbox.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("UseSimpleNames")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("UseSimpleNames"), cnstr.UseSimpleNames.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ValueInputOption")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ValueInputOption"), cnstr.ValueInputOption.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("ValueRenderOption")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("ValueRenderOption"), cnstr.ValueRenderOption.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Verbosity")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Verbosity"), cnstr.Verbosity.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Views")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Views"), cnstr.Views.ToString());
      if (!this._connectionProps.ContainsKey(PCL.StringUtil.NormalizeCase("Workbook")))
        this._connectionProps.Set(PCL.StringUtil.NormalizeCase("Workbook"), cnstr.Workbook.ToString());
      // Unlike the settings above, these entries are written without a presence check. They
      // overwrite any earlier value under the same normalized key, including one set through
      // SetConnectionProperty.
      foreach(KeyValuePair<string, string> prop in cnstr.UndocumentedProperties) {
      	this._connectionProps.Set(PCL.StringUtil.NormalizeCase(prop.Key), prop.Value);
      }
    }
    #endregion
  }
}
