/*
 * Handles delete requests: Process configures the request, then ExecuteDelete looks for a DELETE
 * statement, opens the target table through a catalog accessor and hands the reader to a
 * subclass's HandleResult. Afterwards it picks how to report the outcome, with Session taking
 * priority over the dha and IsEnabled checks.
 */
namespace HubSpotConnector {
    using System;
    using System.Windows.Forms;
    using EvdeFen.Sql;

    internal abstract class DeleteHandlerBase : HubSpotBatchConnector, IStatementVisitor, IDefinitionReader, IRequestHandler {
        protected internal RowCollection<ResultRow> Items = new RowCollection<ResultRow>();

        protected internal bool IsEnabled = false;

        /// <summary>
        /// Assigned only when a DELETE statement is found, otherwise keeping what an earlier call
        /// left (null at first); ExecuteDelete and Dispatch both branch on it.
        /// </summary>
        protected internal RecordParser Session;

        protected internal string TableName;

        public abstract void HandleMissingStatement();

        public virtual void Process(ActionContext context) {
            InitializeRequest(context);

            ExecuteDelete();
        }

        public virtual void InitializeRequest(ActionContext context) {
            Configure(context);

            K = "delete";
            D = "/";
        }

        public virtual void ExecuteDelete() {
            EvdeFen.Sql.SqlStatement statement = GetDeleteSelect(B);

            if (statement != null) {
                TableName = B.GetDelete().GetSelect().GetTableName();
                Session = n.GetCatalogAccessor();
                DataReader reader;
                try {
                    // No reader is requested when StringHelper.Qj(TableName) holds, so
                    // HandleResult gets null; any failure from Session.Y is rethrown after passing
                    // through ErrorHelper.Y.
                    reader = StringHelper.Qj(TableName) ? null : Session.Y(EvdeFen.Sql.SqlTable.CreateBuilder(TableName).Build());
                } catch (Exception ex) {
                    throw ErrorHelper.Y(ex);
                }
                HandleResult(reader);
            }
            else {
                HandleMissingStatement();
            }

            if (dgz != null) {
                F.IJ(dgx);
                F.V(D);
                F.t(K);

                X(dgz, e, this, F);
            }

            // These branches are exclusive and checked in this order, so a non-null Session skips
            // both rys calls.
            if (Session != null) {
                ColumnLookup.q(T, Session, Items);
            }
            else if (dha.Eh() > 0) {
                rys.p(dgu, dha.Eh());
                rys.n(dgu, dha);
            }
            else if (IsEnabled) {
                rys.p(dgu, 1);
            }
        }

        /// <summary>
        /// Yields the select part of a DELETE statement, or null for any other statement type,
        /// which sends ExecuteDelete to HandleMissingStatement.
        /// </summary>
        public virtual EvdeFen.Sql.SqlStatement GetDeleteSelect(EvdeFen.Sql.SqlParser parser) {
            EvdeFen.Sql.SqlStatement statement = parser.GetStatement();
            return statement is EvdeFen.Sql.SqlDeleteStatement ? parser.GetDelete().GetSelect() : null;
        }

        public virtual void HandleResult(DataReader reader) {
            throw ErrorFactoryBase.F(0, "You must override this method.", new object[0]);
        }

        public virtual void ProcessItem(ResultRow row) {
            throw ErrorFactoryBase.F(0, "You must override this method.", new object[0]);
        }

        /// <summary>
        /// With a catalog session, rows go to ProcessItem, which subclasses must override;
        /// otherwise they go to CompleteItem.
        /// </summary>
        public virtual void Dispatch(ResultRow row) {
            if (Session != null) {
                ProcessItem(row);
            }
            else {
                CompleteItem(row);
            }
        }

        public virtual void CompleteItem(ResultRow row) {
            dgu.WI();
        }

        public string GetPrefix() {
            string prefix = null;
            return prefix;
        }
    }
}
