/*
 * Sits in front of an IDataAccess chain and forwards almost every call. Each call goes either to
 * the wrapped layer next or to the layer below it, returned by next.GetNext(). The constructor
 * reads connection properties once: for the three Azure auth schemes it forces initiateoauth to
 * GETANDREFRESH when that setting is unset or OFF, and it turns on dummy results when
 * testmode_dummyresult is present. Calls naming the two OAuth procedures are sent to a new
 * OAuthDataAccess built from the same connection and next. Connect and TestConnection choose their
 * target from the Azure flag, while batch and relational calls go one layer down through casts.
 */
using EvdeFen.Sql;
using System;

namespace PostgresDriver {
    // Works as a pass through driver regardless having deleted overriding methods.
    internal class DataAccessWrapper : IDataAccess, IBatchOperationMgr, IRelationalDataAccess {
        /// <summary>
        /// The wrapped layer. Some calls use it directly and others reach past it through
        /// next.GetNext(), so those calls throw NullReferenceException if it has no inner layer.
        /// </summary>
        private IDataAccess next;

        /// <summary>
        /// Set once in the constructor; it decides whether Connect and TestConnection go to next or
        /// to the layer below it.
        /// </summary>
        private bool isAzureAuth;

        private IDataConnection connection;

        /// <summary>
        /// True when testmode_dummyresult has any non-null value; ExecuteQuery then returns
        /// DummyResult.T() for non-OAuth queries.
        /// </summary>
        private bool useDummyResult;

        public DataAccessWrapper(IDataConnection aM, IDataAccess aO) {
            next = aO;
            connection = aM;
            var aP = aM.GetConnectionProperty("authscheme");
            isAzureAuth = (StringChecks.iR(aP, "AzureAD")) || (StringChecks.iR(aP, "AzurePassword")) || (StringChecks.iR(aP, "AzureMSI"));
            if(isAzureAuth) {
                var aN = aM.GetConnectionProperty("initiateoauth");
                // The setting is replaced only when StringChecks.JY accepts the value or it
                // matches OFF; any other initiateoauth value is left as given.
                if(StringChecks.JY(aN) || StringChecks.iR("OFF", aN)) {
                    ConnectionHandle bs;
                    if(aM is ConnectionHandle) {
                        bs = (ConnectionHandle)aM;
                    }
                    else {
                        // A connection that is neither a ConnectionHandle nor a ServerSession
                        // makes this cast throw InvalidCastException, so construction fails for
                        // it.
                        bs = ((ServerSession)aM).tI();
                    }

                    bs.SetConnectionProperty("initiateoauth", "GETANDREFRESH");
                }
            }

            useDummyResult = (aM.GetConnectionProperty("testmode_dummyresult") != null);
        }

        public bool GetAutoCommit() {
            var aM = next.GetAutoCommit();
            return aM;
        }

        public void SetAutoCommit(bool aN) {
            next.SetAutoCommit(aN);
        }

        public void BeginTransaction() {
            next.BeginTransaction();
        }

        public void CommitTransaction() {
            next.CommitTransaction();
        }

        public void RollbackTransaction() {
            next.RollbackTransaction();
        }

        public IDataAccess GetNext() {
            var aN = next;
            return aN;
        }

        public int GetIsolationLevel() {
            // Reads the isolation level from the layer below next, while SetIsolationLevel writes
            // through next itself.
            var aN = next.GetNext().GetIsolationLevel();
            return aN;
        }

        public void SetIsolationLevel(int aN) {
            next.SetIsolationLevel(aN);
        }

        public void CancelQuery(IDataStatement aO) {
            next.CancelQuery(aO);
        }

        public void Reset() {
            // Reset skips next and goes straight to the inner layer.
            next.GetNext().Reset();
        }

        public CatalogInfo[] GetCatalogs() {
            var aN = next.GetCatalogs();
            return aN;
        }

        public SchemaInfo[] GetSchemas(string aO) {
            var aP = next.GetSchemas(aO);
            return aP;
        }

        public TableInfo[] GetTables(string aO, string aP, string aQ, string[] aR) {
            var aS = next.GetTables(aO, aP, aQ, aR);
            return aS;
        }

        public ColumnInfo[] GetColumns(string aO, string aP, string aQ, string aT) {
            var aR = next.GetColumns(aO, aP, aQ, aT);
            return aR;
        }

        public PrimaryKeyInfo[] GetPrimaryKeys(string aO, string aP, string aQ) {
            var aR = next.GetPrimaryKeys(aO, aP, aQ);
            return aR;
        }

        public ForeignKeyInfo[] GetForeignKeys(string aO, string aP, string aQ, int aR) {
            var aS = next.GetForeignKeys(aO, aP, aQ, aR);
            return aS;
        }

        public IndexInfo[] GetIndexes(string aO, string aP, string aQ) {
            var aR = next.GetIndexes(aO, aP, aQ);
            return aR;
        }

        public SpInfo[] GetProcedures(string aO, string aP, string aQ) {
            var aR = next.GetProcedures(aO, aP, aQ);
            return aR;
        }

        public SpInfo[] GetFunctions(string aO, string aP, string aQ) {
            return next.GetFunctions(aO, aP, aQ);
        }

        public SpParameterInfo[] GetFunctionParameters(string aO, string aP, string aQ) {
            return next.GetFunctionParameters(aO, aP, aQ);
        }

        public SpParameterInfo[] GetProcedureParameters(string aO, string aP, string aQ) {
            SpParameterInfo[] aR;
            // Procedure-parameter lookup for the OAuth procedures goes to OAuthDataAccess, not to the wrapped
            // chain.
            if (IsOAuthProcedure(aQ))
            {
                aR = new OAuthDataAccess(connection, next).GetProcedureParameters(aO, aP, aQ);
            }
            else
            {
                aR = next.GetProcedureParameters(aO, aP, aQ);
            }

            return aR;
        }

        public IDataStatement CreateStatement(SQLQuery aO) {
            IDataStatement aN;
            // When next has no inner layer, a local DataStatement statement is created instead of delegating.
            if (next.GetNext() == null) {
                aN = new DataStatement(connection, aO);
            }
            else {
                aN = next.CreateStatement(aO);
            }

            return aN;
        }

        public PreparedResult PrepareQuery(IDataStatement aO) {
            PreparedResult aN;
            // Uses the same OAuth routing as GetProcedureParameters, but the procedure name comes
            // from the parsed statement through IsOAuthCall.
            if (IsOAuthCall(aO)) {
                aN = new OAuthDataAccess(connection, next).PrepareQuery(aO);
            }
            else {
                aN = next.PrepareQuery(aO);
            }

            return aN;
        }

        public IResultSet ExecuteQuery(IDataStatement aO, QueryParameterCollection aP, int aQ) {
            IResultSet aR;
            if (IsOAuthCall(aO)) {
                aR = new OAuthDataAccess(connection, next).ExecuteQuery(aO, aP, aQ);
            }
            else {
                // Dummy results apply only to non-OAuth queries; OAuth calls still reach OAuthDataAccess.
                if (useDummyResult) {
                    aR = DummyResult.T();
                }
                else {
                    aR = next.ExecuteQuery(aO, aP, aQ);
                }
            }

            return aR;
        }

        public void TestConnection() {
            GetConnectTarget().TestConnection();
        }

        public void Connect() {
            GetConnectTarget().Connect();
        }

        public void Disconnect() {
            next.Disconnect();
        }

        private IDataAccess GetConnectTarget() {
            // Example: with authscheme AzureAD the call goes to next; with any other scheme it
            // goes to next.GetNext(), bypassing next.
            var aN = (isAzureAuth) ? (next) : (next.GetNext());
            return aN;
        }

        private bool IsOAuthCall(IDataStatement aO) {
            // A statement with no parsed query counts as not OAuth. For CALL the callable's
            // procedure name is checked; for SP the original statement text is passed to
            // IsOAuthProcedure instead of a separate name.
            var aP = aO.GetQuery().GetQuery();
            bool aQ = false;
            if (aP != null) {
                if (aP.GetStatementType() == StatementType.CALL) {
                    aQ = IsOAuthProcedure(aP.GetCallable().GetSPName());
                }
                else if (aP.GetStatementType() == StatementType.SP) {
                    aQ = IsOAuthProcedure(aP.GetOriginal());
                }
            }

            return aQ;
        }

        private bool IsOAuthProcedure(string aO) {
            // Only these two procedure names, as matched by StringChecks.iR, are routed to
            // OAuthDataAccess.
            var aN = StringChecks.iR(aO, "GetAdminConsentURL") || StringChecks.iR(aO, "GetOAuthAuthorizationUrl");
            return aN;
        }

        public IResultSet GetRelationalCatalogs(string aO)
        {
            // Relational calls cast the inner layer to IRelationalDataAccess; an inner layer that
            // does not implement it raises InvalidCastException here.
            var aN = ((IRelationalDataAccess)next.GetNext()).GetRelationalCatalogs(aO);
            return aN;
        }

        public IResultSet GetRelationalUsers(string aO)
        {
            var aN = ((IRelationalDataAccess)next.GetNext()).GetRelationalUsers(aO);
            return aN;
        }

        public void ChangeCatalog(string aO)
        {
            ((IRelationalDataAccess)next.GetNext()).ChangeCatalog(aO);
        }

        /// <summary>
        /// Batch calls cast the inner layer to IBatchOperationMgr. The add, clear, context and
        /// execute calls let a failed cast or a missing inner layer throw, unlike the three getters
        /// below.
        /// </summary>
        public void AddBatch(IDataStatement aS, SqlParser aO) {
            ((IBatchOperationMgr)next.GetNext()).AddBatch(aS, aO);
        }

        public void AddBatch(IDataStatement aS, SqlParser aO, QueryParameterCollection aP) {
            ((IBatchOperationMgr)next.GetNext()).AddBatch(aS, aO, aP);
        }

        public void SetContextVariable(string aO, string aP) {
            ((IBatchOperationMgr)next.GetNext()).SetContextVariable(aO, aP);
        }

        public void ClearBatch() {
            ((IBatchOperationMgr)next.GetNext()).ClearBatch();
        }

        public int[] ExecuteBatch() {
            var aN = ((IBatchOperationMgr)next.GetNext()).ExecuteBatch();
            return aN;
        }

        public int GetBatchAffectedRows(int aO) {
            // Any exception, including a failed cast, is swallowed and reported as 0 affected
            // rows.
            try {
                var aP = ((IBatchOperationMgr)next.GetNext()).GetBatchAffectedRows(aO);
                return aP;
            }
            catch (Exception) {
                return 0;
            }
        }

        public Exception GetBatchError(int aO) {
            // An exception raised while fetching the error is itself returned as the error for
            // that index, so the caller never sees a throw here.
            try {
                var aP = ((IBatchOperationMgr)next.GetNext()).GetBatchError(aO);
                return aP;
            }
            catch (Exception aN) {
                return aN;
            }
        }

        public int GetBatchCount() {
            // A failure reports zero entries, so callers that loop up to the count run no
            // iterations.
            try {
                var aN = ((IBatchOperationMgr)next.GetNext()).GetBatchCount();
                return aN;
            }
            catch (Exception) {
                return 0;
            }
        }
    }
}
