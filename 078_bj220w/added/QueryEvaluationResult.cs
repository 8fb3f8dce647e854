using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>
    /// The engine's view of QueryEvaluationResult's answers: its lists and maps are the engine's ItemList and KeyValueMap.
    /// </summary>
    internal sealed partial class QueryEvaluationResult {
        ItemList<object> IQueryEvaluationResult.GetUnsupportedElements() {
            return GetUnsupportedElements();
        }

        KeyValueMap<object, object> IQueryEvaluationResult.GetExecutionTips() {
            return GetExecutionTips();
        }

        KeyValueMap<OperationRank, ItemList<object>> IQueryEvaluationResult.GetUnsupportedOperations() {
            NjI<OperationRank, VBA<object>> operations = GetUnsupportedOperations();
            if (operations == null) {
                return null;
            }
            KeyValueMap<OperationRank, ItemList<object>> result = new KeyValueMap<OperationRank, ItemList<object>>();
            foreach (KeyValuePair<OperationRank, VBA<object>> entry in operations) {
                result.Put(entry.Key, entry.Value);
            }
            return result;
        }
    }
}
