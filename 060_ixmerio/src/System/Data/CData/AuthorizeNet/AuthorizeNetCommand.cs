/*
 * Implements an ADO.NET command that turns its text, type and parameters into a statement object
 * from the connection's driver and runs it as a reader, a row count or a scalar. Each execute path
 * first calls VerifyConnectionPresentAndOpen, which creates or reuses the cached statement,
 * rebuilds it when the command text changes, and opens or initializes the connection when the
 * statement's mask asks for it. DeriveParameters then copies the ADO.NET parameters into a reused
 * query-parameter list, converting dates, times and DBNull, before the statement executes.
 * Stored-procedure output values flow back into Parameters through OnSPOutputResultFetched, either
 * from the reader's handler or directly after a non-query. The Begin/End pairs run the synchronous
 * methods on a delegate, guarded by one pending-request flag shared by both kinds.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Collections.Generic;

using CData.Utilities;
using EvdeFen.Sql;
using CData.Core;

namespace System.Data.CData.AuthorizeNet {
  [Designer("System.Data.CData.AuthorizeNet.AuthorizeNetCommandDesigner, System.Data.CData.AuthorizeNet.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class AuthorizeNetCommand : CommandBase, IDbCommand, ICloneable {
    /// <summary>
    /// Delegate shapes used by the Begin/End methods to run ExecuteNonQuery and ExecuteReader
    /// through BeginInvoke and EndInvoke.
    /// </summary>
    private delegate int NonQueryEventHandler(CommandBehavior behavior);
    private delegate AuthorizeNetDataReader ReaderQueryEventHandler(CommandBehavior behavior);

    /// <summary>
    /// Placeholder entity used by VerifyConnectionPresentAndOpen when the connection has no entity
    /// yet or its entity reports IsEntity false, so later steps always have a non-null entity and
    /// driver to build the statement from.
    /// </summary>
    static DatabaseConnection DEFAULT_CONNECTION = new DatabaseConnection(Drivers.Builtin.AuthorizeNet);

    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
    AuthorizeNetTransaction transaction = null;
    AuthorizeNetParameterCollection parameters = new AuthorizeNetParameterCollection();
    bool _designTimeVisible = true;
    string _commandText = "";
    int _commandTimeout = 60;
    /// <summary>
    /// Stored as an int so it can be handed straight to the connection's Create and the driver's
    /// CreateStatement; the CommandType property casts it in both directions.
    /// </summary>
    int _commandType = (int)CommandType.Text;

    /// <summary>
    /// Guards only _pendingAsyncRequest, which is shared by the non-query and reader async paths,
    /// so one outstanding Begin call of either kind blocks the other until the matching End clears
    /// it.
    /// </summary>
    object SyncObject = new object();
    bool _pendingAsyncRequest = false;

    NonQueryEventHandler _nonQueryEvent;
    ReaderQueryEventHandler _readerQueryEvent;
    /// <summary>
    /// Per-command parser cache keyed by command text, filled by GetSqlParser and dropped on
    /// Dispose.
    /// </summary>
    Dictionary<string, SqlParser> _sqlParsers;

    AuthorizeNetConnection providerauthorizenetConnection;

    /// <summary>
    /// Reused across executions by DeriveParameters: slots are resized and updated in place, so the
    /// collection returned is the same object on each call.
    /// </summary>
    global::EvdeFen.Sql.QueryParameterCollection _parameterCache = new global::EvdeFen.Sql.QueryParameterCollection();

    /// <summary>
    /// The driver statement behind this command; created lazily by Prepare or
    /// VerifyConnectionPresentAndOpen and replaced when CommandText no longer matches the text it
    /// was built from.
    /// </summary>
    IDataStatement _adoStatement;

    [ParenthesizePropertyName(true)]
    [DefaultValue("CData ADO.NET Provider for Authorize.Net 2022 - www.cdata.com")]
    [Editor(typeof(AboutAuthorizeNetConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    public string About {
      // The getter returns a fixed build string and the setter discards any value, so assigning
      // About has no effect.
      get {
        return "CData ADO.NET Provider for Authorize.Net 2022 [Build 8257]";
      }
      set { }
    }

    public AuthorizeNetCommand() : this((string)null, (AuthorizeNetConnection)null) { }
    public AuthorizeNetCommand(string commandText) : this(commandText, (AuthorizeNetConnection)null) { }
    /// <summary>
    /// Copy constructor used by Clone: it shares the same connection and transaction objects, but
    /// adds the result of Clone for each parameter rather than the original parameter object.
    /// </summary>
    public AuthorizeNetCommand(AuthorizeNetCommand cmd) : this(cmd.CommandText, cmd.Connection) {
      this.CommandTimeout = cmd.CommandTimeout;
      this.CommandType = cmd.CommandType;
      this.DesignTimeVisible = cmd.DesignTimeVisible;
      this.Transaction = cmd.Transaction;
      this.UpdatedRowSource = cmd.UpdatedRowSource;

      foreach(AuthorizeNetParameter parameter in cmd.Parameters) {
        this.Parameters.Add(parameter.Clone());
      }
    }
    public AuthorizeNetCommand(string commandText, AuthorizeNetConnection connection) : this(commandText, connection, (AuthorizeNetTransaction)null) { }
    public AuthorizeNetCommand(string commandText, AuthorizeNetConnection connection, AuthorizeNetTransaction transaction) {
      // The parser cache is created here, in the constructor every other overload chains to, so it
      // exists before anything calls GetSqlParser.
      _sqlParsers = new Dictionary<string, SqlParser>(StringComparer.Ordinal);

      this.Connection = connection;
      this.CommandText = commandText;
      this.Transaction = transaction;
    }

    public override string CommandText {
      get {
        return _commandText;
      }
      set {
        // Setting the text does not touch the statement; the next Prepare or execute compares it
        // with the statement's original text and rebuilds the statement if they differ.
        _commandText = value;
      }
    }
    protected override DbConnection DbConnection {
      get {
        return providerauthorizenetConnection;
      }
      set {
        providerauthorizenetConnection = (AuthorizeNetConnection)value;
      }
    }
    public AuthorizeNetConnection Connection {
      get {
        return providerauthorizenetConnection;
      }
      set {
        providerauthorizenetConnection = value;
      }
    }
    public override int CommandTimeout {
      get {
        return _commandTimeout;
      }
      set {
        // Pushed straight to an existing statement; if none exists yet, the value is applied when
        // the statement is created.
        _commandTimeout = value;
        if (_adoStatement != null) {
          _adoStatement.SetTimeout(_commandTimeout);
        }
      }
    }
    public override CommandType CommandType {
      get {
        return (CommandType)_commandType;
      }
      set {
        // Changing only the type does not rebuild an existing statement; a rebuild happens only
        // when the text differs.
        _commandType = (int)value;
      }
    }
    protected override DbParameterCollection DbParameterCollection {
      get {
        return this.Parameters;
      }
    }
    public new AuthorizeNetParameterCollection Parameters {
      get {
        return parameters;
      }
    }
    [DesignOnly(true), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public override bool DesignTimeVisible {
      get {
        return _designTimeVisible;
      }
      set {
        _designTimeVisible = value;
      }
    }
    protected override DbTransaction DbTransaction {
      get {
        return Transaction;
      }
      set {
        Transaction = (AuthorizeNetTransaction)value;
      }
    }
    public new AuthorizeNetTransaction Transaction {
      get {
        return transaction;
      }
      set {
        transaction = value;
      }
    }
    public override UpdateRowSource UpdatedRowSource {
      get {
        return updatedRowSource;
      }
      set {
        updatedRowSource = value;
      }
    }

    /// <summary>
    /// Does nothing if no statement has been created yet.
    /// </summary>
    public override void Cancel() {
      if (_adoStatement != null) {
        _adoStatement.Cancel();
      }
    }
    protected override DbParameter CreateDbParameter() {
      return new AuthorizeNetParameter();
    }
    public new AuthorizeNetParameter CreateParameter() {
      return new AuthorizeNetParameter();
    }
    public override int ExecuteNonQuery() {
      return this.ExecuteNonQuery(CommandBehavior.Default);
    }
    /// <summary>
    /// Runs a SingleRow reader and returns the first column of the first row, or null when no row
    /// is read; the using block closes the reader in both cases.
    /// </summary>
    public override object ExecuteScalar() {
      VerifyConnectionPresentAndOpen();
      using (DbDataReader reader = this.ExecuteReader(CommandBehavior.SingleRow)) {
        if (reader.Read()) {
          return reader.GetValue(0);
        }
      }
      return null;
    }

    public IAsyncResult BeginExecuteNonQuery() {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }
    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, object state) {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }
    /// <summary>
    /// The pending flag is cleared before waiting on EndInvoke, so a new Begin call is accepted
    /// even if this End then rethrows an execution error.
    /// </summary>
    public int EndExecuteNonQuery(IAsyncResult asyncResult) {
      lock (SyncObject) {
        _pendingAsyncRequest = false;
      }
      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteDataReader(behavior);
    }

    /// <summary>
    /// Reader path: verify the connection and statement, set the output behavior, execute with
    /// derived parameters, then wrap the result in a data reader with its handlers attached.
    /// </summary>
    private AuthorizeNetDataReader ExecuteDataReader(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();

      try {
        AuthorizeNetDataReader reader = null;
        // With CloseConnection, the reader's Closed event runs OnDataReaderClosed, which closes
        // the statement and the connection; otherwise a null handler is added, which leaves Closed
        // unchanged.
        EventHandler closedHandler = (behavior & CommandBehavior.CloseConnection) != 0 ? new EventHandler(OnDataReaderClosed) : null;

        _adoStatement.SetOutputBehavior(TypeCodes.GetCommandBehavior(behavior));

        // The alias starts empty and is taken from the statement's SQL info when it has one; it is
        // passed to the reader.
        string alias = SqlCloner.EMPTY_STRING;
        if (_adoStatement.GetSqlInfo() != null) {
          alias = _adoStatement.GetSqlInfo().GetAlias();
        }

        reader = new AuthorizeNetDataReader(
          _adoStatement.ExecuteDataAccess(this.DeriveParameters()),
          alias,
          TypeCodes.GetCommandBehavior(behavior)
        );

        // When the statement needs a cursor, the reader's result-set type is changed before any
        // rows are loaded.
        if (_adoStatement.RequiresCursor()) {
          reader.SetResultSetType(1);
        }
        // Output-parameter values from stored-procedure results reach the Parameters collection
        // through this handler.
        reader.AddSPOutputResultHandler(new EventHandler(OnSPOutputResultFetched));
        reader.Closed += closedHandler;
        reader.SetWarningHandler(this.Connection.GetDbEntity().GetWarningHandler());
        reader.InitializeAllRows();
        return reader;
      } catch (Exception ex) {
        // Exceptions whose inner exception is already a DbException are rethrown unchanged;
        // anything else is wrapped in a provider error carrying the original message and
        // exception.
        if (ex.InnerException is DbException) throw;
        throw ErrorFactory.Create(500, SR.Format("Could not execute the specified command: {0}", ex.Message), ex);
      }
    }

    /// <summary>
    /// Executes the statement and returns GetRowsAffected, or 0 when execution yields no result
    /// set.
    /// </summary>
    int ExecuteNonQuery(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();
      IResultSet rs = null;

      try {
        _adoStatement.SetOutputBehavior(TypeCodes.GetCommandBehavior(behavior));

        rs = _adoStatement.ExecuteDataAccess(this.DeriveParameters());
        if (rs != null) {
          int result = rs.GetRowsAffected();

          // A multiple result set is walked result by result, starting with the current one, and
          // each stored-procedure result updates the output parameters; a single stored-procedure
          // result is handled directly.
          if (rs is IMultipleResultSet) {
            global::EvdeFen.Sql.IMultipleResultSet mr = (global::EvdeFen.Sql.IMultipleResultSet)rs;
            do {
              if (mr.IsSPResult()) {
                this.OnSPOutputResultFetched(mr, new EventArgs());
              }
            } while (mr.NextResult());
          }
          else if (rs is ISPResultSet) {
            OnSPOutputResultFetched(rs, new EventArgs());
          }

          // The row count was read before the results were walked, so it comes from the first
          // result.
          return result;
        }
        return 0;
      } catch (Exception ex) {
        if (ex.InnerException is DbException) throw;
        throw ErrorFactory.Create(500, SR.Format("Could not execute the specified command: {0}", ex.Message), ex);
      } finally {
        // Runs whether execution succeeded or threw: the result set is closed, and the statement
        // is closed too when it no longer holds a result set.
        if (rs != null) {
          rs.Close();
        }
        if (_adoStatement.GetResultSet() == null) {
          _adoStatement.Close();
        }
      }
    }

    /// <summary>
    /// Sets the pending flag under the lock before starting the delegate, so a second Begin before
    /// End throws. The delegate is kept in a field so End can call EndInvoke on the same instance.
    /// </summary>
    IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state) {
      lock (SyncObject) {
        if (_pendingAsyncRequest) {
          throw ErrorFactory.Create(500, SR.Format("The command execution cannot proceed due to a pending asynchronous operation already in progress.", ""));
        }
        _pendingAsyncRequest = true;
      }

      _nonQueryEvent = new NonQueryEventHandler(ExecuteNonQuery);
      return _nonQueryEvent.BeginInvoke(behavior, callback, state);
    }

    /// <summary>
    /// Any still-open reader from an earlier call through these overloads is closed before a new
    /// one is opened, so _currentReader holds at most one open reader.
    /// </summary>
    public new AuthorizeNetDataReader ExecuteReader() {
      if (_currentReader != null && !_currentReader.IsClosed) {
        _currentReader.Close();
      }
      this._currentReader = base.ExecuteReader();
      return (AuthorizeNetDataReader)this._currentReader;
    }
    public new AuthorizeNetDataReader ExecuteReader(CommandBehavior behavior) {
      if (_currentReader != null && !_currentReader.IsClosed) {
        _currentReader.Close();
      }
      this._currentReader = base.ExecuteReader(behavior);
      return (AuthorizeNetDataReader)this._currentReader;
    }
    public IAsyncResult BeginExecuteReader(CommandBehavior behavior) {
      return BeginExecuteReader(null, null, behavior);
    }
    public IAsyncResult BeginExecuteReader() {
      return BeginExecuteReader(null, null, CommandBehavior.Default);
    }
    public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state) {
      return BeginExecuteReader(callback, state, CommandBehavior.Default);
    }
    public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state, CommandBehavior behavior) {
      lock (SyncObject) {
        if (_pendingAsyncRequest) {
          throw ErrorFactory.Create(500, SR.Format("The command execution cannot proceed due to a pending asynchronous operation already in progress.", ""));
        }
        _pendingAsyncRequest = true;
      }

      // ExecuteReader here resolves to the public overload taking a behavior, so the async path
      // also closes any earlier open reader.
      _readerQueryEvent = new ReaderQueryEventHandler(ExecuteReader);
      return _readerQueryEvent.BeginInvoke(behavior, callback, state);
    }
    public AuthorizeNetDataReader EndExecuteReader(IAsyncResult asyncResult) {
      lock (SyncObject) {
        _pendingAsyncRequest = false;
      }
      return _readerQueryEvent.EndInvoke(asyncResult);
    }

    /// <summary>
    /// Does nothing unless the connection is open. Otherwise it creates the statement through the
    /// connection, or replaces it when CommandText has changed, then prepares it; unlike
    /// VerifyConnectionPresentAndOpen it never opens the connection.
    /// </summary>
    public override void Prepare() {
      if (Connection == null || Connection.State != ConnectionState.Open) {
        return;
      }
      if (_adoStatement == null) {
        _adoStatement = providerauthorizenetConnection.Create(_commandType, _commandText);
        _adoStatement.SetTimeout(_commandTimeout);
      } else {
        if (_commandText != null && !_commandText.Equals(_adoStatement.GetCommandInfo().GetOriginal())) {
          _adoStatement.Close();
          _adoStatement = providerauthorizenetConnection.Create(_commandType, _commandText);
          _adoStatement.SetTimeout(_commandTimeout);
        }
      }
      _adoStatement.Prepare();
    }
    public void BuildParameters() {
    }

    /// <summary>
    /// Walks the provider's data-access chain through GetNext and gathers warnings from every link
    /// that implements IWarningsSupport; returns an empty list when the connection has no entity.
    /// </summary>
    public List<SQLWarning> GetWarnings() {
      var warnings = new List<SQLWarning>();
      
      var provider = this.Connection.GetDbEntity();
      if (provider != null) {
        
        var dataAccess = provider.GetDataAccess();
        while(dataAccess != null) {
          if (dataAccess is IWarningsSupport) {
            var ws = ((IWarningsSupport)dataAccess).GetWarnings();
            if (ws != null) {
              warnings.AddRange(ws);
            }
          }

          dataAccess = dataAccess.GetNext();
        }
      }

      return warnings;
    }

    /// <summary>
    /// Clears warnings along the same chain that GetWarnings reads.
    /// </summary>
    public void ClearWarnings() {
      var provider = this.Connection.GetDbEntity();
      
      if (provider != null) {
        var dataAccess = provider.GetDataAccess();
        while(dataAccess != null) {
          if (dataAccess is IWarningsSupport) {
            ((IWarningsSupport)dataAccess).ClearWarnings();
          }

          dataAccess = dataAccess.GetNext();
        }
      }
    }

    /// <summary>
    /// Parsers are cached per command text, compared exactly, so texts that differ only in
    /// letter case get separate parsers.
    /// </summary>
    internal override SqlParser GetSqlParser(string commandText) {
      string key = commandText;

      SqlParser parser;
      if (_sqlParsers.TryGetValue(key, out parser)) {
        return parser;
      } else {
        _sqlParsers.Add(key, SqlParser.Parse(commandText));
      }
      return _sqlParsers[key];
    }
    /// <summary>
    /// Fills Parameters from metadata rather than from the caller: stored procedures read the
    /// ProcedureParameters schema and text commands read the prepared statement. Both branches
    /// clear Parameters first, so values set earlier are lost; other command types leave Parameters
    /// unchanged.
    /// </summary>
    internal void FillDeriveParameters() {
      string commandText = CommandText;
      if (string.IsNullOrEmpty(commandText)) {
        throw ErrorFactory.Create(500, SR.Format("{0} property has not been initialized", "CommandText"));
      }
      try {
        if (_commandType == (int)CommandType.StoredProcedure) {
          parameters.Clear();
          // Each schema row becomes one parameter. A PARAMETER_MODE of OUT or INOUT, compared
          // ignoring case, gives Output or InputOutput; any other mode, or a missing one, leaves
          // Input.
          var dataTable = this.Connection.GetSchema(SchemaNames.ProcedureParameters, new String[] { commandText });
          foreach (DataRow row in dataTable.Rows) {
            var parameterName = row["PARAMETER_NAME"] as string;
            var parameterDataType = TypeCodes.GetDbType(row["PROVIDER_TYPE"] as Type);
            var newParameter = new AuthorizeNetParameter(parameterName, parameterDataType);
            var parameterMode = row["PARAMETER_MODE"] as string;
            var parameterDirection = ParameterDirection.Input;
            if (parameterMode != null) {
              var comparerison = StringComparison.InvariantCultureIgnoreCase;
              if (parameterMode.Equals("OUT", comparerison)) {
                parameterDirection = ParameterDirection.Output;
              } else if (parameterMode.Equals("INOUT", comparerison)) {
                parameterDirection = ParameterDirection.InputOutput;
              }
            }
            newParameter.Direction = parameterDirection;
            parameters.Add(newParameter);
          }
        }
        else if (_commandType == (int)CommandType.Text) {
          // Prepare supplies the parsed statement; it returns early when the connection is not
          // open, and then the check below may find no statement, leaving Parameters empty.
          Prepare();
          parameters.Clear();
          if (_adoStatement != null && _adoStatement.GetCommandInfo() != null && _adoStatement.GetCommandInfo().GetStatement() != null) {
            var statement = _adoStatement.GetCommandInfo().GetStatement();
            var list = new List<global::EvdeFen.Sql.QueryParameter>();
            global::EvdeFen.Sql.SqlUtilities.CollectParameters(statement, list);
            foreach (var qp in list) {
              // A name used more than once in the SQL yields one parameter, taken from its first
              // occurrence.
              if (!parameters.Contains(qp.GetName())) {
                var newParameter = new AuthorizeNetParameter(qp.GetName(), qp.GetOriginalValue(), TypeCodes.GetDbType(qp.GetDataType()));
                parameters.Add(newParameter);
              }
            }
          }
        }
      } catch (Exception ex) {
        throw ErrorFactory.Wrap(ex);
      }
    }
    /// <summary>
    /// Converts Parameters into the cached query-parameter list that the statement executes with.
    /// </summary>
    internal override QueryParameterCollection DeriveParameters() {
      var list = _parameterCache;
      var collection = Parameters;

      // When the statement is a procedure call and the first parameter name starts with '?',
      // parameters are reordered to the procedure's declared order, matched with
      // SafeString.Matches. Example: with A then B declared, Parameters[1] matching A and
      // Parameters[0] matching B give order [1, 0]. A declared parameter with no match gets -1 and
      // is skipped, and supplied parameters that match none are left out.
      if (_adoStatement is PVTCommand && Parameters.Count > 0 && Parameters[0].GetParameterName().StartsWith("?")) { 
        var commandInfo = ((PVTCommand)_adoStatement).GetProcedureInfo();
        int parameterCount = commandInfo.GetParameterList().GetCount();
        var order = new int[parameterCount];
        for (int mapIndex = 0; mapIndex < parameterCount; mapIndex++) {
          SpParameterInfo info = commandInfo.GetParameterInfo(mapIndex);
          order[mapIndex] = -1;
          for (int paramIndex = 0; paramIndex < Parameters.Count; paramIndex++) {
            AuthorizeNetParameter param = Parameters[paramIndex];

            if (SafeString.Matches(param.GetParameterName(), 1, info.GetParameterName(), 0)) {
              order[mapIndex] = paramIndex;
              break;
            }
          }
        }

        collection = new AuthorizeNetParameterCollection();
        for (int index = 0; index < order.Length; index++) {
          if (order[index] >= 0) {
            collection.Add(Parameters[order[index]]);
          }
        }
      }

      // The cache is sized to the parameter count. Existing slots are updated in place below, and
      // null slots get new QueryParameter objects.
      list.SetSize(collection.Count);

      int i = 0;

      string dtstr = getDatetimeFormat();

      foreach (AuthorizeNetParameter current in collection) {
        // Direction codes: Input maps to 0, InputOutput to 2, and Output, ReturnValue or anything
        // else to 1.
        int direction = 1;

        switch (current.Direction) {
          case ParameterDirection.Input:
            direction = 0;
            break;
          case ParameterDirection.InputOutput:
            direction = 2;
            break;
          case ParameterDirection.Output:
            direction = 1;
            break;
          default:
            direction = 1;
            break;
        }
        object value = current.Value;

        // DateTime values follow the entity's UseUtc setting. With it on, Local or Unspecified
        // times go through ToUniversalTime; with it off, only Utc times go through ToLocalTime.
        if (current.Value is DateTime) {
          DateTime time = (DateTime)current.Value;
          if (Connection != null) {
            var utc = Connection.GetDbEntity().Settings.UseUtc;
            if (utc && time.Kind != DateTimeKind.Utc)
              time = time.ToUniversalTime();
            else if (!utc && time.Kind == DateTimeKind.Utc)
              time = time.ToLocalTime();

          }

          value = new SafeDateTime(time);
        }
        else if (current.Value is TimeSpan) {
          // A TimeSpan becomes a DateTime by adding its ticks to TimeValues.BASE_TICKS, and is
          // formatted as a time.
          DateTime time = new DateTime(((TimeSpan)current.Value).Ticks + TimeValues.BASE_TICKS);
          value = new SafeDateTime(time);
          ((SafeDateTime)value).SetFormat(SQLFormat.TIME);
        } else if (current.Value == DBNull.Value) {
          // DBNull becomes null, which keeps the type code below at Object.
          value = null;
        }

        // An explicit DbType of DateTime, Date or Time sets the format and overrides the TIME
        // format given to a TimeSpan; any other DbType leaves the format as it was.
        if (value is SafeDateTime) {
          if (DbType.DateTime == current.DbType) {
            ((SafeDateTime)value).SetFormat(SQLFormat.DATETIME);
          } else if (DbType.Date == current.DbType) {
            ((SafeDateTime)value).SetFormat(SQLFormat.DATE);
          } else if (DbType.Time == current.DbType) {
            ((SafeDateTime)value).SetFormat(SQLFormat.TIME);
          }
        }

        // The type code is Object for null values. Otherwise it is the declared DbType, unless
        // that is Object, in which case it is taken from the value's runtime type.
        int dt = (int)DbType.Object;
        if (value != null) {
          dt = (DbType.Object == current.DbType)
            ? (int)TypeCodes.GetDbType(value.GetType())
            : (int)current.DbType;
        }

        var qp = list.Get(i);
        if (qp == null) {
          // BinaryStream values also carry the parameter's Size.
          if (value is BinaryStream) {
            qp = new QueryParameter(current.GetName(), dt, direction, (BinaryStream)value, current.Size);
          } else {
            qp = new QueryParameter(current.GetName(), dt, direction, value);
          }
          list.Set(i, qp);
        } else {
          qp = list.Get(i);
          qp.SetName(current.GetName());
          qp.SetDataType(dt);
          qp.SetDirection(direction);

          if (value is BinaryStream) {
            qp.SetValue((BinaryStream)value, current.Size);
          } else {
            qp.SetValue(value);
          }
        }

        // The source datetime format option is applied only when the connection supplies one.
        if (dtstr != null) {
          qp.SetDatetimeFormat(dtstr);
        }
        i++;
      }
      return list;
    }
    #region IDbCommand Members

    /// <summary>
    /// Builds the copy through the copy constructor.
    /// </summary>
    object ICloneable.Clone() {
      return new AuthorizeNetCommand(this);
    }

    #endregion

    /// <summary>
    /// Closes the statement under a lock on this instance, discarding any exception from Close so
    /// disposal continues, then drops the caches and parameters. Parameters returns null
    /// afterwards.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        lock (this) {
          if (_adoStatement != null) {
            try {
              _adoStatement.Close();
            } catch {
            }
            _adoStatement = null;
          }
          _sqlParsers = null;
          parameters = null;
          _parameterCache = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Throws when no connection is set. Otherwise it makes sure _adoStatement matches the current
    /// text and entity, and that the connection is opened or initialized as the statement's
    /// required mask demands. Every execute path relies on this running first.
    /// </summary>
    void VerifyConnectionPresentAndOpen() {

      if (Connection == null) {
        throw ErrorFactory.Create(240);
      }

      var provider = Connection.GetDbEntity();
      IDatabaseDriver factory;
      // The connection's own driver is used only once its entity is real; until then both the
      // entity and the driver come from the placeholder.
      if (provider == null || !provider.IsEntity()) {
        provider = DEFAULT_CONNECTION; // to avoid null check later...
        factory = provider.GetDriver();
      } else {
        factory = Connection.GetProvider();
      }

      if (_adoStatement == null) {
        _adoStatement = factory.CreateStatement(provider, _commandType, _commandText);
        _adoStatement.SetTimeout(_commandTimeout);
      } else {
        // A text change rebuilds the statement; the same text on a different entity only rebinds
        // the existing statement to it.
        if (_commandText != null && !_commandText.Equals(_adoStatement.GetCommandInfo().GetOriginal())) {
          _adoStatement.Close();
          _adoStatement = factory.CreateStatement(provider, _commandType, _commandText);
          _adoStatement.SetTimeout(_commandTimeout);
        } else if (_adoStatement.GetEntity() != provider) {
          _adoStatement.SetEntity(provider);
        }
      }

      int flags = _adoStatement.GetRequiredMask();

      // Once the connection is opened or initialized, the statement is moved off the placeholder
      // entity and onto the real one, and its data-access chain and events are set up again. A data
      // connection that is not open (one a refused Open left) is opened again, through the licence check.
      if (!provider.IsEntity() || ((flags & 2) > 0 && Connection.State != ConnectionState.Open)) {
        if ((flags & 2) > 0) {
          Connection.Open();
        }
        else {
          Connection.Initialize();
        }

        _adoStatement.SetEntity(Connection.GetDbEntity());
        _adoStatement.SetCommandInfo(_adoStatement.GetCommandInfo());
        _adoStatement.SetNext(_adoStatement.GetRootDataAccess());
        _adoStatement.SetupEvents();
      }

      // When the mask has bit 4 set, FillDTX runs on the connection after any open or initialize
      // above.
      if ((flags & 4) > 0) {
        Connection.FillDTX();
      }

    }

    /// <summary>
    /// Attached only to readers opened with CloseConnection: closing the reader closes the
    /// statement and then the connection.
    /// </summary>
    private void OnDataReaderClosed(object sender, EventArgs e) {
      if (_adoStatement != null) {
        _adoStatement.Close();
      }

      if (Connection != null) {
        Connection.Close();
      }
    }

    /// <summary>
    /// Copies values by name from the stored-procedure result into every Output, InputOutput or
    /// ReturnValue parameter and skips Input ones. A value that is itself a result set is replaced
    /// by a fully loaded data reader named after the parameter.
    /// </summary>
    void OnSPOutputResultFetched(object sender, EventArgs e) {
      ISPResultSet rs = (ISPResultSet)sender;

      if (this.parameters != null) {
        foreach (AuthorizeNetParameter param in parameters) {
          if (param.Direction != ParameterDirection.Output && param.Direction != ParameterDirection.InputOutput && param.Direction != ParameterDirection.ReturnValue) {
            continue;
          }
          try {
            param.Value = rs.GetOutputValue(param.GetName(), (int)param.DbType);
            //there might be an ResultSet in Output parameter.
            if (param.Value is IResultSet) {
              AuthorizeNetDataReader reader = new AuthorizeNetDataReader(((IResultSet)param.Value), param.GetName(), TypeCodes.GetCommandBehavior(CommandBehavior.Default));
              reader.InitializeAllRows();
              param.Value = reader;
            }
          } catch (Exception) {
          }
        }
      }
    }

    /// <summary>
    /// Returns null when there is no connection, and DeriveParameters then applies no datetime
    /// format.
    /// </summary>
    string getDatetimeFormat() {
      if (Connection == null) {
        return null;
      }

      return (string)Connection.GetDbEntity().Option(global::EvdeFen.Sql.DbOptions.SourceDatetimeStringFormat, null);
    }
  }
}
