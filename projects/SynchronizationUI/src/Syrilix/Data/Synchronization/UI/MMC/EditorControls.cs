using System;
using System.Linq;
using System.Windows.Forms;
using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// Edits a list of names (e.g. dynamic columns): shows the items and offers add, edit and remove.
    /// </summary>
    public class EditableListControl : UserControl
    {
        private readonly IProperty<EditableList> _property;
        private readonly ListBox _items = new ListBox { Dock = DockStyle.Fill, Height = 80 };

        public EditableListControl(IProperty<EditableList> property)
        {
            _property = property;
            Height = 110;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(CreateLink("Add", () => _property.Value.AddItem()));
            buttons.Controls.Add(CreateLink("Edit", () => WithSelected(_property.Value.EditItem)));
            buttons.Controls.Add(CreateLink("Remove", () => WithSelected(_property.Value.RemoveItem)));
            Controls.Add(_items);
            Controls.Add(buttons);
            _items.DoubleClick += (sender, e) => WithSelected(_property.Value.EditItem);
            _property.PropertyChanged += (sender, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Value") RefreshItems(); };
            RefreshItems();
        }

        private LinkLabel CreateLink(string text, Action action)
        {
            var link = new LinkLabel { Text = text, AutoSize = true };
            link.Click += (sender, e) => { action(); RefreshItems(); };
            return link;
        }

        private void WithSelected(Action<string> action)
        {
            if (_items.SelectedItem is string name)
                action(name);
        }

        private void RefreshItems()
        {
            _items.Items.Clear();
            if (_property.Value != null)
                _items.Items.AddRange(_property.Value.Items.Cast<object>().ToArray());
        }
    }

    /// <summary>
    /// Picks the synchronization direction: one way or both ways.
    /// </summary>
    public class SynchronizationDirectionControl : UserControl
    {
        private readonly RadioButton _unidirectional = new RadioButton { Text = "One way", AutoSize = true };
        private readonly RadioButton _bidirectional = new RadioButton { Text = "Both ways", AutoSize = true };

        public SynchronizationDirectionControl()
        {
            Height = 28;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(_unidirectional);
            panel.Controls.Add(_bidirectional);
            Controls.Add(panel);
            _unidirectional.CheckedChanged += (sender, e) => SynchronizationDirectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised when the user picks another direction (data binding listens to it).</summary>
        public event EventHandler SynchronizationDirectionChanged;

        public SynchronizationDirection SynchronizationDirection
        {
            get { return _bidirectional.Checked ? SynchronizationDirection.Bidirectional : SynchronizationDirection.Unidirectional; }
            set
            {
                _bidirectional.Checked = value == SynchronizationDirection.Bidirectional;
                _unidirectional.Checked = !_bidirectional.Checked;
            }
        }
    }

    /// <summary>
    /// Edits a time interval as a number of days, hours and minutes.
    /// </summary>
    public class IntervalControl : UserControl
    {
        private readonly NumericUpDown _days = new NumericUpDown { Maximum = 365, Width = 60 };
        private readonly NumericUpDown _hours = new NumericUpDown { Maximum = 23, Width = 50 };
        private readonly NumericUpDown _minutes = new NumericUpDown { Maximum = 59, Width = 50 };
        private bool _updating;

        public IntervalControl()
        {
            Height = 28;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.Add(_days);
            panel.Controls.Add(new Label { Text = "days", AutoSize = true });
            panel.Controls.Add(_hours);
            panel.Controls.Add(new Label { Text = "hours", AutoSize = true });
            panel.Controls.Add(_minutes);
            panel.Controls.Add(new Label { Text = "minutes", AutoSize = true });
            Controls.Add(panel);
            foreach (var box in new[] { _days, _hours, _minutes })
                box.ValueChanged += (sender, e) => { if (!_updating) IntervalChanged?.Invoke(this, EventArgs.Empty); };
        }

        /// <summary>Raised when the user changes the interval (data binding listens to it).</summary>
        public event EventHandler IntervalChanged;

        public TimeSpan Interval
        {
            get { return new TimeSpan((int)_days.Value, (int)_hours.Value, (int)_minutes.Value, 0); }
            set
            {
                _updating = true;
                _days.Value = Math.Min(_days.Maximum, value.Days);
                _hours.Value = value.Hours;
                _minutes.Value = value.Minutes;
                _updating = false;
            }
        }
    }

    /// <summary>
    /// Shows a long text (e.g. a schema) read-only in a dialog.
    /// </summary>
    public class TextPopupForm : Form
    {
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public TextPopupForm()
        {
            Width = 700;
            Height = 500;
            Controls.Add(_text);
        }

        public string PopupText
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }

    /// <summary>
    /// Edits one dynamic column: its name and expression, with the fields to use, verification and saving.
    /// </summary>
    public class DynamicColumnEditorForm : Form
    {
        private readonly DynamicColumnEditorViewModel _model;
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox _expression = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
        private readonly ListBox _fields = new ListBox { Dock = DockStyle.Right, Width = 200 };
        private readonly Label _validation = new Label { Dock = DockStyle.Bottom, Height = 40 };
        private readonly Button _save = new Button { Text = "Save", DialogResult = DialogResult.OK };

        public DynamicColumnEditorForm(DynamicColumnEditorViewModel model)
        {
            _model = model;
            Text = "Dynamic Column";
            Width = 800;
            Height = 450;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var verify = new Button { Text = "Verify" };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(_save);
            buttons.Controls.Add(verify);
            Controls.Add(_expression);
            Controls.Add(_fields);
            Controls.Add(_name);
            Controls.Add(_validation);
            Controls.Add(buttons);

            _name.DataBindings.Add("Text", model, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
            _expression.DataBindings.Add("Text", model, "Expression", false, DataSourceUpdateMode.OnPropertyChanged);
            verify.Click += (sender, e) => _model.Verify();
            _save.Click += (sender, e) => _model.SaveChanges();
            _fields.DoubleClick += (sender, e) => { if (_fields.SelectedItem != null) _expression.SelectedText = "[" + _fields.SelectedItem + "]"; };
            _model.PropertyChanged += (sender, e) => { if (IsHandleCreated) BeginInvoke((MethodInvoker)ShowState); };
            ShowState();
        }

        private void ShowState()
        {
            _save.Enabled = _model.CanSave;
            _validation.Text = string.Join(Environment.NewLine, new[] { _model.NameValidationText, _model.ExpressionValidationText }.Where(text => !string.IsNullOrEmpty(text)));
            if (_model.VerificationResults != null)
                _validation.Text += Environment.NewLine + string.Join(Environment.NewLine, _model.VerificationResults.Select(result => result.Severity + ": " + result.Message));
            _fields.Items.Clear();
            _fields.Items.AddRange(_model.AvailableFields.Select(field => (object)field.Name).ToArray());
        }
    }
}
