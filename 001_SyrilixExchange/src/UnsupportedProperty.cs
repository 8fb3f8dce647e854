/*
 * Base class for substitute fields that refuse certain values on write and give a reason. Refused
 * values raise an UnsupportedFieldException, and any other value is passed through to the
 * substituted property.
 */
using System.Linq;
using Syrilix.Common;
using Microsoft.Exchange.WebServices.Data;
using System.Collections.Generic;

namespace Syrilix.Exchange
{
    internal abstract class UnsupportedProperty : SubstitutionProperty
    {
        protected abstract string GetReason();

        protected UnsupportedProperty(ExchangeVersion version) : base(version)
        {
        }

        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            var data = GetUnsupportedValues().ToArray();

            // An empty list of unsupported values means every write is refused. Otherwise only the
            // listed values are refused, matched with Contains, which uses Equals on the boxed
            // values.
            if (!data.Any() || data.Contains(value))
            {
                throw ErrorHandling.CreateException<UnsupportedFieldException>("The field '{0}' cannot be set to '{1}': {2}", Name, value, GetReason());
            }

            base.SetValueInternal(item, value);
        }

        protected virtual IEnumerable<object> GetUnsupportedValues()
        {
            return new object[] {};
        }
    }
}
