/*
 * Runs a BDLC update or an initial writeback on one SharePoint list chosen by query-string IDs,
 * after checking that the current user may edit, add and delete items. OnPreRender resolves the
 * web and list, checks permissions, and then dispatches on the action parameter to
 * ExecuteListUpdateWithRedirect or PerformInitialUpdate. Both run inside an SPLongOperation,
 * redirect to the source URL on success, and send failures to the SharePoint error page. The error
 * messages leave "{0}{1}" placeholders for TransferToErrorPage to fill with the back link.
 */
using System;
using System.Web.UI.WebControls;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

namespace Syrilix.SharePoint.UI.Administration.Lists.ApplicationPages
{
    public class BdlcUpdate : LayoutsPageBase
    {
        #region Fields
        /// <summary>
        /// Shows the access-denied text and the user's effective permissions when the permission
        /// check fails.
        /// </summary>
        protected Label lblInfo;
        #endregion

        #region Protected Functions
        /// <summary>
        /// Does all the work in PreRender. A successful operation ends in a redirect, so no normal
        /// page output follows.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Initial EFFECTIVE Permissions
            SPBasePermissions perm;

            //Internal query parameters
            string listId = Request.QueryString[Constants.URL_QUERY_LISTID];
            // Source is the URL to return to after success, and the back link target for errors
            // raised here.
            string source = Request.QueryString[Constants.URL_QUERY_SOURCE];
            // WebId is optional. When it is empty, the page's current web is used.
            string webId = Request.QueryString[Constants.URL_QUERY_WEBID];
            // Action is compared against the Actions enum names, ignoring case.
            string action = Request.QueryString[Constants.URL_QUERY_ACTION];

            try
            {
                // An invalid GUID in webId or listId throws here and is handled by the catch
                // below, which shows the error page.
                SPWeb web = GetWeb(webId);
                SPList list = GetList(web, listId);

                // Perm receives the list's effective permissions even when access is denied, so
                // they can be shown to the user.
                bool hasPermission = GetEffectiveListPermission(web, list, out perm);

                // Denied
                if (!hasPermission)
                {
                    // The message text joins the localized access-denied resource, the login name
                    // and the permission flags.
                    lblInfo.Text = string.Format("{0}\r\nThe permissions on the current user <{1}> are: {2}",
                                                 Helpers.GetResource(Constants.RESOURCE_EXCEPTION_ACCESSDENIED, (uint)Page.LCID),
                                                 Web.CurrentUser.LoginName, perm);

                    lblInfo.CssClass = Constants.CSS_CLASS_UPDATE_FAILED;
                }
                else
                {
                    // An empty or missing action is treated as Update.
                    if (string.IsNullOrEmpty(action) || action.Equals(Actions.Update.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        ExecuteListUpdateWithRedirect(web, list, source);
                    }

                    // The initial-writeback actions are checked separately from Update and choose
                    // the WritebackScope passed to PerformInitialUpdate.
                    if (action.Equals(Actions.InitialWriteback.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        PerformInitialUpdate(web, list, source, WritebackScope.Default);
                    }
                    else if (action.Equals(Actions.InitialWritebackRecursive.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        PerformInitialUpdate(web, list, source, WritebackScope.Recursive);
                    }
                    else if (action.Equals(Actions.InitialWritebackRecursiveWithFolders.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        PerformInitialUpdate(web, list, source, WritebackScope.RecursiveWithFolders);
                    }
                }
            }
            catch (Exception ex)
            {
                // The literal "{0}" and "{1}" stay in the message so TransferToErrorPage can
                // insert the back link text and URL there.
                string message = string.Format("{0}<br /><br />{1}{2}", ExceptionMessage.GetUserFriendly(ex), "{0}", "{1}");
                // The back-to-list pattern is filled with an empty name here because the list may
                // not have been resolved.
                string buttonText = string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_ERRORPAGE_PATTERN_BACKTOLIST),
                                              string.Empty);

                SPUtility.TransferToErrorPage(message, buttonText, source);
            }
        }

        /// <summary>
        /// Member names must match the action query values, case-insensitively, because they are
        /// compared through ToString().
        /// </summary>
        private enum Actions
        {
            Update,
            InitialWriteback,
            InitialWritebackRecursive,
            InitialWritebackRecursiveWithFolders
        }

        /// <summary>
        /// Chooses which InitialWriteback variant of BusinessDataListConnectorLogic is called.
        /// </summary>
        private enum WritebackScope
        {
            Default,
            Recursive,
            RecursiveWithFolders
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Runs the initial writeback under a long-operation page. A non-empty string returned by
        /// the logic counts as failure and is turned into an exception.
        /// </summary>
        private void PerformInitialUpdate(SPWeb web, SPList list, string source, WritebackScope scope)
        {
            // The long operation shows a progress page until End redirects or an error transfer
            // happens.
            SPLongOperation longOp = new SPLongOperation(Page);
            // Starts empty so the error handler can still format a message if Init fails before
            // the keys are read.
            string primaryglob = string.Empty;

            try
            {
                longOp.LeadingHTML = string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_LONGOPERATION_LEADINGHTML_ListAndWeb),
                                                   list.Title, web.Title);

                longOp.Begin();

                BusinessDataListConnectorLogic bdlc = new BusinessDataListConnectorLogic();

                // Stops early with a localized error when the configuration list is missing from
                // the web.
                if (!BusinessDataListConnectorLogic.ConfigurationListExists(web))
                {
                    throw new Exception(Helpers.GetResource(Constants.RESOURCE_ERROR_CONFIGLISTNOTEXISTS));
                }

                bdlc.Init(web, list);

                // Captured before the writeback so the error handler can put the primary keys into
                // the message.
                primaryglob = bdlc.GivenPrimaryKeys;

                string notSilencedInitialyWithErrors = string.Empty;
                switch (scope)
                {
                    case WritebackScope.Default:
                        notSilencedInitialyWithErrors = bdlc.InitialWriteback();
                        break;
                    case WritebackScope.Recursive:
                        notSilencedInitialyWithErrors = bdlc.InitialWritebackRecursive();
                        break;

                    case WritebackScope.RecursiveWithFolders:
                        notSilencedInitialyWithErrors = bdlc.InitialWritebackRecursiveWithFolders();
                        break;
                }

                // The writeback methods report errors as text. Any text at all is raised so it
                // reaches the error page.
                if (!string.IsNullOrEmpty(notSilencedInitialyWithErrors))
                {
                    throw new Exception(notSilencedInitialyWithErrors);
                }

                // End redirects to source. The ThreadAbortException that the redirect raises is
                // swallowed below so it is not shown as an error.
                longOp.End(source, SPRedirectFlags.Default, Context, string.Empty);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // nothing
            }
            catch (Exception ex)
            {
                string message = ExceptionMessage.GetUserFriendly(ex);

                // Messages carrying the L2:ufm006 marker have the marker removed and the captured
                // primary keys formatted into their {0} slot.
                if (message.Contains("L2:ufm006"))
                    message = string.Format(message.Replace("(L2:ufm006)", string.Empty), primaryglob);

                message = string.Format("{0}<br /><br />{1}{2}", message, "{0}", "{1}");

                string buttonText = string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_ERRORPAGE_PATTERN_BACKTOLIST),
                                                  list.Title);

                // Errors here link back to the list's default view rather than to source.
                SPUtility.TransferToErrorPage(message, buttonText, list.DefaultViewUrl);
            }
        }

        private SPList GetList(SPWeb web, string listId)
        {
            // Index by GUID. A null or malformed listId throws, and that exception reaches
            // OnPreRender's catch.
            return web.Lists[new Guid(listId)];
        }

        private SPWeb GetWeb(string webId)
        {
            SPWeb web = Web;

            if (!string.IsNullOrEmpty(webId))
            {
                // Opens a web in the same site collection by its GUID.
                web = Web.Site.OpenWeb(new Guid(webId));
            }

            return web;
        }

        private bool GetEffectiveListPermission(SPWeb web, SPList list, out SPBasePermissions permissions)
        {
            // Only used for logging and display. The decision comes from DoesUserHavePermissions
            // below.
            permissions = list.EffectiveBasePermissions;

            Logger.LogMessage(LogCategory.Settings, string.Format("The permissions on the current user <{0}> are: {1}", web.CurrentUser.LoginName, permissions));

            // All three rights are needed: edit, add and delete list items.
            return list.DoesUserHavePermissions(SPBasePermissions.EditListItems |
                                                SPBasePermissions.AddListItems |
                                                SPBasePermissions.DeleteListItems);
        }

        /// <summary>
        /// Runs the normal list update. Per-item batch errors are raised as
        /// BatchExecutionFailedException so the user can view the details instead of returning to
        /// the list.
        /// </summary>
        private void ExecuteListUpdateWithRedirect(SPWeb web, SPList list, string source)
        {
            SPLongOperation longOp = new SPLongOperation(Page);
            string primaryglob = string.Empty;

            try
            {
                longOp.LeadingHTML = string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_LONGOPERATION_LEADINGHTML_ListAndWeb),
                                                   list.Title, web.Title);

                longOp.Begin();

                BusinessDataListConnectorLogic bdlc = new BusinessDataListConnectorLogic();

                if (!BusinessDataListConnectorLogic.ConfigurationListExists(web))
                {
                    throw new Exception(Helpers.GetResource(Constants.RESOURCE_ERROR_CONFIGLISTNOTEXISTS));
                }

                bdlc.Init(web, list);
                primaryglob = bdlc.GivenPrimaryKeys;

                // Returns counts and errors parsed from the batch response rather than throwing on
                // item failures.
                Batch.BatchResult resultsWithErrors = bdlc.UpdateListNotSilencedWithDetailedResult();

                // One failed batch entry is enough to go to the error page, even when other
                // entries succeeded.
                if (resultsWithErrors.Errors.Count > 0)
                {
                    throw new BatchExecutionFailedException(resultsWithErrors);
                }
                else
                {
                    longOp.End(source, SPRedirectFlags.Default, Context, string.Empty);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // nothing
            }
            catch (BatchExecutionFailedException bex)
            {
                // The batch result's own summary message is used in place of the user-friendly
                // exception text.
                string message = string.Format("{0}<br /><br />{1}{2}", bex.Result.ResultMessage, "{0}", "{1}");
                string buttonText = Helpers.GetResource(Constants.RESOURCE_UPDATE_ERRORPAGE__VIEWDETAILS);

                // The button links to the result's attachment URL so the user can view the error
                // details.
                SPUtility.TransferToErrorPage(message, buttonText, bex.Result.AttachmentUrl);
            }
            catch (Exception ex)
            {
                string message = ExceptionMessage.GetUserFriendly(ex);

                if (message.Contains("L2:ufm006"))
                    message = string.Format(message.Replace("(L2:ufm006)", string.Empty), primaryglob);

                message = string.Format("{0}<br /><br />{1}{2}", message, "{0}", "{1}");

                string buttonText = string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_ERRORPAGE_PATTERN_BACKTOLIST),
                                                  list.Title);

                SPUtility.TransferToErrorPage(message, buttonText, list.DefaultViewUrl);
            }
        }
        #endregion
    }
}
