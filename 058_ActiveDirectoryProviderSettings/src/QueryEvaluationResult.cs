/*
 * Carries the outcome of one capability check: a ResultInfo level, plus optional unsupported
 * elements, unsupported operations grouped by OperationRank, and execution tips. The setters store
 * the given references as they are. Each getter returns whatever was last set, or null for lists,
 * maps and tips never set.
 */
using EvdeFen.Sql;


namespace ActiveDirectoryProvider.Settings
{
    internal class QueryEvaluationResult : IQueryEvaluationResult
    {
        private ResultInfo resultInfo;
        private ItemList<object> unsupportedElements;
        private KeyValueMap<OperationRank, ItemList<object>> unsupportedOperations;
        private KeyValueMap<object, object> executionTips;

        public QueryEvaluationResult(ResultInfo info)
        {
            this.resultInfo = info;
        }

        /// <summary>
        /// The stored level can only move down, from Complete to Partial to None. Example: starting
        /// at Complete, Partial is stored. A later Complete is then ignored, because the current
        /// level is Partial. None is always stored, and after that Partial is ignored too.
        /// </summary>
        public void UpdateInfo(ResultInfo info)
        {
            if (info == ResultInfo.Partial)
            {
                if (this.resultInfo == ResultInfo.None)
                {
                    return;
                }
            }
            else if (info == ResultInfo.Complete)
            {
                if (this.resultInfo == ResultInfo.None || this.resultInfo == ResultInfo.Partial)
                {
                    return;
                }
            }
            this.resultInfo = info;
        }

        public void SetUnsupportedElements(ItemList<object> elements)
        {
            this.unsupportedElements = elements;
        }

        public void SetUnsupportedOperations(KeyValueMap<OperationRank, ItemList<object>> operations)
        {
            this.unsupportedOperations = operations;
        }

        public void SetExecutionTips(KeyValueMap<object, object> tips)
        {
            this.executionTips = tips;
        }

        public ResultInfo GetResultInfo()
        {
            return this.resultInfo;
        }

        public SQLQuery GetExecutableQuery()
        {
            return null;
        }

        public ItemList<object> GetUnsupportedElements()
        {
            return this.unsupportedElements;
        }

        public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations()
        {
            return this.unsupportedOperations;
        }

        public KeyValueMap<object, object> GetExecutionTips()
        {
            return this.executionTips;
        }
    }
}
