/*
 * Control factory handler for TimeSpan properties. It creates an IntervalControl whose Interval
 * property is bound to the property's Value, writing each change back immediately.
 */
using System;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class TimeSpanControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property) => typeof (T) == typeof(TimeSpan);

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new IntervalControl
            {
                DataBindings =
                {
                    { "Interval", property,
                    "Value", false, DataSourceUpdateMode.OnPropertyChanged
                    }
                }
            };
        }
    }
}
