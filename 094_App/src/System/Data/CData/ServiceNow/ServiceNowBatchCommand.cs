/*
 * Collects parameter sets for one ServiceNow command and runs them as batched executions. The
 * constructor checks the connection, builds a statement from the command text and reads the
 * BatchSize option. Callers fill one set with SetParameterValue, then call AddBatch to queue it
 * into BatchGroups, which splits queued sets into groups capped at BatchSize. ExectueBatch sends
 * each group through the batch operation manager and gathers per-command results into one array in
 * queue order. It then clears the groups and the name map, so the next SetParameterValue rebuilds
 * the map from the statement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.CData.ServiceNow;
using System.Data.SqlTypes;
using System.IO;
using EvdeFen.Sql;
using System.Linq;

namespace System.Data.CData.ServiceNow{ 
  public class ServiceNowBatchCommand: IDisposable { 
    private ServiceNowCommand _command;
    private ServiceNowConnection _providerservicenowConnection;
    private IBatchOperationMgr _batchOperationMgr;
    private App.Data.AdoStatement _adoStatement;
    private BatchGroups _batchGroups;
    /// <summary>
    /// The set currently being filled; AddBatch queues this object and replaces it with a fresh
    /// one.
    /// </summary>
    private QueryParameterCollection _parameterCollection = new QueryParameterCollection();
    /// <summary>
    /// Maps each parameter name, without a leading '@', to its position in the statement's
    /// parameter list; null until the first SetParameterValue and reset after each execution.
    /// </summary>
    private Hashtable _paramMap;
    /// <summary>
    /// -1 means no timeout was set, so the statement's timeout is left alone.
    /// </summary>
    private int _commandTimeout = -1;
    private ServiceNowTransaction transaction = null;
    private App.Data.LookupTable<string, String> _contextVariables = new App.Data.LookupTable<string, String>();
    /// <summary>
    /// 0 means groups have no size cap, so all queued sets go out in one execution.
    /// </summary>
    private int _batchSize = 0;

    public ServiceNowBatchCommand(ServiceNowCommand command) {
      _command = command;
      _providerservicenowConnection = command.Connection;

      VerifyConnectionPresentAndOpen();
      InitializeStatement();

      App.Data.NativeDataConnection connectionOption = _providerservicenowConnection.J();
      // BatchSize is read only when SourceResolvesBatchSize reads false; otherwise _batchSize
      // stays 0.
      if(!connectionOption.qC(global::EvdeFen.Sql.DbOptions.SourceResolvesBatchSize, false)){
        _batchSize = connectionOption.qp("BatchSize",0);
      }
    }

    /// <summary>
    /// Disposes from the finalizer and swallows any error, because an exception thrown during
    /// finalization is not caught elsewhere.
    /// </summary>
    ~ServiceNowBatchCommand() {
      try {
        Dispose(true);
      } catch {
      }
    }

    public int CommandTimeout {
      get {
        int result = _commandTimeout;
        return result;
      }
      // A statement created later gets this value from InitializeStatement whenever it is not -1.
      set {
        _commandTimeout = value;
        if (_adoStatement != null) {
          _adoStatement.k(_commandTimeout);
        }
      }
    }

    public void SetContextVariable(string variableName, string variableValue) {
      // Names are lowercased before storing; InitializeStatement passes the whole table to the
      // statement on every call.
      _contextVariables.Add(variableName.ToLower(), variableValue);
    }

    protected DbTransaction DbTransaction { 
      get { 
        DbTransaction result = Transaction;
        return result; 
      } 
      set { 
        // The cast throws InvalidCastException if another DbTransaction type is assigned.
        Transaction = (ServiceNowTransaction)value; 
      } 
    }

    public ServiceNowTransaction Transaction { 
      get { 
        ServiceNowTransaction result = transaction;
        return result; 
      } 
      set { 
        transaction = value; 
      } 
    } 

    public void SetParameterValue(string paramName, object paramValue, DbType paramType) {
      InitializeParamMap();

      int type = (int)paramType;
      // For DbType.Object, the type code comes from the value's runtime type instead of the enum.
      if ((paramType == DbType.Object) && (paramValue != null)) {
        type = (int)App.Data.TypeMapper.r(paramValue.GetType());
      }

      if (paramValue is DateTime) {
        DateTime datetimeValue = (DateTime)paramValue;
        if(_providerservicenowConnection != null){
          // With the flag set, Local or Unspecified values go through ToUniversalTime; with it
          // clear, only Utc values are converted, to local time.
          bool kindUtc = _providerservicenowConnection.J().bgk.p;
          if (kindUtc && datetimeValue.Kind != DateTimeKind.Utc) {
            datetimeValue = datetimeValue.ToUniversalTime();
          }
          else if (!kindUtc && datetimeValue.Kind == DateTimeKind.Utc) {
            datetimeValue = datetimeValue.ToLocalTime();
          }
        }
        paramValue = new App.Data.DateTimeParameter(datetimeValue);
      }
      else if(paramValue is TimeSpan) {
        TimeSpan timeSpan = (TimeSpan)paramValue;
        // The TimeSpan's ticks are added to the DateTimeConstants.m base, and the result is marked
        // with Lk(2), the same mark DbType.Time gives.
        DateTime converTime = new DateTime(timeSpan.Ticks + App.Data.DateTimeConstants.m);
        paramValue = new App.Data.DateTimeParameter(converTime);       
        ((App.Data.DateTimeParameter)paramValue).Lk(2);
      }
      else if (paramValue is byte[]) {
        paramValue = new App.Data.StreamParameter(new MemoryStream((byte[])paramValue));
      }
      else if (paramValue is Stream) {
        paramValue = new App.Data.StreamParameter((Stream)paramValue);
      }
      else if (paramValue == DBNull.Value){
        // DBNull is stored as a plain null value.
        paramValue = null;
      }

      // An explicit DbType overrides the earlier mark: DateTime gives 0, Date 1, Time 2, so a
      // TimeSpan passed as DbType.DateTime ends up marked 0.
      if(paramValue is App.Data.DateTimeParameter){
        if(DbType.DateTime == paramType){
          ((App.Data.DateTimeParameter)paramValue).Lk(0);
        }
        else if (DbType.Date == paramType){
          ((App.Data.DateTimeParameter)paramValue).Lk(1);
        }
        else if (DbType.Time == paramType){
          ((App.Data.DateTimeParameter)paramValue).Lk(2);
        }
      }
      // The QueryParameter is built before the '@' is stripped, so it keeps the name as the caller
      // passed it.
      QueryParameter param = new QueryParameter(paramName, type, paramValue);

      // The '@' is stripped only when GC returns false, the same rule InitializeParamMap uses for
      // its keys.
      if (!App.Data.KeywordValidator.GC(paramName)) {
        if (paramName[0] == '@') {
          paramName = paramName.Substring(1);
        }
      }

      // A mapped name goes to its statement position, padding with nulls if needed; an unknown
      // name is appended after the pre-filled slots, e.g. index 2 when the map holds two names.
      if (_paramMap.Contains(paramName)) {
        int index = (int)(_paramMap[paramName]);

        while (_parameterCollection.Size() <= index) {
          _parameterCollection.Add(null);
        }

        _parameterCollection.Set(index, param);
      }
      else {
        _parameterCollection.Add(param);
      }
    }

    public void AddBatch() {
      if(_batchGroups == null) {
        _batchGroups = new BatchGroups(_batchSize);
      }
      try{
        // The collection object itself is queued, not a copy, so the finally block must give
        // SetParameterValue a new one.
        _batchGroups.AddParameters(_parameterCollection);
      }finally{
        // The new collection gets one null slot per mapped name so Set can write by position; this
        // runs even if queuing throws.
        if (_paramMap != null && _paramMap.Count > 0) {
          int size = _paramMap.Count;

          _parameterCollection = new QueryParameterCollection(size);

          for (int i = 0; i < size; ++i) {
            _parameterCollection.Add(null);
          }
        }
        else {
          _parameterCollection = new QueryParameterCollection();
        }
      }
    }

    public int[] ExectueBatch() {
      VerifyConnectionPresentAndOpen();

      InitializeBatch();
      // With nothing queued, the total is 0 and an empty array is returned.
      if(_batchGroups == null) {
        _batchGroups = new BatchGroups(_batchSize);
      }

      int[] batchResults = null;
      int[] result = new int[_batchGroups.GetTotalCount()];
      Exception exception = null;

      bool isFirstRunBatch = true;
      try{
        int index = 0;
        LinkedList<BatchGroup> batchGroups = _batchGroups.GetBatchGroups();
        // Groups and their sets are removed as they are sent, so the queue is empty afterwards.
        while(batchGroups.Count > 0){
          BatchGroup batchGroup = batchGroups.First.Value;
          LinkedList<QueryParameterCollection> parameterCollections = batchGroup.GetParameterCollections();
          int commandCnt = parameterCollections.Count;
          while (parameterCollections.Count > 0) {
            _batchOperationMgr.AddBatch(_adoStatement.bjg, _adoStatement.h(), parameterCollections.First.Value);
            parameterCollections.RemoveFirst();
          }
          batchGroups.RemoveFirst();

          // The controller is told whether this is the first group of the run; OnExecuted sets the
          // flag back to true.
          if(_batchOperationMgr is App.Data.BatchController){
            ((App.Data.BatchController)_batchOperationMgr).v(isFirstRunBatch);
          }
          
          batchResults = _batchOperationMgr.ExecuteBatch();
          // Every group still runs when a command fails; only the last error seen is kept and
          // thrown after all groups finish.
          for(int i = 0; i < batchResults.Length; ++i){
            Exception e = _batchOperationMgr.GetBatchError(i);
            if(e != null){
              exception = e;
            }
          }

          _batchOperationMgr.ClearBatch();

          // Results land at a running offset advanced by the group's set count, e.g. groups of 3,
          // 3 and 1 write at 0, 3 and 6.
          Array.Copy(batchResults, 0, result, index, batchResults.Length);
          index += commandCnt;
          isFirstRunBatch = false;
        }
      }catch(Exception e){
        // Errors whose inner exception is a DbException are rethrown unchanged; others are wrapped
        // with code 500.
        if(e.InnerException is DbException){
          throw;
        }else{
          throw App.Data.ErrorFactory.Create(500, App.Data.MessageFormatter.r("Execute batch command failed.", new object[]{e.Message}), e);
        }
      }finally{
        // Runs on success and failure, so a failed run leaves no queued sets or stale map behind.
        OnExecuted();
      }

      if (exception != null) {
        throw App.Data.ErrorFactory.Create(500, App.Data.MessageFormatter.r("Execute batch command failed.", new object[]{exception.Message}), exception);
      }
      return result;
    }

    public void Dispose() {
      Dispose(true); 
    } 

    protected virtual void Dispose(bool disposing) {
      try { 
        Close(); 
      } catch {       
      }
      // Finalization is suppressed so the finalizer does not close the statement a second time.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Closes the statement and empties the queues but keeps the objects, so fields stay non-null.
    /// </summary>
    public void Close() {
      if (_adoStatement != null) {
        _adoStatement.sy();
      }
      if (_batchGroups != null) {
        _batchGroups.Clear();
      }
      if (_parameterCollection != null) {
        _parameterCollection.Clear();
      }
    }

    /// <summary>
    /// Error 240 means no connection or no native connection; error 201 means the native
    /// connection's g() check returned false.
    /// </summary>
    private void VerifyConnectionPresentAndOpen() {
      if (_providerservicenowConnection == null || _providerservicenowConnection.J() == null) {
        throw App.Data.ErrorFactory.CreateException(240);
      }

      App.Data.NativeDataConnection option = _providerservicenowConnection.J();
      if (!option.g()) {
        throw App.Data.ErrorFactory.CreateException(201);
      }
    }

    /// <summary>
    /// Creates the statement on the first call and recreates it, closing the old one, when the
    /// command text differs from the statement's original text. Otherwise it rebinds the statement
    /// only if its option object is a different reference.
    /// </summary>
    private void InitializeStatement() {
      App.Data.StatementFactory driver = _providerservicenowConnection.i();
      App.Data.NativeDataConnection option = _providerservicenowConnection.J();

      string text = _command.CommandText;
      if (null == _adoStatement) {
        _adoStatement = driver.qH(option, 1,  text);

        if (_commandTimeout != -1) {
          _adoStatement.k(_commandTimeout);
        }
      } else if (null != text && !text.Equals(_adoStatement.h().GetOriginal())) {
        _adoStatement.sy();
        _adoStatement = driver.qH(option, 1, text);

        if (_commandTimeout != -1) {
          _adoStatement.k(_commandTimeout);
        }
      } else if ((object)_adoStatement.Y() != (object)option) {
        _adoStatement.r(option);
      }
      _adoStatement.S(_contextVariables);
    }

    /// <summary>
    /// The manager is created once from the parsed statement; the license check runs on every
    /// execution when bit 4 of the support flags is set.
    /// </summary>
    private void InitializeBatch() {
      if (_batchOperationMgr == null) {
        _batchOperationMgr = _providerservicenowConnection.J().El(_adoStatement.h().GetStatement());
      }

      int supportFlag = _adoStatement.sq();
      if ((supportFlag & 4) > 0 ) {
        _providerservicenowConnection.CheckLicense();
      }
    }

    /// <summary>
    /// Positions count every entry in the parameter list, including skipped names, so mapped
    /// indexes can have gaps. A name that repeats in the list makes Hashtable.Add throw
    /// ArgumentException.
    /// </summary>
    private void InitializeParamMap() {
      if (_paramMap == null) {
        _paramMap = new Hashtable();

        InitializeStatement();

        if (_adoStatement.h() != null && _adoStatement.h().GetStatement() != null) {
          SqlCollection<SqlValueExpression> paramSequence = _adoStatement.h().GetStatement().GetParameterList();
          for (int i = 0; i < paramSequence.Count; ++i) {
            SqlValueExpression sqlValueExpression = paramSequence.Get(i);
            string name = sqlValueExpression.GetParameterName();

            if (!App.Data.KeywordValidator.GC(name)) {
              _paramMap.Add(name[0] == '@' ? name.Substring(1) : name, i);
            }
          }
        }

        if (_paramMap != null) {
          int size = _paramMap.Count;

          // Replaces the current set with one null slot per mapped name.
          _parameterCollection = new QueryParameterCollection(size);

          for (int i = 0; i < size; ++i) {
            _parameterCollection.Add(null);
          }
        }
      }
    }

    private void OnExecuted() {
      if(_batchOperationMgr != null){
        _batchOperationMgr.ClearBatch();
      }
      if(_batchOperationMgr is App.Data.BatchController){
        ((App.Data.BatchController)_batchOperationMgr).v(true);
      }
      if(_batchGroups != null){
        _batchGroups.Clear();
      }
      _paramMap = null;
    }

    /// <summary>
    /// An ordered list of parameter sets that are sent together in one ExecuteBatch call.
    /// </summary>
    private class BatchGroup{
      private LinkedList<QueryParameterCollection> parameterCollections = new LinkedList<QueryParameterCollection>();
      public LinkedList<QueryParameterCollection> GetParameterCollections() {
        return parameterCollections;
      }

      public void AddParameters(QueryParameterCollection parameterCollection){
        parameterCollections.AddLast(parameterCollection);
      }

      public int GetCount() {
        return parameterCollections.Count;
      }
    }

    private class BatchGroups{
      private int batchSize;
      private LinkedList<BatchGroup> batchGroups = new LinkedList<BatchGroup>();

      public BatchGroups(int val){
        batchSize = val;
      }

      public LinkedList<BatchGroup> GetBatchGroups() {
        return batchGroups;
      }

      /// <summary>
      /// A set joins the last group unless that group is full; with batchSize 2, sets 1 and 2 share
      /// a group and set 3 starts a new one.
      /// </summary>
      public void AddParameters(QueryParameterCollection parameterCollection){
        BatchGroup batchGroup;
        if (batchGroups.Count == 0) {
          batchGroup = new BatchGroup();
          batchGroup.AddParameters(parameterCollection);
          batchGroups.AddLast(batchGroup);
          return;
        } else {
          batchGroup = batchGroups.Last.Value;
          if (batchSize > 0 && batchGroup.GetCount() >= batchSize) {
            batchGroup = new BatchGroup();
            batchGroup.AddParameters(parameterCollection);
            batchGroups.AddLast(batchGroup);
            return;
          } else {
            batchGroup.AddParameters(parameterCollection);
          }
        }
      }

      /// <summary>
      /// Assumes every group but the last holds exactly batchSize sets, e.g. batchSize 2, three
      /// groups, last holding 1 gives 2*2+1 = 5; with batchSize 0 only one group ever exists.
      /// </summary>
      public int GetTotalCount(){
        if (batchGroups.Count <= 0) {
          return 0;
        }else if (batchGroups.Count == 1) {
          return batchGroups.Last.Value.GetCount();
        }else{
          return batchSize * (batchGroups.Count - 1) + batchGroups.Last.Value.GetCount();
        }
      }

      public void Clear() {
        if (batchGroups != null) {
          batchGroups.Clear();
        }
      }
    }
  }
}
