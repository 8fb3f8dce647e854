/*
 * Shows the progress of a synchronization run by listening to a SynchronizationStatusViewModel.
 * Property changes refresh the notification banner or clear the log, and LogAdded events append
 * coloured text to a rich-text log. Either handler can be raised on a background thread, so each
 * one re-enters itself on the UI thread through Invoke before touching controls. The namespace
 * also holds Windows Forms versions of the dialog provider and the dynamic column editor, plus an
 * editor variant that never opens anything.
 */
namespace Syrilix.Data.Synchronization.UI.MMC
{
    using global::System;
    using global::System.Drawing;
    using global::System.Linq;
    using global::System.Windows.Forms;
    using Syrilix.CloudConnector.Common;
    using Syrilix.Common;

    public partial class SynchronizationStatusControl : UserControl
    {
        private SynchronizationStatusViewModel _model;
        private NotificationControl notificationMessage;
        /// <summary>
        /// Flag passed by reference to FlowControl.NoRecursion around the cross-thread marshalling
        /// in ChangeStatus.
        /// </summary>
        private bool _changingStatus;

        public SynchronizationStatusControl(
            SynchronizationStatusViewModel model)
            : this()
        {
            this.InitializeControl(model);
        }

        public SynchronizationStatusControl()
        {
            this.InitializeComponent();
            this.notificationMessage.SetFixPictureBoxSize(36, 36);
        }

        public TableLayoutPanel DeletionProtectionSolutionButtonsContainer { get; private set; }

        public Button RunNowButton { get; private set; }

        public Button RunWithoutDeletionPreventionButton { get; private set; }

        public Button DisableDeletionPreventionButton { get; private set; }

        public Button ExplainDeletionPreventionButton { get; private set; }

        public Button AbortButton { get; private set; }

        public Label DeletionPreventionNotice { get; private set; }

        private void InitializeControl(
            SynchronizationStatusViewModel model)
        {
            // Dispose unsubscribes only from the model stored in this field at that time.
            this._model = model;
            this._model.PropertyChanged +=
                this.SynchronizationStatusChanged;
            this._model.LogAdded += this.LogAdded;
            // The log stays hidden until the first status change arrives, and ChangeStatus then
            // makes it visible.
            this.txtLogOutput.Visible = false;
        }

        private void LogAdded(
            object sender,
            TypedEventArgs<NotificationMessageModel> e)
        {
            this.AddLog(e.Value);
        }

        private void SynchronizationStatusChanged(
            object sender,
            global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.ChangeStatus(e.PropertyName);
        }

        private void ChangeStatus(string propertyName)
        {
            // The sleep is currently required to ensure the log message
            // from synchronization process, is firing before the
            // synchronization completion event, so all messages are
            // displayed before the status is changed.
            global::System.Threading.Thread.Sleep(100);

            // Invoke is synchronous, so the calling worker thread waits until the UI thread has
            // run the nested ChangeStatus. The nested call sees InvokeRequired as false and falls
            // through to the control updates.
            if (this.InvokeRequired)
            {
                FlowControl.NoRecursion(ref this._changingStatus, () =>
                {
                    try
                    {
                        this.Invoke(new Action(() =>
                        {
                            this.ChangeStatus(propertyName);
                        }));
                    }
                    catch (ObjectDisposedException)
                    {
                        // Status is no longer valid as application is shutting down. Skip.
                    }
                });

                return;
            }

            if (!this.txtLogOutput.Visible)
            {
                this.txtLogOutput.Visible = true;
            }

            // Only two property names have further effects: CurrentStatus redraws the banner from
            // CurrentMessage, and a "log" change that leaves Log empty wipes the text box. Any
            // other name only reveals the log.
            if (propertyName == "CurrentStatus")
            {
                this.notificationMessage.RefreshContent(
                    this._model.CurrentMessage);
            }

            if (propertyName == "log" &&
                this._model.Log == string.Empty)
            {
                this.txtLogOutput.Clear();
            }
        }

        private void AddLog(NotificationMessageModel notificationMessage)
        {
            var timePrefix = string.Empty;

            // Uses the same marshalling as ChangeStatus, so the worker thread blocks in Invoke
            // until the nested call has appended the entry.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.AddLog(notificationMessage);
                }));
                return;
            }

            // Records where the new entry starts so that only it gets coloured. For example, with
            // 120 characters already present and the message "Done", Select(120, 4) colours
            // exactly the appended text, because timePrefix is empty.
            var beforeAppendPosition = this.txtLogOutput.Text.Length;
            this.txtLogOutput.AppendText(
                $"{timePrefix}{notificationMessage.Message}");
            this.txtLogOutput.Select(
                beforeAppendPosition + timePrefix.Length,
                notificationMessage.Message.Length + timePrefix.Length);
            this.txtLogOutput.SelectionColor = notificationMessage.Color;
            // Moving the caret to the end and scrolling keeps the newest entry in view. Refresh
            // repaints at once instead of waiting for the message loop.
            this.txtLogOutput.SelectionStart =
                this.txtLogOutput.Text.Length;
            this.txtLogOutput.ScrollToCaret();
            this.txtLogOutput.Refresh();
        }

        public void SetModel(SynchronizationStatusViewModel model)
        {
            this.InitializeControl(model);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Detaches from the model whatever the disposing flag is, so the model stops calling
            // into this control.
            if (this._model != null)
            {
                this._model.PropertyChanged -=
                    this.SynchronizationStatusChanged;
                this._model.LogAdded -= this.LogAdded;
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Maps the dialog abstraction onto modal Windows Forms dialogs, returning an empty string or
    /// false when the user does not confirm.
    /// </summary>
    internal class DialogProvider : IDialogProvider
    {
        public string ShowOpenFileDialog(
            string caption,
            string extension)
        {
            // Normalizes the extension: "csv" becomes ".csv", which gives DefaultExt ".csv" and
            // the filter "|*.csv" with an empty description.
            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            var fileBrowser = new OpenFileDialog
            {
                AddExtension = true,
                CheckFileExists = true,
                DefaultExt = extension,
                Filter = "|*" + extension
            };

            // Returns the chosen path on OK and string.Empty otherwise, so callers test for an
            // empty string rather than null.
            return fileBrowser.ShowDialog() == DialogResult.OK ?
                fileBrowser.FileName : string.Empty;
        }

        public string ShowSaveFileAsDialog(
            string caption,
            string extension,
            string initialDirectory,
            string defaultFileName)
        {
            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            var fileBrowser = new SaveFileDialog
            {
                Title = caption,
                AddExtension = true,
                CheckPathExists = true,
                FileName = defaultFileName,
                DefaultExt = extension,
                InitialDirectory = initialDirectory
            };

            return fileBrowser.ShowDialog() == DialogResult.OK ?
                fileBrowser.FileName : string.Empty;
        }

        public bool ShowMessageBox(
            string messageText,
            string messageBoxTitle,
            string messageBoxButtons,
            string messageBoxIcon)
        {
            MessageBoxButtons buttons;
            MessageBoxIcon icon;

            // Names are parsed case-insensitively against MessageBoxButtons and MessageBoxIcon, so
            // "yesno" and "warning" both work. If either name fails to parse, no box is shown and
            // false is returned.
            if (!Enum.TryParse(
                    messageBoxButtons,
                    true,
                    out buttons) ||
                !Enum.TryParse(
                    messageBoxIcon,
                    true,
                    out icon))
            {
                // Invalid options present.
                return false;
            }

            // OK, Yes and Ignore count as acceptance; No, Cancel, Abort and Retry give false.
            var okOptions = new[] { DialogResult.OK, DialogResult.Yes, DialogResult.Ignore };
            return okOptions.Contains(MessageBox.Show(messageText, messageBoxTitle, buttons, icon));
        }
    }

    internal class DynamicColumnEditor : IDynamicColumnEditor
    {
        public bool Edit(
            Common.IConnectionDefinition connection,
            Common.IDataEntityDefinition dataEntity,
            Common.EntitySide entitySide,
            Common.IDynamicColumnDefinition column,
            IEntityDataLoader loader)
        {
            // Shows the editor form modally over a new view model built from the arguments, and
            // returns true only when the form closes with OK.
            var editor = new DynamicColumnEditorForm(
                new DynamicColumnEditorViewModel(
                    connection,
                    dataEntity,
                    entitySide,
                    column,
                    loader));

            return editor.ShowDialog() == DialogResult.OK;
        }
    }

    internal class DynamicColumnEditorDummy : IDynamicColumnEditor
    {
        public bool Edit(
            Common.IConnectionDefinition connection,
            Common.IDataEntityDefinition dataEntity,
            Common.EntitySide entitySide,
            Common.IDynamicColumnDefinition column,
            IEntityDataLoader loader)
        {
            // Always reports that nothing was edited, without showing any UI.
            return false;
        }
    }
}
