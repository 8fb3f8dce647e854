/*
 * Cursor request that also keeps the run-time parameter collection and the owning ExecutionBase,
 * which GetEncoding and GetParentCommand hand back.
 */
using EvdeFen.Sql;

namespace PostgresDriver {
    // Holds an original query to be executed, along with run-time parameter values.
    internal sealed class QueryRequest : CursorRequestBase {
        private QueryParameterCollection n;

        private ExecutionBase R;

        /// <summary>
        /// The last base argument is 0 when StringChecks.JY(aX) holds and aR.GetFetchSize()
        /// otherwise. The fetch size is therefore read from the connection only in the second case.
        /// </summary>
        public QueryRequest(StatementKind aM, bool aN, bool aO, string aP, PostgresConnection aR, ResultSetBase aS, QueryParameterCollection aT, int aU, ExecutionBase aV, string aW, string aX) : base(aM, aN, aO, aP, aR, aS, aU, aW, aX, StringChecks.JY(aX) ? 0 : aR.GetFetchSize()) {
            this.n = aT;
            this.R = aV;
        }

        public QueryParameterCollection GetEncoding() {
            var X = n;
            return X;
        }

        public override WorkItem GetParentCommand() {
            var x = R;
            return x;
        }

    }
}
