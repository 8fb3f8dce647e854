/*
 * Presents appointment recurrence as a boolean IsRecurring property whose value true is
 * unsupported. Reading loads the Recurrence property and reports whether it is set. Writing false
 * is ignored, while writing true is passed to the base setter.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class IsRecurringProperty : UnsupportedProperty
	{
		public IsRecurringProperty(ExchangeVersion version)
			: base(version)
		{
		}

		public override string Name
		{
			get { return "IsRecurring"; }
		}

		public override Type DataType
		{
			get { return typeof(bool); }
		}

		public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
		{
			get { return new[] { AppointmentSchema.Recurrence }; }
		}

		protected override void SetValueInternal(ExchangeItem item, object value)
		{
			// value must be a boxed bool: another type throws InvalidCastException, and null
			// throws NullReferenceException.
			if (!(bool)value)
				return;
			base.SetValueInternal(item, value);
		}

		protected override IEnumerable<object> GetUnsupportedValues()
		{
			return new object[] { true };
		}

		protected override string GetReason()
		{
			return "Recurring events are currently not supported!";
		}

		protected override object GetValueInternal(ExchangeItem item)
		{
			// An appointment without a recurrence pattern reads as false.
			return item.GetValue("Recurrence") != null;
		}

		protected override Type GetItemType()
		{
			return typeof(Appointment);
		}
	}
}
