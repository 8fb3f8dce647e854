/*
 * Keeps the configuration list in step with list deletions. When a list is deleted, the base
 * handler runs first. Then the configuration item keyed by the deleted list's web id and list id
 * is found and moved to the recycle bin, and the result is logged. Any exception is logged and not
 * rethrown, so a failure here never interrupts the deletion.
 */
using System;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers
{
    internal class ListEventReceiver : SPListEventReceiver
    {
        public override void ListDeleted(SPListEventProperties properties)
        {
            base.ListDeleted(properties);
            RecycleConfigListItem(properties);
        }

        /// <summary>
        /// Read the config item for this deleted list and mark it deleted as well.
        /// </summary>
        /// <param name="properties">The list event properties</param>
        private static void RecycleConfigListItem(SPListEventProperties properties)
        {
			// this method is wrapped in a try-catch to NOT affect the "ListDeleted" process if it is actually failing...
			try
            {
                // The ids come from the event properties because the list itself no longer exists.
                var deletedListId = properties.ListId;
                var spWebId = properties.WebId;

                // The using block disposes the configuration list after the lookup and the
                // recycle.
                using (var configList = new BdlcConfigurationList(properties.Web))
                {
                    var affectedConfigItem = configList.GetItemBySpWebIdAndSpListId(spWebId, deletedListId);

                    // The item is recycled rather than deleted, so it can be restored together
                    // with the list.
                    affectedConfigItem.Recycle();

                    Logger.LogMessage(
                        LogCategory.Internal,
                        $"The configuration list item with id <{affectedConfigItem.ItemId}> " +
                        $"for list <{properties.ListTitle}> in web <{properties.WebUrl}> is now recycled because the referenced list was deleted. " +
                        $"List AND config item can be restored from the SharePoint recycle bin for 30 days.",
                        TraceSeverity.High);
                }
            }
			catch (Exception ex)
            {				
                // Logged under the WriteBack category with a user-friendly message and the
                // exception, then swallowed.
                Logger.LogError(
                    LogCategory.WriteBack,
                    $"Error while recycling the configItem for list <{properties.ListTitle}>." +
                    $" Message: {ExceptionMessage.GetUserFriendly(ex)} ",
                    ex);
            }

        }
    }
}
