/*
 * An ExchangePropertyDefinition backed by a reflected IProperty. The name, data type and read-only
 * flag come from that property, while the EWS definitions to load and the public flag are fixed at
 * construction. Values are read and written through ExchangeItem.GetValue and SetValue, using the
 * IProperty.
 */
using System;
using Syrilix.Reflection;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class ReflectionExchangePropertyDefinition : ExchangePropertyDefinition
	{
		private readonly IProperty _property;
		/// <summary>
		/// The EWS schema definitions that must be requested before this property's value is
		/// available on an item.
		/// </summary>
		private readonly IEnumerable<PropertyDefinitionBase> _propertiesToLoad;
		private readonly bool _isPublic;

		public ReflectionExchangePropertyDefinition(IProperty property,
			IEnumerable<PropertyDefinitionBase> propertiesToLoad,
			bool isPublic)
		{
			_property = property;
			_propertiesToLoad = propertiesToLoad;
			_isPublic = isPublic;
		}

		public override string Name
		{
			get { return _property.Name; }
		}

		public override Type DataType
		{
			get { return _property.DataType; }
		}

		public override bool ReadOnly
		{
			get { return _property.ReadOnly; }
		}

		public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
		{
			get { return _propertiesToLoad; }
		}

		public override bool IsPublic
		{
			get { return _isPublic; }
		}

		protected override object GetValueInternal(ExchangeItem item)
		{
			return item.GetValue(_property);
		}

		protected override void SetValueInternal(ExchangeItem item, object value)
		{
			item.SetValue(_property, value);
		}

		/// <summary>
		/// Returns only the property name, which keeps log output and debugger views short.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
