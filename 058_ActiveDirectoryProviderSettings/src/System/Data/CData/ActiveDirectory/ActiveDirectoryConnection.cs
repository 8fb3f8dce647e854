/*
 * Exposes a directory data source through the ADO.NET connection API by keeping the raw connection
 * string, parsing it into a typed settings builder on demand, and turning those settings into a
 * property set for a lazily created inner data connection. Open and Close hand the work to the
 * base class and raise StateChange only when the observed state really changes. License state
 * lives in two fields: the constructor can settle it early from an OEM key or an explicit runtime
 * key, and otherwise ValidateLicense settles it later from the builder or the inner connection's
 * properties. Setting ConnectionString closes the connection first, and the builder is rebuilt
 * from the new string the next time it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Transactions;
using EvdeFen.Sql;
using ActiveDirectoryProvider.Settings;

namespace System.Data.CData.ActiveDirectory { 



/** 
 * The ActiveDirectory Connection object that is used to connect to ActiveDirectory.
 */
[System.ComponentModel.Designer("System.Data.CData.ActiveDirectory.ActiveDirectoryConnectionDesigner, System.Data.CData.ActiveDirectory.Designer, Version=23.0.0.0, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
[System.ComponentModel.ToolboxItem("System.Data.CData.ActiveDirectory.ActiveDirectoryConnectionToolboxItem, System.Data.CData.ActiveDirectory.Designer, Version=23.0.0.0, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
public class ActiveDirectoryConnection: ProviderConnection2, IDbConnection, IDisposable, ICloneable
{
	/// <summary>
	/// Cached typed builder; the ConnString getter replaces it on every read, so edits made on an
	/// earlier returned instance do not carry over.
	/// </summary>
	internal ActiveDirectoryConnectionStringBuilder connString;
	/// <summary>
	/// Runtime key, taken from the constructor, the RuntimeLicense setter, the builder's RTK
	/// setting or the inner connection's "rtk" property, in the order ValidateLicense checks them.
	/// </summary>
	private string rtk = null;
	/// <summary>
	/// Once true, ValidateLicense returns at once; it is set by a valid OEM key or a runtime key
	/// that validates without throwing.
	/// </summary>
	private bool rtk_pass = false;
	
	/// <summary>
	/// Most recent transaction from BeginTransaction; Close disposes it and clears it, and each new
	/// BeginTransaction call overwrites it.
	/// </summary>
	private ActiveDirectoryTransaction _transaction = null;
	private static readonly object licenseManagerLock;
	/// <summary>
	/// On the first read, when no builder exists yet, the pool is searched by the raw string and a
	/// pooled builder is reused if one is found. Every later read parses rawConnectionString again,
	/// so a string set through ConnectionString takes effect without other bookkeeping.
	/// </summary>
	internal override DbConnectionStringBuilder ConnString
	{
		get
		{
			if (connString == null)
			{
				// If the builder is null, see if a connection already exists that we can populate from.
				CachedConnectionEntry entry = ConnectionPoolManager.GetInstance().Find(rawConnectionString);
				if (entry != null && entry.ConnectionStringBuilder != null)
				{
					connString = (ActiveDirectoryConnectionStringBuilder)entry.ConnectionStringBuilder;
					return connString;
				}
				// Otherwise, create a new builder using the provided connection string.
				connString = new ActiveDirectoryConnectionStringBuilder(rawConnectionString);
				return connString;
			}
			// otherwise overwrite our builder with the provided connection string.
			connString = new ActiveDirectoryConnectionStringBuilder(rawConnectionString);
			return connString;
		}
	}
	
	/// <summary>
	/// Runs once before the type is first used, creating the lock object and setting the
	/// localization language to "en".
	/// </summary>
	static ActiveDirectoryConnection()
	{
		licenseManagerLock = new object();
		Localization.SetLanguage("en");
	}
	
	/** 
	 * Initializes a connection with no connection string.
	 */
	public ActiveDirectoryConnection()
		: this("")
	{
	}
	
	/** 
	 * Initializes a connection with the specified connection string set sing a ConnectionStringBuilder.
	 */
	public ActiveDirectoryConnection(ActiveDirectoryConnectionStringBuilder settings)
		: this(settings.ConnectionString, null)
	{
	}
	
	/** 
	 * Initializes a connection with the specified connection string and runtime key set sing a ConnectionStringBuilder.
	 */
	public ActiveDirectoryConnection(ActiveDirectoryConnectionStringBuilder settings, string rtk)
		: this(settings.ConnectionString, rtk)
	{
	}
	
	/** 
	 * Initializes a connection with the specified connection string.
	 */
	public ActiveDirectoryConnection(string connectionString)
		: this(connectionString, null)
	{
	}
	
	/* Logging */
	public event ProviderConnection2.ConnectionLogHandler Log
	{
		add{
			logHandler += value;
		}
		// Removing a handler that is not subscribed leaves the delegate unchanged.
		remove {
			logHandler -= value;
			// When the last log handler goes away, the inner connection's event sink is cleared so
			// it stops producing log callbacks; before the inner connection exists there is
			// nothing to detach.
			if (logHandler == null && dataConnection != null) {
				dataConnection.SetEventSink((ConnectionEventSink)null);
			}
		}
	}

	public event SyncTransformEventHandler SyncTransformSchema
	{
		add {
			// Delegate.Combine builds a new multicast delegate, so handlers already invoked during
			// a raise are not affected by a concurrent add.
			syncTransformHandlers = Delegate.Combine(syncTransformHandlers, value);
		}
		remove {
			syncTransformHandlers = Delegate.Remove(syncTransformHandlers, value);
		}
	}

	/// <summary>
	/// Stays -1 until a runtime key validation writes the remaining days into it by ref.
	/// </summary>
	private int daysLeft = -1;
	/// <summary>
	/// Stores the raw string without parsing it into the builder; the builder and the property set
	/// are built later, on first use. An OEM key in the string can settle the license here;
	/// otherwise an explicit rtk is validated right away.
	/// </summary>
	public ActiveDirectoryConnection(string connectionString, string rtk)
	{
		rawConnectionString = connectionString;
		try
		{
			// The substring test is a cheap filter, so the full parse runs only when "OEMKey"
			// appears somewhere in the string, in any casing.
			if (StringUtilities.IsNullOrEmpty(connectionString) == false && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1)
			{
				ConnectionStringReader reader = new ConnectionStringReader(connectionString);
				// Reads key/value entries until ReadNext returns null, e.g. "User=a;OEMKey=k"
				// gives User and then OEMKey.
				for (ConnectionStringEntry entry; (entry = reader.ReadNext()) != null; )
				{
					if (StringUtilities.EqualsIgnoreCase("OEMKey", entry.Key))
					{
						string oemKey = entry.Value;
						// An OEMKey entry with no value ends the scan with no validation and no
						// logging.
						if (oemKey == null)
						{
							break;
						}
						// A valid key marks the license as passed and returns, so any rtk argument
						// is then neither stored nor validated.
						if (LicenseValidator.IsValidOemKey(oemKey))
						{
							this.rtk_pass = true;
							return;
						}
						else
						{
							// An invalid key is logged only when a log file is configured; either
							// way the scan stops at the first OEMKey entry.
							if (StringUtilities.IsNullOrEmpty(dataConnection.GetConnectionProperty("logfile")))
							{
								break;
							}
							try
							{
								LogWriter logger = LogWriter.Open(dataConnection.GetConnectionProperty("logfile"));
								logger.Write(LogWriter.LogLevel.Error, "Error validating license: " + Environment.StackTrace);
							}
							catch (Exception ex)
							{
								// do nothing
							}
							break;
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
		}

		// This check is outside the try, so an exception from ValidateRuntimeKey leaves the
		// constructor. With a null rtk nothing is validated here and the check waits for
		// ValidateLicense.
		if (rtk != null)
		{
			this.rtk = rtk;
			LicenseValidator.ValidateRuntimeKey(13, typeof(ActiveDirectoryConnection), rtk, ref daysLeft);
			this.rtk_pass = true;
			return;
		}
	}
	
	/** 
	 * The runtime license key of ActiveDirectory ADO.NET Data Provider.
	 */
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[DefaultValue("")]
	[Description("Runtime license key (derived automatically from the development license).")]
	[Browsable(false)]
	[Category("ActiveDirectory")]
	public string RuntimeLicense
	{
		// Returns the stored key when it is non-empty; otherwise asks the validator for one and
		// caches it. Failures are ignored, and the result is "" when no key is found.
		get
		{
			if (rtk != null && rtk.Length > 0)
			{
				return rtk;
			}
			try
			{
				// This local hides the field, so getting a key here leaves the stored day count
				// unchanged.
				int daysLeft = 0;
				rtk = LicenseValidator.GetRuntimeKey(13, typeof(ActiveDirectoryConnection), ref daysLeft);
			}
			catch (Exception ex)
			{
			}
			if (rtk != null)
			{
				return rtk;
			}
			return "";
		}
		// Null or empty values are ignored and keep the previous key. "-" is first stored and then
		// cleared, so it resets the key to null; for example, "abc" followed by "-" leaves rtk as
		// null.
		set {
			if (value != null && value.Length > 0)
			{
				rtk = value;
			}
			if ("-".Equals(value)) {
				rtk = null;
			}
		}
	}
	
	/** 
	 * Check whether current runtime license is valid
	 */
	public bool CheckRuntimeLicense {
		get {
			// A validator result of 0 means valid and any other value gives false; the check does
			// not change rtk_pass or the stored key.
			if (LicenseValidator.CheckRuntimeKey(13, this.rtk) == 0) {
				return true;
			}
			else {
				return false;
			}
		}
	}
	
	/* Connection operations */
	
	/** 
	 * The connection string used by the ActiveDirectoryConnection.
	 */
	public override string ConnectionString
	{
		get
		{
			return ConnString.ConnectionString;
		}
		set {
			// Close runs before the raw string changes, so any open session and transaction end
			// before the new settings are parsed on the next ConnString read.
			Close();
			rawConnectionString = value;
		}
    }

	/// <summary>
	/// Creates the inner connection on first access through Initialize; members that go through
	/// this property can therefore trigger property loading even before Open.
	/// </summary>
	internal override CapabilityConnection DataConnection {
        get {
            if (dataConnection == null) {
                Initialize();
            }
            return dataConnection;
        }
    }

	/** 
	 * Gets the currently set connection timeout.
	 */
	public override int ConnectionTimeout
	{
		get
		{
			// Reading the timeout goes through DataConnection, so it can create the inner
			// connection on a closed, never-opened instance.
			int timeout = DataConnection.GetConnectionTimeout();
			return timeout;
		}
	}
	
	/** 
	 * Gets the name of the current catalog.
	 */
	public override string Database
	{
		get
		{
			string database = DataConnection.GetCatalogName();
			return database;
		}
	}
	
	/** 
	 * Gets the name of the data source.
	 */
	public override string DataSource
	{
		get
		{
			// Returns the product name, not a host or address taken from the settings.
			return ProviderInfo.ProductName;
		}
	}
	
	protected override DbProviderFactory DbProviderFactory
	{
		get
		{
			return ProviderFactory;
		}
	}
	

	/** 
	 * Additional version information.
	 */
	public ActiveDirectoryProviderFactory ProviderFactory
	{
		get
		{
			// Every call returns the same shared factory instance.
			return ActiveDirectoryProviderFactory.Instance;
		}
	}

	/** 
	 * Servers version of ActiveDirectory.
	 */
	public override string ServerVersion
	{
		get {
			// A fixed string; no server is contacted to get it.
			return "23.0.8565.0";
		}
	}
	
	/** 
	 * Indicates if the connection is currently open.
	 */
	public override ConnectionState State
	{
		get
		{
			// Reads the field directly, so checking State never creates the inner connection; a
			// connection that was never initialized reports Closed.
			return dataConnection != null && dataConnection.IsOpen() ? ConnectionState.Open : ConnectionState.Closed;
		}
	}
	
	/** 
	 * Begins a transaction with the System. See BeginTransaction(IsolationLevel) for more information.
	 */
	protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
	{
		// Routes DbConnection.BeginTransaction to the typed overload so both entry points share
		// one code path.
		return BeginTransaction(isolationLevel);
	}
	
	/** 
	 * Begins a transaction with the System using the transaction level specified.
	 */
	public ActiveDirectoryTransaction BeginTransaction(IsolationLevel isolationLevel)
	{
		try
		{
			// A closed connection is opened implicitly, which also raises StateChange.
			if(State != System.Data.ConnectionState.Open) {
				Open();
			}
			// When the inner connection supports transactions, the isolation level is passed as
			// its integer enum value and a transaction is started. Otherwise a transaction object
			// is returned with nothing started on the inner connection.
			if (dataConnection.SupportsOption(DbOptions.SupportTransaction, false)) {
				dataConnection.SetIsolationLevel((int)isolationLevel);
				((CapabilityConnection)dataConnection).StartTransaction();
				_transaction = new ActiveDirectoryTransaction(this, isolationLevel);
			}
			else {
				_transaction = new ActiveDirectoryTransaction(this);
			}
		}
		catch (Exception ex)
		{
			// Any failure, including from the implicit Open, is passed through the provider's
			// exception wrapper.
			throw ProviderErrors.WrapException(ex);
		}
		return _transaction;
	}
	
	/** 
	 * Enlists the connection in the specified transaction.
	 */
	public override void EnlistTransaction(Transaction transaction)
	{}
	
	/** 
	 * Returns the schema collection for the current connection.
	 */
	public override DataTable GetSchema()
	{
		// With no arguments, returns the metadata-collections list, which names the collections
		// the other overloads accept.
		return GetSchema(SchemaCollections.MetaDataCollections);
	}
	
	/** 
	 * Changes the current database or file.
	 */
	public override void ChangeDatabase(string databaseName)
	{}

	/** 
	 * Closes the connection to the System.
	 */
	public override void Close()
	{
		try
		{
			// The transaction is disposed before the base close so it ends while the inner
			// connection is still available.
			if (_transaction != null) {
				_transaction.Dispose();
				_transaction = null;
			}
			// State is captured before and compared after, so StateChange fires only on a real
			// change; closing an already closed connection raises nothing.
			ConnectionState connok = State;
			base.Close();
			if (connok != State) {
				OnStateChange(new StateChangeEventArgs(connok, State));
			}
		}
		catch (Exception ex)
		{
			throw ProviderErrors.WrapException(ex);
		}
	}
	
	/** 
	 * Creates a disconnected command object for the current connection.
	 */
	protected override DbCommand CreateDbCommand()
	{
		// Commands start with empty text and are bound to this connection; callers set CommandText
		// before running them.
		return new ActiveDirectoryCommand("", this);
	}

	/** 
	 * Creates a command object for the current connection.
	 */
	public ActiveDirectoryCommand CreateCommand()
	{
		return new ActiveDirectoryCommand("", this);
	}

	/** 
	 * Opens a connection to the ActiveDirectory.
	 */
	public override void Open()
	{
		// Opening an open connection does nothing and raises no event.
		if (State == ConnectionState.Open)
		{
			return;
		}
		try
		{
			// Properties are loaded here only when the pool has no entry for the raw string;
			// Initialize still loads them whenever the inner connection is first created.
			if (ConnectionPoolManager.GetInstance().Find(rawConnectionString) == null) {
				// Load properties down below if they don't exist already
                InitializeProperties();
			}
			ConnectionState connok = State;
			base.Open();
			if (connok != State) {
				OnStateChange(new StateChangeEventArgs(connok, State));
			}
		}
		catch (ArgumentException)
		{
			throw;
		}
		catch (DbException)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw ProviderErrors.WrapException(ex);
		}
	}

	/// <summary>
	/// Properties must be filled before the wrapper is built, because the whole set is handed over
	/// at once. Later SetConnectionProperty calls reach a live wrapper only for "_modify_" names.
	/// </summary>
	internal override void Initialize() 
	{
        // Set all supplied properties before opening
        InitializeProperties();
        dataConnection = new ConnectionWrapper(ProviderInfo.EditionName);
        dataConnection.SetProperties(connectionProperties);
	}

	/// <summary>
	/// Reads connString and dataConnection directly, so it relies on both being populated. Key
	/// sources in order: the stored rtk, the builder's RTK only when rtk is empty, then the inner
	/// connection's "rtk" property. An OEM key is tried next, and the runtime key is the fallback.
	/// </summary>
	internal void ValidateLicense() {
		if (this.rtk_pass) {
			return;
		}
		if (!string.IsNullOrEmpty(this.connString.RTK) && string.IsNullOrEmpty(this.rtk)) {
			this.rtk = this.connString.RTK;
		}
		if (string.IsNullOrEmpty(this.rtk)) {
			this.rtk = dataConnection.GetConnectionProperty("rtk");
		}
		string oemKey = dataConnection.GetConnectionProperty("OEMKey");
		if (StringUtilities.IsNullOrEmpty(oemKey) == false) {
			if (LicenseValidator.IsValidOemKey(oemKey)) {
				this.rtk_pass = true;
				// A valid OEM key with the "DataSync_" prefix sets the row limit from
				// TrialVersionRowsLimit, using the current RowLimit as the default.
				if (StringUtilities.StartsWith(oemKey, "DataSync_", false)) {
					dataConnection.RowLimit = dataConnection.GetIntProperty("TrialVersionRowsLimit", dataConnection.RowLimit);
				}
			}
			else {
				// An invalid OEM key is only logged; control falls through to runtime key
				// validation rather than failing here.
				string logPath = dataConnection.GetConnectionProperty("logfile");
				if (StringUtilities.IsNullOrEmpty(logPath) == false) {
					try {
						LogWriter logger = LogWriter.Open(logPath);
						logger.Write(LogWriter.LogLevel.Error, "Error validating license: " + Environment.StackTrace);
					}
					catch (Exception ex) {
						// do nothing
					}
				}
			}
			// instead of throwing exception, now fall back to rtk license validation
		}

		if (!this.rtk_pass)
		{
			try {
				// A successful validation also updates the daysLeft field by ref.
				LicenseValidator.ValidateRuntimeKey(13, typeof(ActiveDirectoryConnection), this.rtk, ref this.daysLeft);
				this.rtk_pass = true;
			}
			catch (Exception ex) {
				string logPath = dataConnection.GetConnectionProperty("logfile");
				if (StringUtilities.IsNullOrEmpty(logPath) == false) {
					try {
						LogWriter logger = LogWriter.Open(logPath);
						logger.Write(LogWriter.LogLevel.Error, "Error validating license: " + ex.Message);
					}
					catch (Exception e2) {
						// do nothing
					}
				}
				// Rethrows with the original stack after logging; rtk_pass stays false, so the
				// next call tries validation again.
				throw;
			}
		}
	}
	
	
	public Hashtable GetLastResult() {
        return GetLastResultInternal();
    }
	
	/** 
	 * Tests the connection. Throws an exception if the connection is not valid.
	 */
	public void TestConnection()
	{
		TestConnectionInternal();
	}

	/** 
	 * Sets any provider-specific connection property.
	 */
	public void SetConnectionProperty(string name, object value)
	{
        // Stored under the normalized key, which is the same form InitializeProperties checks, so
        // a value set before Open is not overwritten by the connection string. Only names starting
        // with "_modify_" are also pushed to a live inner connection, as strings; a null value
        // becomes "".
        connectionProperties.Set(StringUtilities.NormalizeKey(name), value);
        if (dataConnection != null && name.StartsWith("_modify_")) {
            dataConnection.SetConnectionProperty(StringUtilities.NormalizeKey(name), value + "");
        }
	}
	
	public override DataTable GetSchema(string collection)
	{
		// A null restriction array means the collection is returned without filtering.
		return GetSchema(collection, null);
	}
	
	/** 
	 * Returns schema information for the data source of this connection.
	 */
	public override DataTable GetSchema(string collection, string[] restrictions)
	{
		try
		{
			// Provider exceptions pass through unchanged; anything else is wrapped.
			return GetSchemaInternal(collection, restrictions);
		}
		catch (DbException) {
			throw;
		}
		catch (Exception ex)
		{
			throw ProviderErrors.WrapException(ex);
		}
	}

	/** 
	 * Configures the driver via the Config Connection String interface. For more information, refer to the help documentation
	 * (\"Config Connection String Overview\" topic).
	 */
	public string Config(string config) {
		// Parses the configuration text and applies it through the base class, returning its
		// result string.
		ConfigurationString command = new ConfigurationString(config);
		return ApplyConfiguration(command);
	}

	/** 
	 * Clears the connection pool for the given connection.
	 */
	public static void ClearPool(ActiveDirectoryConnection connection)
	{
		// A null connection is ignored. The pool is identified by the connection's raw string as
		// passed, not by the parsed builder.
		if (connection != null)
		{
			ConnectionPoolManager.GetInstance().ClearPool(connection.rawConnectionString);
		}
	}

	/** 
	 * Clears all connection pools.
	 */
	public static void ClearAllPools()
	{
		// Clears every pool held by the shared pool manager, not only those of this connection
		// type.
		ConnectionPoolManager.GetInstance().ClearAll();
	}
	
	/** 
	 * Globally registers a custom function. For more information, refer to the help documentation 
	 * (\"Custom Functions Overview\" topic).
	 */
	public static void RegisterFunction(global::EvdeFen.Sql.IFunction function)
	{
		// Registration is global, so the function is visible to every connection in the process.
		FunctionRegistry.Register(function);
	}

	public object Clone() 
	{
		// The clone gets the builder's rebuilt connection string and the current key. It starts
		// closed, and properties set through SetConnectionProperty are not copied.
		return new ActiveDirectoryConnection(this.ConnectionString, this.rtk);
	}

	/** 
	 * Set schema definition
	 */
	public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
		// Null removes any schema provider. Going through DataConnection creates the inner
		// connection if needed.
		if (schemaDefinition == null) {
			DataConnection.SetSchemaProvider(null);
		}
		else {
			DataConnection.SetSchemaProvider(new SchemaProvider(schemaDefinition));
		}
	}

	/** 
	 * Set schema definition
	 */
	public void SetSchemaDefinition(object schemaDefinition) {
		// Arguments not statically typed as ISchemaDefinition arrive here and are wrapped in an
		// adapter; null clears the provider as in the other overload.
		if (schemaDefinition == null) {
			DataConnection.SetSchemaProvider(null);
		}
		else {
			DataConnection.SetSchemaProvider(new ObjectSchemaDefinitionAdapter(schemaDefinition));
		}
	}
	
	/** 
	 * Add custom logger
	 */
	public void SetCustomLogger(object customLogger) {
		// Kept on the base connection for later use by its logging.
		this.customLogger = customLogger;
	}
	
	/** 
	 * For SqlServer driver only
	 */
	public List<SQLWarning> GetWarnings() {
		// Returns null rather than an empty list, so callers must check before iterating.
		return null;
	}
	
	/** 
	 * For SqlServer driver only
	 */
	public void ClearWarnings() {
	}

	//=============================================================================================
	// LOAD TOKEN FACTORY
	//=============================================================================================
	public static void SetTokenStoreFactory(object factory) {
		// The factory is set statically on CapabilityConnection, so it applies to every
		// connection, not just this instance.
		if (factory == null) {
			throw new ArgumentNullException("Cannot assign null token store factory on connection");
		}
		else {
			CapabilityConnection.SetTokenStoreFactory(new TokenStoreFactoryAdapter(factory));
		}
	}

    /// <summary>
    /// Copies each documented builder setting into the property set as a string, but only when that
    /// normalized key is still absent. For example, SetConnectionProperty("Port", "636") before
    /// Open keeps 636 even when the connection string gives another port. A null builder value
    /// becomes "".
    /// </summary>
    private void InitializeProperties() {
        ActiveDirectoryConnectionStringBuilder b = (ActiveDirectoryConnectionStringBuilder)ConnString;
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("AuthMechanism"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("AuthMechanism"), b.AuthMechanism + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("AutoCache"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("AutoCache"), b.AutoCache + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("BaseDN"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("BaseDN"), b.BaseDN + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("BatchSize"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("BatchSize"), b.BatchSize + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("BrowsableSchemas"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("BrowsableSchemas"), b.BrowsableSchemas + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("CacheConnection"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("CacheConnection"), b.CacheConnection + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("CacheLocation"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("CacheLocation"), b.CacheLocation + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("CacheMetadata"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("CacheMetadata"), b.CacheMetadata + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("CacheProvider"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("CacheProvider"), b.CacheProvider + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("CacheTolerance"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("CacheTolerance"), b.CacheTolerance + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("ConnectionLifeTime"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("ConnectionLifeTime"), b.ConnectionLifeTime + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FirewallPassword"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FirewallPassword"), b.FirewallPassword + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FirewallPort"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FirewallPort"), b.FirewallPort + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FirewallServer"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FirewallServer"), b.FirewallServer + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FirewallType"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FirewallType"), b.FirewallType + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FirewallUser"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FirewallUser"), b.FirewallUser + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FollowReferrals"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FollowReferrals"), b.FollowReferrals + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FriendlyGUID"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FriendlyGUID"), b.FriendlyGUID + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("FriendlySID"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("FriendlySID"), b.FriendlySID + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("IntegratedSecurity"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("IntegratedSecurity"), b.IntegratedSecurity + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("LDAPVersion"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("LDAPVersion"), b.LDAPVersion + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Location"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Location"), b.Location + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Logfile"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Logfile"), b.Logfile + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("LogModules"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("LogModules"), b.LogModules + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("MaxLogFileCount"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("MaxLogFileCount"), b.MaxLogFileCount + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("MaxLogFileSize"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("MaxLogFileSize"), b.MaxLogFileSize + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("MaxRows"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("MaxRows"), b.MaxRows + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Offline"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Offline"), b.Offline + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Other"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Other"), b.Other + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Password"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Password"), b.Password + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("PoolIdleTimeout"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("PoolIdleTimeout"), b.PoolIdleTimeout + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("PoolMaxSize"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("PoolMaxSize"), b.PoolMaxSize + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("PoolMinSize"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("PoolMinSize"), b.PoolMinSize + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("PoolWaitTime"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("PoolWaitTime"), b.PoolWaitTime + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Port"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Port"), b.Port + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("PseudoColumns"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("PseudoColumns"), b.PseudoColumns + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Readonly"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Readonly"), b.Readonly + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("RTK"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("RTK"), b.RTK + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Scope"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Scope"), b.Scope + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Server"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Server"), b.Server + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("SSLServerCert"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("SSLServerCert"), b.SSLServerCert + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Tables"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Tables"), b.Tables + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Timeout"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Timeout"), b.Timeout + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("UseConnectionPooling"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("UseConnectionPooling"), b.UseConnectionPooling + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("UseDefaultDC"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("UseDefaultDC"), b.UseDefaultDC + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("User"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("User"), b.User + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("UserDefinedViews"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("UserDefinedViews"), b.UserDefinedViews + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("UseSSL"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("UseSSL"), b.UseSSL + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Verbosity"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Verbosity"), b.Verbosity + "");
        }
        if (!connectionProperties.ContainsKey(StringUtilities.NormalizeKey("Views"))) {
            connectionProperties.Set(StringUtilities.ToPropertyName("Views"), b.Views + "");
        }

        // Undocumented settings skip the presence check, so each one is written again on every
        // call.
        foreach (KeyValuePair<string, string> property in b.UndocumentedProperties)
        {
            connectionProperties.Set(StringUtilities.ToPropertyName(property.Key), property.Value);
        }
    }

}
}
