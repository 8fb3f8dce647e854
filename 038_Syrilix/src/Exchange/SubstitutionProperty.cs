/*
 * Base for prototype definitions that stand in for a reflected property. A prototype decides
 * whether it applies to a given property, item type and Exchange version, and CreateInstance
 * returns a clone bound to that property. Reads and writes on the clone pass straight to the item
 * through the bound property.
 */
using System;
using System.Linq;
using Syrilix.Common;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal abstract class SubstitutionProperty : ExchangePropertyDefinition
    {
        private readonly ExchangeVersion _version;
        /// <summary>
        /// Null on prototypes and set only on clones made by CreateInstance, which the value
        /// accessors depend on.
        /// </summary>
        private Reflection.IProperty _substitutedProperty;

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

        public bool IsSubstituteFor(Reflection.IProperty property, Type itemType)
        {
            // All three conditions must hold. A single schema property to load that is newer than
            // the configured version rules the substitute out.
            return
                GetItemType().IsAssignableFrom(itemType) &&
                Name.Equals(property.Name, StringComparison.InvariantCultureIgnoreCase) &&
                PropertiesToLoad.All(x => x.Version <= _version);
        }

        protected virtual Type GetItemType()
        {
            return typeof(Item);
        }

        public SubstitutionProperty CreateInstance(Reflection.IProperty property)
        {
            // MemberwiseClone is shallow, so the clone keeps the prototype's version while the
            // prototype itself stays unbound.
            var substitution = (SubstitutionProperty)MemberwiseClone();
            substitution._substitutedProperty = property;

            return substitution;
        }
    }
}
