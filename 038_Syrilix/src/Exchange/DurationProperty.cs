/*
 * Exposes an appointment's duration as a writable TimeSpan substitution property. Reading loads
 * both Duration and End from the server. A written value is not stored directly; it becomes a new
 * End time just before the item is saved.
 */
using System;
using System.Collections.Generic;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class DurationProperty : SubstitutionProperty
    {
        public DurationProperty(ExchangeVersion version)
            : base(version)
        {
            IsCached = true;
        }

        public override string Name
        {
            get { return "Duration"; }
        }

        public override Type DataType
        {
            get { return typeof(TimeSpan); }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            get
            {
                return new PropertyDefinition[]
                {
                    AppointmentSchema.Duration,
                    AppointmentSchema.End
                };
            }
        }

        /// <summary>
        /// Left empty so the value is not written through the substituted property; it takes effect
        /// only in OnBeforeItemSave.
        /// </summary>
        protected override void SetValueInternal(ExchangeItem item, object value)
        {
        }

        protected override Type GetItemType()
        {
            return typeof(Appointment);
        }

        protected override void OnBeforeItemSave(ExchangeItem item, object value)
        {
            DateTime startTime = (DateTime)item.GetValue("Start");
            var duration = (TimeSpan)value;

            // End is derived from the item's current Start, e.g. Start 09:00 plus a duration of
            // 1:30 sets End to 10:30.
            item.SetValue("End", startTime + duration);
        }
    }
}
