/*
 * Shows the property whose display name is "Scheduling service state" as a one-row table: a status
 * icon sits next to a label bound to the property's Value. Each time the label's text changes, its
 * colour and the icon are picked from that text. The known values are Running, Stopped and Paused,
 * and any other text counts as unknown. The label and picture box are kept in fields so the
 * text-changed handler can reach them.
 */
using System.Drawing;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class ServiceStateControlHandler : BaseControlFactoryHandler
    {
        Label _lblStatus;
        PictureBox _pictureBox;

        public override bool CanHandle<T>(IProperty<T> property)
        {
            return property.DisplayName == "Scheduling service state";
        }

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            var tablePanel = new TableLayoutPanel();
            var valueBind = new Binding("Text", property, "Value",false, DataSourceUpdateMode.OnPropertyChanged);

            _pictureBox = new PictureBox();
            tablePanel.Controls.Add(_pictureBox, 0, 0);

            _lblStatus = new Label();
            _lblStatus.DataBindings.Add(valueBind);
            _lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            tablePanel.Controls.Add(_lblStatus, 1, 0);
            _lblStatus.TextChanged += LblStatusTextChanged;

            var lblHelp = new LinkLabel();

            // Column 0 is a fixed 20-pixel column for the icon, and column 1 sizes itself to the
            // label.
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute));
            tablePanel.ColumnStyles[0].Width = 20;
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tablePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tablePanel.RowStyles[0].Height = 20;
            tablePanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Top;

            return tablePanel;
        }

        private void LblStatusTextChanged(object sender, global::System.EventArgs e)
        {
            // The comparison is exact and case-sensitive, so "running", for example, falls to the
            // unknown branch with black text.
            if(_lblStatus.Text == "Running")
            {
                _lblStatus.ForeColor = Color.Green;
                _pictureBox.Image = Properties.Resources.servicerunning;
            }
            else if (_lblStatus.Text == "Stopped")
            {
                _lblStatus.ForeColor = Color.Red;
                _pictureBox.Image = Properties.Resources.servicestopped;
            }
            else if (_lblStatus.Text == "Paused")
            {
                _lblStatus.ForeColor = Color.Black;
                _pictureBox.Image = Properties.Resources.servicepaused;
            }
            else
            {
                _lblStatus.ForeColor = Color.Black;
                _pictureBox.Image = Properties.Resources.serviceunknown;
            }
        }
    }
}
