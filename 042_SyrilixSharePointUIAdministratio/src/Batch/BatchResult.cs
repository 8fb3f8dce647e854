using System;
using System.Collections.Generic;
using System.Text;

namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    /// <summary>
    /// Hold all the details of the performed batch update.
    /// </summary>
    public class BatchResult
    {
        private string _resultMessage;

        private readonly uint _language;
        private int _rowsAdded, _rowsDeleted, _rowsUpdated, _rowsError;
        private string _attachmentUrl;
        private List<BatchError> _batchErrors;

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>
        /// The duration.
        /// </value>
        public double Duration { get; set; }

        /// <summary>
        /// Gets or sets the result message.
        /// </summary>
        /// <value>
        /// The result message.
        /// </value>
        public string ResultMessage
        {
            // When no message is set, a summary is built from the counters in the site language. A
            // message set explicitly replaces that summary.
            get
            {
                if (string.IsNullOrEmpty(_resultMessage))
                {
                    return string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_RESULT, _language),
                                         _rowsAdded, _rowsDeleted, _rowsUpdated, _rowsError);
                }

                return this._resultMessage;
            }
            set { this._resultMessage = value; }
        }

        public string ResultMessageWithHtmlErrorLink
        {
            get
            {
                // Uses the HTML pattern with a link only when no message is set and an attachment
                // URL is present. Otherwise it gives the same text as ResultMessage.
                if (string.IsNullOrEmpty(_resultMessage))
                {
                    if (string.IsNullOrEmpty(AttachmentUrl))
                    {
                        return ResultMessage;
                    }
                    return string.Format(Helpers.GetResource(Constants.RESOURCE_UPDATE_RESULT_HTML, _language),
                                         new object[] { _rowsAdded, _rowsDeleted, _rowsUpdated, AttachmentUrl, _rowsError });
                }

                return this._resultMessage;
            }
        }

        /// <summary>
        /// Gets or sets the attachment URL.
        /// </summary>
        /// <value>
        /// The attachment URL.
        /// </value>
        public string AttachmentUrl
        {
            // Never returns null, so callers can pass the result straight to string.IsNullOrEmpty.
            get { return _attachmentUrl ?? (_attachmentUrl = string.Empty); }
            set { _attachmentUrl = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchResult"/> class.
        /// </summary>
        /// <param name="language">The language.</param>
        public BatchResult(uint language)
        {
            this._language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchResult"/> class.
        /// </summary>
        /// <param name="resultMessage">The result message.</param>
        public BatchResult(string resultMessage)
        {
            this._resultMessage = resultMessage;
        }

        /// <summary>
        /// Gets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public List<BatchError> Errors { get { return this._batchErrors ?? (this._batchErrors = new List<BatchError>()); } }

        /// <summary>
        /// Counter for added rows.
        /// </summary>
        internal void IncreaseAdding() { this._rowsAdded++; }

        /// <summary>
        /// Counter for deleted rows.
        /// </summary>
        internal void IncreaseDeleting() { this._rowsDeleted++; }

        /// <summary>
        /// Counter for changed rows.
        /// </summary>
        internal void IncreaseUpdating() { this._rowsUpdated++; }

        /// <summary>
        /// Counter for errors rows.
        /// </summary>
        internal void IncreaseError(BatchError error)
        {
            // Each error is counted and kept, so _rowsError always equals Errors.Count.
            this._rowsError++;
            this.Errors.Add(error);
        }

        /// <summary>
        /// Gets the error log file content.
        /// </summary>
        /// <returns>The UTF-8 encoded content of the error log file.</returns>
        internal byte[] GetErrorLogFileContent()
        {
            var sb = new StringBuilder();

            // Helptext to log file
            sb.AppendLine(GetErrorIntroductionHelpText());

            if (Errors.Count > 0)
            {
                foreach (var error in Errors)
                {
                    sb.AppendLine(string.Format("{0}:", DateTime.Now));
                    sb.AppendLine(string.Format(Helpers.GetResource(Constants.RESOURCE_BATCH_RESULTFILE_PATTERN_ERRORCOMMAND),
                        error.Command));
                    sb.AppendLine(string.Format(Helpers.GetResource(Constants.RESOURCE_BATCH_RESULTFILE_PATTERN_ERRORMESSAGE),
                        error.ErrorMessage));
                    sb.AppendLine(string.Format(Environment.NewLine));

                    object command = string.Empty;

                    // Errors without method XML print an empty line where the XML would go.
                    if (error.BatchMethodXml != null)
                    {
                        command = error.BatchMethodXml;
                    }

                    sb.AppendLine(string.Format("{0}", command));
                    sb.AppendLine("----------------------------------------------------------------------------");
                    sb.AppendLine("----------------------------------------------------------------------------");
                }
            }
            else
            {
                sb.AppendLine("#### No Errors occurred ###");
            }

            var utfEncoder8 = new UTF8Encoding();

            return utfEncoder8.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Gets the error introduction help text.
        /// </summary>
        /// <returns>The introduction text of the error log file.</returns>
        private static string GetErrorIntroductionHelpText()
        {
            var sb = new StringBuilder();

            sb.AppendLine(Helpers.GetResource(Constants.RESOURCE_BATCH_RESULTFILE_HEADER));
            sb.AppendLine("\t" + Helpers.GetResource(Constants.RESOURCE_BATCH_RESULTFILE_HEADER1));
            sb.AppendLine("\t" + Helpers.GetResource(Constants.RESOURCE_BATCH_RESULTFILE_HEADER2));
            sb.AppendLine("\t" + Helpers.GetResource(Constants.RESOURCE_BATCH_RESULTFILE_HEADER3));
            sb.AppendLine(Environment.NewLine);

            return sb.ToString();
        }
    }
}
