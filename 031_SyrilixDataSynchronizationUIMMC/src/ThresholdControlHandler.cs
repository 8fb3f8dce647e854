/*
 * Takes a property only when its name is MaximumConsecutiveErrors or DeletionProtectionThreshold
 * and its configuration has entries named MaxValue, MinValue and DisabledValue. It shows the
 * property in a ThresholdControl that is bound to the property through its own Bind method.
 */
using System.Linq;
using System.Windows.Forms;
using Syrilix.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ThresholdControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return property.Configuration.IsNullOrEmpty() == false
                   && property.Configuration.Any(x => x.DisplayName == "MaxValue")
                   && property.Configuration.Any(x => x.DisplayName == "MinValue")
                   && property.Configuration.Any(x => x.DisplayName == "DisabledValue")
                   && (property.Name == "MaximumConsecutiveErrors" || property.Name == "DeletionProtectionThreshold");
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            var thresholdControl = new ThresholdControl();
            thresholdControl.Bind(property);

            return thresholdControl;
        }
    }
}
