/*
 * Control factory handler for bool properties. It accepts only properties whose type argument is
 * exactly bool and creates a check box whose Checked state is bound to the property's Value. That
 * binding updates the property as soon as the check state changes, without waiting for focus to
 * leave the control.
 */
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class SwitchControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return typeof(T) == typeof(bool);
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            return new CheckBox
                       {
                           DataBindings =
                               {
                                   {
                                       "Checked",
                                       property,
                                       "Value",
                                       false,
                                       DataSourceUpdateMode.OnPropertyChanged
                                   }
                               }
                       };
        }
    }
}
