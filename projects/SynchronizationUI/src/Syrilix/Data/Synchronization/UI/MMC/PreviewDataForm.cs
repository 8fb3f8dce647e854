using System;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// Shows the first records of a data entity as the loader reads them, or the loader's error.
    /// </summary>
    public class PreviewDataForm : Form
    {
        private const int PREVIEW_RECORD_COUNT = 100;
        private readonly EntityDataLoader _loader;
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        private readonly Label _status = new Label { Dock = DockStyle.Bottom, Text = "Loading..." };

        public PreviewDataForm(EntityDataLoader loader)
        {
            _loader = loader;
            Text = "Preview Data";
            Width = 800;
            Height = 500;
            Controls.Add(_grid);
            Controls.Add(_status);
            _loader.LoadCompleted += LoaderLoadCompleted;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _loader.BeginLoadRecords(PREVIEW_RECORD_COUNT, false);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _loader.LoadCompleted -= LoaderLoadCompleted;
            _loader.AbortLoader();
            base.OnFormClosed(e);
        }

        private void LoaderLoadCompleted(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => LoaderLoadCompleted(sender, e)));
                return;
            }

            if (_loader.Error.Occurred)
            {
                _status.Text = _loader.Error.Message;
                return;
            }

            _grid.DataSource = _loader.Table;
            _status.Text = (_loader.Table?.Rows.Count ?? 0) + " records";
        }
    }
}
