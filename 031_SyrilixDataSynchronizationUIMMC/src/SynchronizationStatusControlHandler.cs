/*
 * Handles properties of type SynchronizationStatusViewModel by passing the property's current
 * value to a new SynchronizationStatusControl. No binding to the property is set up here.
 */
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class SynchronizationStatusControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(SynchronizationStatusViewModel);
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new SynchronizationStatusControl(property.Value as SynchronizationStatusViewModel);
        }
    }
}
