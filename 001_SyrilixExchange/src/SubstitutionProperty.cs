/*
 * Lets one property stand in for another on an Exchange item, forwarding reads and writes to the
 * property held in _substitutedProperty. Prototypes carry only a version, and they reach a real
 * property only after CreateInstance clones one and binds it. IsSubstituteFor accepts a property
 * when the item type fits, the names match without regard to case, and every property to load
 * exists at the configured version.
 */
using System;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Common;
using Syrilix.Reflection;

namespace Syrilix.Exchange
{
    internal abstract class SubstitutionProperty : ExchangePropertyDefinition
    {
        private readonly ExchangeVersion _version;
        private IProperty _substitutedProperty;

        protected SubstitutionProperty(ExchangeVersion version)
        {
            _version = version;
        }

        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            item.SetValue(_substitutedProperty, value);
        }

        protected override object GetValueInternal(ExchangeItem item)
        {
            return item.GetValue(_substitutedProperty);
        }

        public bool IsSubstituteFor(IProperty property, Type itemType)
        {
            // Example: a substitute whose PropertiesToLoad include one newer than _version is
            // rejected even when its name matches.
            return GetItemType().IsAssignableFrom(itemType) && Name.Equals(property.Name, StringComparison.InvariantCultureIgnoreCase) && PropertiesToLoad.All(x => x.Version <= _version);
        }

        protected virtual Type GetItemType()
        {
            return typeof(Item);
        }

        public SubstitutionProperty CreateInstance(IProperty property)
        {
            // MemberwiseClone is shallow, so each clone keeps the prototype's _version, and the
            // prototype itself stays unbound.
            var clone = (SubstitutionProperty)MemberwiseClone();
            clone._substitutedProperty = property;
            return clone;
        }
    }
}
