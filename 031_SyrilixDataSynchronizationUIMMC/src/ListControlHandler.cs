/*
 * Handles properties that are an IProperty<EditableList> and shows them in an EditableListControl
 * built from that property.
 */
using Syrilix.UI.Common;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ListControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return property is IProperty<EditableList>;
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new EditableListControl(property as IProperty<EditableList>);
        }
    }
}
