/*
 * Substitution property that rejects writes to a field the server does not support, reporting the
 * subclass's reason in an UnsupportedFieldException; reads are unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syrilix.Common;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal abstract class UnsupportedProperty : SubstitutionProperty
    {
        protected UnsupportedProperty(ExchangeVersion version) : base(version)
        {
        }

       protected override void SetValueInternal(ExchangeItem item, object value)
        {
            var unsupportedValues = GetUnsupportedValues().ToArray();
            
            // With the default empty list, every value is rejected; a subclass that lists values
            // rejects only those and lets the others through.
            if (!unsupportedValues.Any() || unsupportedValues.Contains(value))
                throw ErrorHandling.CreateException<UnsupportedFieldException>(
                    "The field '{0}' cannot be set to '{1}': {2}", Name, value, GetReason());

            base.SetValueInternal(item, value);
        }

        protected abstract string GetReason();

        protected virtual IEnumerable<object> GetUnsupportedValues()
        {
            return new object[] {};
        }
    }
}
