/*
 * Presents an appointment's recurrence as a boolean IsRecurring field. Reading it reports whether
 * a Recurrence value exists. Writing false does nothing, and writing true is refused as
 * unsupported.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Common;

namespace Syrilix.Exchange
{
    internal class IsRecurringProperty : UnsupportedProperty
    {
        public IsRecurringProperty(ExchangeVersion version) : base(version)
        {
        }

        public override string Name
        {
            get { return "IsRecurring"; }
        }

        public override Type DataType
        {
            get { return typeof (bool); }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            get { return new PropertyDefinition[] { AppointmentSchema.Recurrence }; }
        }

        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            // False is dropped before the base check, so it never reaches the substituted
            // property.
            if (!(bool) value)
            {
                return;
            }

            // Only true gets here, and the base class throws for it because true is listed as
            // unsupported.
            base.SetValueInternal(item, value);
        }

        protected override IEnumerable<object> GetUnsupportedValues()
        {
            return new object[] {true};
        }

        protected override string GetReason()
        {
            return "Recurring events are currently not supported!";
        }

        protected override object GetValueInternal(ExchangeItem item)
        {
            // The result is computed from the Recurrence value instead of being read from the
            // substituted property.
            return item.GetValue("Recurrence") != null;
        }

        protected override Type GetItemType()
        {
            return typeof (Appointment);
        }
    }
}
