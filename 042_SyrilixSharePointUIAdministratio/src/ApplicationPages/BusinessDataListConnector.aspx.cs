/*
 * Builds the settings page that ties a list to an external data source: provider, connection
 * string, select statement, primary keys, timer-job schedule, write-back, lock and error e-mail.
 * OnLoad and OnPreRender both check for ManageLists rights. OnPreRender then runs after any
 * postback event and does most of the setup: it checks the list type and the configuration list,
 * fills the controls on the first request and toggles them. Button handlers run validation groups,
 * then call into BusinessDataListConnectorLogic, re-initialising it with the current list each
 * time. The mapping dialog and this page exchange the connection settings and mapping XML through
 * per-list, per-user entries in the web property bag, plus a view-state flag that reopens the
 * dialog on postback.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using Syrilix.SharePoint.UI.Administration.Lists.DataLayer;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Security;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

namespace Syrilix.SharePoint.UI.Administration.Lists.ApplicationPages
{
    /// <summary>
    /// The protected control fields are bound by ID to the page markup, so renaming one here means
    /// renaming the control there as well.
    /// </summary>
    public class BusinessDataListConnector : ListPageBase
    {
        protected InputFormSection ifsErrors;
        protected InputFormSection ifsDemoHint;
        protected InputFormSection ifsPrimaryKey;
        protected InputFormSection ifsTimerJob;
        protected InputFormSection ifsConnectionString;
        protected InputFormSection ifsConnectionProvider;
        protected InputFormSection ifsSelectStatement;
        protected InputFormSection ifsSharePoint;
        protected InputFormSection ifsSync;
        protected InputFormSection ifsErrorReporting;
        protected CheckBox cbTimerJob;
        protected CheckBox chkLocked;
        protected CheckBox chkEnableSync;
        protected TextBox tbPrimaryKey;
        protected TextBox tbConnectionstring;
        protected DropDownList ddlConnectionProvider;
        protected TextBox tbSelectStatement;
        protected TextBox txtInterval;
        protected TextBox txtDelayUntilUnlock;
        protected TextBox txtErrorReporting;
        protected EncodedLiteral lblPrimaryKeyDescription;
        protected Label lblPrimaryKeyValidation;
        protected Label lblConnectionStringValidation;
        protected EncodedLiteral lblConnectionStringDescription;
        protected EncodedLiteral lblConnectionProviderDescription;
        protected EncodedLiteral lblConnectionStringHelptext;
        protected EncodedLiteral lblConnectionStringFaq;
        protected EncodedLiteral lblSelectStatementDescription;
        protected Label lblSelectStatementValidation;
        protected EncodedLiteral lblSharePointDescription;
        protected Label lblCreateListOutput;
        protected Label lblUpdateListOutput;
        protected EncodedLiteral lblTimerJobDescription;
        protected EncodedLiteral lblSaveOutput;
        protected Label lblInformation;
        protected Label lblDemoVersionDescription;
        protected Label lblLicenseError;
        protected EncodedLiteral lblVersion;
        protected EncodedLiteral lblSyncDescription;
        protected EncodedLiteral lblSyncOutput;
        protected EncodedLiteral lblInterval;
        protected EncodedLiteral lblNextRun;
        protected EncodedLiteral fslPageTitle;
        protected EncodedLiteral fslPageTitleInTitleArea;
        protected EncodedLiteral lblDelayUntilUnlock;
        protected EncodedLiteral lblErrorReportingDescription;
        protected Label lblInfoProviders;
        protected EncodedLiteral lblLastRun;
        protected EncodedLiteral lblLastDuration;
        protected EncodedLiteral lblLastMessage;
        protected EncodedLiteral lblLastRunValue;
        protected EncodedLiteral lblLastDurationValue;
        protected EncodedLiteral lblLastMessageValue;
        protected HyperLink lnkVersion;
        protected HyperLink linkListSettings;
        protected HiddenField hfTimeout;
        protected HiddenField hfMappingXml;
        protected TextBox hfSelectedProvider;
        protected DateTimeControl dateNextRun;
        protected Button btnSaveTop;
        protected Button btnCancelTop;
        protected Button btnConnectionStringValidation;
        protected Button btnSelectStatementValidation;
        protected Button btnPrimaryKeyValidation;
        protected Button btnCreateList;
        protected Button btnUpdateList;
        protected Button btnDataPreview;
        protected Button btnSaveBottom;
        protected Button btnCancelBottom;
        protected Button btnCheckFields;
        protected Button btnDelete;
        protected Button btnInitalWriteback;
        protected CustomValidator cvConnectionString;
        protected CustomValidator cvSelectStatement;
        protected CustomValidator cvPrimaryKey;
        protected InputFormControl ifcWriteBack;
        protected InputFormControl ifcTimerJob;
        protected InputFormControl ifcUpdateList;
        protected InputFormControl ifcSharePoint;
        protected InputFormControl ifcPrimaryKey;
        protected InputFormControl ifcSelectStatement;
        protected InputFormControl ifcConnectionProvider;
        protected InputFormControl ifcConnectionString;
        protected InputFormControl ifcErrorReporting;
        protected System.Web.UI.Timer heartbeat;
        protected UpdatePanel UpdatePanelHeartbeat;

        /// <summary>
        /// Created anew for every request. Most handlers call Init(List) on it again before use, so
        /// nothing it holds carries over between postbacks.
        /// </summary>
        private readonly BusinessDataListConnectorLogic _businessDataListConnectorLogic = new BusinessDataListConnectorLogic();

        internal string TimeOut
        {
            // An empty hidden field yields TIMEOUT_DEFAULT. Callers pass the result to int.Parse,
            // so a non-numeric value fails there, inside their try blocks.
            get => string.IsNullOrEmpty(hfTimeout.Value) ? Constants.TIMEOUT_DEFAULT.ToString() : hfTimeout.Value;
            set => hfTimeout.Value = value;
        }

        internal string MappingXml
        {
            get => hfMappingXml.Value;
            set => hfMappingXml.Value = value;
        }

        internal string SelectedProvider
        {
            // The dropdown's selection wins. hfSelectedProvider is only a fallback for when the
            // dropdown has no selected value.
            get
            {
                if (string.IsNullOrEmpty(ddlConnectionProvider.SelectedValue))
                    return hfSelectedProvider.Text;
                return ddlConnectionProvider.SelectedValue;
            }
            set
            {
                // Both holders are written so that the getter's fallback and the dropdown never
                // disagree.
                hfSelectedProvider.Text = value;
                ddlConnectionProvider.SelectedValue = value;
            }
        }

        protected void Timer1_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The rights check runs before base.OnLoad, so a user without ManageLists is redirected
        /// back to the list edit page under _layouts.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //Check rights and redirect if user doesnt have them, before any postback event of this page is handled
            var hasRights = SPContext.Current.Web.DoesUserHavePermissions(SPBasePermissions.ManageLists);
            if (!hasRights)
            {
                SPUtility.Redirect(ListEditPageLayoutsRelativeUrl, SPRedirectFlags.Static | SPRedirectFlags.RelativeToLayoutsPage, Context);
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Runs after the postback event handlers. The labels those handlers set survive, and the
        /// provider-dependent toggles below see the selection as it stands after the event.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            Logger.LogMessage(LogCategory.Settings, "BusinessDataListConnector.aspx (" + VersionSpecificConstants.PRODUCTNAME_FULL + " " + $"Version <{Constants.PRODUCT_VERSION}>)");
            Logger.LogToFile("Entering BusinessDataListConnector.aspx");
            base.OnPreRender(e);

            // Collects at most one list-type message plus the license text. These are shown
            // together through HandleErrorSection at the end.
            var errorInfo = string.Empty;

            //Check rights and redirect if user doesnt have them to prevent exceptions on next action
            ifsErrors.Visible = false;
            var hasRights = SPContext.Current.Web.DoesUserHavePermissions(SPBasePermissions.ManageLists);
            if (!hasRights)
            {
                SPUtility.Redirect(ListEditPageLayoutsRelativeUrl, SPRedirectFlags.Static | SPRedirectFlags.RelativeToLayoutsPage, Context);
            }

            //Check if list is disconnected list
            var enabled = true;
            // Both checks can assign errorInfo, so if both matched, the discussion-board message
            // would overwrite the library one. With enabled false, ToggleAllControls(false) runs
            // later.
            if (List.BaseType == SPBaseType.DocumentLibrary)
            {
                errorInfo = Helpers.GetResource(Constants.RESOURCE_NOSUPPORT_DOCLIB);
                enabled = false;
            }
            if (List.BaseType == SPBaseType.DiscussionBoard || List.BaseTemplate == SPListTemplateType.DiscussionBoard)
            {
                errorInfo = Helpers.GetResource(Constants.RESOURCE_NOSUPPORT_DISCLIST);
                enabled = false;
            }

            //check ConfigurationList existence
            var exists = BusinessDataListConnectorLogic.ConfigurationListExists(SPContext.Current.Web);
            // Without the configuration list, none of the setup below runs: the values are not
            // filled, and only this message is shown. Any list-type message collected above is
            // dropped.
            if (!exists)
            {
                HandleErrorSection(Helpers.GetResource(Constants.RESOURCE_ERROR_CONFIGLISTNOTEXISTS));
                DisableControls();
            }
            else
            {
                //Init DatePicker Control
                dateNextRun.DatePickerFrameUrl = SPContext.Current.Web.Url + "/_layouts/iframe.aspx";

                // The logic object must be initialised before the check below and before
                // LoadSettings, since both act on the list it was given.
                _businessDataListConnectorLogic.Init(List);
                var listIsEqualToConfigList = _businessDataListConnectorLogic.ListToEditIsEqualToConfigList();
                if (listIsEqualToConfigList)
                {
                    DisableControls();
                    errorInfo = Helpers.GetResource(Constants.RESOURCE_ERROR_LISTEQUALSCONFIGLIST);
                }

                var licenseInfo = string.Empty;
                // demoState false shows the demo hint section. licenseInfo, when not empty, is
                // appended to errorInfo near the end.
                var demoState = BusinessDataListConnectorLogic.ValidateLicense(out licenseInfo);
                ifsDemoHint.Visible = !demoState;

                // InitProviderDropDown has to run before FillControlValues, so that setting
                // SelectedProvider there finds a matching item in the dropdown.
                InitProviderDropDown();
                CheckForLayer2Providers();
                SetControlsText();
                AddClientConfirmJavaScript();

                //Check if web is deleting because if the configuration list is missing, we skip some validation
                _businessDataListConnectorLogic.CheckForWebDeletingEvent();

                // Loaded on every request but applied only on the first. On postbacks the user's
                // edits come back through the controls instead.
                var settings = _businessDataListConnectorLogic.LoadSettings();

                if (!IsPostBack)
                {
                    // On the first request, any mapping entry left in the property bag by an
                    // earlier session of this user on this list is removed, so it cannot leak into
                    // the next save.
                    FillControlValues(settings);
                    RemoveWebProperties();
                }
                else
                {
                    // On postbacks the interval and next-run controls are re-synced with the
                    // timer-job checkbox, which may have been changed on the client.
                    CheckTimerJobControlsEnabling();
                }

                // Unsupported list types lock the form and skip the popup script. Otherwise a
                // dialog requested by a handler can be reopened.
                if (!enabled)
                    ToggleAllControls(false);
                else
                    RegisterPopupScript();

                // Runs after the values are filled, so the primary key and provider checked here
                // are the ones the user will see.
                CheckForSyncAvailability();

                if (!string.IsNullOrEmpty(licenseInfo))
                {
                    // Example: a library message "X" and license text "Y" are shown as "X / Y".
                    if (!string.IsNullOrEmpty(errorInfo))
                        errorInfo = errorInfo + " / " + licenseInfo;
                    else
                        errorInfo = licenseInfo;
                }

                HandleErrorSection(errorInfo);
            }
        }

        /// <summary>
        /// Does nothing on null or empty input, so callers can pass an empty accumulated message
        /// unchanged.
        /// </summary>
        private void HandleErrorSection(string error)
        {
            if (string.IsNullOrEmpty(error))
                return;

            lblInformation.Text = error;
            ifsErrors.Visible = true;
            ifsErrors.Title = Helpers.GetResource(Constants.RESOURCE_LBL_ERRORHEADER);
            lblInformation.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
        }

        /// <summary>
        /// Unlike ToggleAllControls, this also disables btnDelete and chkLocked. It leaves the text
        /// boxes editable, though there is nothing left to submit them with.
        /// </summary>
        private void DisableControls()
        {
            btnCheckFields.Enabled = false;
            btnSaveBottom.Enabled = false;
            btnSaveTop.Enabled = false;
            btnConnectionStringValidation.Enabled = false;
            btnCreateList.Enabled = false;
            btnDataPreview.Enabled = false;
            btnDelete.Enabled = false;
            btnPrimaryKeyValidation.Enabled = false;
            btnSelectStatementValidation.Enabled = false;
            btnUpdateList.Enabled = false;
            ddlConnectionProvider.Enabled = false;
            chkEnableSync.Enabled = false;
            cbTimerJob.Enabled = false;
            chkLocked.Enabled = false;
        }

        /// <summary>
        /// Disabling also clears the statement text, so a statement from a previous provider is not
        /// saved or validated with the new one.
        /// </summary>
        private void ToggleStatementField(bool enabled)
        {
            tbSelectStatement.Enabled = enabled;
            if (!enabled)
                tbSelectStatement.Text = string.Empty;
            btnSelectStatementValidation.Enabled = enabled;
        }

        /// <summary>
        /// The enabled and visible states of the schedule controls follow cbTimerJob.
        /// GetListSettings ignores those values when the box is unchecked.
        /// </summary>
        private void CheckTimerJobControlsEnabling()
        {
            txtInterval.Enabled = cbTimerJob.Checked;
            dateNextRun.Enabled = cbTimerJob.Checked;

            ToggleTimerJobControls(cbTimerJob.Checked);
        }

        private void CheckForSyncAvailability()
        {
            // Write-back needs a primary key and is not offered for the list provider.
            chkEnableSync.Enabled = !(string.IsNullOrEmpty(tbPrimaryKey.Text) || IsLayer2ListProvider());
            // Only ever unchecks. If sync becomes unavailable it is cleared, but it is never
            // checked automatically.
            if (chkEnableSync.Checked)
                chkEnableSync.Checked = chkEnableSync.Enabled;
        }

        /// <summary>
        /// Re-initialises the logic object and checks the keys against the list fields using the
        /// mapping XML. Problems surface as exceptions, which PrimaryKeyIsValidInSpList turns into
        /// a warning.
        /// </summary>
        private void CheckForFieldsInList(string primaryKeys)
        {
            _businessDataListConnectorLogic.Init(List);
            _businessDataListConnectorLogic.CheckEnteredPrimaryKeysInList(primaryKeys, MappingXml);
        }

        /// <summary>
        /// Compares the item's display text, not its value, with the list provider name. It returns
        /// false when nothing is selected.
        /// </summary>
        private bool IsLayer2ListProvider()
        {
            var item = ddlConnectionProvider.SelectedItem;
            if (item == null)
                return false;
            return item.Text == Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_NAME;
        }

        /// <summary>
        /// Maps the selected value to a provider name through its description. SharePoint, RSS and
        /// file-system providers get no select statement. Exchange only gets a default "ID" key,
        /// and the statement field keeps its current state. Every other provider has the statement
        /// field enabled.
        /// </summary>
        protected void ddlConnectionProvider_IndexChanged(object sender, EventArgs e)
        {
            SelectedProvider = ((DropDownList)sender).SelectedValue;

            var providerName = GetLayer2AdoProviderName(SelectedProvider);

            switch (providerName)
            {
                case Layer2ProviderNames.SharePoint:
                case Layer2ProviderNames.Rss:
                case Layer2ProviderNames.FileSystem:
                    ToggleStatementField(false);
                    break;
                case Layer2ProviderNames.Exchange:
                    ProvideAutoId();
                    break;
                // Returns early and skips CheckForSyncAvailability, because
                // SetListProviderSpecificSettings has already forced sync off and disabled it.
                case Layer2ProviderNames.ListProvider:
                    ToggleStatementField(false);
                    SetListProviderSpecificSettings();
                    return;
                default:
                    ToggleStatementField(true);
                    break;
            }

            CheckForSyncAvailability();
        }

        private void SetListProviderSpecificSettings()
        {
            chkEnableSync.Checked = false;
            chkEnableSync.Enabled = false;
            // The connection string is replaced with the template only when it does not already
            // start with the template's prefix, so an edited list-provider string is kept. The
            // primary key template is filled in only when the key is empty.
            if (!tbConnectionstring.Text.StartsWith(Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_PATTERN_START))
                tbConnectionstring.Text = Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_PATTERN;
            if (string.IsNullOrEmpty(tbPrimaryKey.Text))
                tbPrimaryKey.Text = Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_PATTERN_PRIMARYKEY;
        }

        private void ProvideAutoId()
        {
            // Never overwrites a key the user entered. It only fills an empty box with "ID".
            if (string.IsNullOrEmpty(tbPrimaryKey.Text))
                tbPrimaryKey.Text = "ID";
        }

        private Layer2ProviderNames GetLayer2AdoProviderName(string selectedProvider)
        {
            // Looks up the enum member whose description attribute matches the dropdown value.
            return selectedProvider.GetValueFromDescription<Layer2ProviderNames>();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The form digest is checked before anything is written, because this handler persists
            // settings and changes event registrations.
            SPUtility.ValidateFormDigest();
            ClearLabels();
            // Pulls in the mapping XML left by the dialog before the settings are built, so the
            // saved MappingTable includes the user's latest mapping.
            ReadWebProperties();
            _businessDataListConnectorLogic.Init(List);

            var settings = GetListSettings();

            _businessDataListConnectorLogic.SaveSettings(settings, false);

            // Write-back follows the checkbox state, which CheckForSyncAvailability may have
            // cleared during the previous render.
            _businessDataListConnectorLogic.EnableOrDisableWriteBack(chkEnableSync.Checked);


            //Reset workflow event registration, otherwise an empty Guid could be set
            _businessDataListConnectorLogic.EnableOrDisableWorkflowActivation(true);
            _businessDataListConnectorLogic.EnableOrDisableListEvents(true);

            // Leaves the page after saving. Nothing below the redirect in this handler is meant to
            // run.
            SPUtility.Redirect(ListEditPageLayoutsRelativeUrl, SPRedirectFlags.Static | SPRedirectFlags.RelativeToLayoutsPage, Context);
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            SPUtility.Redirect(ListEditPageLayoutsRelativeUrl, SPRedirectFlags.Static | SPRedirectFlags.RelativeToLayoutsPage, Context);
        }

        /// <summary>
        /// Workflow activation, list events and write-back are switched off before DeleteList, in
        /// that order. A locked configuration item gets its own message, and any other failure is
        /// shown as a user-friendly text in the error section.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                _businessDataListConnectorLogic.Init(List);

                _businessDataListConnectorLogic.EnableOrDisableWorkflowActivation(false);
                _businessDataListConnectorLogic.EnableOrDisableListEvents(false);
                _businessDataListConnectorLogic.EnableOrDisableWriteBack(false);
                _businessDataListConnectorLogic.DeleteList();

                SPUtility.Redirect(ListEditPageLayoutsRelativeUrl, SPRedirectFlags.Static | SPRedirectFlags.RelativeToLayoutsPage, Context);
            }
            catch (ConfigItemLockedException)
            {
                HandleErrorSection(Helpers.GetResource(Constants.RESOURCE_MESSAGE_ITEM_LOCKED));
            }
            catch (Exception ex)
            {
                HandleErrorSection(ExceptionMessage.GetUserFriendly(ex));
            }
        }

        /// <summary>
        /// Runs no validation. It takes back any pending mapping, stores the current connection
        /// data with the mapping display type, and opens the mapping dialog.
        /// </summary>
        protected void btnCheckFields_Click(object sender, EventArgs e)
        {
            ClearLabels();
            ReadWebProperties();
            SetWebProperties(Constants.DISPLAY_TYPE_MAPPING);
            RegisterPreviewPopupScript();
        }

        protected void btnCreateList_Click(object sender, EventArgs e)
        {
            ClearLabels();
            // The checks stop at the first failure. The primary key is validated only when one was
            // entered, so a list can be created without keys.
            if (!ConnectionStringIsValid())
                return;
            if (!SelectStatementIsValid())
                return;
            // Placed after the connection checks and before the key check, so that
            // PrimaryKeyServerValidation sees the mapping returned by the dialog.
            ReadWebProperties();
            if (!string.IsNullOrEmpty(tbPrimaryKey.Text))
            {
                if (!PrimaryKeyIsValid())
                    return;
            }
            CreateListStructure();
        }

        protected void btnUpdateList_Click(object sender, EventArgs e)
        {
            SPUtility.ValidateFormDigest();
            ClearLabels();
            ReadWebProperties();
            // All four checks must pass. An empty primary key passes both key checks, because
            // PrimaryKeyServerValidation and PrimaryKeyIsValidInSpList each accept an empty key.
            if (ConnectionStringIsValid() && SelectStatementIsValid() && PrimaryKeyIsValid() &&
                PrimaryKeyIsValidInSpList())
            {
                UpdateList();
            }
        }

        protected void btnDataPreview_Click(object sender, EventArgs e)
        {
            ClearLabels();
            ReadWebProperties();
            // The preview needs only a working connection and statement. The values go to the
            // property bag with the preview display type before the dialog opens.
            if (ConnectionStringIsValid() && SelectStatementIsValid())
            {
                SetWebProperties(Constants.DISPLAY_TYPE_PREVIEW);
                RegisterPreviewPopupScript();
            }
        }

        private bool ConnectionStringIsValid()
        {
            // Page.IsValid covers every validator validated so far in this request, not just this
            // group. The handlers chain these checks with &&, so they stop at the first failure.
            Validate("vgConnectionString");
            return IsValid;
        }

        private bool SelectStatementIsValid()
        {
            // The list provider has no select statement (its field is cleared and disabled), so
            // the statement group is skipped and counted as valid.
            if (IsLayer2ListProvider())
                return true;
            Validate("vgSelectStatement");
            return IsValid;
        }

        private bool PrimaryKeyIsValid()
        {
            Validate("vgPrimaryKey");
            return IsValid;
        }

        private bool PrimaryKeyIsValidInSpList()
        {
            // Only the success CSS class is set here, and callers set the success text. On failure
            // the raw exception message is shown with the warning style, and the method returns
            // false.
            if (!string.IsNullOrEmpty(tbPrimaryKey.Text))
            {
                try
                {
                    CheckForFieldsInList(tbPrimaryKey.Text);
                    lblPrimaryKeyValidation.CssClass = Constants.CSS_CLASS_VALIDATION_SUCCESSFUL;
                }
                catch (Exception ex)
                {
                    lblPrimaryKeyValidation.Text = ex.Message;
                    lblPrimaryKeyValidation.CssClass = Constants.CSS_CLASS_VALIDATION_WARNING;
                    return false;
                }
            }
            return true;
        }

        protected void ConnectionStringServerValidation(object sender, ServerValidateEventArgs args)
        {
            try
            {
                // Opens the source with the typed connection string, provider and statement under
                // the parsed timeout. Any exception, including a bad timeout, marks the validator
                // invalid and uses the raw exception message as its text.
                var dataOp = new ImpersonatedDataAccess(tbConnectionstring.Text, SelectedProvider, tbSelectStatement.Text, null, int.Parse(TimeOut));
                dataOp.ValidateConnection();
                args.IsValid = true;
            }
            catch (Exception ex)
            {
                cvConnectionString.ErrorMessage = ex.Message;
                args.IsValid = false;
            }
        }

        protected void PrimaryKeyServerValidation(object sender, ServerValidateEventArgs args)
        {
            try
            {
                var keys = Helpers.GetPrimaryKeyFieldNamesAsArray(tbPrimaryKey.Text);
                // An empty key list is valid. Otherwise the keys are checked against settings
                // built from the current form, using the web's language as an LCID.
                if (keys.Length.CompareTo(0) == 0)
                {
                    args.IsValid = true;
                }
                else
                {
                    _businessDataListConnectorLogic.Init(List);
                    var settings = GetListSettings();
                    BusinessDataListConnectorLogic.CheckEnteredPrimaryKeys(settings, (int)Web.Language);
                    args.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                cvPrimaryKey.ErrorMessage = ex.Message;
                args.IsValid = false;
            }
        }

        protected void SelectStatementServerValidation(object sender, ServerValidateEventArgs args)
        {
            try
            {
                // Same construction as the connection check, but it validates the statement.
                // Failures get the user-friendly message rather than the raw one.
                var dataOp = new ImpersonatedDataAccess(tbConnectionstring.Text, SelectedProvider, tbSelectStatement.Text, null, int.Parse(TimeOut));
                dataOp.ValidateSelectStatement();
                args.IsValid = true;
            }
            catch (Exception ex)
            {
                cvSelectStatement.ErrorMessage = ExceptionMessage.GetUserFriendly(ex);
                args.IsValid = false;
            }
        }

        protected void btnConnectionStringValidation_Click(object sender, EventArgs e)
        {
            ClearLabels();
            ReadWebProperties();
            if (ConnectionStringIsValid())
            {
                try
                {
                    // A second data access object is built with an empty statement, just to fetch
                    // the connection information text shown on success.
                    var dataOp = new ImpersonatedDataAccess(tbConnectionstring.Text, SelectedProvider, string.Empty, null, int.Parse(TimeOut));
                    lblConnectionStringValidation.Text = dataOp.GetConnectionInformation();
                    lblConnectionStringValidation.CssClass = Constants.CSS_CLASS_VALIDATION_SUCCESSFUL;
                }
                catch (Exception ex)
                {
                    lblConnectionStringValidation.Text = ExceptionMessage.GetUserFriendly(ex);
                    lblConnectionStringValidation.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
                }
            }
        }

        protected void btnSelectStatementValidation_Click(object sender, EventArgs e)
        {
            ClearLabels();
            ReadWebProperties();
            if (ConnectionStringIsValid() && SelectStatementIsValid())
            {
                // Only success is written here. A failure appears through the statement
                // validator's own error message.
                lblSelectStatementValidation.Text = Helpers.GetResource(Constants.RESOURCE_VALIDATION_SUCCESSFUL);
            }
        }

        protected void btnPrimaryKeyValidation_Click(object sender, EventArgs e)
        {
            ClearLabels();
            ReadWebProperties();

            // An empty key gets an informational message, and no validation runs at all.
            if (string.IsNullOrEmpty(tbPrimaryKey.Text))
            {
                lblPrimaryKeyValidation.Text = Helpers.GetResource(Constants.RESOURCE_VALIDATION_EMPTY_PRIMARYKEY);
            }
            else
            {
                try
                {

                    if (ConnectionStringIsValid() && SelectStatementIsValid() && PrimaryKeyIsValid() &&
                        PrimaryKeyIsValidInSpList())
                    {
                        lblPrimaryKeyValidation.Text =
                            Helpers.GetResource(Constants.RESOURCE_MESSAGE_ALL_PKS_EXIST_IN_DB_AND_LIST);
                        // After a successful key check, write-back may become available, except
                        // for the list provider, where it stays off.
                        if (!IsLayer2ListProvider()) CheckForSyncAvailability();
                    }
                }
                catch (Exception ex)
                {
                    lblPrimaryKeyValidation.Text = ExceptionMessage.GetUserFriendly(ex);
                    lblPrimaryKeyValidation.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
                }
            }
        }

        private void UpdateList()
        {
            // startTime goes to the logic and is also the base of the duration shown. Settings
            // starts as an empty object so the catch block can read PrimaryKeys even when
            // GetListSettings throws.
            var startTime = DateTime.Now;
            var settings = new ListSettings();
            try
            {
                _businessDataListConnectorLogic.Init(List);
                settings = GetListSettings();
                var result = _businessDataListConnectorLogic.UpdateListWithDetailedResult(settings, startTime);
                var duration = DateTime.Now - startTime;

                // Any reported error switches the label to the failed style and uses the message
                // variant with an HTML error link. lblUpdateListOutput is a Label, which does not
                // encode its Text, so the link renders as markup.
                lblUpdateListOutput.CssClass = result.Errors.Count == 0
                    ? Constants.CSS_CLASS_VALIDATION_SUCCESSFUL
                    : Constants.CSS_CLASS_VALIDATION_FAILED;
                var resultInfo = result.ResultMessage;

                // The duration is a TimeSpan in its default format. A run of 12.5 seconds shows as
                // 00:00:12.5000000 after the success text.
                var timeInfo = $"{Helpers.GetResource(Constants.RESOURCE_UPDATE_LIST_SUCCESSFUL)}{duration}";
                if (result.Errors.Count > 0)
                {
                    resultInfo = result.ResultMessageWithHtmlErrorLink;
                }

                lblUpdateListOutput.Text = $"{resultInfo}, {timeInfo}";
            }
            catch (ConfigItemLockedException)
            {
                lblUpdateListOutput.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
                lblUpdateListOutput.Text = Helpers.GetResource(Constants.RESOURCE_MESSAGE_ITEM_LOCKED);
            }
            catch (Exception ex)
            {
                var errorInfo = ex.Message;
                //Reader not valid message can be caused because query contains non unique key fields.
                if (errorInfo.Contains("L2:ufm006"))
                    errorInfo = string.Format(errorInfo.Replace("(L2:ufm006)", string.Empty), settings.PrimaryKeys);

                var prefixInfo = Helpers.GetResource(Constants.RESOURCE_UPDATE_LIST_FAILED);
                lblUpdateListOutput.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
                lblUpdateListOutput.Text = prefixInfo + errorInfo;
            }
        }

        private ListSettings GetListSettings()
        {
            // With the timer job off, the next run is DateTime.MinValue and the interval is empty.
            // FillControlValues treats MinValue as no date.
            var nextRun = cbTimerJob.Checked ? dateNextRun.SelectedDate : DateTime.MinValue;
            var interval = GetIntervalFromTextBox();
            var delay = GetDelayFromTextBox();

            var settings = new ListSettings(tbConnectionstring.Text, SelectedProvider, tbSelectStatement.Text, tbPrimaryKey.Text, Web.ID, List.ID, cbTimerJob.Checked, chkEnableSync.Checked, chkLocked.Checked, TimeOut, interval, nextRun)
            {
                DelayUntilUnlock = delay,
                EmailAddress = txtErrorReporting.Text,
                MappingTable = MappingXml
            };

            // The page has no controls for the disable-delete, insert and update flags or for
            // DoNotRecycle. They are copied from the stored settings so that a save keeps them,
            // unless the stored settings are empty.
            var sharepointSettings = _businessDataListConnectorLogic.LoadSettings();
            if (!sharepointSettings.Empty)
            {
                settings.DisableDeleteOnSharePoint = sharepointSettings.DisableDeleteOnSharePoint;
                settings.DisableInsertOnSharePoint = sharepointSettings.DisableInsertOnSharePoint;
                settings.DisableUpdateOnSharePoint = sharepointSettings.DisableUpdateOnSharePoint;
                settings.DoNotRecycle = sharepointSettings.DoNotRecycle;
            }

            return settings;
        }

        private int GetDelayFromTextBox()
        {
            // Yields minutes, or -1 for "not set". Blank and "abc" both give -1, while "15" gives
            // 15. FillControlValues shows only values of 0 or more, so -1 comes back as an empty
            // box.
            var delayInfo = string.IsNullOrEmpty(txtDelayUntilUnlock.Text) ? (-1).ToString(CultureInfo.InvariantCulture) : txtDelayUntilUnlock.Text;
            int minutes = 0;
            return int.TryParse(delayInfo, out minutes) ? minutes : -1;
        }

        private string GetIntervalFromTextBox()
        {
            // Returns text, not a number. Off gives empty, blank or "abc" gives UPDATE_INTERVAL,
            // and "30" gives "30".
            if (!cbTimerJob.Checked)
                return string.Empty;

            var interval = string.IsNullOrEmpty(txtInterval.Text) ? Constants.UPDATE_INTERVAL.ToString() : txtInterval.Text;
            int minutes = 0;
            return int.TryParse(interval, out minutes) ? interval : Constants.UPDATE_INTERVAL.ToString();
        }

        private void CreateListStructure()
        {
            try
            {
                _businessDataListConnectorLogic.Init(List);
                var settings = GetListSettings();

                // Extends the list's structure from the settings. Only after that succeeds are the
                // update, check-fields and timer-job controls enabled, since they need that
                // structure.
                _businessDataListConnectorLogic.ExpandList(settings);

                btnUpdateList.Enabled = true;
                btnCheckFields.Enabled = true;
                cbTimerJob.Enabled = true;

                CreateDurationOutput(DateTime.Now);
            }
            catch (FieldMappingException)
            {
                lblCreateListOutput.Text = Helpers.GetResource(Constants.RESOURCE_CREATE_STRUCTURE_MAPPINGFAILED);
                lblCreateListOutput.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
            }
            catch (Exception ex)
            {
                var errorInfo= Helpers.GetResource(Constants.RESOURCE_CREATE_STRUCTURE_FAILED);
                lblCreateListOutput.CssClass = Constants.CSS_CLASS_VALIDATION_FAILED;
                lblCreateListOutput.Text = errorInfo + ex.Message;
            }
        }

        /// <summary>
        /// Reports the time elapsed since startTime, appended to the success text in TimeSpan's
        /// default format.
        /// </summary>
        private void CreateDurationOutput(DateTime startTime)
        {
            var endTime = DateTime.Now;
            var duration = endTime - startTime;

            var resultInfo = Helpers.GetResource(Constants.RESOURCE_CREATE_STRUCTURE_SUCCESSFUL);

            lblCreateListOutput.CssClass = Constants.CSS_CLASS_VALIDATION_SUCCESSFUL;
            lblCreateListOutput.Text = resultInfo + duration;
        }

        private void FillControlValues(ListSettings settings)
        {

            // Each mask is a format string filled with a stored value through string.Format below.
            var lastRunDisplayMask = Helpers.GetResource(Constants.RESOURCE_LASTRUN_LABELPATTERN);
            var lastDurationDisplayMask = Helpers.GetResource(Constants.RESOURCE_LASTDURATION_LABELPATTERN);
            var lastMessageDisplayMask = Helpers.GetResource(Constants.RESOURCE_LASTMESSAGE_LABELPATTERN);

            cbTimerJob.Checked = settings.HasTimerJob;
            tbPrimaryKey.Text = settings.PrimaryKeys;
            tbConnectionstring.Text = settings.ConnectionString;
            // Set before the IsLayer2ListProvider check below, which reads the dropdown's selected
            // item.
            SelectedProvider = settings.Provider;
            tbSelectStatement.Text = settings.SelectStatement;
            TimeOut = settings.TimeOut;
            MappingXml = settings.MappingTable;
            chkEnableSync.Checked = settings.UseWriteBack;
            chkLocked.Checked = settings.Locked;
            // Negative delays mean "not set" (see GetDelayFromTextBox), so they leave the box
            // empty.
            if (settings.DelayUntilUnlock >= 0)
                txtDelayUntilUnlock.Text = settings.DelayUntilUnlock.ToString();
            txtErrorReporting.Text = settings.EmailAddress;

            ToggleTimerJobControls(settings.HasTimerJob);
            // The locked checkbox and delay box appear only when the stored settings are locked.
            // This page can therefore clear a lock but not set one.
            ToggleLockedControls(settings.Locked);
            if (IsLayer2ListProvider())
            {
                ToggleStatementField(false);
                chkEnableSync.Checked = false;
                chkEnableSync.Enabled = false;
            }

            txtInterval.Text = settings.Interval;
            if (settings.NextRun != DateTime.MinValue)
                dateNextRun.SelectedDate = settings.NextRun;
            // An empty value or the int.MinValue string both mean "no duration", and nothing is
            // written for them. The same goes for LastRun at DateTime.MinValue and for an empty
            // LastMessage.
            if (!string.IsNullOrEmpty(settings.LastDuration) && !settings.LastDuration.Equals(int.MinValue.ToString()))
                lblLastDurationValue.Text = string.Format(lastDurationDisplayMask, settings.LastDuration);
            if (settings.LastRun != DateTime.MinValue)
                lblLastRunValue.Text = string.Format(lastRunDisplayMask, settings.LastRun);
            if (!string.IsNullOrEmpty(settings.LastMessage))
                lblLastMessageValue.Text = string.Format(lastMessageDisplayMask, settings.LastMessage);
        }

        private void ToggleLockedControls(bool visible)
        {
            chkLocked.Visible = visible;
            lblDelayUntilUnlock.Visible = visible;
            txtDelayUntilUnlock.Visible = visible;
        }

        /// <summary>
        /// Controls visibility only. The enabled state is set separately in
        /// CheckTimerJobControlsEnabling.
        /// </summary>
        private void ToggleTimerJobControls(bool visible)
        {
            txtInterval.Visible = visible;
            dateNextRun.Visible = visible;
            lblInterval.Visible = visible;
            lblNextRun.Visible = visible;
            lblLastRun.Visible = visible;
            lblLastMessage.Visible = visible;
            lblLastDuration.Visible = visible;
            lblLastDurationValue.Visible = visible;
            lblLastMessageValue.Visible = visible;
            lblLastRunValue.Visible = visible;
        }


        /// <summary>
        /// Attaches client-side confirmations to buttons. An ASP.NET button posts back only when
        /// its OnClientClick returns a value other than false.
        /// </summary>
        private void AddClientConfirmJavaScript()
        {
            AddUpdateListConfirmBox();
            AddDeleteButtonConfirmBox();
            AddPrimaryKeyNullConfirmBox();
        }

        private void AddUpdateListConfirmBox()
        {
            var confirmMessage = Helpers.GetResource(Constants.RESOURCE_MESSAGE_BOX_CREATE_STRUCTURE_TEXT);
            // The resource text is placed inside a single-quoted script string, which the client
            // function receives.
            btnUpdateList.OnClientClick = "javascript:return Layer2Bdlc.registerConfirmPopup('" + confirmMessage +
                                          "')";
        }

        private void AddDeleteButtonConfirmBox()
        {
            var confirmMessage = Helpers.GetResource(Constants.RESOURCE_MESSAGE_BOX_DELETE_ITEM_TEXT);
            btnDelete.OnClientClick = "javascript:return Layer2Bdlc.registerConfirmPopup('" + confirmMessage + "')";
        }

        private void AddPrimaryKeyNullConfirmBox()
        {
            var clientMessage = Helpers.GetResource(Constants.RESOURCE_MESSAGE_BOX_PRIMARYKEY_ISNULL_TEXT);
            // Both save buttons get the same check, given the text box's client ID so that the
            // script can read the entered key.
            btnSaveBottom.OnClientClick = "javascript:return Layer2Bdlc.validatePrimaryKeyTextBox('" + tbPrimaryKey.ClientID + "', '" + clientMessage + "')";
            btnSaveTop.OnClientClick = "javascript:return Layer2Bdlc.validatePrimaryKeyTextBox('" + tbPrimaryKey.ClientID + "', '" + clientMessage + "')";
        }

        private void RegisterPrimaryKeyCheckScript()
        {
            var clientMessage = Helpers.GetResource(Constants.RESOURCE_MESSAGE_BOX_PRIMARYKEY_ISNULL_TEXT);
            // REPLACEME is replaced with the resource message. The function is registered under
            // the fixed key "PrimaryKeyCheck".
            var script = "function CheckPrimaryKey(x){" +
                         "alert('Test');"+
                         "var s_len=x.value.length;" +
                         "if(s_len==0){alert(REPLACEME);}" +
                         "}";
            script = script.Replace("REPLACEME", clientMessage);
            var sb = new StringBuilder();
            sb.Append("<script type=\"text/javascript\">");
            sb.Append(script);
            sb.Append("</script>");

            // ClientScriptManager ignores a second registration with the same type and key, so
            // repeated calls in one request emit the block once.
            ClientScript.RegisterClientScriptBlock(typeof(string), "PrimaryKeyCheck", sb.ToString(), false);
        }

        private void RegisterPopupScript()
        {
            // Acts only on postbacks where SetWebProperties raised the view-state flag. The flag
            // is cleared first, so the dialog opens once per request that asks for it, not again
            // on later postbacks.
            if (!IsPostBack) return;
            if (ViewState[Constants.VIEW_STATE_KEY_SHOW_POP_UP] == null) return;
            if (!(bool)ViewState[Constants.VIEW_STATE_KEY_SHOW_POP_UP]) return;
            ViewState[Constants.VIEW_STATE_KEY_SHOW_POP_UP] = false;

            // A handler in the same request may already have registered "PreviewPopUp". The
            // duplicate key is ignored, so the dialog script appears once.
            RegisterPreviewPopupScript();
            RegisterPrimaryKeyCheckScript();
        }

        private void RegisterPreviewPopupScript()
        {
            // The dialog gets the web URL and list ID. It finds the connection data through the
            // property bag keys that SetWebProperties derives from the same list ID.
            var listId = List.ID.ToString();
            var sb = new StringBuilder();
            sb.Append("<script type=\"text/javascript\">");
            sb.Append("Layer2Bdlc.openMappingModalDialog('" + Web.Url + "', '" + listId + "');");
            sb.Append("</script>");

            ClientScript.RegisterClientScriptBlock(typeof(string), "PreviewPopUp", sb.ToString(), false);
        }

        /// <summary>
        /// Covers the text boxes and the main buttons but not btnDelete or chkLocked, which only
        /// DisableControls switches off.
        /// </summary>
        private void ToggleAllControls(bool enable)
        {
            tbConnectionstring.Enabled = enable;
            tbSelectStatement.Enabled = enable;
            tbPrimaryKey.Enabled = enable;
            btnDataPreview.Enabled = enable;
            btnPrimaryKeyValidation.Enabled = enable;
            btnSelectStatementValidation.Enabled = enable;
            btnConnectionStringValidation.Enabled = enable;
            btnCreateList.Enabled = enable;
            btnCheckFields.Enabled = enable;
            btnUpdateList.Enabled = enable;
            cbTimerJob.Enabled = enable;
            btnSaveTop.Enabled = enable;
            btnSaveBottom.Enabled = enable;
            ddlConnectionProvider.Enabled = enable;
            chkEnableSync.Enabled = enable;
        }

        /// <summary>
        /// Runs on every request, because the labels come from resources rather than view state.
        /// </summary>
        private void SetControlsText()
        {
            ifsDemoHint.Title = Helpers.GetResource(Constants.RESOURCE_DEMO_CAPTION); lblDemoVersionDescription.Text = Helpers.GetResource(Constants.RESOURCE_DEMO_DESCRIPTION);
            fslPageTitle.Text = Helpers.GetResource(Constants.RESOURCE_PAGE_TITLE_WINDOW);
            fslPageTitleInTitleArea.Text = Helpers.GetResource(Constants.RESOURCE_PAGE_TITLE);
            btnSaveTop.Text = Helpers.GetResource(Constants.RESOURCE_BTN_OK);
            btnCancelTop.Text = Helpers.GetResource(Constants.RESOURCE_BTN_CANCEL);
            btnDelete.Text = Helpers.GetResource(Constants.RESOURCE_LINK_DELETE_ITEM);

            ifsConnectionProvider.Title = Helpers.GetResource(Constants.RESOURCE_CONNECTION_PROVIDER_SECTION_HEADER);
            lblConnectionProviderDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_CONNECTION_PROVIDER_SECTION_DESCRIPTION);
            ifcConnectionProvider.LabelText = Helpers.GetResource(Constants.RESOURCE_CONNECTION_PROVIDER_HEADER);

            ifsConnectionString.Title = Helpers.GetResource(Constants.RESOURCE_CONNECTION_STRING_SECTION_HEADER);
            lblConnectionStringDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_CONNECTION_STRING_SECTION_DESCRIPTION);
            lblConnectionStringHelptext.Text = Helpers.GetResource(Constants.RESOURCE_CONNECTION_STRING_HELPTEXT);
            ifcConnectionString.LabelText = Helpers.GetResource(Constants.RESOURCE_CONNECTION_STRING_HEADER);

            btnConnectionStringValidation.Text = Helpers.GetResource(Constants.RESOURCE_CONNECTION_STRING_VALIDATE_BTN);

            ifsSelectStatement.Title = Helpers.GetResource(Constants.RESOURCE_SELECT_STATEMENT_SECTION_HEADER);
            lblSelectStatementDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_SELECT_STATEMENT_SECTION_DESCRIPTION);
            ifcSelectStatement.LabelText = Helpers.GetResource(Constants.RESOURCE_SELECT_STATEMENT_HEADER);
            btnSelectStatementValidation.Text =
                Helpers.GetResource(Constants.RESOURCE_SELECT_STATEMENT_VALIDATE_BTN);
            btnDataPreview.Text = Helpers.GetResource(Constants.RESOURCE_PREVIEW_BTN);


            ifsPrimaryKey.Title = Helpers.GetResource(Constants.RESOURCE_PRIMARY_KEY_SECTION_HEADER);
            lblPrimaryKeyDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_PRIMARY_KEY_SECTION_DESCRIPTION);
            ifcPrimaryKey.LabelText = Helpers.GetResource(Constants.RESOURCE_PRIMARY_KEY_HEADER);
            btnPrimaryKeyValidation.Text = Helpers.GetResource(Constants.RESOURCE_PRIMARY_KEY_VALIDATE_BTN);

            ifsSharePoint.Title = Helpers.GetResource(Constants.RESOURCE_SHAREPOINT_SECTION_HEADER);
            lblSharePointDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_SHAREPOINT_SECTION_DESCRIPTION);
            ifcSharePoint.LabelText = Helpers.GetResource(Constants.RESOURCE_CREATE_LIST_DESCRIPTION);
            ifcUpdateList.LabelText = Helpers.GetResource(Constants.RESOURCE_UPDATE_LIST_DESCRIPTION);
            btnCreateList.Text = Helpers.GetResource(Constants.RESOURCE_CREATE_LIST_BTN);
            btnUpdateList.Text = Helpers.GetResource(Constants.RESOURCE_UPDATE_LIST_BTN);
            btnCheckFields.Text = Helpers.GetResource(Constants.RESOURCE_CHECK_FIELDS_BTN); ;

            ifsTimerJob.Title = Helpers.GetResource(Constants.RESOURCE_TIMER_JOB_SECTION_HEADER);
            lblTimerJobDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_TIMER_JOB_SECTION_DESCRIPTION);
            ifcTimerJob.LabelText = Helpers.GetResource(Constants.RESOURCE_TIMER_JOB_SECTION_HEADER_RIGHT);

            lblInterval.Text = Helpers.GetResource(Constants.RESOURCE_INTERVAL_LABELTEXT);
            lblDelayUntilUnlock.Text = Helpers.GetResource(Constants.RESOURCE_DELAYUNTILUNLOCK_LABELTEXT);
            lblNextRun.Text = Helpers.GetResource(Constants.RESOURCE_NEXTRUN_LABELTEXT);
            cbTimerJob.Text = Helpers.GetResource(Constants.RESOURCE_TIMER_JOB_DESCRIPTION);
            chkLocked.Text = Helpers.GetResource(Constants.RESOURCE_LOCKED_LABELTEXT);

            ifsSync.Title = Helpers.GetResource(Constants.RESOURCE_SYNC_CAPTION);
            ifcWriteBack.LabelText = Helpers.GetResource(Constants.RESOURCE_SYNC_DESCRIPTION);
            lblSyncDescription.Text =
                Helpers.GetResource(Constants.RESOURCE_SYNC_SECTION_DESCRIPTION);
            chkEnableSync.Text = Helpers.GetResource(Constants.RESOURCE_SYNC_CHECKBOX_TEXT);

            btnSaveBottom.Text = Helpers.GetResource(Constants.RESOURCE_BTN_OK);
            btnCancelBottom.Text = Helpers.GetResource(Constants.RESOURCE_BTN_CANCEL);

            lnkVersion.Text = Constants.VERSION_NAME_PREFIX + BusinessDataListConnectorLogic.GetCurrentVersionAsString();
            lnkVersion.NavigateUrl = Helpers.GetResource(Constants.RESOURCE_PRODUCTURL);

            // Set here rather than in markup, so a provider change posts back and can reach the
            // provider-change handler before render.
            ddlConnectionProvider.AutoPostBack = true;

            linkListSettings.Text = List.Title;
            // The URL pattern gets the parent web URL as {0} and the list ID as {1}.
            linkListSettings.NavigateUrl = string.Format(VersionSpecificConstants.URL_PAGE_LISTSETTINGS, List.ParentWeb.Url, List.ID);

            lblLastDuration.Text = Helpers.GetResource(Constants.RESOURCE_LASTDURATION_LABEL);
            lblLastMessage.Text = Helpers.GetResource(Constants.RESOURCE_LASTMESSAGE_LABEL);
            lblLastRun.Text = Helpers.GetResource(Constants.RESOURCE_LASTRUN_LABEL);

            ifsErrorReporting.Title = Helpers.GetResource(Constants.RESOURCE_EMAIL_HEADER);
            ifcErrorReporting.LabelText = Helpers.GetResource(Constants.RESOURCE_EMAIL_LABELTEXT);
            lblErrorReportingDescription.Text = Helpers.GetResource(Constants.RESOURCE_EMAIL_DESC);
        }

        private void InitProviderDropDown()
        {
            // Fills the dropdown only when it is empty. On postbacks the items restored from view
            // state are kept, and nothing is added twice.
            if (ddlConnectionProvider.Items.Count == 0)
            {
                var listItems = Helpers.GetFacoryProviders();
                ddlConnectionProvider.Items.AddRange(listItems.ToArray());
            }
        }

        private void CheckForLayer2Providers()
        {
            // ClearLabels empties this label in handlers, but it is refilled on every render.
            lblInfoProviders.Text = Helpers.CheckForLayer2Providers();
        }

        /// <summary>
        /// Stores the current form values for the dialog, keyed by list ID and current user ID.
        /// Connection string, provider and statement are encrypted with RijndaelCiphering. Timeout,
        /// mapping, display type and primary key are stored as plain text.
        /// </summary>
        private void SetWebProperties(string display)
        {
            var props = Web.AllProperties;
            // Raising this flag makes RegisterPopupScript open the dialog during this request's
            // render.
            ViewState[Constants.VIEW_STATE_KEY_SHOW_POP_UP] = true; ;
            var listId = List.ID.ToString();
            var userId = Web.CurrentUser.ID.ToString();
            var conKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_CONNECTIONSTRING, listId, userId);
            var timeKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_TIMEOUT, listId, userId);
            var providerKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_PROVIDER, listId, userId);
            var selKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_SELECTSTATEMENT, listId, userId);
            var conValue = RijndaelCiphering.Encrypt(tbConnectionstring.Text);
            var provValue = RijndaelCiphering.Encrypt(SelectedProvider);
            var selValue = RijndaelCiphering.Encrypt(tbSelectStatement.Text);
            var mappingKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_MAPPING, listId, userId);

            // Each entry is added when missing and overwritten when present. For these keys,
            // re-running the method just replaces the old values.
            if (!props.ContainsKey(conKey))
            {
                props.Add(conKey, conValue);
            }
            else
            {
                props[conKey] = conValue;
            }

            if (!props.ContainsKey(providerKey))
            {
                props.Add(providerKey, provValue);
            }
            else
            {
                props[providerKey] = provValue;
            }

            if (!props.ContainsKey(selKey))
            {
                props.Add(selKey, selValue);
            }
            else
            {
                props[selKey] = selValue;
            }

            if (!props.ContainsKey(timeKey))
                props.Add(timeKey, TimeOut);
            else
                props[timeKey] = TimeOut;

            if (!props.ContainsKey(mappingKey))
                props.Add(mappingKey, MappingXml);
            else
                props[mappingKey] = MappingXml;

            // The display type and primary key keys are not formatted with the list or user. One
            // entry per web is shared by every list and user, and the last write wins.
            if (!props.ContainsKey(Constants.WEBPROPERTYKEY_DISPLAY_TYPE))
                props.Add(Constants.WEBPROPERTYKEY_DISPLAY_TYPE, display);
            else
                props[Constants.WEBPROPERTYKEY_DISPLAY_TYPE] = display;

            if (!props.ContainsKey(Constants.WEBPROPERTYKEY_HASPRIMARYKEY))
                props.Add(Constants.WEBPROPERTYKEY_HASPRIMARYKEY, tbPrimaryKey.Text);
            else
            {
                props[Constants.WEBPROPERTYKEY_HASPRIMARYKEY] = tbPrimaryKey.Text;
            }

            // Nothing reaches the property bag until Update persists it.
            Web.Update();
        }

        private void ReadWebProperties()
        {
            var props = Web.AllProperties;
            var listId = List.ID.ToString();
            var userId = Web.CurrentUser.ID.ToString();
            var mappingKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_MAPPING, listId, userId);

            // If the key exists with a value, it becomes the page's mapping XML and is then
            // removed, so each mapping is taken over only once. Otherwise the hidden field's value
            // stays.
            if (props.ContainsKey(mappingKey))
            {
                var value = props[mappingKey];
                if (value != null)
                {
                    MappingXml = props[mappingKey].ToString();
                    RemoveWebProperty(mappingKey, props);
                }
            }
        }

        /// <summary>
        /// Removes only this user's mapping entry for this list. The encrypted connection entries
        /// are left in place.
        /// </summary>
        private void RemoveWebProperties()
        {
            var props = Web.AllProperties;
            var listId = List.ID.ToString();
            var userId = Web.CurrentUser.ID.ToString();
            var mappingKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_MAPPING, listId, userId);
            RemoveWebProperty(mappingKey, props);
        }

        private void RemoveWebProperty(string key, Hashtable webProperties)
        {
            // Missing keys and null values are left alone, so Update runs only when something was
            // actually removed.
            if (webProperties.ContainsKey(key))
            {
                var value = webProperties[key];
                if (value != null)
                {
                    webProperties.Remove(key);
                    // AllowUnsafeUpdates is raised around Update because this also runs on the
                    // first GET request, where SharePoint rejects updates otherwise. It is lowered
                    // again right after.
                    Web.AllowUnsafeUpdates = true;
                    Web.Update();
                    Web.AllowUnsafeUpdates = false;
                }
            }
        }

        /// <summary>
        /// Clears the per-action output labels before a handler writes its own result, so only the
        /// latest action's messages show.
        /// </summary>
        private void ClearLabels()
        {
            lblInfoProviders.Text = string.Empty;
            lblConnectionStringValidation.Text = string.Empty;
            lblCreateListOutput.Text = string.Empty;
            lblPrimaryKeyValidation.Text = string.Empty;
            lblSelectStatementValidation.Text = string.Empty;
            lblUpdateListOutput.Text = string.Empty;
            lblSyncOutput.Text = string.Empty;
        }
    }

}
