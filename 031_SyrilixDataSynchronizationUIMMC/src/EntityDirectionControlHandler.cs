/*
 * Shows an EntityDirection property as a label whose text is the property value. The binding's
 * Format event replaces three known values with descriptive text.
 */
using System.Windows.Forms;
using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class EntityDirectionControlHandler: BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(EntityDirection);
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            // DataSourceUpdateMode.Never, because a label only displays the value.
            var binding = new Binding("Text", property, "Value", false, DataSourceUpdateMode.Never);
            binding.Format -= binding_Format;
            binding.Format += binding_Format;

            return new Label() { DataBindings = { binding } };
        }

        void binding_Format(object sender, ConvertEventArgs e)
        {
            // Compares the value's text with the enum member names, and any other value keeps its
            // own string.
            if (e.Value.ToString() == nameof(EntityDirection.Bidirectional))
                e.Value = "Bi-Directional";
            else if (e.Value.ToString() == nameof(EntityDirection.Source))
                e.Value = "This is the entity that is read from.";
            else if (e.Value.ToString() == nameof(EntityDirection.Destination))
                e.Value = "This is the entity that is written to.";
        }
    }
}
