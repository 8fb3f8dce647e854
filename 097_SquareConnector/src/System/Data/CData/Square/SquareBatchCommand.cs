/*
 * Collects rows of parameter values for one parameterized command and runs them as a batch over a
 * Square connection. SetParameterValue converts each value and puts it at the position that the
 * parsed statement gives its name. AddBatch files the finished row into size-limited groups, and
 * ExectueBatch sends each group through the batch operation manager and joins the update counts in
 * order. The statement, the name-to-position map and the pending row are shared state. The map is
 * built lazily on the first SetParameterValue and dropped after every execution, so values set
 * after a run are laid out afresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.Square
{
  public class SquareBatchCommand : IDisposable
  {
    private SquareCommand _command;
    private SquareConnection _providersquareConnection;
    private IBatchOperationMgr _batchOperationMgr;
    /// <summary>
    /// Prepared statement for the command text, created in InitializeStatement and replaced when
    /// the text changes.
    /// </summary>
    private SquareConnector.ActiveStatement _adoStatement;
    /// <summary>
    /// Rows waiting to run, split into groups of at most _batchSize rows; null until the first
    /// AddBatch or ExectueBatch.
    /// </summary>
    private BatchGroups _batchGroups;
    /// <summary>
    /// Maps a parameter name, without a leading '@', to its index in the statement's parameter
    /// list; null means it must be rebuilt.
    /// </summary>
    private Hashtable _paramMap;
    private SquareTransaction transaction = null;
    private global::EvdeFen.Sql.QueryParameterCollection _parameterCollection = new global::EvdeFen.Sql.QueryParameterCollection();
    /// <summary>
    /// -1 means no timeout was set, so none is pushed to the statement.
    /// </summary>
    private int _commandTimeout = -1;
    private SquareConnector.ContextVariableMap<String, String> _contextVariables = new SquareConnector.ContextVariableMap<String, String>();
    /// <summary>
    /// 0 means no limit, which keeps every row in one group.
    /// </summary>
    private int _batchSize = 0;

    public SquareBatchCommand(SquareCommand command)
    {
      _command = command;
      _providersquareConnection = command.Connection;
      // Fails before any statement is built if there is no connection or it is not open.
      VerifyConnectionPresentAndOpen();
      InitializeStatement();
      SquareConnector.ConnectionWrapper _config = _providersquareConnection.j();
      bool flag = _config.dF(DbOptions.SourceResolvesBatchSize, false);

      // When the SourceResolvesBatchSize option is true the size stays 0, so all rows share one
      // group; otherwise the BatchSize setting is used, defaulting to 0.
      if (!flag)
      {
        _batchSize = _config.dn("BatchSize", 0);
      }
    }
    
    /// <summary>
    /// Runs the same cleanup as Dispose if the object was never disposed, swallowing any error.
    /// </summary>
    ~SquareBatchCommand()
    {
      try
      {
        Dispose(true);
      }
      catch {}
    }

    public int CommandTimeout
    {
      get
      {
        int val = _commandTimeout;
        return val;
      }
      set
      {
        _commandTimeout = value;
        // Pushed straight to an existing statement; a statement created later gets the value in
        // InitializeStatement.
        if (_adoStatement != null)
          _adoStatement.a(_commandTimeout);
      }
    }

    public void SetContextVariable(String variableName, String variableValue)
    {
        // Names are stored lower-cased, so names differing only in case share one entry; the map
        // is handed to the statement on each InitializeStatement.
        _contextVariables.Add(variableName.ToLower(), variableValue);
    }

    protected DbTransaction DbTransaction
    {
        get
        {
            DbTransaction val = this.Transaction;
            return val;
        }
        set
        {
            // The cast throws InvalidCastException for a DbTransaction of any other type.
            this.Transaction = (SquareTransaction)value;
        }
    }


    public SquareTransaction Transaction
    {
        get
        {
            SquareTransaction val = this.transaction;
            return val;
        }
        set
        {
            this.transaction = value;
        }
    }

    public void SetParameterValue(string paramName, object paramValue, DbType paramType)
    {
      // Builds the name map and a row of empty slots on first use after construction or after an
      // execution.
      InitializeParamMap();
      
      int paramIntType = ((int) paramType);
      
      // For DbType.Object the type code comes from the runtime type of the value; a null value
      // keeps the Object code.
      if (paramType == DbType.Object && paramValue != null)
      {
        paramIntType = (int)SquareConnector.TypeMapper.T(paramValue.GetType());
      }

      if ((paramValue is System.DateTime))
      {
        DateTime dt = (DateTime)paramValue;
        if (_providersquareConnection != null) {
            // A DateTime is shifted to match the connection's bnd.bos flag. When it is true, Local
            // or Unspecified values become UTC; when it is false, UTC values become local;
            // otherwise the value is kept.
            bool isUTC = _providersquareConnection.j().bnd.bos;
            if (isUTC && dt.Kind != DateTimeKind.Utc) {
                dt = dt.ToUniversalTime();
            } else if (!isUTC && dt.Kind == DateTimeKind.Utc){
                dt = dt.ToLocalTime();
            }
        }
        paramValue = new SquareConnector.DateTimeValue(dt);
      }
      else if (paramValue is System.TimeSpan)
      {
        TimeSpan ts = (TimeSpan)paramValue;
        // A TimeSpan becomes a DateTime that many ticks past TimeConstants.i, so 1 hour 30 minutes
        // gives that base plus 90 minutes.
        System.DateTime dt = new DateTime(ts.Ticks + SquareConnector.TimeConstants.i);
        paramValue = new SquareConnector.DateTimeValue(dt);
        ((SquareConnector.DateTimeValue)paramValue).mi(2);
      }
      else if (paramValue is byte[])
      {
        // Byte arrays are wrapped in a MemoryStream so both binary forms reach the statement as a
        // StreamValue.
        paramValue = new SquareConnector.StreamValue(new System.IO.MemoryStream((byte[])paramValue));
      }
      else if (paramValue is System.IO.Stream)
      {
        paramValue = new SquareConnector.StreamValue((System.IO.Stream)paramValue);
      }
      else if (paramValue == DBNull.Value)
      {
        // DBNull is sent as a plain null.
        paramValue = null;
      }
      
      // DateTime, Date and Time pass 0, 1 and 2 to mi on the wrapped value; other DbTypes keep
      // what was set above, which is 2 for a TimeSpan.
      if (paramValue is SquareConnector.DateTimeValue)
      {
        if (DbType.DateTime == paramType)
        {
            ((SquareConnector.DateTimeValue)paramValue).mi(0);
        }
        else if (DbType.Date == paramType)
        {
            ((SquareConnector.DateTimeValue)paramValue).mi(1);
        }
        else if (DbType.Time == paramType)
        {
            ((SquareConnector.DateTimeValue)paramValue).mi(2);
        }
      }
      
      QueryParameter parameter = new QueryParameter(paramName, paramIntType, paramValue);
      
      // Unless KeywordRegistry.mK accepts the name, a leading '@' is dropped so '@id' and 'id'
      // find the same map entry.
      if (!SquareConnector.KeywordRegistry.mK(paramName))
      {
       paramName = paramName[0] == '@' ? paramName.Substring(1) : paramName; 
      }

      // A known name writes its own slot, padding with nulls if the row is shorter than that
      // index; an unknown name is appended after the existing slots. For parameters @a and @b,
      // setting "@b" fills slot 1 whatever the call order.
      if (_paramMap.Contains(paramName))
      {
        int position = (int) _paramMap[paramName];
        
        while (_parameterCollection.Size() <= position)
        {
          _parameterCollection.Add(null);
        }
        _parameterCollection.Set(position, parameter);
      }
      else
      {
        _parameterCollection.Add(parameter);
      }
    }
    
    /// <summary>
    /// Stores the current row object itself in the groups, which is why a new row object is always
    /// created below.
    /// </summary>
    public void AddBatch()
    {
      if (_batchGroups == null)
      {
        _batchGroups = new BatchGroups(_batchSize);
      }

      try
      {
        _batchGroups.AddParameters(_parameterCollection);
      }
      finally
      {
        // The fresh row is pre-filled with one null per mapped name so Set by position works; this
        // runs even if storing the row threw.
        if (_paramMap != null && _paramMap.Count > 0)
        {
          int paramCount = _paramMap.Count;
          _parameterCollection = new global::EvdeFen.Sql.QueryParameterCollection(paramCount);
          for (int i=0;i < paramCount;i++) 
          {
            _parameterCollection.Add(null);
          }
        }
        else
        {
          _parameterCollection = new global::EvdeFen.Sql.QueryParameterCollection();
        }
      }
    }

    /// <summary>
    /// Runs every stored row group by group and returns one update count per row, in the order the
    /// rows were added; the connection is checked and the batch manager set up before anything is
    /// sent.
    /// </summary>
    public int[] ExectueBatch()
    {
        VerifyConnectionPresentAndOpen();
        InitializeBatch();
        if (_batchGroups == null)
        {
          _batchGroups = new BatchGroups(_batchSize);
        }

        // The result array is sized from the group layout before the groups are consumed.
        int[] totalUpdateCounts = new int[_batchGroups.GetTotalCount()];
        Exception lastException = null;

        try
        {
            int totalCount = 0;

            bool first = true;

            // Groups and rows are removed as they are sent, so this call uses up the stored batch.
            LinkedList<BatchGroup> batchGroupsList = _batchGroups.GetBatchGroups();

            while (batchGroupsList.Count > 0)
            {
                BatchGroup batchGroup = batchGroupsList.First.Value;
                LinkedList<global::EvdeFen.Sql.QueryParameterCollection> parameterList = batchGroup.GetParameterCollections();
                int parameterCount = parameterList.Count;

                while (parameterList.Count > 0)
                {
                    // Each row is queued with the statement's y value and its parsed form f().
                    _batchOperationMgr.AddBatch(_adoStatement.y, _adoStatement.f(), parameterList.First.Value);
                    parameterList.RemoveFirst();
                }

                batchGroupsList.RemoveFirst();

                // Only the first group passes true to C; later groups pass false.
                if (_batchOperationMgr is SquareConnector.BatchOperationAdapter)
                    ((SquareConnector.BatchOperationAdapter)_batchOperationMgr).C(first);

                int[] updateCounts = _batchOperationMgr.ExecuteBatch();

                for (int i=0;i < updateCounts.Length;i++)
                {
                    // Per-row errors do not stop the run; the remaining groups still execute and
                    // only the last error seen is kept.
                    Exception ex = _batchOperationMgr.GetBatchError(i);
                    
                    if (ex != null)
                    {
                        lastException = ex;
                    }
                }

                _batchOperationMgr.ClearBatch();

                // Counts land at the offset of the rows already sent; with groups of 100 and 50
                // rows, the second group's counts start at index 100.
                Array.Copy(updateCounts, 0, totalUpdateCounts, totalCount, updateCounts.Length);
                totalCount += parameterCount;
                first = false;
            }
        }
        catch (Exception e)
        {
            // An exception wrapping a DbException is rethrown as is; anything else is wrapped with
            // code 500 and kept as the inner exception.
            if (e.InnerException is DbException)
              throw;

            throw SquareConnector.ExceptionFactory.x(500, SquareConnector.Localizer.C("Execute batch command failed.", e.Message), e);
        }
        finally 
        {
            // Cleanup runs whether or not the run failed, and before the stored row error below is
            // raised.
            OnExecuted();
        }

        // Raised outside the try, so it is not wrapped a second time.
        if (lastException != null)
        {
          throw SquareConnector.ExceptionFactory.x(500, SquareConnector.Localizer.C("Execute batch command failed.", lastException.Message), lastException);
        }

        return totalUpdateCounts;
    }

    public void Dispose()
    {
      Dispose(true); 
    }
    
    protected virtual void Dispose(bool disposing) 
    {
      // Close errors are ignored so disposal always reaches SuppressFinalize.
      try
      {
        Close();
      }
      catch {}
            
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the statement through Qe and drops stored and pending rows; the object keeps its
    /// connection and settings.
    /// </summary>
    public void Close() 
    {
      if (_adoStatement != null)
      {
        _adoStatement.Qe();
      }

      if (_batchGroups != null)
      {
        _batchGroups.Clear();
      }

      if (_parameterCollection != null)
      {
        _parameterCollection.Clear();
      }
    }
    
    private void VerifyConnectionPresentAndOpen()
    {
      // Error 240 is raised for a missing connection or wrapper, and 201 when W() on the wrapper
      // returns false.
      if (_providersquareConnection == null || _providersquareConnection.j() == null)
        throw SquareConnector.ExceptionFactory.T(240);

      SquareConnector.ConnectionWrapper config = _providersquareConnection.j();
      
      if (!config.W())
        throw SquareConnector.ExceptionFactory.T(201);
    }
      
    /// <summary>
    /// Creates the statement on the first call and recreates it when CommandText differs from the
    /// text it was built from. Otherwise it rebinds the statement with V when O() returns a
    /// different wrapper. Context variables are reapplied every time.
    /// </summary>
    private void InitializeStatement() 
    {
      SquareConnector.StatementFactory provider = _providersquareConnection.f();
      SquareConnector.ConnectionWrapper config = _providersquareConnection.j();
      String query = _command.CommandText;

      if (_adoStatement == null)
      {
        _adoStatement = provider.gm(config, 1, query);
        if (_commandTimeout != -1)
          _adoStatement.a(_commandTimeout);
      }
      else if (query != null && !query.Equals(_adoStatement.f().GetOriginal()))
      {
        // The old statement is released with Qe before the replacement is built.
        _adoStatement.Qe();
        _adoStatement = provider.gm(config, 1, query);

        if (_commandTimeout != -1)
          _adoStatement.a(_commandTimeout);
      }
      else if ((object)_adoStatement.O() != (object)config)
      {
        _adoStatement.V(config);
      }

      _adoStatement.q(_contextVariables);
    }

    /// <summary>
    /// The manager is created once from the parsed statement and reused across executions.
    /// </summary>
    private void InitializeBatch()
    {
      if (_batchOperationMgr == null)
      {
        _batchOperationMgr = _providersquareConnection.j().uc(_adoStatement.f().GetStatement());
      }

      int opCode = _adoStatement.nJ();
      // When bit 4 of nJ() is set, the connection's license is checked before executing.
      if ((opCode & 4) > 0)
      {
          _providersquareConnection.ValidateLicense();
      }
    }

    /// <summary>
    /// Runs only while the map is null, and it also refreshes the statement so the map matches the
    /// current CommandText.
    /// </summary>
    private void InitializeParamMap()
    {
      if (_paramMap == null)
      {
      _paramMap = new Hashtable();
        
        InitializeStatement();
        if (_adoStatement.f() != null && _adoStatement.f().GetStatement() != null) 
        {
          SqlCollection<SqlValueExpression> paramList = _adoStatement.f().GetStatement().GetParameterList();
          
          // Index i counts every parameter, including those mK accepts and leaves out of the map,
          // so positions match the statement's list even when some names are skipped. A name
          // appearing twice makes Hashtable.Add throw ArgumentException.
          for (int i=0;i < paramList.Count;i++)
          {
            SqlValueExpression exp = paramList.Get(i);
            String paramName  = exp.GetParameterName();
            if (!SquareConnector.KeywordRegistry.mK(paramName))
            {
                _paramMap.Add(paramName[0] == '@' ? paramName.Substring(1) : paramName, i);
            }
          }
      }
      
        // The pending row is replaced with one null slot per mapped name, discarding any values
        // set earlier.
        if (_paramMap != null)
        {
          int paramCount = _paramMap.Count;
          _parameterCollection = new global::EvdeFen.Sql.QueryParameterCollection(paramCount);
          for (int i = 0; i < paramCount; i++)
          {
            _parameterCollection.Add(null);
          }
        }
      }
    }

    /// <summary>
    /// Leaves the object ready for a new batch: the manager's queue is cleared, the adapter gets
    /// C(true), stored groups are dropped and the name map is discarded so the next
    /// SetParameterValue rebuilds it.
    /// </summary>
    private void OnExecuted()
    {
      if (_batchOperationMgr != null) 
      {
        _batchOperationMgr.ClearBatch();
      }

        if (_batchOperationMgr is SquareConnector.BatchOperationAdapter) 
      {
          ((SquareConnector.BatchOperationAdapter)_batchOperationMgr).C(true);
      }

      if (_batchGroups != null)
      {
        _batchGroups.Clear();
      }
      
      _paramMap = null;
    }

    /// <summary>
    /// Keeps groups in order. A new group starts only when the last one has reached batchSize rows;
    /// with batchSize 0 every row goes in one group.
    /// </summary>
    private sealed class BatchGroups
    {
       private LinkedList<BatchGroup> batchGroups = new LinkedList<BatchGroup>();
       private int batchSize;

       public BatchGroups(int val)
       {
         batchSize = val;
       }

       public LinkedList<BatchGroup> GetBatchGroups()
       {
          LinkedList<BatchGroup> val = batchGroups;
          return val;
       }

       public void AddParameters(QueryParameterCollection parameterCollection)
       {
          if (batchGroups.Count == 0)
          {
            BatchGroup group = new BatchGroup();
            group.AddParameters(parameterCollection);
            batchGroups.AddLast(group);
          }
          else
          {
              BatchGroup group = batchGroups.Last.Value;
              if (batchSize > 0 && group.GetCount() >= batchSize)
              {
                group = new BatchGroup();
                group.AddParameters(parameterCollection);
                batchGroups.AddLast(group);
              }
              else
              {
                group.AddParameters(parameterCollection);
              }
          }
       }

       /// <summary>
       /// Every group but the last is full. With batchSize 100 and groups of 100, 100 and 50 rows,
       /// the total is 100 * 2 + 50 = 250.
       /// </summary>
       public int GetTotalCount()
       {
          int total;
          if (batchGroups.Count <= 0)
          {
            total = 0;
          }
          else if (batchGroups.Count == 1)
          {
            total = batchGroups.Last.Value.GetCount();
          }
          else
          {
            total = batchSize * (batchGroups.Count - 1) + batchGroups.Last.Value.GetCount();
          }

          return total;
       }

       public void Clear() 
       {
          if (batchGroups != null)
          {
            batchGroups.Clear();
          }
       }
    }

    /// <summary>
    /// One ordered run of parameter rows, sent to the batch manager in a single execution.
    /// </summary>
    private sealed class BatchGroup
    {
      private LinkedList<QueryParameterCollection> parameterCollections = new LinkedList<QueryParameterCollection>();

      public LinkedList<QueryParameterCollection> GetParameterCollections()
      {
        LinkedList<QueryParameterCollection> val = parameterCollections;
        return val;
      }

      public void AddParameters(global::EvdeFen.Sql.QueryParameterCollection parameterCollection)
      {
        parameterCollections.AddLast(parameterCollection);
      }

      public int GetCount()
      {
         int val = parameterCollections.Count;
         return val;
      }
    }
  }
}
