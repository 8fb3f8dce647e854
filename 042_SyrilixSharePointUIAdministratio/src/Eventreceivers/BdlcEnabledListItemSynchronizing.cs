/*
 * Connects list item events to a write-back step and to declarative workflow start. The
 * before-events ItemAdding, ItemUpdating and ItemDeleting copy the HttpContext captured at
 * construction into a thread-static field and clear the thread-static error. They then call
 * StartThreadedSynchronization, which runs BusinessDataListConnectorLogic.Synchronize under
 * Windows impersonation and leaves any error text in _error; a non-empty error cancels the change
 * with that message. The after-events ItemAdded and ItemUpdated instead hand the item to
 * WorkflowActivation, but only when the change came from the site's system account. Failures in
 * both paths are logged, and only the before-events turn them into a cancellation.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Syrilix.SharePoint.UI.Administration.Lists;
    using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
    using Syrilix.SharePoint.UI.Administration.Lists.Logging;
    using Syrilix.SharePoint.UI.Administration.Lists.Security;
    using System;
    using System.Security.Principal;
    using System.Web;

    public class BdlcEnabledListItemSynchronizing : SPItemEventReceiver
    {
        /// <summary>
        /// Holds HttpContext.Current as it was when this receiver object was built; the
        /// before-events copy it into _stCurrentContext so the static synchronization method can
        /// pass it to Synchronize.
        /// </summary>
        private HttpContext _currentContext;
        /// <summary>
        /// These static fields are thread-static, so each request thread keeps its own context and
        /// error.
        /// </summary>
        [ThreadStatic]
        private static HttpContext _stCurrentContext;
        /// <summary>
        /// Carries the result of StartThreadedSynchronization back to its caller: each before-event
        /// sets it to empty first, and any non-empty text afterwards means the write-back failed.
        /// </summary>
        [ThreadStatic]
        private static string _error;

        public BdlcEnabledListItemSynchronizing()
        {
            this._currentContext = HttpContext.Current;
        }

        /// <summary>
        /// Unlike ItemUpdated, this does not require properties.ListItem to be non-null before
        /// trying to start Add workflows.
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            Logger.LogMessage(LogCategory.WriteBack, "Starting ItemAdded event...", TraceSeverity.Verbose);
            base.ItemAdded(properties);
            if (properties != null)
            {
                this.StartWorkflow(properties, SynchronisationType.Add);
            }
            Logger.LogMessage(LogCategory.WriteBack, "Starting ItemAdded event... DONE", TraceSeverity.Verbose);
        }

        public override void ItemUpdated(SPItemEventProperties properties)
        {
            Logger.LogMessage(LogCategory.WriteBack, "Starting ItemUpdated event...", TraceSeverity.Verbose);
            base.ItemUpdated(properties);
            if ((properties != null) && (properties.ListItem != null))
            {
                this.StartWorkflow(properties, SynchronisationType.Update);
            }
            Logger.LogMessage(LogCategory.WriteBack, "Starting ItemUpdated event... DONE", TraceSeverity.Verbose);
        }

        public override void ItemAdding(SPItemEventProperties properties)
        {
            // Set before the null check, so this thread's context is refreshed even when
            // properties is null.
            _stCurrentContext = this._currentContext;
            if (properties != null)
            {
                base.ItemAdding(properties);
                _error = string.Empty;
                try
                {
                    Logger.LogMessage(LogCategory.WriteBack, "Starting ItemAdding event...", TraceSeverity.Verbose);
                    SPList list = properties.Web.Lists[properties.ListId];
                    // Synchronization is skipped only when BeforeUrl is set, does not end with the
                    // list's root folder name, and ends with .xsn in any letter case; e.g. a
                    // BeforeUrl ending in "Forms/template.xsn" is skipped, while an empty one or
                    // one ending in "report.docx" is synchronized.
                    if ((string.IsNullOrEmpty(properties.BeforeUrl) || properties.BeforeUrl.EndsWith(list.RootFolder.Name)) || !properties.BeforeUrl.EndsWith(".xsn", StringComparison.InvariantCultureIgnoreCase))
                    {
                        StartThreadedSynchronization(properties, SynchronisationType.Add);
                        // Read right after the call because StartThreadedSynchronization catches
                        // its own exceptions and reports them only through this field.
                        if (!string.IsNullOrEmpty(_error))
                        {
                            Logger.LogMessage(LogCategory.WriteBack, "Error in ItemAdding: " + _error, TraceSeverity.Unexpected);
                            properties.Status = SPEventReceiverStatus.CancelWithError;
                            properties.ErrorMessage = "An error occurred on Write-Back operation 'Insert': " + _error;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in ItemAdding " + ExceptionMessage.GetUserFriendly(exception), exception);
                    properties.Status = SPEventReceiverStatus.CancelWithError;
                    properties.ErrorMessage = ExceptionMessage.GetUserFriendly(exception);
                }
                Logger.LogMessage(LogCategory.WriteBack, "Starting ItemAdding event... DONE", TraceSeverity.Verbose);
            }
        }

        /// <summary>
        /// Write-back runs only when properties.ListItem is not null; otherwise the delete goes
        /// ahead without synchronization.
        /// </summary>
        public override void ItemDeleting(SPItemEventProperties properties)
        {
            _stCurrentContext = this._currentContext;
            if (properties != null)
            {
                base.ItemDeleting(properties);
                _error = string.Empty;
                Logger.LogMessage(LogCategory.WriteBack, "Starting ItemDeleting event...", TraceSeverity.Verbose);
                try
                {
                    if (properties.ListItem != null)
                    {
                        StartThreadedSynchronization(properties, SynchronisationType.Delete);
                        if (!string.IsNullOrEmpty(_error))
                        {
                            Logger.LogMessage(LogCategory.WriteBack, "Error in ItemDeleting: " + _error, TraceSeverity.Unexpected);
                            properties.Status = SPEventReceiverStatus.CancelWithError;
                            properties.ErrorMessage = "An error occurred on Write-Back operation 'Delete': " + _error;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in ItemDeleting " + ExceptionMessage.GetUserFriendly(exception), exception);
                    properties.Status = SPEventReceiverStatus.CancelWithError;
                    properties.ErrorMessage = ExceptionMessage.GetUserFriendly(exception);
                }
                Logger.LogMessage(LogCategory.WriteBack, "Starting ItemDeleting event... DONE", TraceSeverity.Verbose);
            }
        }

        /// <summary>
        /// Same pattern as ItemDeleting but with SynchronisationType.Update; the new field values
        /// reach Synchronize through properties.AfterProperties.
        /// </summary>
        public override void ItemUpdating(SPItemEventProperties properties)
        {
            _stCurrentContext = this._currentContext;
            if (properties != null)
            {
                base.ItemUpdating(properties);
                _error = string.Empty;
                Logger.LogMessage(LogCategory.WriteBack, "Starting ItemUpdating event...", TraceSeverity.Verbose);
                try
                {
                    if (properties.ListItem != null)
                    {
                        StartThreadedSynchronization(properties, SynchronisationType.Update);
                        if (!string.IsNullOrEmpty(_error))
                        {
                            Logger.LogMessage(LogCategory.WriteBack, "Error in ItemUpdating: " + _error, TraceSeverity.Unexpected);
                            properties.Status = SPEventReceiverStatus.CancelWithError;
                            properties.ErrorMessage = "An error occurred on Write-Back operation 'Update': " + _error;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in ItemUpdating: " + ExceptionMessage.GetUserFriendly(exception), exception);
                    properties.Status = SPEventReceiverStatus.CancelWithError;
                    properties.ErrorMessage = ExceptionMessage.GetUserFriendly(exception);
                }
                Logger.LogMessage(LogCategory.WriteBack, "Starting ItemUpdating event... DONE", TraceSeverity.Verbose);
            }
        }

        /// <summary>
        /// Despite its name, runs Synchronize on the calling thread and returns nothing: the string
        /// Synchronize returns is stored in _error, where empty or null counts as success to the
        /// callers. Any exception caught here is logged and its user-friendly text is stored in
        /// _error instead of reaching the caller.
        /// </summary>
        private static void StartThreadedSynchronization(SPItemEventProperties properties, SynchronisationType synchronisationType)
        {
            try
            {
                Logger.LogMessage(LogCategory.WriteBack, "SynchronousEvent.StartThreadedSynchronization...", TraceSeverity.Verbose);
                SPListItem listItem = properties.ListItem;
                SPList list = properties.List;
                // During ItemAdding the item is not yet in the list, so a new item object from
                // list.AddItem() is passed to Synchronize in place of properties.ListItem.
                if (synchronisationType == SynchronisationType.Add)
                {
                    listItem = list.AddItem();
                }
                // Disposing the returned WindowsImpersonationContext at the end of the using block
                // undoes the impersonation, so only Init and Synchronize run under the
                // impersonated identity.
                using (InitializeImpersonation())
                {
                    BusinessDataListConnectorLogic logic = new BusinessDataListConnectorLogic();
                    logic.Init(list);
                    // Init is given the list before Synchronize runs; the context passed is the
                    // one this thread's before-event copied into _stCurrentContext.
                    _error = logic.Synchronize(properties.AfterProperties, synchronisationType, listItem, _stCurrentContext);
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(LogCategory.WriteBack, string.Format("Error in StartSynchronization: List Title <{1}>, ItemID <{0}>, ErrorMessage: {2}  ", properties.ListItemId, properties.List.Title, ExceptionMessage.GetUserFriendly(exception)), exception);
                _error = ExceptionMessage.GetUserFriendly(exception);
            }
        }

        /// <summary>
        /// Starts declarative workflows only for changes made by the site's system account; changes
        /// by any other user are only logged. Exceptions are logged rather than surfaced, since an
        /// after-event has no change left to cancel.
        /// </summary>
        private void StartWorkflow(SPItemEventProperties properties, SynchronisationType synchronisationType)
        {
            Logger.LogMessage(LogCategory.WriteBack, "Checking if a declarative workflow could be started...", TraceSeverity.Verbose);
            try
            {
                // OpenSite returns a new SPSite that the using block disposes; here it is used
                // only to read SystemAccount.ID.
                using (SPSite site = properties.OpenSite())
                {
                    if (site.SystemAccount.ID != properties.CurrentUserId)
                    {
                        Logger.LogMessage(LogCategory.WriteBack, "Workflow start aborted: Current user is not SystemAccount.", TraceSeverity.Verbose);
                    }
                    else
                    {
                        SPListItem listItem = properties.ListItem;
                        WorkflowActivation.StartDeclarativeWorkflows(properties.Web, listItem, synchronisationType);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(LogCategory.WriteBack, string.Format("Error in StartWorkflow: List Title <{1}>, ItemID <{0}>, ErrorMessage: {2}  ", properties.ListItemId, properties.List.Title, ExceptionMessage.GetUserFriendly(exception)), exception);
            }
        }

        /// <summary>
        /// Returns the context held by a new WindowsImpersonation; the caller owns it and must
        /// dispose it to end the impersonation.
        /// </summary>
        public static WindowsImpersonationContext InitializeImpersonation()
        {
            WindowsImpersonation impersonation = new WindowsImpersonation();
            return impersonation.ImpersonationContext;
        }
    }
}
