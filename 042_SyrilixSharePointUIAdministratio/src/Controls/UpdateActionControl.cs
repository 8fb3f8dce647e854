/*
 * Adds a single menu item to the control tree, shown only inside a list view whose list has a
 * matching entry in BdlcConfigurationList for the current web. CreateChildControls builds the item
 * with default text, image and URL. OnLoad first hides it, then finds the enclosing
 * ListViewWebPart, looks up the configuration item and, on a match, shows the item with a URL
 * built for that list. Any exception on this path leaves the item hidden.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.JSGrid;
using System.Web.UI;
using System.Web.UI.WebControls;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Controls
{
    public class UpdateActionControl : WebControl
    {
        private MenuItemTemplate _action;
        
        protected override void CreateChildControls()
        {
            _action = new MenuItemTemplate
            {
                Text = Helpers.GetResource(Constants.RESOURCE_UPDATE_ACTION_TITLE),
                Description = Helpers.GetResource(Constants.RESOURCE_UPDATE_ACTION_DESCRIPTION),
                ImageUrl = Constants.URL_UPDATE_ACTION_IMAGE,
                ClientOnClickNavigateUrl = Constants.URL_UPDATE_ACTION_URLACTION
            };

            Controls.Add(_action);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // Forces CreateChildControls to run so _action exists before it is used.
                EnsureChildControls();

                // Hidden by default, so every path that does not reach a matching configuration
                // item leaves it invisible.
                _action.Visible = false;

                ListViewWebPart parentlistViewWebpart = GetParentListViewWebPart();

                if (parentlistViewWebpart != null)
                {
                    // ListName is parsed as a GUID; a non-GUID value throws here and the catch
                    // hides the action.
                    Guid listId = new Guid(parentlistViewWebpart.ListName);

                    using (BdlcConfigurationList bdlcConfigurationList = new BdlcConfigurationList(SPContext.Current.Web))
                    {
                        BdlcConfigurationListItem existingItem = bdlcConfigurationList.GetItemBySpWebIdAndSpListId(SPContext.Current.Web.ID, listId);

                        if (existingItem != null)
                        {
                            // The URL constant is used as a format string, with the list id as
                            // argument 0 and the configuration item's LinkToList URL as argument
                            // 1.
                            _action.Visible = true;
                            // use listId for cunction setup, as user might have changed list
                            // name and thus changed destination list
                            _action.ClientOnClickNavigateUrl = string.Format(Constants.URL_UPDATE_ACTION_URLACTION, listId, existingItem.LinkToList.Url);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Covers every failure above, including configuration lookup errors and a missing
                // LinkToList.
                _action.Visible = false;
                // silent fail
            }
        }

        /// <summary>
        /// Walks up the Parent chain to the nearest ListViewWebPart ancestor; it returns null at
        /// the root, which keeps the action hidden.
        /// </summary>
        private ListViewWebPart GetParentListViewWebPart()
        {
            Control current = this.Parent;
            while (current != null)
            {
                if (current is ListViewWebPart)
                {
                    return (ListViewWebPart)current;
                }
                current = current.Parent;
            }
            return null;
        }
    }
}
