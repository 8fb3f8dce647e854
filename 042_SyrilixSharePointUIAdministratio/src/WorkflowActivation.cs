/*
 * Starts the enabled declarative workflows of a list item after a synchronisation change, running
 * them through an elevated site. StartDeclarativeWorkflows logs and returns early for a null web,
 * a null item or an EMPTY synchronisation type. It then reopens the web, list and item through the
 * elevated site and picks associations by their auto-start settings. IDs are collected first and
 * started in a second pass, and a failure to start one workflow is logged without stopping the
 * rest.
 */
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Security;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using System;
using System.Collections.Generic;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    class WorkflowActivation
    {
        internal static void StartDeclarativeWorkflows(SPWeb web, SPListItem item, SynchronisationType synchronisationType)
        {
            if (web == null)
            {
                Logger.LogMessage(LogCategory.WriteBack, @"Workflow start aborted: Current web is NULL!", Microsoft.SharePoint.Administration.TraceSeverity.Unexpected);
                return;
            }

            if (item == null)
            {
                Logger.LogMessage(LogCategory.WriteBack, @"Workflow start aborted: Current item is NULL!", Microsoft.SharePoint.Administration.TraceSeverity.Unexpected);
                return;
            }

            if (synchronisationType == SynchronisationType.EMPTY)
            {
                Logger.LogMessage(LogCategory.WriteBack,
                    @"Workflow start aborted: SynchronisationType is declared as EMPTY, should be 'ADD', 'DELETE' or 'UPDATE'!",
                    Microsoft.SharePoint.Administration.TraceSeverity.Unexpected);
                return;
            }

            // The using block disposes the elevated site; the web opened from it is disposed
            // separately at the end.
            using (SPSite elevatedSite = ElevatedSite.GetElevatedSite(web.Site))
            {
                SPWeb elevatedWeb = elevatedSite.OpenWeb(web.ID);

                // The list and item are looked up again by ID in the elevated web, so the
                // workflows start on the elevated objects and not on the caller's.
                SPList elevatedList = elevatedWeb.Lists[item.ParentList.ID];
                SPListItem elevatedItem = elevatedList.GetItemById(item.ID);

                // IDs are gathered before any workflow starts, so no workflow is started while the
                // association collection is being enumerated.
                List<Guid> workflowsToInvoke = new List<Guid>();

                SPWorkflowAssociationCollection workflowAssociations = elevatedList.WorkflowAssociations;
                foreach (SPWorkflowAssociation workflowAssociation in workflowAssociations)
                {
                    if (!workflowAssociation.IsDeclarative)
                        continue;

                    if (!workflowAssociation.Enabled)
                        continue;

                    // Add selects associations set to start on create, while Delete and Update
                    // both select those set to start on change. For example, an association that
                    // starts only on create is skipped for an Update.
                    switch (synchronisationType)
                    {
                        case SynchronisationType.Add:
                            if (workflowAssociation.AutoStartCreate)
                                workflowsToInvoke.Add(workflowAssociation.Id);
                            break;

                        case SynchronisationType.Delete:
                        case SynchronisationType.Update:
                            if (workflowAssociation.AutoStartChange)
                                workflowsToInvoke.Add(workflowAssociation.Id);
                            break;
                    }
                }

                foreach (Guid workflowId in workflowsToInvoke)
                {
                    // Each association is fetched again from the collection by its ID before it is
                    // started.
                    SPWorkflowAssociation workflowToInvoke = elevatedList.WorkflowAssociations[workflowId];
                    // Failures are caught per workflow and logged at Medium severity in the
                    // Internal category, so the remaining workflows in the list still start.
                    try
                    {
                        // The association's own AssociationData is passed as the initiation data
                        // for the new instance.
                        elevatedSite.WorkflowManager.StartWorkflow(elevatedItem, workflowToInvoke, workflowToInvoke.AssociationData);
                        Logger.LogMessage(LogCategory.WriteBack,
                            @"Workflow <" + workflowToInvoke.Name + "> started by BDLC background updater",
                            Microsoft.SharePoint.Administration.TraceSeverity.Medium);
                    }
                    catch (Exception innerException)
                    {
                        Logger.LogMessage(LogCategory.Internal,
                            @"Unable to start this workflow instance <" + workflowToInvoke.Name + ">. This sometimes happens with previous versions of a workflow. Internal Exception Message: <" +
                            innerException.Message + @">", Microsoft.SharePoint.Administration.TraceSeverity.Medium);
                    }
                }

                elevatedWeb.Dispose();
            }
        }
    }
}
