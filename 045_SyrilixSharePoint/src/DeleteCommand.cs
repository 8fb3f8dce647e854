/*
 * Deletes one list item by its integer ID parameter, counting a null ID or an item the list can no
 * longer find as already deleted, and returns 1 in each case that does not throw.
 */
using Syrilix.Common;

namespace Syrilix.SharePoint
{
  public class DeleteCommand : SharePointCommand
  {
    private const string ID_PARAMETER_NAME = "ID";

    public override int ExecuteNonQuery()
    {
      var list = (SharePointList)((DataConnection)Connection).List;

      object value = Parameters[ID_PARAMETER_NAME].Value;
      if (value == null)
      {
        return 1;
      }

      if (!(value is int))
      {
        throw ErrorHandling.CreateException("Could not delete item on SharePoint. The ID '{0}' is invalid!", value);
      }

      var id = (int)value;

      try
      {
        Item = list.GetItem(id);
      }
      catch (UnknownListItemException)
      {
        // item is already deleted, that's what we want anyways
      }

      if (Item != null)
      {
        Item.Delete();
        // The row is null here, so the commit handler returns without copying any field back.
        AttachItemCommittedHandler(null, Item);
      }

      return 1;
    }
  }
}
