/*
 * Provides an ADO.NET connection to Azure Table Storage on top of ConnectionBase. It keeps the raw
 * connection string, runs license checks when constructed, and runs them again through
 * ValidateLicense. It creates the engine context v lazily, and commands, schema calls and
 * transactions all work through that context. Settings come from a connection string builder,
 * taken from the pool's cached result when there is one, and InitializeProperties copies them into
 * connectionProperties unless a caller already set that key. Open, Close and BeginTransaction wrap
 * unexpected exceptions through ErrorFactory.W, and Open and Close raise StateChange only when the
 * state really changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Threading;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Transactions;
using EvdeFen.Sql;
using App.Cryptography;

namespace System.Data.CData.AzureTables  {
	/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/AzureTablesConnection/*' />
	[Designer("System.Data.CData.AzureTables.AzureTablesConnectionDesigner, System.Data.CData.AzureTables.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [ToolboxItem("System.Data.CData.AzureTables.AzureTablesConnectionToolboxItem, System.Data.CData.AzureTables.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]	[LicenseProviderAttribute(typeof(AzureTablesConnectionExtraValues))]
	public class AzureTablesConnection : ConnectionBase, IDbConnection, IDisposable, ICloneable {
		/// <summary>
		/// Runtime license key. It is set by the rtk constructor argument or the RuntimeLicense
		/// setter, and filled lazily by the RuntimeLicense getter. If it is still empty,
		/// ValidateLicense fills it from the connection string's RTK or from the context's "rtk"
		/// property.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Most recent transaction from BeginTransaction; Close disposes it and sets it back to
		/// null before closing the base connection.
		/// </summary>
		private AzureTablesTransaction _transaction = null;
		/// <summary>
		/// Keeps the License returned by LicenseManager.Validate when the usage mode is not
		/// Runtime; it stays null on the runtime path.
		/// </summary>
		System.ComponentModel.License lob = null;
		/// <summary>
		/// Static key given to LockContext and UnlockContext, so the lock taken in the constructor
		/// is released with the same object.
		/// </summary>
		static readonly object licenseManagerLock = new object();
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/About/*' />
		[ParenthesizePropertyName(true), Description("Information about the component. Click to visit the product web page."), DefaultValue("CData ADO.NET Provider for Azure Table Storage 2022 - www.vendor.example"), Editor(typeof(AboutAzureTablesConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string About { get { return "CData ADO.NET Provider for Azure Table Storage 2022 [Build 8398]"; } set { } }

		/// <summary>
		/// Runs once, before the first instance is created or any static member is used, and calls
		/// Localizer with "en".
		/// </summary>
		static AzureTablesConnection() {
			Localizer.Nh("en");
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ctor/*' />
		public AzureTablesConnection() : this("") {
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ctor2/*' />
		public AzureTablesConnection(AzureTablesConnectionStringBuilder settings) : this(settings.ConnectionString, null) {
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ctor3/*' />
		public AzureTablesConnection(AzureTablesConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ctor4/*' />
		public AzureTablesConnection(string connectionString) : this(connectionString, null) {
    
		}
    /// <summary>
    /// Builder cache behind ConnString; the first read may take the pooled builder, and each later
    /// read replaces it with a newly parsed one.
    /// </summary>
    internal AzureTablesConnectionStringBuilder connString = null;

		/// <summary>
		/// Set to true once any license check has passed; ValidateLicense does nothing while it is
		/// true.
		/// </summary>
		private bool rtk_pass = false;
		/// <summary>
		/// Starts at -1 and is passed by reference to LicenseValidator.K, which may update it.
		/// </summary>
		private int daysLeft = -1;
		/// <include file="AzureTables.xml" path='docs/members[@name="connection"]/ctor5/*' />
		public AzureTablesConnection(string connectionString, string rtk) { 
			// The string is stored before any license work, so it is in place even when the OEMKey
			// path returns early.
			this.connectionString = connectionString;
			// Any exception in the OEMKey scan is swallowed, so construction goes on to the rtk or
			// LicenseManager check.
			try {
				// The scan runs only when FeatureFlags.lp returns false for the string and the
				// text contains "OEMKey", matched case-insensitively with the current culture.
				if (!FeatureFlags.lp(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
					LicenseRequest request = new LicenseRequest(connectionString);
					LicenseResult entry;
					// Entries are read until request.u() returns null. The first entry for which
					// FeatureFlags.vw("OEMKey", entry.l) holds ends the loop, whether its value
					// passes or not.
					while ((entry = request.u()) != null) {
						if (FeatureFlags.vw("OEMKey", entry.l)) {
							string val = entry.i;
							if (val != null) {
								// If the value is accepted, the constructor returns at once, so
								// neither the rtk check nor the LicenseManager check below runs.
								if (LicenseValidator.J(val)) {
									rtk_pass = true;
									return;
								}
								// A rejected value is logged only when a logfile property is
								// present, and any failure while writing the log is ignored.
								if (!FeatureFlags.lp(v.GetConnectionProperty("logfile"))) {
									try {
										LogWriter.K(v.GetConnectionProperty("logfile")).W(0, "Error validating license: " + Environment.StackTrace);
									} catch (Exception) { }
								}
							}
							// Only the first matching entry is looked at; later OEMKey entries are
							// never tried.
							break;
						}
					}
				}
			} catch (Exception) { }
			// An explicit rtk is checked outside any try, so an exception from LicenseValidator.K
			// leaves the constructor and rtk_pass stays false.
			if (rtk != null) {
				this.rtk = rtk;
				LicenseValidator.K(13, typeof(AzureTablesConnection), rtk, ref daysLeft);
				rtk_pass = true;
			} else {
				// At runtime, validation runs under a temporary LicenseContextImpl, and the
				// caller's context is put back afterwards.
				if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
					// Locking on the LicenseManager type makes threads take turns when they swap
					// the process-wide CurrentContext in this constructor.
					lock(typeof(System.ComponentModel.LicenseManager)) {
						var originalContext = System.ComponentModel.LicenseManager.CurrentContext;
						try {
							// The new context is installed before LockContext is called. A
							// Validate failure is swallowed here, so rtk_pass stays false and
							// ValidateLicense checks again later.
							System.ComponentModel.LicenseManager.CurrentContext = new LicenseContextImpl();
							System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
							System.ComponentModel.LicenseManager.Validate(typeof(AzureTablesConnection), this);
						} catch (Exception) {
						} finally {
							// UnlockContext must come before the context is restored, because
							// LicenseManager refuses to change CurrentContext while the context is
							// locked.
							System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
							System.ComponentModel.LicenseManager.CurrentContext = originalContext;
						}
					}
				} else {
					// Outside runtime mode, LicenseManager.Validate throws if validation fails,
					// and that exception leaves the constructor.
					lob = System.ComponentModel.LicenseManager.Validate(typeof(AzureTablesConnection), this);
				}
			}
		}

		/// <include file="AzureTables.xml" path='docs/members[@name="connection"]/Log/*' />
		public event ConnectionBase.AQ Log {
			// Handlers are added to the customLogger multicast delegate shared with
			// ConnectionBase.
			add {
				customLogger += value;
			}
			// When the last handler is removed and a context exists, null is passed to v.q. While
			// other handlers remain, the context is left alone.
			remove {
				customLogger -= value;
				if (customLogger == null && v != null)
					v.q((ILogSink)null);
			}
		}

    /// <summary>
    /// Handlers are combined into the delegate field H; Delegate.Remove returns null once the last
    /// one is removed.
    /// </summary>
    public event SyncTransformEventHandler SyncTransformSchema {
      add {
        H = Delegate.Combine(H, value);
      }
      remove {
        H = Delegate.Remove(H, value);
      }
    }

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/RuntimeLicense/*' />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Runtime license key (derived automatically from the development license).")] 
		[Browsable(false), DefaultValue("")]
		[System.ComponentModel.Category("AzureTables")]
		public string RuntimeLicense {
			// A non-empty cached key is returned as it is. Otherwise LicenseValidator.E is asked
			// for one, any exception is swallowed, and the getter returns "" rather than null.
			get {
				int daysToExpiration;
				if (rtk != null && rtk.Length > 0)
					return rtk;
				try {
					daysToExpiration = 0;
					rtk = LicenseValidator.E(13, typeof(AzureTablesConnection), ref daysToExpiration);
				} catch (Exception) { }
				return rtk == null ? "" : rtk;
			}
			// Null or empty values are ignored. The value "-" is first stored and then cleared to
			// null, which makes the next get ask LicenseValidator.E again.
			set {
				if (value != null && value.Length > 0)
					rtk = value;
				if ("-".Equals(value))
					rtk = null;
			}
		}

		/// <summary>
		/// Whether the runtime license check passed.
		/// </summary>
		public bool CheckRuntimeLicense {
			get {
				// The check is made again on every read against the current rtk; only a result of
				// 0 counts as passed.
				int result = LicenseValidator.m(13, rtk);
				if (result == 0) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// On the first read, a pooled result with a builder supplies connString. Without one, the
		/// builder is parsed from connectionString. Once connString is set, every read builds a new
		/// builder from connectionString, so a pooled builder is used only by that first read.
		/// </summary>
		internal override System.Data.Common.DbConnectionStringBuilder ConnString {
			get {
				if (connString == null) {
					ConnectionResult result = ConnectionPoolManager.g().V(connectionString);
					if (result != null && result.bil != null) {
						connString = (AzureTablesConnectionStringBuilder)result.bil;
						return connString;
					}
					connString = new AzureTablesConnectionStringBuilder(connectionString);
					return connString;
				}
				connString = new AzureTablesConnectionStringBuilder(connectionString);
				return connString;
			}
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ConnectionString/*' />
		public override string ConnectionString {
			// The text comes from the builder, so it can differ in form from the string that was
			// assigned.
			get { return ((AzureTablesConnectionStringBuilder)ConnString).ConnectionString; }
			set {
				// The connection is closed before the string changes, so an open session never
				// keeps running on the old settings.
				this.Close();
				connectionString = value;
			}
		}

		/// <summary>
		/// The context is created on first access, so reading ConnectionTimeout or Database on a
		/// new object builds it without opening a connection.
		/// </summary>
		internal override App.Cryptography.DataConnection DataConnection { get { if (v == null) Initialize(); return v; } }
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ConnectionTimeout/*' />
		public override int ConnectionTimeout {
			get { return DataConnection.uy(); }
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/Database/*' />
		public override string Database {
			get { return DataConnection.GetCatalogName(); }
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/DataSource/*' />
		public override string DataSource {
			// The value comes from ProductInfo, not from the connection string.
			get { return ProductInfo.q; }
		}

		protected override DbProviderFactory DbProviderFactory {
			get { return this.ProviderFactory; }
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ProviderFactory/*' />
		public AzureTablesProviderFactory ProviderFactory {
			get { return AzureTablesProviderFactory.Instance; }
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ServerVersion/*' />
		public override string ServerVersion {
			get { return "22.0.8398.0"; }
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/State/*' />
		public override ConnectionState State {
			// Only two states can result: Open when v exists and v.u() is true, and Closed in
			// every other case.
			get { return (ConnectionState)(v == null || !v.u() ? 0 : 1); }
		}

		/// <summary>
		/// DbConnection.BeginTransaction lands here, so both entry points share one implementation.
		/// </summary>
		protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			return BeginTransaction(isolationLevel);
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/RegisterFunction/*' />
		public static void RegisterFunction(IFunction function) {
			// This is a static call on FunctionRegistry, so it does not depend on any connection
			// instance.
			FunctionRegistry.s(function);
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/BeginTransaction/*' />
		new
		public AzureTablesTransaction BeginTransaction(IsolationLevel isolationLevel) {
			// The connection is opened first if needed. Isolation level and v.y() are applied only
			// when the context reports SupportTransaction, with false as the default. Otherwise a
			// transaction without an isolation level is returned. A transaction already held is
			// replaced without being disposed.
			try {
				if (this.State != ConnectionState.Open)
					Open();
				if (v.ik(DbOptions.SupportTransaction, false)) {
					v.f((int)isolationLevel);
					v.y();
					_transaction = new AzureTablesTransaction(this, isolationLevel);
				} else {
					_transaction = new AzureTablesTransaction(this);
				}
			} catch (Exception err) {
				throw ErrorFactory.W(err);
			}
			return _transaction;
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/EnlistTransaction/*' />
		public override void EnlistTransaction(System.Transactions.Transaction transaction) { }

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ChangeDatabase/*' />
		public override void ChangeDatabase(string databaseName) { }

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/Close/*' />
		public override void Close() {
			// An open transaction is disposed first. After base.Close, StateChange is raised only
			// if State differs from its earlier value, for example Open to Closed. Closing twice
			// raises nothing the second time.
			try {
				if(_transaction != null) {
					_transaction.Dispose();
					_transaction = null;
				}
				ConnectionState originalState = this.State;
				base.Close();
				if (originalState != this.State) {
					OnStateChange(new StateChangeEventArgs(originalState, this.State));
				}
			} catch (Exception err) {
				throw ErrorFactory.W(err);
			}
		}

		/// <summary>
		/// Commands start with empty text and are bound to this connection.
		/// </summary>
		protected override System.Data.Common.DbCommand CreateDbCommand() {
			return new AzureTablesCommand("", this);
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/CreateCommand/*' />
		public new AzureTablesCommand CreateCommand()
		{
			return new AzureTablesCommand("", this);
		}

		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/Open/*' />
		public override void Open() {
			// Calling Open on an open connection does nothing and raises no event.
			if (State == ConnectionState.Open)
				return;
			try {
				// If the pool has no result for this exact string, the settings are copied into
				// connectionProperties first. With a pooled result, that copy is skipped.
				ConnectionResult result = ConnectionPoolManager.g().V(connectionString);
				if (result == null)
					InitializeProperties();

				ConnectionState originalState = this.State;
				base.Open();
				if(originalState != this.State)
				{
					OnStateChange(new StateChangeEventArgs(originalState, this.State));
				}
			} catch(ArgumentException) {
				throw;
			} catch (DbException) {
				throw;
			} catch (Exception err) {
				throw ErrorFactory.W(err);
			}
		}

		/// <summary>
		/// Order matters: properties are filled before the context is built, so v.kY receives the
		/// complete connectionProperties.
		/// </summary>
		internal override void Initialize() {
			InitializeProperties();
			v = new ConnectionContext(ProductInfo.d);
			v.kY(connectionProperties);
		}

		/// <summary>
		/// Needs connString and v to be set already. The key is chosen in this order: an rtk
		/// already held, then the builder's RTK, then the "rtk" property. An accepted OEMKey skips
		/// the K check. If K throws, the message is logged when a logfile is set and the exception
		/// is rethrown.
		/// </summary>
		internal void ValidateLicense() {
			if (!rtk_pass) {
				if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk))
					rtk = connString.RTK;
				if (string.IsNullOrEmpty(rtk))
					rtk = v.GetConnectionProperty("rtk");
				string oem = v.GetConnectionProperty("OEMKey");
				if (!FeatureFlags.lp(oem)) {
					if (LicenseValidator.J(oem)) {
						rtk_pass = true;
						// When FeatureFlags.vx matches oem against "DataSync_", v.B is read again
						// from TrialVersionRowsLimit, using its current value as the default.
						if (FeatureFlags.vx(oem, "DataSync_", false))
							v.B = v.il("TrialVersionRowsLimit", v.B);
					} else {
						string logFile = v.GetConnectionProperty("logfile");
						if (!FeatureFlags.lp(logFile)) {
							try {
								LogWriter.K(logFile).W(0, "Error validating license: " + Environment.StackTrace);
							} catch (Exception) { }
						}
					}
				}
				if (!rtk_pass) {
					try {
						LicenseValidator.K(13, typeof(AzureTablesConnection), rtk, ref daysLeft);
						rtk_pass = true;
					} catch (Exception err) {
						string logFile = v.GetConnectionProperty("logfile");
						if (!FeatureFlags.lp(logFile)) {
							try {
								LogWriter.K(logFile).W(0, "Error validating license: " + err.Message);
							} catch (Exception) { }
						}
						// The original exception is rethrown after logging, so callers still see
						// the license failure.
						throw;
					}
				}
			}
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/GetLastResult/*' />
		public System.Collections.Hashtable GetLastResult() {
			return GetLastEventArgsValues();
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/TestConnection/*' />
		public void TestConnection() {
			// Delegates to base.L; any exception from it reaches the caller unwrapped.
			base.L();
		}
    /// <summary>
		/// Configure a connection property .
		/// </summary>
		/// <param name="name">The name of the property to configure</param>
		/// <param name="value">The value of the property to configure</param>
		public void SetConnectionProperty(string name, object value) {
			// Values are stored under FeatureFlags.lK(name), the key InitializeProperties checks.
			// A value set before Open therefore wins over the connection string's setting.
			connectionProperties[FeatureFlags.lK(name)] = value;
			// Only names starting with "_modify_" are also sent to an existing context as strings.
			// All other names reach the context only through connectionProperties.
			if (v != null && name.StartsWith("_modify_"))
				v.SetConnectionProperty(FeatureFlags.lK(name), ""+value);
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/GetSchema/*' />
		public override DataTable GetSchema() {
			// With no collection named, SchemaCollectionNames.c is used.
			return GetSchema(SchemaCollectionNames.c);
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/GetSchema1/*' />
		public override DataTable GetSchema(string collection) {
			return GetSchema(collection, null);
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/GetSchema2/*' />
		public override DataTable GetSchema(string collection, string[] restrictions) {
			// Provider exceptions pass through unchanged; anything else is wrapped.
			try {
				return GetSchemaCore(collection, restrictions);
			} catch (DbException) {
				throw;
			} catch (Exception err) {
				throw ErrorFactory.W(err);
			}
		}
		/// <include file='AzureTables.xml' path='docs/members[@name="connection"]/Config/*' />
		public string Config(string config) {
			// The raw text is parsed into a ConfigRequest and handled by ConfigCore.
			ConfigRequest configData = new ConfigRequest(config);
			return ConfigCore(configData);
		}

    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ClearPool/*' />
    public static void ClearPool(AzureTablesConnection connection) {
      // A null connection is ignored. The pool is found by the raw connection string, not the
      // builder's form.
      if (connection != null) {
        ConnectionPoolManager.g().ClearPool(connection.connectionString);
      }
    }
    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ClearAllPools/*' />
    public static void ClearAllPools() {
      ConnectionPoolManager.g().ClearAll();
    }

    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/Clone/*' />
    public object Clone() {
      // The clone gets the builder-form string and the current rtk, so it passes the explicit-key
      // path of the constructor. It starts closed and does not copy connectionProperties or any
      // handlers.
      return new AzureTablesConnection(this.ConnectionString, rtk);
    }

  /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/SetSchemaDefinition/*' />
    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      // Null clears the schema definition on the context. This goes through DataConnection, so it
      // creates the context if it does not exist yet.
      if (schemaDefinition == null) {
        DataConnection.XN(null);
      } else {
        DataConnection.XN(new SchemaDefinitionAdapter(schemaDefinition));
      }
    }

    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/SetSchemaDefinition/*' />
    public void SetSchemaDefinition(object schemaDefinition) {
      // Same as the overload above, but any non-null object is wrapped in ObjectSchemaDefinition.
      if (schemaDefinition == null) {
        DataConnection.XN(null);
      } else {
        DataConnection.XN(new ObjectSchemaDefinition(schemaDefinition));
      }
    }

    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/SetCustomLogger/*' />
    public void SetCustomLogger(object customLogger) {
      // The logger is only stored; nothing is checked or applied at this point.
      this.customLoggerExternal = customLogger;
    }

    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/GetWarnings/*' />
    public List<SQLWarning> GetWarnings() {
      List<SQLWarning> warnings = null;
      return warnings;
    }

    /// <include file='AzureTables.xml' path='docs/members[@name="connection"]/ClearWarnings/*' />
    public void ClearWarnings() {
    }

    /// <include file="AzureTables.xml" path='docs/members[@name="connection"]/SetTokenStoreFactory/*' />
    public static void SetTokenStoreFactory(object factory) {
      // A null factory throws ArgumentNullException. Any other value is wrapped in
      // TokenStoreFactoryWrapper and handed to the static DataConnection.m.
      if (factory == null)
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      App.Cryptography.DataConnection.m(new TokenStoreFactoryWrapper(factory));
    }

    /// <summary>
    /// Copies each documented builder setting, as a string, only when its key is missing, so values
    /// from SetConnectionProperty are kept. Keys are checked with FeatureFlags.lK but written with
    /// FeatureFlags.lq.
    /// </summary>
    private void InitializeProperties() {
			AzureTablesConnectionStringBuilder cs = (AzureTablesConnectionStringBuilder)ConnString;
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("AccessKey")))
				connectionProperties[FeatureFlags.lq("AccessKey")] = cs.AccessKey.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Account")))
				connectionProperties[FeatureFlags.lq("Account")] = cs.Account.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("AuthScheme")))
				connectionProperties[FeatureFlags.lq("AuthScheme")] = cs.AuthScheme.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("AutoCache")))
				connectionProperties[FeatureFlags.lq("AutoCache")] = cs.AutoCache.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Backend")))
				connectionProperties[FeatureFlags.lq("Backend")] = cs.Backend.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("BatchSize")))
				connectionProperties[FeatureFlags.lq("BatchSize")] = cs.BatchSize.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("BrowsableSchemas")))
				connectionProperties[FeatureFlags.lq("BrowsableSchemas")] = cs.BrowsableSchemas.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("CacheConnection")))
				connectionProperties[FeatureFlags.lq("CacheConnection")] = cs.CacheConnection.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("CacheLocation")))
				connectionProperties[FeatureFlags.lq("CacheLocation")] = cs.CacheLocation.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("CacheMetadata")))
				connectionProperties[FeatureFlags.lq("CacheMetadata")] = cs.CacheMetadata.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("CacheProvider")))
				connectionProperties[FeatureFlags.lq("CacheProvider")] = cs.CacheProvider.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("CacheTolerance")))
				connectionProperties[FeatureFlags.lq("CacheTolerance")] = cs.CacheTolerance.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ConnectionLifeTime")))
				connectionProperties[FeatureFlags.lq("ConnectionLifeTime")] = cs.ConnectionLifeTime.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("FirewallPassword")))
				connectionProperties[FeatureFlags.lq("FirewallPassword")] = cs.FirewallPassword.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("FirewallPort")))
				connectionProperties[FeatureFlags.lq("FirewallPort")] = cs.FirewallPort.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("FirewallServer")))
				connectionProperties[FeatureFlags.lq("FirewallServer")] = cs.FirewallServer.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("FirewallType")))
				connectionProperties[FeatureFlags.lq("FirewallType")] = cs.FirewallType.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("FirewallUser")))
				connectionProperties[FeatureFlags.lq("FirewallUser")] = cs.FirewallUser.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("GenerateSchemaFiles")))
				connectionProperties[FeatureFlags.lq("GenerateSchemaFiles")] = cs.GenerateSchemaFiles.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Location")))
				connectionProperties[FeatureFlags.lq("Location")] = cs.Location.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Logfile")))
				connectionProperties[FeatureFlags.lq("Logfile")] = cs.Logfile.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("LogModules")))
				connectionProperties[FeatureFlags.lq("LogModules")] = cs.LogModules.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("MaxLogFileCount")))
				connectionProperties[FeatureFlags.lq("MaxLogFileCount")] = cs.MaxLogFileCount.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("MaxLogFileSize")))
				connectionProperties[FeatureFlags.lq("MaxLogFileSize")] = cs.MaxLogFileSize.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("MaxRows")))
				connectionProperties[FeatureFlags.lq("MaxRows")] = cs.MaxRows.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Offline")))
				connectionProperties[FeatureFlags.lq("Offline")] = cs.Offline.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Other")))
				connectionProperties[FeatureFlags.lq("Other")] = cs.Other.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("PoolIdleTimeout")))
				connectionProperties[FeatureFlags.lq("PoolIdleTimeout")] = cs.PoolIdleTimeout.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("PoolMaxSize")))
				connectionProperties[FeatureFlags.lq("PoolMaxSize")] = cs.PoolMaxSize.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("PoolMinSize")))
				connectionProperties[FeatureFlags.lq("PoolMinSize")] = cs.PoolMinSize.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("PoolWaitTime")))
				connectionProperties[FeatureFlags.lq("PoolWaitTime")] = cs.PoolWaitTime.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyAuthScheme")))
				connectionProperties[FeatureFlags.lq("ProxyAuthScheme")] = cs.ProxyAuthScheme.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyAutoDetect")))
				connectionProperties[FeatureFlags.lq("ProxyAutoDetect")] = cs.ProxyAutoDetect.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyExceptions")))
				connectionProperties[FeatureFlags.lq("ProxyExceptions")] = cs.ProxyExceptions.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyPassword")))
				connectionProperties[FeatureFlags.lq("ProxyPassword")] = cs.ProxyPassword.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyPort")))
				connectionProperties[FeatureFlags.lq("ProxyPort")] = cs.ProxyPort.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyServer")))
				connectionProperties[FeatureFlags.lq("ProxyServer")] = cs.ProxyServer.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxySSLType")))
				connectionProperties[FeatureFlags.lq("ProxySSLType")] = cs.ProxySSLType.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("ProxyUser")))
				connectionProperties[FeatureFlags.lq("ProxyUser")] = cs.ProxyUser.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("PseudoColumns")))
				connectionProperties[FeatureFlags.lq("PseudoColumns")] = cs.PseudoColumns.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Readonly")))
				connectionProperties[FeatureFlags.lq("Readonly")] = cs.Readonly.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("RowScanDepth")))
				connectionProperties[FeatureFlags.lq("RowScanDepth")] = cs.RowScanDepth.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("RTK")))
				connectionProperties[FeatureFlags.lq("RTK")] = cs.RTK.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("SharedAccessSignature")))
				connectionProperties[FeatureFlags.lq("SharedAccessSignature")] = cs.SharedAccessSignature.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("SSLServerCert")))
				connectionProperties[FeatureFlags.lq("SSLServerCert")] = cs.SSLServerCert.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Tables")))
				connectionProperties[FeatureFlags.lq("Tables")] = cs.Tables.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Timeout")))
				connectionProperties[FeatureFlags.lq("Timeout")] = cs.Timeout.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("TypeDetectionScheme")))
				connectionProperties[FeatureFlags.lq("TypeDetectionScheme")] = cs.TypeDetectionScheme.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("UseConnectionPooling")))
				connectionProperties[FeatureFlags.lq("UseConnectionPooling")] = cs.UseConnectionPooling.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("UserDefinedViews")))
				connectionProperties[FeatureFlags.lq("UserDefinedViews")] = cs.UserDefinedViews.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("UseSSL")))
				connectionProperties[FeatureFlags.lq("UseSSL")] = cs.UseSSL.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Verbosity")))
				connectionProperties[FeatureFlags.lq("Verbosity")] = cs.Verbosity.ToString();
			if(!connectionProperties.ContainsKey(FeatureFlags.lK("Views")))
				connectionProperties[FeatureFlags.lq("Views")] = cs.Views.ToString();
			// Undocumented properties are written without the ContainsKey check, so they replace
			// whatever is stored under the same key.
			foreach (KeyValuePair<string, string> key in cs.UndocumentedProperties)
				connectionProperties[FeatureFlags.lq(key.Key)] = key.Value;
		}
	}
}
