/*
 * Adapts calendar appointments to the generic Exchange item handling by overriding how they are
 * created, saved and updated, and which extra properties they expose. Saves and updates of real
 * appointments send no meeting invitations or cancellations. Other item types passed in fall back
 * to the base behaviour. StartTimeZone is always requested so that an update can check whether a
 * start time zone is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class AppointmentDefinition<T> : ExchangeItemTypeDefinition<T> where T : Item
    {
        private readonly ExchangeAccess _service;

        public AppointmentDefinition(ExchangeAccess service) : base(service, ItemType.Calendar)
        {
            _service = service;
        }

        public override Item CreateNew()
        {
            return _service.CreateAppointment(false, 0, false, TimeZoneInfo.Local);
        }

        /// <summary>
        /// PropertyLoader.GetPropertySet adds these names to every requested field list, so the
        /// start time zone is loaded even when the caller did not ask for it.
        /// </summary>
        public override IEnumerable<string> MandatoryProperties
        {
            get { return new List<string>() { "StartTimeZone" }; }
        }

        /// <summary>
        /// Recurrence details are exposed as extra named fields, each backed by a
        /// RecurrenceExchangePropertyDefinition, alongside the item's own properties.
        /// </summary>
        protected override IEnumerable<ExchangePropertyDefinition> GetVirtualProperties()
        {
            return new ExchangePropertyDefinition[]
            {
                new RecurrenceExchangePropertyDefinition("RecurrenceEnd", typeof (string)),
                new RecurrenceExchangePropertyDefinition("RecurrenceFirstDayOfWeek", typeof (string)),
                new RecurrenceExchangePropertyDefinition("RecurrencePattern", typeof (string)),
                new RecurrenceExchangePropertyDefinition("RecurrenceDays", typeof (string)),
                new RecurrenceExchangePropertyDefinition("RecurrenceInterval", typeof (int))
            };
        }

        public override void Save(FolderId folderId, Item item)
        {
            var appointment = item as Appointment;
            if (appointment == null)
            {
                base.Save(folderId, item);
                return;
            }
            // SendToNone keeps a save from emailing invitations to the attendees.
            appointment.Save(folderId, SendInvitationsMode.SendToNone);
        }

        public override void Update(Item item)
        {
            var appointment = item as Appointment;
            if (appointment == null)
            {
                base.Update(item);
                return;
            }

            // Only an appointment with no loaded StartTimeZone is given one. The zone comes from
            // its TimeZone id through FindSystemTimeZoneById, which throws
            // TimeZoneNotFoundException for an id the system does not know.
            if (appointment.StartTimeZone == null)
            {
                appointment.StartTimeZone = TimeZoneInfo.FindSystemTimeZoneById(appointment.TimeZone);
            }

            // AutoResolve lets the server settle conflicting changes, and SendToNone suppresses
            // update or cancellation mails.
            appointment.Update(ConflictResolutionMode.AutoResolve, SendInvitationsOrCancellationsMode.SendToNone);
        }
    }
}
