/*
 * Implements an ADO.NET command for Azure Table Storage that turns command text and parameters
 * into a provider statement and runs it as a reader, a rows-affected count or a scalar. Every
 * execution first calls VerifyConnectionPresentAndOpen, which builds or reuses _adoStatement and
 * opens or initializes the connection when needed. DeriveParameters then converts the public
 * parameter collection into a cached QueryParameterCollection that is passed to executeQuery.
 * Stored-procedure output and return values flow back into the parameters through
 * OnSPOutputResultFetched. Begin/End methods run the synchronous paths through delegates, with
 * _pendingAsyncRequest under SyncObject allowing one outstanding asynchronous call per command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data;
using System.Data.Common;
using System.Security;
using App.Cryptography;
using System.Data.CData.AzureTables;
using EvdeFen.Sql;

namespace System.Data.CData.AzureTables {
  [Designer("System.Data.CData.AzureTables.AzureTablesCommandDesigner, System.Data.CData.AzureTables.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class AzureTablesCommand : ProviderCommandBase, IDbCommand, IDisposable, ICloneable {
    /// <summary>
    /// The two delegate signatures match the private ExecuteNonQuery(CommandBehavior) and the
    /// public ExecuteReader(CommandBehavior), so the Begin methods can start them with BeginInvoke
    /// and the End methods can collect results with EndInvoke.
    /// </summary>
    private delegate int NonQueryEventHandler(CommandBehavior behavior);
    private delegate AzureTablesDataReader ReaderQueryEventHandler(CommandBehavior behavior);

    private AzureTablesConnection providerazureConnection; 

    /// <summary>
    /// Built lazily on first Prepare or execution, replaced when CommandText no longer matches the
    /// text its parser came from, and released in Close.
    /// </summary>
    private AdoStatement _adoStatement;
    private NonQueryEventHandler _nonQueryEvent;
    private ReaderQueryEventHandler _readerQueryEvent;
    /// <summary>
    /// Holds one parsed SqlParser per distinct command text, filled by GetSqlParser.
    /// </summary>
    private Dictionary<string, SqlParser> _sqlParsers;

    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
    private AzureTablesTransaction transaction = null;
    private AzureTablesParameterCollection parameters = new AzureTablesParameterCollection();
    private bool _designTimeVisible = true;
    private string _commandText = "";
    private int _commandTimeout = 60;
    /// <summary>
    /// Stored as the integer of a CommandType value, where 1 is CommandType.Text;
    /// FillDeriveParameters compares it against the enum as integers.
    /// </summary>
    private int _commandType = 1;

    /// <summary>
    /// Locks only around reads and writes of _pendingAsyncRequest, which a Begin method sets and
    /// the matching End method clears.
    /// </summary>
    private object SyncObject = new Object();
    private bool _pendingAsyncRequest = false;

    /// <summary>
    /// DeriveParameters reuses this collection across executions, resizing it and updating its
    /// QueryParameter objects in place instead of allocating new ones each time.
    /// </summary>
    private QueryParameterCollection _parameterCache = new QueryParameterCollection();

    /// <summary>
    /// Static and shared by every command; VerifyConnectionPresentAndOpen uses its statement
    /// factory when the command's own connection has no open context yet.
    /// </summary>
    private static ConnectionContext DEFAULT_CONNECTION = new ConnectionContext(ProductInfo.Instance);

    [Description("Information about the component. Click to visit the product web page.")]
    [DefaultValue("CData ADO.NET Provider for Azure Table Storage 2022 - www.vendor.example")]
    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutAzureTablesConnectionTypeEditor), typeof(UITypeEditor))]
    public String About {
      // The getter returns a fixed string and the setter discards any assigned value, so the
      // property is read-only in effect.
      get { return "CData ADO.NET Provider for Azure Table Storage 2022 [Build 8398]"; }
      set { }
    }

    public AzureTablesCommand() : this(null, null) { }

    public AzureTablesCommand(string commandText) : this(commandText, null) { }

    /// <summary>
    /// Connection and Transaction are shared with the source command, while each parameter is added
    /// through its Clone() result. The prepared statement and parser cache are not copied, so the
    /// new command builds its own on first use.
    /// </summary>
    public AzureTablesCommand(AzureTablesCommand cmd) : this(cmd.CommandText, cmd.Connection) {
      CommandTimeout = cmd.CommandTimeout;
      CommandType = cmd.CommandType;
      DesignTimeVisible = cmd.DesignTimeVisible;
      Transaction = cmd.Transaction;
      UpdatedRowSource = cmd.UpdatedRowSource;
      foreach(AzureTablesParameter p in cmd.Parameters) {
        Parameters.Add(p.Clone());
      }
    }

    public AzureTablesCommand(string commandText, AzureTablesConnection connection) : this(commandText, connection, null) { }

    /// <summary>
    /// A null connection is accepted here; execution later fails with error 240 from
    /// VerifyConnectionPresentAndOpen.
    /// </summary>
    public AzureTablesCommand(string commandText, AzureTablesConnection connection, AzureTablesTransaction transaction) {
      _sqlParsers = new Dictionary<string, SqlParser>(StringComparer.Ordinal);
      Connection = connection;
      CommandText = commandText;
      Transaction = transaction;
    }

    public override String CommandText {
      get { return _commandText; }
      // Setting the text leaves _adoStatement untouched; the mismatch is detected and the
      // statement rebuilt on the next Prepare or execution.
      set { _commandText = value; }
    }

    protected override DbConnection DbConnection {
      get { return providerazureConnection; }
      // The cast throws InvalidCastException when a DbConnection of another provider is assigned.
      set { providerazureConnection = (AzureTablesConnection)value; }
    }
    public new AzureTablesConnection Connection {
      get { return providerazureConnection; }
      set { providerazureConnection = value; }
    }

    override public int CommandTimeout {
      get {
        return _commandTimeout;
      }
      set {
        // An existing statement gets the new timeout at once; otherwise the value is applied when
        // the statement is created.
        _commandTimeout = value;
        if (_adoStatement != null) {
          _adoStatement.setStatementTimeout(_commandTimeout);
        }
      }
    }
    override public CommandType CommandType {
      get {
        return (CommandType)_commandType;
      }
      set {
        // No validation is done, so any enum value is stored as given.
        _commandType = (int)value;
      }
    }
    protected override DbParameterCollection DbParameterCollection {
      get { return this.Parameters; }
    }
    public new AzureTablesParameterCollection Parameters {
      get {
        return parameters;
      }
    }

    [DesignOnly(true), DefaultValue(true), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override bool DesignTimeVisible {
      get {
        return _designTimeVisible;
      }
      set {
        _designTimeVisible = value;
      }
    }

    protected override DbTransaction DbTransaction {
      get { return this.Transaction; }
      // The cast throws InvalidCastException for a DbTransaction of another provider.
      set { this.Transaction = (AzureTablesTransaction)value; }
    }
    public new AzureTablesTransaction Transaction {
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

    override public void Cancel() {
      // Before the first Prepare or execution there is no statement, so Cancel does nothing.
      if (_adoStatement != null) {
        _adoStatement.cancel();
      }
    }
    protected override DbParameter CreateDbParameter() {
      DbParameter dbParameter = new AzureTablesParameter();
      return (DbParameter)dbParameter;
    }

    public new AzureTablesParameter CreateParameter() {
      return (AzureTablesParameter)CreateDbParameter();
    }
    override public int ExecuteNonQuery() {
      return ExecuteNonQuery(CommandBehavior.Default);
    }
    override public Object ExecuteScalar() {
      // ExecuteReader runs this check again. The result is column 0 of the first row, or null when
      // the reader has no rows, and the reader is disposed either way.
      VerifyConnectionPresentAndOpen();
      AzureTablesDataReader reader = null;
      reader = ExecuteReader(CommandBehavior.SingleRow);
      try {
        if (reader.Read()) {
            return reader.GetValue(0);
        }
      }
      finally {
        if (reader != null) {
            ((IDisposable)reader).Dispose();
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
    /// The pending flag is cleared before EndInvoke, so an exception rethrown by EndInvoke still
    /// leaves the command free for a new asynchronous call.
    /// </summary>
    public Int32 EndExecuteNonQuery(IAsyncResult asyncResult) {
      lock(SyncObject) {
        _pendingAsyncRequest = false;
      }
      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteDataReader(behavior);
    }

    private AzureTablesDataReader ExecuteDataReader(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();

      AzureTablesDataReader reader = null;

      try {
        // Only with CommandBehavior.CloseConnection does closing the reader free the statement and
        // close the connection; otherwise the handler is null and subscribing it below adds
        // nothing.
        EventHandler cdmr = ((behavior & CommandBehavior.CloseConnection) != 0 ?
            new EventHandler(this.OnDataReaderClosed) : null);
        
        _adoStatement.setCommandBehavior(SqlHelper.toCall(behavior));
        // The reader is labelled with the statement table's alias, or the default table name when
        // the statement has no table.
        string tableName = _adoStatement.getCDTable() == null ? Defaults.DEFAULT_TABLE_NAME : _adoStatement.getCDTable().GetAlias();
        IResultSet resultSet = _adoStatement.executeQuery((QueryParameterCollection)DeriveParameters());

        reader = new AzureTablesDataReader(resultSet, tableName, SqlHelper.toCall(behavior));
        // For stored procedures the reader is told its result sets come from a procedure call.
        if (_adoStatement.isSP()) {
          reader.setStoredProcedureResultSet(1); 
        }
        // Lets the reader push output and return values into Parameters when it reaches a
        // stored-procedure output result.
        reader.setSPOutputResultFetchedHandler(new EventHandler(OnSPOutputResultFetched));

        reader.Closed += cdmr;
        reader.setSqlStatement(Connection.GetInfo().getSqlStatement());
        reader.init();
        return reader;
      }
      catch(Exception ex) {
        // Exceptions that already wrap a DbException are rethrown unchanged; all others are
        // wrapped as error 500 carrying the original message and exception.
        if (ex.InnerException is DbException) {
          throw;
        }
        throw ErrorFactory.buildException(500, MessageFormatter.parseLanguage("Could not execute the specified command: {0}",ex.Message),ex);
      }
    }

    private int ExecuteNonQuery(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();

      IResultSet result = null;
      try {
        _adoStatement.setCommandBehavior(SqlHelper.toCall(behavior));
        result = _adoStatement.executeQuery((QueryParameterCollection)DeriveParameters());

        if(result != null) {
          // The row count is read before walking the result sets, so the returned value comes from
          // the result as first returned.
          int rowsAffected = result.GetRowsAffected();
          if (result is IMultipleResultSet) {
            IMultipleResultSet irs = (IMultipleResultSet)result;
            // Every result set of a multiple result is visited, and each one flagged as a
            // stored-procedure result copies its output values into the parameters.
            do
            {
              if (irs.IsSPResult())
              {
                OnSPOutputResultFetched(irs, new EventArgs());
              }
            }
            while (irs.NextResult());
          }
          else if(result is ISPResultSet) 
          {
            OnSPOutputResultFetched(result, new EventArgs());
          }
          return rowsAffected;
        }
        // A null result from executeQuery reports zero rows affected.
        return 0;
      }
      catch(Exception ex) {
        if (ex.InnerException is DbException) {
          throw;
        }
        throw ErrorFactory.buildException(500, MessageFormatter.parseLanguage("Could not execute the specified command: {0}",ex.Message),ex);
      }
      finally {
        if (result != null) {
            result.Close();
        }
        if (_adoStatement.getCDCommand() == null) {
            _adoStatement.freeCDCommand();
        }
      }
    }

    private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state) {
      // Setting the flag under the lock ensures a second Begin call throws instead of overlapping
      // a running one until EndExecuteNonQuery clears it.
      lock(SyncObject) {
        if (_pendingAsyncRequest) {
          throw ErrorFactory.buildException(500,MessageFormatter.parseLanguage("The command execution cannot proceed due to a pending asynchronous operation already in progress.",""));
        }
        _pendingAsyncRequest = true;
      }
      _nonQueryEvent = new NonQueryEventHandler(ExecuteNonQuery);
      return _nonQueryEvent.BeginInvoke(behavior, callback, state);
    }

    new public AzureTablesDataReader ExecuteReader() {
      // Only one reader per command is kept open: the previous one is closed first.
      // DbCommand.ExecuteReader routes to ExecuteDbDataReader and so to ExecuteDataReader.
      if (LastReader != null && !LastReader.IsClosed) {
        LastReader.Close();
      }
      this.LastReader = base.ExecuteReader();
      return (AzureTablesDataReader)LastReader;
    }
    new public AzureTablesDataReader ExecuteReader(CommandBehavior behavior) {
      if (LastReader != null && !LastReader.IsClosed) {
        LastReader.Close();
      }
      this.LastReader = base.ExecuteReader(behavior);
      return (AzureTablesDataReader)LastReader;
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
      lock(SyncObject) {
        if (_pendingAsyncRequest) {
          throw ErrorFactory.buildException(500,MessageFormatter.parseLanguage("The command execution cannot proceed due to a pending asynchronous operation already in progress.",""));
        }
        _pendingAsyncRequest = true;
      }
      // Asynchronous reads go through the public ExecuteReader(CommandBehavior), so they also
      // close the command's previous reader and record the new one as LastReader.
      _readerQueryEvent = new ReaderQueryEventHandler(ExecuteReader);
      return _readerQueryEvent.BeginInvoke(behavior, callback, state);
    }
    public AzureTablesDataReader EndExecuteReader(IAsyncResult asyncResult) {
      lock(SyncObject) {
        _pendingAsyncRequest = false;
      }
      return _readerQueryEvent.EndInvoke(asyncResult);
    }
    public override void Prepare() {
      // Prepare quietly does nothing without an open connection, unlike the execution paths, which
      // open or initialize it.
      if (Connection == null || Connection.State != ConnectionState.Open){
        return;
      }
      if (_adoStatement == null) {
        // Built through the connection's getCommand rather than a statement factory, and given the
        // current timeout right away.
        _adoStatement = providerazureConnection.getCommand(_commandType,_commandText);
        _adoStatement.setStatementTimeout(_commandTimeout);
      }
      else if (_commandText != null && !_commandText.Equals(_adoStatement.getSqlParser().GetOriginal())) {
        _adoStatement.freeCDCommand();
        _adoStatement = providerazureConnection.getCommand(_commandType,_commandText);
        _adoStatement.setStatementTimeout(_commandTimeout);
      }
      _adoStatement.checkUpdatePhysicalCommand();
    }

    public void BuildParameters() {
    }

    /// <summary>
    /// Walks the connection's chain of data-access objects from getFirst through GetNext,
    /// collecting warnings from each that implements IWarningsSupport. The result is empty when the
    /// connection has no info.
    /// </summary>
    public List<SQLWarning> GetWarnings() {
      List<SQLWarning> warnings = new List<SQLWarning>();
      DataConnection info = Connection.GetInfo();
      if (info != null) {
          IDataAccess access = info.getFirst();
          while (access != null) {
            if (access is IWarningsSupport) {
                List<SQLWarning> ws = ((IWarningsSupport)access).GetWarnings();
                if (ws != null) {
                  warnings.AddRange(ws);
                }
            }
            access = access.GetNext();
          }
      }
      return warnings;
    }

    public void ClearWarnings() {
      // Follows the same chain as GetWarnings and clears warnings on each supporting element.
      DataConnection info = Connection.GetInfo();
      if (info != null) {
          IDataAccess access = info.getFirst();
          while (access != null) {
            if (access is IWarningsSupport) {
                ((IWarningsSupport)access).ClearWarnings();
            }
            access = access.GetNext();
          }
      }
    }

    /// <summary>
    /// Parsers are cached per command text, compared ordinally,
    /// so texts that differ only in letter case get separate parsers.
    /// </summary>
    internal override SqlParser GetSqlParser(string commandText) {
      string key = commandText;
      SqlParser obj;
      // A null commandText makes TryGetValue throw ArgumentNullException.
      if (_sqlParsers.TryGetValue(key, out obj)) {
        return obj;
      }
      _sqlParsers.Add(key, SqlParser.Parse(commandText));
      return _sqlParsers[key];
    }

    /// <summary>
    /// Rebuilds Parameters from metadata: for stored procedures from the ProcedureParameters
    /// schema, for text from the placeholders found by the parser. Any other command type leaves
    /// the collection as it is. Errors inside the try are rewrapped by ErrorFactory.
    /// </summary>
    internal void FillDeriveParameters()
    {
        string cmdText = CommandText;
        if (String.IsNullOrEmpty(cmdText))
        {
            throw ErrorFactory.buildException(500, MessageFormatter.parseLanguage("{0} property has not been initialized","CommandText"));
        }
        try
        {
          if (_commandType == (int)CommandType.StoredProcedure)
          {
            parameters.Clear();
            // The command text is passed as the restriction, so it is treated as the procedure
            // name.
            DataTable dt = Connection.GetSchema(SchemaCollectionNames.ProcedureParameters, new string[] { cmdText });
            foreach (DataRow parameterRow in dt.Rows)
            {
                string name = parameterRow["PARAMETER_NAME"] as string;
                DbType dbtype = SqlHelper.toDbType(parameterRow["PROVIDER_TYPE"] as Type);
                AzureTablesParameter param = new AzureTablesParameter(name, dbtype);
                string direction = parameterRow["PARAMETER_MODE"] as string;
                // Matching is case-insensitive: "OUT" gives Output, "INOUT" gives InputOutput, and
                // anything else, such as "IN" or a null mode, stays Input.
                ParameterDirection paramDirection = ParameterDirection.Input;
                if (direction != null)
                {
                    StringComparison ignCase = StringComparison.InvariantCultureIgnoreCase;
                    if (direction.Equals("OUT", ignCase))
                    {
                        paramDirection = ParameterDirection.Output;
                    }
                    else if (direction.Equals("INOUT", ignCase))
                    {
                        paramDirection = ParameterDirection.InputOutput;
                    }
                }
                param.Direction = paramDirection;
                parameters.Add(param);
            }
          }
          else if (_commandType == (int)CommandType.Text)
          {
            // Prepare refreshes the statement for the current text. If the connection is not open,
            // Prepare returns early, and with no statement yet the collection ends up empty.
            Prepare();
            parameters.Clear();
            if (_adoStatement != null && _adoStatement.getSqlParser() != null && _adoStatement.getSqlParser().GetStatement() != null)
            {
                SqlStatement stmt = _adoStatement.getSqlParser().GetStatement();
                List<QueryParameter> qparams = new List<QueryParameter>();
                SqlUtilities.CollectParameters(stmt,qparams);
                foreach(var qp in qparams) {
                    // A placeholder that appears twice in the text yields one parameter, because
                    // names already in the collection are skipped.
                    if (!parameters.Contains(qp.GetName())) {
                        AzureTablesParameter param = new AzureTablesParameter(qp.GetName(), qp.GetOriginalValue(), SqlHelper.toDbType(qp.GetDataType()));
                        parameters.Add(param);
                    }
                }
            }
          }

        }
        catch (Exception ex)
        {
            throw ErrorFactory.buildException(ex);        
        }
    }

    internal override QueryParameterCollection DeriveParameters() {
      QueryParameterCollection oldParams = _parameterCache;
      AzureTablesParameterCollection paramList = Parameters;
      // when statement is parameterized, the order of parameter declaration must be the same as the order of '?' in the
      // commandtext. Otherwise the driver will pass wrong values for some parameters. One of the possible ways of making
      // the expected order for some drivers: sort the parameters by their declaration in the SP signature.
      if (_adoStatement is ProcedureStatement && Parameters.Count > 0 && Parameters[0].GetName().Contains("?")) {
        ProcedureInfo spStatement = ((ProcedureStatement)_adoStatement).getCDStatement();
        int pCount = spStatement.getSignature().GetRealParametersCount();
        int[] parametersIndices = new int[pCount];

        for (int i = 0; i < pCount; i++)
        {
          SpParameterInfo pInfo = spStatement.GetRealParameterInfo(i);
          parametersIndices[i] = -1;
          for (int j = 0; j < Parameters.Count; j++) {
            AzureTablesParameter p = Parameters[j];
            if (String.Equals(p.GetName().TrimStart('?'),pInfo.GetParameterName(), StringComparison.OrdinalIgnoreCase)) {
              parametersIndices[i] = j;
              break;
            }
          }
        }
        paramList = new AzureTablesParameterCollection();
        // after this weave the parameters in a new order that matches the order of the stored procedure parameters.
        for (int i = 0; i < pCount; i++)
        {
          if (parametersIndices[i] >= 0) {
            paramList.Add(Parameters[parametersIndices[i]]);
          }
        }
      }

      // The cache is first sized to every parameter, then reduced by one for each ReturnValue
      // parameter, since those are not sent. index advances only for sent parameters, so three
      // parameters with one ReturnValue fill slots 0 and 1.
      oldParams.SetSize(paramList.Count);
      int index = 0;
      String datetimeFormat = getDatetimeFormat();
      foreach(AzureTablesParameter p in paramList) {  
        if (p.Direction == ParameterDirection.ReturnValue) {
          oldParams.SetSize(oldParams.Count - 1);
          continue;
        } 
        // The codes are Input 0, Output 1 and InputOutput 2. ReturnValue never reaches here
        // because it is skipped above.
        int direction = 1;
        switch (p.Direction) {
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
        object value = p.Value;
        // With the connection-timezone setting on, non-UTC values are converted to UTC, and
        // ToUniversalTime treats Unspecified as local time. With it off, UTC values become local,
        // and Local or Unspecified values pass through unchanged.
        if (p.Value is DateTime) {
          DateTime dt = (DateTime)p.Value;
          if (Connection != null)
          {
            bool useConnectionTz = Connection.GetInfo().Settings.DATETYPEASTIMESTAMP_USE_CONNECTIONTIMEZONE;
            if (useConnectionTz && dt.Kind != DateTimeKind.Utc)
                dt = dt.ToUniversalTime();
            else if (!useConnectionTz && dt.Kind == DateTimeKind.Utc)
                dt = dt.ToLocalTime();
          }
          value = new DateTimeValue(dt);
        } else if (p.Value is TimeSpan) {
          TimeSpan ts = (TimeSpan)p.Value;
          // A TimeSpan is sent as a DateTime offset by its ticks from
          // TimeConstants.BASE_DATETIME_TICKS and marked with representation 2, the same code
          // applied below for DbType.Time.
          DateTime dt = new DateTime(ts.Ticks + TimeConstants.BASE_DATETIME_TICKS);
          value = new DateTimeValue(dt);
          ((DateTimeValue)value).setRepresentationType(2);
        } else if (p.Value == DBNull.Value) {
          // DBNull.Value is sent as a plain null.
          value = null;
        }

        if (value is DateTimeValue) {
          // An explicit DbType overrides the representation: DateTime 0, Date 1, Time 2. Other
          // DbTypes keep whatever was set above.
          if (DbType.DateTime == p.DbType) {
            ((DateTimeValue)value).setRepresentationType(0);
          } else if (DbType.Date == p.DbType) {
            ((DateTimeValue)value).setRepresentationType(1);
          } else if (DbType.Time == p.DbType) {
            ((DateTimeValue)value).setRepresentationType(2);
          }
        }

        // A null value without isNull() stays DbType.Object. A non-null value uses the declared
        // DbType, or the type inferred from its runtime type when the declared one is Object.
        int qpDataType = (int)DbType.Object;
        if (value != null) {
          qpDataType = (int)(p.DbType == DbType.Object ? SqlHelper.toDbType(value.GetType()) : p.DbType);
        } else if (p.isNull()) {
          qpDataType = (int)p.DbType;
        }
        
        QueryParameter qp = oldParams.Get(index);
        // An empty cache slot gets a new QueryParameter; a filled one is updated in place.
        // LargeValue values also carry the parameter's Size.
        if (qp == null) {
          if (value is LargeValue) {
            qp = new QueryParameter(p.GetLocalName(), qpDataType, direction, (LargeValue)value, p.Size);
          } else {
            qp = new QueryParameter(p.GetLocalName(), qpDataType, direction, value);
          }
          oldParams.Set(index,qp);
        } else {
          qp = oldParams.Get(index);
          qp.SetName(p.GetLocalName());
          qp.SetDataType(qpDataType);
          qp.SetDirection(direction);
          if (value is LargeValue) {
            qp.SetValue((LargeValue)value,p.Size);
          } else {
            qp.SetValue(value);
          }
        }
        // A source datetime format configured on the connection is applied to every sent
        // parameter.
        if (datetimeFormat != null) {
          qp.SetDatetimeFormat(datetimeFormat);
        }
        index++;
      }
      return oldParams;
    }

    object ICloneable.Clone() {
      // Uses the copy constructor, so the clone shares connection and transaction and holds cloned
      // parameters.
      return new AzureTablesCommand(this);
    }

    protected override void Close() {
      // Errors while freeing the statement are swallowed so the remaining cleanup still runs.
      // Afterwards Parameters returns null and GetSqlParser fails, so the command cannot be
      // reused.
      lock(this) {
        if(_adoStatement != null) {
          try {
            _adoStatement.freeCDCommand();
          } catch {}
          _adoStatement = null;
        }
        _sqlParsers = null;
        parameters = null;
        _parameterCache = null;
      }
      base.Close();
	  }

    private void VerifyConnectionPresentAndOpen() {
      if (Connection == null) {
        // A command without a connection fails here with error 240 before any statement is built.
        throw ErrorFactory.buildException(240);
      }
      DataConnection info = Connection.GetInfo();
      StatementFactory factory;
      // When the connection has no open context, the statement is built with the shared default
      // context, so the text can be parsed before a real connection exists.
      if (info == null || !info.IsOpen()) {
        info = DEFAULT_CONNECTION;
        factory = info.GetStatementFactory();
      } else {
        factory = Connection.GetStatementFactory();
      }
      if (_adoStatement == null) {
        _adoStatement = factory.GetAdoStatement(info, _commandType, _commandText);
        _adoStatement.setStatementTimeout(_commandTimeout);
      } else if (_commandText != null && !_commandText.Equals(_adoStatement.getSqlParser().GetOriginal())) {
        _adoStatement.freeCDCommand();
        _adoStatement = factory.GetAdoStatement(info, _commandType, _commandText);
        _adoStatement.setStatementTimeout(_commandTimeout);
      } else if (_adoStatement.getInfo() != info) {
          _adoStatement.setInfo(info);
      }

      
      int driverBehavior = _adoStatement.getCatalogCheckingMethod();

      // When the context is still not open, flag 2 in the statement's catalog-checking value
      // selects a full Open and its absence selects Initialize. The statement is then rebound to
      // the connection's info, and its models and physical command are refreshed.
      if (!info.IsOpen()) {
        if ((driverBehavior & 2) > 0) {
          Connection.Open();
        } else {
          Connection.Initialize();
        }
        _adoStatement.setInfo(Connection.GetInfo());
        _adoStatement.setResultSetModel(_adoStatement.getSqlParser());
        _adoStatement.setCommandModel(_adoStatement.getCommandModel());
        _adoStatement.updatePhysicalCommand();
      }

      // Flag 4 in the same value requires a license check on each execution.
      if ((driverBehavior & 4) > 0) {
        Connection.ValidateLicense();
      }
    }

    /// <summary>
    /// Subscribed only for CommandBehavior.CloseConnection readers, so closing such a reader
    /// releases both the statement and the connection.
    /// </summary>
    private void OnDataReaderClosed(Object sender, System.EventArgs e) {
      if (_adoStatement  != null) {
        _adoStatement.freeCDCommand();
      }
      if (Connection != null) {
        Connection.Close();
      }
    }

    /// <summary>
    /// The sender is either a reader or ExecuteNonQuery passing the result itself, and must
    /// implement ISPResultSet. Output and InputOutput values are looked up by local name and
    /// DbType, and ReturnValue through GetReturnValue. Input parameters keep their values.
    /// </summary>
    private void OnSPOutputResultFetched(Object sender, System.EventArgs e) {
      ISPResultSet spRs = (ISPResultSet)sender;
      if(parameters != null) {
        foreach(AzureTablesParameter p in parameters) {
          try {
            if(p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput) {
              p.Value=spRs.GetOutputValue(p.GetLocalName(),(int)p.DbType);
            }
            else if(p.Direction == ParameterDirection.ReturnValue) {
              p.Value=spRs.GetReturnValue((int)p.DbType);
            }
            //wrap the value with a data reader in case this param is a cursor.
            if(p.Value is IResultSet) {
                  // A parameter whose value is a result set, such as a cursor, is replaced by an
                  // initialized reader over it, named after the parameter.
                  AzureTablesDataReader cursorReader = new AzureTablesDataReader((IResultSet)p.Value, p.GetLocalName(), SqlHelper.toCall(CommandBehavior.Default));
              cursorReader.init();
              p.Value = cursorReader;
            }
          } catch (Exception) {
            //intentionally ignore any error while retrieving SP result set
          }
        }
      }
    }

    /// <summary>
    /// Returns null without a connection, or when the connection has no source datetime format
    /// option set.
    /// </summary>
    private string getDatetimeFormat() {
        if (Connection == null) {
            return null;
        }
        return (string)Connection.GetInfo().GetOption(DbOptions.SourceDatetimeStringFormat, null);
    }
  }
}
