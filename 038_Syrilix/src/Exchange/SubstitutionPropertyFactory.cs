/*
 * Holds one prototype of each of four substitutions for a given version and item type. It reports
 * whether a reflected property has a substitute and hands out a bound clone of the first matching
 * prototype.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Exchange
{
    internal class SubstitutionPropertyFactory
    {
        private readonly List<SubstitutionProperty> _substitutionProperties = new List<SubstitutionProperty>();
        private readonly System.Type _itemType;

        public SubstitutionPropertyFactory(
            Microsoft.Exchange.WebServices.Data.ExchangeVersion version, System.Type itemType)
        {
            _itemType = itemType;
            _substitutionProperties.Add(new IsRecurringProperty(version));
            _substitutionProperties.Add(new IsAllDayEventProperty(version));
            _substitutionProperties.Add(new DurationProperty(version));
            _substitutionProperties.Add(new TextBodyProperty(version));
        }

        public bool HasSubstitute(Reflection.IProperty property)
        {
            return _substitutionProperties.Any(x => x.IsSubstituteFor(property, _itemType));
        }

        public ExchangePropertyDefinition GetSubstitute(Reflection.IProperty property)
        {
            // First throws when nothing matches, so check HasSubstitute beforehand. List order
            // decides which prototype wins if several match, and each call returns a new clone.
            return _substitutionProperties.First(x => x.IsSubstituteFor(property, _itemType)).CreateInstance(property);
        }
    }
}
