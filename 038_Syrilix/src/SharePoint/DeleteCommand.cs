using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Deletes an item by ID and always reports 1. A null ID or an item that is not found counts as
    /// already deleted.
    /// </summary>
    public class DeleteCommand : SharePointCommand
    {
        private const string ID_PARAMETER_NAME = "ID";

        public override int ExecuteNonQuery()
        {
            var list = ((DataConnection) Connection).List;
            object idObj = Parameters[ID_PARAMETER_NAME].Value;

            if (idObj == null)
            {
                // in case of a conflict resolution ConflictRole-rows, the ID can be null (when we move an item from one provider
                // to the other) - anyway: if we don't have an ID, we don't need to delete the item
                return 1;
            }

            // IDs stored as any type other than int, such as a long, are rejected here.
            if (!(idObj is int))
            {
                throw ErrorHandling.CreateException("Could not delete item on SharePoint. The ID '{0}' is invalid!", idObj);
            }
            int id = (int) idObj;

            try
            {
                Item = list.GetItem(id);
            }
            catch (UnknownListItemException)
            {
                // nothing to do
            }
            if (Item != null)
            {
                Item.Delete();
                // With a null row the read-back handler has nothing to write to; the handler is
                // attached after Delete is called.
                AttachItemCommittedHandler(null, Item);
            }
            return 1;
        }
    }
}
