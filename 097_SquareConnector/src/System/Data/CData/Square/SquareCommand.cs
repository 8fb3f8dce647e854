/*
 * Runs SQL text or stored-procedure calls over a SquareConnection by handing them to an
 * ActiveStatement and wrapping what comes back as either a SquareDataReader or a rows-affected
 * count. Every execution path first goes through VerifyConnectionPresentAndOpen, which creates or
 * reuses the statement, rebuilds it when CommandText has changed, and carries out the recovery
 * steps the statement reports. DeriveParameters then turns the SquareParameter collection into a
 * reused QueryParameterCollection that is passed to Execute. Stored-procedure output and return
 * values are copied back into the parameters through OnSPOutputResultFetched. The asynchronous
 * Begin/End pairs wrap the synchronous methods in delegates and share one pending-request flag.
 */
using System.Data;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Linq;

using EvdeFen.Sql;
using SquareConnector;

namespace System.Data.CData.Square {
using System;
  using System.ComponentModel;
  using System.Data.Common;
  using System.Runtime.Remoting.Messaging;
  
  [Designer("System.Data.CData.Square.SquareCommandDesigner, System.Data.CData.Square.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class SquareCommand : CommandBase, IDbCommand, IDisposable, ICloneable {
    #region Fields
    /// <summary>
    /// Backing field for both the typed Connection property and the DbConnection override, so
    /// setting either one changes the connection used for the next statement.
    /// </summary>
    private SquareConnection providersquareConnection = null;
    /// <summary>
    /// Created lazily by Prepare or VerifyConnectionPresentAndOpen. It is replaced when CommandText
    /// no longer equals its parser's original text, and it is released by Close or by
    /// OnDataReaderClosed.
    /// </summary>
    private ActiveStatement _adoStatement = null;
    private delegate int NonQueryEventHandler(CommandBehavior behavior);
    private delegate SquareDataReader ReaderQueryEventHandler(CommandBehavior behavior);
    /// <summary>
    /// Stored by the matching Begin method so that the End method can call EndInvoke on the same
    /// delegate instance; End must therefore follow its own Begin on the same command.
    /// </summary>
    private NonQueryEventHandler _nonQueryEvent;
    private ReaderQueryEventHandler _readerQueryEvent;
    
    /// <summary>
    /// Each distinct text passed to GetSqlParser adds one entry, and entries are never removed
    /// until Close sets the whole dictionary to null.
    /// </summary>
    private Dictionary<string, SqlParser> _sqlParsers = new Dictionary<string, SqlParser>(StringComparer.Ordinal);
    #endregion Fields
        #region Properties
    
    [DefaultValue("CData ADO.NET Provider for Square 2023 - www.provider.example")]
    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutSquareConnectionTypeEditor), typeof(UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    public string About {
      get {
                return "CData ADO.NET Provider for Square 2023 [Build 8771]";
      }
      // Assignments are ignored; the getter always returns the fixed build string.
      set{}
    }

    /// <summary>
    /// Changing the text does not touch the current statement; the change is detected on the next
    /// Prepare or execution by comparing against the parser's original text.
    /// </summary>
    public override string CommandText {
      get { return _commandText; }
      set { _commandText = value; }
    }

    protected override DbConnection DbConnection {
      get { return providersquareConnection; }
      // The cast throws InvalidCastException for a DbConnection of another type; null passes
      // through.
      set { providersquareConnection = (SquareConnection)value; }
    }

    new public SquareConnection Connection {
      get { return providersquareConnection; }
      set { providersquareConnection = value; }
    }

    public override int CommandTimeout {
      get { return _commandTimeout; }
      set {
        _commandTimeout = value;
        // New statements receive the timeout when they are created, so it only has to be pushed
        // here into a statement that already exists.
        if (_adoStatement != null)
          _adoStatement.SetTimeout(_commandTimeout);
      }
    }

    /// <summary>
    /// Kept as an int because that is the form passed to CreateStatement and compared in
    /// FillDeriveParameters.
    /// </summary>
    public override CommandType CommandType {
      get { return (CommandType)_commandType; }
      set { _commandType = (int)value; }
    }

    protected override DbParameterCollection DbParameterCollection {
      // Returns the same SquareParameterCollection instance as Parameters, so generic DbCommand
      // callers and typed callers share one set.
      get { return Parameters; }
    }

    new public SquareParameterCollection Parameters {
      get { return parameters; }
    }

    [DefaultValue(true)]
    [Browsable(false)]
    [DesignOnly(true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override bool DesignTimeVisible {
      get { return _designTimeVisible; }
      set { _designTimeVisible = value; }
    }

    protected override DbTransaction DbTransaction {
      get { return Transaction; }
      // The cast throws InvalidCastException for a DbTransaction that is not a SquareTransaction.
      set { Transaction = (SquareTransaction)value; }
    }

    new public SquareTransaction Transaction {
      get { return transaction; }
      set { transaction = value; }
    }

    public override UpdateRowSource UpdatedRowSource {
      get { return updatedRowSource; }
      set { updatedRowSource = value; }
    }
    #endregion Properties
        #region Constructors
    /// <overloads>Initializes a new instance of SquareCommand</overloads>
    /// <summary>Default Constructor</summary>
    public SquareCommand() : this(null, null) { }

    public SquareCommand(string commandText) : this(commandText, null) { }
    /// <summary>Copy Constructor</summary>
    /// <param name="cmd">SquareCommand to copy</param>
    public SquareCommand(SquareCommand cmd) : this(cmd.CommandText, cmd.Connection) {
      this.CommandTimeout = cmd.CommandTimeout;
      this.CommandType                 = cmd.CommandType;
      this.DesignTimeVisible           = cmd.DesignTimeVisible;
      this.Transaction                 = cmd.Transaction;
      this.UpdatedRowSource            = cmd.UpdatedRowSource;
      // Each parameter is added through Clone rather than shared with the source command.
      foreach (SquareParameter prm in cmd.Parameters)
        ((DbParameterCollection)this.Parameters).Add(prm.Clone());
    }

    /// <summary>Initializes a new instance of SquareCommand</summary>
    /// <param name="commandText">The text of the query.</param>
    /// <param name="connection">A SquareConnection that represents the connection to an instance of DataSource.</param>
    public SquareCommand(string commandText, SquareConnection connection) : this(commandText, connection, null) { }

    /// <summary>Initializes a new instance of SquareCommand</summary>
    /// <param name="commandText">The text of the query.</param>
    /// <param name="connection">A SquareConnection that represents the connection to an instance of DataSource.</param>
    /// <param name="transaction">The SquareTransaction in which the SquareCommand executes. </param>
    public SquareCommand(string commandText, SquareConnection connection, SquareTransaction transaction)
      : base() {
      Connection = connection;
      CommandText = commandText;
      Transaction = transaction;
    }
    #endregion Constructors

    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
    private SquareTransaction transaction = null;
    private SquareParameterCollection parameters = new SquareParameterCollection();
    private Boolean _designTimeVisible = true;
    private string _commandText = "";
    private Int32 _commandTimeout = 60; //no max as per MSDN
    private int _commandType = (int) CommandType.Text;
    /// <summary>
    /// Guards only _pendingAsyncRequest. Delegate setup and invocation happen outside the lock.
    /// </summary>
    private Object SyncObject = new Object();
    /// <summary>
    /// Stays true from a Begin call until the matching End call. Reader and non-query Begins share
    /// this flag, so neither kind can start while the other is pending.
    /// </summary>
    private Boolean _pendingAsyncRequest = false;
    /// <summary>
    /// Reused across executions: DeriveParameters resizes it and overwrites QueryParameter objects
    /// by index instead of allocating a new collection.
    /// </summary>
    private QueryParameterCollection _parameterCache = new QueryParameterCollection();
    /// <summary>
    /// Keys are lowercased by SetContextVariable, and the map is handed to the statement on every
    /// Prepare and execution.
    /// </summary>
    private ContextVariableMap<string, string> _contextVariables = new ContextVariableMap<string, string>();

    #region DbCommand overrides

    public override void Cancel() {
      // Does nothing if the command has not yet created a statement.
      if (_adoStatement != null)
        _adoStatement.Cancel();
    }

    protected override DbParameter CreateDbParameter() {
      return new SquareParameter();
    }

    new public SquareParameter CreateParameter() {
      return new SquareParameter();
    }

    public override int ExecuteNonQuery() {
      return ExecuteNonQuery(CommandBehavior.Default);
    }

    public override object ExecuteScalar() {
      // The connection is also checked again inside ExecuteDataReader. If the first row exists,
      // only its first column is returned; a query with no rows yields null rather than DBNull.
      VerifyConnectionPresentAndOpen();
      // This resolves to the typed ExecuteReader, so any reader this command still has open is
      // closed first, and the using block closes the new one.
      using (DbDataReader reader = ExecuteReader(CommandBehavior.SingleRow)) {
        if (reader.Read())
          return reader.GetValue(0);
      }
      return null;
    }

    public IAsyncResult BeginExecuteNonQuery() {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }

    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, object state) {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }

    public int EndExecuteNonQuery(IAsyncResult asyncResult) {
      // The flag is cleared before EndInvoke, so a new Begin is allowed even if the delegate
      // rethrows an exception from ExecuteNonQuery.
      lock (SyncObject)
        _pendingAsyncRequest = false;

      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    public void SetContextVariable(string variableName, string variableValue) {
      // ToLower throws NullReferenceException for a null name. The value reaches the statement
      // only on the next Prepare or execution.
      _contextVariables.Add(variableName.ToLower(), variableValue);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      // DbCommand.ExecuteReader overloads route here, which is how the typed ExecuteReader methods
      // end up in ExecuteDataReader.
      return ExecuteDataReader(behavior);
    }

    private SquareDataReader ExecuteDataReader(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();
      try {
        // Only with CommandBehavior.CloseConnection does closing the reader also close the
        // statement and the connection, through OnDataReaderClosed.
        EventHandler closedHandler = (behavior & CommandBehavior.CloseConnection) != 0 ? new EventHandler(OnDataReaderClosed) : null;
        _adoStatement.SetBehavior(TypeMapper.MapBehavior(behavior));
        string alias;
        // The reader is named after the statement's table alias, or after the default table name
        // when the statement has no table.
        if (_adoStatement.GetTable() == null)
          alias = ResultConstants.DefaultTableName;
        else
          alias = _adoStatement.GetTable().GetAlias();
        // Parameters are derived at this point, so values changed after Prepare are still sent.
        IResultSet result = _adoStatement.Execute(DeriveParameters());
        SquareDataReader reader = new SquareDataReader(result, alias, TypeMapper.MapBehavior(behavior));
        if (_adoStatement.IsStoredProcedure())
          reader.SetResultKind(1);
        // Lets the reader hand stored-procedure output results back so that the output parameters
        // of this command get filled in.
        reader.SetOutputResultHandler(new EventHandler(OnSPOutputResultFetched));
        reader.Closed += closedHandler;
        // Options must be applied before Initialize, which is the last step before the reader is
        // returned.
        reader.ApplyOptions(Connection.GetDriver().GetReaderOptions());
        reader.Initialize();
        return reader;
      }
      catch (Exception ex) {
        // Exceptions that already wrap a DbException are rethrown unchanged; anything else is
        // wrapped with code 500 and the original message.
        if (ex.InnerException is DbException)
          throw;
        throw ExceptionFactory.CreateException(500, Localizer.Format("Could not execute the specified command: {0}", new object[] { ex.Message }), ex);
      }
    }

    private int ExecuteNonQuery(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();
      IResultSet result = null;
      try {
        _adoStatement.SetBehavior(TypeMapper.MapBehavior(behavior));
        // A null result means nothing was returned, and 0 is reported.
        result = _adoStatement.Execute(DeriveParameters());
        if (result == null)
          return 0;

        // Rows affected are read before the result sets are walked, so it is the count of the
        // first result.
        int rowsAffected = result.GetRowsAffected();
        if (result is IMultipleResultSet) {
          IMultipleResultSet multiple = (IMultipleResultSet)result;
          // Walks every result in a multiple result. For example, with three results where only
          // the last is a procedure result, the handler runs once, on the third.
          do {
            if (multiple.IsSPResult())
              OnSPOutputResultFetched(multiple, new EventArgs());
          } while (multiple.NextResult());
        }
        else if (result is ISPResultSet) {
          OnSPOutputResultFetched(result, new EventArgs());
        }
        return rowsAffected;
      }
      catch (Exception ex) {
        if (ex.InnerException is DbException)
          throw;
        throw ExceptionFactory.CreateException(500, Localizer.Format("Could not execute the specified command: {0}", new object[] { ex.Message }), ex);
      }
      finally {
        // The result is always closed, while the statement is kept open only if it still holds a
        // pending result.
        if (result != null)
          result.Close();
        if (_adoStatement.GetPendingResult() == null)
          _adoStatement.Close();
      }
    }

    private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state) {
      lock (SyncObject) {
        // A second Begin before its End fails with code 500 instead of overwriting the stored
        // delegate.
        if (_pendingAsyncRequest)
          throw ExceptionFactory.CreateDriverException(500, Localizer.Format("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[] { "" }));
        _pendingAsyncRequest = true;
      }
      _nonQueryEvent = new NonQueryEventHandler(ExecuteNonQuery);
      return _nonQueryEvent.BeginInvoke(behavior, callback, state);
    }

    /// <summary>
    /// Executes the specified sql command, and returns a SquareDataReader object.
    /// </summary>
    /// <returns>SquareDataReader object.</returns>
    new public SquareDataReader ExecuteReader() {
      // An earlier reader from this command that is still open is closed before the new one
      // replaces CurrentReader.
      if (CurrentReader != null && !CurrentReader.IsClosed)
        CurrentReader.Close();
      this.CurrentReader = base.ExecuteReader();
      return (SquareDataReader) this.CurrentReader;
    }

    /// <summary>
    /// Executes the specified sql command, and returns a SquareDataReader object.
    /// </summary>
    /// <param name="behavior"></param>
    /// <returns>SquareDataReader object.</returns>
    new public SquareDataReader ExecuteReader(CommandBehavior behavior) {
      if (CurrentReader != null && !CurrentReader.IsClosed)
        CurrentReader.Close();
      this.CurrentReader = base.ExecuteReader(behavior);
      return (SquareDataReader) this.CurrentReader;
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
        if (_pendingAsyncRequest)
          throw ExceptionFactory.CreateDriverException(500, Localizer.Format("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[] { "" }));
        _pendingAsyncRequest = true;
      }
      // Binds to ExecuteReader(CommandBehavior), so the asynchronous path also closes the previous
      // reader.
      _readerQueryEvent = new ReaderQueryEventHandler(ExecuteReader);
      return _readerQueryEvent.BeginInvoke(behavior, callback, state);
    }

    /// <summary>
    /// Completes asynchronous execution of an SQL statement.
    /// </summary>
    /// <param name="asyncResult">Asynchronous call status information</param>
    /// <returns>SquareDataReader object.</returns>
    public SquareDataReader EndExecuteReader(IAsyncResult asyncResult) {
      lock (SyncObject)
        _pendingAsyncRequest = false;

      return _readerQueryEvent.EndInvoke(asyncResult);
    }

    public override void Prepare() {	
      // Both early returns leave the statement unprepared without an error; execution still builds
      // it later through VerifyConnectionPresentAndOpen.
      if (Connection == null) return;
      if (Connection.State != ConnectionState.Open) return;
      if (_adoStatement == null) {
        _adoStatement = providersquareConnection.CreateStatement(_commandType, _commandText);
        _adoStatement.SetTimeout(_commandTimeout);
      }
      else {
        // A null CommandText keeps the existing statement rather than replacing it.
        if (_commandText != null && !_commandText.Equals(_adoStatement.GetSqlParser().GetOriginal())) {
          _adoStatement.Close();
          _adoStatement = providersquareConnection.CreateStatement(_commandType, _commandText);
          _adoStatement.SetTimeout(_commandTimeout);
        }
      }
      _adoStatement.SetContextVariables(_contextVariables);
      _adoStatement.Prepare();
    }

    public void BuildParameters() {
    }

    /// <summary>
    /// Get the warnings that occur during the execution of a DataSource query.
    /// </summary>
    /// <returns></returns>
    public List<SQLWarning> GetWarnings() {
      // The driver's managers form a chain linked by GetNext. Warnings are collected from every
      // manager that implements IWarningsSupport, and the list is empty when the driver is null.
      var warnings = new List<SQLWarning>();
      // Connection must be set, or this dereference throws.
      var conn = Connection.GetDriver();

      if (conn != null) {
        var mgr = conn.GetManager();
        while (mgr != null) {
          if (mgr is IWarningsSupport) {
            var list = ((IWarningsSupport)mgr).GetWarnings();
            if (list != null) warnings.AddRange(list);
          }
          mgr = mgr.GetNext();
        }
      }

      return warnings;
    }

    /// <summary>
    /// Clear the warnings.
    /// </summary>
    public void ClearWarnings() {
      // Walks the same manager chain as GetWarnings and clears each manager that supports
      // warnings.
      var conn = Connection.GetDriver();

      if (conn != null) {
        var mgr = conn.GetManager();
        while (mgr != null) {
          if (mgr is IWarningsSupport) {
            ((IWarningsSupport)mgr).ClearWarnings();
          }
          mgr = mgr.GetNext();
        }
      }
    }

    #endregion DbCommand overrides


    #region Override internal methods impl.

    internal override SqlParser GetSqlParser(string commandText) {
      // A null command text makes the dictionary lookup throw ArgumentNullException.
      string key = commandText;        
      SqlParser sqlParser;
      // Parsed SQL is cached per command text, compared exactly, so repeated texts are parsed
      // once.
      if (_sqlParsers.TryGetValue(key, out sqlParser)) {
        return sqlParser;
      }

      // If Parse throws, nothing is cached, so the same text is parsed again on the next call.
      _sqlParsers.Add(key, SqlParser.Parse(commandText));
      return _sqlParsers[key];          
    }

    internal override ActiveStatement GetCDataStatement() {
      return _adoStatement;
    }

    internal override System.Collections.Hashtable GetContextVariables() {
      return _contextVariables;
    }

    internal void FillDeriveParameters() {
      // Fills Parameters from metadata: procedure parameters from the schema for StoredProcedure,
      // or parameters found in the parsed SQL for Text. Any other command type leaves the
      // collection untouched.
      string command = this.CommandText;

      if (String.IsNullOrEmpty(command)) throw ExceptionFactory.CreateDriverException(500, Localizer.Format("{0} property has not been initialized", new object[] { "CommandText" }));

      try {
        if (_commandType == (int)CommandType.StoredProcedure) {
          this.parameters.Clear();

          // The existing parameters are replaced with one per schema row, in schema order.
          var schemaTable = this.Connection.GetSchema(SchemaCollections.ProcedureParameters, new string[] { command });
          foreach (DataRow row in schemaTable.Rows) {
            var name = row["PARAMETER_NAME"] as string;
            DbType type = TypeMapper.ToDbType(row["PROVIDER_TYPE"] as Type);

            var arg = new SquareParameter(name, type);

            // A mode of OUT maps to Output and INOUT to InputOutput, ignoring case; any other
            // mode, or a missing one, stays Input.
            var direction = row["PARAMETER_MODE"] as string;
            ParameterDirection argdir = ParameterDirection.Input;
            if (direction != null) {
              StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;
              if (direction.Equals("OUT", comparison)) {
                argdir = ParameterDirection.Output;
              } else if (direction.Equals("INOUT", comparison)) {
                argdir = ParameterDirection.InputOutput;
              }
            }
            arg.Direction = argdir;

            ((DbParameterCollection)this.parameters).Add(arg);
          }
        } else if (_commandType == (int)CommandType.Text) {
          // Prepare returns silently when the connection is not open, in which case the null check
          // below leaves the parameter list empty after the Clear.
          this.Prepare();
          this.parameters.Clear();
          
          if (_adoStatement != null && _adoStatement.GetSqlParser() != null && _adoStatement.GetSqlParser().GetStatement() != null) {
            var stmt = _adoStatement.GetSqlParser().GetStatement();

            var plist = new List<QueryParameter>();
            SqlUtilities.CollectParameters(stmt, plist);
            // A name that appears several times in the SQL yields only one parameter, created from
            // its first occurrence.
            foreach (var param in plist) {
              if (!this.parameters.Contains(param.GetName()))
                ((DbParameterCollection)this.parameters).Add(new SquareParameter(param.GetName(), param.GetOriginalValue(), TypeMapper.FromSqlType(param.GetDataType())));
            }
          }
        }
      }
      catch (Exception ex) {
        // Every failure, including the missing-CommandText case inside the try, is rethrown
        // through ExceptionFactory.
        throw ExceptionFactory.CreateException(ex);
      }
    }


    internal override QueryParameterCollection DeriveParameters() {
      QueryParameterCollection list = _parameterCache;
      SquareParameterCollection paramSet = Parameters;

      // Reordering applies only to stored-procedure statements whose first parameter's source
      // column contains "?". All other cases use the parameters in their collection order.
      if (_adoStatement is StoredProcedureStatement && Parameters.Count > 0 && KeywordRegistry.Contains(Parameters[0].GetSourceColumn(), "?", false)) {
        StoredProcedureInfo procInfo = ((StoredProcedureStatement)_adoStatement).GetStoredProcInfo();

        int paramCount = procInfo.GetSignature().GetParameterCount();
        // mappings[i] holds the index of the first parameter matching signature slot i, or -1. For
        // example, with slots (a, b) and parameters [b, a], it becomes [1, 0], and the new set is
        // [a, b].
        int[] mappings = new int[paramCount];
        for (int i = 0; i < paramCount; i++) {
          SpParameterInfo param = procInfo.GetItem(i);

          mappings[i] = -1;
          for (int j = 0; j < Parameters.Count; j++) {
            SquareParameter arg = Parameters[j];

            if (KeywordRegistry.EqualsIgnoreCase(arg.GetSourceColumn(), 1, param.GetParameterName(), 0)) {
              mappings[i] = j;
              break;
            }
          }
        }

        SquareParameterCollection new_param_set = new SquareParameterCollection();
        // Signature slots with no matching parameter are dropped, and parameters that match no
        // slot are not passed on.
        for (int i = 0; i < paramCount; i++) {
          if (mappings[i] >= 0) ((DbParameterCollection)new_param_set).Add(this.Parameters[mappings[i]]);
        }
        paramSet = new_param_set;
      }

      // The size starts at the parameter count and shrinks by one for each ReturnValue parameter.
      // For example, three parameters of which one is ReturnValue give two slots, filled at
      // indexes 0 and 1.
      list.SetSize(paramSet.Count);

      int idx = 0;
      foreach (SquareParameter param in paramSet) {
        if (param.Direction == ParameterDirection.ReturnValue) {
          list.SetSize(list.Count - 1);
          continue;
        }
        
        // The codes are Input 0, Output 1 and InputOutput 2. ReturnValue was skipped above, so the
        // initial 1 is always overwritten.
        int direction = 1;
        switch (param.Direction) {
          case ParameterDirection.Input:
            direction = 0;
            break;

          case ParameterDirection.Output:
            direction = 1;
            break;

          case ParameterDirection.InputOutput:
            direction = 2;
            break;
        }

        object paramValue = param.Value;
        if (param.Value is System.DateTime) {
          DateTime dtvalue = (DateTime) param.Value;
          if (Connection != null) {
            bool localsettings = Connection.GetDriver().Properties.LocalTimeStamp;
            // With LocalTimeStamp on, Local and Unspecified values are converted to UTC
            // (Unspecified is treated as local). With it off, UTC values become local. Without a
            // connection, the value is left as is.
            if (localsettings && dtvalue.Kind != DateTimeKind.Utc) {
              dtvalue = dtvalue.ToUniversalTime();
            } else if (!localsettings && dtvalue.Kind == DateTimeKind.Utc) {
              dtvalue = dtvalue.ToLocalTime();
            }
          }
          paramValue = new DateTimeValue(dtvalue);
        }
        else if (param.Value is System.TimeSpan) {
          if (GetUseMIRORELTime()) {
            TimeSpan timevalue = (System.TimeSpan) param.Value;
            // The fourth argument is the sub-second part in ticks times 100, that is, nanoseconds.
            // For example, 1.5 s is 15,000,000 ticks, the remainder is 5,000,000, and this passes
            // 500,000,000. Days are not carried, since Hours is the 0 to 23 component.
            paramValue = TimeValue.Create(timevalue.Hours, timevalue.Minutes, timevalue.Seconds, (int) (timevalue.Ticks % TimeSpan.TicksPerSecond) * 100);
          }
          else {
            TimeSpan timevalue = (System.TimeSpan) param.Value;
            // Without the UseMIRORELTime option, a TimeSpan is carried as a date-time offset from
            // TimeConstants.BaseTicks and then tagged as a Time type.
            DateTime dtTimevalue = new DateTime(timevalue.Ticks + TimeConstants.BaseTicks);
            paramValue = new DateTimeValue(dtTimevalue);
            ((DateTimeValue)paramValue).SetDataType(global::System.Data.DbType.Time);
          }
        }
        else if (param.Value == System.DBNull.Value){
          // DBNull is sent as null, so the type below comes from the declared DbType or falls back
          // to Object.
          paramValue = null;
        }

        if (paramValue is DateTimeValue) {
          // A declared DateTime, Date or Time DbType overrides the tag on the value, including the
          // Time tag set for TimeSpan values.
          if (DbType.DateTime == param.DbType) {
            ((DateTimeValue)paramValue).SetDataType(global::System.Data.DbType.DateTime);
          }
          else if (DbType.Date == param.DbType) {
            ((DateTimeValue)paramValue).SetDataType(global::System.Data.DbType.Date);
          }
          else if (DbType.Time == param.DbType) {
            ((DateTimeValue)paramValue).SetDataType(global::System.Data.DbType.Time);
          }
        }

        // Order of choice: a non-Object declared DbType wins; otherwise the type is inferred from
        // the value's runtime type. A null value keeps Object unless a type was set explicitly.
        int type = (int)DbType.Object;
        if (paramValue != null) {
          type = (int)(param.DbType == DbType.Object ? TypeMapper.ToDbType(paramValue.GetType()) : param.DbType);
        }
        else if (param.IsTypeSpecified()) {
          type = (int)param.DbType;
        }

        QueryParameter p = list.Get(idx);
        // Slots left by an earlier execution are updated in place; only new slots get a new
        // QueryParameter. Stream values also carry the parameter Size.
        if (p == null) {
          if (paramValue is StreamValue) {
            p = new QueryParameter(param.GetParameterName(), type, direction, (StreamValue)paramValue, param.Size);
          }
          else {
            p = new QueryParameter(param.GetParameterName(), type, direction, paramValue);
          }
          list.Set(idx, p);
        }
        else {
          p = list.Get(idx);
          p.SetName(param.GetParameterName());
          p.SetDataType(type);
          p.SetDirection(direction);
          if (paramValue is StreamValue) {
            p.SetValue((StreamValue)paramValue, param.Size);
          }
          else {
            p.SetValue(paramValue);
          }
        }
        // Date formats are taken from the driver on every execution, so a change to them applies
        // to the next call.
        p.SetSourceDateTimeFormats(Connection.GetDriver().GetDateFormats());

        ++idx;
      }

      return list;
    }
    #endregion

    #region methods

    object ICloneable.Clone(){
      // Cloning goes through the copy constructor, so the clone has its own statement and parser
      // cache.
      return new SquareCommand(this);
    }

    protected override void Close() {
      lock (this) {
        if (_adoStatement != null) {
          try {
            // Errors from closing the statement are swallowed so that the rest of Close still
            // runs.
            _adoStatement.Close();
          }
          catch {
          }

          _adoStatement = null;
        }
        // After this point Parameters returns null and the parser cache is gone.
        _sqlParsers = null;
        this.parameters = null;
        _parameterCache = null;
      }
      base.Close();
    }      
    #endregion



    //Verify that we have a valid connection and that it's open
    private void VerifyConnectionPresentAndOpen() {
      StatementFactory authProvider;
      ConnectionWrapper driver;
      int result;      

      // Code 240 is raised when no connection has been assigned.
      if (Connection == null)
        throw ExceptionFactory.CreateFromCode(240);

      driver = Connection.GetDriver();
      // When the connection's driver is missing or not fully initialized, the statement is built
      // against the shared DEFAULT_CONNECTION and its factory, then moved to the real driver once
      // the connection has been opened or initialized below.
      if (driver == null || !driver.IsInitComplete())
      {
        driver = DEFAULT_CONNECTION;
        authProvider = driver.GetStatementFactory();
      }
      else
        authProvider = Connection.GetStatementFactory();

      if (_adoStatement == null)
      {
       _adoStatement = authProvider.CreateStatement(driver, _commandType, _commandText);
       _adoStatement.SetTimeout(_commandTimeout);
      }
      else
      {
        // A changed text rebuilds the statement. Otherwise the same statement is rebound only when
        // it belongs to a different driver instance.
        if (_commandText != null && !_commandText.Equals(_adoStatement.GetSqlParser().GetOriginal()))
        {
          _adoStatement.Close();
          _adoStatement = authProvider.CreateStatement(driver, _commandType, _commandText);
          _adoStatement.SetTimeout(_commandTimeout);
        }
        else if ((object)_adoStatement.GetDriver() != (object)driver)
        {
          _adoStatement.SetDriver(driver);
        }
      }

      _adoStatement.SetContextVariables(_contextVariables);

      // The recovery action is a set of bit flags: bit 2 chooses Open over Initialize for a driver
      // that is not ready, and bit 4 starts a transaction.
      result = _adoStatement.GetRecoveryAction();
      if (!driver.IsInitComplete())
      {
        if ((result & 2) > 0)
        {
          Connection.Open();
        }
        else
        {
          Connection.Initialize();
        }
        // After the connection comes up, the statement is moved to the connection's current
        // driver, and its parser, managers and prepared statements are set again against it.
        _adoStatement.SetDriver(Connection.GetDriver());
        _adoStatement.SetSqlParser(_adoStatement.GetSqlParser());
        _adoStatement.SetManagers(_adoStatement.GetManagers());
        _adoStatement.SetPreparedStatements();
      }      

      if ((result & 4) > 0)
      {
        Connection.InitTransaction();
      }      
    } 


    #region private methods

    private void OnDataReaderClosed(object sender, EventArgs e) {
      // Attached only when the reader was opened with CloseConnection, so closing that reader ends
      // both the statement and the connection.
      if (_adoStatement != null) {
        _adoStatement.Close();
      }

      if (Connection != null) {
         Connection.Close();
      }
    }

    private void OnSPOutputResultFetched(object sender, EventArgs e) {
      // Output and InputOutput values are fetched by parameter name and DbType, and ReturnValue
      // through GetReturnValue. A value that is itself a result set is replaced by an initialized
      // reader named after the parameter.
      var result = (ISPResultSet)sender;

            if (parameters != null) {
        foreach (SquareParameter param in parameters) {
          try {
            if (param.Direction == ParameterDirection.Output || param.Direction == ParameterDirection.InputOutput) {
              param.Value = result.GetOutputValue(param.GetParameterName(), (int)param.DbType);
            }
            if (param.Direction == ParameterDirection.ReturnValue) {
              param.Value = result.GetReturnValue((int)param.DbType);
            }

            if (param.Value is IResultSet) {
              var reader = new SquareDataReader((IResultSet)param.Value, param.GetParameterName(), TypeMapper.MapBehavior(CommandBehavior.Default));
              reader.Initialize();
              param.Value = reader;
            }
          }
          catch (Exception) { }
        }
      }
    }

    private bool GetUseMIRORELTime() {
      // Without a connection the option counts as off; otherwise the driver setting is read,
      // defaulting to false.
      if (Connection == null) {
        return false;
      }
      else
        return Connection.GetDriver().GetBoolean(DbOptions.UseMIRORELTime, false);
    }       
    #endregion private methods
    /// <summary>
    /// Shared by every command; used only by VerifyConnectionPresentAndOpen while the connection's
    /// own driver is not ready.
    /// </summary>
    private static DataConnectionImpl DEFAULT_CONNECTION = new DataConnectionImpl(ConnectionConstants.DefaultProvider); 
  }
}
