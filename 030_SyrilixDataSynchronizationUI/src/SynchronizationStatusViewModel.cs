using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.System.Client;
using System;
using System.ComponentModel;
using System.Text;

namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// Represents synchronization status view model.
    /// </summary>
    public class SynchronizationStatusViewModel :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Synchronization status enum.
        /// </summary>
        SynchronizationStatusEnum _currentStatus;

        /// <summary>
        /// String which contains the synchronization log.
        /// </summary>
        StringBuilder _stringBuilder;

        /// <summary>
        /// Saves last added log.
        /// </summary>
        string _lastAddedLog = "";

        /// <summary>
        /// Initializes synchronization status view model instance.
        /// </summary>
        public SynchronizationStatusViewModel()
        {
            // The builder holds the whole log; ClearText replaces it with a new one rather than
            // emptying this one.
            _stringBuilder = new StringBuilder();
            // default status
            CurrentStatus = SynchronizationStatusEnum.NotInitialized;

            ShowLog += ShowLog;
        }

        /// <summary>
        /// Current status.
        /// </summary>
        public SynchronizationStatusEnum CurrentStatus
        {
            get
            {
                return this._currentStatus;
            }
            internal set
            {
                // The setter raises a change notification even when the status is unchanged; only
                // this assembly can set it.
                this._currentStatus = value;
                OnPropertyChanged("CurrentStatus");
            }
        }

        /// <summary>
        /// Current message to show in synchronization info panel.
        /// </summary>
        public NotificationMessageModel CurrentMessage
        {
            get
            {
                // A new model is built on every read and this instance subscribes to its ShowLog,
                // so a ShowLog from any returned message is forwarded as this object's ShowLog.
                NotificationMessageModel notificationMessageViewModel;

                switch (this._currentStatus)
                {
                    case SynchronizationStatusEnum.NotInitialized:
                        notificationMessageViewModel = new NotificationMessageModel(
                            "Click 'Run Now' button to start a synchronization.",
                            MessageProgressStatus.Info);
                        break;
                    case SynchronizationStatusEnum.InProgess:
                        notificationMessageViewModel = new NotificationMessageModel(
                            "Synchronization in progress … please wait.",
                            MessageProgressStatus.Synchronising);
                        break;
                    case SynchronizationStatusEnum.Aborted:
                        notificationMessageViewModel = new NotificationMessageModel(
                            "Synchronization has been aborted.",
                            MessageProgressStatus.PartialSuccess);
                        break;
                    case SynchronizationStatusEnum.Succeeded:
                        notificationMessageViewModel = new NotificationMessageModel(
                            "Synchronization successfull!",
                            MessageProgressStatus.Success);
                        break;
                    case SynchronizationStatusEnum.FinishedWithErrors:
                        notificationMessageViewModel = new NotificationMessageModel(
                            "Synchronization finished with errors!",
                            MessageProgressStatus.PartialSuccess);
                        break;
                    case SynchronizationStatusEnum.Failed:
                        notificationMessageViewModel = new NotificationMessageModel(
                            "Synchronization failed!",
                            MessageProgressStatus.Failure);
                        break;
                    // Any status not listed above, such as an undefined value cast to the enum,
                    // makes reading the message throw.
                    default:
                        throw new InvalidOperationException("SynchronizationStatusEnum not found");
                }

                notificationMessageViewModel.ShowLog +=
                    notificationMessageViewModel_ShowLog;

                return notificationMessageViewModel;
            }
        }

        /// <summary>
        /// Log shown when synchronization message view is clicked.
        /// </summary>
        public string Log
        {
            get
            {
                // The full log string is rebuilt on every read.
                return this._stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Raises when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises when a shows log.
        /// </summary>
        public event EventHandler ShowLog;

        /// <summary>
        /// Raises notification message view model show log event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Passed arguments.</param>
        private void notificationMessageViewModel_ShowLog(object sender, EventArgs e)
        {
            if (this.ShowLog != null)
            {
                // Re-raised with this instance as sender, so listeners do not receive the message
                // model that triggered it.
                this.ShowLog(this, new EventArgs());
            }
        }

        /// <summary>
        /// Appends a text.
        /// </summary>
        /// <param name="text">Text.</param>
        private void AddText(string text)
        {
            // This overload rejects null, empty text and an exact repeat of the last entry, but
            // not a lone line break; its only caller prefixes every text with a line break.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (text == this._lastAddedLog)
            {
                return;
            }

            this._stringBuilder.Append(text);

            // Stored with its line break prefix, so duplicate checks compare the whole appended
            // string.
            this._lastAddedLog = text;

            // Entries added through this overload are always reported with Info status.
            OnLogAdded(new TypedEventArgs<NotificationMessageModel>(new NotificationMessageModel(text, MessageProgressStatus.Info)));
            OnPropertyChanged("log");
        }

        /// <summary>
        /// Appends a text.
        /// </summary>
        /// <param name="text">Text.</param>
        private void AddText(string text, MessageProgressStatus status)
        {
            // The text arrives already prefixed with a line break, so null or empty input becomes
            // a bare line break and is rejected here.
            if (!IsLogValid(text))
            {
                return;
            }

            this._stringBuilder.Append(text);
            this._lastAddedLog = text;

            OnLogAdded(new TypedEventArgs<NotificationMessageModel>(new NotificationMessageModel(text, status)));
            OnPropertyChanged("log");
        }

        /// <summary>
        /// Empties the log and sets a new text.
        /// </summary>
        internal void SetText(string text)
        {
            // Validation runs before clearing, so a text equal to the last entry leaves the
            // existing log untouched.
            if (!IsLogValid(text))
            {
                return;
            }

            ClearText();
            this._stringBuilder.Append(text);
            this._lastAddedLog = text;

            OnLogAdded(new TypedEventArgs<NotificationMessageModel>(new NotificationMessageModel(text, MessageProgressStatus.Info)));
            OnPropertyChanged("log");
        }

        /// <summary>
        /// Rejects null, empty text, a bare line break and an exact repeat of the last appended
        /// string.
        /// </summary>
        private bool IsLogValid(string text)
        {
            if (string.IsNullOrEmpty(text) || text == Environment.NewLine)
            {
                return false;
            }
            if (text == this._lastAddedLog)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends a text line.
        /// </summary>
        /// <param name="text">Text.</param>
        internal void AddTextLine(string text)
        {
            // This check sees the text without its prefix, so it filters blank input, while
            // repeats are caught in AddText. Example: calling AddTextLine("Done") twice stores
            // "\r\nDone" the first time; on the second call "Done" passes here, but "\r\nDone"
            // matches the last entry and is dropped.
            if (!IsLogValid(text))
            {
                return;
            }

            this.AddText(Environment.NewLine + text);
        }

        /// <summary>
        /// Appends a line with its own status
        /// </summary>
        internal void AddTextLine(string text, MessageProgressStatus progressStatus)
        {
            // The raw text is not checked here; the prefixed string is validated in AddText.
            this.AddText(Environment.NewLine + text, progressStatus);
        }

        /// <summary>
        /// Clears the log message.
        /// </summary>
        internal void ClearText()
        {
            // The last added entry is kept, so a following line equal to it is still dropped after
            // clearing.
            this._stringBuilder = new StringBuilder();

            OnPropertyChanged("log");
        }

        /// <summary>
        /// Gets if there is a synchronization running.
        /// </summary>
        public bool IsActive()
        {
            // Only InProgess counts as active; Aborted, Failed and the other end states do not.
            return this._currentStatus == SynchronizationStatusEnum.InProgess;
        }

        /// <summary>
        /// Raises when a log entry is added.
        /// </summary>
        public event EventHandler<TypedEventArgs<NotificationMessageModel>> LogAdded;

        /// <summary>
        /// Raises LogAdded event.
        /// </summary>
        public void OnLogAdded(TypedEventArgs<NotificationMessageModel> e)
        {
            // Copying to a local keeps a handler removed between the check and the call from
            // causing a null dereference.
            EventHandler<TypedEventArgs<NotificationMessageModel>> handler = this.LogAdded;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Raises PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
