/*
 * Shows a property that has a list of options in a drop-down-only combo box and keeps the
 * selection and the property value in step in both directions. The options are loaded once the
 * combo box gets a parent. They are loaded again whenever the property reports a change to
 * Options.
 */
using System;
using Syrilix.UI.Common;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ChoiceControlHandler : BaseControlFactoryHandler
    {
        public override bool CanHandle<T>(IProperty<T> property)
        {
            return property.Options.IsNullOrEmpty() == false;
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            var comboBox = new ComboBox()
            {
                DropDownStyle = ComboBoxStyle.DropDownList
            };

            // Until the combo box has a parent, no options are loaded, so changes from either side
            // are ignored.
            var bindingInitialized = false;
            comboBox.ParentChanged += (sender, args) =>
            {
                Bind(property, comboBox);
                bindingInitialized = true;
            };

            // Flag shared by both event handlers, so a change pushed from one side is not echoed
            // back by the other.
            var bindingEventActive = false;

            comboBox.SelectedValueChanged += (s, e) =>
            {
                if (bindingEventActive || !bindingInitialized)
                    return;

                // The property is assigned only when the selection really differs from its current
                // value.
                if (object.Equals(property.Value, comboBox.SelectedValue))
                    return;

                bindingEventActive = true;
                try
                {
                    var selectedValue = comboBox.SelectedValue;

                    // A cleared selection writes default(T), e.g. null for a reference type or 0
                    // for an int.
                    if (selectedValue == null)
                        property.Value = default(T);
                    else
                        property.Value = (T)(selectedValue);
                }
                finally
                {
                    bindingEventActive = false;
                }
            };

            property.PropertyChanged += (s, e) =>
            {
                if (bindingEventActive || !bindingInitialized)
                    return;

                bindingEventActive = true;
                try
                {
                    // A new options list reloads the data source, and Bind then restores the
                    // selection from the current value.
                    if (e.PropertyName == nameof(IProperty<T>.Options))
                        Bind(property, comboBox);

                    if (e.PropertyName != nameof(IProperty<T>.Value))
                        return;

                    comboBox.SelectedItem = property.Options.FirstOrDefault(x => AreEqual(x.Value, property.Value));
                }
                finally
                {
                    bindingEventActive = false;
                }
            };

            return comboBox;
        }

        /// <summary>
        /// Reloads the options into the combo box and reselects the option matching the value. The
        /// value is captured before the data source is reset, so the reselection uses the value the
        /// property held beforehand. Clearing DataSource first forces a full reload.
        /// </summary>
        static void Bind<T>(IProperty<T> property, ComboBox comboBox)
        {
            var currentValue = property.Value;

            comboBox.DataSource = null;
            comboBox.DataSource = property.Options;
            comboBox.DisplayMember = "DisplayName";
            comboBox.ValueMember = "Value";
            comboBox.SelectedItem = property.Options.FirstOrDefault(x => AreEqual(x.Value, currentValue));
        }

        /// <summary>
        /// Equality that allows null: two nulls are equal, and null against a non-null value is
        /// not.
        /// </summary>
        static bool AreEqual(object value1, object value2)
        {
            if (value1 == null)
                return value2 == null;

            return value1.Equals(value2);
        }


    }
}
