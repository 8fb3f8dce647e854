/*
 * Cursor request of kind META that always passes true and the text "meta" to its base.
 */
using EvdeFen.Sql;

namespace PostgresDriver
{
    internal sealed class MetaMessage : CursorRequest
    {
        public MetaMessage(bool aN, string aP, PostgresConnection aR, ResultSetBase aS) : base(StatementKind.META, aN, true, aP, aR, aS, "meta")
        {
        }
    }
}
