/*
 * Implements an ADO.NET command for a SendGrid connection. It holds command text, type, timeout,
 * transaction and parameters, and runs them through an internal statement object kept in
 * _adoStatement. ExecuteReader, ExecuteNonQuery, ExecuteScalar and the Begin/End async pairs each
 * reach VerifyConnectionPresentAndOpen first, which creates, re-creates or rebinds that statement
 * and, where needed, opens or initializes the connection. DeriveParameters then turns the
 * parameters into a reused QueryParameterCollection before the statement produces a result set.
 * Procedure output values flow back into the parameters through OnSPOutputResultFetched, and
 * SyncObject limits each command to one pending asynchronous call.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.CData.SendGrid;
using bg220w;
using EvdeFen.Sql;
using System.Collections.Generic;
namespace System.Data.CData.SendGrid {

  [DesignerAttribute("System.Data.CData.SendGrid.SendGridCommandDesigner, System.Data.CData.SendGrid.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class SendGridCommand : Cz, IDbCommand, IDisposable, ICloneable
  {
      private SendGridConnection providersendgridConnection;
      /// <summary>
      /// Created lazily by Prepare or VerifyConnectionPresentAndOpen and replaced whenever
      /// CommandText no longer matches the text it was built from; null until then, so Cancel and
      /// the CommandTimeout setter skip it.
      /// </summary>
      private si _adoStatement;

      private delegate int NonQueryEventHandler(CommandBehavior behavior);
      private delegate SendGridDataReader ReaderQueryEventHandler(CommandBehavior behavior);
      /// <summary>
      /// Kept in fields so that EndExecuteNonQuery and EndExecuteReader can call EndInvoke on the
      /// same delegate instance that BeginInvoke ran on.
      /// </summary>
      private SendGridCommand.NonQueryEventHandler _nonQueryEvent;
      private SendGridCommand.ReaderQueryEventHandler _readerQueryEvent;
      /// <summary>
      /// Parser cache used by GetSqlParser, keyed by exact command text; it is set to null in
      /// Dispose.
      /// </summary>
      private Dictionary<string, global::EvdeFen.Sql.SqlParser> _sqlParsers;

      internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
      private SendGridTransaction transaction = null;
      private SendGridParameterCollection parameters = new SendGridParameterCollection();
      private bool _designTimeVisible = true;
      private string _commandText = "";
      private int _commandTimeout = 60;
      /// <summary>
      /// Stored as an int rather than a CommandType; 1 is CommandType.Text, so a new command is a
      /// text command until CommandType is set.
      /// </summary>
      private int _commandType = 1;
      private object SyncObject = new object();
      /// <summary>
      /// Shared by the reader and non-query async paths, so a pending BeginExecuteReader also
      /// blocks BeginExecuteNonQuery and vice versa; it is only read or written under SyncObject.
      /// </summary>
      private bool _pendingAsyncRequest = false;
      /// <summary>
      /// Reused on every execution by DeriveParameters, which resizes it and updates its entries in
      /// place instead of building a new collection each time.
      /// </summary>
      private QueryParameterCollection _parameterCache = new QueryParameterCollection();

    [DefaultValue("CData ADO.NET Provider for SendGrid 2022 - www.provider.example")]
    [Editor(typeof(AboutSendGridConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [ParenthesizePropertyName(true)]
    [DescriptionAttribute("Information about the component. Click to visit the product web page.")]
    public string About
    {
      get
      {
        return "CData ADO.NET Provider for SendGrid 2022 [Build 8257]";
      }
      set
      {
      }
    }

    public SendGridCommand() :
        this((string)null, (SendGridConnection)null)
    {
    }

    public SendGridCommand(string commandText) :
        this(commandText, (SendGridConnection)null)
    {
    }

    /// <summary>
    /// Copies the settings of another command; each parameter is added as its param.Clone() result
    /// rather than as the source's own parameter object, so the two commands hold separate
    /// parameter instances.
    /// </summary>
    public SendGridCommand(SendGridCommand cmd) : this(cmd.CommandText, cmd.Connection)
    {
      CommandTimeout = cmd.CommandTimeout;
      CommandType = cmd.CommandType;
      DesignTimeVisible = cmd.DesignTimeVisible;
      Transaction = cmd.Transaction;
      UpdatedRowSource = cmd.UpdatedRowSource;

      foreach (SendGridParameter param in cmd.Parameters)
      {
        Parameters.Add(param.Clone());
      }
    }

    public SendGridCommand(string commandText, SendGridConnection connection) :
        this(commandText, connection, null)
    { }

    /// <summary>
    /// The parser dictionary must exist before anything calls GetSqlParser; it uses ordinal
    /// comparison, so keys match only on identical text.
    /// </summary>
    public SendGridCommand(string commandText, SendGridConnection connection, SendGridTransaction transaction)
    {
      _sqlParsers = new Dictionary<string, global::EvdeFen.Sql.SqlParser>(StringComparer.Ordinal);

      Connection = connection;
      CommandText = commandText;
      Transaction = transaction;
    }

    public override string CommandText
    {
      get
      {
        return _commandText;
      }
      set
      {
        _commandText = value;
      }
    }

    protected override DbConnection DbConnection
    {
      get
      {
        return providersendgridConnection;
      }

      // The cast means assigning a DbConnection of another provider type throws
      // InvalidCastException; null passes through and clears the connection.
      set
      {
        providersendgridConnection = (SendGridConnection)value;
      }
    }

    public SendGridConnection Connection
    {
      get
      {
        return providersendgridConnection;
      }
      set
      {
        providersendgridConnection = value;
      }
    }


    /// <summary>
    /// Before a statement exists, the value is only stored and is handed to the statement when it
    /// is created; after that, every set also passes it to the current statement through E.
    /// </summary>
    public override int CommandTimeout
    {
      get
      {
        return _commandTimeout;
      }
      set
      {
        _commandTimeout = value;
        if (_adoStatement != null)
        {
          _adoStatement.E(_commandTimeout);
        }
      }
    }

    public override CommandType CommandType
    {
      get
      {
        return (CommandType)_commandType;
      }
      set
      {
        _commandType = (int)value;
      }
    }

    /// <summary>
    /// Returns the same SendGridParameterCollection instance as Parameters, so base-class code and
    /// typed code see the same parameters.
    /// </summary>
    protected override DbParameterCollection DbParameterCollection
    {
      get { return Parameters; }
    }

    public SendGridParameterCollection Parameters
    {
      get
      {
        return parameters;
      }
    }

    [DesignOnly(true)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DefaultValue(true)]
    public override Boolean DesignTimeVisible
    {
      get
      {
        return _designTimeVisible;
      }
      set
      {
        _designTimeVisible = value;
      }
    }

    protected override DbTransaction DbTransaction
    {
      get { return Transaction; }
      // Like DbConnection, the cast rejects transactions from other providers with
      // InvalidCastException.
      set
      {
        Transaction = (SendGridTransaction)value;
      }
    }

    public SendGridTransaction Transaction
    {
      get
      {
        return transaction;
      }
      set
      {
        transaction = value;
      }
    }

    public override UpdateRowSource UpdatedRowSource
    {
      get
      {
        return updatedRowSource;
      }
      set
      {
        updatedRowSource = value;
      }
    }

    /// <summary>
    /// Does nothing if the command has never been prepared or executed, because there is no
    /// statement to forward the request to.
    /// </summary>
    public override void Cancel()
    {
      if (_adoStatement != null)
      {
        _adoStatement.oF();
      }
    }

    protected override DbParameter CreateDbParameter()
    {
      return new SendGridParameter();
    }

    public SendGridParameter CreateParameter()
    {
      return new SendGridParameter();
    }

    public override int ExecuteNonQuery()
    {
      return ExecuteNonQuery(CommandBehavior.Default);
    }

    /// <summary>
    /// Reads only the first column of the first row; with no rows it returns null rather than
    /// DBNull. The reader is disposed by the using block before the value leaves the method.
    /// </summary>
    public override object ExecuteScalar()
    {
      this.VerifyConnectionPresentAndOpen();

      using (DbDataReader reader = ExecuteReader(CommandBehavior.SingleRow))
      {
        if (reader.Read())
        {
          return reader.GetValue(0);
        }
        return null;
      }
    }

    public IAsyncResult BeginExecuteNonQuery()
    {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }

    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, Object state)
    {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }

    /// <summary>
    /// The pending flag is cleared before EndInvoke, so a new Begin call is accepted even if
    /// EndInvoke then rethrows an exception from the execution.
    /// </summary>
    public int EndExecuteNonQuery(IAsyncResult asyncResult)
    {
      lock (SyncObject)
      {
        _pendingAsyncRequest = false;
      }
      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    /// <summary>
    /// DbCommand.ExecuteReader routes here, so both public ExecuteReader overloads end up in
    /// ExecuteDataReader.
    /// </summary>
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return ExecuteDataReader(behavior);
    }

    private SendGridDataReader ExecuteDataReader(CommandBehavior behavior)
    {
      this.VerifyConnectionPresentAndOpen();

      SendGridDataReader sr = null;

      try
      {
        // The close handler is attached only when the caller asked for
        // CommandBehavior.CloseConnection; closing the reader then also releases the statement and
        // closes the connection through OnDataReaderClosed.
        EventHandler onReaderClosed = (behavior & CommandBehavior.CloseConnection) != 0 ? new EventHandler(OnDataReaderClosed) : null;

        _adoStatement.b(TV.Q(behavior));

        string readerName;

        // The reader name is the alias reported by op() when it returns an object, and falls back
        // to GB.axc when it returns null.
        if (_adoStatement.op() == null)
        {
          readerName = GB.axc;
        }
        else
        {
          readerName = _adoStatement.op().GetAlias();
        }

        IResultSet producer = _adoStatement.Mw(DeriveParameters());
        sr = new SendGridDataReader(producer, readerName, TV.Q(behavior));

        if (_adoStatement.oj())
        {
          sr.r(1);
        }
        // Registers OnSPOutputResultFetched so that output parameters are filled in when the
        // reader reaches a procedure result.
        sr.y(OnSPOutputResultFetched);
        sr.Closed += onReaderClosed;

        sr.G(Connection.r().Qf());

        sr.G();
        return sr;
      }
      catch (Exception e)
      {
        if (e.InnerException is DbException)
        {
          throw;
        }

        throw DbExceptionFactory.P(500, Bm.i("Could not execute the specified command: {0}", e.Message), e);
      }
    }

    /// <summary>
    /// Returns the affected-row count from the result set, or 0 when the statement produces none.
    /// The finally block closes the result set on both success and failure.
    /// </summary>
    private int ExecuteNonQuery(CommandBehavior behavior)
    {
      this.VerifyConnectionPresentAndOpen();

      IResultSet producer = null;

      try
      {
        _adoStatement.b(TV.Q(behavior));

        producer = _adoStatement.Mw(DeriveParameters());

        if (producer != null)
        {
          // The count is read before the result sets are walked, because NextResult moves the
          // result set on.
          int rowsAffected = producer.GetRowsAffected();
          if (producer is IMultipleResultSet)
          {
            IMultipleResultSet mprs = (IMultipleResultSet)producer;
            // The do/while visits the current result first and then each further result, so a
            // procedure result in any position updates the output parameters.
            do
            {
              if (mprs.IsSPResult())
              {
                OnSPOutputResultFetched(mprs, new System.EventArgs());
              }
            } while (mprs.NextResult());
          }
          else if (producer is ISPResultSet)
          {
            OnSPOutputResultFetched(producer, new System.EventArgs());
          }

          return rowsAffected;
        }
        else
        {
          return 0;
        }
      }
      catch (Exception e)
      {
        if (e.InnerException is DbException)
        {
          throw;
        }

        throw DbExceptionFactory.P(500, Bm.i("Could not execute the specified command: {0}", e.Message), e);
      }
      finally
      {
        if (producer != null)
        {
          producer.Close();
        }
        // When oI() returns null after execution, jR is called on the statement, the same call
        // Dispose and statement replacement make.
        if (_adoStatement.oI() == null)
        {
          _adoStatement.jR();
        }
      }
    }

      private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state)
      {
          // The check and the set of _pendingAsyncRequest happen under one lock, so two threads
          // calling Begin at the same time cannot both start.
          lock (SyncObject)
          {
              if (_pendingAsyncRequest)
              {
                  throw DbExceptionFactory.L(500, Bm.i("The command execution cannot proceed due to a pending asynchronous operation already in progress.", ""));
              }
              else
              {
                  _pendingAsyncRequest = true;
              }
          }

          _nonQueryEvent = new NonQueryEventHandler(ExecuteNonQuery);
          return _nonQueryEvent.BeginInvoke(behavior, callback, state);
      }

      /// <summary>
      /// A reader returned by an earlier ExecuteReader call on this command that is still open is
      /// closed before the next one is created.
      /// </summary>
      public SendGridDataReader ExecuteReader()
      {
          if (this.C != null && !this.C.IsClosed)
              this.C.Close();

          this.C = base.ExecuteReader();
          return (SendGridDataReader)this.C;
      }

      public SendGridDataReader ExecuteReader(CommandBehavior behavior)
      {
          if (this.C != null && !this.C.IsClosed)
              this.C.Close();

          this.C = base.ExecuteReader(behavior);
          return (SendGridDataReader)this.C;
      }

      public IAsyncResult BeginExecuteReader(CommandBehavior behavior)
      {
          return this.BeginExecuteReader((AsyncCallback)null, (object)null, behavior);
      }

      public IAsyncResult BeginExecuteReader()
      {
          return this.BeginExecuteReader((AsyncCallback)null, (object)null, CommandBehavior.Default);
      }

      public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state)
      {
          return this.BeginExecuteReader(callback, state, CommandBehavior.Default);
      }

      /// <summary>
      /// Uses the same pending-request guard as BeginExecuteNonQuery. The delegate targets
      /// ExecuteReader(CommandBehavior), so the earlier reader is still closed on the worker
      /// thread.
      /// </summary>
      public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state, CommandBehavior behavior)
      {
          lock (this.SyncObject)
          {
              if (this._pendingAsyncRequest)
                  throw DbExceptionFactory.L(500, Bm.i("The command execution cannot proceed due to a pending asynchronous operation already in progress.", "")); 
              this._pendingAsyncRequest = true;
          }
          this._readerQueryEvent = new SendGridCommand.ReaderQueryEventHandler(this.ExecuteReader);
          return (IAsyncResult)this._readerQueryEvent.BeginInvoke(behavior, callback, state);
      }

      public SendGridDataReader EndExecuteReader(IAsyncResult asyncResult)
      {
          lock (this.SyncObject)
              this._pendingAsyncRequest = false;
          return this._readerQueryEvent.EndInvoke(asyncResult);
      }

    /// <summary>
    /// Returns silently when there is no open connection, so calling Prepare early leaves
    /// _adoStatement null. Otherwise the statement is built on first use, or released and rebuilt
    /// when CommandText differs from its original text or is null.
    /// </summary>
    public override void Prepare()
    {
      if (Connection == null || Connection.State != ConnectionState.Open)
        return;

      if (_adoStatement == null)
      {
        _adoStatement = providersendgridConnection.W(_commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      else if (_commandText == null || !_commandText.Equals(_adoStatement.je().GetOriginal()))
      {
        _adoStatement.jR();
        _adoStatement = providersendgridConnection.W(_commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }

      _adoStatement.jp();
    }

      public void BuildParameters()
      {
      }

    /// <summary>
    /// Walks the chain that starts at Ie() and follows GetNext, gathering warnings from each link
    /// that implements IWarningsSupport. Links that return null are skipped, and the result is an
    /// empty list when r() returns null.
    /// </summary>
    public List<SQLWarning> GetWarnings()
    {
      List<SQLWarning> warnings = new List<SQLWarning>();
      DataConnectionBase ssc = Connection.r();
      if (ssc != null)
      {
        IDataAccess fda = ssc.Ie();
        while (fda != null)
        {
          if (fda is IWarningsSupport)
          {
            List<SQLWarning>  w = ((IWarningsSupport)fda).GetWarnings();
            if (w!=null)
            {
              warnings.AddRange(w);
            }
          }
          fda = fda.GetNext();
        }
      }
      return warnings;
    }

    /// <summary>
    /// Uses the same chain walk as GetWarnings and clears every link that supports warnings.
    /// </summary>
    public void ClearWarnings()
    {
      DataConnectionBase ssc = Connection.r();
      if (ssc != null)
      {
        IDataAccess fda = ssc.Ie();
        while (fda != null)
        {
          if (fda is IWarningsSupport)
          {
            ((IWarningsSupport)fda).ClearWarnings();
          }
          fda = fda.GetNext();
        }
      }
    }

    internal override global::EvdeFen.Sql.SqlParser GetSqlParser(string commandText) 
    {
        string key = commandText;
        global::EvdeFen.Sql.SqlParser sqlParser = null;
        // Parsers are cached per command text, with case-sensitive keys, so texts that differ
        // only in case get separate parsers.
        if (_sqlParsers.TryGetValue(key, out sqlParser))
        {
            return sqlParser;
        }
        else
        {
            // If Parse throws, nothing is added, so the next call with the same text tries parsing
            // again.
            _sqlParsers.Add(key, global::EvdeFen.Sql.SqlParser.Parse(commandText));
            return _sqlParsers[key];
        }
    }

    /// <summary>
    /// Rebuilds Parameters from metadata. Stored procedures read the parameter schema for the
    /// procedure name; text commands read the placeholders in the prepared statement. Other command
    /// types leave the collection untouched.
    /// </summary>
    internal void FillDeriveParameters() 
    {
      string name = CommandText;

      if (string.IsNullOrEmpty(name))
      {
        // This check sits outside the try block, so this error is thrown as is rather than going
        // through DbExceptionFactory.y.
        throw DbExceptionFactory.L(500, Bm.i("{0} property has not been initialized", "CommandText"));
      }

      try
      {
        if (_commandType == (int)CommandType.StoredProcedure)
        {
          // clean up existing parameters
          parameters.Clear();

          DataTable parameterTable = Connection.GetSchema(Gs.T, new string[] { name });

          foreach (DataRow row in parameterTable.Rows)
          {
            string pname = row["PARAMETER_NAME"] as string;
            DbType ptype = TV.f(row["PROVIDER_TYPE"] as Type);

            SendGridParameter p = new SendGridParameter(pname, ptype);
            // Mode matching ignores case; "OUT" gives Output, "INOUT" gives InputOutput, and
            // anything else, including null or "IN", stays Input.
            string mode = row["PARAMETER_MODE"] as string;
            ParameterDirection direction = ParameterDirection.Input;

            if (mode != null)
            {
              StringComparison comp = StringComparison.InvariantCultureIgnoreCase;

              if (mode.Equals("OUT", comp))
                direction = ParameterDirection.Output;
              else if (mode.Equals("INOUT", comp))
                direction = ParameterDirection.InputOutput;
            }

            p.Direction = direction;
            parameters.Add(p);
          }
        }
        else if (_commandType == (int)CommandType.Text)
        {
          // Prepare needs an open connection; if it is closed, _adoStatement may stay null, and
          // the cleared collection is then left empty.
          Prepare();

          // clean up existing parameters
          parameters.Clear();

          if (_adoStatement != null && _adoStatement.je() != null && _adoStatement.je().GetStatement() != null)
          {
              SqlStatement sqlStmt = _adoStatement.je().GetStatement();
              List<QueryParameter> columns = new List<QueryParameter>();
              SqlUtilities.CollectParameters(sqlStmt, columns);

              foreach (QueryParameter column in columns)
              {
                  // A placeholder that appears more than once in the SQL yields a single
                  // parameter; the first occurrence sets its value and type.
                  if (!parameters.Contains(column.GetName()))
                  {
                      SendGridParameter p = new SendGridParameter(column.GetName(), column.GetOriginalValue(), TV.ff(column.GetDataType()));
                      parameters.Add(p);
                  }
              }
          }
        }

      }
      catch (Exception e)
      {
          throw DbExceptionFactory.y(e);
      }
    }

    /// <summary>
    /// Translates the command's parameters into the cached QueryParameterCollection in the order
    /// the statement expects. It maps direction, converts DBNull, DateTime and TimeSpan values, and
    /// picks a data type for each parameter.
    /// </summary>
    internal override QueryParameterCollection DeriveParameters()
    {
      QueryParameterCollection c = _parameterCache;
      SendGridParameterCollection orderedParameters = Parameters;

      // For a procedure statement whose first parameter name, as read through jk(), starts with
      // "?", the parameters are reordered to the procedure's declared order. For example, if
      // procedure parameter 0 matches command parameter 1 and procedure parameter 1 matches none,
      // the mapping is [1, -1] and only command parameter 1 is passed.
      if (_adoStatement is ProcedureStatement && Parameters.Count > 0 && Parameters[0].jk().StartsWith("?"))
      {
        ProcedureParameterList spStmt = ((ProcedureStatement) _adoStatement).t();
        int size = spStmt.jZ().nH();
        int[] mapping = new int[size];

        for (int i = 0; i < size; i++)
        {
          SpParameterInfo spinfo = ((fG<SpParameterInfo>)spStmt).t(i);
          mapping[i] = -1;

          for (int j = 0; j < Parameters.Count; j++)
          {
            SendGridParameter sgParam = Parameters[j];

            // The first command parameter that TextHelpers.B matches against the procedure
            // parameter's name wins; later matches for the same procedure parameter are ignored.
            if (TextHelpers.B(sgParam.jk(), 1, spinfo.GetParameterName(), 0))
            {
              mapping[i] = j;
              break;
            }
          }
        }

        orderedParameters = new SendGridParameterCollection();

        for (int i = 0; i < size; i++)
        {
          if (mapping[i] >= 0)
          {
            orderedParameters.Add(Parameters[mapping[i]]);
          }
        }
      }

      c.SetSize(orderedParameters.Count);

      int index = 0;

      string datetimeformat = getDatetimeFormat();

      foreach (SendGridParameter param in orderedParameters)
      {
        int direction = 1;
        switch (param.Direction)
        {
          case ParameterDirection.Input: direction = 0; break;
          case ParameterDirection.InputOutput: direction = 2; break;
          case ParameterDirection.Output: direction = 1; break;
          // ReturnValue and any other direction are sent with the same code as Output.
          default: direction = 1; break; // defaults to output parameter
        }

        object val = param.Value;
        if (param.Value is DateTime)
        {
          DateTime dt = (DateTime)param.Value;

          // When the connection flag read through r().ayb.G is true, non-UTC values, including
          // Unspecified ones, which ToUniversalTime treats as local, become UTC. When it is false,
          // UTC values become local. Without a connection, the value is passed as is.
          if (Connection != null)
          {
            bool useGmtTime = Connection.r().ayb.G;
            if (useGmtTime && dt.Kind != DateTimeKind.Utc)
            {
              dt = dt.ToUniversalTime();
            }
            else if (!useGmtTime && dt.Kind == DateTimeKind.Utc)
            {
              dt = dt.ToLocalTime();
            }
          }

          val = new DateTimeValue(dt);
        }
        else if (param.Value is TimeSpan)
        {
          TimeSpan span = (TimeSpan)param.Value;
          // A TimeSpan is carried as a DateTime offset by DataTypeNames.D and given Qy(2), the
          // same call the DbType.Time branch below makes.
          DateTime sentinel = new DateTime(span.Ticks + DataTypeNames.D);
          val = new DateTimeValue(sentinel);
          ((DateTimeValue)val).Qy(2);
        }
        else if (param.Value == DBNull.Value)
        {
          val = null;
        }

        // The parameter's DbType then decides which Qy value a date or time value gets, overriding
        // the one set for a TimeSpan; other DbTypes leave it unchanged.
        if (val is DateTimeValue)
        {
          if (DbType.DateTime == param.DbType)
          {
            ((DateTimeValue)val).Qy(0);
          }
          else if (DbType.Date == param.DbType)
          {
            ((DateTimeValue)val).Qy(1);
          }
          else if (DbType.Time == param.DbType)
          {
            ((DateTimeValue)val).Qy(2);
          }
        }

        // Null values are typed as Object. Otherwise an explicit DbType wins, and DbType.Object is
        // replaced by the type TV.f derives from the value's runtime type.
        int datatype = (int)DbType.Object;
        if (val != null)
        {
          datatype = (int)(param.DbType == DbType.Object ? TV.f(val.GetType()) : param.DbType);
        }

        // Entries left in the cache from an earlier execution are updated in place; new slots get
        // a fresh QueryParameter.
        QueryParameter qParam = c.Get(index);

        if (qParam == null)
        {
          if (val is LargeParameterValue)
          {
            qParam = new QueryParameter(param.jB(), datatype, direction, (LargeParameterValue)val, param.Size);
          }
          else
          {
            qParam = new QueryParameter(param.jB(), datatype, direction, val);
          }

          c.Set(index, qParam);
        }
        else
        {
          qParam = c.Get(index);
          qParam.SetName(param.jB());
          qParam.SetDataType(datatype);
          qParam.SetDirection(direction);

          if (val is LargeParameterValue)
          {
            qParam.SetValue((LargeParameterValue)val, param.Size);
          }
          else
          {
            qParam.SetValue(val);
          }
        }

        // The datetime string format from the connection options is applied only when one is
        // configured.
        if (datetimeformat != null)
        {
          qParam.SetDatetimeFormat(datetimeformat);
        }

        index++;
      }

      return c;
    }

    object ICloneable.Clone()
    {
      return new SendGridCommand(this);
    }

    /// <summary>
    /// Statement release errors are ignored so that disposal always completes. Afterwards
    /// Parameters returns null, and the command cannot be executed again.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        lock (this)
        {
          if (_adoStatement != null)
          {
            try
            {
              _adoStatement.jR();
            }
            catch
            {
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
    /// Throws error 240 when no connection is attached. If the connection's r() is null or its Q()
    /// is false, the shared DEFAULT_CONNECTION and its factory are used to build the statement.
    /// </summary>
    private void VerifyConnectionPresentAndOpen()
    {
      if (Connection == null)
        throw DbExceptionFactory.G(240);

      DataConnectionBase db = Connection.r();
      CommandStatementFactory strategy;
      if (db == null || !db.Q())
      {
        db = DEFAULT_CONNECTION;
        strategy = db.IZ();
      }
      else
      {
        strategy = Connection.J();
      }

      // The statement is created on first use, rebuilt when the command text changed or is null,
      // and otherwise only rebound when its current target differs from db.
      if (_adoStatement == null)
      {
        _adoStatement = strategy.Fw(db, _commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      else if (_commandText == null || !_commandText.Equals(_adoStatement.je().GetOriginal()))
      {
        _adoStatement.jR();
        _adoStatement = strategy.Fw(db, _commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      else if (_adoStatement.jd() != db)
      {
        _adoStatement.W(db);
      }

      int options = _adoStatement.jT();

      // When the chosen target's Q() is false, option bit 2 decides between Open and Initialize.
      // The statement is then rebound to the connection's own r() and its setup calls are repeated
      // against it.
      if (!db.Q())
      {
        if ((options & 2) > 0)
        {
          Connection.Open();
        }
        else
        {
          Connection.Initialize();
        }
        _adoStatement.W(Connection.r());

        _adoStatement.Ml(_adoStatement.je());
        _adoStatement.m(_adoStatement.ju());
        _adoStatement.jY();
      }

      // Option bit 4 additionally triggers Connection.X() on every execution.
      if ((options & 4) > 0)
      {
        Connection.X();
      }
    }

    private void OnDataReaderClosed(object sender, EventArgs e)
    {
      if (_adoStatement != null)
      {
        _adoStatement.jR();
      }

      if (Connection != null)
      {
        Connection.Close();
      }
    }

      /// <summary>
      /// Copies output values into every Output, InputOutput and ReturnValue parameter, looked up
      /// by the jB() name and DbType. A value that is itself a result set is wrapped in a
      /// SendGridDataReader. A failure on one parameter is caught, so the remaining parameters are
      /// still filled.
      /// </summary>
      private void OnSPOutputResultFetched(Object sender, EventArgs e)
      {
          ISPResultSet rs = (ISPResultSet)sender;
          SendGridParameter param;

          if (parameters != null)
          {
              foreach (object param_loopVariable in parameters)
              {
                  param = (SendGridParameter)param_loopVariable;
                  if (param.Direction != ParameterDirection.Output && param.Direction != ParameterDirection.InputOutput && param.Direction != ParameterDirection.ReturnValue)
                      continue;
                  try
                  {
                      param.Value = rs.GetOutputValue(param.jB(), (int)param.DbType);
                      if ((param.Value is IResultSet))
                      {
                          SendGridDataReader ret = new SendGridDataReader((IResultSet)param.Value, param.jB(), TV.Q(CommandBehavior.Default));
                          ret.G();
                          param.Value = ret;
                      }

                  }
                  catch (Exception)
                  {

                  }
              }
          }
      }

    /// <summary>
    /// Returns null when no connection is attached, which DeriveParameters treats as having no
    /// datetime format.
    /// </summary>
    private string getDatetimeFormat()
    {
      if (Connection == null)
      {
        return null;
      }
      else
      {
        return Connection.r().FZ(DbOptions.SourceDatetimeStringFormat, null);
      }
    }


    /// <summary>
    /// A single static instance shared by every command; VerifyConnectionPresentAndOpen uses it
    /// when the connection's r() is missing or its Q() is false.
    /// </summary>
    private static jC DEFAULT_CONNECTION = new jC(XXO.X);
  }
}
