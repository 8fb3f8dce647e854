/*
 * When a subweb is being deleted, deletes each item of the configuration list on its site
 * collection's root web whose WebId equals that web's ID. A root web is let through untouched, and
 * deletion is never cancelled, since Status is Continue on both paths.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers
{
    using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
    using Microsoft.SharePoint;
    using System;
    using System.Collections.Generic;

    public class BdlcConfigurationListCleanUpWebDeleting : SPWebEventReceiver
    {
        public override void WebDeleting(SPWebEventProperties properties)
        {
            base.WebDeleting(properties);
            SPWeb web = properties.Web;
            string str = web.ID.ToString();
            if (web.IsRootWeb)
            {
                properties.Status = SPEventReceiverStatus.Continue;
            }
            else
            {
                // The SPSite opened here from the site ID is disposed by the using block, and the
                // root web's configuration list is reached through it.
                using (SPSite site = new SPSite(web.Site.ID))
                {
                    SPWeb rootWeb = site.RootWeb;
                    using (BdlcConfigurationList list = new BdlcConfigurationList(rootWeb))
                    {
                        list.IsInitialized();
                        List<BdlcConfigurationListItem> allItems = list.GetAllItems();
                        // Matches are gathered first and deleted in a second pass, keeping
                        // deletions out of the loop over allItems.
                        List<BdlcConfigurationListItem> list3 = new List<BdlcConfigurationListItem>();
                        foreach (BdlcConfigurationListItem item in allItems)
                        {
                            if (item.WebId.Equals(str))
                            {
                                list3.Add(item);
                            }
                        }
                        foreach (BdlcConfigurationListItem item2 in list3)
                        {
                            list.DeleteItem(item2);
                        }
                    }
                    rootWeb.Dispose();
                }
                properties.Status = SPEventReceiverStatus.Continue;
            }
        }
    }
}
