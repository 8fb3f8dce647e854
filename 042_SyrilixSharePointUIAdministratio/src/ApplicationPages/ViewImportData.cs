/*
 * Shows a SharePoint list's pending import either as a preview of the external rows or as an
 * editable field-mapping grid. On first load it reads per-list, per-user settings from the web's
 * property bag, decrypts them, keeps them in ViewState and removes most of them from the bag. In
 * mapping mode the external data and the stored mapping XML are merged into MappingTable, which
 * the GridView binds to. Each grid edit writes to MappingTable, turns it back into XML, rebuilds
 * the table from that XML and saves the XML to the property bag.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.ApplicationPages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Data;
    using Syrilix.SharePoint.UI.Administration.Lists.Security;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using Syrilix.SharePoint.UI.Administration.Lists.DataLayer;
    using Syrilix.SharePoint.UI.Administration.Lists.Logging;
    using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
    using Syrilix.SharePoint.UI.Administration.Lists.Controls;
    using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
    using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;

    /// <summary>
    /// Every setting this page needs on later postbacks lives in ViewState, because the
    /// property-bag entries it read from are deleted on first load.
    /// </summary>
    public class ViewImportData : LayoutsPageBase
    {
        #region Variables
        /// <summary>
        /// Keys of the ViewState entries behind the properties below; each key must stay distinct
        /// or two properties would overwrite each other.
        /// </summary>
        private string _sessionKeyMappingTable = "mappingTable";
        private string _sessionKeyMappingKey = "mappingkey";
        private string _sessionKeyConnectionString = "ConnectionStringKey";
        private string _sessionKeyConnectionProvider = "connectionProviderKey";
        private string _sessionKeyTimeout = "timeoutKey";
        private string _sessionKeySelectStatement = "SelectStatementKey";
        private string _sessionKeyPrimaryKey = "_sessionKeyPrimaryKey";
        private string _sessionKeyMappingXmlString = "_sessionKeyMappingXmlString";
        private string _sessionKeyMappingXmlStringBackup = "_sessionKeyMappingXmlStringBackup";
        private string _displaynameColumn = "displayname";
        private string _internalnameColumn = "internalname";
        #endregion

        #region Controls
        private HtmlTableControl dataTableControl;
        protected GridView gridMapping;
        protected Label lblViewImportData;
        protected Label lblSQLMessage;
        protected Label Message;
        protected Panel pnlDataGridPanel;
        protected PlaceHolder plcHiddenControls;
        protected CheckBox useMapping;
        protected Panel pnlMappingError;
        protected Label lblErrorMapping;
        protected Button btnCancelMapping;
        protected Button btnDeleteMapping;
        protected UpdatePanel UpdatePanelError;
        protected UpdatePanel UpdatePanelMessages;
        protected Literal litPageTitle;
        protected Timer heartbeat;
        #endregion

        #region Properties

        /// <summary>
        /// Rebuilt by GetMergedMappingTable on each DisplayMapping; grid edits change it in place
        /// until the next rebuild.
        /// </summary>
        protected DataTable MappingTable
        {
            get { return (DataTable)ViewState[_sessionKeyMappingTable]; }
            set { ViewState[_sessionKeyMappingTable] = value; }
        }
        protected string MappingTableKey
        {
            get { return (string)ViewState[_sessionKeyMappingKey]; }
            set { ViewState[_sessionKeyMappingKey] = value; }
        }
        protected string ConnectionString
        {
            get { return (string)ViewState[_sessionKeyConnectionString]; }
            set { ViewState[_sessionKeyConnectionString] = value; }
        }
        protected string ConnectionProvider
        {
            get { return (string)ViewState[_sessionKeyConnectionProvider]; }
            set { ViewState[_sessionKeyConnectionProvider] = value; }
        }
        protected string SelectStatement
        {
            get { return (string)ViewState[_sessionKeySelectStatement]; }
            set { ViewState[_sessionKeySelectStatement] = value; }
        }
        protected string PrimaryKey
        {
            get { return (string)ViewState[_sessionKeyPrimaryKey]; }
            set { ViewState[_sessionKeyPrimaryKey] = value; }
        }
        protected string MappingXmlString
        {
            get { return (string)ViewState[_sessionKeyMappingXmlString]; }
            set { ViewState[_sessionKeyMappingXmlString] = value; }
        }
        protected string MappingXmlStringBackup
        {
            get { return (string)ViewState[_sessionKeyMappingXmlStringBackup]; }
            set { ViewState[_sessionKeyMappingXmlStringBackup] = value; }
        }
        /// <summary>
        /// Reading this before ReadWebProperties has stored a value throws, because the unset
        /// ViewState entry is null and cannot be cast to int.
        /// </summary>
        protected int Timeout
        {
            get { return (int)ViewState[_sessionKeyTimeout]; }
            set { ViewState[_sessionKeyTimeout] = value; }
        }

        /// <summary>
        /// Taken from the query string on every request; InternalList turns it into a Guid, so a
        /// missing or malformed value makes any use of InternalList throw.
        /// </summary>
        protected string ListId
        {
            get { return Request.QueryString[Constants.LIST]; }
        }
        /// <summary>
        /// Both failure flags must be set, as GetMergedMappingTable does, before
        /// SetMappingInfoMessage reads them, or the cast of the null entry throws.
        /// </summary>
        protected bool FailedMapping
        {
            get { return (bool)(ViewState["FailedMapping"]); }
            set { ViewState["FailedMapping"] = value; }
        }
        protected bool FailedPrimaryKeyMapping
        {
            get { return (bool)(ViewState["FailedPrimaryKeyMapping"]); }
            set { ViewState["FailedPrimaryKeyMapping"] = value; }
        }
        #endregion

        #region lazy loading

        private SPList _internalList = null;
        /// <summary>
        /// Cached in a plain field, so the list is looked up at most once per request and again on
        /// the next postback.
        /// </summary>
        protected SPList InternalList
        {
            get
            {
                if (_internalList == null)
                    _internalList = this.Web.Lists.GetList(new Guid(ListId), false);

                return _internalList;
            }
        }

        #endregion

        #region overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // ViewState holds connection settings, so it is encrypted on every request.
            RegisterRequiresViewStateEncryption();

            // Settings are read and removed from the property bag only on the first GET; postbacks
            // rely on the values already in ViewState.
            if (IsPostBack == false)
                Display();
        }
        #endregion

        #region GUI

        private void Display()
        {
            // The current user's ID is part of every per-user property key, so each user sees only
            // the import they prepared for this list.
            int uid = this.Web.CurrentUser.ID;
            string displayType = Constants.DISPLAY_TYPE_PREVIEW;
            // displayType starts as preview but is overwritten from the property bag; when reading
            // fails nothing is shown beyond the error that ReadWebProperties sets.
            bool success = ReadWebProperties(uid, ref displayType);

            if (success)
            {
                // Only an exact match with the preview constant gives the preview; any other
                // stored value opens the mapping grid.
                if (displayType.Equals(Constants.DISPLAY_TYPE_PREVIEW))
                {
                    litPageTitle.Text = Helpers.GetResource(Constants.RESOURCE_PREVIEW_BTN);
                    gridMapping.Visible = false;
                    DisplayPreview();
                }
                else
                {
                    litPageTitle.Text = Helpers.GetResource(Constants.RESOURCE_MESSAGE_FIELDMAPPING_PREVIEW_TITLE);
                    DisplayMapping();
                }
            }
        }
        /// <summary>
        /// Returns false after putting an error message on the page; a missing key makes ToString
        /// on a null entry throw, which lands in the NullReferenceException branch.
        /// </summary>
        private bool ReadWebProperties(int userId,ref string display)
        {
            bool result;
            try
            {
                var webProperties = Web.AllProperties;
                // Keys are built from patterns filled with the list ID and user ID, so two users
                // importing into the same list do not share settings.
                string webPropertyKeyConnectionString = string.Format(Constants.WEBPROPERTYKEY_PATTERN_CONNECTIONSTRING,ListId,userId);
                string webPropertyKeyProvider = string.Format(Constants.WEBPROPERTYKEY_PATTERN_PROVIDER,ListId,userId);
                string webPropertyKeySelect = string.Format(Constants.WEBPROPERTYKEY_PATTERN_SELECTSTATEMENT,ListId,userId);
                string webPropertyKeyTimeout = string.Format(Constants.WEBPROPERTYKEY_PATTERN_TIMEOUT,ListId,userId);
                MappingTableKey = string.Format(Constants.WEBPROPERTYKEY_PATTERN_MAPPING,ListId,userId);                

                // Connection string, provider and select statement are stored encrypted and are
                // decrypted with RijndaelCiphering before going into ViewState.
                ConnectionString = RijndaelCiphering.Decrypt(webProperties[webPropertyKeyConnectionString].ToString());
                ConnectionProvider = RijndaelCiphering.Decrypt(webProperties[webPropertyKeyProvider].ToString());
                SelectStatement = RijndaelCiphering.Decrypt(webProperties[webPropertyKeySelect].ToString());
                 display = webProperties[Constants.WEBPROPERTYKEY_DISPLAY_TYPE].ToString();
                // Display type and primary key are read from keys that do not include the list or
                // user, and, unlike the four keys removed below, they stay in the bag.
                PrimaryKey = webProperties[Constants.WEBPROPERTYKEY_HASPRIMARYKEY].ToString();
                MappingXmlString = webProperties[MappingTableKey].ToString();
                MappingXmlStringBackup = webProperties[MappingTableKey].ToString();
                // Example: a stored "45" gives Timeout 45; a missing, non-string or unparsable
                // value makes TryParse fail and gives 30.
                int timeout = 30;
                if (int.TryParse(webProperties[webPropertyKeyTimeout] as string, out timeout))
                    Timeout = timeout;
                else
                    Timeout = 30;

                // Removing these keys makes the handoff one-time: loading the page fresh again
                // finds them missing and shows the invalid-form message. The mapping XML survives
                // in ViewState and PersistMappingXml writes it back later.
                webProperties.Remove(webPropertyKeyConnectionString);
                webProperties.Remove(webPropertyKeyProvider);
                webProperties.Remove(webPropertyKeySelect);
                webProperties.Remove(MappingTableKey);

                // AllowUnsafeUpdates is raised only around Update so the property-bag change can
                // be saved during a GET request, then lowered again.
                Web.AllowUnsafeUpdates = true;
                Web.Update();
                Web.AllowUnsafeUpdates = false;
                result = true;
            }
            catch (NullReferenceException nre)
            {
                Logger.LogError(LogCategory.UnknownError, "ViewImportData.OnLoad NullReference", nre);

                string errorMessage = Helpers.GetResource(Constants.RESOURCE_ERROR_INVALID_PREVIEW_FORM);
                lblSQLMessage.Text = errorMessage;
                useMapping.Visible = false;
                result = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.UnknownError, "ViewImportData.OnLoad", ex);

                string errorMessage = Helpers.GetResource(Constants.RESOURCE_ERROR_OPENING_PREVIEW_FORM);
                errorMessage = string.Format(errorMessage, ExceptionMessage.GetUserFriendly(ex));
                lblSQLMessage.Text = errorMessage;
                useMapping.Visible = false;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Renders the preview-sized result of the stored select statement as an HTML table; any
        /// failure is logged and shown as a message.
        /// </summary>
        private void DisplayPreview()
        {
            try
            {
                useMapping.Visible = false;
                // The same four ViewState settings feed this data access here and in
                // GetMergedMappingTable, with null passed as the fourth argument in both.
                ImpersonatedDataAccess dataAccess = new ImpersonatedDataAccess(ConnectionString, ConnectionProvider, SelectStatement, null, Timeout);
                // The table control is added only in this first-load path, so it appears on the
                // page only when Display runs.
                dataTableControl = new HtmlTableControl(dataAccess.GetData(NumberOfData.Preview));
                pnlDataGridPanel.Controls.Add(dataTableControl);
                string tabledisplay = Helpers.GetResource(Constants.RESOURCE_MESSAGE_TOP_ROWS_DISPLAYED);
                lblViewImportData.Text = tabledisplay;
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.UnknownError, "ViewImportData.DisplayPreview", ex);
                string errorMessage = Helpers.GetResource(Constants.RESOURCE_ERROR_LOADING_DATA_FOR_PREVIEW);
                errorMessage = string.Format(errorMessage, ExceptionMessage.GetUserFriendly(ex));
                lblSQLMessage.Text = errorMessage;
                useMapping.Visible = false;
            }
        }
        /// <summary>
        /// Rebuilds and rebinds the mapping grid; it is called on first load and again after every
        /// mapping change, delete or checkbox toggle.
        /// </summary>
        private void DisplayMapping()
        {
            try
            {
                useMapping.Visible = true;
                pnlMappingError.Visible = false;
                // This fills MappingTable and the two failure flags that BindData and
                // SetMappingInfoMessage then read.
                GetMergedMappingTable();
                BindData();

                SetMappingInfoMessage();

            }
            catch (InvalidMappingXmlException)
            {
                // Mapping XML that cannot be used is reported in the separate error panel, and the
                // custom-mapping checkbox is hidden.
                string errorMessage = Helpers.GetResource(Constants.RESOURCE_ERROR_INVALID_MAPPINGXML);
                lblErrorMapping.Text = errorMessage;
                pnlMappingError.Visible = true;
                useMapping.Visible = false;
            }
            catch (Exception ex)
            {
                string errorMessage = Helpers.GetResource(Constants.RESOURCE_ERROR_LOADING_DATA_FOR_PREVIEW);
                errorMessage = string.Format(errorMessage, ExceptionMessage.GetUserFriendly(ex));
                lblSQLMessage.Text = errorMessage;
                useMapping.Visible = false;
            }
        }

        /// <summary>
        /// Example: when both flags are true the message is the preview-failed text plus the
        /// primary-key text plus "."; when FailedMapping is false the SQL label is cleared.
        /// </summary>
        private void SetMappingInfoMessage()
        {
            string tabledisplay = Helpers.GetResource(Constants.RESOURCE_MESSAGE_FIELDMAPPING_POPUP_ADVISE);
            string mappingAdvisePreview = Helpers.GetResource(Constants.RESOURCE_MESSAGE_FIELDMAPPING_PREVIEW_FAILED);
            string mappingAdvisePrimaryKey = Helpers.GetResource(Constants.RESOURCE_MESSAGE_FIELDMAPPING_PRIMARYKEYMAPPING_FAILED);
            string advisemsg = string.Empty;
            if (FailedMapping)
            {
                string failed = mappingAdvisePreview;

                if (FailedPrimaryKeyMapping)
                {
                    failed += mappingAdvisePrimaryKey;
                }
                failed += ".";
                advisemsg += failed;
            }

            // The message panel is refreshed explicitly, which lets partial postbacks from grid
            // edits show the new text.
            lblViewImportData.Text = tabledisplay;
            lblSQLMessage.Text = advisemsg;
           
            UpdatePanelMessages.Update();
        }

        /// <summary>
        /// Reads external rows at validation size, matches them against the list's fields with the
        /// stored custom XML applied, and keeps the resulting preview table and failure flags in
        /// ViewState.
        /// </summary>
        private void GetMergedMappingTable()
        {
            ImpersonatedDataAccess dataAccess = new ImpersonatedDataAccess(ConnectionString, ConnectionProvider, SelectStatement, null, Timeout);
            DataTable externalData = dataAccess.GetData(NumberOfData.Validation);

            FieldMapping.Mapping mapping = new FieldMapping.Mapping();
            // The primary key from the property bag takes part in matching, which sets the
            // primary-key failure flag this method stores below.
            mapping.Create(this.InternalList, externalData, PrimaryKey);
            mapping.AdviceCustomMapping(MappingXmlString);

            // Only on first load does the checkbox follow the stored mapping; on postbacks the
            // user's current choice is kept.
            if (IsPostBack == false)
                useMapping.Checked = !mapping.CustomMapper.UseAutoMapping ;
            
            MappingTable = mapping.GetPreviewTable();
            FailedMapping = mapping.MappingFailed;
            FailedPrimaryKeyMapping = mapping.PrimaryKeyMappingFailed;
        }
        /// <summary>
        /// Adds or replaces the per-user mapping entry in the web's property bag; an empty string
        /// is saved as is rather than removed.
        /// </summary>
        private void PersistMappingXml(string xml)
        {
            var webProperties = Web.AllProperties;
            // The key can be missing because ReadWebProperties removed it on first load, so Add is
            // needed instead of the indexer in that case.
            if (webProperties.ContainsKey(MappingTableKey) == false)
                webProperties.Add(MappingTableKey, xml);
            else
                webProperties[MappingTableKey] = xml;

            Web.AllowUnsafeUpdates = true;
            Web.Update();
            Web.AllowUnsafeUpdates = false;
        }
        /// <summary>
        /// Binds MappingTable to the grid and then rebuilds the message, which must come after
        /// DataBind because RowDataBound can set the failure flags.
        /// </summary>
        private void BindData()
        {
            // AcceptChanges leaves every row in the Unchanged state before the table is bound.
            MappingTable.AcceptChanges();

            // Columns 5 and 6 are shown only while custom mapping is on; column 5 holds the ignore
            // checkbox that RowUpdating reads.
            gridMapping.Columns[5].Visible = useMapping.Checked;
            gridMapping.Columns[6].Visible = useMapping.Checked;         
            
            gridMapping.DataSource = MappingTable;
            gridMapping.DataBind();
            UpdatePanelError.Update();

            SetMappingInfoMessage();
        }
        #endregion

        #region Mapping
        /// <summary>
        /// Rows showing the primary-key text in cell 1, or "?" in cell 0, are refused for editing
        /// and a message is shown instead.
        /// </summary>
        protected void GridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            GridViewRow row = gridMapping.Rows[e.NewEditIndex];
            if (row.Cells[1].Text == Constants.TEXT_PRIMARYKEY || row.Cells[0].Text == "?")
            {
                e.Cancel = true;
                Message.Text = Helpers.GetResource(Constants.RESOURCE_MAPPING_NOTEDITABLE);
            }
            else
            {
                Message.Text = "";
                gridMapping.EditIndex = e.NewEditIndex;
                BindData();
            }
        }

        /// <summary>
        /// Toggling the checkbox saves or clears the custom mapping XML and redraws the grid.
        /// </summary>
        protected void UseMapping_CheckChanged(object sender, EventArgs e)
        {
            UpdateAutoMapping();
        }
        /// <summary>
        /// EditIndex -1 returns every row to read-only display before rebinding.
        /// </summary>
        protected void GridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            Message.Text = "";
            gridMapping.EditIndex = -1;
            BindData();
        }
        /// <summary>
        /// Applies the edited row to MappingTable and, when accepted, passes through UpdateMapping;
        /// rejected edits keep the row in edit mode with a message.
        /// </summary>
        protected void GridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            Message.Text = "";
            GridViewRow row = gridMapping.Rows[e.RowIndex];
            // The grid's column layout is fixed here: cell 5 holds the ignore checkbox and cell 3
            // holds the dropdown as its second control.
            bool ignoreField = ((CheckBox)row.Cells[5].Controls[0]).Checked;
            bool isPrimaryKey = (bool)MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_ISPRIMARYKEY];
            // The primary-key row cannot be ignored, since the import needs it to match rows.
            if (ignoreField & isPrimaryKey)
            {
                Message.Text = Helpers.GetResource(Constants.RESOURCE_MAPPING_IGNOREPK);
                gridMapping.EditIndex = e.RowIndex;
                BindData();
            }
            else
            {

                // The ignore flag is written before the branches, so every accepted path saves it.
                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_IGNORE] = ignoreField;
                if (ignoreField)
                {
                    UpdateMapping();
                }
                else
                {
                    var externalName = MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_EXTERNALNAME] as string;
                    var selectedInternalName = ((DropDownList)row.Cells[3].Controls[1]).SelectedValue as string;
                    var internalName = MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALNAME] as string;
                    // "?" marks an unmapped field and is treated as an empty name here, so
                    // choosing any field for an unmapped row counts as a change.
                    internalName = internalName == "?" ? string.Empty : internalName;

                    // The blank first dropdown entry clears the internal name, display and type,
                    // so the external field maps to nothing.
                    if (string.IsNullOrEmpty(selectedInternalName))
                    {
                        MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALDISPLAY] = string.Empty;
                        MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALNAME] = string.Empty;
                        MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALTYPE] = string.Empty;

                        UpdateMapping();
                    }
                    else
                    {
                        // Example: external "CustomerNo" currently "?" with "Title" selected; ""
                        // differs from "Title", so the code checks whether another external field
                        // already uses Title.
                        if (selectedInternalName.Equals(internalName, StringComparison.InvariantCultureIgnoreCase) == false && string.IsNullOrEmpty(selectedInternalName) == false)
                        {

                            // A list field may be the target of only one external field; if it is
                            // taken, the row stays in edit mode and a message is shown.
                            if (CheckIfColumnIsNotBound(selectedInternalName, externalName) == false)
                            {
                                Message.Text = Helpers.GetResource(Constants.RESOURCE_MAPPING_COLUMNBOUND);
                                gridMapping.EditIndex = e.RowIndex;
                                BindData();
                            }
                            else
                            {
                                string selectedInternalDisplayName = ((DropDownList)row.Cells[3].Controls[1]).SelectedItem.Text;
                                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALDISPLAY] = selectedInternalDisplayName;
                                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALNAME] = selectedInternalName;
                                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALTYPE] = GetTypeByInternalName(selectedInternalName);

                                UpdateMapping();
                            }
                        }
                        else
                        {
                            // When the selection is unchanged the display, name and type are
                            // refreshed from the list's current field; an unknown name leaves the
                            // row as it was.
                            MappingItem newInternalItem = GetMappedFieldByName(selectedInternalName);
                            if (newInternalItem != null)
                            {
                                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALDISPLAY] = newInternalItem.DisplayName;
                                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALNAME] = newInternalItem.MappedOrInternalName;
                                MappingTable.Rows[row.DataItemIndex][Constants.MAPPINGTABLE_COL_INTERNALTYPE] = newInternalItem.FieldTypeAsString;
                            }

                            UpdateMapping();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Edit rows get a dropdown of suitable list fields; display rows hide cell 6 for unmatched
        /// external fields and mark an unmapped primary key in red.
        /// </summary>
        protected void GridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dataRowView = e.Row.DataItem as DataRowView;
                // RowState is a flag set, so an edit row that is also an alternating row still
                // passes this test.
                if (((e.Row.RowState & DataControlRowState.Edit) > 0))
                {
                    var externalTypeName = MappingTable.Rows[e.Row.DataItemIndex][Constants.MAPPINGTABLE_COL_EXTERNALTYPE] as string;
                    var dropDown = GetDropdownForType(externalTypeName);

                    var ddl = (DropDownList)e.Row.FindControl("SharePointInternalNameDropdown");
                    ddl.DataSource = dropDown;
                    ddl.DataTextField = _displaynameColumn;
                    ddl.DataValueField = _internalnameColumn;
                    ddl.DataBind();

                    if (dataRowView != null)
                    {
                        var valueInternal = dataRowView[Constants.MAPPINGTABLE_COL_INTERNALNAME].ToString();
                        // "?" selects the blank entry; a value missing from the dropdown's items
                        // would make the SelectedValue assignment throw.
                        ddl.SelectedValue = (valueInternal == "?") ? string.Empty : valueInternal;
                    }
                }
                else
                {
                    if (dataRowView != null)
                    {
                        var externalName = dataRowView[Constants.MAPPINGTABLE_COL_EXTERNALNAME].ToString();
                        var internalName = dataRowView[Constants.MAPPINGTABLE_COL_INTERNALNAME].ToString();
                        var isPrimaryKey = (bool)MappingTable.Rows[e.Row.DataItemIndex][Constants.MAPPINGTABLE_COL_ISPRIMARYKEY];

                        var row = e.Row;

                        // Cell 6 is hidden when the external name is "?" and custom mapping is on.
                        if (externalName.Equals("?") && useMapping.Checked)
                            row.Cells[6].Visible = false;

                        // These flags are written during DataBind, which is why BindData builds
                        // its message after binding.
                        if (isPrimaryKey && internalName.Equals("?"))
                        {
                            FailedMapping = true;
                            FailedPrimaryKeyMapping = true;
                            row.ForeColor = Color.Red;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The stored custom mapping becomes an empty string both in ViewState and in the property
        /// bag, and the grid is rebuilt from that empty mapping.
        /// </summary>
        protected void btnDeleteMapping_Click(object sender, EventArgs e)
        {
            MappingXmlString = string.Empty;
            PersistMappingXml(MappingXmlString);
            DisplayMapping();
        }

        /// <summary>
        /// Returns true when no other external field in the current MappingTable uses columnName as
        /// its internal field; names are compared ignoring case.
        /// </summary>
        private bool CheckIfColumnIsNotBound(string columnName,string externalName)
        {
            MappingXml mappingXml = new MappingXml();
            mappingXml.Load(MappingTable);
            // The row being edited is left out by its external name, so keeping its own target
            // never counts as a conflict.
            var val =  from MappingXmlItem o in mappingXml.MappingXmlItems
                       where ( externalName.Equals(o.ExternalFieldName,StringComparison.InvariantCultureIgnoreCase)==false && columnName.Equals(o.InternalFieldName, StringComparison.InvariantCultureIgnoreCase))
                       select o;
            return (val == null || val.Count() == 0);
        }
        /// <summary>
        /// Builds the dropdown source: a blank row first, then the list fields whose type appears
        /// in the type list for this external type, ordered by display name.
        /// </summary>
        private DataTable GetDropdownForType(string typename)
        {
            var typelist = BDLCField.GetAvailableTypelist(typename);
            var dropDown = new DataTable();
            dropDown.Columns.Add(_displaynameColumn);
            dropDown.Columns.Add(_internalnameColumn);

            // The blank entry is what lets a user unmap a field, through the empty-selection
            // branch of RowUpdating.
            var emptyDataRow = dropDown.NewRow();
            emptyDataRow[_displaynameColumn] = string.Empty;
            emptyDataRow[_internalnameColumn] = string.Empty;
            dropDown.Rows.Add(emptyDataRow);
            Mapping internalMapping = new Mapping();
            internalMapping.Create(InternalList);
            // The dropdown value is MappedOrInternalName, the same name that GetTypeByInternalName
            // and GetMappedFieldByName search for.
            var internalData =
                from MappingItem item in internalMapping.InternalItems
                where typelist.Contains(item.FieldType)
                orderby item.DisplayName
                select item;

            foreach (MappingItem item in internalData)
            {
                var dataRow = dropDown.NewRow();
                dataRow[_displaynameColumn] = item.DisplayName;
                dataRow[_internalnameColumn] = item.MappedOrInternalName;
                dropDown.Rows.Add(dataRow);
            }
            return dropDown;
        }
        /// <summary>
        /// Returns the type string of the first list field whose MappedOrInternalName matches
        /// ignoring case, or an empty string when none does.
        /// </summary>
        private string GetTypeByInternalName(string newInternalName)
        {
            Mapping mapping = new Mapping();
            mapping.Create(InternalList);

            MappingItem item = mapping.InternalItems
                .FirstOrDefault(o => newInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));
            if (item == null)
                return string.Empty;
            else
                return item.FieldTypeAsString;
        }

        /// <summary>
        /// Like GetTypeByInternalName, it builds a fresh Mapping from the list on each call and
        /// returns the matching item, or null when there is none.
        /// </summary>
        private MappingItem GetMappedFieldByName(string newInternalName)
        {
            Mapping mapping = new Mapping();
            mapping.Create(InternalList);
            var item = mapping.InternalItems
                .FirstOrDefault(o => newInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));
            return item;
        }
        /// <summary>
        /// Order matters: edit mode ends, the XML is made from the edited table and DisplayMapping
        /// rebuilds the table from that XML, which is then saved.
        /// </summary>
        private void UpdateMapping()
        {
            // Edit mode must end before DisplayMapping binds, or the edited row would reappear as
            // an editor.
            gridMapping.EditIndex = -1;
            MappingXml mappingXml = new MappingXml();
            mappingXml.Load(MappingTable);
            // MappingXmlString is set before DisplayMapping because GetMergedMappingTable applies
            // it; otherwise the rebuild would drop the edit.
            MappingXmlString = mappingXml.CreateXmlString();
            DisplayMapping();
            PersistMappingXml(MappingXmlString);
        }

        /// <summary>
        /// Unchecked stores an empty mapping; checked turns the current grid contents into the
        /// stored XML. Either way the XML is saved before the grid is rebuilt.
        /// </summary>
        private void UpdateAutoMapping()
        {  
            if (useMapping.Checked == false)
            {
                MappingXmlString = string.Empty;
            }
            else
            {
                MappingXml mappingXml = new MappingXml();
                mappingXml.Load(MappingTable);
                MappingXmlString = mappingXml.CreateXmlString();
            }
            // Saving comes before DisplayMapping here, unlike UpdateMapping, so the stored XML
            // already matches before the grid is rebuilt.
            PersistMappingXml(MappingXmlString);
            DisplayMapping();
        }
        #endregion
        /// <summary>
        /// With no body, a tick of the heartbeat timer only causes a postback and changes no state
        /// on this page.
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {

        }
    }
}
