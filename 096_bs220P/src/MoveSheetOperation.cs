/*
 * Moves a sheet by reusing CopySheetOperation.Post with the "move" action and SheetId.
 */
namespace bs220P
{
    internal class MoveSheetOperation : eD
    {
        public void GF(OperationContext c)
        {
            new CopySheetOperation().Post(c, "move", "SheetId", "DestinationType");
        }

        public string GQ() { return null; }

    }
}
