/*
 * Supplies a locked drop-down for properties holding an enum value: one entry per enum name, with
 * the selection bound two-way to the property's Value.
 */
using System;
using Syrilix.UI.Common;
using System.Linq;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class EnumControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            // A null value has no runtime type to inspect, so such properties are left to other
            // handlers.
            if (property.Value == null)
                return false;
            
            return property.Value.GetType().IsEnum;
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            var comboBox = new global::System.Windows.Forms.ComboBox();

            // DropDownList stops free-text entry, so only enum members can be chosen.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.DisplayMember = "DisplayName";
            comboBox.ValueMember = "Value";

            comboBox.SelectedValue = property.Value.ToString();

            // OnPropertyChanged writes each selection change straight back to the property.
            var valueBind = new Binding("SelectedValue", property, "Value", true, DataSourceUpdateMode.OnPropertyChanged);
            comboBox.DataBindings.Add(valueBind);
            // Each name is parsed back to its enum member, pairing the shown name with the typed
            // value.
            comboBox.DataSource = Enum.GetNames(property.Value.GetType()).Select(item => new Option<Enum> { DisplayName = item, Value = (Enum)Enum.Parse(property.Value.GetType(), item) }).ToArray();
            return comboBox;
        }
    }
}
