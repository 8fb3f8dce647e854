/*
 * Describes an appointment's IsAllDayEvent flag as an unsupported boolean property. It loads
 * AppointmentSchema.IsAllDayEvent, lists true as the unsupported value, and supplies a reason
 * string for it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class IsAllDayEventProperty : UnsupportedProperty
	{
		public IsAllDayEventProperty(ExchangeVersion version)
			: base(version)
		{
		}

		public override string Name
		{
			get { return "IsAllDayEvent"; }
		}

		public override Type DataType
		{
			get { return typeof(bool); }
		}

		public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
		{
			get { return new PropertyDefinition[] { AppointmentSchema.IsAllDayEvent }; }
		}

		protected override IEnumerable<object> GetUnsupportedValues()
		{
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
