/*
 * Control factory handler for SynchronizationDirection properties. It creates a
 * SynchronizationDirectionControl whose SynchronizationDirection property is bound to the
 * property's Value, writing each change back immediately.
 */
using System.Windows.Forms;

using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class SynchronizationDirectionControlHandler : BaseControlFactoryHandler
    {

        /// <summary>
        /// Only an exact type match is accepted.
        /// </summary>
        public override bool CanHandle<T>(IProperty<T> property) => 
            typeof(T) == typeof(SynchronizationDirection);

        protected override Control InternalCreateControl<T>(IProperty<T> property) =>
            new SynchronizationDirectionControl
            {
                DataBindings =
                {
                    {
                        "SynchronizationDirection",
                        property,
                        "Value",
                        false,
                        DataSourceUpdateMode.OnPropertyChanged
                    }
                }
            };
    }
}
