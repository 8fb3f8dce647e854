/*
 * Handles properties of type PopupDescription by showing them in a MetadataPopupControl, which is
 * built from the property itself rather than from its value.
 */
using System.Windows.Forms;
using Syrilix.Data.Synchronization.UI;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class TextPopupHandler: BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(PopupDescription);
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
           return new MetadataPopupControl(property as IProperty<PopupDescription>);

        }
    }
}
