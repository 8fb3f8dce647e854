/*
 * Edits the property whose display name is "Disable Operations" with three check boxes for delete,
 * update and insert. The property stores the checked words as one comma-separated string. Checking
 * a box rebuilds the string, and a property change reads the string back into the boxes. Both
 * directions run through FlowControl.NoRecursion with the same _eventsDisabled flag.
 */
using Syrilix.UI.Common;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class DisabledOperationsControlHandler: BaseControlFactoryHandler
    {
        IProperty<string> _property;
        bool _eventsDisabled;
        CheckBox _deleteCheckbox;
        CheckBox _insertCheckbox;
        CheckBox _updateCheckbox;

        public override bool CanHandle<T>(IProperty<T> property)
        {
            return property.DisplayName == "Disable Operations";
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            // Precondition: the property's value type is string, although CanHandle checks only
            // the display name.
            _property = (IProperty<string>) property;

            var panel = new Panel { Height = 70, Dock = DockStyle.Fill };

            _deleteCheckbox = new CheckBox {Text = "Disable Delete", Dock = DockStyle.Top};
            _updateCheckbox = new CheckBox { Text = "Disable Update", Dock = DockStyle.Top };
            _insertCheckbox = new CheckBox { Text = "Disable Insert", Dock = DockStyle.Top };
            panel.Controls.Add(_insertCheckbox);
            panel.Controls.Add(_updateCheckbox);
            panel.Controls.Add(_deleteCheckbox);

            // The boxes are set from the current value before their CheckedChanged handlers are
            // attached, so this initial load does not write back to the property.
            _property.PropertyChanged += OnPropertyChanged;
            SetCheckBoxes(_property.Value);

            _deleteCheckbox.CheckedChanged += Checkbox_CheckedChanged;
            _updateCheckbox.CheckedChanged += Checkbox_CheckedChanged;
            _insertCheckbox.CheckedChanged += Checkbox_CheckedChanged;

            return panel;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            FlowControl.NoRecursion(ref _eventsDisabled, () => SetCheckBoxes(_property.Value));
        }

        private void Checkbox_CheckedChanged(object sender, global::System.EventArgs e)
        {
            FlowControl.NoRecursion(ref _eventsDisabled, GetCheckboxes);
        }

        private void GetCheckboxes()
        {
            // Gives "delete,insert" when delete and insert are checked. The trailing comma is
            // trimmed, so update alone gives "update", and no checked box gives an empty string.
            var sb = new StringBuilder();
            if (_deleteCheckbox.Checked)
            {
                sb.Append("delete,");
            }
            if (_updateCheckbox.Checked)
            {
                sb.Append("update,");
            }
            if (_insertCheckbox.Checked)
            {
                sb.Append("insert");
            }            
           
            _property.Value = sb.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Matching is by substring, so the order and separators of the words in the stored string
        /// make no difference.
        /// </summary>
        private void SetCheckBoxes(string value)
        {
            _deleteCheckbox.Checked = value.Contains("delete");
            _updateCheckbox.Checked = value.Contains("update");
            _insertCheckbox.Checked = value.Contains("insert");
        }
    }
}
