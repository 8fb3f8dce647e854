/*
 * Implements an ADO.NET command for the analytics provider by wrapping a lazily built statement
 * object that does the real execution. ExecuteReader, ExecuteNonQuery and ExecuteScalar all first
 * call VerifyConnectionPresentAndOpen, which creates or rebinds the statement, opens the
 * connection if needed and may validate the license. DeriveParameters then copies the public
 * Parameters into a reusable QueryParameterCollection for the statement. Output parameters are
 * filled back through OnSPOutputResultFetched. The Begin/End methods run the synchronous paths
 * through delegate BeginInvoke, and one shared pending flag allows only one outstanding
 * asynchronous call per command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using EvdeFen.Sql;
#pragma warning disable 1591

namespace System.Data.CData.GoogleAnalytics {
  [DesignerAttribute("System.Data.CData.GoogleAnalytics.GoogleAnalyticsCommandDesigner, System.Data.CData.GoogleAnalytics.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class GoogleAnalyticsCommand : AnalyticsConnector.CommandBase, IDbCommand, ICloneable {

    /// <summary>
    /// These delegate types match ExecuteNonQuery(CommandBehavior) and
    /// ExecuteReader(CommandBehavior), so the Begin/End pairs can run them through BeginInvoke and
    /// EndInvoke.
    /// </summary>
    private delegate int NonQueryEventHandler(CommandBehavior behavior);
    private delegate GoogleAnalyticsDataReader ReaderQueryEventHandler(CommandBehavior behavior);

    private GoogleAnalyticsConnection providergoogleanalyticsConnection;
    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
    /// <summary>
    /// Stays null until Prepare or VerifyConnectionPresentAndOpen builds it, and is rebuilt when
    /// CommandText differs from its original text; Cancel and the CommandTimeout setter therefore
    /// check it for null.
    /// </summary>
    private AnalyticsConnector.AdoStatement _adoStatement = null;
    /// <summary>
    /// Holds the delegate from the latest Begin call so the matching End call can invoke EndInvoke
    /// on the same object.
    /// </summary>
    private NonQueryEventHandler _nonQueryEvent;
    private ReaderQueryEventHandler _readerQueryEvent;
    private GoogleAnalyticsTransaction transaction = null;
    private GoogleAnalyticsParameterCollection parameters = new GoogleAnalyticsParameterCollection();
    private bool _designTimeVisible = true;
    private string _commandText = "";
    /// <summary>
    /// Passed to every statement this command creates, as well as on each later change of
    /// CommandTimeout.
    /// </summary>
    private int _commandTimeout = 60;
    /// <summary>
    /// Kept as an int; the default 1 is CommandType.Text.
    /// </summary>
    private int _commandType = 1;
    /// <summary>
    /// The ordinal comparer means texts that differ only in letter case get separate parsers.
    /// </summary>
    private Dictionary<string,SqlParser> _sqlParsers = new Dictionary<string,SqlParser>(StringComparer.Ordinal);
    private Object SyncObject = new Object();
    /// <summary>
    /// One flag shared by the non-query and reader Begin methods, guarded by SyncObject; while it
    /// is set, any further Begin call throws.
    /// </summary>
    private bool _pendingAsyncRequest = false;
    /// <summary>
    /// The same collection instance is returned by every DeriveParameters call and refilled each
    /// time, with slots reused by position.
    /// </summary>
    private QueryParameterCollection _parameterCache = new QueryParameterCollection();
    /// <summary>
    /// Static, so every command without a usable connection session falls back to this one shared
    /// session.
    /// </summary>
    private static AnalyticsConnector.ConnectionSession DEFAULT_CONNECTION = new AnalyticsConnector.ConnectionSession(AnalyticsConnector.ProviderConfig.EditionName);


    [DefaultValue("CData ADO.NET Provider for Google Analytics 2022 - www.provider.example")]
    [Editor(typeof(AboutGoogleAnalyticsConnectionTypeEditor), typeof(UITypeEditor))]
    [DescriptionAttribute("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    public string About {
      get { return "CData ADO.NET Provider for Google Analytics 2022 [Build 8257]"; }
      // Assignments are discarded, so About always returns the fixed string.
      set {}
    }    	public GoogleAnalyticsCommand() : this(null, null) {}

    public GoogleAnalyticsCommand(string commandText) : this(commandText, null) {}

    public GoogleAnalyticsCommand(GoogleAnalyticsCommand cmd) : this(cmd.CommandText, cmd.Connection) {
      this.CommandTimeout = cmd.CommandTimeout;
      this.CommandType = cmd.CommandType;
      this.DesignTimeVisible = cmd.DesignTimeVisible;
      this.Transaction = cmd.Transaction;
      this.UpdatedRowSource = cmd.UpdatedRowSource;
      foreach (GoogleAnalyticsParameter p in cmd.Parameters) {
        // Each parameter is added as its Clone() result rather than the source command's object.
        this.Parameters.Add(p.Clone());
      }
    }

    public GoogleAnalyticsCommand(string commandText, GoogleAnalyticsConnection connection) : this(commandText, connection, null) {}

    /// <summary>
    /// Only stores the three values; no statement is built until Prepare or an execute call.
    /// </summary>
    public GoogleAnalyticsCommand(string commandText, GoogleAnalyticsConnection connection, GoogleAnalyticsTransaction transaction) {
      Connection = connection;
      CommandText = commandText;
      Transaction = transaction;
    }

    // DbCommand overrides
    public override string CommandText {
      get { return _commandText; }
      set { this._commandText = value; }
    }

    protected override DbConnection DbConnection {
      get { return providergoogleanalyticsConnection; }
      // Any connection that is not a GoogleAnalyticsConnection fails this cast with
      // InvalidCastException; null passes through.
      set { providergoogleanalyticsConnection = (GoogleAnalyticsConnection)value; }
    }

    new public GoogleAnalyticsConnection Connection {
      get { return providergoogleanalyticsConnection; }
      set { providergoogleanalyticsConnection = value; }
    }

    public override int CommandTimeout {
      get { return _commandTimeout; }
      set {
        _commandTimeout = value;
        if (_adoStatement != null) {
          // If a statement already exists, the new value is also passed to it, so a change after
          // preparation still reaches it.
          _adoStatement.e(_commandTimeout);
        }
      }
    }

    public override CommandType CommandType {
      get { return (CommandType)_commandType; }
      set { this._commandType = (int)value; }
    }

    protected override DbParameterCollection DbParameterCollection {
      get { return Parameters; }
    }

    new public GoogleAnalyticsParameterCollection Parameters {
      get { return parameters; }
    }

    [
      DefaultValue(true),
      Browsable(false),
      DesignOnly(true),
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public override bool DesignTimeVisible {
      get { return _designTimeVisible; }
      set { this._designTimeVisible = value; }
    }

    protected override DbTransaction DbTransaction {
      get { return Transaction; }
      // A transaction of another provider type fails this cast.
      set { Transaction = (GoogleAnalyticsTransaction)value; }
    }

    new public GoogleAnalyticsTransaction Transaction {
      get { return transaction; }
      set {
        this.transaction = value;
      }
    }

    public override UpdateRowSource UpdatedRowSource {
      get {return this.updatedRowSource;}
      set {this.updatedRowSource = value;}
    }

    public override void Cancel() {
      if (_adoStatement != null) {
        // Does nothing if no statement has been built yet.
        _adoStatement.O();
      }
    }

    protected override DbParameter CreateDbParameter() {
      return new GoogleAnalyticsParameter();
    }

    new public GoogleAnalyticsParameter CreateParameter() {
      return new GoogleAnalyticsParameter();
    }

    public override int ExecuteNonQuery() {
      return ExecuteNonQuery(CommandBehavior.Default);
    }

    public override object ExecuteScalar() {
      VerifyConnectionPresentAndOpen();
      // Uses SingleRow behavior and returns column 0 of the first row, or null when the reader
      // yields no rows.
      using (DbDataReader reader = ExecuteReader(CommandBehavior.SingleRow)) {
        if (reader.Read()) {
          return reader.GetValue(0);
        }
      }
      return null;
    }

    // Statement Asynchronous Execution
    public IAsyncResult BeginExecuteNonQuery() {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }

    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, Object state) {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }

    public int EndExecuteNonQuery(IAsyncResult asyncResult) {
      lock (SyncObject) {
        // The flag is cleared before EndInvoke, so it is reset even if the execution threw.
        _pendingAsyncRequest = false;
      }

      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    // DbDataReader Execution
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteDataReader(behavior);
    }

    GoogleAnalyticsDataReader ExecuteDataReader(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();

      GoogleAnalyticsDataReader reader = null;

      try {
        // The close handler is attached only when CloseConnection is requested; OnDataReaderClosed
        // then closes both the statement and the connection.
        EventHandler closedHandler = ((behavior & CommandBehavior.CloseConnection) != 0) ? new EventHandler(OnDataReaderClosed) : null;
        _adoStatement.r(AnalyticsConnector.CriteriaConverter.y(behavior));
        // When cc() returns null, the alias falls back to AliasDefaults.A.
        string alias = (_adoStatement.cc() == null) ? AnalyticsConnector.AliasDefaults.A : _adoStatement.cc().GetAlias();
        // DeriveParameters refreshes the cached parameter collection from Parameters right before
        // execution, so later edits to Parameters still apply.
        reader = new GoogleAnalyticsDataReader(_adoStatement.bG(DeriveParameters()), alias, AnalyticsConnector.CriteriaConverter.y(behavior));
        if (this._adoStatement.r()) {
          reader.l(1);
        }
        reader.t(new EventHandler(this.OnSPOutputResultFetched));
        reader.Closed += closedHandler;
        reader.a(this.Connection.M().IV());
        reader.O();
      }
      catch (Exception ex) {
        // Only the InnerException is checked: a failure wrapping a DbException is rethrown as-is,
        // and anything else is wrapped below.
        if (ex.InnerException is System.Data.Common.DbException)
          throw;
        // Wraps the failure with code 500 and the original message, keeping the original exception
        // as the cause.
        throw AnalyticsConnector.ExceptionFactory.y(500, AnalyticsConnector.MessageFormatter.v("Could not execute the specified command: {0}", new object[] { ex.Message }), ex);
      }
      return reader;
    }

    // Text executing goo
    private int ExecuteNonQuery(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();

      IResultSet result = null;
      try {
        _adoStatement.r(AnalyticsConnector.CriteriaConverter.y(behavior));
        result = _adoStatement.bG(DeriveParameters());
        if(result != null) {
          // The row count is read from the first result before any further results are walked.
          int rowsAffected = result.GetRowsAffected();
          if (result is IMultipleResultSet) {
            IMultipleResultSet multipleResultSet = (IMultipleResultSet)result;
            // The do-while checks the current result before NextResult advances, so the first
            // result is also scanned for stored-procedure output.
            do
            {
              if (multipleResultSet.IsSPResult()) {
                OnSPOutputResultFetched(multipleResultSet, new EventArgs());
              }
            } while (multipleResultSet.NextResult());
          } else if (result is ISPResultSet) {
              OnSPOutputResultFetched(result, new EventArgs());
          }

          return rowsAffected;
        }
        // A null result is reported as zero rows affected.
        return 0;
      } catch (Exception ex) {
        if (ex.InnerException is System.Data.Common.DbException)
          throw;
        throw AnalyticsConnector.ExceptionFactory.y(500, AnalyticsConnector.MessageFormatter.v("Could not execute the specified command: {0}", new object[] { ex.Message }), ex);
      } finally {
        if(result != null) {
          result.Close();
        }
        // This runs on success and failure alike, after the result is closed.
        if (_adoStatement.W() == null) {
          _adoStatement.oY();
        }
      }
    }

    // NonQuery Asynchronous Execution
    private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, Object state) {
      // Check and set happen under one lock, so two threads cannot both pass the pending test.
      lock (SyncObject) {
        if (_pendingAsyncRequest) {
          throw AnalyticsConnector.ExceptionFactory.y(500, AnalyticsConnector.MessageFormatter.v("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[] { "" }));
        }

        _pendingAsyncRequest = true;
      }
      _nonQueryEvent = new NonQueryEventHandler(this.ExecuteNonQuery);
      return _nonQueryEvent.BeginInvoke(behavior, callback, state);
    }

    new public GoogleAnalyticsDataReader ExecuteReader() {
      // A reader still open from an earlier ExecuteReader call is closed before the new one is
      // stored in its place.
      if (this.W != null && !this.W.IsClosed) {
        this.W.Close();
      }
      this.W = base.ExecuteReader();
      return (GoogleAnalyticsDataReader)this.W;
    }

    new public GoogleAnalyticsDataReader ExecuteReader(CommandBehavior behavior) {
      if (this.W != null && !this.W.IsClosed) {
        this.W.Close();
      }
      this.W = base.ExecuteReader(behavior);
      return (GoogleAnalyticsDataReader)this.W;
    }

    public IAsyncResult BeginExecuteReader(CommandBehavior behavior) {
      return BeginExecuteReader(null, null, behavior);
    }

    public IAsyncResult BeginExecuteReader() {
      return BeginExecuteReader(null, null, CommandBehavior.Default);
    }

    public IAsyncResult BeginExecuteReader(AsyncCallback callback, Object state) {
      return BeginExecuteReader(callback, state, CommandBehavior.Default);
    }

    public IAsyncResult BeginExecuteReader(AsyncCallback callback, Object state, CommandBehavior behavior) {
      lock (SyncObject) {
        if (_pendingAsyncRequest) {
          throw AnalyticsConnector.ExceptionFactory.y(500, AnalyticsConnector.MessageFormatter.v("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[] { "" }));
        }

        _pendingAsyncRequest = true;
      }
      // The delegate binds to the ExecuteReader(CommandBehavior) overload, so the asynchronous
      // path also closes the previous reader.
      _readerQueryEvent = new ReaderQueryEventHandler(this.ExecuteReader);
      return _readerQueryEvent.BeginInvoke(behavior, callback, state);
    }

    public GoogleAnalyticsDataReader EndExecuteReader(IAsyncResult asyncResult) {
      lock (SyncObject) {
        _pendingAsyncRequest = false;
      }

      return _readerQueryEvent.EndInvoke(asyncResult);
    }

    // query execution plan information
    public override void Prepare() {
      // Silently returns when there is no connection or it is not open, leaving any existing
      // statement as it is.
      if (Connection == null || Connection.State != ConnectionState.Open) {
        return;
      }
      if( _adoStatement == null ) {
        _adoStatement = this.providergoogleanalyticsConnection.M(_commandType, _commandText);
        _adoStatement.e(_commandTimeout);
      } else {
        // Only a change of text causes a rebuild; changing CommandType alone keeps the current
        // statement.
        if (_commandText != null && !_commandText.Equals(_adoStatement.M().GetOriginal())) {
          _adoStatement.oY();
          _adoStatement = this.providergoogleanalyticsConnection.M(_commandType, _commandText);
          _adoStatement.e(_commandTimeout);
        }
      }
      _adoStatement.oC();
    }

    public void BuildParameters() {
    }

    /// <summary>
    /// Walks the chain from DT() through GetNext, collecting warnings from each link that
    /// implements IWarningsSupport; without a session the list is empty.
    /// </summary>
    public List<SQLWarning> GetWarnings() {
      List<SQLWarning> result = new List<SQLWarning>();
      AnalyticsConnector.CDataConnection connection = Connection.M();
      if(connection != null) {
        IDataAccess da = connection.DT();
        while(da != null) {
          if(da is IWarningsSupport) {
            List<SQLWarning> warnings = ((IWarningsSupport)da).GetWarnings();
            if(warnings != null) {
              result.AddRange(warnings);
            }
          }
          da = da.GetNext();
        }
      }
      return result;
    }

    public void ClearWarnings() {
      AnalyticsConnector.CDataConnection connection = Connection.M();
      if(connection != null) {
        IDataAccess da = connection.DT();
        // Same chain walk as GetWarnings, clearing instead of collecting.
        while(da != null) {
          if(da is IWarningsSupport) {
            ((IWarningsSupport)da).ClearWarnings();
          }
          da = da.GetNext();
        }
      }
    }

    /// <summary>
    /// Parsers are cached per command text, compared exactly. They live
    /// until the command is disposed.
    /// </summary>
    internal override SqlParser GetSqlParser(string commandText) {
      string command = commandText;
      SqlParser parser;
      // A null commandText makes Dictionary.TryGetValue throw ArgumentNullException.
      if (_sqlParsers.TryGetValue(command, out parser))
      {
        return parser;
      }
      else
      {
        _sqlParsers.Add(command, SqlParser.Parse(commandText));
        return _sqlParsers[command];
      }
    }

    internal void FillDeriveParameters() {
      string command = this.CommandText;
      // Both null and empty text are rejected before any lookup.
      if (string.IsNullOrEmpty(command)){
        throw AnalyticsConnector.ExceptionFactory.y(500, AnalyticsConnector.MessageFormatter.v("{0} property has not been initialized", new object[] { "CommandText" }));
      }

      try {
        // Parameters are rebuilt from the procedure schema rows: existing entries are cleared, and
        // direction comes from PARAMETER_MODE.
        if(_commandType == (int)CommandType.StoredProcedure) {
          Parameters.Clear();
          DataTable procedures = this.Connection.GetSchema(AnalyticsConnector.SchemaCollections.c, new string[] { command });
          foreach (DataRow procedureParameterRow in procedures.Rows) {
            string name = procedureParameterRow["PARAMETER_NAME"] as string;
            DbType type = AnalyticsConnector.CriteriaConverter.g(procedureParameterRow["PROVIDER_TYPE"] as Type);
            GoogleAnalyticsParameter addedParam = new GoogleAnalyticsParameter(name, type);
            string mode = procedureParameterRow["PARAMETER_MODE"] as string;
            ParameterDirection direction = ParameterDirection.Input;
            if(mode != null) {
              // The mode compares case-insensitively: "out" gives Output, "InOut" gives
              // InputOutput, and null or any other value gives Input.
              StringComparison instsen = StringComparison.InvariantCultureIgnoreCase;
              if(mode.Equals("OUT", instsen)) {
                direction = ParameterDirection.Output;
              } else if (mode.Equals("INOUT", instsen)) {
                direction = ParameterDirection.InputOutput;
              }
            }
            addedParam.Direction = direction;
            Parameters.Add(addedParam);
          }
        } else if (_commandType == (int)CommandType.Text) {
          // Prepare supplies the parsed statement, but it returns early on a closed connection,
          // which then leads to the empty-parameters return below.
          Prepare(); // need statement from SQL
          Parameters.Clear();
          if (_adoStatement == null
              || _adoStatement.M() == null
              || _adoStatement.M().GetStatement() == null) {
            return;
          }

            SqlStatement statement = _adoStatement.M().GetStatement();
            List<QueryParameter> parameters = new List<QueryParameter>();
            SqlUtilities.CollectParameters(statement, parameters);
            foreach (QueryParameter p in parameters)
            {
              // When the SQL names a parameter more than once, only the first occurrence is added.
              if (Parameters.Contains(p.GetName()))
              {
                continue;
              }
              GoogleAnalyticsParameter mdp = new GoogleAnalyticsParameter(p.GetName(), p.GetOriginalValue(), AnalyticsConnector.CriteriaConverter.ss(p.GetDataType()));
              Parameters.Add(mdp);
            }
        }
      } catch (Exception ex) {
        // Every failure, including the missing-statement cases, leaves through ExceptionFactory.p.
        throw AnalyticsConnector.ExceptionFactory.p(ex);
      }
    }

    /// <summary>
    /// Builds the statement's parameter list from Parameters, converting dates and times, mapping
    /// directions and reusing cache slots by position.
    /// </summary>
    internal override QueryParameterCollection DeriveParameters() {
      QueryParameterCollection parameterCache = _parameterCache;
      GoogleAnalyticsParameterCollection statementParameters = this.Parameters;

      // Applies only to a ParameterizedAdoStatement whose first parameter name starts with "?";
      // the list is then reordered to follow the procedure's parameter order.
      if(this._adoStatement is AnalyticsConnector.ParameterizedAdoStatement
          && Parameters.Count > 0
          && Parameters[0].a().StartsWith("?")) {
        // Need to change parameter list

        AnalyticsConnector.StatementInfo procedure = ((AnalyticsConnector.ParameterizedAdoStatement)_adoStatement).Q();

        int cnt = procedure.B().Ex();

        // idx[i] holds the index in Parameters that matches procedure parameter i, or -1; for
        // example, with 3 procedure parameters idx {2, -1, 0} yields the list [Parameters[2],
        // Parameters[0]].
        int[] idx = new int[cnt];

        // Find based on name
        for(int i = 0; i < cnt; i++) {
          SpParameterInfo info = ((AnalyticsConnector.CollectionWrapper<SpParameterInfo>)procedure).p(i);
          idx[i] = -1;
          for(int j = 0; j < Parameters.Count; j++) {
            GoogleAnalyticsParameter p = Parameters[j];
            if(AnalyticsConnector.ConnectionStringParser2.G(p.a(), 1, info.GetParameterName(), 0)) {
              idx[i] = j;
              break;
            }
          }
        }

        // Create parameter set only by Parameters information
        statementParameters = new GoogleAnalyticsParameterCollection();
        // Procedure parameters with no match are left out, as are Parameters entries no procedure
        // parameter matched.
        for(int i = 0; i < cnt; i++){
          if(idx[i] >= 0) {
            statementParameters.Add(Parameters[idx[i]]);
          }
        }
      }

      // The cache is sized to the final list so slots 0 through Count-1 line up with j2 below.
      parameterCache.SetSize(statementParameters.Count);

      int j2 = 0;

      String dateformat = this.getDatetimeFormat();

      foreach (GoogleAnalyticsParameter p in statementParameters) {
        // Input maps to 0, InputOutput to 2, and Output, ReturnValue and any other value to 1.
        int direction = 1;
        switch (p.Direction) {
          case System.Data.ParameterDirection.Input: direction = 0; break;
          case System.Data.ParameterDirection.InputOutput: direction = 2; break;
          case System.Data.ParameterDirection.Output: direction = 1; break;
          default: direction = 1; break;
        }

        object value = p.Value;

        if(p.Value is DateTime) {
          DateTime dt = (DateTime)p.Value;
          if (this.Connection != null) {
            // When the flag is set, any non-UTC value is converted with ToUniversalTime, which
            // treats Unspecified as local; when it is clear, only UTC values are converted to
            // local time.
            bool convertToUtc = this.Connection.M().ayr.q;
            if (convertToUtc && dt.Kind != DateTimeKind.Utc) {
              dt = dt.ToUniversalTime();
            } else if (!convertToUtc && dt.Kind == DateTimeKind.Utc) {
              dt = dt.ToLocalTime();
            }

          }

          value = new AnalyticsConnector.DateTimeValue(dt);

        } else if (p.Value is TimeSpan) {

          TimeSpan ts = (TimeSpan)p.Value;
          // The duration's ticks are added to the base tick count in DateTimeTicks.A, turning it
          // into a DateTime.
          DateTime dt = new DateTime(ts.Ticks + AnalyticsConnector.DateTimeTicks.A);
          value = new AnalyticsConnector.DateTimeValue(dt);
          ((AnalyticsConnector.DateTimeValue)value).ss(2);

        } else if (p.Value == DBNull.Value) {
          // DBNull becomes null, which also makes the data type DbType.Object below.
          value = null;
        }

        // An explicit DbType of DateTime, Date or Time overrides the mark set above, including the
        // one set for a TimeSpan.
        if(value is AnalyticsConnector.DateTimeValue) {
          if(DbType.DateTime == p.DbType) {
            ((AnalyticsConnector.DateTimeValue)value).ss(0);
          } else if(DbType.Date == p.DbType) {
            ((AnalyticsConnector.DateTimeValue)value).ss(1);
          } else if(DbType.Time == p.DbType) {
            ((AnalyticsConnector.DateTimeValue)value).ss(2);
          }
        }

        int datatype = (int)DbType.Object;
        if(value != null) {
          // With DbType.Object the type comes from the value's runtime type; otherwise the
          // declared DbType wins.
          datatype = (int)(p.DbType == System.Data.DbType.Object ? AnalyticsConnector.CriteriaConverter.g(value.GetType()) : p.DbType);
        }


        QueryParameter item = parameterCache.Get(j2);

        // A new QueryParameter is made only for an empty slot; an existing one is updated in
        // place, so earlier results share these objects.
        if(item == null) {
          if(value is AnalyticsConnector.LobValue) {
            item = new QueryParameter(p.S(), datatype, direction, (AnalyticsConnector.LobValue)value, p.Size);
          } else {
            item = new QueryParameter(p.S(), datatype, direction, value);
          }
          parameterCache.Set(j2, item);
        } else {
          item = parameterCache.Get(j2);
          item.SetName(p.S());
          item.SetDataType(datatype);
          item.SetDirection(direction);
          // LOB values are passed together with the parameter's Size; all other values are passed
          // without it.
          if(value is AnalyticsConnector.LobValue) {
            item.SetValue((AnalyticsConnector.LobValue)value, p.Size);
          } else {
            item.SetValue(value);
          }
        }


        // The format is set only when the connection defines one; otherwise a reused item keeps
        // its earlier format.
        if (dateformat != null) {
          item.SetDatetimeFormat(dateformat);
        }

        j2++;
      }

      return _parameterCache;
    }

    object ICloneable.Clone() {
      // Copies through the copy constructor, including cloned parameters and the same transaction
      // reference.
      return new GoogleAnalyticsCommand(this);
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Runs only when disposing; errors releasing the statement are ignored so the fields are
        // still cleared and base.Dispose still runs.
        lock (this) {
          if(_adoStatement != null) {
            try {
              _adoStatement.oY();
            } catch {}
            _adoStatement = null;
          }
          _sqlParsers = null;
          parameters = null;
          _parameterCache = null;
        }
      }
      base.Dispose(disposing);
    }

    private void VerifyConnectionPresentAndOpen(){
      // A missing connection fails with error code 240 before any statement is built.
      if( Connection == null ){
        throw AnalyticsConnector.ExceptionFactory.y(240);
      }

      AnalyticsConnector.CDataConnection psc = Connection.M();
      AnalyticsConnector.StatementFactory da;

      // When the connection has no session, or of() reports false, the shared DEFAULT_CONNECTION
      // and its statement factory are used instead.
      if(psc == null || !psc.of()) {
        psc = DEFAULT_CONNECTION;
        da = psc.Dz();
      } else {
        da = Connection.W();
      }

      if( _adoStatement == null ){
        _adoStatement = da.Lw(psc, _commandType, _commandText);
        _adoStatement.e(_commandTimeout);
      } else {
        if (_commandText != null && !_commandText.Equals(_adoStatement.M().GetOriginal())) {
          _adoStatement.oY();
          _adoStatement = da.Lw(psc, _commandType, _commandText);
          _adoStatement.e(_commandTimeout);
        } else if ((object)_adoStatement.c() != (object)psc) {
          _adoStatement.y(psc);
        }
      }

      // Bit 2 of the preferences chooses Open over Initialize, and bit 4 adds a license check; for
      // example, 6 does both.
      int preferences = _adoStatement.om();
      if (!psc.of()) {
        if( (preferences & 2) > 0 ) {
          Connection.Open();
        } else {
          Connection.Initialize();
        }

        // After opening, the statement is moved from the fallback session to the connection's own
        // session.
        _adoStatement.y(Connection.M());
        _adoStatement.bR(_adoStatement.M());
        _adoStatement.v(_adoStatement.g());

        _adoStatement.oJ();
      }

      if((preferences & 4) > 0) {
        Connection.ValidateLicense();
      }
    }

    /// <summary>
    /// Attached only for CloseConnection readers, so closing such a reader also closes the
    /// connection.
    /// </summary>
    private void OnDataReaderClosed(Object sender, EventArgs e) {
      if(_adoStatement != null) {
        _adoStatement.oY();
      }
      if(Connection != null) {
        Connection.Close();
      }
    }

    /// <summary>
    /// When output parameter is result statement, SELECT Results need to be shown
    /// </summary>
    private void OnSPOutputResultFetched(Object sender, EventArgs e) {
      // The sender must be an ISPResultSet; ExecuteNonQuery passes the result object itself.
      ISPResultSet result = (ISPResultSet)sender;

      if(this.parameters != null) {
        foreach(GoogleAnalyticsParameter item in this.parameters) {
          // Input parameters are skipped, and only Output, InputOutput and ReturnValue entries
          // receive values.
          if (item.Direction == ParameterDirection.Output
              || item.Direction == ParameterDirection.InputOutput
              || item.Direction == ParameterDirection.ReturnValue) {
            try {
              // A failure here is swallowed, leaving that parameter's earlier value while the rest
              // are still filled.
              item.Value = result.GetOutputValue(item.S(), (int)item.DbType);
              // A value that is itself a result set is replaced by a data reader over it, named
              // after the parameter.
              if(item.Value is IResultSet) {
                GoogleAnalyticsDataReader reader = new GoogleAnalyticsDataReader((IResultSet)item.Value, item.S(), AnalyticsConnector.CriteriaConverter.y(System.Data.CommandBehavior.Default));
                reader.O();
                item.Value = reader;
              }
            } catch (Exception) { }
          }
        }
      }
    }

    // To resolve TimeZone problem about Date type, it uses connection's dateformat properties.
    private string getDatetimeFormat() {

      // Returning null tells DeriveParameters to leave each item's datetime format unchanged.
      if (this.Connection == null) {
        return null;
      }

      return Connection.M().Lz(DbOptions.SourceDatetimeStringFormat, null);

    }

  }
#pragma warning restore 1591
}
