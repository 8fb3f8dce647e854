using System.Linq;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// One row of the mapping table: the left and the right field to pick, and a link that deletes the row.
    /// </summary>
    public class MappingEntryControl : UserControl
    {
        private readonly ComboBox _left = new ComboBox { Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _right = new ComboBox { Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly LinkLabel _delete = new LinkLabel { AutoSize = true };

        public MappingEntryControl(MappingEntryViewModel viewModel)
        {
            ViewModel = viewModel;
            Height = 28;
            var row = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            row.Controls.Add(_left);
            row.Controls.Add(_right);
            row.Controls.Add(_delete);
            Controls.Add(row);

            Fill(_left, viewModel.LeftAvailableFields.Select(field => field.Name), viewModel.LeftField);
            Fill(_right, viewModel.RightAvailableFields.Select(field => field.Name), viewModel.RightField);
            _left.SelectedIndexChanged += (sender, e) => ViewModel.LeftField = (string)_left.SelectedItem;
            _right.SelectedIndexChanged += (sender, e) => ViewModel.RightField = (string)_right.SelectedItem;

            _left.Enabled = _right.Enabled = viewModel.IsEditable && viewModel.IsEnabled.Value;
            viewModel.IsEnabled.PropertyChanged += (sender, e) => _left.Enabled = _right.Enabled = ViewModel.IsEditable && ViewModel.IsEnabled.Value;
            BindingHelper.Bind(_delete, viewModel.DeleteCommand);
            if (!viewModel.IsValid)
                new ToolTip().SetToolTip(this, viewModel.ValidationError);
        }

        public MappingEntryViewModel ViewModel { get; }

        private static void Fill(ComboBox box, global::System.Collections.Generic.IEnumerable<string> names, string selected)
        {
            box.Items.AddRange(names.Cast<object>().ToArray());
            // A name that is not among the fields (placeholder or unknown field) is shown as it is.
            if (selected != null && !box.Items.Contains(selected))
                box.Items.Insert(0, selected);
            box.SelectedItem = selected;
        }
    }
}
