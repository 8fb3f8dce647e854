using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using App.Sorting;
using EvdeFen.Sql;
namespace System.Data.CData.GoogleSearch {
    /// <summary>
    /// CommandBuilders are used to automatically generate commands based on a single table.
    /// </summary>
    public class GoogleSearchCommandBuilder : DbCommandBuilder {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchCommandBuilder"/> class.
        /// </summary>
        public GoogleSearchCommandBuilder() {
            // The quote characters come from provider options, with square brackets as the
            // fallback.
            QuotePrefix = SearchProviderSetup.optionBuilder.GetConfigAsString(DbOptions.IdentifierOpenQuote, "[");
            QuoteSuffix = SearchProviderSetup.optionBuilder.GetConfigAsString(DbOptions.IdentifierCloseQuote, "]");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchCommandBuilder"/> class.
        /// </summary>
        /// <param name="dataAdapter">The <see cref="GoogleSearchDataAdapter"/> that will be used to generate adaptive commands.</param>
        public GoogleSearchCommandBuilder(GoogleSearchDataAdapter dataAdapter)
            : this() {
            DataAdapter = dataAdapter;
        }

        /// <summary>
        /// Populates stored procedure parameter information from the specified command.
        /// </summary>
        /// <param name="command">The <see cref="GoogleSearchCommand"/> for which to populate parameter information.</param>
        public static void DeriveParameters(GoogleSearchCommand command){
            if(command == null){
                throw ExceptionFactory.P(new ArgumentNullException("command"));
            }
            try {
                command.FillDeriveParameters();
            } catch (OutOfMemoryException) {
                if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open)
                  command.Connection.Close();
            } catch (StackOverflowException) {
                if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open)
                  command.Connection.Close();
            }

        }

        /// <summary>
        /// Applies the parameter information.
        /// </summary>
        /// <param name="parameter">The <see cref="DbParameter"/> for which to apply information.</param>
        /// <param name="dataRow">The row from which the parameter information could be found.</param>
        /// <param name="statementType">Specifies the type of statement.</param>
        /// <param name="whereClause">Specifies whether this is being generated in the where clause. If this is false,
        /// the parameters are being generated for input.</param>
        protected override void ApplyParameterInfo(System.Data.Common.DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
        }

        /// <summary>
        /// Quotes the identifier.
        /// </summary>
        /// <param name="unquoted">The unquoted.</param>
        /// <returns></returns>
        public override string QuoteIdentifier(string unquoted){
            // The backslash is escaped first. Escaping it later would double the backslashes added
            // for the brackets. For example, a]b becomes [a\]b].
            unquoted = unquoted.Replace("\\", "\\\\")
			                   .Replace("[", "\\[")
			                   .Replace("]", "\\]");
			string ret = QuotePrefix + unquoted + QuoteSuffix;
            return ret;
        }

        /// <summary>
        /// Unquotes the identifier.
        /// </summary>
        /// <param name="quoted">The quoted.</param>
        /// <returns></returns>
        public override string UnquoteIdentifier(string quoted) {
            if (string.IsNullOrEmpty(quoted)) {
                return quoted;
            } else {
                if (quoted[0] == '[') {
                    // Strips the first and last characters whenever the text starts with '[', and
                    // assumes the last one is the closing quote. Input shorter than two characters
                    // throws.
                    quoted = quoted.Substring(1, quoted.Length - 2);
                    // The escapes are undone in reverse order, with brackets first and backslashes
                    // last, mirroring QuoteIdentifier. For example, [a\]b] becomes a]b.
                    quoted = quoted.Replace("\\[", "[")
				                   .Replace("\\]", "]")
				                   .Replace("\\\\", "\\");
                }

                return quoted;
            }
        }
        
        
        /// <summary>
        /// Gets or sets the <see cref="GoogleSearchDataAdapter"/> object for which SQL statements are automatically generated.
        /// </summary>
        /// <value></value>
        public new GoogleSearchDataAdapter DataAdapter {
            get {
                return (GoogleSearchDataAdapter)base.DataAdapter;
            }
            set {
                base.DataAdapter = value;
            }
        }

        /// <summary>
        /// Gets the automatically generated <see cref="GoogleSearchCommand"/> object required to perform deletions.
        /// </summary>
        /// <returns>
        /// The automatically generated <see cref="GoogleSearchCommand"/> object required to perform deletions. 
        /// </returns>
        public new GoogleSearchCommand GetDeleteCommand() {
            return (GoogleSearchCommand)base.GetDeleteCommand();
        }

        /// <summary>
        /// Gets the automatically generated <see cref="GoogleSearchCommand"/> object required to perform deletions.
        /// </summary>
        /// <param name="useColumnsForParameterNames"><b>true</b> to use column names if they are available; otherwise, <b>false</b>.</param>
        /// <returns>
        /// The automatically generated <see cref="GoogleSearchCommand"/> object required to perform deletions. 
        /// </returns>
        public new GoogleSearchCommand GetDeleteCommand(bool useColumnsForParameterNames) {
            return (GoogleSearchCommand)base.GetDeleteCommand(useColumnsForParameterNames);
        }

        /// <summary>
        /// Gets the automatically generated <see cref="GoogleSearchCommand"/> object required to perform insertions.
        /// </summary>
        /// <returns>
        /// The automatically generated <see cref="GoogleSearchCommand"/> object required to perform insertions.
        /// </returns>
        public new GoogleSearchCommand GetInsertCommand() {
            return (GoogleSearchCommand) base.GetInsertCommand();
		}

        /// <summary>
        /// Gets the automatically generated <see cref="GoogleSearchCommand"/> object required to perform insertions..
        /// </summary>
        /// <param name="useColumnsForParameterNames">true to use column names if they are available; otherwise, false.</param>
        /// <returns>
        /// The automatically generated <see cref="GoogleSearchCommand"/> object required to perform insertions.
        /// </returns>
		public new GoogleSearchCommand GetInsertCommand(bool useColumnsForParameterNames) {
            return (GoogleSearchCommand)base.GetInsertCommand(useColumnsForParameterNames);
        }

        /// <summary>
        /// Returns the name of the specified parameter in the format of @p#. Use when building a custom command builder.
        /// </summary>
        /// <param name="ordinal">The number to be included as part of the parameter's name.</param>
        /// <returns>
        /// The name of the parameter with the specified number appended as part of the parameter name.
        /// </returns>
        protected override string GetParameterName(int ordinal) {
            // Ordinal 3 gives @p3. Placeholders use the same text as parameter names.
            return "@p" + ordinal;
        }

        /// <summary>
        /// Returns the placeholder for the parameter in the associated SQL statement.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <returns>
        /// The name of the parameter prefixed with @.
        /// </returns>
        protected override string GetParameterName(string name) {
            return "@" + name;
        }

        /// <summary>
        /// Returns the name of the specified parameter in the format of @p#.
        /// </summary>
        /// <param name="ordinal">The number to be included as part of the parameter's name.</param>
        /// <returns>
        /// The name of the parameter with the specified number appended.
        /// </returns>
        protected override string GetParameterPlaceholder(int ordinal) {
            return GetParameterName(ordinal);
        }

        protected override DataTable GetSchemaTable(DbCommand srcCommand) {
            // SchemaOnly with KeyInfo returns column and key metadata without fetching rows. The
            // reader is disposed before the table is returned.
            using (IDataReader reader = srcCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo)) {
                return reader.GetSchemaTable();
            }
        }

        /// <summary>
        /// Gets the automatically generated <see cref="GoogleSearchCommand"/> object required to perform updates.
        /// </summary>
        /// <returns>
        /// The automatically generated <see cref="GoogleSearchCommand"/> object required to perform updates. 
        /// </returns>
        public new GoogleSearchCommand GetUpdateCommand() {
            return (GoogleSearchCommand)base.GetUpdateCommand();
        }

        /// <summary>
        /// Gets the automatically generated <see cref="GoogleSearchCommand"/> object required to perform updates.
        /// </summary>
        /// <param name="useColumnsForParameterNames"><b>true</b> to use column names if they are available; otherwise, <b>false</b>.</param>
        /// <returns>
        /// The automatically generated <see cref="GoogleSearchCommand"/> object required to perform updates. 
        /// </returns>
        public new GoogleSearchCommand GetUpdateCommand(bool useColumnsForParameterNames) {
            return (GoogleSearchCommand)base.GetUpdateCommand(useColumnsForParameterNames);
        }

        /// <summary>
        /// Sets the handler for receiving row updating events. Used by a <see cref="GoogleSearchDataAdapter"/> for which this builder object
        /// is creating the SQL statements.
        /// </summary>
        /// <param name="adapter">The <see cref="GoogleSearchDataAdapter"/> to be used.</param>
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
            if((object)adapter == (object)this.DataAdapter) {
                ((GoogleSearchDataAdapter)adapter).RowUpdating -= this.OnRowUpdatingHandler;
            } else {
                ((GoogleSearchDataAdapter)adapter).RowUpdating += this.OnRowUpdatingHandler;
            }
        }

        /// <summary>
        /// Handles the <see cref="GoogleSearchRowUpdatingEventArgs" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GoogleSearchRowUpdatingEventArgs" /> instance containing the event data.</param>
        private void OnRowUpdatingHandler(object sender, System.Data.Common.RowUpdatingEventArgs e) {
            this.RowUpdatingHandler(e);
        }
        
                        
        /// <summary>
        /// Gets the <see cref="System.Data.ConflictOption" /> to use as a default value for update statements.
        /// </summary>
        public override ConflictOption ConflictOption {
            get {
                // Generated updates always overwrite changes; there is no optimistic concurrency
                // check.
                return System.Data.ConflictOption.OverwriteChanges;
            }
        }
        
        
    }

    /// <summary>
    /// GoogleSearchConnection class for an GoogleSearch Data Component at design time.
    /// </summary>
    [System.ComponentModel.ToolboxItem("System.Data.CData.GoogleSearch.GoogleSearchConnectionToolboxItem, System.Data.CData.GoogleSearch.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [System.ComponentModel.Designer("System.Data.CData.GoogleSearch.GoogleSearchConnectionDesigner, System.Data.CData.GoogleSearch.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [System.ComponentModel.LicenseProvider(typeof(GoogleSearchConnectionExtraValues))]
    public class GoogleSearchConnection : ProviderConnectionBase, IDbConnection, IDisposable, ICloneable {
        /// <summary>
        /// The runtime license for the client assembly.
        /// </summary>
        string rtk;
        /// <summary>
        /// The current transaction.
        /// </summary>
        GoogleSearchTransaction _transaction;

        /// <summary>
        /// Indicates the <see cref="System.ComponentModel.License" /> that has been associated with this component.
        /// </summary>
        private System.ComponentModel.License lob = null;


        [System.ComponentModel.ParenthesizePropertyName(true)]
        [System.ComponentModel.DefaultValue("CData ADO.NET Provider for Google Search 2022 - www.cdata.example")]
        [System.ComponentModel.Description("Information about the component. Click to visit the product web page.")]
        [System.ComponentModel.Editor(typeof(AboutGoogleSearchConnectionTypeEditor), typeof(UITypeEditor))]
        public string About
        {
            get { return "CData ADO.NET Provider for Google Search 2022 [Build 8257]"; }
            set { }
        }

        /// <summary>
        /// Object for locking the license manager.
        /// </summary>
        private static readonly object licenseManagerLock = new object();

        static GoogleSearchConnection()
        {
            LocaleInitializer.t("en");
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchConnection"/> class.
        /// </summary>
        public GoogleSearchConnection() : this("") { }

        /// <summary>
        /// Finalizes this connection.
        /// </summary>
        ~GoogleSearchConnection() { }


        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchConnection"/> class with the specified GoogleSearch connection string.
        /// </summary>
        /// <param name="settings">The connection settings for the new connection.</param>
        public GoogleSearchConnection(GoogleSearchConnectionStringBuilder settings) : this(settings.ConnectionString, (string)null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchConnection"/> class with the specified GoogleSearch connection string.
        /// </summary>
        /// <param name="settings">The connection settings for the new connection.</param>
        /// <param name="rtk">The key for the current instance. Required if using customized libaries.</param>
        public GoogleSearchConnection(GoogleSearchConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) { }


        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchConnection"/> class with the specified connection string.
        /// </summary>
        /// <param name="connectionString">The GoogleSearch connection string, as previously documented.</param>
        public GoogleSearchConnection(string connectionString) : this(connectionString, (string)null) {
        }

        internal GoogleSearchConnectionStringBuilder connString = null;

        bool rtk_pass = false;
        int daysLeft = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoogleSearchConnection"/> class with the specified connection string and runtime license.
        /// </summary>
        /// <param name="connectionString">The GoogleSearch connection string, as previously documented.</param>
        /// <param name="rtk">The key for the current instance. Required if using customized libaries.</param>
        public GoogleSearchConnection(string connectionString, string rtk) {
            // Keep the raw string before any licence work so that the connection string is
            // available even when the constructor returns early.
            this.l = connectionString;
            
            
            // Any failure while scanning for an embedded key is ignored, and licensing falls
            // through to the runtime-key and licence-manager paths below.
            try {
                // Parse the string only when it is non-empty per FeatureChecker.tG and mentions
                // OEMKey in any letter case, so ordinary strings skip token parsing.
                if(!FeatureChecker.tG(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
                    ConnectionStringParser spt = new ConnectionStringParser(connectionString);
                    LicenseToken t = null;
                    // Walks the tokens one at a time until the parser returns null.
                    while((t = spt.V()) != null) {
                        if(FeatureChecker.gS("OEMKey", t.V)) {
                            string key = t.i;
                            if(key != null) {
                                // A valid embedded key marks the licence as passed and returns at
                                // once, so neither the rtk argument nor the licence manager is
                                // consulted.
                                if(LicenseValidator.U(key)) {
                                    rtk_pass = true;
                                    return;
                                }else if(!FeatureChecker.tG(bak.GetConnectionProperty("logfile"))) {
                                  try {
                                    Logger.I(bak.GetConnectionProperty("logfile")).N(0, ("Error validating license: " + Environment.StackTrace));
                                  }catch(Exception e) {}

                                }
                            }
                            // Only the first OEMKey token is examined; an invalid one does not
                            // lead to a search for another.
                            break;
                        }
                    }
                }
            }catch(Exception e){}

            // An explicit runtime key takes priority over the licence manager. If
            // LicenseValidator.N throws, the exception leaves the constructor and rtk_pass stays
            // false.
            if(rtk != null) {
                this.rtk = rtk;
                LicenseValidator.N(13, typeof(GoogleSearchConnection), rtk, ref this.daysLeft);
                rtk_pass = true;

            } else if(System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
                // At runtime the shared LicenseManager context is temporarily replaced, so the
                // swap is serialized on the LicenseManager type lock to keep concurrent
                // constructors from seeing each other's context.
                bool lockTaken = false;
                try {
                    System.Threading.Monitor.Enter((typeof(System.ComponentModel.LicenseManager)), ref lockTaken);
                    System.ComponentModel.LicenseContext context = System.ComponentModel.LicenseManager.CurrentContext;
                    try {
                        // Validation runs against a RuntimeLicenseContext, and the context is
                        // locked so no other code can change it until the finally block below.
                        System.ComponentModel.LicenseManager.CurrentContext = new RuntimeLicenseContext();
                        System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
                        System.ComponentModel.LicenseManager.Validate(typeof(GoogleSearchConnection), this);
                    } catch (Exception e) {
                    } finally {
                        // Unlock before the original context is restored. LicenseManager refuses
                        // context changes while it is locked.
                        System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
                        System.ComponentModel.LicenseManager.CurrentContext = context;
                    }
                } finally {
                    // Exit only if Enter succeeded, so an interrupted Enter does not release a
                    // lock this thread does not hold.
                    if (lockTaken) {
                        System.Threading.Monitor.Exit((typeof(System.ComponentModel.LicenseManager)));
                    }
                }


            } else {
                // Outside runtime mode, such as at design time, validation exceptions propagate
                // and the returned licence is kept in lob.
                this.lob = System.ComponentModel.LicenseManager.Validate(typeof(GoogleSearchConnection), this);
            }
        }

        /// <summary>
        /// Occurs when the provider generates a log message.
        /// </summary>
        public new event LogEventHandler Log {
            // Handlers are kept in J. When the last one is removed, the provider's log sink is
            // cleared by passing null.
            add { J += value; }
            remove {
              J -= value;
              // Clear the sink only when a descriptor exists. Before Initialize there is nothing
              // to detach.
              if (J == null && bak != null) {
                bak.L(null);
              }
            }
        }

        /// <summary>
        /// Occurs when a schema transformation file is used to modify a schema's result.
        /// </summary>
        public event SyncTransformEventHandler SyncTransformSchema {
            add { r = Delegate.Combine(r, value); }
            remove { r = Delegate.Remove(r, value); }
        }
        /// <summary>
        /// Occurs when a transformation file is used to modify a row's result.
        /// </summary>
        public event SyncTransformEventHandler SyncTransformRow {
            add { U = Delegate.Combine(U, value); }
            remove { U = Delegate.Remove(U, value); }
        }

        #region CDATA configuration information

        /// <summary>
        /// The license key, if any, for the build time license.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("Runtime license key (derived automatically from the development license).")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("GoogleSearch")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public string RuntimeLicense {
            get {

                // A key that was set or already resolved is returned without consulting the
                // validator again.
                if(rtk != null && rtk.Length > 0) {
                  return rtk;
                }

              try {
                  int id = 0;
                  // Derive a key on demand and cache it in rtk. Failures are swallowed, and the
                  // getter then returns "" instead of null.
                  rtk = LicenseValidator.A(13, typeof(GoogleSearchConnection), ref id);

              } catch(Exception e) {}

              return rtk == null ? "" : rtk;
            }
            set {
                // Null or empty assignments leave the current key untouched, so the designer can
                // write an empty value without erasing a key.
                if(value != null && value.Length > 0) {
                    rtk = value;
                }
                // The single-character value "-" is the only way to clear a stored key back to
                // null.
                if("-".Equals(value)) {
                    rtk = null;
                }
            }
        }

        /// <summary>
        /// Verifies the runtime license.
        /// </summary>
        public bool CheckRuntimeLicense {
            get {
                int result = LicenseValidator.h(13, rtk);

                // Only a result code of 0 counts as a valid licence. Every other code returns
                // false.
                if(result == 0) {
                    return true;
                }
                return false;
            }
        }

        internal override DbConnectionStringBuilder ConnString {
            get {
              if(connString == null) {
                // The pool may already hold a parsed builder for this exact string, and reusing it
                // avoids parsing the string again.
                ConnectionStringResult c = ConnectionPoolManager.j().r(this.l);            
                if(c != null && c.i != null) {
                    connString = (GoogleSearchConnectionStringBuilder)c.i;
                    return connString;
                } else {
                  connString = new GoogleSearchConnectionStringBuilder(l);
                  return connString;
                }           
              } else {
                connString = new GoogleSearchConnectionStringBuilder(l);
                return connString;
              }
            }
        }

        /// <summary>
        /// Gets or sets the string used to connect to a data source.
        /// </summary>
        public override string ConnectionString {
            get {
                GoogleSearchConnectionStringBuilder csb = (GoogleSearchConnectionStringBuilder)ConnString;
                return csb.ConnectionString;
            }
            set {
                // Y() runs before the new string is stored, so it still operates on the old one.
                Y();
                l = value;
            }
        }
        internal override DataConnection DataConnection {
            get {
                // Lazily creates the underlying connection descriptor on first use, which also
                // copies the connection settings into E.
                if(bak==null) {
                    Initialize();
                }
                return bak;
            }
        }

        /// <summary>
        /// Gets the time (in seconds) to wait while establishing a connection.
        /// </summary>
        public override int ConnectionTimeout {
            get {
                return DataConnection.hf();
            }
        }

        /// <summary>
        /// Gets the name of the current catalog.
        /// </summary>
        public override string Database {
            get {
                return DataConnection.GetCatalogName();
            }
        }

        /// <summary>
        /// Gets the name of the GoogleSearch instance to which you are connected.
        /// </summary>
        public override string DataSource {
            get {
                return ConnectionDefaults.W;
            }
        }
        /// <summary>
        /// Gets the <see cref="System.Data.Common.DbProviderFactory" /> that creates DbProvider instances for an <see cref="GoogleSearchConnection" />.
        /// </summary>
        protected override DbProviderFactory DbProviderFactory {
            get { return ProviderFactory; }
        }

        /// <summary>
        /// Gets the associated <see cref="GoogleSearchProviderFactory" />.
        /// </summary>
        public GoogleSearchProviderFactory ProviderFactory {
            get { return GoogleSearchProviderFactory.Instance; }
        }


        /// <summary>
        /// Gets a string containing the version of the GoogleSearch to which the client is connected.
        /// </summary>
        public override string ServerVersion {
            get {
                return "22.0.8257.0";
            }
        }

        /// <summary>
        /// Gets the current state of the connection.
        /// </summary>
        public override ConnectionState State {
            get {
                // A missing descriptor counts as Closed, so State is valid before Initialize has
                // run.
                return (bak != null && bak.h()
                    ? ConnectionState.Open
                    : ConnectionState.Closed);
            }
        }
        /// <summary>
        /// Begins a database transaction with the specified <see cref="IsolationLevel" /> value.
        /// </summary>
        /// <param name="isolationLevel">One of the <see cref="IsolationLevel" /> values.</param>
        /// <returns>An object representing the new transaction.</returns>
        protected override DbTransaction
            BeginDbTransaction(IsolationLevel isolationLevel) {
            return BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// Registers the given class as a custom function that can be used in queries.
        /// </summary>
        /// <param name="function"></param>
        public static void RegisterFunction(IFunction function){
            FunctionRegistry.k(function);
        }

        /// <summary>
        /// Begins a transaction with the specified <see cref="IsolationLevel" />.
        /// </summary>
        /// <param name="isolationLevel">Specifies the isolation level for the transaction.</param>
        /// <returns>A <see cref="GoogleSearchTransaction"/> object representing the new transaction.</returns>
        public new GoogleSearchTransaction BeginTransaction(IsolationLevel isolationLevel) {
            try {
                // Beginning a transaction opens a closed connection implicitly.
                if(State != ConnectionState.Open) {
                    Open();
                }
                // When the provider reports no transaction support, a transaction object is still
                // returned, but no isolation level is sent to the provider and q() is not called.
                if(DataConnection.yS(DbOptions.SupportTransaction, false)) {
                    // The isolation level is passed as its integer enum value before q() is
                    // called.
                    DataConnection.U((int)isolationLevel);
                    DataConnection.q();
                    // Only the most recent transaction is tracked. Beginning another one replaces
                    // the reference without disposing the earlier one.
                    _transaction = new GoogleSearchTransaction(this, isolationLevel);
                } else {
                    _transaction = new GoogleSearchTransaction(this);
                }
                return _transaction;
            } catch (Exception e) {
                // Every failure, including one from the implicit Open, is rethrown through
                // ExceptionFactory.P.
                throw ExceptionFactory.P(e);
            }
        }

        /// <summary>
        /// Enlists in the specified transaction as a distributed transaction.
        /// </summary>
        /// <param name="transaction">A reference to an existing <see cref="System.Transactions.Transaction"/> in which to enlist.</param>
        /// <seealso href="http://go.microsoft.com/fwlink/?LinkId=193479"/>
        public override void EnlistTransaction(System.Transactions.Transaction transaction){
            
        }

        /// <summary>
        /// Changes the current database for an open <see cref="GoogleSearchConnection"/> object.
        /// </summary>
        /// <param name="databaseName">The name of the database to use inplace of the current database.</param>
        public override void ChangeDatabase(string databaseName){
            
        }

        /// <summary>
        /// Closes the connection to the database.  This is the preferred method of closing any open connection.
        /// </summary>
        public override void Close() {
            try {
                // The transaction is disposed before the connection closes, so it is never left
                // pointing at a closed connection.
                if(_transaction!=null) {
                    _transaction.Dispose();
                    _transaction=null;
                }
                // State is captured before and after base.Close, and StateChange fires only on a
                // real transition, so closing twice raises no event.
                ConnectionState originalState = State;
                base.Close();
                if(originalState!=State) {
                    OnStateChange(new StateChangeEventArgs(originalState, State));
                }
            } catch (Exception e) {
                throw ExceptionFactory.P(e);
            }
        }


        /// <summary>
        /// Creates a new <see cref="GoogleSearchCommand" /> object and associates it with the connection.
        /// </summary>
        /// <returns>A new <see cref="GoogleSearchCommand" /> object.</returns>
        protected override DbCommand CreateDbCommand(){
            return new GoogleSearchCommand("", this);
        }

        /// <summary>
        /// Creates a new <see cref="GoogleSearchCommand" /> object and associates it with the connection.
        /// </summary>
        /// <returns>A new <see cref="GoogleSearchCommand" /> object.</returns>
        public new GoogleSearchCommand CreateCommand() {
            return new GoogleSearchCommand("", this);
        }

        /// <summary>
        /// Opens a connection to GoogleSearch based on the property values of the <see cref="GoogleSearchConnection" />.  
        /// </summary>
        public override void Open() {
            // Opening an already-open connection returns without any work or event.
            if(State == ConnectionState.Open) {
                return;
            }

            try {
                // A pool entry already exists for this string when r returns non-null. Otherwise
                // the settings are copied into E first.
                ConnectionStringResult conn = ConnectionPoolManager.j().r(l);
                if(conn==null) {
                    InitializeProperties();
                }
                ConnectionState originalState = State;
                base.Open();
                if(originalState!=State) {
                    OnStateChange(new StateChangeEventArgs(originalState, State));
                }
            } catch (ArgumentException) {
                throw;
            } catch (DbException) {
                throw;
            } catch (Exception e) {
                throw ExceptionFactory.P(e);
            }
        }

        /// <summary>
        /// Settings must be copied into E before the descriptor is created, because q(E) hands that
        /// property set to it.
        /// </summary>
        internal override void Initialize() {
            InitializeProperties();
            bak = new ConnectionDescriptor(ConnectionDefaults.a);
            bak.q(E);
        }


        /// <summary>
        /// Runs only while no earlier step has passed the licence. Once rtk_pass is set, later
        /// calls return at once.
        /// </summary>
        internal void ValidateLicense()
        {
            if (!rtk_pass)
            {
                // The key source order is: an explicit key, then the RTK setting from the builder,
                // then the descriptor's rtk property. Each later source fills rtk only when it is
                // still empty.
                if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk))
                {
                    rtk = connString.RTK;
                }
                if (string.IsNullOrEmpty(rtk))
                {
                    rtk = bak.GetConnectionProperty("rtk");
                }
                string key = bak.GetConnectionProperty("OEMKey");

                if (!FeatureChecker.tG(key))
                {
                    if (LicenseValidator.U(key))
                    {
                        rtk_pass = true;

                        // Keys carrying the DataSync_ prefix also adjust bcw, using
                        // TrialVersionRowsLimit with the current bcw as its fallback.
                        if (FeatureChecker.Je(key, "DataSync_", false))
                        {
                            bak.bcw = bak.yl("TrialVersionRowsLimit", bak.bcw);
                        }

                    } else if (!FeatureChecker.tG(bak.GetConnectionProperty("logfile")))
                    {
                        try
                        {
                            Logger.I(bak.GetConnectionProperty("logfile")).N(0, ("Error validating license: " + Environment.StackTrace));
                        }
                        catch (Exception e) { }
                    }
                }
                if (!rtk_pass) { 
                  try {
                    // The final check throws when the key fails. The failure is logged when
                    // possible and then rethrown, so opening fails.
                    LicenseValidator.N(13, typeof(GoogleSearchConnection), rtk, ref this.daysLeft);
                    rtk_pass = true;

                  } catch(Exception e) {
                      if (!FeatureChecker.tG(bak.GetConnectionProperty("logfile")))
                      {
                          try
                          {
                              Logger.I(bak.GetConnectionProperty("logfile")).N(0, ("Error validating license: " + e.Message));
                          }
                          catch (Exception e2) { }
                      }
                      throw;
                  }
                }
            }
            return;
        }

        /// <summary>
        /// Returns the result from the last executed query.
        /// </summary>
        /// <returns></returns>
        public Hashtable GetLastResult() {
            return F();
        }


        /// <summary>
        /// Forces the connection to evaluate its state.
        /// </summary>
        public void TestConnection() {
            P();
        }

        /// <summary>
        /// Sets the value of a connection property on the underlying data provider.
        /// </summary>
        public void SetConnectionProperty(string name, object value) {
            // Names are normalized through tX before storage, so lookups in E must use the same
            // normalization.
            E.V(FeatureChecker.tX(name), value);
            // Only names starting with _modify_ are pushed to an existing descriptor at once.
            // Other names take effect only when a descriptor is next created.
            if(bak != null && name.StartsWith("_modify_")) {
                bak.SetConnectionProperty(FeatureChecker.tX(name), value + "");
            }
        }

        /// <summary>
        /// Returns schema information for the data source of this <see cref="GoogleSearchConnection" />.
        /// </summary>
        public override DataTable GetSchema() {
            return GetSchema(SchemaCollectionNames.i);
        }
        /// <summary>
        /// Returns schema information for the data source of this <see cref="GoogleSearchConnection" /> using the specified string for the schema name.
        /// </summary>
        /// <param name="collection">Specifies the name of the schema to return.</param>
        public override DataTable GetSchema(string collection) {
            return GetSchema(collection, null);
        }
        /// <summary>
        /// Returns schema information for the data source of this <see cref="GoogleSearchConnection" /> using the specified string for the schema name and the specified string array for the restriction values.
        /// </summary>
        /// <param name="collection">Specifies the name of the schema to return.</param>
        /// <param name="restrictions">Specifies a set of restriction values for the requested schema.</param>
        public override DataTable GetSchema(string collection, string[] restrictions) {
            try {
                return V(collection, restrictions);
            } catch (DbException) {
                throw;
            } catch (Exception e) {
                throw ExceptionFactory.P(e);
            }
        }


        /// <summary>
        /// Configures the connection.
        /// </summary>
        public string Config(string config) {
            ConfigQuery stp = new ConfigQuery(config);
            return k(stp);
        }

        /// <summary>
        /// Clears the specified connections pool.
        /// </summary>
        public static void ClearPool(GoogleSearchConnection connection) {
            // A null connection is ignored instead of throwing. Pools are keyed by the raw
            // connection string.
            if (connection != null) {
                ConnectionPoolManager.j().ClearPool(connection.l);
            }
        }
        /// <summary>
        /// Clears all active connection pools.
        /// </summary>
        public static void ClearAllPools() {
          ConnectionPoolManager.j().ClearAll();
        }

        /// <summary>
        /// Creates a new connection that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new connection that is a copy of this instance.
        /// </returns>
        public object Clone() {
            // The clone reuses the current runtime key, so it validates through the explicit-key
            // path instead of the licence manager.
            return new GoogleSearchConnection(ConnectionString, rtk);
        }
        
                        

        /// <summary>
        /// Sets the schema definition used by the provider. 
        /// </summary>
        /// <param name="schemaDefinition">The schema definition created manually.</param>
        public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
          // Passing null clears any schema definition set earlier.
          if (schemaDefinition == null) {
            // The lazy DataConnection property creates the descriptor when it does not exist yet.
            DataConnection.rr(null);
          } else {
            DataConnection.rr(new SchemaProvider(schemaDefinition));
          }        
        }

        /// <summary>
        /// Sets the SchemaDefinition used by the provider, for bindings which cannot be readily converted. 
        /// </summary>
        /// <param name="schemaDefinition">The provider-compatible schema definition.</param>
        public void SetSchemaDefinition(object schemaDefinition) {
          if (schemaDefinition == null) {
            DataConnection.rr(null);
          } else {
            DataConnection.rr(new ObjectSchemaDefinitionAdapter(schemaDefinition));
          }        
        }
        

        /// <summary>
        /// Sets a custom logger, for bindings which cannot be readily converted.
        /// </summary>
        /// <param name="customLogger">The custom logger.</param>
        public void SetCustomLogger(object customLogger) {
          c = customLogger;
        }


        /// <summary>
        /// Returns all warnings provided in the previous call.
        /// </summary>
        public List<SQLWarning> GetWarnings() {
            List<SQLWarning> warnings = null;
            return warnings;
        }

        /// <summary>
        /// Clears the warnings for the connection.
        /// </summary>
        public void ClearWarnings() {
          
        }
        
        /// <summary>
        /// Assigns a custom token store factory 
        /// </summary>
        /// <param name="factory">Custom factory implementing CData.Sql.ITokenStoreFactory</param>
        public static void SetTokenStoreFactory(object factory) {
          if(factory == null) {
            // Null is rejected up front. Any other object is wrapped in an adapter and set on
            // DataConnection through its static B method.
            throw new ArgumentNullException("Cannot assign null token store factory on connection");
          }
          DataConnection.B(new TokenStoreFactoryAdapter(factory));
        }




        /// <summary>
        /// Each setting is copied only when E lacks it, so values set through SetConnectionProperty
        /// before opening are not overwritten by the connection string.
        /// </summary>
        private void InitializeProperties() {
            var csb = (GoogleSearchConnectionStringBuilder) ConnString;
			if(!E.ContainsKey(FeatureChecker.tX("APIKey"))) {
                E.V(FeatureChecker.tX("APIKey"),csb.APIKey.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("AutoCache"))) {
                E.V(FeatureChecker.tX("AutoCache"),csb.AutoCache.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("BrowsableSchemas"))) {
                E.V(FeatureChecker.tX("BrowsableSchemas"),csb.BrowsableSchemas.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("CacheConnection"))) {
                E.V(FeatureChecker.tX("CacheConnection"),csb.CacheConnection.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("CacheLocation"))) {
                E.V(FeatureChecker.tX("CacheLocation"),csb.CacheLocation.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("CacheMetadata"))) {
                E.V(FeatureChecker.tX("CacheMetadata"),csb.CacheMetadata.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("CacheProvider"))) {
                E.V(FeatureChecker.tX("CacheProvider"),csb.CacheProvider.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("CacheTolerance"))) {
                E.V(FeatureChecker.tX("CacheTolerance"),csb.CacheTolerance.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ConnectionLifeTime"))) {
                E.V(FeatureChecker.tX("ConnectionLifeTime"),csb.ConnectionLifeTime.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("CustomSearchId"))) {
                E.V(FeatureChecker.tX("CustomSearchId"),csb.CustomSearchId.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("FirewallPassword"))) {
                E.V(FeatureChecker.tX("FirewallPassword"),csb.FirewallPassword.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("FirewallPort"))) {
                E.V(FeatureChecker.tX("FirewallPort"),csb.FirewallPort.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("FirewallServer"))) {
                E.V(FeatureChecker.tX("FirewallServer"),csb.FirewallServer.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("FirewallType"))) {
                E.V(FeatureChecker.tX("FirewallType"),csb.FirewallType.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("FirewallUser"))) {
                E.V(FeatureChecker.tX("FirewallUser"),csb.FirewallUser.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Location"))) {
                E.V(FeatureChecker.tX("Location"),csb.Location.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Logfile"))) {
                E.V(FeatureChecker.tX("Logfile"),csb.Logfile.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("LogModules"))) {
                E.V(FeatureChecker.tX("LogModules"),csb.LogModules.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("MaxLogFileCount"))) {
                E.V(FeatureChecker.tX("MaxLogFileCount"),csb.MaxLogFileCount.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("MaxLogFileSize"))) {
                E.V(FeatureChecker.tX("MaxLogFileSize"),csb.MaxLogFileSize.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("MaxRows"))) {
                E.V(FeatureChecker.tX("MaxRows"),csb.MaxRows.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Offline"))) {
                E.V(FeatureChecker.tX("Offline"),csb.Offline.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Other"))) {
                E.V(FeatureChecker.tX("Other"),csb.Other.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("PoolIdleTimeout"))) {
                // The pool sizes and idle timeout use string concatenation instead of ToString,
                // which gives "" for a null value.
                E.V(FeatureChecker.tX("PoolIdleTimeout"),csb.PoolIdleTimeout+"");
            }
			if(!E.ContainsKey(FeatureChecker.tX("PoolMaxSize"))) {
                E.V(FeatureChecker.tX("PoolMaxSize"),csb.PoolMaxSize+"");
            }
			if(!E.ContainsKey(FeatureChecker.tX("PoolMinSize"))) {
                E.V(FeatureChecker.tX("PoolMinSize"),csb.PoolMinSize+"");
            }
			if(!E.ContainsKey(FeatureChecker.tX("PoolWaitTime"))) {
                E.V(FeatureChecker.tX("PoolWaitTime"),csb.PoolWaitTime.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyAuthScheme"))) {
                E.V(FeatureChecker.tX("ProxyAuthScheme"),csb.ProxyAuthScheme.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyAutoDetect"))) {
                E.V(FeatureChecker.tX("ProxyAutoDetect"),csb.ProxyAutoDetect.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyExceptions"))) {
                E.V(FeatureChecker.tX("ProxyExceptions"),csb.ProxyExceptions.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyPassword"))) {
                E.V(FeatureChecker.tX("ProxyPassword"),csb.ProxyPassword.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyPort"))) {
                E.V(FeatureChecker.tX("ProxyPort"),csb.ProxyPort.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyServer"))) {
                E.V(FeatureChecker.tX("ProxyServer"),csb.ProxyServer.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxySSLType"))) {
                E.V(FeatureChecker.tX("ProxySSLType"),csb.ProxySSLType.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("ProxyUser"))) {
                E.V(FeatureChecker.tX("ProxyUser"),csb.ProxyUser.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("PseudoColumns"))) {
                E.V(FeatureChecker.tX("PseudoColumns"),csb.PseudoColumns.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("RTK"))) {
                E.V(FeatureChecker.tX("RTK"),csb.RTK.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("SSLServerCert"))) {
                E.V(FeatureChecker.tX("SSLServerCert"),csb.SSLServerCert.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Tables"))) {
                E.V(FeatureChecker.tX("Tables"),csb.Tables.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Timeout"))) {
                E.V(FeatureChecker.tX("Timeout"),csb.Timeout.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("UseConnectionPooling"))) {
                E.V(FeatureChecker.tX("UseConnectionPooling"),csb.UseConnectionPooling.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Verbosity"))) {
                E.V(FeatureChecker.tX("Verbosity"),csb.Verbosity.ToString());
            }
			if(!E.ContainsKey(FeatureChecker.tX("Views"))) {
                E.V(FeatureChecker.tX("Views"),csb.Views.ToString());
            }
            // Undocumented properties are written last and unconditionally, so they replace any
            // existing value for the same normalized name.
            foreach (KeyValuePair<string, string> pair in csb.UndocumentedProperties) {
              E.V(FeatureChecker.tX(pair.Key), pair.Value);
            }
        }
        
        #endregion
        
    }


    /// <summary>
    /// Licence provider for the connection type. It returns a saved runtime key when one exists,
    /// and otherwise records a freshly derived key in the context.
    /// </summary>
    internal sealed class GoogleSearchConnectionExtraValues : System.ComponentModel.LicenseProvider {

        public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) {
            int daysLeft = 0;
            ByteLicense lic = null;

            // Without a context no licence can be produced, so null is returned.
            if(null == context) {
                return null;
            }
            if(context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
              string licStr = null;
              try {
                  // A failure to read the saved key is treated the same as having no saved key.
                  licStr = context.GetSavedLicenseKey(type, null);
              } catch(Exception e) {}

              if (licStr != null) {
                // The saved key is wrapped as bytes in the system default encoding, with a
                // trailing NUL.
                lic = new ByteLicense(System.Text.Encoding.Default.GetBytes(licStr + "\0"));

                GoogleSearchConnection conn = (GoogleSearchConnection)instance;
                // Also stores the key on the connection, which requires the instance to be a
                // GoogleSearchConnection, or the cast throws.
                conn.RuntimeLicense = licStr;
              }

              if(lic != null) {
                  return lic;
              }
            }


            if(lic == null) {
              string licenseKey = null;
              try {
                // Uses the product code 1 here, unlike the 13 used by the connection itself.
                licenseKey = LicenseValidator.A(1, type, ref daysLeft);
              } catch(Exception e) {}

              if(licenseKey != null) {
                  // Saving the key lets a build-time context embed it for later runtime lookups.
                  context.SetSavedLicenseKey(type, licenseKey);
              }
            }
            

            // Every path without a saved key returns an empty licence instead of null.
            return new ByteLicense(null);
            
        }

    }



    /// <summary>
    /// Provides a visual prompt to view product information on the property grid.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AboutGoogleSearchConnectionTypeEditor : TypeEditorBase {

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            return V(0, context, provider, value);
        }

    }
}
