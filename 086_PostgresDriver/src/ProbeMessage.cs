/*
 * READY-kind cursor request with empty query text, flags false and true, and the caller-supplied
 * aW.
 */
using EvdeFen.Sql;

namespace PostgresDriver {
    internal sealed class ProbeMessage : CursorRequest {
        public ProbeMessage(string aW, PostgresConnection aR, ResultSetBase aS) : base(StatementKind.READY, false, true, "", aR, aS, aW) {
        }
    }
}
