/*
 * Implements an ADO.NET connection for the Email provider on top of EmailConnectionBase, adding
 * license checks, property defaulting and schema hooks. The constructor checks the license in
 * order: an OEMKey in the connection string, then an explicit runtime key, then the component
 * LicenseManager, which uses EmailConnectionExtraValues to read or record saved license keys. The
 * raw connection string lives in D; ConnString turns it into an EmailConnectionStringBuilder, and
 * InitializeProperties copies each listed setting into the awa map wherever that map has no value
 * yet. Initialize then creates the EmailDataConnection L and hands it that map. Open, Close and
 * BeginTransaction wrap the base calls, raise StateChange only when the state really changes, and
 * rethrow other exceptions through ProviderException.E.
 */
using System;
using EvdeFen.Sql;
using reo220X;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.CData.Email;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Transactions;

namespace System.Data.CData.Email {
  [Designer("System.Data.CData.Email.EmailConnectionDesigner, System.Data.CData.Email.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [ToolboxItem("System.Data.CData.Email.EmailConnectionToolboxItem, System.Data.CData.Email.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [LicenseProvider(typeof(EmailConnectionExtraValues))]
  public class EmailConnection : EmailConnectionBase, IDbConnection, IDisposable, ICloneable {

    /// <summary>
    /// Runtime license key for this instance. It comes from the constructor, the RuntimeLicense
    /// setter, or ValidateLicense, which falls back to the builder's RTK and then the data
    /// connection's "rtk" property.
    /// </summary>
    private string rtk;
    /// <summary>
    /// Most recent transaction from BeginTransaction; Close disposes it and clears the field before
    /// closing the connection.
    /// </summary>
    private EmailTransaction _transaction;
    /// <summary>
    /// License returned by LicenseManager.Validate on the non-runtime path of the constructor; it
    /// is only stored, never read here.
    /// </summary>
    private License lob;
    /// <summary>
    /// Static key for LicenseManager.LockContext/UnlockContext. Unlocking needs the same object, so
    /// every instance shares this one.
    /// </summary>
    private static readonly object licenseManagerLock = new object();

    #region Properties

    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    [DefaultValue("CData ADO.NET Provider for Email 2022 - www.cdata.com")]
    [Editor(typeof(AboutEmailConnectionTypeEditor), typeof(UITypeEditor))]
    public string About {
      // The text is fixed, and the empty setter discards assignments, so the property always reads
      // the same value.
      get {
        String assemblyVersion = "CData ADO.NET Provider for Email 2022 [Build 8257]";
        return assemblyVersion;
      }
      set { /* readonly property */ }
    }
    #endregion
    #region Methods

    static EmailConnection() {
      Xj.R("en");
    }

    /// <summary>
    /// Passes an empty string, so the OEMKey scan is skipped and licensing goes through the rtk or
    /// LicenseManager branches.
    /// </summary>
    public EmailConnection() : this("") {
    }

    ~EmailConnection() {
    }


    /// <summary>
    /// Only the builder's ConnectionString text is used; the builder object itself is not kept.
    /// </summary>
    public EmailConnection(EmailConnectionStringBuilder settings) : this(settings.ConnectionString) {
    }

    /// <summary>
    /// A non-null rtk here sends the main constructor into the explicit-key branch, which validates
    /// it through tVy.w.
    /// </summary>
    public EmailConnection(EmailConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
    }

    public EmailConnection(string connectionString) : this(connectionString, null) {
    }

    /// <summary>
    /// Cached builder; the ConnString getter sets it and ValidateLicense reads this field directly.
    /// </summary>
    internal EmailConnectionStringBuilder connString = null;

    /// <summary>
    /// Once true, ValidateLicense skips every check. Either constructor branch or ValidateLicense
    /// can set it.
    /// </summary>
    private bool rtk_pass = false;
    /// <summary>
    /// Passed by reference to tVy.w; starts at -1 until that call writes it.
    /// </summary>
    private int daysLeft = -1;

    /// <summary>
    /// Initializes a new instance of the EmailConnection class using the specified connection string containing
    /// the minimally required connection properties.  This is a convenience constructor. Please assign any
    /// other connection properties required to the build the desired connection string (ex. Password, AuthScheme, etc)
    /// </summary>
    /// <param name="connectionString">The connection string containing the minimally required connection properties.</param>
    public EmailConnection(string connectionString, string rtk) : base() {
      // D is stored first, so ConnString and the pool lookups see the string even when a license
      // branch below returns early.
      D = connectionString;

      try{
        // The case-insensitive IndexOf is a cheap prefilter; the string is only parsed into
        // entries with qI when "OEMKey" appears somewhere in it.
        if (!pH.Jn(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
          qI build_info = new qI(connectionString);
          qc entry;
          // Entries come from build_info.E() until it returns null. Only the first entry whose
          // name r matches "OEMKey" under pH.kd is examined.
          while ((entry = build_info.E()) != null) {
            if (pH.kd("OEMKey", entry.r)) {
              string key = entry.P;
              if (key != null) {
                // An accepted key sets rtk_pass and returns at once, skipping the rtk and
                // LicenseManager branches below.
                if (tVy.l(key)) {
                  rtk_pass = true;
                  return;
                }
                // A rejected key is logged with the current stack trace when a logfile property is
                // set; failures while logging are swallowed.
                if (!pH.Jn(L.GetConnectionProperty("logfile"))) {
                  try {
                    td.E(L.GetConnectionProperty("logfile")).J(0, "Error validating license: " + System.Environment.StackTrace);
                  } catch (Exception){}
                }
              }
              // The loop stops after the first OEMKey entry, whether or not its value was null or
              // accepted.
              break;
            }
          }
        }
      } catch (Exception){}
      // An explicit key is validated by tVy.w with no catch, so a failure propagates out of the
      // constructor and rtk_pass stays false.
      if (rtk != null) {
        this.rtk = rtk;
        tVy.w(13, typeof(EmailConnection), rtk, ref daysLeft);
        rtk_pass = true;
      } else if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
        lock(typeof(LicenseManager)) {
          LicenseContext prev = LicenseManager.CurrentContext;
          try {
            LicenseManager.CurrentContext = new tVX();
            LicenseManager.LockContext(licenseManagerLock);
            // Exceptions from Validate on this path are swallowed, so the object is still built;
            // rtk_pass stays false and ValidateLicense checks again later.
            LicenseManager.Validate(typeof(EmailConnection), this);
          }
          catch (Exception){}
          finally {
            // Unlocking must come before restoring the context, because LicenseManager refuses to
            // change CurrentContext while it is locked.
            LicenseManager.UnlockContext(licenseManagerLock);
            LicenseManager.CurrentContext = prev;
          }
        }
      }
      else {
        // Outside runtime mode, Validate is not caught, so a license failure makes the constructor
        // throw.
        this.lob = LicenseManager.Validate(typeof(EmailConnection), this);
      }
    }


    /// <summary>
    /// Fired whenever a new log message is available.
    /// </summary>
    public event EmailConnectionBase.XV Log {
      add { this.m += value; }
      // When the last handler is removed and a data connection exists, L.f receives a null logger.
      remove { this.m -= value; if (this.m == null && this.L != null) { this.L.f((ConnectionLogger)null); } }
    }

    /// <summary>
    /// Fired whenever there are schema changes READ from the provider.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema {
      // Handlers are kept in avx through explicit Delegate.Combine/Remove; avy below works the
      // same way for row transforms.
      add { this.avx = (SyncTransformEventHandler)Delegate.Combine(this.avx, value); }
      remove { this.avx = (SyncTransformEventHandler)Delegate.Remove(this.avx, value); }
    }

    /// <summary>
    /// Fired whenever a row has been transformed.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformRow {
      add { this.avy = (SyncTransformEventHandler)Delegate.Combine(this.avy, value); }
      remove { this.avy = (SyncTransformEventHandler)Delegate.Remove(this.avy, value); }
    }

    [Browsable(false)]
    [DefaultValue("")]
    [Category("Email")]
    [Description("Runtime license key (derived automatically from the development license).")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      get {
        // A cached non-empty key wins. Otherwise tVy.U is asked, and its result is cached even
        // when null; errors are swallowed.
        if (this.rtk != null && this.rtk.Length > 0) return this.rtk;
        try {
          int ignore = 0;
          this.rtk = tVy.U(13, typeof(EmailConnection), ref ignore);
        }
        catch (Exception){}
        // Callers get "" rather than null when no key is known.
        return this.rtk == null ? "" : this.rtk;
      }
      // Null or empty values leave the current key unchanged, and "-" clears it. For example,
      // setting "" keeps an existing key, while setting "-" nulls it so the next get asks tVy.U
      // again.
      set { if(value != null && value.Length > 0) this.rtk = value;
        if("-".Equals(value)) { this.rtk = null; }}
    }

    public bool CheckRuntimeLicense {
      // True only when tVy.B returns 0 for the current rtk.
      get { return tVy.B(13, this.rtk) == 0 ? true : false; }
    }

    internal override DbConnectionStringBuilder ConnString {
      get {
        // On first access, the builder stored in a pool entry matching D is preferred. If none
        // exists, or on any later access, D is parsed again, so a new ConnectionString is always
        // reflected.
        if (connString == null) {
          PoolEntry match = ConnectionPoolRegistry.l().x(D);
          if (match != null && match.d != null) {
            connString = (EmailConnectionStringBuilder)match.d;
          } else {
            connString = new EmailConnectionStringBuilder(D);
          }
        } else {
          connString = new EmailConnectionStringBuilder(D);
        }
        return this.connString;
      }
    }

    public override string ConnectionString {     
      // Reads through ConnString, so the getter returns the builder's rendering of the string
      // rather than the raw D.
      get { EmailConnectionStringBuilder cs = (EmailConnectionStringBuilder)this.ConnString; return cs.ConnectionString; }
      set {
        d();
        D = value;
      }
    }


    internal override DataConnectionBase DataConnection {
      get {
        // Lazy creation; reading ConnectionTimeout or Database on a fresh connection triggers
        // Initialize.
        if (L == null) {
          Initialize();
        }
        return L;
      }
    }

    public override int ConnectionTimeout {
      get { return this.DataConnection.om(); }
    }

    public override string Database {
      get { return this.DataConnection.GetCatalogName(); }
    }

    public override string DataSource {
      get { return ProviderDescription.i; }
    }

    protected override DbProviderFactory DbProviderFactory {
      get { return ProviderFactory; }
    }

    public EmailProviderFactory ProviderFactory {
      get { return EmailProviderFactory.Instance; }
    }

    public override string ServerVersion {
      get {
        return "22.0.8257.0";
      }
    }

    public override ConnectionState State {
      // Only Open or Closed is reported: Open requires a data connection to exist and L.B() to be
      // true.
      get { return this.L != null && this.L.B() ? ConnectionState.Open : ConnectionState.Closed; }
    }

    /// <summary>
    /// Routes DbConnection.BeginTransaction to the typed overload below.
    /// </summary>
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
      return this.BeginTransaction(isolationLevel);
    }

    /// <summary>
    /// Registers a custom Function that can be used in queries against Email data
    /// </summary>
    public static void RegisterFunction(IFunction function) {
      // Registration goes through the static CustomFunctions, so it is not tied to this instance.
      CustomFunctions.E(function);
    }

    public EmailTransaction BeginTransaction(IsolationLevel isolationLevel) {
      try
      {
        // A closed connection is opened implicitly first, and any failure there is wrapped too.
        if (this.State != ConnectionState.Open) {
          this.Open();
        }
        // If the provider supports local transactions, 
        // start transaction. Otherwise start sync mode
        if(this.L.kF(DbOptions.SupportTransaction, false)) {
          // With SupportTransaction (false when unset), the isolation level goes to L.R as an int
          // and L.J runs before the transaction object is made. Otherwise the transaction is
          // created without a level.
          L.R((int)isolationLevel);
          L.J();
          _transaction = new EmailTransaction(this, isolationLevel);
        }
        else {
          _transaction = new EmailTransaction(this);
        }
      }
      catch(Exception ex)
      {
        throw ProviderException.E(ex);
      }
      return _transaction;
    }

    /// <summary>
    /// Ambient System.Transactions transactions are ignored; nothing is enlisted.
    /// </summary>
    public override void EnlistTransaction(Transaction transaction) {
    }

    // No-op method as this functionality is not supported
    // in this provider.
    public override void ChangeDatabase(string databaseName) {
    }

    public override void Close() {
      try
      {
        // The open transaction is disposed before base.Close, while the connection is still
        // usable.
        if (this._transaction != null) {
          this._transaction.Dispose();
          this._transaction = null;
        }
        ConnectionState originalState = this.State;
        base.Close();
        // StateChange fires only if the state differs, so closing a closed connection raises
        // nothing.
        if (originalState != this.State) {
          this.OnStateChange(new StateChangeEventArgs(originalState, this.State));
        }
      }
      catch(Exception ex)
      {
        throw ProviderException.E(ex);
      }
    }

    protected override DbCommand CreateDbCommand() {
      // Commands start with empty text and are bound to this connection; CreateCommand below does
      // the same with a typed result.
      return new EmailCommand("", this);
    }

    /// <summary>
    /// Creates and returns an EmailCommand object associated with the EmailConnection.
    /// </summary>
    /// <returns>An EmailCommand object.</returns>
    public EmailCommand CreateCommand() {
      return new EmailCommand("", this);
    }

    public override void Open() {

      // Opening an already open connection does nothing and raises no event.
      if (this.State == ConnectionState.Open) {
        return;
      } else {
        try
        {
          // Without a pool entry for D, the property map is filled from the builder before
          // base.Open; with one, it is not refilled here.
          PoolEntry match = ConnectionPoolRegistry.l().x(D);
          if (match == null) {
            this.InitializeProperties();
          }
          ConnectionState originalState = this.State;
          base.Open();
          if (originalState != this.State) {
            this.OnStateChange(new StateChangeEventArgs(originalState, this.State));
          }
        }catch(ArgumentException) {
          // ArgumentException and DbException pass through unchanged; only other exception types
          // are wrapped.
          throw;
        }
        catch(DbException) {
          throw;
        }
        catch(Exception ex)
        {
          throw ProviderException.E(ex);
        }
      }
    }

    internal override void Initialize() {

      // Properties are filled before L is created, so L.y receives the completed awa map. Each
      // call replaces any earlier L.
      this.InitializeProperties();

      L = new EmailDataConnection(ProviderDescription.m);
      L.y(awa);
    }

    internal void ValidateLicense() {
      // Requires connString and L to be set already, since both are used directly. A key found
      // earlier is kept; the builder's RTK and then L's "rtk" are tried only while rtk is empty.
      if(! this.rtk_pass) {
        if (! string.IsNullOrEmpty(this.connString.RTK) && string.IsNullOrEmpty(this.rtk)) {
          this.rtk = this.connString.RTK;
        }
        if (string.IsNullOrEmpty(this.rtk)) {
          this.rtk = L.GetConnectionProperty("rtk");
        }
        // An accepted OEMKey passes. If pH.E matches it against "DataSync_", L.D is replaced by
        // the "TrialVersionRowsLimit" property, with the current L.D as default.
        string key = L.GetConnectionProperty("OEMKey");
        if (! pH.Jn(key)) {
          if (tVy.l(key)) {
            rtk_pass = true;
            if (pH.E(key, "DataSync_", false)) {
              L.D = L.kD("TrialVersionRowsLimit", L.D);
            }
          } else {
            string logfile = L.GetConnectionProperty("logfile");
            if (!pH.Jn(logfile)) {
              try {
                td.E(logfile).J(0, "Error validating license: " + System.Environment.StackTrace);
              } catch (Exception){}
            }
          }
        }
        // Last resort is tVy.w. On failure the message is logged when possible and the original
        // exception rethrown; rtk_pass stays false, so the next call tries again.
        if (!rtk_pass) {
          try {
            tVy.w(13, typeof(EmailConnection), rtk, ref daysLeft);
            rtk_pass = true;
          } catch (Exception e){
            string logfile = L.GetConnectionProperty("logfile");
            if (!pH.Jn(logfile)) {
              try {
                td.E(logfile).J(0, "Error validating license: " + e.Message);
              } catch (Exception){}
            }
            throw;
          }
        }
      }
    }
    public Hashtable GetLastResult() {
      return O();
    }

    public void TestConnection() {
      Q();
    }

    /// <summary>
    /// Sets the value of the specified connection property.  Does nothing if the property is not recognized by the provider.  This method can be used to set custom,
    /// undocumented properties in the provider.
    /// </summary>
    /// <param name="name">The property to be set.</param>
    /// <param name="value">The value to set.</param>
    public void SetConnectionProperty(String name, Object value) {
      // The value is always stored in awa under pH.Ji(name). Only names starting with "_modify_"
      // are also pushed to an existing L, converted to string with null becoming "". Other names
      // reach L only when it is next initialized.
      awa.x(pH.Ji(name), value);
      if (L != null && name.StartsWith("_modify_")) {
        L.SetConnectionProperty(pH.Ji(name), "" + value);
      }
    }

    public override DataTable GetSchema() {
      // The no-argument form uses the SchemaCollectionNames.h collection with no restrictions.
      return GetSchema(SchemaCollectionNames.h);
    }

    public override DataTable GetSchema(string collection) {
      return GetSchema(collection, null);
    }

    public override DataTable GetSchema(string collection, string[] restrictions) {
      try {
        return J(collection, restrictions);
      } catch(DbException) {
        throw;
      } catch(Exception ex) {
        // DbException passes through; other failures from J are wrapped by ProviderException.E.
        throw ProviderException.E(ex);
      }
    }

    /// <summary>
    /// Only for internal development use. Parses a set of key-value pairs as a command config.
    /// </summary>
    /// <param name="config">Command to run on the provider.</param>
    /// <returns>Any output generated by the command.</returns>
    public String Config(String config) {
      // The text is parsed into ConfigPairs and run by B, whose output string is returned.
      ConfigPairs state = new ConfigPairs(config);
      String output = B(state);
      return output;
    }

    public static void ClearPool(EmailConnection connection) {
      if (connection != null) {
        // Pools are keyed by the raw D string; a null connection is ignored.
        ConnectionPoolRegistry.l().ClearPool(connection.D);
      }
    }

    public static void ClearAllPools() {
      ConnectionPoolRegistry.l().ClearAll();
    }

    public object Clone() {
      // The copy gets the builder-rendered connection string and the same rtk, so it takes the
      // explicit-key license branch. The awa map, event handlers, L and any transaction are not
      // copied.
      return new EmailConnection(this.ConnectionString, rtk);
    }

    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      // Uses L directly rather than DataConnection, so a data connection must already exist
      // through Initialize or Open; null removes the definition.
      if(schemaDefinition == null) {
        L.KP(null);
      }
      else {
        L.KP(new SchemaDefinitionAdapter(schemaDefinition));
      }
    }

    public void SetSchemaDefinition(object schemaDefinition) {
      if(schemaDefinition == null) {
        L.KP(null);
      }
      else {
        // Non-interface objects are wrapped in SchemaDefinitionSource instead of
        // SchemaDefinitionAdapter.
        L.KP(new SchemaDefinitionSource(schemaDefinition));
      }
    }

    public void SetCustomLogger(object customLogger) {
      // Only stored in avw; nothing here passes it to L.
      this.avw = customLogger;
    }

    public List<SQLWarning> GetWarnings() {
      // Returns null rather than an empty list, so callers must check for null.
      return null;
    }

    public void ClearWarnings() {
    }

    /// <summary>
    /// Sets a factory used to create new instances of CData.Sql.ITokenStore 
    /// </summary>
    /// <param name="factory">the new factory</param>
    /// <exception cref="ArgumentNullException">If passed a null arguemnt</exception>
    public static void SetTokenStoreFactory(Object factory) {
      // The factory is wrapped and set through the static DataConnectionBase.K, so it applies
      // beyond this connection.
      if(factory == null) {
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      }
      DataConnectionBase.K(new TokenStoreFactoryHolder(factory));
    }
    #endregion
    #region Private Methods

    private void InitializeProperties() {
      // Values already in awa win over the connection string. For example,
      // SetConnectionProperty("Timeout", 60) before Open with Timeout=30 in the string leaves 60
      // in the map, since both use the pH.Ji key.
      EmailConnectionStringBuilder settings = (EmailConnectionStringBuilder)this.ConnString;

      // Set any unset values to their default values

      if (!this.awa.ContainsKey(pH.Ji("AutoCache"))) {
        this.awa.x(pH.Ji("AutoCache"), settings.AutoCache.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("BrowsableSchemas"))) {
        this.awa.x(pH.Ji("BrowsableSchemas"), settings.BrowsableSchemas.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("CacheConnection"))) {
        this.awa.x(pH.Ji("CacheConnection"), settings.CacheConnection.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("CacheLocation"))) {
        this.awa.x(pH.Ji("CacheLocation"), settings.CacheLocation.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("CacheMetadata"))) {
        this.awa.x(pH.Ji("CacheMetadata"), settings.CacheMetadata.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("CacheProvider"))) {
        this.awa.x(pH.Ji("CacheProvider"), settings.CacheProvider.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("CacheTolerance"))) {
        this.awa.x(pH.Ji("CacheTolerance"), settings.CacheTolerance.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ConnectionLifeTime"))) {
        this.awa.x(pH.Ji("ConnectionLifeTime"), settings.ConnectionLifeTime.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("EmailService"))) {
        this.awa.x(pH.Ji("EmailService"), settings.EmailService.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("FirewallPassword"))) {
        this.awa.x(pH.Ji("FirewallPassword"), settings.FirewallPassword.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("FirewallPort"))) {
        this.awa.x(pH.Ji("FirewallPort"), settings.FirewallPort.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("FirewallServer"))) {
        this.awa.x(pH.Ji("FirewallServer"), settings.FirewallServer.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("FirewallType"))) {
        this.awa.x(pH.Ji("FirewallType"), settings.FirewallType.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("FirewallUser"))) {
        this.awa.x(pH.Ji("FirewallUser"), settings.FirewallUser.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("IncludeMessage"))) {
        this.awa.x(pH.Ji("IncludeMessage"), settings.IncludeMessage.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("IsHTML"))) {
        this.awa.x(pH.Ji("IsHTML"), settings.IsHTML.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("KeepAlive"))) {
        this.awa.x(pH.Ji("KeepAlive"), settings.KeepAlive.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ListMailboxes"))) {
        this.awa.x(pH.Ji("ListMailboxes"), settings.ListMailboxes.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Location"))) {
        this.awa.x(pH.Ji("Location"), settings.Location.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Logfile"))) {
        this.awa.x(pH.Ji("Logfile"), settings.Logfile.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("LogModules"))) {
        this.awa.x(pH.Ji("LogModules"), settings.LogModules.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("MaxItems"))) {
        this.awa.x(pH.Ji("MaxItems"), settings.MaxItems.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("MaxLogFileCount"))) {
        this.awa.x(pH.Ji("MaxLogFileCount"), settings.MaxLogFileCount.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("MaxLogFileSize"))) {
        this.awa.x(pH.Ji("MaxLogFileSize"), settings.MaxLogFileSize.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("MaxRows"))) {
        this.awa.x(pH.Ji("MaxRows"), settings.MaxRows.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("MessageCharset"))) {
        this.awa.x(pH.Ji("MessageCharset"), settings.MessageCharset.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Offline"))) {
        this.awa.x(pH.Ji("Offline"), settings.Offline.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Other"))) {
        this.awa.x(pH.Ji("Other"), settings.Other.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Password"))) {
        this.awa.x(pH.Ji("Password"), settings.Password.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("PoolIdleTimeout"))) {
        this.awa.x(pH.Ji("PoolIdleTimeout"), settings.PoolIdleTimeout.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("PoolMaxSize"))) {
        this.awa.x(pH.Ji("PoolMaxSize"), settings.PoolMaxSize.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("PoolMinSize"))) {
        this.awa.x(pH.Ji("PoolMinSize"), settings.PoolMinSize.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("PoolWaitTime"))) {
        this.awa.x(pH.Ji("PoolWaitTime"), settings.PoolWaitTime.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Port"))) {
        this.awa.x(pH.Ji("Port"), settings.Port.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Protocol"))) {
        this.awa.x(pH.Ji("Protocol"), settings.Protocol.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyAuthScheme"))) {
        this.awa.x(pH.Ji("ProxyAuthScheme"), settings.ProxyAuthScheme.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyAutoDetect"))) {
        this.awa.x(pH.Ji("ProxyAutoDetect"), settings.ProxyAutoDetect.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyExceptions"))) {
        this.awa.x(pH.Ji("ProxyExceptions"), settings.ProxyExceptions.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyPassword"))) {
        this.awa.x(pH.Ji("ProxyPassword"), settings.ProxyPassword.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyPort"))) {
        this.awa.x(pH.Ji("ProxyPort"), settings.ProxyPort.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyServer"))) {
        this.awa.x(pH.Ji("ProxyServer"), settings.ProxyServer.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxySSLType"))) {
        this.awa.x(pH.Ji("ProxySSLType"), settings.ProxySSLType.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("ProxyUser"))) {
        this.awa.x(pH.Ji("ProxyUser"), settings.ProxyUser.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("PseudoColumns"))) {
        this.awa.x(pH.Ji("PseudoColumns"), settings.PseudoColumns.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Readonly"))) {
        this.awa.x(pH.Ji("Readonly"), settings.Readonly.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("RTK"))) {
        this.awa.x(pH.Ji("RTK"), settings.RTK.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Server"))) {
        this.awa.x(pH.Ji("Server"), settings.Server.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("SMTPPort"))) {
        this.awa.x(pH.Ji("SMTPPort"), settings.SMTPPort.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("SMTPServer"))) {
        this.awa.x(pH.Ji("SMTPServer"), settings.SMTPServer.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("SSLMode"))) {
        this.awa.x(pH.Ji("SSLMode"), settings.SSLMode.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("SSLServerCert"))) {
        this.awa.x(pH.Ji("SSLServerCert"), settings.SSLServerCert.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Tables"))) {
        this.awa.x(pH.Ji("Tables"), settings.Tables.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Timeout"))) {
        this.awa.x(pH.Ji("Timeout"), settings.Timeout.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("UIDMode"))) {
        this.awa.x(pH.Ji("UIDMode"), settings.UIDMode.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("UseConnectionPooling"))) {
        this.awa.x(pH.Ji("UseConnectionPooling"), settings.UseConnectionPooling.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("User"))) {
        this.awa.x(pH.Ji("User"), settings.User.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Verbosity"))) {
        this.awa.x(pH.Ji("Verbosity"), settings.Verbosity.ToString());
      }
      if (!this.awa.ContainsKey(pH.Ji("Views"))) {
        this.awa.x(pH.Ji("Views"), settings.Views.ToString());
      }
      // Undocumented properties overwrite existing entries unconditionally, unlike the defaults
      // above.
      foreach (KeyValuePair<string, string> kvp in settings.UndocumentedProperties) {
        this.awa.x(pH.Ji(kvp.Key), kvp.Value);
      }
    }
    #endregion
  }
  /// <summary>
  /// LicenseManager uses this provider for EmailConnection through the LicenseProvider attribute.
  /// At runtime, a saved key builds a tVI from its bytes in Encoding.Default with a trailing "\0"
  /// appended, and is copied into the instance's RuntimeLicense. Otherwise a key from tVy.U is
  /// recorded as the saved key, and an empty tVI is returned. A null context returns null.
  /// </summary>
  internal sealed class EmailConnectionExtraValues : LicenseProvider {

    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
      int ignore = 0;
      tVI license = null;
      if (null == context) {
        return null;
      } else if (context.UsageMode == LicenseUsageMode.Runtime) {
        string saved = null;
        try {
          saved = context.GetSavedLicenseKey(type, null);
        }
        catch (Exception){}
        if (saved != null) {
          license = new tVI(System.Text.Encoding.Default.GetBytes(string.Concat(saved, "\0")));
          // The cast assumes instance is an EmailConnection and throws InvalidCastException for
          // any other type.
          EmailConnection conn = (EmailConnection)instance;
          conn.RuntimeLicense = saved;
        }
        if (license != null) {
          return license;
        }
      }
      if (license == null) {
        string gen = null;
        try {
          // Reached at design time, or at runtime when no saved key was found; generator errors
          // are swallowed and nothing is saved.
          gen = tVy.U(1, type, ref ignore);
        }
        catch (Exception){}
        if (gen != null) {
          context.SetSavedLicenseKey(type, gen);
        }
      }
      return new tVI(null);
    }
  }

  [ComVisible(false)]
  public class AboutEmailConnectionTypeEditor : tVV {
    /// <summary>
    /// Editing the About property hands straight to the inherited w with 0 and returns its result.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      object ignore = w(0, context, provider, value);
      return ignore;
    }
  }

}

namespace reo220X {
  /// <summary>
  /// Adapts a caller's ISchemaDefinition to ISchemaSource. With a null delegate, jW returns an
  /// empty HjB and mP returns null. Otherwise ListSchemas must return an HjB&lt;string&gt;, or the
  /// cast throws InvalidCastException.
  /// </summary>
  internal class SchemaDefinitionAdapter : ISchemaSource {
    private System.Data.CData.Email.ISchemaDefinition delegate_;
    public SchemaDefinitionAdapter(System.Data.CData.Email.ISchemaDefinition schemaDefinition) {
      delegate_ = schemaDefinition;
    }
    public HjB<string> jW() {
      if(delegate_ == null) {
        return new HjB<string>();
      }
      return (HjB<string>)delegate_.ListSchemas();
    }
    public string mP(string schema) {
      if(delegate_ == null) {
        return null;
      }
      return delegate_.GetSchema(schema);
    }
  }
}
