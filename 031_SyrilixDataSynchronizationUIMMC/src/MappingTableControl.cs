/*
 * Shows a mapping view model as a table with two entity-name headers, an add button, a
 * notification line and one MappingEntryControl per entry in the model's Mappings list. The
 * constructor subscribes to the model's property and list change events, then builds the rows and
 * fills the headers; Dispose removes the same subscriptions. Change events may arrive off the UI
 * thread, so the handlers marshal through Invoke before touching controls. Rows are matched to
 * their view models by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
namespace Syrilix.Data.Synchronization.UI.MMC
{
    public partial class MappingTableControl : UserControl
    {
        private readonly MappingViewModel _model;
        /// <summary>
        /// Holds only the rows this control created, so reconciliation can find and remove them
        /// without touching other children of pnlMappingList.
        /// </summary>
        private readonly List<MappingEntryControl> _mappingEntryControls = new List<MappingEntryControl>();
        public MappingTableControl(MappingViewModel viewModel)
        {
            InitializeComponent();
            _model = viewModel;
            _model.Notification.PropertyChanged += PropertyChanged;
            _model.IsEditingEnabled.PropertyChanged += PropertyChanged;
            _model.LeftEntityName.PropertyChanged += PropertyChanged;
            _model.RightEntityName.PropertyChanged += PropertyChanged;
            _model.Mappings.ListChanged += ListChanged;
            imgAddMapping.Click += AddMappingClick;
            // A binding rather than a one-time assignment, so the button keeps following the
            // command's IsVisible.
            imgAddMapping.DataBindings.Add("Visible", _model.AddMappingCommand, "IsVisible");
            var tt = new ToolTip();
            tt.SetToolTip(imgAddMapping, _model.AddMappingCommand.Description);
            RefreshMappingControls();
            RefreshControls();
        }
        private void AddMappingClick(object sender, EventArgs e)
        {
            AddMapping();
        }
        private void AddMapping()
        {
            if (InvokeRequired)
            {
                Invoke((Action)AddMapping);
                return;
            }
            _model.AddMappingCommand.Execute();
        }
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Also marshals when any direct child reports InvokeRequired, even if this control
            // does not.
            var invalidControlsList = Controls.Cast<Control>().Where(x => x.InvokeRequired).ToList();
            if (InvokeRequired || invalidControlsList.Any())
            {
                Invoke((Action)RefreshControls);
                return;
            }
            RefreshControls();
        }
        private void RefreshControls()
        {
            notificationControl1.RefreshContent(_model.Notification.Value);
            // Hidden on every refresh, overriding the designer's ShowLink = true.
            notificationControl1.ShowLink = false;
            lblRightEntityName.Text    = _model.RightEntityName.Value;
            lblLeftEntityName.Text     = _model.LeftEntityName.Value;
            // Headers show when editing is on or at least one mapping exists; with editing off and
            // zero mappings both are hidden.
            lblLeftEntityName.Visible  = (_model.IsEditingEnabled.Value || _model.Mappings.Count > 0);
            lblRightEntityName.Visible = (_model.IsEditingEnabled.Value || _model.Mappings.Count > 0);
        }
        private void ListChanged(object sender, ListChangedEventArgs e)
        {
            RefreshMappingControls();
        }
        private void RefreshMappingControls()
        {
            if (InvokeRequired)
            {
                Invoke((Action)SafeRefreshMappingControls);
                return;
            }
            SafeRefreshMappingControls();
        }
        private void SafeRefreshMappingControls()
        {
            // First pass creates rows for view models that have none; existing rows are reused,
            // not rebuilt.
            foreach (var mappingEntryViewModel in _model.Mappings)
            {
                var control = _mappingEntryControls.FirstOrDefault(x => ReferenceEquals(x.ViewModel, mappingEntryViewModel));
                if (control == null)
                {
                    control = new MappingEntryControl(mappingEntryViewModel) {Dock = DockStyle.Top};
                    _mappingEntryControls.Add(control);
                    pnlMappingList.Controls.Add(control);
                    // Equals the number of panel children that are not rows; with three earlier
                    // rows and no other children, 4 - 4 gives 0, so the new row goes ahead of
                    // older rows in the child order.
                    var index = (pnlMappingList.Controls.Count - _mappingEntryControls.Count);
                    pnlMappingList.Controls.SetChildIndex(control, index);
                }
            }
            // Materialized with ToList so _mappingEntryControls can be changed in the loop below.
            var removableControls = _mappingEntryControls.Where(x => !_model.Mappings.Contains(x.ViewModel)).ToList();
            foreach (var control in removableControls)
            {
                pnlMappingList.Controls.Remove(control);
                _mappingEntryControls.Remove(control);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Detaches the handlers so the model no longer calls into this control once it is
            // disposed.
            _model.Notification.PropertyChanged      -= PropertyChanged;
            _model.IsEditingEnabled.PropertyChanged  -= PropertyChanged;
            _model.LeftEntityName.PropertyChanged    -= PropertyChanged;
            _model.RightEntityName.PropertyChanged   -= PropertyChanged;
            _model.Mappings.ListChanged              -= ListChanged;
            base.Dispose(disposing);
        }
    }
}
