/*
 * Exposes an appointment's length as a TimeSpan field named "Duration". A value written to it is
 * not stored directly; just before the item is saved it is turned into an End time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class DurationProperty : SubstitutionProperty
    {
        public DurationProperty(ExchangeVersion version) : base(version)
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
            // End is loaded together with Duration because the save step writes the end time.
            get { return new PropertyDefinition[] { AppointmentSchema.Duration, AppointmentSchema.End }; }
        }

        /// <summary>
        /// Left empty on purpose, so the value is not written when set; OnBeforeItemSave uses it
        /// instead.
        /// </summary>
        protected override void SetValueInternal(ExchangeItem item, object value)
        {
        }

        protected override Type GetItemType()
        {
            return typeof (Appointment);
        }

        /// <summary>
        /// End is computed as Start plus the duration. For example, Start 09:00 with a duration of
        /// 1:30 gives End 10:30.
        /// </summary>
        protected override void OnBeforeItemSave(ExchangeItem item, object value)
        {
            var begin = (DateTime) item.GetValue("Start");
            var duration = (TimeSpan) value;

            item.SetValue("End", begin + duration);
        }
    }
}
