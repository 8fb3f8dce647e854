/*
 * Describes one EWS item class T for the property layer. A PropertyManager is built on first use
 * from the static fields of T's schema plus any virtual properties, for the service's requested
 * version. Lookups by name for getting, setting and dirty checks go through that manager.
 * Subclasses can override the mandatory properties, the schema, the virtual properties, and how
 * items are created, saved and updated.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Reflection;

namespace Syrilix.Exchange
{
	/// <summary>
	/// Defines what properties of an item are mandatory and provides access to the schema.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	internal class ExchangeItemTypeDefinition<T> : IExchangeItemTypeDefinition
		where T : Item
	{
		private readonly ExchangeAccess _service;
		/// <summary>
		/// Null until PropertyManager is first read, and cached from then on.
		/// </summary>
		private PropertyManager<T> _propertyManager;

		public ExchangeItemTypeDefinition(ExchangeAccess service, ItemType itemType)
		{
			_service = service;
			ItemType = itemType;
		}

		public IEnumerable<ExchangePropertyDefinition> AvailableProperties
		{
			get
			{
				return PropertyManager;
			}
		}

		public virtual IEnumerable<string> MandatoryProperties
		{
			// A new empty list on each call; subclasses supply their own.
			get { return new List<string>(); }
		}

		public ItemType ItemType { get; private set; }

		private PropertyManager<T> PropertyManager
		{
			get
			{
				if (_propertyManager != null)
				{
					return _propertyManager;
				}
				// Built once, so the schema and server version are fixed at first use.
				_propertyManager = new PropertyManager<T>(GetSchema(), GetVirtualProperties(), _service.RequestedServerVersion);
				return _propertyManager;
			}
		}

		protected virtual IEnumerable<PropertyDefinitionBase> GetSchema()
		{
			// Creates a throwaway item only to reach its Schema object; every static field of that
			// schema's type is read and cast to a property definition.
			var newItem = (ServiceObject)CreateNew();
			var staticFields = FastReflection.Reflect(newItem.Schema.GetType()).StaticFields;
			IEnumerable<PropertyDefinitionBase> schema = staticFields.Select(x => x.GetValue())
				.Cast<PropertyDefinitionBase>();
			return schema;
		}

		public virtual Item CreateNew()
		{
			return _service.CreateNewItem<T>();
		}

		protected virtual IEnumerable<ExchangePropertyDefinition> GetVirtualProperties()
		{
			return new ExchangePropertyDefinition[0];
		}

		public virtual void SetPropertyValue(ExchangeItem item, string name, object value)
		{
			PropertyManager[name].SetValue(item, value);
		}

		public virtual object GetPropertyValue(ExchangeItem item, string name)
		{
			return PropertyManager[name].GetValue(item);
		}

		public bool IsPropertyDirty(ExchangeItem item, string name)
		{
			return PropertyManager[name].IsDirty(item);
		}

		public IEnumerable<ExchangePropertyDefinition> GetProperties(IEnumerable<string> propertyNames)
		{
			return PropertyManager.GetProperties(propertyNames);
		}

		public bool IsOfType(Item item)
		{
			return item is T;
		}

		public virtual void Save(FolderId folderId, Item item)
		{
			item.Save(folderId);
		}

		public virtual void Update(Item item)
		{
			// AutoResolve lets the update go through when the server copy has changed since the
			// item was loaded.
			item.Update(ConflictResolutionMode.AutoResolve);
		}

		public override string ToString()
		{
			// Returns the item class name, such as "Appointment".
			return typeof(T).Name;
		}
	}
}
