/*
 * Reacts to items added to or updated in the configuration list. Each item's WebId and ListId
 * locate the target list, and that list's connector logic is then configured from the item.
 * Write-back follows the item's Sync value, while workflow activation and list events are always
 * switched on.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers
{
    using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
    using Syrilix.SharePoint.UI.Administration.Lists.Logging;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using System;
    using System.Runtime.InteropServices;

    public class ConfigurationItemEvents : SPItemEventReceiver
    {
        public override void ItemAdded(SPItemEventProperties properties)
        {
            Logger.LogMessage(LogCategory.WriteBack, "ConfigurationItemEvents ItemAdded...", TraceSeverity.Verbose);
            base.ItemAdded(properties);
            if (properties != null)
            {
                this.HandleListEvents(properties);
            }
            Logger.LogMessage(LogCategory.WriteBack, "ConfigurationItemEvents ItemAdded... DONE", TraceSeverity.Verbose);
        }

        public override void ItemUpdated(SPItemEventProperties properties)
        {
            Logger.LogMessage(LogCategory.WriteBack, "ConfigurationItemEvents ItemUpdated ...", TraceSeverity.Verbose);
            base.ItemUpdated(properties);
            if (properties != null)
            {
                this.HandleListEvents(properties);
            }
            Logger.LogMessage(LogCategory.WriteBack, "ConfigurationItemEvents ItemUpdated ... DONE", TraceSeverity.Verbose);
        }

        private void HandleListEvents(SPItemEventProperties properties)
        {
            // Exceptions from the lookups below are not caught here and propagate out of the event
            // handler.
            BdlcConfigurationListItem bdlcConfigurationListItem = new BdlcConfigurationListItem(properties.ListItem);
            SPWeb web = this.GetWeb(properties, bdlcConfigurationListItem.WebId);
            SPList list = this.GetList(web, bdlcConfigurationListItem.ListId);
            BusinessDataListConnectorLogic logic = new BusinessDataListConnectorLogic();
            logic.Init(list);
            logic.EnableOrDisableWriteBack(bdlcConfigurationListItem.Sync);
            // These two switches are set to true regardless of the item's Sync value.
            logic.EnableOrDisableWorkflowActivation(true);
            logic.EnableOrDisableListEvents(true);
        }

        private SPList GetList(SPWeb web, string listId)
        {
            // new Guid throws if listId is null or not a valid GUID string.
            return web.Lists[new Guid(listId)];
        }

        private SPWeb GetWeb(SPItemEventProperties properties, string webId)
        {
            // Starts from the web the event fired in and opens another web only when the stored ID
            // differs.
            SPWeb web = properties.OpenWeb();
            // An empty webId keeps the event's web. The comparison ignores case, so an upper-case
            // stored ID still matches the lowercase Guid.ToString() form.
            if (!string.IsNullOrEmpty(webId) && !web.ID.ToString().Equals(webId, StringComparison.CurrentCultureIgnoreCase))
            {
                // The other web is opened from the same site collection, so the ID must belong to
                // a web in this site.
                web = web.Site.OpenWeb(new Guid(webId));
            }
            return web;
        }
    }
}
