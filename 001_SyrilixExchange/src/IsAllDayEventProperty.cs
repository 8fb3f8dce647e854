/*
 * Marks IsAllDayEvent as an unsupported appointment field. Reading it works, but setting it to
 * true throws an UnsupportedFieldException with the reason given here.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class IsAllDayEventProperty : UnsupportedProperty
    {
        public IsAllDayEventProperty(ExchangeVersion version) : base(version)
        {
        }

        public override string Name
        {
            get { return "IsAllDayEvent"; }
        }

        public override Type DataType
        {
            get { return typeof (bool); }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            get { return new PropertyDefinition[] { AppointmentSchema.IsAllDayEvent }; }
        }

        protected override IEnumerable<object> GetUnsupportedValues()
        {
            // Only true is refused, so writing false passes through to the substituted property.
            return new object[] { true };
        }

        protected override string GetReason()
        {
            return "All day events are currently not supported!";
        }

        protected override Type GetItemType()
        {
            return typeof(Appointment);
        }
    }
}
