/*
 * Registers and removes the event receivers this assembly attaches to webs and lists. The Sync,
 * WorkflowActivation and List handlers start their add flags at addReceivers and clear one when a
 * matching receiver already exists, so a repeated call with addReceivers true adds no duplicates
 * and a call with false only removes. The Config handler instead records which receivers it found
 * and adds only the missing ones. Every method collects definitions during its loop and deletes
 * them afterwards, and new definitions go through AddEventReceiver. CheckEventreceiverBinding
 * ensures a web carries the WebDeleting cleanup receiver.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers
{
    using Syrilix.SharePoint.UI.Administration.Lists.Logging;
    using Microsoft.SharePoint;
    using System;
    using System.Collections.Generic;

    public class EventBinding
    {
        /// <summary>
        /// Adds the WebDeleting cleanup receiver to the web unless one with the same class name is
        /// already registered, so repeated calls add no second one.
        /// </summary>
        internal static void CheckEventreceiverBinding(SPWeb web)
        {
            SPEventReceiverDefinitionCollection eventReceivers = web.EventReceivers;
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                // typeof(...).ToString() yields the full type name, which is what Class is
                // compared against here and set to below.
                if (definition.Class.Equals(typeof(BdlcConfigurationListCleanUpWebDeleting).ToString()))
                {
                    return;
                }
            }
            web.AllowUnsafeUpdates = true;
            SPEventReceiverDefinition definition2 = eventReceivers.Add();
            
            definition2.Name = Constants.EVENTRECEIVER_WEBDELETE_NAME;
            definition2.Class = typeof(BdlcConfigurationListCleanUpWebDeleting).ToString();
            definition2.Assembly = Constants.GetExecutingAssemblyFullName();
            definition2.Type = SPEventReceiverType.WebDeleting;
            // Same sequence number as AddEventReceiver uses for list receivers.
            definition2.SequenceNumber = 0x2710;
            definition2.Update();
        }

        /// <summary>
        /// Removes receivers by their configured ItemAdding, ItemDeleting and ItemUpdating names
        /// alone, whatever class or assembly they point to.
        /// </summary>
        internal static void DeleteSyncEventReceivers(SPWeb web, SPList list)
        {
            SPEventReceiverDefinitionCollection eventReceivers = list.EventReceivers;
            // Definitions are only collected inside the loop and deleted afterwards, so the
            // collection is not changed while it is being enumerated.
            List<SPEventReceiverDefinition> list2 = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                if (definition.Name.Equals(Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMADDING_NAME))
                {
                    list2.Add(definition);
                }
                if (definition.Name.Equals(Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMDELETING_NAME))
                {
                    list2.Add(definition);
                }
                if (definition.Name.Equals(Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMUPDATING_NAME))
                {
                    list2.Add(definition);
                }
            }
            Logger.LogMessage(LogCategory.Settings, "Now deleting synch Events of BDLC");
            foreach (SPEventReceiverDefinition definition2 in list2)
            {
                definition2.Delete();
            }
        }

        /// <summary>
        /// Same as DeleteSyncEventReceivers, for the ItemAdded, ItemDeleted and ItemUpdated
        /// receiver names.
        /// </summary>
        internal static void DeleteWorkflowActicationEventReceivers(SPWeb web, SPList list)
        {
            SPEventReceiverDefinitionCollection eventReceivers = list.EventReceivers;
            List<SPEventReceiverDefinition> list2 = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                if (definition.Name.Equals(Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMADDED_NAME))
                {
                    list2.Add(definition);
                }
                if (definition.Name.Equals(Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMDELETED_NAME))
                {
                    list2.Add(definition);
                }
                if (definition.Name.Equals(Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMUPDATED_NAME))
                {
                    list2.Add(definition);
                }
            }
            Logger.LogMessage(LogCategory.Settings, "Now deleting Asynch Events of BDLC");
            foreach (SPEventReceiverDefinition definition2 in list2)
            {
                definition2.Delete();
            }
            web.AllowUnsafeUpdates = true;
        }

        /// <summary>
        /// Adds or removes the ItemAdding, ItemUpdating and ItemDeleting receivers of
        /// BdlcEnabledListItemSynchronizing. For example, with addReceivers true and an ItemAdding
        /// receiver of that class already present, flag turns false and only ItemUpdating and
        /// ItemDeleting are added.
        /// </summary>
        internal static void HandleSyncEventReceivers(bool addReceivers, SPWeb web, SPList list)
        {
            // flag, flag2 and flag3 stand for ItemAdding, ItemUpdating and ItemDeleting; starting
            // them at addReceivers means nothing is added when removing.
            bool flag = addReceivers;
            bool flag2 = addReceivers;
            bool flag3 = addReceivers;
            SPEventReceiverDefinitionCollection eventReceivers = list.EventReceivers;
            List<SPEventReceiverDefinition> list2 = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                if (definition.Class.Equals(typeof(BdlcEnabledListItemSynchronizing).ToString()))
                {
                    if (definition.Type == SPEventReceiverType.ItemUpdating)
                    {
                        flag2 = false;
                    }
                    if (definition.Type == SPEventReceiverType.ItemAdding)
                    {
                        flag = false;
                    }
                    if (definition.Type == SPEventReceiverType.ItemDeleting)
                    {
                        flag3 = false;
                    }
                    // Removal matches on class only, so with addReceivers false every receiver of
                    // this class on the list is deleted, including the ItemAdded, ItemUpdated and
                    // ItemDeleted ones added by HandleWorkflowActivationEventReceivers.
                    if (!addReceivers)
                    {
                        list2.Add(definition);
                    }
                }
            }
            if (!addReceivers)
            {
                foreach (SPEventReceiverDefinition definition2 in list2)
                {
                    definition2.Delete();
                }
            }
            if (flag)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMADDING_NAME, SPEventReceiverType.ItemAdding, typeof(BdlcEnabledListItemSynchronizing).ToString());
            }
            if (flag2)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMUPDATING_NAME, SPEventReceiverType.ItemUpdating, typeof(BdlcEnabledListItemSynchronizing).ToString());
            }
            if (flag3)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMDELETING_NAME, SPEventReceiverType.ItemDeleting, typeof(BdlcEnabledListItemSynchronizing).ToString());
            }
        }

        /// <summary>
        /// Counterpart of HandleSyncEventReceivers for the after-events ItemAdded, ItemUpdated and
        /// ItemDeleted that start workflows; removal likewise deletes every receiver of the class,
        /// before-events included.
        /// </summary>
        internal static void HandleWorkflowActivationEventReceivers(bool addReceivers, SPWeb web, SPList list)
        {
            bool flag = addReceivers;
            bool flag2 = addReceivers;
            bool flag3 = addReceivers;
            SPEventReceiverDefinitionCollection eventReceivers = list.EventReceivers;
            List<SPEventReceiverDefinition> list2 = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                if (definition.Class.Equals(typeof(BdlcEnabledListItemSynchronizing).ToString()))
                {
                    if (definition.Type == SPEventReceiverType.ItemUpdated)
                    {
                        flag2 = false;
                    }
                    if (definition.Type == SPEventReceiverType.ItemAdded)
                    {
                        flag = false;
                    }
                    if (definition.Type == SPEventReceiverType.ItemDeleted)
                    {
                        flag3 = false;
                    }
                    if (!addReceivers)
                    {
                        list2.Add(definition);
                    }
                }
            }
            if (!addReceivers)
            {
                foreach (SPEventReceiverDefinition definition2 in list2)
                {
                    definition2.Delete();
                }
            }
            if (flag)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMADDED_NAME, SPEventReceiverType.ItemAdded, typeof(BdlcEnabledListItemSynchronizing).ToString());
            }
            if (flag2)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMUPDATED_NAME, SPEventReceiverType.ItemUpdated, typeof(BdlcEnabledListItemSynchronizing).ToString());
            }
            if (flag3)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_SYNCHRONISATION_ITEMDELETED_NAME, SPEventReceiverType.ItemDeleted, typeof(BdlcEnabledListItemSynchronizing).ToString());
            }
        }

        /// <summary>
        /// Adds or removes the list-deletion receivers of ListEventReceiver. A definition is
        /// collected if its class is not ListEventReceiver, its assembly is this one and its name
        /// is one of the two list-deletion names, or, when removing, if its assembly is this one;
        /// collected definitions are deleted in both modes.
        /// </summary>
        internal static void HandleListEventReceivers(bool addReceivers, SPWeb web, SPList list)
        {
            bool flag = addReceivers;
            string strB = "Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers.ListEventReceiver";
            SPEventReceiverDefinitionCollection eventReceivers = list.EventReceivers;
            List<SPEventReceiverDefinition> list2 = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                if (!definition.Class.Equals(strB, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!definition.Assembly.Equals(Constants.GetExecutingAssemblyFullName(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }
                    if (definition.Name.Equals(Constants.EVENTRECEIVER_LISTDELETING_NAME, StringComparison.InvariantCultureIgnoreCase) || 
                            definition.Name.Equals(Constants.EVENTRECEIVER_LISTDELETED_NAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        list2.Add(definition);
                    }
                }
                // Any receiver of this assembly of type ListDeleted or ListDeleting keeps the pair
                // below from being added.
                if (definition.Assembly.Equals(Constants.GetExecutingAssemblyFullName()))
                {
                    if ((definition.Type == SPEventReceiverType.ListDeleted) || (definition.Type == SPEventReceiverType.ListDeleting))
                    {
                        flag = false;
                    }
                    if (!addReceivers && !list2.Contains(definition))
                    {
                        list2.Add(definition);
                    }
                }
            }
            // A definition matched by both checks above is collected only once, so Delete runs
            // on it once.
            foreach (SPEventReceiverDefinition definition2 in list2)
            {
                definition2.Delete();
            }
            // Both receivers are added together or not at all.
            if (flag)
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_LISTDELETING_NAME, SPEventReceiverType.ListDeleted, typeof(ListEventReceiver).ToString());
                AddEventReceiver(list, Constants.EVENTRECEIVER_LISTDELETED_NAME, SPEventReceiverType.ListDeleting, typeof(ListEventReceiver).ToString());
            }
        }
        /// <summary>
        /// Manages the ItemAdded and ItemUpdated receivers of ConfigurationItemEvents on the
        /// configuration list, matching by name in any letter case. flag2 and flag record whether
        /// each already exists; a missing one is added only when addReceivers is true, and with
        /// addReceivers false every name match is deleted.
        /// </summary>
        internal static void HandleConfigListEventReceivers(bool addReceivers, SPList list)
        {
            bool flag = false;
            bool flag2 = false;
            SPEventReceiverDefinitionCollection eventReceivers = list.EventReceivers;
            List<SPEventReceiverDefinition> list2 = new List<SPEventReceiverDefinition>();
            foreach (SPEventReceiverDefinition definition in eventReceivers)
            {
                if (definition.Name.Equals(Constants.EVENTRECEIVER_CONFIGURATION_ITEMADDED_NAME, StringComparison.InvariantCultureIgnoreCase))
                {
                    flag2 = true;
                    if (!addReceivers)
                    {
                        list2.Add(definition);
                    }
                }
                if (definition.Name.Equals(Constants.EVENTRECEIVER_CONFIGURATION_ITEMUPDATED_NAME, StringComparison.InvariantCultureIgnoreCase))
                {
                    flag = true;
                    if (!addReceivers)
                    {
                        list2.Add(definition);
                    }
                }
            }
            foreach (SPEventReceiverDefinition definition2 in list2)
            {
                definition2.Delete();
            }
            // With two plain bools the non-short-circuit & gives the same result as &&.
            if ((!flag2 & addReceivers))
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_CONFIGURATION_ITEMADDED_NAME, SPEventReceiverType.ItemAdded, typeof(ConfigurationItemEvents).ToString());
            }
            if ((!flag & addReceivers))
            {
                AddEventReceiver(list, Constants.EVENTRECEIVER_CONFIGURATION_ITEMUPDATED_NAME, SPEventReceiverType.ItemUpdated, typeof(ConfigurationItemEvents).ToString());
            }
        }

        /// <summary>
        /// Creates and saves one receiver definition on the list, bound to this assembly with
        /// sequence number 10000 (0x2710). It does not look for an existing receiver, so callers
        /// must check first to avoid duplicates.
        /// </summary>
        private static void AddEventReceiver(SPList list, string eventName, SPEventReceiverType eventReceiverType, string className)
        {
            SPEventReceiverDefinition definition = list.EventReceivers.Add();
            definition.Name = eventName;
            definition.Class = className;
            definition.Assembly = Constants.GetExecutingAssemblyFullName();
            definition.Type = eventReceiverType;
            // Within one event SharePoint runs receivers in ascending sequence number order, so
            // these run after any receiver with a lower number.
            definition.SequenceNumber = 0x2710;
            definition.Update();
        }
    }
}
