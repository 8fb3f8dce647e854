/*
 * Shows read-only string properties that have no options as a label 80 pixels high, with its Text
 * bound to the property's Value.
 */
using Syrilix.UI.Common;
using System.Windows.Forms;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ReadOnlyTextControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(string) 
                && property.Options.IsNullOrEmpty() 
                && property.IsReadOnly;
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new Label() 
            { 
                Height = 80,
                DataBindings = { { "Text", property, "Value" } } 
            };
        }
    }
}
