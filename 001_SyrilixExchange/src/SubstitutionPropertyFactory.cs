/*
 * Holds one prototype per substitution kind, all built with the same Exchange version, and matches
 * a property against them for the item type fixed at construction. Call HasSubstitute before
 * GetSubstitute, because First throws when no prototype matches. When several match, list order
 * decides which one is used.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Reflection;

namespace Syrilix.Exchange
{
    internal class SubstitutionPropertyFactory
    {
        private readonly List<SubstitutionProperty> _substitutionProperties = new List<SubstitutionProperty>();
        private readonly System.Type _itemType;

        public SubstitutionPropertyFactory(ExchangeVersion version, System.Type itemType)
        {
            _itemType = itemType;
            _substitutionProperties.Add(new IsRecurringProperty(version));
            _substitutionProperties.Add(new IsAllDayEventProperty(version));
            _substitutionProperties.Add(new DurationProperty(version));
            _substitutionProperties.Add(new TextBodyProperty(version));
        }

        public bool HasSubstitute(IProperty property)
        {
            return _substitutionProperties.Any(x => x.IsSubstituteFor(property, _itemType));
        }

        public ExchangePropertyDefinition GetSubstitute(IProperty property)
        {
            // Returns a new bound clone each time, so the shared prototype is never tied to a
            // property.
            return _substitutionProperties.First(x => x.IsSubstituteFor(property, _itemType)).CreateInstance(property);
        }
    }
}
