/*
 * Handles properties of type ConnectionTypeDescription by showing them in a ConnectionTypeControl.
 * Its ConnectionTypeDescription is bound two-way to the property's Value, and each change is
 * written back as soon as the control's property changes.
 */
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ConnectionTypeControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(ConnectionTypeDescription);
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new ConnectionTypeControl()
            {
                DataBindings =
                {
                    { "ConnectionTypeDescription", property, "Value", false, DataSourceUpdateMode.OnPropertyChanged }
                }
            };
        }
    }
}
