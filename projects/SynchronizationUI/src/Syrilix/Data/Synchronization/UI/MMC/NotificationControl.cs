using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// Shows a notification message in its status colour, with an optional link to the log.
    /// </summary>
    public class NotificationControl : UserControl
    {
        private readonly FlowLayoutPanel _row = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
        private readonly PictureBox _picture = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Width = 20 };
        private readonly Label _message = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly LinkLabel _link = new LinkLabel { AutoSize = true, Anchor = AnchorStyles.Left, Visible = false };
        private NotificationMessageModel _model;

        public NotificationControl()
        {
            AutoSize = true;
            // Laid out in a row that sizes itself, so the control grows with the message.
            _row.Controls.Add(_picture);
            _row.Controls.Add(_message);
            _row.Controls.Add(_link);
            Controls.Add(_row);
            _link.Click += (sender, e) => _model?.ViewLogCommand.Execute();
        }

        /// <summary>Whether the model's view-log link may be shown.</summary>
        public bool ShowLink { get; set; }

        public string Message => _message.Text;

        public Color Color => _message.ForeColor;

        public void SetFixPictureBoxSize(int width, int height)
        {
            _picture.Size = new Size(width, height);
        }

        public void RefreshContent(NotificationMessageModel model)
        {
            _model = model;
            _message.Text = model?.Message ?? string.Empty;
            _message.ForeColor = model?.Color ?? Color.Black;
            _link.Text = model?.ViewLogCommand.DisplayName;
            _link.Visible = ShowLink && model != null && model.ViewLogCommand.IsVisible;
            _picture.Image = GetImage(model?.ProgressStatus);
        }

        private static Image GetImage(MessageProgressStatus? status)
        {
            switch (status)
            {
                case MessageProgressStatus.Failure:
                case MessageProgressStatus.PartialSuccess:
                    return Properties.Resources.error;
                case MessageProgressStatus.Warn:
                    return Properties.Resources.warn;
                case MessageProgressStatus.Success:
                    return Properties.Resources.info;
                case MessageProgressStatus.Progress:
                    return Properties.Resources.progress5;
                default:
                    return null;
            }
        }
    }
}
