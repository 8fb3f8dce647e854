// Stand-in for Microsoft.SharePoint event receivers and features: the receivers registered on a list are created and called when an item is saved or deleted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public enum SPEventReceiverType
    {
        InvalidReceiver = -1, ItemAdding = 1, ItemUpdating = 2, ItemDeleting = 3, ItemAdded = 10001, ItemUpdated = 10002,
        ItemDeleted = 10003, WebDeleting = 201, ListDeleting = 104, ListDeleted = 10104
    }

    public enum SPEventReceiverStatus { Continue = 0, CancelNoError = 1, CancelWithError = 2, CancelWithRedirectUrl = 3 }

    public class SPEventReceiverDefinition
    {
        internal SPEventReceiverDefinitionCollection Owner;
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Class { get; set; }
        public string Assembly { get; set; }
        public SPEventReceiverType Type { get; set; }
        public int SequenceNumber { get; set; }
        public string Data { get; set; }
        public void Update() { if (!Owner.Definitions.Contains(this)) Owner.Definitions.Add(this); }
        public void Delete() { Owner.Definitions.Remove(this); }
    }

    public class SPEventReceiverDefinitionCollection : IEnumerable
    {
        internal readonly List<SPEventReceiverDefinition> Definitions = new List<SPEventReceiverDefinition>();
        public int Count => Definitions.Count;
        public SPEventReceiverDefinition this[int index] => Definitions[index];
        public SPEventReceiverDefinition Add() => new SPEventReceiverDefinition { Owner = this };
        public void Add(SPEventReceiverType type, string assembly, string className)
        {
            var definition = Add();
            definition.Type = type; definition.Assembly = assembly; definition.Class = className;
            definition.Update();
        }
        public IEnumerator GetEnumerator() => Definitions.ToList().GetEnumerator();
    }

    public class SPEventPropertiesBase
    {
        public SPEventReceiverStatus Status { get; set; }
        public string ErrorMessage { get; set; }
        public string RedirectUrl { get; set; }
        public SPEventReceiverType EventType { get; internal set; }
        public string ReceiverData { get; internal set; }
    }

    public sealed class SPItemEventDataCollection : IEnumerable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public object this[string key] { get => Values.TryGetValue(key, out var v) ? v : null; set => Values[key] = value; }
        public void ChangedProperties() { }
        public IEnumerator GetEnumerator() => Values.Select(p => new DictionaryEntry(p.Key, p.Value)).ToList().GetEnumerator();
    }

    public class SPItemEventProperties : SPEventPropertiesBase, IDisposable
    {
        public SPList List { get; internal set; }
        public SPListItem ListItem { get; internal set; }
        public SPWeb Web => List.ParentWeb;
        public Guid ListId => List.ID;
        public Guid WebId => Web.ID;
        public Guid SiteId => Web.Site.ID;
        public string WebUrl => Web.Url;
        public string ListTitle => List.Title;
        public int ListItemId { get; internal set; }
        public int CurrentUserId => Web.CurrentUser.ID;
        public string UserLoginName => Web.CurrentUser.LoginName;
        public string BeforeUrl { get; internal set; }
        public string AfterUrl { get; internal set; }
        public SPItemEventDataCollection BeforeProperties { get; } = new SPItemEventDataCollection();
        public SPItemEventDataCollection AfterProperties { get; } = new SPItemEventDataCollection();
        public SPSite OpenSite() => new SPSite(Web.Site.ID);
        public SPWeb OpenWeb() => Web.Site.OpenWeb(Web.ID);
        public void Dispose() { }
    }

    public class SPListEventProperties : SPEventPropertiesBase
    {
        public SPList List { get; internal set; }
        public SPWeb Web => List.ParentWeb;
        public Guid ListId => List.ID;
        public string ListTitle => List.Title;
        public Guid WebId => Web.ID;
        public string WebUrl => Web.Url;
    }

    public class SPWebEventProperties : SPEventPropertiesBase
    {
        public SPWeb Web { get; internal set; }
        public Guid SiteId => Web.Site.ID;
        public Guid WebId => Web.ID;
        public string ServerRelativeUrl => Web.ServerRelativeUrl;
    }

    public abstract class SPEventReceiverBase
    {
        private bool _enabled = true;
        protected bool EventFiringEnabled { get => _enabled; set { _enabled = value; SPEventManager.FiringEnabled = value; } }
        protected void DisableEventFiring() { EventFiringEnabled = false; }
        protected void EnableEventFiring() { EventFiringEnabled = true; }
    }

    public class SPItemEventReceiver : SPEventReceiverBase
    {
        public virtual void ItemAdding(SPItemEventProperties properties) { }
        public virtual void ItemUpdating(SPItemEventProperties properties) { }
        public virtual void ItemDeleting(SPItemEventProperties properties) { }
        public virtual void ItemAdded(SPItemEventProperties properties) { }
        public virtual void ItemUpdated(SPItemEventProperties properties) { }
        public virtual void ItemDeleted(SPItemEventProperties properties) { }
    }

    public class SPListEventReceiver : SPEventReceiverBase
    {
        public virtual void ListDeleting(SPListEventProperties properties) { }
        public virtual void ListDeleted(SPListEventProperties properties) { }
    }

    public class SPWebEventReceiver : SPEventReceiverBase
    {
        public virtual void WebDeleting(SPWebEventProperties properties) { }
    }

    /// <summary>
    /// Calls the receivers registered on a list, as the host does: the "-ing" events before a change
    /// (a receiver may cancel it), the "-ed" events after. A receiver class is found by its name in
    /// its assembly among the loaded ones.
    /// </summary>
    public static class SPEventManager
    {
        [ThreadStatic] private static bool _disabled;
        internal static bool FiringEnabled { get => !_disabled; set => _disabled = !value; }

        internal static void SaveItem(SPListItem item, bool fire)
        {
            bool adding = item.ID == 0;
            var properties = new SPItemEventProperties { List = item.ParentList, ListItem = adding ? null : item, ListItemId = item.ID };
            foreach (var pair in item.Values) properties.AfterProperties[pair.Key] = pair.Value;
            if (fire && FiringEnabled)
            {
                Fire(item.ParentList, adding ? SPEventReceiverType.ItemAdding : SPEventReceiverType.ItemUpdating, properties);
                if (properties.Status != SPEventReceiverStatus.Continue)
                    throw new SPException(properties.ErrorMessage ?? "The change was cancelled by an event receiver.");
            }
            item.ParentList.Save(item);
            properties.ListItem = item; properties.ListItemId = item.ID;
            // The "-ed" receivers run synchronously on the saving thread before SaveItem returns;
            // in SharePoint these events are asynchronous by default unless the receiver is
            // registered as synchronous.
            if (fire && FiringEnabled)
                Fire(item.ParentList, adding ? SPEventReceiverType.ItemAdded : SPEventReceiverType.ItemUpdated, properties);
        }

        internal static void DeleteItem(SPListItem item, bool fire)
        {
            var properties = new SPItemEventProperties { List = item.ParentList, ListItem = item, ListItemId = item.ID };
            if (fire && FiringEnabled)
            {
                Fire(item.ParentList, SPEventReceiverType.ItemDeleting, properties);
                if (properties.Status != SPEventReceiverStatus.Continue)
                    throw new SPException(properties.ErrorMessage ?? "The deletion was cancelled by an event receiver.");
            }
            item.ParentList.Rows.Remove(item);
            properties.ListItem = null;
            if (fire && FiringEnabled) Fire(item.ParentList, SPEventReceiverType.ItemDeleted, properties);
        }

        public static void Fire(SPList list, SPEventReceiverType type, SPItemEventProperties properties)
        {
            foreach (SPEventReceiverDefinition definition in list.EventReceivers.Definitions.Where(d => d.Type == type).OrderBy(d => d.SequenceNumber).ToList())
            {
                var receiver = (SPItemEventReceiver)CreateReceiver(definition);
                properties.EventType = type; properties.ReceiverData = definition.Data;
                switch (type)
                {
                    case SPEventReceiverType.ItemAdding: receiver.ItemAdding(properties); break;
                    case SPEventReceiverType.ItemUpdating: receiver.ItemUpdating(properties); break;
                    case SPEventReceiverType.ItemDeleting: receiver.ItemDeleting(properties); break;
                    case SPEventReceiverType.ItemAdded: receiver.ItemAdded(properties); break;
                    case SPEventReceiverType.ItemUpdated: receiver.ItemUpdated(properties); break;
                    case SPEventReceiverType.ItemDeleted: receiver.ItemDeleted(properties); break;
                }
                if (properties.Status != SPEventReceiverStatus.Continue) return;
            }
        }

        private static object CreateReceiver(SPEventReceiverDefinition definition)
        {
            // Only the simple assembly name is matched, among assemblies already loaded, and a
            // null Assembly searches them all; SharePoint loads the receiver's assembly by its
            // full name.
            string assemblyName = definition.Assembly?.Split(',')[0].Trim();
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => assemblyName == null || a.GetName().Name == assemblyName)
                .Select(a => a.GetType(definition.Class, false)).FirstOrDefault(t => t != null);
            if (type == null) throw new SPException("Event receiver class '" + definition.Class + "' could not be loaded.");
            return Activator.CreateInstance(type);
        }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; internal set; }
        public SPFeatureDefinition Definition => Feature.Definition;
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureInstalled(SPFeatureReceiverProperties properties) { }
        public virtual void FeatureUninstalling(SPFeatureReceiverProperties properties) { }
    }

    public class SPFeature
    {
        public Guid DefinitionId => Definition.Id;
        public SPFeatureDefinition Definition { get; internal set; }
        public object Parent { get; internal set; }
        public Hashtable Properties { get; } = new Hashtable();
    }

    /// <summary>The features active on a site or web. Adding one runs the receiver its definition names.</summary>
    public class SPFeatureCollection : IEnumerable
    {
        private readonly List<SPFeature> _features = new List<SPFeature>();
        internal object Owner;
        public int Count => _features.Count;
        public SPFeature this[Guid featureId] => _features.FirstOrDefault(f => f.DefinitionId == featureId);

        public SPFeature Add(Guid featureId) => Add(featureId, false);

        public SPFeature Add(Guid featureId, bool force)
        {
            var existing = this[featureId];
            if (existing != null)
            {
                if (!force) throw new SPException("Feature '" + featureId + "' is already activated at scope.");
                // With force, an already active feature is returned as it is and FeatureActivated
                // is not run again; in SharePoint a forced add reactivates the feature and calls
                // its receiver again.
                return existing;
            }
            var definition = SPFarm.Local.FeatureDefinitions.FirstOrDefault(d => d.Id == featureId)
                ?? throw new SPException("Feature '" + featureId + "' is not installed in this farm, and cannot be added to this scope.");
            var feature = new SPFeature { Definition = definition, Parent = Owner };
            _features.Add(feature);
            definition.CreateReceiver()?.FeatureActivated(new SPFeatureReceiverProperties { Feature = feature });
            return feature;
        }

        public void Remove(Guid featureId) => Remove(featureId, false);

        /// <summary>
        /// The force flag is ignored here, so if FeatureDeactivating throws the feature stays
        /// active, whereas SharePoint's forced removal deactivates it despite such errors.
        /// </summary>
        public void Remove(Guid featureId, bool force)
        {
            var feature = this[featureId];
            if (feature == null) throw new SPException("Feature '" + featureId + "' is not activated at this scope.");
            feature.Definition.CreateReceiver()?.FeatureDeactivating(new SPFeatureReceiverProperties { Feature = feature });
            _features.Remove(feature);
        }

        public IEnumerator GetEnumerator() => _features.ToList().GetEnumerator();
    }
}
