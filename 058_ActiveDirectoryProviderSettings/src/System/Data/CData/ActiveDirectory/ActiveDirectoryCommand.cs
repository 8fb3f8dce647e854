namespace System.Data.CData.ActiveDirectory
{
    using System.ComponentModel;
    using global::EvdeFen.Sql;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;

    /// <summary><para>Represents a SQL statement or stored procedure to execute against a ActiveDirectory database.</para></summary>
    [Designer("System.Data.CData.ActiveDirectory.ActiveDirectoryCommandDesigner, System.Data.CData.ActiveDirectory.Designer, Version=23.0.0.0, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    public class ActiveDirectoryCommand : ActiveDirectoryProvider.Settings.CDataCommandBase, IDbCommand, ICloneable {
		/// <summary>Sets or gets how command results are applied to the <c>System.Data.DataRow</c> when used by the Update method of the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataAdapter</c>.</summary>
		public override UpdateRowSource UpdatedRowSource {
			get { return updatedRowSource; }
			set { updatedRowSource = value; }
		}
		internal UpdateRowSource updatedRowSource;

		/// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> class.</summary>
		public ActiveDirectoryCommand() : this(null, (ActiveDirectoryConnection)null) {
		}

		/// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> class with the text of the query.</summary>
		/// <param name="commandText">Text of the query.</param>
		public ActiveDirectoryCommand(string commandText) : this(commandText, (ActiveDirectoryConnection)null) {
		}

		/// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> class with the text of the query and a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryConnection</c>.</summary>
		/// <param name="commandText">Text of the query.</param>
		/// <param name="connection">A <c>System.Data.CData.ActiveDirectory.ActiveDirectoryConnection</c> which represents the connection to the DBMS.</param>
		public ActiveDirectoryCommand(string commandText, ActiveDirectoryConnection connection) : this(commandText, connection, (ActiveDirectoryTransaction)null) {
		}
		ActiveDirectoryConnection provideractivedirectoryConnection = null;
		private ActiveDirectoryTransaction transaction = null;

		/// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> class.</summary>
		public ActiveDirectoryCommand(ActiveDirectoryCommand cmd) : this(cmd.CommandText, cmd.Connection) {
			// The copy takes every setting from the source but gets its own parameter clones, so
			// changing one command's parameters does not affect the other.
			CommandTimeout = cmd.CommandTimeout;
			CommandType = cmd.CommandType;
			DesignTimeVisible = cmd.DesignTimeVisible;
			Transaction = cmd.Transaction;
			UpdatedRowSource = cmd.UpdatedRowSource;

			foreach (ActiveDirectoryParameter p in cmd.Parameters) {
				Parameters.Add(p.Clone());
			}

		}

		/// <summary>
		/// The statement is created lazily on first execute or Prepare and is recreated when
		/// CommandText changes.
		/// </summary>
		ActiveDirectoryProvider.Settings.CDataStatement _adoStatement;
		bool _pendingAsyncRequest;
		NonQueryEventHandler _nonQueryEvent;
		ReaderQueryEventHandler _readerQueryEvent;
		Dictionary<string, global::EvdeFen.Sql.SqlParser> _sqlParsers;
		private global::EvdeFen.Sql.QueryParameterCollection _parameterCache = new global::EvdeFen.Sql.QueryParameterCollection();

		/// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> class with the text of the query, a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryConnection</c>, and the ActiveDirectoryTransaction.</summary>
		/// <param name="commandText">Text of the query.</param>
		/// <param name="connection">A <c>System.Data.CData.ActiveDirectory.ActiveDirectoryConnection</c> which represents the connection to the DBMS.</param>
		/// <param name="transaction"> The <c>System.Data.CData.ActiveDirectory.ActiveDirectoryTransaction</c> in which the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> executes.</param>
		public ActiveDirectoryCommand(string commandText, ActiveDirectoryConnection connection, ActiveDirectoryTransaction transaction) {
			// Parsers are cached per command text, and the lookup compares the text exactly.
			this._sqlParsers = new Dictionary<String, global::EvdeFen.Sql.SqlParser>(StringComparer.Ordinal);
			Connection = connection;
			CommandText = commandText;
			Transaction = transaction;
		}

		/// <summary>Sets or gets the text command to run against the data source.</summary>
		public override String CommandText {
			set {
				_commandText = value;
			}
			get { return _commandText; }
		}

		/// <summary>Sets or gets the connection used by this command.</summary>
		protected override DbConnection DbConnection {
			set {
				provideractivedirectoryConnection = (ActiveDirectoryConnection)value;
			}
			get { return provideractivedirectoryConnection; }
		}

		/// <summary>Sets or gets the connection used by this command.</summary>
		public ActiveDirectoryConnection Connection {
			get { return provideractivedirectoryConnection; }
			set { provideractivedirectoryConnection = value; }
		}

		/// <summary>Sets or gets the wait time before terminating the attempt to execute a command and generating an error.</summary>
		public override int CommandTimeout {
			get { return _commandTimeout; }
			// A statement that already exists gets the new timeout at once; otherwise the value is
			// applied when the statement is created.
			set {
				_commandTimeout = value;

				//if an ADO statement is in use set its timeout
				if (_adoStatement != null)
					_adoStatement.g(this._commandTimeout);
			}
		}

		/// <summary>Sets or gets a value indicating how the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand.CommandText</c> property is to be interpreted.</summary>
		public override CommandType CommandType {
			get { return (CommandType)_commandType; }
			set { _commandType = (int)value; }
		}

		/// <summary>Gets the <c>System.Data.Common.DbParameterCollection</c>.</summary>
		protected override DbParameterCollection DbParameterCollection {
			get { return Parameters; }
		}

		/// <summary>Gets the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryParameterCollection</c>.</summary>
		public ActiveDirectoryParameterCollection Parameters {
			get { return parameters; }
		}

		ActiveDirectoryParameterCollection parameters = new ActiveDirectoryParameterCollection();

		/// <summary>Gets a value indicating whether the command object should be visible in a customized interface control.</summary>
		[DefaultValue(true)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignOnly(true)]
		public override bool DesignTimeVisible {
			get { return _designTimeVisible; }
			set { _designTimeVisible = value; }
		}

		private bool _designTimeVisible = true;
		private String _commandText = "";
		private int _commandTimeout = 60;
		private int _commandType = (int)CommandType.Text;

		/// <summary>Sets or gets the <c>DbTransaction</c> within which this <c>DbCommand</c> object executes.</summary>
		protected override DbTransaction DbTransaction {
			set {
				Transaction = (ActiveDirectoryTransaction)value;
			}
			get { return Transaction; }
		}

		/// <summary>Sets or gets the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryTransaction</c> within which this <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> object executes.</summary>
		public ActiveDirectoryTransaction Transaction {
			get {
				return transaction;
			}
			set {
				transaction = value;
			}
		}

		/// <summary>Attempts to cancel the execution of a SQL statement.</summary>
		public override void Cancel() {
			// Does nothing if the command has never been prepared or executed.
			if (_adoStatement != null)
				_adoStatement.iD();
		}

		/// <summary>Creates a new instance of a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryParameter</c> object.</summary>
		/// <returns>The created ActiveDirectoryParameter object.</returns>
		protected override DbParameter CreateDbParameter() {
			return new ActiveDirectoryParameter();
		}

		/// <summary>Creates a new instance of a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryParameter</c> object.</summary>
		/// <returns>The created ActiveDirectoryParameter object.</returns>
		public ActiveDirectoryParameter CreateParameter() {
			return new ActiveDirectoryParameter();
		}

		/// <summary>Executes a SQL statement against the data connection.</summary>
		/// <returns>The number of rows affected.</returns>
		public override int ExecuteNonQuery() {
			return this.ExecuteNonQuery(CommandBehavior.Default);
		}

		/// <summary>Executes the query and returns the first column of the first row in the result set returned by the query. Extra columns or rows are ignored.</summary>
		/// <returns>The first column of the first row in the result set, or a null reference (<c>Nothing</c> in Visual Basic) if the result set is empty.</returns>
		public override Object ExecuteScalar() {
			// The connection is checked before the reader is opened, so a missing connection
			// raises the provider error rather than a reader failure.
			VerifyConnectionPresentAndOpen();

			ActiveDirectoryDataReader reader = this.ExecuteReader(CommandBehavior.SingleRow);
			using (reader) {
				if (reader.Read()) {
					return reader.GetValue(0);
				}
			}
			// Null is returned for an empty result, not DBNull.
			return null;
		}

		/// <summary>Starts the asynchronous execution of a SQL statement or stored procedure that does not return rows.</summary>
		/// <returns>An <c>IAsyncResult</c> that can be used to poll or wait for results, or both.</returns>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The function already has an asynchronous request pending on the current connection.</exception>
		public IAsyncResult BeginExecuteNonQuery() {
			return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
		}

		/// <summary>Starts the asynchronous execution of a SQL statement or stored procedure that does not return rows.</summary>
		/// <param name="callback">An <c>System.AsyncCallback</c> delegate that is invoked when the command's execution has completed. Pass a null reference (<c>Nothing</c> in Visual Basic) to indicate that no callback is required.</param>
		/// <param name="state">A user-defined state object that is passed to the callback procedure. Retrieve this object from within the callback procedure using the <c>System.IAsyncResult.AsyncState</c> property.</param>
		/// <returns>An <c>IAsyncResult</c> that can be used to poll or wait for results, or both.</returns>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The function already has an asynchronous request pending on the current connection.</exception>
		public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, object state) {
			return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
		}

		/// <summary>Retrieves the number of rows affected as a result of an asynchronous database update (INSERT, UPDATE, or DELETE), waiting for it to finish if necessary.</summary>
		/// <param name="asyncResult">An <c>IAsyncResult</c> returned by a call to <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand.BeginExecuteNonQuery</c>.</param>
		/// <returns>The number of rows affected by the command execution.</returns>
		public int EndExecuteNonQuery(IAsyncResult asyncResult) {
			// finishing pending async operation
			lock (SyncObject) {
				_pendingAsyncRequest = false;
			}

			// This blocks until the delegate finishes. The pending flag is cleared first, so a new
			// Begin call is accepted even while this one is still waiting.
			return _nonQueryEvent.EndInvoke(asyncResult);
		}

		/// <summary>Executes a SQL statement against the data connection, returning an <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c>.</summary>
		/// <returns>The <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c>.</returns>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			return ExecuteDataReader(behavior);
		}

		private ActiveDirectoryDataReader ExecuteDataReader(CommandBehavior behavior) {
			VerifyConnectionPresentAndOpen();

			try {
				ActiveDirectoryDataReader reader = null;
				// The handler that closes the connection is attached only when CloseConnection was
				// asked for; adding a null handler to Closed leaves it unchanged.
				EventHandler dataReaderClosedCallback = ((behavior & CommandBehavior.CloseConnection) != 0 ? new EventHandler(this.OnDataReaderClosed) : null);
				_adoStatement.e(ActiveDirectoryProvider.Settings.ConnectionHelper.g(behavior));

				string resultSetName = null;
				// A statement with no alias gets the default result set name.
				if (_adoStatement.eG() == null) {
					resultSetName = ActiveDirectoryProvider.Settings.DefaultAliases.B;
				} else {
					resultSetName = _adoStatement.eG().GetAlias();
				}

				IResultSet value = _adoStatement.Mf(this.DeriveParameters());

				reader = new ActiveDirectoryDataReader(value, resultSetName, ActiveDirectoryProvider.Settings.ConnectionHelper.g(behavior));

				// Setting F(1) on the reader depends on what R() reports about the statement.
				if (_adoStatement.R()) {
					reader.F(1);
				}

				// This handler copies output and return values into the parameters once the reader
				// reaches the stored procedure result.
				reader.Y(new EventHandler(this.OnSPOutputResultFetched));				
				reader.Closed += dataReaderClosedCallback;
				reader.X(this.Connection.H().Ov());
				reader.m();

				return reader;

			} catch (Exception e) {		
				// An exception that already wraps a DbException is rethrown unchanged; any other
				// failure becomes error 500 with the original message.
				if (e.InnerException is DbException)
					throw;

				throw ActiveDirectoryProvider.Settings.ProviderErrors.BuildException(
					500,
					ActiveDirectoryProvider.Settings.ErrorMessages.k("Could not execute the specified command: {0}", new Object[] { e.Message }),
					e);
			}
		}

		private int ExecuteNonQuery(CommandBehavior behavior) {
			VerifyConnectionPresentAndOpen();
			IResultSet rs = null;

			try {
				_adoStatement.e(ActiveDirectoryProvider.Settings.ConnectionHelper.g(behavior));
				rs = _adoStatement.Mf(this.DeriveParameters());

				// A null result set counts as zero rows affected.
				if (rs != null) {
					// The count is read before walking multiple results, because NextResult moves
					// on from the first result.
					int res = rs.GetRowsAffected();
					if (rs is IMultipleResultSet) {
						IMultipleResultSet multrs = (IMultipleResultSet)rs;
						do {
							// Every stored procedure result in the batch is handed to the output
							// handler, so values from later results overwrite earlier ones.
							if (multrs.IsSPResult())
								this.OnSPOutputResultFetched(multrs, new EventArgs());
						} while (multrs.NextResult());
					} else if (rs is ISPResultSet) {
						this.OnSPOutputResultFetched(rs, new EventArgs());
					}
					return res;
				}
				return 0;

			} catch (Exception e) {		
				if (e.InnerException is DbException)
					throw;

				throw ActiveDirectoryProvider.Settings.ProviderErrors.BuildException(
					500,
					ActiveDirectoryProvider.Settings.ErrorMessages.k("Could not execute the specified command: {0}", new Object[] { e.Message }),
					e);
			} finally {
				// The result set is always closed, also when execution throws.
				if (rs != null) {
					rs.Close();
				}

				// don't close statement if it's connected to external DbConnection
				if (_adoStatement.A() == null)
					_adoStatement.iE();
			}
		}

		private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, Object state) {
			// The check and the set happen under one lock, so two threads cannot both start an
			// async operation.
			lock (SyncObject) {
				if (_pendingAsyncRequest) {
					throw ActiveDirectoryProvider.Settings.ProviderErrors.CreateErrorWithMessage(500, ActiveDirectoryProvider.Settings.ErrorMessages.k("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new Object[] {""}));
				} else {
					_pendingAsyncRequest = true;
				}
			}

			// The delegate field is overwritten on every Begin call; End uses whichever delegate
			// was stored last.
			_nonQueryEvent = new NonQueryEventHandler(this.ExecuteNonQuery);
			return _nonQueryEvent.BeginInvoke(behavior, callback, state);
		}

		/// <summary>Executes a SQL statement against the Connection object, and returns a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c> using one of the <c>System.Data.CommandBehavior</c> values.</summary>
		/// <returns>A <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c> object.</returns>
		public new ActiveDirectoryDataReader ExecuteReader() {
			// Only one reader from this command stays open: starting a new one closes the previous
			// one first.
			if(this.x != null && !x.IsClosed) {
				this.x.Close();
			}
			this.x = base.ExecuteReader();
			return ((ActiveDirectoryDataReader)this.x);
		}

		/// <summary>Executes a SQL statement against the Connection object, and returns a <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c> using one of the <c>System.Data.CommandBehavior</c> values.</summary>
		/// <param name="behavior">One of the <c>System.Data.CommandBehavior</c> values.</param>
		/// <returns>A <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c> object.</returns>
		public new ActiveDirectoryDataReader ExecuteReader(CommandBehavior behavior) {
			if(this.x != null && !x.IsClosed) {
				this.x.Close();
			}
			this.x = base.ExecuteReader(behavior);
			return ((ActiveDirectoryDataReader)this.x);
		}

		/// <summary>Starts the asynchronous execution of a SQL statement or stored procedure that returns rows.</summary>
		/// <param name="behavior">The <c>System.Data.CommandBehavior</c> options for command execution.</param>
		/// <returns>An <c>IAsyncResult</c> that can be used to poll or wait for results, or both.</returns>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The function already has an asynchronous request pending on the current connection.</exception>
		public IAsyncResult BeginExecuteReader(CommandBehavior behavior) {
			return BeginExecuteReader(null, null, behavior);
		}

		/// <summary>Starts the asynchronous execution of a SQL statement or stored procedure that returns rows.</summary>
		/// <returns>An <c>IAsyncResult</c> that can be used to poll or wait for results, or both.</returns>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The function already has an asynchronous request pending on the current connection.</exception>
		public IAsyncResult BeginExecuteReader() {
			return BeginExecuteReader(null, null, CommandBehavior.Default);
		}

		/// <summary>Starts the asynchronous execution of a SQL statement or stored procedure that returns rows.</summary>
		/// <param name="callback">An <c>System.AsyncCallback</c> delegate that is invoked when the command's execution has completed. Pass a null reference (<c>Nothing</c> in Visual Basic) to indicate that no callback is required.</param>
		/// <param name="state">A user-defined state object that is passed to the callback procedure. Retrieve this object from within the callback procedure using the <c>System.IAsyncResult.AsyncState</c> property.</param>
		/// <returns>An <c>IAsyncResult</c> that can be used to poll or wait for results, or both.</returns>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The function already has an asynchronous request pending on the current connection.</exception>
		public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state) {
			return BeginExecuteReader(callback, state, CommandBehavior.Default);
		}

		/// <summary>Starts the asynchronous execution of a SQL statement or stored procedure that returns rows.</summary>
		/// <param name="callback">An <c>System.AsyncCallback</c> delegate that is invoked when the command's execution has completed. Pass a null reference (<c>Nothing</c> in Visual Basic) to indicate that no callback is required.</param>
		/// <param name="state">A user-defined state object that is passed to the callback procedure. Retrieve this object from within the callback procedure using the <c>System.IAsyncResult.AsyncState</c> property.</param>
		/// <param name="behavior">A bitwise combination of the <see cref="T:System.Data.CommandBehavior"></see> values.</param>
		/// <returns>An <c>IAsyncResult</c> that can be used to poll or wait for results, or both.</returns>
		/// <exception cref="T:System.Data.CData.ActiveDirectory.ActiveDirectoryException">The function already has an asynchronous request pending on the current connection.</exception>
		public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state, CommandBehavior behavior) {
			lock (SyncObject) {
				if (_pendingAsyncRequest) {
					throw ActiveDirectoryProvider.Settings.ProviderErrors.CreateErrorWithMessage(500, ActiveDirectoryProvider.Settings.ErrorMessages.k("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new Object[] { "" }));
				} else {
					_pendingAsyncRequest = true;
				}
			}

			_readerQueryEvent = new ReaderQueryEventHandler(this.ExecuteReader);
			return _readerQueryEvent.BeginInvoke(behavior, callback, state);
		}

		/// <summary>Advances the data reader to the next result, when reading the results of batch SQL statements.</summary>
		/// <param name="asyncResult">The <c>IAsyncResult</c> returned by the call to <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand.BeginExecuteReader</c>.</param>
		/// <returns>A <c>System.Data.CData.ActiveDirectory.ActiveDirectoryDataReader</c> object that can be used to retrieve the rows returned by the command execution.</returns>
		public ActiveDirectoryDataReader EndExecuteReader(IAsyncResult asyncResult) {
			// finishing pending async operation
			lock (SyncObject) {
				_pendingAsyncRequest = false;
			}

			return _readerQueryEvent.EndInvoke(asyncResult);
		}

		private object SyncObject = new Object();
		private delegate int NonQueryEventHandler(CommandBehavior behavior);
		private delegate ActiveDirectoryDataReader ReaderQueryEventHandler(CommandBehavior behavior);

		/// <summary>Creates a prepared (or compiled) version of the command on the data source.</summary>
		public override void Prepare() {
			// Prepare does nothing unless the connection is open, and it does not throw.
			if (Connection == null || Connection.State != ConnectionState.Open) {
				return;
			}

			// create adoStatement if it hasn't been set up yet.	
			if (_adoStatement == null) {
				// The new statement is created with the current timeout, because setting
				// CommandTimeout earlier had no statement to update.
				_adoStatement = provideractivedirectoryConnection.m(_commandType, _commandText);
				_adoStatement.g(_commandTimeout);
			} else if (_commandText != null && !_commandText.Equals(_adoStatement.N().GetOriginal())) {
				// recreate the command if the CommandText changed.
				_adoStatement.iE();
				_adoStatement = provideractivedirectoryConnection.m(_commandType, _commandText);
				_adoStatement.g(_commandTimeout);
			}

			// The statement is prepared on every call, even when it was just reused.
			_adoStatement.@in();
		}

		/// <summary>Build command parameters.</summary>
		public void BuildParameters() {
		}

		/// <summary>Returns Warnings.</summary>
		public List<SQLWarning> GetWarnings() {
			List<SQLWarning> allWarnings = new List<SQLWarning>();

			ActiveDirectoryProvider.Settings.CapabilityConnection cdataConn = this.Connection.H();
			if (cdataConn != null) {
				global::EvdeFen.Sql.IDataAccess da = cdataConn.Lh();
				// Warnings are collected from every data access in the chain, in chain order.
				while (da != null) {
					if (da is IWarningsSupport) {
						List<SQLWarning> warnings = ((IWarningsSupport)da).GetWarnings();
						if (warnings != null) {
							allWarnings.AddRange(warnings);
						}
					}
					da = da.GetNext();
				}
			}
			return allWarnings;
		}

		public void ClearWarnings() {
			ActiveDirectoryProvider.Settings.CapabilityConnection cdataConn = this.Connection.H();
			if (cdataConn != null) {
				global::EvdeFen.Sql.IDataAccess da = cdataConn.Lh();
				while (da != null) {
					if (da is IWarningsSupport) {
						((IWarningsSupport)da).ClearWarnings();
					}
					da = da.GetNext();
				}
			}
		}

		internal override global::EvdeFen.Sql.SqlParser GetSqlParser(string commandText) {
			string key = commandText;

			global::EvdeFen.Sql.SqlParser sp;
			// The first parse of a given text is reused. The key is case sensitive, so texts that
			// differ only in case get separate parsers.
			if (_sqlParsers.TryGetValue(key, out sp)) {
				return sp;
			}

			this._sqlParsers.Add(key, global::EvdeFen.Sql.SqlParser.Parse(commandText));

			return this._sqlParsers[key];
		}

		internal override ActiveDirectoryProvider.Settings.CDataStatement GetCDataStatement() {
			return this._adoStatement;
		}



		/// <summary>Fill ADDataParameter.Direction, Type, name properties.</summary>
		/// <exception cref="System.Exception">An <see cref="System.Exception" /> is exception.</exception>
		internal void FillDeriveParameters() {
			// Null or empty CommandText is rejected before any schema lookup.
			string sql = this.CommandText;
			if (String.IsNullOrEmpty(sql)) {
				throw ActiveDirectoryProvider.Settings.ProviderErrors.CreateErrorWithMessage(500, ActiveDirectoryProvider.Settings.ErrorMessages.k("{0} property has not been initialized", new Object[] { "CommandText" }));
			}

			try {
				if (((int)_commandType) == ((int)CommandType.StoredProcedure)) {
					// Parameters for a stored procedure (CommandType = StoredProcedures) are available through the Connection.GetSchema("SP_PARAMETERS").
					parameters.Clear();

					// Every row of this schema, queried with the procedure name, becomes one
					// parameter.
					DataTable spSchema = Connection.GetSchema(ActiveDirectoryProvider.Settings.SchemaCollections.s, new string[] { sql });

					foreach (DataRow row in spSchema.Rows) {
						string paramName = row["PARAMETER_NAME"] as string;
						DbType dbType = ActiveDirectoryProvider.Settings.ConnectionHelper.k(row["PROVIDER_TYPE"] as Type);

						ActiveDirectoryParameter p = new ActiveDirectoryParameter(paramName, dbType);

						string paramDirection = row["PARAMETER_MODE"] as string;
						// A missing or unrecognised mode is taken as Input; only OUT and INOUT are
						// mapped to other directions.
						ParameterDirection d = ParameterDirection.Input;
						if (paramDirection != null) {
							const StringComparison ic = StringComparison.InvariantCultureIgnoreCase;
							if (paramDirection.Equals("OUT", ic)) {
								d = ParameterDirection.Output;
							} else if (paramDirection.Equals("INOUT", ic)) {
								d = ParameterDirection.InputOutput;
							}
						}

						p.Direction = d;

						parameters.Add(p);
					}
				} else if (((int)_commandType) == ((int)CommandType.Text)) {
					// Prepare must run first so the parsed statement exists for collecting its
					// placeholders.
					Prepare();
					parameters.Clear();
					// for sqlstateement, parameters are indicated by ? symbol in the sql statement.
					if (_adoStatement != null && _adoStatement.N() != null && _adoStatement.N().GetStatement() != null) {
						global::EvdeFen.Sql.SqlStatement statement = _adoStatement.N().GetStatement();
						List<global::EvdeFen.Sql.QueryParameter> plist = new List<global::EvdeFen.Sql.QueryParameter>();
						global::EvdeFen.Sql.SqlUtilities.CollectParameters(statement, plist);
						foreach (global::EvdeFen.Sql.QueryParameter qp in plist) {
							// A parameter name used more than once in the SQL produces only one
							// parameter.
							if (!parameters.Contains(qp.GetName())) {
								ActiveDirectoryParameter ap = new ActiveDirectoryParameter(qp.GetName(), qp.GetOriginalValue(), ActiveDirectoryProvider.Settings.ConnectionHelper.hF(qp.GetDataType()));
								parameters.Add(ap);
							}
						}
					}
				}
			} catch (Exception e) {
				throw ActiveDirectoryProvider.Settings.ProviderErrors.WrapException(e);
			}
		}

		internal override global::EvdeFen.Sql.QueryParameterCollection DeriveParameters() {
			global::EvdeFen.Sql.QueryParameterCollection qpc = this._parameterCache;
			ActiveDirectoryParameterCollection paramList = this.Parameters;
			if (_adoStatement is ActiveDirectoryProvider.Settings.ProcedureStatement) {
				// The reordering is done only when the first parameter's name matches "?".
				if ((this.Parameters.Count > 0) && (ActiveDirectoryProvider.Settings.StringUtilities.fv(this.Parameters[0].R(), "?", false))) {
					// Sql statement based commands will have the the parameters in the form of "?",
					// such statements don't know what is the order of the parameters used.
					// Let get that information from the statement 
					ActiveDirectoryProvider.Settings.ProcedureParameters spStatement = ((ActiveDirectoryProvider.Settings.ProcedureStatement)this._adoStatement).A();
					int paramInfoCount = spStatement.A().pE();

					// holds mapping from stored procedure parameter order to command parameters
					int[] orderedParams = new int[paramInfoCount];

					for (int x = 0; x < paramInfoCount; x++) {
						global::EvdeFen.Sql.SpParameterInfo spParameterInfo = spStatement.N(x);
						// -1 marks a procedure parameter with no matching command parameter; that
						// slot is left out of the result.
						orderedParams[x] = -1;
						for (int i = 0; i < this.Parameters.Count; i++) {
							if (ActiveDirectoryProvider.Settings.StringUtilities.j(this.Parameters[i].R(), 1, spParameterInfo.GetParameterName(), 0)) {
								orderedParams[x] = i;
								break;
							}
						}
					}

					ActiveDirectoryParameterCollection orderedMapping = new ActiveDirectoryParameterCollection();
					for (int x = 0; x < paramInfoCount; x++) {
						if (orderedParams[x] >= 0)
							orderedMapping.Add(this.Parameters[orderedParams[x]]);
					}

					paramList = orderedMapping;
				}
			}

			// The cached collection is reused between executions, and its entries are updated in
			// place below.
			qpc.SetSize(paramList.Count);
			int index = 0;

			string datetimeFormatStr = getDatetimeFormat();
			foreach (ActiveDirectoryParameter p in paramList) {
				// Return value parameters are not sent; shrinking the size keeps index in step
				// with the slots that are filled.
				if (p.Direction == ParameterDirection.ReturnValue) {
					// skip it
					qpc.SetSize(qpc.Count - 1);
				} else {
					// Direction codes are 0 input, 1 output and 2 input/output; any other
					// direction falls back to 1.
					int direction = 1;
					if (p.Direction == ParameterDirection.Input) {
						direction = 0;
					} else if (p.Direction == ParameterDirection.Output) {
						direction = 1;
					} else if (p.Direction == ParameterDirection.InputOutput) {
						direction = 2;
					}

					Object v = p.Value;
					if (p.Value is DateTime) {
						DateTime val = (DateTime)p.Value;
						if (Connection != null) {
							// The connection option decides whether DateTimes are converted to UTC
							// or to local time before binding.
							bool adjustKind = Connection.H().L.K;
							if (adjustKind && val.Kind != DateTimeKind.Utc)
								val = val.ToUniversalTime();
							else if (!adjustKind && val.Kind == DateTimeKind.Utc)
								val = val.ToLocalTime();
						}
						v = new ActiveDirectoryProvider.Settings.DateTimeValue(((DateTime)val));
					} else if (p.Value is TimeSpan) {
						// A TimeSpan is turned into a DateTime by adding its ticks to a fixed base
						// and then marked as a time value.
						v = new ActiveDirectoryProvider.Settings.DateTimeValue(new DateTime(((TimeSpan)p.Value).Ticks + ActiveDirectoryProvider.Settings.DateTimeConstants.f));
						((ActiveDirectoryProvider.Settings.DateTimeValue)v).XJ(2);							
					} else if (p.Value == DBNull.Value) {
						v = null;
					}

					// set object dateTime type if needed
					if (v is ActiveDirectoryProvider.Settings.DateTimeValue) {
						if (System.Data.DbType.DateTime == p.DbType) {
							((ActiveDirectoryProvider.Settings.DateTimeValue)v).XJ(0);
						} else if (System.Data.DbType.Date == p.DbType) {
							((ActiveDirectoryProvider.Settings.DateTimeValue)v).XJ(1);
						} else if (System.Data.DbType.Time == p.DbType) {
							((ActiveDirectoryProvider.Settings.DateTimeValue)v).XJ(2);
						}
					}

					// 13 is the type code used when the value is null and the parameter has no
					// explicit type.
					int t = 13;

					if (v != null) {
						// When the DbType is Object, the type is inferred from the runtime type of
						// the value.
						t = (int)((p.DbType == DbType.Object) ? ActiveDirectoryProvider.Settings.ConnectionHelper.k(v.GetType()) : p.DbType);
					} else if (p.V()) {
						t = (int)p.DbType;
					}

					global::EvdeFen.Sql.QueryParameter o = qpc.Get(index);

					if (o == null) {
						if (v is ActiveDirectoryProvider.Settings.StreamValue) {
							o = new global::EvdeFen.Sql.QueryParameter(p.O(), t, direction, (ActiveDirectoryProvider.Settings.StreamValue)v, p.Size); 
						} else {
							o = new global::EvdeFen.Sql.QueryParameter(p.O(), t, direction, v);
						}
						qpc.Set(index, o);
					} else { //update
						o = qpc.Get(index);
						o.SetName(p.O());
						o.SetDataType(t);
						o.SetDirection(direction);
						if (v is ActiveDirectoryProvider.Settings.StreamValue) {
							o.SetValue((ActiveDirectoryProvider.Settings.StreamValue)v, p.Size);
						} else {
							o.SetValue(v);
						}
					}
					// The format from the connection applies to every parameter it binds.
					if (datetimeFormatStr != null) {
						o.SetDatetimeFormat(datetimeFormatStr);
					}
					index++;
				}
			}

			return qpc;
		}

		private string getDatetimeFormat() {
			if (Connection == null) {
				return null;
			} else {
				return Connection.H().tS(DbOptions.SourceDatetimeStringFormat, null);
			}
		}

		/// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> that is a copy of this instance.</summary>
		/// <returns>A new <c>System.Data.CData.ActiveDirectory.ActiveDirectoryCommand</c> that is a copy of this instance.</returns>
		object ICloneable.Clone() {
			return new ActiveDirectoryCommand(this);
		}

		/// <summary>Releases the resources used by this object.</summary>
		protected override void Close() {
			// After Close, parameters and the caches are null, so the command cannot be used
			// again.
			lock (this) {
				if (this._adoStatement != null) {
					// Failures while closing the statement are swallowed so that the cleanup still
					// completes.
					try {
						_adoStatement.iE();
					} catch {
						// previously ignored
					}
					_adoStatement = null;
				}
				_sqlParsers = null;
				parameters = null;

				this._parameterCache = null;
			}
			base.Close();
		}

		private void VerifyConnectionPresentAndOpen() {
			if (this.Connection == null) {
				throw ActiveDirectoryProvider.Settings.ProviderErrors.CreateError(240);
			}

			// initialize ado.NET command if it has not been done before
			ActiveDirectoryProvider.Settings.CapabilityConnection cdataConn = this.Connection.H();
			ActiveDirectoryProvider.Settings.StatementFactory ci;
			// With no live connection, the shared default connection is used to build the
			// statement.
			if (cdataConn == null || !cdataConn.O()) {

				cdataConn = DEFAULT_CONNECTION;

				// use shared connection
				ci = cdataConn.LL();
			} else {
				ci = this.Connection.k();
			}
			// create adoStatement if it hasn't been set up yet.	
			if (_adoStatement == null) {
				_adoStatement = ci.pw(cdataConn, _commandType, _commandText);
				_adoStatement.g(this._commandTimeout);
			} else if (_commandText != null && !_commandText.Equals(_adoStatement.N().GetOriginal())) {
				// recreate the command if the CommandText changed.
				_adoStatement.iE();
				_adoStatement = ci.pw(cdataConn, _commandType, _commandText);
				_adoStatement.g(this._commandTimeout);
			} else if (_adoStatement.e() != cdataConn) {
				_adoStatement.k(cdataConn);
			}

			// verify connection
			int commandStateFlag = _adoStatement.iS();
			if (!cdataConn.O()) {
				// Bit 2 of the state flag calls for a full Open; otherwise only Initialize runs.
				if ((commandStateFlag & 2) > 0) {
					Connection.Open();
				} else {
					Connection.Initialize();
				}

				// The statement is rebound to the connection that was just opened and
				// reinitialised before it is used.
				_adoStatement.k(Connection.H());
				_adoStatement.ML(_adoStatement.N());
				_adoStatement.F(_adoStatement.s());
				_adoStatement.iK();
			}

			// Bit 4 of the state flag requires the license check.
			if ((commandStateFlag & 4) > 0) {
				Connection.ValidateLicense();
			}
		}

		/// <summary>
		/// This runs only for readers opened with CloseConnection; it closes both the statement and
		/// the connection.
		/// </summary>
		private void OnDataReaderClosed(object sender, EventArgs e) {
			if (_adoStatement != null) {
				_adoStatement.iE();
			}

			if (Connection != null) {
				Connection.Close();
			}
		}

		private void OnSPOutputResultFetched(object sender, EventArgs e) {
			ISPResultSet rs = (ISPResultSet)sender;

			if (this.parameters != null) {
				foreach (ActiveDirectoryParameter parameter in this.parameters) {
					// A failure reading one parameter is swallowed, so the other parameters still
					// receive their values.
					try {
						if (parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.InputOutput) {
							parameter.Value = rs.GetOutputValue(parameter.O(), (int)parameter.DbType);
						}
						if (parameter.Direction == ParameterDirection.ReturnValue) {
							parameter.Value = rs.GetReturnValue((int)parameter.DbType);
						}

						// A parameter whose value is a result set is replaced by a reader over
						// that result set.
						if (parameter.Value is IResultSet) {
							ActiveDirectoryDataReader r = new ActiveDirectoryDataReader((IResultSet)parameter.Value, parameter.O(), ActiveDirectoryProvider.Settings.ConnectionHelper.g(CommandBehavior.Default));
							r.m();
							parameter.Value = r;
						}
					} catch (Exception) {
					}
				}
			}
		}

		private static ActiveDirectoryProvider.Settings.ConnectionWrapper DEFAULT_CONNECTION = new ActiveDirectoryProvider.Settings.ConnectionWrapper(ActiveDirectoryProvider.Settings.ProviderInfo.EditionName);
	}
}
