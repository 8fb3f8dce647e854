/*
 * Handles properties that have options and whose value type is assignable to
 * ProviderChoiceViewModel, showing them in a ProviderChoiceComboBox built from the property.
 */
using System.Windows.Forms;
using Syrilix.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ProviderChoiceControlHandler: BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return property.Options.IsNullOrEmpty() == false && typeof(ProviderChoiceViewModel).IsAssignableFrom(typeof(T));
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new ProviderChoiceComboBox(((IProperty<ProviderChoiceViewModel>)property));
        }
    }
}
