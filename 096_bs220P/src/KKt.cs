/*
 * Passes the move action with SheetId and DestinationType names to KCn.Post.
 */
namespace bs220P
{
    internal class KKt : eD
    {
        public void GF(Css c)
        {
            new KCn().Post(c, "move", "SheetId", "DestinationType");
        }

        public string GQ() { return null; }

    }
}
