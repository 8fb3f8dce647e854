using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Text;
using System.Transactions;

using CData;
using EvdeFen.Sql;

namespace System.Data.CData.Square {
[ToolboxItem("System.Data.CData.Square.SquareConnectionToolboxItem, System.Data.CData.Square.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
[Designer("System.Data.CData.Square.SquareConnectionDesigner, System.Data.CData.Square.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
[LicenseProvider(typeof(SquareConnectionExtraValues))]
/// <summary>
/// <p>Represents a connection to Square.</p>
/// </summary>
public class SquareConnection : global::SquareConnector.ConnectionBase, IDbConnection, ICloneable {    
    private string rtk;
    private SquareTransaction _transaction;
    private readonly static object licenseManagerLock = new object();


        private License lob = null;
  
  	internal SquareConnectionStringBuilder connString = null;
    
    private bool rtk_pass = false;
    private int daysLeft = -1;
    /// <summary>
    /// Displays information about vendor and driver version.
    /// </summary>
    [ParenthesizePropertyName(true), Description("Information about the component. Click to visit the product web page.")]
    [Editor(typeof(AboutSquareConnectionTypeEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
    [DefaultValue("CData ADO.NET Provider for Square 2023 - www.vendor.example")]
    public string About { get { return "CData ADO.NET Provider for Square 2023 [Build 8771]"; } set { } }


    /// <summary>
    /// Initializes the type and sets the default locale.
    /// </summary>
    static SquareConnection() {
        global::SquareConnector.LocaleSetup.C("en");
    }
    /// <summary>
    /// Constructs a new instance of the <see cref="SquareConnection"/> class.
    /// </summary>
    public SquareConnection() : this("") {         
    }
    /// <summary>
    /// Constructs a new instance of the <see cref="SquareConnection"/> class with the specified settings.
    /// </summary>
    /// <param name="settings">A Dictionary specifying the connection settings.</param>
    public SquareConnection(SquareConnectionStringBuilder settings) : this(settings.ConnectionString) { }

    /// <summary>
    /// Constructs a new instance of the <see cref="SquareConnection"/> class with the specified settings and runtime key.
    /// </summary>
    /// <param name="settings">A Dictionary specifying the connection settings.</param>
    /// <param name="rtk">The runtime key used for licensing.</param>
    public SquareConnection(SquareConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) { }

    /// <summary>
    /// Constructs a new instance of the <see cref="SquareConnection"/> class with the specified connection string.
    /// </summary>
    /// <param name="connectionString">The connection string used for this connection.</param>
    public SquareConnection(string connectionString) : this(connectionString, (string)null) { }


    /// <summary>
    /// Constructs a new instance of the <see cref="SquareConnection"/> class with the specified connection string and runtime key.
    /// </summary>
    /// <param name="connectionString">The connection string used for this connection.</param>
    /// <param name="rtk">The runtime key used for licensing.</param>
    public SquareConnection(string connectionString, string rtk) {
        this.ble = connectionString;
        try {
            // An OEMKey in the connection string is checked before any runtime key. A valid one
            // marks the license as passed and skips all other license checks in this constructor.
            if(!SquareConnector.KeywordRegistry.mK(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
                SquareConnector.ConnectionStringParser propertyManager = new SquareConnector.ConnectionStringParser(connectionString);
                for(SquareConnector.ConnectionStringPair p = propertyManager.U(); p != null; p = propertyManager.U()) {
                    if(SquareConnector.KeywordRegistry.vX("OEMKey", p.q)) {
                        if(p.f != null) {
                            if(SquareConnector.LicenseKeyValidator.U(p.f)) {
                                rtk_pass = true;
                                return;
                            } else if(!SquareConnector.KeywordRegistry.mK(base.o.GetConnectionProperty("logfile"))) {
                                // A failed OEMKey is only logged, and only when a log file is
                                // configured. Logging errors are swallowed so they cannot stop
                                // construction, and the code falls through to the runtime-key
                                // checks.
                                try { SquareConnector.ProviderLogger.N(base.o.GetConnectionProperty("logfile")).f(0, "Error validating license: " + System.Environment.StackTrace); } catch(Exception) { }
                            }
                        }

                        break;
                    }
                }
            }
        } catch(Exception) { }
        if(rtk != null) {
            this.rtk = rtk;
            
            // An explicit runtime key is validated at once and marks the license as passed; if
            // validation throws, the constructor throws.
            SquareConnector.LicenseKeyValidator.i(13, typeof(SquareConnection), rtk, ref daysLeft);
            rtk_pass = true;

            return;
        } else if(System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
            // LicenseManager.CurrentContext is process-wide, so it is swapped under a lock and
            // restored in finally. This keeps concurrent constructors from seeing each other's
            // embedded context.
            lock(typeof(LicenseManager)) {
                System.ComponentModel.LicenseContext oldContext = System.ComponentModel.LicenseManager.CurrentContext;
                try {
                    System.ComponentModel.LicenseManager.CurrentContext = new SquareConnector.EmbeddedLicenseContext();
                    System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
                    System.ComponentModel.LicenseManager.Validate(typeof(SquareConnection), this);
                } catch (Exception) { } finally {
                    System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
                    System.ComponentModel.LicenseManager.CurrentContext = oldContext;
                }
            }
        } else {
        	// At design time the validation result is kept in lob, and a failure propagates out of
        	// the constructor.
        	lob = System.ComponentModel.LicenseManager.Validate(typeof(SquareConnection), this);
        }
    }
    
    #region IDbConnection Events

    /// <summary>
    /// Fires for each trace message returned during connection and execution of  statements.
    /// </summary>
    public event LogEventHandler Log
    {
        add { base.d += value;  }
        remove { 
            base.d -= value;
            // Once the last handler is removed, the logging hook on the live connection is cleared
            // as well.
            if(base.d == null && base.o != null) {
                base.o.O((SquareConnector.ConnectionLogHandler)null);
            }
        }
    }
    /// <summary>
    /// Fires when feedback is available from syncing transform statements.
    /// </summary>
	public event SyncTransformEventHandler SyncTransformSchema {
	    add { base.L = Delegate.Combine(base.L, value); }
	    remove { base.L = Delegate.Remove(base.L, value); }
	}
    #endregion

    /// <summary>
    /// Sets the runtime license for the assembly.
    /// </summary>
    [Category("Square"), Description("Runtime license key (derived automatically from the development license)."), DefaultValue("")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
    public string RuntimeLicense {
        get {
            // A key that was set explicitly wins. Otherwise one is derived on demand, and any
            // error leaves the value as null, which is returned as an empty string.
            if(rtk != null && rtk.Length > 0)
                return rtk;
            int id = 0;
            try { rtk = SquareConnector.LicenseKeyValidator.k(13, typeof(SquareConnection), ref id); } catch (Exception) { }
            return (rtk == null ? "" : rtk);
        } set {
            // Null or empty values are ignored. The value "-" is the only way to clear a stored
            // key.
            if(value != null && value.Length > 0)
                rtk = value;
            if("-".Equals(value))
                rtk = null;
        }
    }
    
    /// <summary>
    /// Returns true if the runtime license is valid.
    /// </summary>
    public bool CheckRuntimeLicense {
        get {
            // The key is treated as valid only when the validator returns exactly zero.
            int daysLeft = SquareConnector.LicenseKeyValidator.E(13, rtk);
            if (daysLeft == 0) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Gets the underlying <see cref="SquareConnectionStringBuilder"/> for the Connection. 
    /// </summary>
    internal override DbConnectionStringBuilder ConnString { 
        get {
            // The first read prefers the builder cached by the connection pool for this connection
            // string. Every later read builds a new builder from ble, so changes made to an
            // earlier returned builder are not kept.
            if(connString == null) {
                SquareConnector.ConnectionLookupResult cacheItem = SquareConnector.ConnectionPoolManager.G().l(ble);
                if (cacheItem != null && cacheItem.brz != null) { 
                    connString = (SquareConnectionStringBuilder)cacheItem.brz;
                } else {
                    connString = new SquareConnectionStringBuilder(ble);
                }
            } else { connString = new SquareConnectionStringBuilder(ble); }
            return connString; 
        }
    }

    #region DbConnection Properties

    /// <summary>
    /// A semicolon-delimited list of connection properties.
    /// </summary>
    public override string ConnectionString {
        get { SquareConnectionStringBuilder settings = (SquareConnectionStringBuilder)ConnString; return settings.ConnectionString; }
        // The base class is told the string changed before ble is replaced, so the old settings
        // can be dropped first.
        set { base.b(); this.ble = value; }
    }

    #endregion

    #region ADO.NET Properties
    
    /// <summary>
    /// The <see cref="DataConnection"/> represents the internal implementation of a Connection.
    /// </summary>
    internal override global::SquareConnector.ConnectionWrapper DataConnection {
        get {
            // The underlying connection is created lazily on first access. Properties such as
            // ConnectionTimeout and Database can therefore trigger initialization without opening.
            if(base.o == null) { Initialize(); }
            return (global::SquareConnector.ConnectionWrapper)base.o;
        }
    }

    /// <summary>
    /// Gets the number of seconds to wait while trying to establish a connection before terminating the attempt and throwing an exception. 
    /// </summary>
    public override int ConnectionTimeout { get { return DataConnection.DC(); } }
    
    /// <summary>
    /// Returns a String containing the name of the catalog.
    /// </summary>
    public override string Database { get { return DataConnection.GetCatalogName(); }  }

    /// <summary>
    /// Gets the data source.
    /// </summary>
    public override string DataSource { 
        get { return SquareConnector.ConnectionConstants.N; }
    }

    /// <summary>
    /// Gets the <see cref="SquareProviderFactory"/> for this connection.
    /// </summary>
    protected override DbProviderFactory DbProviderFactory { 
        get { return this.ProviderFactory; }
    }
    /// <summary>
    /// Gets the provider factory for this connection on
    /// </summary>
    public SquareProviderFactory ProviderFactory { 
        get { return SquareProviderFactory.Instance; }
    }


    /// <summary>
    /// Gets a string containing the version of the component.
    /// </summary>
    public override string ServerVersion { get { return "23.0.8771.0"; } }

    /// <summary>
    /// Gets a string indicating the current state of the connection.
    /// </summary>
    public override ConnectionState State { 
        get { 
            // Only Closed (0) and Open (1) are ever reported.
            return (ConnectionState)(base.o != null && base.o.W() ? 1 : 0);
        } 
    }

    #endregion

    #region ADO.NET DbConnection Methods

    /// <summary>
    /// Begins a database transaction.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Valid IsolationLevels for IDataTransactions are RepeatableRead, ReadCommitted, ReadUncommitted, and Serializable.
    /// </para>
    /// </remarks>
    /// <param name="isolationLevel">The IsolationLevel of the new transaction.</param>
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
        return this.BeginTransaction(isolationLevel);
    }

    /// <summary>
    /// Registers a custom function.
    /// </summary>
    public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
        SquareConnector.FunctionRegistry.h(function);
    }

	/// <summary>
	/// Begins a database transaction.
	/// </summary>
	/// <param name="isolationLevel">The IsolationLevel of the new transaction.</param>
    public new SquareTransaction BeginTransaction(IsolationLevel isolationLevel) {
        try {
            // A transaction opens the connection if needed. The isolation level is passed on only
            // when the data source reports transaction support; otherwise the transaction object
            // is created without it.
            if(State != ConnectionState.Open) { Open(); }
            if(base.o.dF(global::EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
                base.o.Y((int)isolationLevel);
                
                ((SquareConnector.ConnectionWrapper)base.o).C();
                _transaction = new SquareTransaction(this, isolationLevel);
            } else {
                _transaction = new SquareTransaction(this);
            }                  
	        
	        return _transaction;
	    } catch (Exception ex) {
	        // All failures here, including the one from Open, are rethrown through the provider's
	        // exception wrapper.
	        throw SquareConnector.ExceptionFactory.V(ex);
	    }
	}

	/// <summary>
	/// Enlists in the specified transaction as a distributed transaction.
	/// </summary>
	/// <param name="transaction">A reference to an existing System.Transactions.Transaction in which to
	/// enlist.</param>
	public override void EnlistTransaction(Transaction transaction) {
        // Distributed enlistment is accepted and ignored, so the connection never joins the
        // System.Transactions transaction.
        return;
	}

	/// <summary>
	/// Changes the current database for an open Connection.
	/// </summary>
	/// <param name="databaseName">The name of the database to use in place of the current database.</param>
	public override void ChangeDatabase(string databaseName) {
        // Switching databases is accepted and ignored, and the catalog stays the same.
        return;
	}

	/// <summary>
    /// Closes the current connection to the data source.
	/// </summary>
	public override void Close() {         
	    try {
	        // An open transaction is disposed before the connection closes, and the field is
	        // cleared so a later Close does not dispose it again.
	        if(_transaction != null) {
	            _transaction.Dispose();
	            _transaction = null;
	        }
            ConnectionState previous = this.State;
            base.Close();
            // StateChange is raised only on a real transition, so closing an already closed
            // connection raises nothing.
            if (previous != this.State)
                OnStateChange(new StateChangeEventArgs(previous, this.State));
	    } catch (Exception ex) {
	        throw SquareConnector.ExceptionFactory.V(ex);
	    }
    }
    /// <summary>
    /// Returns a new instance of <see cref="SquareCommand"/>.
    /// </summary>
    protected override DbCommand CreateDbCommand() {        
        return new SquareCommand(string.Empty, this);
    }

    /// <summary>
    /// Creates and returns a Command object associated with the connection.
    /// </summary>
    public new SquareCommand CreateCommand() {        
        return new SquareCommand(string.Empty, this);
    }
    /// <summary>
    /// Opens a connection to the underlying data store.
    /// </summary>
    public override void Open() {
        if(State == ConnectionState.Open) { return; }
        try {
            // Properties are copied from the connection string only when no pooled entry exists
            // for it. A pooled entry already carries them.
            var cacheItem = SquareConnector.ConnectionPoolManager.G().l(ble);
            if (cacheItem == null)
                InitializeProperties();

            ConnectionState previous = this.State;
            base.Open();
            if (previous != this.State)
                OnStateChange(new StateChangeEventArgs(previous, this.State));
        } catch(ArgumentException) {
            // Argument and provider exceptions pass through unchanged; anything else is wrapped.
            throw;
        } catch(DbException) { 
            throw;
        } catch (Exception ex) {
            throw SquareConnector.ExceptionFactory.V(ex);
        }
    }

    #endregion
    #region Public/Internal Methods

    /// <summary>
    /// Creates an Instance of the underlying System.Data.Common.DbDataConnection used by the
    /// connection class.
    /// </summary>
    internal override void Initialize() {
        InitializeProperties();
        // InitializeProperties runs first so that H is filled before it is handed to the new
        // underlying connection.
        base.o = new SquareConnector.DataConnectionImpl(SquareConnector.ConnectionConstants.s);
        base.o.l(base.H);
    }

    internal void ValidateLicense() {
        if (!rtk_pass) {
            // A key from the connection string is used only when none was set on the object. After
            // that, the underlying connection's rtk property is the last fallback.
            if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk))
                rtk = connString.RTK;
            
            if (string.IsNullOrEmpty(rtk))
                rtk = o.GetConnectionProperty("rtk");
   
            string oemKey = o.GetConnectionProperty("OEMKey");

            if (!SquareConnector.KeywordRegistry.mK(oemKey)) {
                if (SquareConnector.LicenseKeyValidator.U(oemKey)) {
                    rtk_pass = true;

                    // OEM keys with the DataSync_ prefix also take the row limit from the
                    // TrialVersionRowsLimit property, keeping the current limit as the default.
                    if (SquareConnector.KeywordRegistry.r(oemKey, "DataSync_", false))
                        o.bnb = o.dn("TrialVersionRowsLimit", o.bnb);

                } else {
                    string logFile = o.GetConnectionProperty("logfile");

                    if (!SquareConnector.KeywordRegistry.mK(logFile)) {
                        try { SquareConnector.ProviderLogger.N(logFile).f(0, "Error validating license: " + System.Environment.StackTrace); } catch (Exception) { }
                    }
                }
            }
                        
            // Without a passing OEMKey the runtime key must validate. On failure the message is
            // logged when a log file is set, and the exception is rethrown.
            if(!rtk_pass) {
                try {
                    SquareConnector.LicenseKeyValidator.i(13, typeof(SquareConnection), rtk, ref daysLeft);
                    rtk_pass = true;
                } catch (Exception ex) {
                    string logFile = o.GetConnectionProperty("logfile");

                    if (!SquareConnector.KeywordRegistry.mK(logFile)) {
                        try { SquareConnector.ProviderLogger.N(logFile).f(0, "Error validating license: " + ex.Message); } catch (Exception) { }
                    }
                    throw;
                }
            }
        }   
    }  
    /// <summary>
    /// Queries the last processed result from the underlying data source.
    /// </summary>
    /// <returns>A Hashtable of name-value pairs.</returns>
    public Hashtable GetLastResult() {        
        return base.U();
    }
    

    /// <summary>
    /// Tests the connection to the data source.
    /// </summary>
    public void TestConnection() {
        base.P();
    }

    /// <summary>  
    /// Sets an underlying unlisted property.  
    /// </summary>  
    public void SetConnectionProperty(string name, object value) {
        base.H.a(SquareConnector.KeywordRegistry.mc(name), value);
        // Every property is recorded in H for the next initialization. Only names starting with
        // _modify_ are also pushed into a connection that already exists, as strings.
        if (base.o != null && name.StartsWith("_modify_"))
            base.o.SetConnectionProperty(SquareConnector.KeywordRegistry.mc(name), value + "");
    }

  
    /// <summary>
    /// Gets the underlying schema data for the Connection.
    /// </summary>
    public override DataTable GetSchema() { return this.GetSchema(SquareConnector.SchemaCollections.Y); }

    /// <summary>
    /// Gets a specific type of the underlying schema for the Connection.
    /// </summary>
    public override DataTable GetSchema(string collection) {            
        return this.GetSchema(collection, (string[])null);
    }

    /// <summary>
    /// Gets a specific type of the underlying schema for the Connection, filtered by the
    /// restrictions applied.
    /// </summary>
    public override DataTable GetSchema(string collection, string[] restrictions) {
        try { return base.C(collection, restrictions); }
        catch(DbException) { throw; }
        catch (Exception ex) {
            throw SquareConnector.ExceptionFactory.V(ex);
        }
    }

    /// <summary>
    /// Processes the specified configuration string.
    /// </summary>
    /// <param name="config">The configuration string to process.</param>
    /// <returns>The result of processing the configuration string.</returns>
    public string Config(string config) {
        SquareConnector.ConfigParser cmd = new SquareConnector.ConfigParser(config);
        return base.T(cmd);
    }
    /// <summary>
    /// Removes <see cref="SquareConnection"/> from pool.
    /// </summary>
    /// <param name="connection">Instance of <see cref="SquareConnection"/></param>
    public static void ClearPool(SquareConnection connection) {
        if (connection != null) {
            // Pools are keyed by the raw connection string, so only connections using exactly this
            // string are cleared.
            global::SquareConnector.ConnectionPoolManager.G().ClearPool(connection.ble);
        }
    }

    /// <summary>
    /// Clear all <see cref="SquareConnection"/> pools.
    /// </summary>
    public static void ClearAllPools() {
        global::SquareConnector.ConnectionPoolManager.G().ClearAll();
    }

    public object Clone() {
        // The clone gets the current connection string and runtime key but none of the other
        // state, such as the open connection, transaction or logger.
        return new SquareConnection(ConnectionString, rtk);
    }
    #endregion

    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
        if(schemaDefinition == null) {
            // Passing null removes any schema definition. The connection is initialized if
            // needed.
            DataConnection.uu(null);
        } else {
            DataConnection.uu(new SquareConnector.SchemaDefinitionWrapper(schemaDefinition));
        }
    }

    public void SetSchemaDefinition(object schemaDefinition) {
        if(schemaDefinition == null) {
            DataConnection.uu(null);
        } else {
            DataConnection.uu(new SquareConnector.SchemaDefinitionObjectAdapter(schemaDefinition));
        }
    }

    public void SetCustomLogger(object customLogger) {
        base.blc = customLogger;
    }

    public List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
        // Always returns null, never an empty list.
        List<global::EvdeFen.Sql.SQLWarning> warnings = null;

        return warnings;
    }

    public void ClearWarnings() {

    }

    public static void SetTokenStoreFactory(object factory) {
        if (factory == null) {
            // A null factory is rejected. A non-null one is set for all connections, because the
            // setter is static.
            throw new ArgumentNullException("Cannot assign null token store factory on connection");
        } else {
            SquareConnector.ConnectionWrapper.j(new SquareConnector.TokenStoreFactoryAdapter(factory));
        }
    }

    private void InitializeProperties() {
        SquareConnectionStringBuilder settings = (SquareConnectionStringBuilder)ConnString;
        settings.PropertyManagerInternal.Publish(H);
        // Undocumented properties are added after the documented ones, so for the same key they
        // win.
        foreach(KeyValuePair<String, String> p in settings.UndocumentedProperties) {
            H.a(SquareConnector.KeywordRegistry.mI(p.Key), p.Value);
        }
    }

}
internal sealed class SquareConnectionExtraValues : LicenseProvider {
	public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
		if(null == context) { return null; }

		string key = null;
		// At runtime a saved license key is packed as bytes in the system default encoding with a
		// trailing NUL, and it is also stored on the connection as its RuntimeLicense.
		if(context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
		    try { key = context.GetSavedLicenseKey(type, null); } catch(Exception) { }

		    if(key != null) {
		        System.Text.Encoding defaultEncoding = System.Text.Encoding.Default;
                // The trailing NUL is part of the byte payload given to BinaryLicense.
                string def = key + '\0';
				SquareConnector.BinaryLicense rtl = new SquareConnector.BinaryLicense(defaultEncoding.GetBytes(def));
				var conn = (SquareConnection)instance;
                conn.RuntimeLicense = key;
                return rtl;
		    }
		}

        int id = 0;
        key = null;
        // When no saved key applies, a key is derived and saved into the context when one is
        // found. The returned license is always empty in this case.
        try { key = SquareConnector.LicenseKeyValidator.k(1, type, ref id); } catch(Exception) { }
        if(key != null) {
            context.SetSavedLicenseKey(type, key);
        }
		return new SquareConnector.BinaryLicense(null);
	}
}

/// <summary>
/// <p>Represents the editor used for the About property.</p>
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public class AboutSquareConnectionTypeEditor : SquareConnector.ProviderTypeEditor {
    /// <summary>
    /// Launches the link to the provider's web page.
    /// </summary>
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
        return base.U(0, context, provider, value);
    }

}
}

namespace SquareConnector {
    /// <summary>
    /// Schema definition which wraps a user-provided ISchemaDefinition.
    /// </summary>
    internal class SchemaDefinitionWrapper : SchemaDefinitionBase {
        // Schema definition provided by the user
        private System.Data.CData.Square.ISchemaDefinition userDefinition;

        public SchemaDefinitionWrapper(System.Data.CData.Square.ISchemaDefinition schemaDefinition) {
            this.userDefinition = schemaDefinition;
        }

        public ResultList<string> ListSchemas() {
            //if user has not provided a schema definition, return an empty list
            //otherwise get the list of static schemas from the user-provided definition
            return userDefinition == null ? new ResultList<string>() : (ResultList<string>)userDefinition.ListSchemas();
        }

        public string GetSchemaByName(string strSchemaName) {
            return userDefinition == null ? null : userDefinition.GetSchema(strSchemaName);
        }

    }
}
