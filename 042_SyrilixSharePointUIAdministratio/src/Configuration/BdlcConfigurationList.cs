/*
 * Wraps the BDLC configuration list that lives on the root web of a site collection; each item
 * holds the settings for one synchronised SharePoint list, keyed by its web ID and list ID text.
 * Construction first looks the list up by the ID saved in the root web's property bag, then by two
 * URL names, and can optionally create it. It then brings the list's settings, columns, default
 * view and event receivers up to date, and each of those steps does nothing when no list was
 * found. Public methods read, look up, add and delete configuration items, mostly through a CAML
 * query on the two ID columns. When elevation is used the instance owns an elevated site, so it
 * must be disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Syrilix.SharePoint.UI.Administration.Lists.Security;

namespace Syrilix.SharePoint.UI.Administration.Lists.Configuration
{
    /// <summary>
    /// Constructor failures are logged rather than thrown, which can leave _list null or half set
    /// up. Callers should check Exists or call IsInitialized before relying on the list.
    /// </summary>
    public class BdlcConfigurationList : IDisposable
    {
        /// <summary>
        /// Elevated site opened by the constructor and released by Dispose. It is null when
        /// elevation is off, which also tells Dispose not to dispose _web.
        /// </summary>
        private readonly SPSite _site;
        /// <summary>
        /// The configuration list once it is found or created. It stays null when every lookup
        /// fails, and Exists reports on exactly this field.
        /// </summary>
        private SPList _list;
        /// <summary>
        /// Always the root web of the site collection. The configuration list is therefore shared
        /// by all webs in it, whichever web was passed to the constructor.
        /// </summary>
        private readonly SPWeb _web;

        /// <summary>
        /// The list ID of this list on the server.
        /// </summary>
        public Guid ListId
        {
            // Guid.Empty stands for no list, the same value GetUniqueIdFromPropertyBag returns
            // when nothing is stored.
            get { return Exists() ? _list.ID : Guid.Empty; }
        }

        /// <summary>
        /// Loads the BDLC list. Uses elevation.
        /// </summary>
        /// <param name="web">The web.</param>
        public BdlcConfigurationList(SPWeb web) : this(web, true, false) {}

        /// <summary>
        /// Allows to create the BDLC list if not exists. Uses elevation.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="createIfNotExists">if set to <c>true</c> [create if not exists].</param>
        public BdlcConfigurationList(SPWeb web, bool createIfNotExists) : this(web, true, createIfNotExists) { }

        /// <summary>
        /// Every other constructor funnels into this one. Any exception, including those rethrown
        /// by LoadList or EnsureListColumns, is logged and swallowed, so the object may end up
        /// without a list or with a list whose setup stopped partway.
        /// </summary>
        public BdlcConfigurationList(SPWeb web, bool elevate, bool createIfNotExists)
        {
            try
            {
                if (elevate)
                {
                    // With elevation, the site is reopened with elevated rights and _web becomes
                    // its root web; both are owned by this instance.
                    _site = ElevatedSite.GetElevatedSite(web.Site);
                    _web = _site.RootWeb;
                }
                else
                {
                    _site = null;
                    // Without elevation the caller keeps ownership of the site, and _site stays
                    // null so Dispose leaves this web alone.
                    _web = web.Site.RootWeb;
                }

                // Try to find list by unique id
                TryGetList();
                // The property-bag ID is tried first. If it is missing, stale or unreadable,
                // TryGetList leaves _list null and the URL fallbacks below run.
                if (_list == null)
                {
                    Logger.LogMessage(LogCategory.ConfigList,"Unable to load BDLC Configuration list by its unique id. Now trying to load it through its URL...", TraceSeverity.Verbose);
                    // LoadList keeps a list only if CheckIfListIsOriginalBdlcConfig accepts it. A
                    // list that merely sits at this URL can still be rejected, leaving _list null.
                    LoadList(_web, Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME);
                }

                // Try to find list by it URL, if not
                // found by ID
                if (_list == null)
                {
                    // Spaces are stripped from the German name before it is used as a URL segment.
                    // For example, a name "A B" would be looked up at /Lists/AB.
                    Logger.LogMessage(LogCategory.ConfigList, "Unable to load BDLC Configuration list by its unique url. Now trying to load it German List URL...", TraceSeverity.Verbose);
                    // LoadList without spaces
                    LoadList(_web, Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME_GERMAN.Replace(" ", string.Empty));
                }

                // A missing list is logged at Unexpected severity even when it is about to be
                // created. With createIfNotExists false, the object simply stays without a list.
                if (_list == null)
                {
                    Logger.LogMessage(LogCategory.ConfigList, "No Configuration List found! If the creation failed, please check manually (de- and re-activate BDLC feature) or reinstall BDLC.", TraceSeverity.Unexpected);
                   
                    if (createIfNotExists)
                    {
                        // CreateList logs and swallows its own failures, so _list may still be
                        // null after this call.
                        CreateList();
                    }
                }
                // The four Ensure steps run in this order on every construction, even for a list
                // that already exists, and each returns early without a list. Columns are ensured
                // before the view; otherwise EnsureFieldView would try to add fields that do not
                // yet exist and log an error for each.
                EnsureListSettings();
                EnsureListColumns();
                EnsureListView();
                EnsureListItemEvents();
            }
            catch (Exception exc)
            {
                Logger.LogError(LogCategory.ConfigList, "Error in BdlcConfigurationList.ctor " + ExceptionMessage.GetUserFriendly(exc), exc);
            }
        }

        /// <summary>
        /// Loads the BDLC list.
        /// </summary>
        /// <param name="bdlcList">This needs to be a BDLC list.</param>
        public BdlcConfigurationList(SPList bdlcList, bool elevate) : this(bdlcList.ParentWeb, elevate, false){}

        #region provate ctor


        /// <summary>
        /// Creates the list.
        /// </summary>
        private void CreateList()
        {
            try
            {
                // Lists.Add and the changes that follow write to the web, which SharePoint refuses
                // during GET requests unless unsafe updates are allowed.
                _web.AllowUnsafeUpdates = true;
                // The list is added under its internal name, so its URL becomes /Lists/ followed
                // by that name. The localized title is set afterwards and does not change the URL.
                Guid configListGuid = _web.Lists.Add(Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME,
                                                     Helpers.GetResource("ConfigList_Description"),
                                                     SPListTemplateType.GenericList);

                var curConfigList = _web.Lists[configListGuid];

                // A new list has no items, so the check rests on the segments of its default view
                // URL. If none of them equals either expected name, the new list is deleted and
                // the exception below is caught and logged by this method.
                if (!CheckIfListIsOriginalBdlcConfig(curConfigList))
                {
                    curConfigList.Delete();

                    //if for some reason this list already exists, just cancel the process and log an error
                    throw new Exception("There is already a BdlcConfigurationList installed in this web. Please check or delete this list.");
                }

                // Only a list that passed the check becomes _list.
                _list = curConfigList;

                // Deletion stays blocked until SetAllowDeletion(true) is called.
                _list.AllowDeletion = false;
                _list.Title = Helpers.GetResource("Configuration_List_Title");
                _list.EnableAttachments = true;

                // Stores the new ID in the root web's property bag so that later constructions can
                // find the list by ID before trying URLs.
                PersistUniqueId();
            }
            catch (Exception e)
            {
                // The error is logged but not rethrown, so the constructor carries on with
                // whatever _list holds, possibly null.
                Logger.LogError(LogCategory.ConfigList, "Unable to create BDLCConfigurationList: ", e);
            }
        }

        /// <summary>
        /// Ensures that the field is in the view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="updated">if set to <c>true</c> [updated].</param>
        private static void EnsureFieldView(SPView view, string fieldName, ref bool updated)
        {
            // Adds the field to the view only when it is absent, and then sets updated to true.
            // Otherwise the flag is left untouched, so one flag can gather the results of many
            // calls. An error for one field is logged and swallowed, so the remaining fields are
            // still tried.
            try
            {
                if (!view.ViewFields.Exists(fieldName))
                {
                    view.ViewFields.Add(fieldName);
                    updated = true;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.UnknownError, string.Format("Unable to create a View field for field <{0}>", fieldName),  e);
            }
        }

        /// <summary>
        /// Ensures the list settings.
        /// </summary>
        private void EnsureListSettings()
        {
            if (!Exists())
                return;

            // Forces attachments on for a list where they were turned off. Nothing is written when
            // they are already on.
            if (!_list.EnableAttachments)
            {
                // Saves the current unsafe-updates flag and puts it back after the update, so the
                // caller's setting survives.
                bool unsavedSafe = _web.AllowUnsafeUpdates;

                _web.AllowUnsafeUpdates = true;

                _list.EnableAttachments = true;
                _list.Update();

                _web.AllowUnsafeUpdates = unsavedSafe; 
            }
        }

        /// <summary>
        /// Ensures the list item events.
        /// </summary>
        private void EnsureListItemEvents()
        {
            if (!Exists()) 
                return;

            // Runs on every construction whenever a list exists. What the true flag selects is
            // decided inside HandleConfigListEventReceivers.
            Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers.EventBinding.HandleConfigListEventReceivers(true, _list);
        }

        /// <summary>
        /// Ensures the list view.
        /// </summary>
        private void EnsureListView()
        {
            if (!Exists())
                return;

            var updateNeeded = false;
            // Works on the list's default view. Columns not named below, such as bdlcSync or
            // bdlcEmailSubject, stay out of that view.
            var view = _list.DefaultView;
            // LinkTitleNoMenu is SharePoint's built-in Title field rendered as a link to the item
            // without the item menu.
            EnsureFieldView(view, "LinkTitleNoMenu",               ref updateNeeded);
            EnsureFieldView(view, "bdlcLink",                      ref updateNeeded);
            EnsureFieldView(view, "bdlcLastRun",                   ref updateNeeded);
            EnsureFieldView(view, "bdlcNextRun",                   ref updateNeeded);
            EnsureFieldView(view, "bdlcInterval",                  ref updateNeeded);
            EnsureFieldView(view, "bdlcResult",                    ref updateNeeded);
            EnsureFieldView(view, "bdlcWebId",                     ref updateNeeded);
            EnsureFieldView(view, "bdlcListId",                    ref updateNeeded);
            EnsureFieldView(view, "bdlcDuration",                  ref updateNeeded);
            EnsureFieldView(view, "bdlcConnectionString",          ref updateNeeded);
            EnsureFieldView(view, "bdlcSelectStatement",           ref updateNeeded);
            EnsureFieldView(view, "bdlcLocked",                    ref updateNeeded);
            EnsureFieldView(view, "bdlcDelayUntilUnlock",          ref updateNeeded);
            EnsureFieldView(view, "bdlcEmail",                     ref updateNeeded);
            EnsureFieldView(view, "bdlcTimeout",                   ref updateNeeded);

            // view.Update runs once, after all additions, and only when at least one field was
            // added. An up-to-date view therefore causes no write.
            if (updateNeeded)
            {
                bool unsavedSafe = _web.AllowUnsafeUpdates;

                _web.AllowUnsafeUpdates = true;
                view.Update();
                _web.AllowUnsafeUpdates = unsavedSafe; 
            }
        }

        /// <summary>
        /// Ensures the list columns.
        /// </summary>
        private void EnsureListColumns()
        {
            if (!Exists()) 
                return;

            // Saves the caller's unsafe-updates flag here; the finally block restores it even when
            // an error is rethrown.
            var old = _web.AllowUnsafeUpdates;

            try{

            _web.AllowUnsafeUpdates = true;
                var updateList = false;

                string fieldName;
                SPField field;

                // Make sure that the primary key title re is rewritten.
                field = _list.Fields.GetFieldByInternalName("Title");
                // Relabels the built-in Title column with the localized primary-key title and
                // makes it optional, so items can be saved without it. This runs only while the
                // title differs from the resource text.
                if (field.Title != Helpers.GetResource("Field_Primary_Key_Title"))
                {
                    field.Title       = Helpers.GetResource("Field_Primary_Key_Title");
                    field.Required    = false;
                    field.Update(true);
                    updateList = true;
                }

                // Each block below adds a column only when its internal name is missing, so
                // repeated calls leave existing columns and their data alone. Fields.Add returns
                // the internal name SharePoint actually assigned, which is why each field is
                // looked up by that returned name.
                if (!_list.Fields.ContainsField("bdlcLink"))
                {
                    fieldName = _list.Fields.Add("bdlcLink", SPFieldType.URL, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Link_To_List_Title");
                    ((SPFieldUrl)field).DisplayFormat = SPUrlFieldFormatType.Hyperlink;
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcWebId"))
                {
                    fieldName = _list.Fields.Add("bdlcWebId", SPFieldType.Text, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Web_Id_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcListId"))
                {
                    fieldName = _list.Fields.Add("bdlcListId", SPFieldType.Text, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_List_Id_Title");
                    field.Update(true);
                    updateList = true;
                }

                // Both run-date columns are shown with date and time rather than date only.
                if (!_list.Fields.ContainsField("bdlcLastRun"))
                {
                    fieldName = _list.Fields.Add("bdlcLastRun", SPFieldType.DateTime, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Last_Run_Title");
                    ((SPFieldDateTime)field).DisplayFormat = SPDateTimeFieldFormatType.DateTime;
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcNextRun"))
                {
                    fieldName = _list.Fields.Add("bdlcNextRun", SPFieldType.DateTime, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Next_Run_Title");
                    ((SPFieldDateTime)field).DisplayFormat = SPDateTimeFieldFormatType.DateTime;
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcResult"))
                {
                    fieldName = _list.Fields.Add("bdlcResult", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Result_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcConnectionString"))
                {
                    fieldName = _list.Fields.Add("bdlcConnectionString", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Connection_String_Title");
                    field.Update(true);
                    updateList = true;
                }

                // The text default System.Data.OleDb is filled in by SharePoint for items created
                // after the column exists.
                if (!_list.Fields.ContainsField("bdlcConnectionProvider"))
                {
                    fieldName = _list.Fields.Add("bdlcConnectionProvider", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    //if there was no provider in the config list, all connectionstrings should've been working with the olddb provider
                    field.DefaultValue = "System.Data.OleDb";
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_PROVIDER_DISPLAYNAME);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcSelectStatement"))
                {
                    fieldName = _list.Fields.Add("bdlcSelectStatement", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Select_Statement_Title");
                    field.Update(true);
                    updateList = true;
                }

                // Field defaults are stored as text, so the timeout default of 30 is given as the
                // string "30".
                if (!_list.Fields.ContainsField("bdlcTimeout"))
                {
                    fieldName = _list.Fields.Add("bdlcTimeout", SPFieldType.Integer, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = "30";
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_TIMEOUT_DISPLAYNAME);
                    field.Update(true);
                    updateList = true;
                }

                // MinimumValue 1 keeps the interval above zero, whereas the unlock delay below
                // allows 0.
                if (!_list.Fields.ContainsField("bdlcInterval"))
                {
                    fieldName = _list.Fields.Add("bdlcInterval", SPFieldType.Integer, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    ((SPFieldNumber) field).MinimumValue = 1;
                    ((SPFieldNumber) field).DisplayFormat = SPNumberFormatTypes.Automatic;
                    field.Title = Helpers.GetResource("Field_Interval_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcDelayUntilUnlock"))
                {
                    fieldName = _list.Fields.Add("bdlcDelayUntilUnlock", SPFieldType.Integer, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    ((SPFieldNumber) field).MinimumValue = 0;
                    ((SPFieldNumber) field).DisplayFormat = SPNumberFormatTypes.Automatic;
                    field.Title = Helpers.GetResource("Field_DelayUntilUnlock_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcDuration"))
                {
                    fieldName = _list.Fields.Add("bdlcDuration", SPFieldType.Integer, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    ((SPFieldNumber) field).DisplayFormat = SPNumberFormatTypes.Automatic;
                    field.Title = Helpers.GetResource("Field_Duration_Title");
                    field.Update(true);
                    updateList = true;
                }

                // Boolean defaults use bool.FalseString, the text "False", so new items start with
                // the flag off. The same pattern repeats for every Boolean column below.
                if (!_list.Fields.ContainsField("bdlcSync"))
                {
                    fieldName = _list.Fields.Add("bdlcSync", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_DISPLAYNAME_SYNC);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcLocked"))
                {
                    fieldName = _list.Fields.Add("bdlcLocked", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource("Field_Locked_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcStructureCreated"))
                {
                    fieldName = _list.Fields.Add("bdlcStructureCreated", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource("Field_Structure_Created_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcRestrictManualUpdate"))
                {
                    fieldName = _list.Fields.Add("bdlcRestrictManualUpdate", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_DISPLAYNAME_AMU);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcEmail"))
                {
                    fieldName = _list.Fields.Add("bdlcEmail", SPFieldType.Text, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_EMAIL_TITLE);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcEmailSubject"))
                {
                    fieldName = _list.Fields.Add("bdlcEmailSubject", SPFieldType.Text, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_EMAIL_SUBJECT_TITLE);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcEmailBody"))
                {
                    fieldName = _list.Fields.Add("bdlcEmailBody", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_EMAIL_BODY_TITLE);
                    field.Update(true);
                    updateList = true;
                }

                // The maximum starts at 10 and the counter below starts at 0. Both have a floor of
                // 0.
                if (!_list.Fields.ContainsField("bdlcMaxEmailsPerError"))
                {
                    fieldName = _list.Fields.Add("bdlcMaxEmailsPerError", SPFieldType.Integer, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    ((SPFieldNumber) field).DisplayFormat = SPNumberFormatTypes.Automatic;
                    ((SPFieldNumber)field).MinimumValue = 0;
                    field.DefaultValue = "10";
                    field.Title = Helpers.GetResource("Field_MaxEmailsPerError_Title");
                    field.Update(true);

                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcCounterEmailsPerError"))
                {
                    fieldName = _list.Fields.Add("bdlcCounterEmailsPerError", SPFieldType.Integer, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    ((SPFieldNumber) field).DisplayFormat = SPNumberFormatTypes.Automatic;
                    ((SPFieldNumber) field).MinimumValue = 0;
                    field.DefaultValue = "0";
                    field.Title = Helpers.GetResource("Field_EmailsPerErrorCounter_Title");
                    field.Update(true);
                    updateList = true;
                }

                // Unlike the other columns, the log level gets a fixed English title and
                // description rather than resource text, and EnsureLanguageSpecificDisplayName
                // does not relabel it. The cast to SPFieldMultiChoice works because a choice field
                // derives from that class, which defines AddChoice. The choices are Verbose and
                // High, with Verbose as the default.
                if (!_list.Fields.ContainsField("bdlcLogLevel"))
                {
                    string fieldCreatedIStrName = _list.Fields.Add("bdlcLogLevel", SPFieldType.Choice, false);
                    var fieldCreated = _list.Fields.GetFieldByInternalName(fieldCreatedIStrName);
                    fieldCreated.Title = "Log Level";
                    fieldCreated.Description =
                        "Set the BDLC log level of this list. Not all log messages may be affected by this. <High>: log as many as possible. This will bloat your logfile, so dont forget to set it back.";
                    ((SPFieldMultiChoice)fieldCreated).AddChoice("Verbose");
                    ((SPFieldMultiChoice)fieldCreated).AddChoice("High");
                    fieldCreated.DefaultValue = "Verbose";
                    fieldCreated.Update(true);

                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcMappingTable"))
                {
                    //this is used for describing the way sharepoint will use the data to map back to the table target
                    //we chose a note type field because that way we can store more than 255 chars. this should be enough for describing even the most complex 
                    //relation structure in our target database. note that this is just for informational purpose and not enforced.
                    fieldName = _list.Fields.Add("bdlcMappingTable", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_MappingTable_Title");
                    field.Update(true);

                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcPrimaryKeyLong"))
                {
                    fieldName = _list.Fields.Add("bdlcPrimaryKeyLong", SPFieldType.Note, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource("Field_Primary_Key_Long_Title");
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcDisableDeleteOnSharePoint"))
                {
                    fieldName = _list.Fields.Add("bdlcDisableDeleteOnSharePoint", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_DISABLEDELETESHAREPOINT);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcDisableInsertOnSharePoint"))
                {
                    fieldName = _list.Fields.Add("bdlcDisableInsertOnSharePoint", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_DISABLEINSERTSHAREPOINT);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcDisableUpdateOnSharePoint"))
                {
                    fieldName = _list.Fields.Add("bdlcDisableUpdateOnSharePoint", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_DISABLEUPDATESHAREPOINT);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcUseOwnTimerJob"))
                {
                    fieldName = _list.Fields.Add("bdlcUseOwnTimerJob", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_USEOWNTIMERJOB);
                    field.Update(true);
                    updateList = true;
                }

                if (!_list.Fields.ContainsField("bdlcTimerJobId"))
                {
                    fieldName = _list.Fields.Add("bdlcTimerJobId", SPFieldType.Text, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_TIMERJOBID);
                    field.Update(true);
                    updateList = true;
                }

                // The description here is fixed English text, while the title comes from
                // resources.
                if (!_list.Fields.ContainsField("bdlcDoNotRecycle"))
                {
                    fieldName = _list.Fields.Add("bdlcDoNotRecycle", SPFieldType.Boolean, false);
                    field = _list.Fields.GetFieldByInternalName(fieldName);
                    field.DefaultValue = bool.FalseString;
                    field.Description = "If activated, items in this list will not moved to recycle bin but deleted. NOTE: While not flooding the bin with items to delete, this method is significantly slower than the recycling.";
                    field.Title = Helpers.GetResource(Constants.RESOURCE_FIELD_DONOTRECYCLE);
                    field.Update(true);
                    updateList = true;
                }

                // Each field was already saved by field.Update(true). The single list update runs
                // only when some block above set updateList.
                if (updateList) _list.Update();
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.ConfigList, "Error in BdlcConfigurationList.EnsureListColumns " + ExceptionMessage.GetUserFriendly(e), e);
                // Unlike EnsureFieldView, this step rethrows after logging. The constructor
                // catches the error, so EnsureListView and EnsureListItemEvents are skipped for
                // that construction.
                throw;
            }
            finally
            {
                 _web.AllowUnsafeUpdates = old; 
            }
        }

        private void CheckAndSetDisplayName(string internalName, string resourceKey, ref bool hasActiveChanges)
        {
            // GetFieldByInternalName throws when the column is missing. A write happens only when
            // the stored title differs from the current resource text, and hasActiveChanges is
            // then raised so the caller can issue a single list update.
            var field = _list.Fields.GetFieldByInternalName(internalName);
            var realName = Helpers.GetResource(resourceKey);
            if (field.Title != realName)
            {
                field.Title = realName;
                field.Update(true);
                hasActiveChanges = true;
            }
        }

        /// <summary>
        /// Adjusts internal list structure names to langauge dependant display names. internal Structure name is <bdlcList> and this will produce
        /// localized names like <BDLC-Liste> or <BDLC-List>
        /// </summary>
        internal void EnsureLanguageSpecificDisplayName()
        {
            if (!Exists())
                return;

            // Depends on EnsureListColumns having created every column named below. A missing one
            // makes CheckAndSetDisplayName throw, and the error is logged and rethrown; the
            // unsafe-updates flag is restored either way.
            var oldUnsafeUpdatesState = _web.AllowUnsafeUpdates;
            try
            {
                _web.AllowUnsafeUpdates = true;
                var updateList = false;

                // Only the columns listed here are relabelled. bdlcPrimaryKeyLong, the three
                // Disable flags, bdlcUseOwnTimerJob, bdlcTimerJobId, bdlcDoNotRecycle and
                // bdlcLogLevel keep the title they got at creation.
                CheckAndSetDisplayName("Title", "Field_Primary_Key_Title", ref updateList);
                CheckAndSetDisplayName("bdlcLink", "Field_Link_To_List_Title", ref updateList);
                CheckAndSetDisplayName("bdlcWebId", "Field_Web_Id_Title", ref updateList);
                CheckAndSetDisplayName("bdlcListId", "Field_List_Id_Title", ref updateList);
                CheckAndSetDisplayName("bdlcLastRun", "Field_Last_Run_Title", ref updateList);
                CheckAndSetDisplayName("bdlcNextRun", "Field_Next_Run_Title", ref updateList);
                CheckAndSetDisplayName("bdlcResult", "Field_Result_Title", ref updateList);
                CheckAndSetDisplayName("bdlcConnectionString", "Field_Connection_String_Title", ref updateList);
                CheckAndSetDisplayName("bdlcConnectionProvider", Constants.RESOURCE_FIELD_PROVIDER_DISPLAYNAME, ref updateList);
                CheckAndSetDisplayName("bdlcSelectStatement", "Field_Select_Statement_Title", ref updateList);
                CheckAndSetDisplayName("bdlcTimeout", Constants.RESOURCE_FIELD_TIMEOUT_DISPLAYNAME, ref updateList);
                CheckAndSetDisplayName("bdlcInterval", "Field_Interval_Title", ref updateList);
                CheckAndSetDisplayName("bdlcDelayUntilUnlock", "Field_DelayUntilUnlock_Title", ref updateList);
                CheckAndSetDisplayName("bdlcDuration", "Field_Duration_Title", ref updateList);
                CheckAndSetDisplayName("bdlcSync", Constants.RESOURCE_FIELD_DISPLAYNAME_SYNC, ref updateList);
                CheckAndSetDisplayName("bdlcLocked", "Field_Locked_Title", ref updateList);
                CheckAndSetDisplayName("bdlcStructureCreated", "Field_Structure_Created_Title", ref updateList);
                CheckAndSetDisplayName("bdlcRestrictManualUpdate", Constants.RESOURCE_FIELD_DISPLAYNAME_AMU, ref updateList);
                CheckAndSetDisplayName("bdlcEmail", Constants.RESOURCE_FIELD_EMAIL_TITLE, ref updateList);
                CheckAndSetDisplayName("bdlcEmailSubject", Constants.RESOURCE_FIELD_EMAIL_SUBJECT_TITLE, ref updateList);
                CheckAndSetDisplayName("bdlcEmailBody", Constants.RESOURCE_FIELD_EMAIL_BODY_TITLE, ref updateList);
                CheckAndSetDisplayName("bdlcMaxEmailsPerError", "Field_MaxEmailsPerError_Title", ref updateList);
                CheckAndSetDisplayName("bdlcCounterEmailsPerError", "Field_EmailsPerErrorCounter_Title", ref updateList);
                CheckAndSetDisplayName("bdlcMappingTable", "Field_MappingTable_Title", ref updateList);

                // All titles were already saved per field; the list itself is written once, and
                // only if something changed.
                if (updateList) _list.Update();
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.ConfigList, "Error in BdlcConfigurationList.EnsureLanguageSpecificDisplayName " + ExceptionMessage.GetUserFriendly(e), e);
                throw;
            }
            finally
            {
                _web.AllowUnsafeUpdates = oldUnsafeUpdatesState;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Loads the specified list from our web.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="listInternalName">Name of the list internal.</param>
        private void LoadList(SPWeb web, string listInternalName)
        {
            // Builds a server-relative URL from the web's URL. On a root web, ServerRelativeUrl is
            // "/", giving "//Lists/X", which the Replace turns into "/Lists/X". A web at
            // "/sites/a" yields "/sites/a/Lists/X" unchanged.
            var listUrl = $"{web.ServerRelativeUrl}/Lists/{listInternalName}";
            listUrl = listUrl.Replace("//", "/");

            try
            {
                // A list found at the URL is kept only if CheckIfListIsOriginalBdlcConfig accepts
                // it; otherwise _list is reset to null.
                _list = web.GetList(listUrl);
                if (!CheckIfListIsOriginalBdlcConfig())
                    _list = null;
            }
            catch (System.IO.FileNotFoundException e)
            {
                // GetList reports a URL with no list as FileNotFoundException. That case is only
                // logged, so the next fallback can run; any other error is rethrown to the
                // constructor.
                Logger.LogError(LogCategory.ConfigList, "Error in BdlcConfigurationList.LoadList " + ExceptionMessage.GetUserFriendly(e), e);
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.ConfigList, "Error in BdlcConfigurationList.LoadList " + ExceptionMessage.GetUserFriendly(e), e);
                throw;
            }
        }

        private void TryGetList()
        {
            try
            {
                // An absent or empty property yields Guid.Empty and the lookup is skipped. A
                // malformed value makes new Guid throw, which the catch below logs.
                var id = GetUniqueIdFromPropertyBag();
                if (id == Guid.Empty)
                    return;

                // Indexing the collection with an ID that no longer exists throws instead of
                // returning null; the catch logs it and leaves _list null for the URL fallbacks. A
                // list found by ID is taken as is, without the original-list check used for URL
                // lookups.
                var curList = _web.Lists[id];

                if (curList != null)
                    _list = curList;
            }
            catch (Exception e)
            {
                Logger.LogError(LogCategory.ConfigList, "Error in BdlcConfigurationList.TryGetList " + ExceptionMessage.GetUserFriendly(e), e);
            }
        }


        /// <summary>
        /// Gets the item from the list that matches the web and list ID.
        /// </summary>
        /// <param name="listId">The list id.</param>
        /// <param name="webId">The web id.</param>
        /// <returns></returns>
        private BdlcConfigurationListItem GetItemWithCaml(string listId, string webId)
        {
            // Matches items whose bdlcListId and bdlcWebId text equal the given values exactly,
            // ordered by ID. If duplicates exist, the one with the lowest ID is returned. The
            // parameters take the list ID first and the web ID second.
            const string caml = @"<Where><And><Eq><FieldRef Name='{0}' /><Value Type='Text'>{1}</Value></Eq><Eq><FieldRef Name='{2}' /><Value Type='Text'>{3}</Value></Eq></And></Where><OrderBy><FieldRef Name='ID' /></OrderBy>";

            // SecurityElement.Escape replaces XML special characters such as < and &, so the
            // values stay literal text inside the CAML markup.
            var query = string.Format(caml,
                                         "bdlcListId", System.Security.SecurityElement.Escape(listId),
                                         "bdlcWebId", System.Security.SecurityElement.Escape(webId));
            var spq = new SPQuery();
            spq.Query = query;

            var items = _list.GetItems(spq);
            // Returns null, not an empty wrapper, when nothing matches.
            if (items != null && items.Count > 0)
                return new BdlcConfigurationListItem(items[0]);
            else
                return null;
        }

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <param name="webId">The web id.</param>
        /// <param name="listId">The list id.</param>
        private void DeleteItem(string webId, string listId)
        {
            // Takes the web ID first but passes the list ID first, matching GetItemWithCaml's
            // order. A missing item is only logged, so a second delete of the same pair just
            // writes a message.
            var item = GetItemWithCaml(listId, webId);
            if (item != null)
            {

                item.Delete();
            }
            else
            {
                Logger.LogMessage(LogCategory.ConfigList, "The configuratuion item you want to delete is already deleted.", TraceSeverity.Unexpected);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Checks if the list does exists.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the list exists; otherwise, <c>false</c>.
        /// </returns>
        public bool Exists()
        {
            return _list != null;
        }

        /// <summary>
        /// Allows unsafe updates.
        /// </summary>
        /// <param name="allow">if set to <c>true</c> [allow].</param>
        public void AllowUnsafeUpdates(bool allow)
        {
            // Sets the flag on the root web held here, which the Ensure methods and
            // SetAllowDeletion also change.
            _web.AllowUnsafeUpdates = allow;
        }

        /// <summary>
        /// Sets the allow deletion of this list.
        /// </summary>
        /// <param name="allowDeletion">if set to <c>true</c> [allow deletion].</param>
        public void SetAllowDeletion(bool allowDeletion)
        {
            if (!Exists())
                return;

            // Unsafe updates stay switched on for _web after this method;
            // AllowUnsafeUpdates(false) resets them.
            _web.AllowUnsafeUpdates = true;
            _list.AllowDeletion = allowDeletion;
            _list.Update();
        }

        /// <summary>
        /// Stores the Guid of the BDLC config list in the Sharepoint property bag
        /// </summary>
        public void PersistUniqueId()
        {
            if (!Exists())
                return;

            // Stores the ID as a string under the list's internal name, the same key
            // GetUniqueIdFromPropertyBag reads. AllProperties is a Hashtable, whose Add throws
            // when the key is already present.
            _web.AllProperties.Add(Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME, _list.ID.ToString());
        }

        public Guid GetUniqueIdFromPropertyBag()
        {
            // Returns Guid.Empty when the key is absent, its value is not a string, or it is
            // empty. Any other text goes to new Guid, which throws FormatException for malformed
            // input.
            if (_web.AllProperties.ContainsKey(Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME))
            {
                var id = _web.AllProperties[Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME] as string;
                if (!string.IsNullOrEmpty(id))
                    return new Guid(id);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Checks if this configuration list is an original list with empty columns deleted ect
        /// </summary>
        /// <returns></returns>
        public bool CheckIfListIsOriginalBdlcConfig()
        {
            // Checks the list currently held, and returns false when none was found.
            return CheckIfListIsOriginalBdlcConfig(_list);
        }

        /// <summary>
        /// Checks if this configuration list is an original list with empty columns deleted ect
        /// </summary>
        /// <returns></returns>
        public static bool CheckIfListIsOriginalBdlcConfig(SPList list)
        {
            // A null list is never accepted.
            if (list == null)
            {
                return false;
            }
            else
            {
                // Any item at all is taken as proof of a genuine configuration list, with no
                // further checks.
                if (list.ItemCount > 0) 
                    //There is at least one item in list so it must be the old list
                    return true;

                //This is the last resort. If someone has emptied the old BDLC list and deleted columns then we cannot detect a problem.
                //Newly created BDLConfig lists  (when setting in portal) will adopt displayname as Url!
                string defaultViewUrl = list.DefaultViewUrl;

                //sometimes this is /Lists/BDLC%20Configuration%20List/AllItems.aspx sometimes this is /Lists/BDLC%20List/AllItems.aspx (this is the old one)
                string[] parts = defaultViewUrl.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);

                // For example, "/sites/a/Lists/Name/AllItems.aspx" splits into sites, a, Lists,
                // Name and AllItems.aspx. The list is accepted when any segment equals either
                // constant, ignoring case. Segments are compared as they stand, so URL-encoded
                // text such as %20 is not decoded first.
                foreach (var part in parts)
                {
                    if (part.Equals(Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME, StringComparison.InvariantCultureIgnoreCase) ||
                        part.Equals(Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME_GERMAN, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
                //last resort, not finding it these ways, nothing is left to do
                return false;
            }
        }
        
        public void IsInitialized()
        {
            // Throws instead of returning a value, so it acts as a guard before work that needs
            // both the web and the list.
            if (_web == null) throw new Exception("Unable to instantiate BDLC Config List: Parent Web is NULL!");
            if (_list == null) throw new Exception("Unable to instantiate BDLC Config List: Parent List is NULL!");
        }

        /// <summary>
        /// Gets all items in the list.
        /// </summary>
        /// <returns></returns>
        public List<BdlcConfigurationListItem> GetAllItems()
        {
            // Returns an empty list, never null, when no configuration list exists.
            if (!Exists())
            {
                return new List<BdlcConfigurationListItem>();
            }
            else
            {
                // _list.Items loads every item of the list on each call, and each one is wrapped
                // without filtering.
                var spItems = _list.Items;
                var items = new List<BdlcConfigurationListItem>();
                

                foreach (SPListItem item in spItems)
                {
                    var blItem = new BdlcConfigurationListItem(item);
                    items.Add(blItem);
                }
                return items;
            }
        }

        /// <summary>
        /// Count of all list item.
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            if (!Exists())
            {
                return 0;
            }
            // ItemCount is the count SharePoint stores for the list, so no items are loaded.
            return _list.ItemCount;
        }

        /// <summary>
        /// Gets all items in the list by web.
        /// </summary>
        /// <param name="webId">The web id.</param>
        /// <returns></returns>
        public List<BdlcConfigurationListItem> GetAllItemsByWeb(Guid webId)
        {
            if (!Exists())
            {
                return new List<BdlcConfigurationListItem>();
            }
            else
            {
                // Loads all items and filters them in memory, unlike the CAML lookups. WebId must
                // equal webId.ToString() exactly, Guid's default lowercase hyphenated form; text
                // in another casing or format is not matched.
                var spItems = _list.Items;
                var items = new List<BdlcConfigurationListItem>();
                foreach (SPListItem item in spItems)
                {
                    var blItem = new BdlcConfigurationListItem(item);
                    if (blItem.WebId.Equals(webId.ToString()))
                        items.Add(blItem);
                }
                return items;
            }
        }

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <param name="listToDelete">The list to delete.</param>
        public void DeleteItem(SPList listToDelete)
        {
            // The list's own ID and its parent web's ID form the pair used to find the
            // configuration item.
            var listIdToDelete = listToDelete.ID.ToString();
            var webIdToDelete = listToDelete.ParentWeb.ID.ToString();
            DeleteItem(webIdToDelete, listIdToDelete);
        }

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <param name="listItem">The list item.</param>
        public void DeleteItem(BdlcConfigurationListItem listItem)
        {
            // Looks the item up again by its two IDs and deletes the first match. If duplicates
            // share those IDs, the item deleted is the one with the lowest ID, not necessarily
            // listItem.
            var listId = listItem.ListId;
            var webId = listItem.WebId;
            DeleteItem(webId, listId);
        }

        /// <summary>
        /// Gets the item from the configuration list by spList.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        [Obsolete("Please use GetItemBySpWebIdAndSpListId")]
        public BdlcConfigurationListItem GetItemBySpList(SPList list)
        {
            var listId = list.ID;
            var webId = list.ParentWeb.ID;

            // Passes the IDs in web-then-list order, as GetItemBySpWebIdAndSpListId expects.
            return GetItemBySpWebIdAndSpListId(webId, listId);
        }

        public BdlcConfigurationListItem GetItemBySpWebIdAndSpListId(Guid webId, Guid listId)
        {
            // Takes the web ID first and swaps the order for GetItemWithCaml, which expects the
            // list ID first.
            return GetItemWithCaml(listId.ToString(), webId.ToString());
        }

        /// <summary>
        /// Checks if the item by the specified list already exists in the list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        public bool ItemExists(SPList list)
        {
            var listId = list.ID.ToString();
            var webId = list.ParentWeb.ID.ToString();
            // Compares with the same text form of the two IDs that AddItem and the lookups use.
            return GetItemWithCaml(listId, webId) != null;
        }

        /// <summary>
        /// Here the list ID comes first, the reverse of GetItemBySpWebIdAndSpListId.
        /// </summary>
        public bool ItemExists(Guid listId, Guid webId)
        {
            return GetItemWithCaml(listId.ToString(), webId.ToString()) != null;
        }

        /// <summary>
        /// Adds a configuration item.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>The new created item.</returns>
        public BdlcConfigurationListItem AddItem(SPList list)
        {
            // Refuses a second item for the same list and web, so lookups by the two IDs keep
            // finding one item.
            if (_list == null)
                throw new SPException("The configuration list does not exist.");

            if (ItemExists(list))
                throw new ApplicationException("Item already exists!");

            // SPListItemCollection.Add returns a new item that SharePoint stores when Update is
            // called on it. Init and EnsureEmail run on the wrapper before it is returned.
            var spItem = _list.Items.Add();
            var configItem = new BdlcConfigurationListItem(spItem);
            configItem.Init(list);
            configItem.EnsureEmail();

            return configItem;
        }

        public BdlcConfigurationListItem AddItem(Guid listId, Guid webId)
        {
            if (_list == null)
                throw new SPException("The configuration list does not exist.");

            if (ItemExists(listId, webId))
                throw new ApplicationException("Item already exists!");

            // Works like the SPList overload but takes the IDs directly, list ID first.
            var spItem = _list.Items.Add();
            var configItem = new BdlcConfigurationListItem(spItem);
            configItem.Init(listId, webId);
            configItem.EnsureEmail();

            return configItem;
        }

        #endregion



        #region IDisposable Members

        /// <summary>
        /// Disposes the web held in _web and the elevated site, but only if an elevated site was
        /// opened. The instance cannot be used after this.
        /// </summary>
        public void Dispose()
        {
            if (_site != null && _web != null)
            {
                _web.Dispose();
            }
            if (_site != null)
            {
                _site.Dispose();
            }
        }

        #endregion
    }
}
