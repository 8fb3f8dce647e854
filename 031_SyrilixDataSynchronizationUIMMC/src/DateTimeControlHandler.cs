/*
 * Shows DateTime properties in a DateTimePicker that uses the full date-and-time pattern of the
 * current thread's culture and writes each change straight back to the property's Value.
 */
using Syrilix.UI.Common;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class DateTimeControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(DateTime);
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
			return new DateTimePicker
			{
				Format = DateTimePickerFormat.Custom,
				CustomFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.FullDateTimePattern,
				DataBindings =
				{
					{"Value", property, "Value", false, DataSourceUpdateMode.OnPropertyChanged}
				}
			};

		}
    }
}
