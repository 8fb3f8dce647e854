/*
 * Decides which parts of a SELECT the connector can run itself, by driving a QueryTranslator from
 * the evaluation hooks of NoOpCriteria. EvaluateQuery resets Translator, loads the statement's
 * settings into Mapper, has the subclass create a translator and configures it. It then runs the
 * base evaluation and rewrites subquery criteria. The WHERE, ORDER BY and column hooks defer to
 * Translator, answer false when none exists, and keep exceptions in LastError. CanExecute clears
 * LastError, runs the base check under a lock on the instance and rethrows any stored error.
 */
namespace HubSpotConnector {
    using System;
    using System.Data;
    using EvdeFen.Sql;

    internal abstract class SafeQueryEvaluator : NoOpCriteria {
        protected internal PropertyGroup Mapper = new PropertyGroup();

        protected internal QueryTranslator Translator;

        protected internal Exception LastError;

        /// <summary>
        /// Must assign Translator; if it stays null, SetMapper throws, the empty catch swallows it,
        /// and every hook then returns false.
        /// </summary>
        public abstract void InitializeTranslator();

        public override IQueryEvaluationResult CanExecute(IDataStatement statement) {
            IQueryEvaluationResult result;

            lock (this) {
                LastError = null;
                result = base.CanExecute(statement);

                if (LastError != null) {
                    throw LastError;
                }
            }

            return result;
        }

        /// <summary>
        /// Clearing first means a skipped or failed setup leaves the hooks refusing everything
        /// instead of reusing the previous query's translator; dummy and function-value tables get
        /// none.
        /// </summary>
        protected internal override EvdeFen.Sql.IQueryEvaluationResult EvaluateQuery(EvdeFen.Sql.SqlQueryStatement query) {
            Translator = null;

            try {
                EvdeFen.Sql.SqlTable table = query.GetTable();

                if (table != null && !EvdeFen.Sql.SqlUtilities.IsDummyTable(table.GetName()) && !table.IsFunctionValueTable()) {
                    LoadSettings(query);

                    InitializeTranslator();

                    Translator.SetMapper(Mapper);

                    Translator.SetStatementKind(EvdeFen.Sql.StatementType.SELECT);

                    Translator.SetAlias(query.GetTableName());

                    Translator.SetStatement(query);
                }
            }
            catch (System.Exception) { }

            // Base evaluation runs even when setup failed, and it then sees only the refusing
            // hooks.
            IQueryEvaluationResult result = base.EvaluateQuery(query);

            ReplaceSubqueryCriteria();

            return result;
        }

        /// <summary>
        /// Each property group returned by ResolveStatement is passed to Mapper.Y. Mapper is
        /// created once per evaluator, not once per query.
        /// </summary>
        protected internal virtual void LoadSettings(EvdeFen.Sql.SqlStatement statement) {
            LookupDictionary<string, PropertyGroup> groups = ((DataConnection) brd).ResolveStatement(statement, TableNameSet.n("*=*"));

            MapEntryEnumerator keys = groups.C();

            while (keys.SU()) {
                string key = (string) keys.Sf();

                Mapper.Y(groups.C(key));
            }
        }

        /// <summary>
        /// Translated with no filter list and negated false. On failure the Where-ranked
        /// unsupported items are reported, and an exception is kept for CanExecute instead of
        /// propagating.
        /// </summary>
        protected internal override bool EvaluateWhere(EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.IFunctionResolver resolver) {
            if (Translator == null) {
                return false;
            }

            bool handled;

            try {
                handled = Translator.TranslateCriteria(expression, null, false);
            }
            catch (System.Exception ex) {
                LastError = ex;

                handled = false;
            }

            if (!handled) {
                ReportUnsupported(EvdeFen.Sql.OperationRank.Where);
            }

            return handled;
        }

        /// <summary>
        /// The translator is consulted only after the base check accepts the order spec.
        /// </summary>
        protected internal override bool EvaluateOrder(EvdeFen.Sql.SqlOrderSpec orderSpec, EvdeFen.Sql.IFunctionResolver resolver) {
            if (Translator == null) {
                return false;
            }

            try {
                if (base.EvaluateOrder(orderSpec, resolver)) {
                    return Translator.VisitOrderSpec(orderSpec);
                }
            }
            catch (System.Exception ex) {
                LastError = ex;

                return false;
            }

            return false;
        }

        protected internal override bool EvaluateColumn(EvdeFen.Sql.SqlColumn column, EvdeFen.Sql.IFunctionResolver resolver) {
            if (Translator == null) {
                return false;
            }

            try {
                if (base.EvaluateColumn(column, resolver)) {
                    return Translator.IncludeColumn(column);
                }
            }
            catch (System.Exception ex) {
                LastError = ex;

                return false;
            }

            return false;
        }

        /// <summary>
        /// For an IN-select criterion, or an equality with a subquery on the right, the subquery
        /// replaces the criterion before the item goes to g with its rank.
        /// </summary>
        protected internal void ReportUnsupported(EvdeFen.Sql.OperationRank rank) {
            ItemEnumerator<UnsupportedCondition> items = Translator.GetUnsupportedItems().Y();

            try {
                while (items.MoveNext()) {
                    UnsupportedCondition item = items.Current;

                    if (item.F == rank) {
                        if (item.E is EvdeFen.Sql.SqlCriteria) {
                            EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria) item.E;

                            if (criteria is EvdeFen.Sql.SqlConditionInSelect || (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL && criteria.GetRight() is EvdeFen.Sql.SqlSubQueryExpression)) {
                                item.E = criteria.GetRight();
                            }
                        }

                        g(item.E, rank);
                    }
                }
            }
            finally {
                if (items != null)
                    items.Dispose();
            }
        }

        /// <summary>
        /// Entries of the Where list from brg and of brf that are SqlCriteria keys in the
        /// dictionary from s() are replaced at the same index by their right side. Nothing happens
        /// when s() returns null.
        /// </summary>
        private void ReplaceSubqueryCriteria() {
            LookupDictionary<object, object> subqueries = s();

            if (subqueries == null) {
                return;
            }

            ItemList<object> whereItems = brg.C(EvdeFen.Sql.OperationRank.Where);

            if (whereItems != null) {
                for (int index = 0; index < whereItems.Eh(); index++) {
                    object item = whereItems.IQ(index);

                    if (item is EvdeFen.Sql.SqlCriteria && subqueries.ContainsKey(item)) {
                        whereItems.Y(index, ((EvdeFen.Sql.SqlCriteria) item).GetRight());
                    }
                }
            }

            if (brf != null) {
                for (int index = 0; index < brf.Eh(); index++) {
                    object item = brf.IQ(index);

                    if (item is EvdeFen.Sql.SqlCriteria && subqueries.ContainsKey(item)) {
                        brf.Y(index, ((EvdeFen.Sql.SqlCriteria) item).GetRight());
                    }
                }
            }
        }
    }
}
