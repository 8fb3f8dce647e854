/*
 * Implements an ADO.NET connection on top of a data connection object kept in ahb. The
 * constructors store the raw connection string in ahc and record license state. ConnString turns
 * ahc into an ActCRMConnectionStringBuilder, and InitializeProperties copies every builder option
 * into the property map ahd unless that key is already there. Initialize creates ahb and hands it
 * ahd; DataConnection calls it lazily, and Open fills ahd first when no pooled entry matches ahc.
 * Y runs the key check once per connection and sets rtk_pass so later calls skip it. Transactions,
 * schema calls and settings all go through the same ahb, and Close disposes the last begun
 * transaction before the base close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
#pragma warning disable 1591

namespace System.Data.CData.ActCRM
{
  [System.ComponentModel.ToolboxItem("System.Data.CData.ActCRM.ActCRMConnectionToolboxItem, System.Data.CData.ActCRM.Designer, Version=22.0.0.0, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [System.ComponentModel.Designer("System.Data.CData.ActCRM.ActCRMConnectionDesigner, System.Data.CData.ActCRM.Designer, Version=22.0.0.0, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class ActCRMConnection : ft220W.kp, IDbConnection, IDisposable, ICloneable
  {
    /// <summary>
    /// Builder cache: set on the first ConnString read, either from a pooled entry for ahc or
    /// parsed from ahc.
    /// </summary>
    internal ActCRMConnectionStringBuilder connString;
    private static readonly object licenseManagerLock;
    
    
    /// <summary>
    /// Runs once per AppDomain, before the first instance or static member of this class is used.
    /// </summary>
    static ActCRMConnection()
    {
      licenseManagerLock = new object();
      ft220W.oCT.E("en");
    }

    /// <summary>
    /// Chains with an empty string, so ahc becomes "" and the OEMKey scan is skipped because
    /// IndexOf finds nothing.
    /// </summary>
    public ActCRMConnection()
      : this("")
    {
    }

    ~ActCRMConnection() { }

    /// <summary>
    /// Only the builder's ConnectionString text is kept, not the builder object, so later edits to
    /// the builder do not reach this connection. A null builder throws NullReferenceException
    /// before any chained constructor runs.
    /// </summary>
    public ActCRMConnection(ActCRMConnectionStringBuilder settings)
      : this(settings.ConnectionString, null)
    {
    }

    public ActCRMConnection(ActCRMConnectionStringBuilder settings, string rtk)
      : this(settings.ConnectionString, rtk)
    {
    }

    public ActCRMConnection(string connectionString)
      : this(connectionString, null)
    {
    }

    /// <summary>
    /// Starts at -1 and is passed by reference to ft220W.Tzg.A at both key checks.
    /// </summary>
    int daysLeft = -1;

    /// <summary>
    /// ahc is assigned before the try, so ConnString can still parse the string even if the scan
    /// below throws. Every exception inside the try, including one from a null connectionString, is
    /// swallowed.
    /// </summary>
    public ActCRMConnection(string connectionString, string rtk)
    {
      ahc = connectionString;
      try
      {
        // The single & evaluates both operands. The case-insensitive IndexOf means "oemkey=" also
        // starts the scan.
        if (!ft220W.oCm.Ah(connectionString) & (connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1))
        {
          var connParser = new ft220W.oNh(connectionString);
          ft220W.oNT part;
          // Walks the parsed key/value parts until the parser returns null.
          while ((part = connParser.k()) != null)
          {
            if (ft220W.oCm.VU("OEMKey", part.Y))
            {
              string value = part.X;
              // A null value ends the scan without setting rtk_pass, so any rtk argument is still
              // handled below.
              if (value == null)
              {
                break;
              }

              // On success the method returns at once, so a passed rtk is never stored or checked
              // and this.rtk stays null.
              if (ft220W.Tzg.i(value))
              {
                rtk_pass = true;
                return;
              }
              else
              {
                // The failure is logged only when the logfile property is non-empty, and a failed
                // log write is ignored.
                if (!ft220W.oCm.Ah(ahb.GetConnectionProperty("logfile")))
                  try
                  {
                    ft220W.oJk.j(ahb.GetConnectionProperty("logfile")).j(0, "Error validating license: " + Environment.StackTrace);
                  }
                  catch (Exception)
                  {
                  }
                // Only the first matching OEMKey part is considered.
                break;
              }
            }
          }
        }
      }
      catch (Exception)
      {
      }
      // Reached when the OEMKey branch did not return. This call sits outside the try, so an
      // exception from ft220W.Tzg.A propagates out of the constructor and rtk_pass stays false.
      if (rtk != null)
      {
        this.rtk = rtk;
        ft220W.Tzg.A(13, typeof(ActCRMConnection), rtk, ref daysLeft);
        rtk_pass = true;
        return;
      }
    }

    /// <summary>
    /// Handlers are combined into j. When a removal leaves j empty and a data connection exists,
    /// ahb.j(null) is called.
    /// </summary>
    public event ft220W.kp.Iy Log
    {
      add
      {
        j += value;
      }
      remove
      {
        j -= value;
        if (j == null & ahb != null)
          ahb.j(null);
      }
    }

    /// <summary>
    /// Schema handlers accumulate in aha. Delegate.Remove leaves the list unchanged when the
    /// handler is not in it.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema
    {
      add
      {
        aha = (SyncTransformEventHandler)Delegate.Combine(aha, value);
      }
      remove
      {
        aha = (SyncTransformEventHandler)Delegate.Remove(aha, value);
      }
    }

    /// <summary>
    /// Row handlers are kept in S, in the same way that schema handlers are kept in aha.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformRow
    {
      add
      {
        S = (SyncTransformEventHandler)Delegate.Combine(S, value);
      }
      remove
      {
        S = (SyncTransformEventHandler)Delegate.Remove(S, value);
      }
    }

    /// <summary>
    /// Key from the constructor, the RuntimeLicense setter, the builder's RTK or the "rtk"
    /// connection property. Y fills it in that order of preference.
    /// </summary>
    string rtk;

    [System.ComponentModel.Description("Runtime license key (derived automatically from the development license).")]
    [System.ComponentModel.Category("ActCRM")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(false)]
    public string RuntimeLicense
    {
      // A non-empty cached key is returned as is. Otherwise ft220W.Tzg.n is asked once, its
      // exceptions are ignored, and a non-null result is cached. With no result the getter returns
      // "" rather than null.
      get
      {
        if ((rtk != null) && (rtk.Length > 0))
        {
          return rtk;
        }
        try
        {
          int type = 0;
          rtk = ft220W.Tzg.n(13, typeof(ActCRMConnection), ref type);
        }
        catch (Exception)
        {
        }

        if (rtk != null)
        {
          return rtk;
        }
        return "";
      }
      set
      {
        // Null or empty values are ignored, so assigning "" keeps the current key. Assigning "-"
        // is first stored and then cleared to null, so the next get queries ft220W.Tzg.n again.
        if ((value != null) && (value.Length > 0))
        {
          rtk = value;
        }
        if ("-".Equals(value))
        {
          rtk = null;
        }
      }
    }

    public bool CheckRuntimeLicense
    {
      get
      {
        // Reads the rtk field directly, so unlike the RuntimeLicense getter it never triggers a
        // lookup. It is true only when ft220W.Tzg.L returns 0.
        if (ft220W.Tzg.L(13, rtk) == 0)
          return true;
        return false;
      }
    }

    /// <summary>
    /// Once true, Y returns without checking anything.
    /// </summary>
    bool rtk_pass;

    internal override DbConnectionStringBuilder ConnString
    {
      get
      {
        // On the first read, a pooled entry for ahc whose dir is non-null supplies the builder;
        // otherwise ahc is parsed.
        if (connString == null)
        {
          var pair = ft220W.olI.k().G(ahc);
          if (pair != null && pair.dir != null)
          {
            connString = (ActCRMConnectionStringBuilder)pair.dir;
            return connString;
          }
          connString = new ActCRMConnectionStringBuilder(ahc);
          return connString;
        }
        // After the first read, each read parses ahc again, so the result always reflects the
        // latest ConnectionString assignment.
        connString = new ActCRMConnectionStringBuilder(ahc);
        return connString;
      }
    }
    
    
    public override string ConnectionString
    {
      get
      {
        // Returns the builder's text, which can differ in quoting or key order from what was
        // assigned.
        return ((ActCRMConnectionStringBuilder)ConnString).ConnectionString;
      }
      set
      {
        // i() runs before ahc changes. The new value is only parsed on the next ConnString read.
        i();
        ahc = value;
      }
    }

    internal override ft220W.oXN DataConnection
    {
      get
      {
        // First access creates the data connection, so reading ConnectionTimeout, Database or a
        // schema definition on a closed connection builds ahb and fills ahd.
        if (ahb == null)
        {
          Initialize();
        }

        return ahb;
      }
    }
   
    public override int ConnectionTimeout
    {
      get
      {
        return DataConnection.VI();
      }
    }

    public override string Database
    {
      get
      {
        return DataConnection.GetCatalogName();
      }
    }
    
    
    

    public override string DataSource
    {
      get
      {
        return ft220W.Tzv.A;
      }
    }
    
    
    

    private ActCRMTransaction _transaction;

    protected override DbProviderFactory DbProviderFactory
    {
      get
      {
        return ProviderFactory;
      }
    }

    
    
    /// <summary>
    /// Every connection returns the same ActCRMProviderFactory.Instance.
    /// </summary>
    public ActCRMProviderFactory ProviderFactory
    {
      get
      {
        return ActCRMProviderFactory.Instance;
      }
    }

    public override string ServerVersion
    {
      get
      {
        return "22.0.8257.0";
      }
    }

    public override ConnectionState State
    {
      get
      {
        // Uses the field rather than DataConnection, so checking State never creates ahb. It is
        // Closed until ahb exists and ahb.C() returns true.
        if (ahb == null || !ahb.C())
          return ConnectionState.Closed;
        else
          return ConnectionState.Open;
      }
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      return BeginTransaction(isolationLevel);
    }

    /// <summary>
    /// Static: the function is passed to ft220W.ozs.B and is not tied to any connection instance.
    /// </summary>
    public static void RegisterFunction(global::EvdeFen.Sql.IFunction function)
    {
      ft220W.ozs.B(function);
    }

    public ActCRMTransaction BeginTransaction(IsolationLevel isolationLevel)
    {
      try
      {
        // Opens on demand, so calling BeginTransaction on a closed connection also opens it.
        if (State != ConnectionState.Open)
        {
          Open();
        }

        // When ahb.Np reports SupportTransaction, the isolation level is passed to ahb as its
        // integer value and ahb.UC() runs before the transaction object is made. Otherwise a
        // transaction without a level is returned.
        if (ahb.Np(global::EvdeFen.Sql.DbOptions.SupportTransaction, false))
        {
          ahb.B((int)isolationLevel);
          ahb.UC();
          // Overwrites any earlier transaction reference, so Close disposes only the most recent
          // one.
          _transaction = new ActCRMTransaction(this, isolationLevel);
        }
        else
        {
          _transaction = new ActCRMTransaction(this);
        }
      }
      catch (Exception ex)
      {
        // Every failure, including one from Open, is rethrown as the exception built by
        // ProviderMessages.i.
        throw ft220W.ProviderMessages.i(ex);
      }
      return _transaction;
    }
    
    public override void EnlistTransaction(System.Transactions.Transaction transaction)
    {
      
    }
    
    public override void ChangeDatabase(string databaseName)
    {
      
    }
    
    public override void Close()
    {
      try
      {
        // The pending transaction is disposed and dropped before the base close, so none stays
        // attached to the closed connection.
        if (_transaction != null)
        {
          _transaction.Dispose();
          _transaction = null;
        }

        ConnectionState originalState = State;
        base.Close();
        // StateChange fires only on a real change, so closing an already closed connection raises
        // nothing.
        if (originalState != State)
          OnStateChange(new StateChangeEventArgs(originalState, State));
      }
      catch (Exception ex)
      {
        throw ft220W.ProviderMessages.i(ex);
      }
    }

    protected override DbCommand CreateDbCommand()
    {
      // Empty command text; the caller sets CommandText before executing.
      return new ActCRMCommand("", this);
    }

    public ActCRMCommand CreateCommand()
    {
      return new ActCRMCommand("", this);
    }

    public override void Open()
    {
      // Returns early without raising StateChange when the connection is already open.
      if (State == ConnectionState.Open)
        return;

      try
      {
        // When the pool has no entry for ahc, ahd is filled from the builder before base.Open. A
        // pooled connection skips this step.
        var pair = ft220W.olI.k().G(ahc);
        if (pair == null)
        {
          InitializeProperties();
        }
        
        ConnectionState originalState = State;
        base.Open();
        if (originalState != State)
          OnStateChange(new StateChangeEventArgs(originalState, State));
      }
      catch (ArgumentException)
      {
        // ArgumentException and DbException pass through unchanged. Any other exception is wrapped
        // by ProviderMessages.i.
        throw;
      }
      catch (DbException)
      {
        throw;
      }
      catch (Exception ex)
      {
        throw ft220W.ProviderMessages.i(ex);
      }
    }

    internal override void Initialize()
    {
      // ahd must be filled before the new data connection receives it through m. Calling
      // Initialize again replaces ahb with a fresh instance.
      InitializeProperties();
      ahb = new ft220W.ActCRMDataConnection(ft220W.Tzv.S);
      ahb.m(ahd);
    }

    /// <summary>
    /// Requires connString and ahb to be set already: it reads both fields directly and throws
    /// NullReferenceException if either is null.
    /// </summary>
    internal void Y()
    {
      if (!rtk_pass)
      {
        // Key precedence: a key already in rtk wins, then the builder's RTK, then the "rtk"
        // connection property.
        if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk))
        {
          rtk = connString.RTK;
        }
        if (string.IsNullOrEmpty(rtk))
        {
          rtk = ahb.GetConnectionProperty("rtk");
        }

        string oEMKey = ahb.GetConnectionProperty("OEMKey");
        if (!ft220W.oCm.Ah(oEMKey))
        {
          if (ft220W.Tzg.i(oEMKey))
          {
            rtk_pass = true;
            // When ft220W.oCm.G matches the key against "DataSync_", ahb.U is replaced by
            // ahb.NM("TrialVersionRowsLimit", ahb.U).
            if (ft220W.oCm.G(oEMKey, "DataSync_", false))
            {
              ahb.U = ahb.NM("TrialVersionRowsLimit", ahb.U);
            }
          }
          else
          {
            string logFile = ahb.GetConnectionProperty("logfile");
            if (!ft220W.oCm.Ah(logFile))
            {
              try
              {
                ft220W.oJk.j(logFile).j(0, "Error validating license: " + Environment.StackTrace);
              }
              catch (Exception)
              {
              }
            }
          }
        }
        // Runs unless the OEMKey path already passed. If it throws, the error is written to the
        // logfile when one is set and the exception is rethrown with rtk_pass still false, so the
        // next call checks again.
        if (!rtk_pass)
        {
          try
          {
            ft220W.Tzg.A(13, typeof(ActCRMConnection), rtk, ref daysLeft);
            rtk_pass = true;
          }
          catch (Exception e)
          {
            string logFile = ahb.GetConnectionProperty("logfile");
            if (!ft220W.oCm.Ah(logFile))
            {
              try
              {
                ft220W.oJk.j(logFile).j(0, "Error validating license: " + e.Message);
              }
              catch (Exception)
              {
              }
            }
            throw;
          }
        }
      }
    }

    public System.Collections.Hashtable GetLastResult()
    {
      return O();
    }

    public void TestConnection()
    {
      s();
    }

    /// <summary>
    /// The value always goes into ahd. InitializeProperties skips keys already present, so calling
    /// SetConnectionProperty("Timeout", "30") before Open keeps 30 even if the string holds
    /// Timeout=60.
    /// </summary>
    public void SetConnectionProperty(string name, object value)
    {
      ahd.i(ft220W.oCm.fB(name), value);

      // The StartsWith check is case-sensitive. Names beginning with "_modify_" are also pushed to
      // an existing data connection as text, and a null value becomes "" through the string
      // concatenation.
      if (ahb != null && name.StartsWith("_modify_"))
      {
        ahb.SetConnectionProperty(ft220W.oCm.fB(name), "" + value);
      }
    }

    public override DataTable GetSchema()
    {
      // The no-argument form requests the collection named by ft220W.opv.b with no restrictions.
      return GetSchema(ft220W.opv.b);
    }
    
    public override DataTable GetSchema(string collection)
    {
      return GetSchema(collection, null);
    }

    /// <summary>
    /// DbException passes through unchanged; any other failure is wrapped by ProviderMessages.i.
    /// </summary>
    public override DataTable GetSchema(string collection, string[] restrictions)
    {
      try
      {
        return k(collection, restrictions);
      }
      catch (DbException)
      {
        throw;
      }
      catch (Exception ex)
      {
        throw ft220W.ProviderMessages.i(ex);
      }
    }

    public string Config(string config)
    {
      // The text is wrapped in a ConfigStatement and its result is returned as a string.
      ft220W.ConfigStatement configStatement = new ft220W.ConfigStatement(config);
      return u(configStatement);
    }

    public static void ClearPool(ActCRMConnection connection)
    {
      // A null connection is ignored. Otherwise the pool is cleared by the connection's raw string
      // in ahc.
      if (connection != null)
      {
        ft220W.olI.k().ClearPool(connection.ahc);
      }
    }

    public static void ClearAllPools()
    {
      ft220W.olI.k().ClearAll();
    }

    public object Clone()
    {
      // The clone is built from the builder-formatted ConnectionString and the rtk field, so its
      // constructor repeats the OEMKey scan. Values added only through SetConnectionProperty are
      // not carried over.
      return new ActCRMConnection(ConnectionString, rtk);
    }

    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition)
    {
      // Null clears the definition. A non-null value is wrapped in ft220W.TzB. A null literal
      // resolves to this overload, because ISchemaDefinition is more specific than object.
      if (schemaDefinition == null)
      {
        DataConnection.k(null);
      }
      else
      {
        DataConnection.k(new ft220W.TzB(schemaDefinition));
      }
    }

    public void SetSchemaDefinition(object schemaDefinition)
    {
      // Object overload: a non-null value is wrapped in ft220W.TFp. Both overloads go through
      // DataConnection and so create ahb if needed.
      if (schemaDefinition == null)
      {
        DataConnection.k(null);
      }
      else
      {
        DataConnection.k(new ft220W.TFp(schemaDefinition));
      }      
    }  

    public void SetCustomLogger(object customLogger)
    {
      // Only stores the object in agz.
      agz = customLogger;
    }

    public List<global::EvdeFen.Sql.SQLWarning> GetWarnings()
    {
      return null;
    }

    public void ClearWarnings()
    {
    }

    public static void SetTokenStoreFactory(object factory)
    {
      // Null is rejected before anything is registered. The factory is set through the static
      // ft220W.oXN.R, not on an instance.
      if (factory == null)
      {
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      }
      ft220W.oXN.R(new ft220W.omz(factory));
    }

    private void InitializeProperties()
    {
      // Reads ConnString, so the options come from the latest ahc or from the pooled builder.
      ActCRMConnectionStringBuilder connectionOptions = (ActCRMConnectionStringBuilder)ConnString;
      // Each option is stored as its ToString() text, and only when its key is absent, so values
      // already in ahd take precedence over the builder.
      if (!ahd.ContainsKey(ft220W.oCm.fB("ActCloudName")))
      {
        ahd.i(ft220W.oCm.fB("ActCloudName"), connectionOptions.ActCloudName.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ActDatabase")))
      {
        ahd.i(ft220W.oCm.fB("ActDatabase"), connectionOptions.ActDatabase.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("AutoCache")))
      {
        ahd.i(ft220W.oCm.fB("AutoCache"), connectionOptions.AutoCache.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("BrowsableSchemas")))
      {
        ahd.i(ft220W.oCm.fB("BrowsableSchemas"), connectionOptions.BrowsableSchemas.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("CacheConnection")))
      {
        ahd.i(ft220W.oCm.fB("CacheConnection"), connectionOptions.CacheConnection.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("CacheLocation")))
      {
        ahd.i(ft220W.oCm.fB("CacheLocation"), connectionOptions.CacheLocation.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("CacheMetadata")))
      {
        ahd.i(ft220W.oCm.fB("CacheMetadata"), connectionOptions.CacheMetadata.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("CacheProvider")))
      {
        ahd.i(ft220W.oCm.fB("CacheProvider"), connectionOptions.CacheProvider.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("CacheTolerance")))
      {
        ahd.i(ft220W.oCm.fB("CacheTolerance"), connectionOptions.CacheTolerance.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ConnectionLifeTime")))
      {
        ahd.i(ft220W.oCm.fB("ConnectionLifeTime"), connectionOptions.ConnectionLifeTime.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("FirewallPassword")))
      {
        ahd.i(ft220W.oCm.fB("FirewallPassword"), connectionOptions.FirewallPassword.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("FirewallPort")))
      {
        ahd.i(ft220W.oCm.fB("FirewallPort"), connectionOptions.FirewallPort.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("FirewallServer")))
      {
        ahd.i(ft220W.oCm.fB("FirewallServer"), connectionOptions.FirewallServer.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("FirewallType")))
      {
        ahd.i(ft220W.oCm.fB("FirewallType"), connectionOptions.FirewallType.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("FirewallUser")))
      {
        ahd.i(ft220W.oCm.fB("FirewallUser"), connectionOptions.FirewallUser.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("IncludeCustomFields")))
      {
        ahd.i(ft220W.oCm.fB("IncludeCustomFields"), connectionOptions.IncludeCustomFields.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Location")))
      {
        ahd.i(ft220W.oCm.fB("Location"), connectionOptions.Location.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Logfile")))
      {
        ahd.i(ft220W.oCm.fB("Logfile"), connectionOptions.Logfile.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("LogModules")))
      {
        ahd.i(ft220W.oCm.fB("LogModules"), connectionOptions.LogModules.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("MaxLogFileCount")))
      {
        ahd.i(ft220W.oCm.fB("MaxLogFileCount"), connectionOptions.MaxLogFileCount.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("MaxLogFileSize")))
      {
        ahd.i(ft220W.oCm.fB("MaxLogFileSize"), connectionOptions.MaxLogFileSize.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("MaxRows")))
      {
        ahd.i(ft220W.oCm.fB("MaxRows"), connectionOptions.MaxRows.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Offline")))
      {
        ahd.i(ft220W.oCm.fB("Offline"), connectionOptions.Offline.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Other")))
      {
        ahd.i(ft220W.oCm.fB("Other"), connectionOptions.Other.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Pagesize")))
      {
        ahd.i(ft220W.oCm.fB("Pagesize"), connectionOptions.Pagesize.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Password")))
      {
        ahd.i(ft220W.oCm.fB("Password"), connectionOptions.Password.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("PoolIdleTimeout")))
      {
        ahd.i(ft220W.oCm.fB("PoolIdleTimeout"), connectionOptions.PoolIdleTimeout.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("PoolMaxSize")))
      {
        ahd.i(ft220W.oCm.fB("PoolMaxSize"), connectionOptions.PoolMaxSize.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("PoolMinSize")))
      {
        ahd.i(ft220W.oCm.fB("PoolMinSize"), connectionOptions.PoolMinSize.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("PoolWaitTime")))
      {
        ahd.i(ft220W.oCm.fB("PoolWaitTime"), connectionOptions.PoolWaitTime.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyAuthScheme")))
      {
        ahd.i(ft220W.oCm.fB("ProxyAuthScheme"), connectionOptions.ProxyAuthScheme.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyAutoDetect")))
      {
        ahd.i(ft220W.oCm.fB("ProxyAutoDetect"), connectionOptions.ProxyAutoDetect.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyExceptions")))
      {
        ahd.i(ft220W.oCm.fB("ProxyExceptions"), connectionOptions.ProxyExceptions.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyPassword")))
      {
        ahd.i(ft220W.oCm.fB("ProxyPassword"), connectionOptions.ProxyPassword.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyPort")))
      {
        ahd.i(ft220W.oCm.fB("ProxyPort"), connectionOptions.ProxyPort.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyServer")))
      {
        ahd.i(ft220W.oCm.fB("ProxyServer"), connectionOptions.ProxyServer.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxySSLType")))
      {
        ahd.i(ft220W.oCm.fB("ProxySSLType"), connectionOptions.ProxySSLType.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("ProxyUser")))
      {
        ahd.i(ft220W.oCm.fB("ProxyUser"), connectionOptions.ProxyUser.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("PseudoColumns")))
      {
        ahd.i(ft220W.oCm.fB("PseudoColumns"), connectionOptions.PseudoColumns.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Readonly")))
      {
        ahd.i(ft220W.oCm.fB("Readonly"), connectionOptions.Readonly.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("RowScanDepth")))
      {
        ahd.i(ft220W.oCm.fB("RowScanDepth"), connectionOptions.RowScanDepth.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("RTK")))
      {
        ahd.i(ft220W.oCm.fB("RTK"), connectionOptions.RTK.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("SSLServerCert")))
      {
        ahd.i(ft220W.oCm.fB("SSLServerCert"), connectionOptions.SSLServerCert.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Tables")))
      {
        ahd.i(ft220W.oCm.fB("Tables"), connectionOptions.Tables.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Timeout")))
      {
        ahd.i(ft220W.oCm.fB("Timeout"), connectionOptions.Timeout.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("TypeDetectionScheme")))
      {
        ahd.i(ft220W.oCm.fB("TypeDetectionScheme"), connectionOptions.TypeDetectionScheme.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("URL")))
      {
        ahd.i(ft220W.oCm.fB("URL"), connectionOptions.URL.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("UseConnectionPooling")))
      {
        ahd.i(ft220W.oCm.fB("UseConnectionPooling"), connectionOptions.UseConnectionPooling.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("User")))
      {
        ahd.i(ft220W.oCm.fB("User"), connectionOptions.User.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Verbosity")))
      {
        ahd.i(ft220W.oCm.fB("Verbosity"), connectionOptions.Verbosity.ToString());
      }
      if (!ahd.ContainsKey(ft220W.oCm.fB("Views")))
      {
        ahd.i(ft220W.oCm.fB("Views"), connectionOptions.Views.ToString());
      }
      // Extra builder properties are added without the presence check applied to the named options
      // above.
      foreach (KeyValuePair<string, string> pair in connectionOptions.UndocumentedProperties)
      {
        ahd.i(ft220W.oCm.fB(pair.Key), pair.Value);
      }
    }
  }
}
#pragma warning restore 1591
