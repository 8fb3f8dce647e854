/*
 * Defines how calendar appointments are created, saved and updated through the EWS managed API. A
 * new appointment starts with no reminder, no response request and the local start time zone.
 * Saves and updates send no invitations or cancellations. Items that are not appointments go to
 * the base implementation. Recurrence settings are exposed as extra virtual string and int
 * properties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class AppointmentDefinition<T> : ExchangeItemTypeDefinition<T> where T : Item
	{
		private readonly ExchangeService _service;

		public AppointmentDefinition(ExchangeService service)
			: base(service, ItemType.Calendar)
		{
			_service = service;
		}

		public override Item CreateNew()
		{
			var item = new Appointment(_service);
			item.IsReminderSet = false;
			item.ConferenceType = 0;
			item.IsResponseRequested = false;
			item.StartTimeZone = TimeZoneInfo.Local;
			return item;
		}

		public override IEnumerable<string> MandatoryProperties
		{
			// StartTimeZone is listed as mandatory; Update fills it in when it is missing.
			get { return new List<string> { "StartTimeZone" }; }
		}

		protected override IEnumerable<ExchangePropertyDefinition> GetVirtualProperties()
		{
			return new[] {
				new RecurrenceExchangePropertyDefinition("RecurrenceEnd", typeof(string)),
				new RecurrenceExchangePropertyDefinition("RecurrenceFirstDayOfWeek", typeof(string)),
				new RecurrenceExchangePropertyDefinition("RecurrencePattern", typeof(string)),
				new RecurrenceExchangePropertyDefinition("RecurrenceDays", typeof(string)),
				new RecurrenceExchangePropertyDefinition("RecurrenceInterval", typeof(int))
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
			if (appointment.StartTimeZone == null)
				appointment.StartTimeZone = TimeZoneInfo.FindSystemTimeZoneById(appointment.TimeZone);
			// AutoResolve lets the server settle conflicting changes instead of failing the
			// update.
			appointment.Update(ConflictResolutionMode.AutoResolve, SendInvitationsOrCancellationsMode.SendToNone);
		}
	}
}
