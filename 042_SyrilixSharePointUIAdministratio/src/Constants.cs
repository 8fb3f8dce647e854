/*
 * Holds the shared values used across the list-connector administration code. These include
 * SharePoint field internal names, taxonomy serialization keys, batch XML templates, resource
 * keys, web property key patterns and provider lookup tables. The const fields are compiled into
 * each place that uses them. The static readonly fields are set during type initialization, in the
 * order they appear. Because PRODUCT_VERSION and the three Guid fields are parsed during that
 * step, a parsing failure makes the first access of any static field throw
 * TypeInitializationException. The class has no mutable scalar state, but its List and Dictionary
 * fields are shared instances whose contents callers could still change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    /// <summary>
    /// Static and internal, so its members need no instance and can be used only from within this
    /// assembly.
    /// </summary>
    internal static class Constants
    {
        #region Calendar

        /// <summary>
        /// Internal names of calendar event fields. Being const, each value is copied into every
        /// use when the assembly is built, so changing one needs a rebuild of every caller to take
        /// effect.
        /// </summary>
        internal const string CalendarFieldNameAllDayEvent = "fAllDayEvent";
        internal const string CalendarFieldNameTimeZone = "TimeZone";
        internal const string CalendarFieldNameRecurrenceData = "RecurrenceData";
        internal const string CalendarFieldNameEventType = "EventType";
        internal const string CalendarFieldNameRecurrence = "fRecurrence";
        internal const string CalendarFieldNameUid = "UID";
        internal const string CalendarFieldNameEventDate = "EventDate";
        internal const string CalendarFieldNameEndDate = "EndDate";

        #endregion Calendar

        #region System fields

        /// <summary>
        /// These four names are also collected, in a different order, into UpdatableSystemFields
        /// further down. That list is the form to use for membership tests.
        /// </summary>
        internal const string UpdatableSystemFieldAuthor = "Author";
        internal const string UpdatableSystemFieldEditor = "Editor";
        internal const string UpdatableSystemFieldCreated = "Created";
        internal const string UpdatableSystemFieldModified = "Modified";

        #endregion System fields

        #region Taxonomy

        /// <summary>
        /// Keys and type names found in serialized taxonomy values. TaxonomyObjectType is a key,
        /// and the next two strings are values that key can hold, telling a single term value apart
        /// from a collection. _Child_Items_ is a key as well.
        /// </summary>
        internal const string TaxonomyObjectType = "_ObjectType_";
        internal const string TaxonomyFieldValue = "SP.Taxonomy.TaxonomyFieldValue";
        internal const string TaxonomyFieldValueCollection = "SP.Taxonomy.TaxonomyFieldValueCollection";
        internal const string TaxonomyChildItems = "_Child_Items_";
        /// <summary>
        /// Member names inside one taxonomy term value. Matching against serialized data needs the
        /// exact text, including case.
        /// </summary>
        internal const string WssId = "WssId";
        internal const string TermLabel = "Label";
        internal const string TermGuid = "TermGuid";
		/// <summary>
		/// Field type names that tell a single-term taxonomy field from a multi-term one. They
		/// differ only by the Multi suffix, so a StartsWith test on the shorter name would also
		/// match the longer one.
		/// </summary>
		internal const string TaxonomyFieldType = "TaxonomyFieldType";
		internal const string TaxonomyFieldTypeMulti = "TaxonomyFieldTypeMulti";
        /// <summary>
        /// Short element names used in a term store XML layout. They are kept in that short form
        /// because an XML lookup matches element names exactly and case-sensitively.
        /// </summary>
        internal const string ElementTermSet = "TS";
        internal const string ElementTerm = "T";
        internal const string ElementLabelSet = "LS";
        internal const string ElementTermLabel = "TL";
        internal const string ElementMoreTermSetInformation = "TMS";
        internal const string ElementTermInformation = "TM";
        internal const string ElementTermDescription = "TD";
        /// <summary>
        /// Attribute names in the same XML layout. The same exact-match rule applies, and the value
        /// alone does not say which element an attribute belongs to.
        /// </summary>
        internal const string AttributeTermId = "a9";
        internal const string AttributeTermSetId = "a9";
        internal const string AttributeParentTermSetName = "a12";
        internal const string AttributeParentTermSetId = "a24";
        internal const string AttributeParentTermId = "a25";
        internal const string AttributeLabelText = "a32";
        internal const string AttributeParentTermName = "a40";
        internal const string AttributeIdPathOfTermLocation = "a45";

		#endregion Taxonomy

		/// <summary>
		/// Gets the name of the executing assembly.
		/// </summary>
		internal static string GetExecutingAssemblyFullName()
		{
			// Reads the display name of the assembly that defines BusinessDataListConnectorLogic,
			// in the form "Name, Version=..., Culture=..., PublicKeyToken=...". It is found
			// through typeof rather than through the call stack, so the result does not depend on
			// which assembly calls this method.
			return typeof(BusinessDataListConnectorLogic).Assembly.FullName;
		}

        /// <summary>
        /// Gets the executing assembly version.
        /// </summary>
        internal static string GetExecutingAssemblyVersion()
        {
            return typeof(BusinessDataListConnectorLogic).Assembly.GetName().Version.ToString();
        }

        public static readonly Version PRODUCT_VERSION = new Version(GetExecutingAssemblyVersion());

        /// <summary>
        /// Fixed product identifier string. Any comparison against it must use the same exact text.
        /// </summary>
        public static readonly string PRODUCT_ID = "SharePointBusinessDataListConnector";

        /// <summary>
        /// Prefix text for log lines, which lets this component's entries be told apart from others
        /// written to the same log.
        /// </summary>
        public static readonly string BDLC_LOG = "BDLC->";

        /// <summary>
        /// Absolute file path, so it always points at the root of drive C: on whichever server runs
        /// the code, whatever the current directory is.
        /// </summary>
        public static readonly string BDLC_PATH_LOG = "C:\\bdlc.log";

        /// <summary>
        /// The Guid constructor parses the string during type initialization and would throw
        /// FormatException on malformed text. BDLC_LIST_FEATURE_ID holds the same value as a
        /// string.
        /// </summary>
        public static readonly Guid BDLC_FEATURE_ID = new Guid("f8b0d960-6992-42bc-8d28-b392d11252f9");

        public static readonly Guid BDLC_FEATURE_RIBBON_ID = new Guid("73d6ef06-b800-48b6-91fe-8e67216381e2");

        /// <summary>
        /// Holds the same value as BDLC_CONFIGURATION_LIST_FEATURE_ID in string form. Editing one
        /// without the other makes them disagree.
        /// </summary>
        public static readonly Guid BDLC_FEATURE_CONFIG_ID = new Guid("eeb13e81-8109-496f-bb62-e749674cfe39");

        /// <summary>
        /// Relative path with no drive and no leading separator. It names a folder under
        /// TEMPLATE\FEATURES and has to be joined to a root folder before it can be used.
        /// </summary>
        public static readonly string BDLCFeaturePath = @"TEMPLATE\FEATURES\Syrilix.Products.BusinessDataListConnector";

        /// <summary>
        /// Two separator characters for primary key text. Splitting on both, as in Split(';', ','),
        /// gives ["A","B"] for both "A;B" and "A,B".
        /// </summary>
        public static readonly char PRIMARY_KEY_SEPARATOR = ';';

        public static readonly char PRIMARY_KEY_SEPARATOR_ALT = ',';

        public static readonly int MAX_LENGTH = 255;

        /// <summary>
        /// Fifteen is the number of significant decimal digits that a double always keeps through a
        /// text round trip.
        /// </summary>
        public static readonly int MAXIMUM_DIGITS_FLOAT = 15;

        /// <summary>
        /// Row counts per batch pass. Deletes use 500, while fill and update use 5000, which is the
        /// default SharePoint list view threshold.
        /// </summary>
        public static readonly int ROW_LIMIT_INDEX_BATCH_DELETE = 500;
        public static readonly int ROW_LIMIT_INDEX_BATCH_FILL = 5000;
        public static readonly int ROW_LIMIT_INDEX_BATCH_UPDATE = 5000;
        /// <summary>
        /// A smaller row limit of 25, kept apart from the batch limits above.
        /// </summary>
        public static readonly int ROW_LIMIT_SHAREWAREMODE = 25;

        /// <summary>
        /// Default numbers whose units are decided where they are used. Nothing here fixes whether
        /// they are seconds or minutes.
        /// </summary>
        public static readonly int TIMEOUT_DEFAULT = 30;

        public static readonly int UPDATE_INTERVAL = 60;

        /// <summary>
        /// Values for the {0} method ID and {3} Cmd slots of BATCH_METHOD_FORMAT. For example,
        /// ("Update Item", listId, "5", "Save", fields) produces &lt;Method ID="Update
        /// Item"&gt;&lt;SetList&gt;listId&lt;/SetList&gt;&lt;SetVar
        /// Name="ID"&gt;5&lt;/SetVar&gt;&lt;SetVar
        /// Name="Cmd"&gt;Save&lt;/SetVar&gt;...&lt;/Method&gt;.
        /// </summary>
        public static readonly string BATCH_METHOD_DELETE_ID = "Delete Item";
        public static readonly string BATCH_METHOD_DELETE_SETVAR_CMD = "Delete";
        public static readonly string BATCH_METHOD_DELETE_TAG = "Delete";
        public static readonly string BATCH_METHOD_ERROR_TAG = "ErrorText";
        /// <summary>
        /// A new item is also saved with the Save command. It is told apart from an update by
        /// passing "New" as the ID value in place of an existing item id.
        /// </summary>
        public static readonly string BATCH_METHOD_NEW_SETVAR_CMD = "Save";
        public static readonly string BATCH_METHOD_NEW_SETVAR_ID = "New";
        public static readonly string BATCH_METHOD_NEW_SETVAR_TAG = "New";
        public static readonly string BATCH_METHOD_UPDATE_ID = "Update Item";
        public static readonly string BATCH_METHOD_UPDATE_SETVAR_CMD = "Save";
        public static readonly string BATCH_METHOD_UPDATE_TAG = "Update";

        /// <summary>
        /// Wraps result fragments in one root element, since an XML parser rejects a document with
        /// more than one top-level element.
        /// </summary>
        public static readonly string BATCH_SURROUNDING = "<BdlcResult>{0}</BdlcResult>";

        /// <summary>
        /// String forms of the feature ids that also exist as Guid fields above. They suit string
        /// comparisons and keys, where the Guid fields suit API calls.
        /// </summary>
        public static readonly string BDLC_CONFIGURATION_LIST_FEATURE_ID = "eeb13e81-8109-496f-bb62-e749674cfe39";
        public static readonly string BDLC_CONFIGURATION_LIST_INTERNALNAME = "BdlcConfigurationList";
        /// <summary>
        /// A second internal name for the configuration list, so lookups can try both spellings of
        /// the list name.
        /// </summary>
        public static readonly string BDLC_CONFIGURATION_LIST_INTERNALNAME_GERMAN = "BDLCKonfigurationsliste";
        public static readonly string BDLC_CONFIGURATION_LIST_TITLE = "Configuration_List_Title";
        public static readonly string BDLC_LIST_FEATURE_ID = "f8b0d960-6992-42bc-8d28-b392d11252f9";
        /// <summary>
        /// Provider display name and invariant value. The value is the string compared against a
        /// configured provider name.
        /// </summary>
        public static readonly string BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_NAME = "Syrilix SharePoint 2007 List Provider";
        public static readonly string BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_VALUE = "Syrilix.SharePointListProvider";
        /// <summary>
        /// Template connection string of key=value pairs, each ending in ';'. PATTERN_START is the
        /// name of its first key and PATTERN_PRIMARYKEY the default key column for this provider.
        /// </summary>
        public static readonly string BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_PATTERN = "WebSiteUrl=http://yourserver/;List=YourListIdOrYourListName;ViewId=;Login=yourdomain\\yourusername;Password=yourpassword;";
        public static readonly string BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_PATTERN_START = "WebSiteUrl";

        public static readonly string BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_PATTERN_PRIMARYKEY = "ID";

        /// <summary>
        /// Resource file name. Combined with RESOURCE_PREFIX and one of the RESOURCE_ keys, it
        /// forms a full resource expression.
        /// </summary>
        public static readonly string BDLC_RESOURCE = "L2BusinessDataListConnector";
        /// <summary>
        /// Column names of the DataTable returned by DbProviderFactories.GetFactoryClasses, which
        /// also has Name and AssemblyQualifiedName columns.
        /// </summary>
        public static readonly string DATAPROVIDER_COLUMNNAME_DESCRIPTION = "Description";
        public static readonly string DATAPROVIDER_COLUMNNAME_INVARIANTNAME = "InvariantName";
        /// <summary>
        /// Possible values stored under the WEBPROPERTYKEY_DISPLAY_TYPE key. A stored value outside
        /// these two matches neither.
        /// </summary>
        public static readonly string DISPLAY_TYPE_MAPPING = "mapping";
        public static readonly string DISPLAY_TYPE_PREVIEW = "preview";

        /// <summary>
        /// Element name of the error text that SharePoint returns for a failed batch method. It has
        /// the same value as BATCH_METHOD_ERROR_TAG.
        /// </summary>
        public static readonly string ERROR_TEXT_NODE_NAME = "ErrorText";

        /// <summary>
        /// Names given to event receiver registrations. Code that finds or removes a registration
        /// by name needs the identical text, so if a value is edited, receivers already registered
        /// under the old name are no longer found.
        /// </summary>
        public static readonly string EVENTRECEIVER_CONFIGURATION_ITEMADDED_NAME = "BDLC ItemAdded ConfigurationList Eventreceiver";
        public static readonly string EVENTRECEIVER_CONFIGURATION_ITEMUPDATED_NAME = "BDLC ItemUpdated ConfigurationList Eventreceiver";
        public static readonly string EVENTRECEIVER_SYNCHRONISATION_ITEMADDED_NAME = "BDLC ItemAdded WorkflowStarter Eventreceiver";
        public static readonly string EVENTRECEIVER_SYNCHRONISATION_ITEMADDING_NAME = "BDLC ItemAdding Synchronizing Eventreceiver";
        public static readonly string EVENTRECEIVER_SYNCHRONISATION_ITEMDELETED_NAME = "BDLC ItemDeleted WorkflowStarter Eventreceiver";
        public static readonly string EVENTRECEIVER_SYNCHRONISATION_ITEMDELETING_NAME = "BDLC ItemDeleting Synchronizing Eventreceiver";
        public static readonly string EVENTRECEIVER_SYNCHRONISATION_ITEMUPDATED_NAME = "BDLC ItemUpdated WorkflowStarter Eventreceiver";
        public static readonly string EVENTRECEIVER_SYNCHRONISATION_ITEMUPDATING_NAME = "BDLC ItemUpding Synchronizing Eventreceiver";
        public static readonly string EVENTRECEIVER_WEBDELETE_NAME = "BDLC Web Deleting Eventreceiver";

        /// <summary>
        /// Receiver names for list deletion. The Deleting and Deleted receivers are registered
        /// under separate names so each can be found on its own.
        /// </summary>
        public static readonly string EVENTRECEIVER_LISTDELETING_NAME= "BDLC List Deleting Eventreceiver";
        public static readonly string EVENTRECEIVER_LISTDELETED_NAME = "BDLC List Deleted Eventreceiver";

        /// <summary>
        /// Internal names of built-in SharePoint fields, used as field keys. These differ from
        /// display names, which change with language.
        /// </summary>
        public static readonly string FIELD_CONTENTTYPE = "ContentType";
        public static readonly string FIELD_FILELEAFREF = "FileLeafRef";
        public static readonly string FIELD_FILENAME = "Name";
        /// <summary>
        /// Prefix shared by this product's own internal field names. For example, FIELD_BDLC_GUID
        /// and FIELD_BDLC_ID both start with it.
        /// </summary>
        public static readonly string FIELD_INTERNAL_NAME_PREFIX = "bdlc";
        public static readonly string FIELD_LINKFILENAME = "LinkFilename";
        public static readonly string FIELD_LINKFILENAMENOMENU = "LinkFilenameNoMenu";
        public static readonly string FIELD_LINKTITLE = "LinkTitle";
        public static readonly string FIELD_LINKTITLENOMENU = "LinkTitleNoMenu";
        public static readonly string FIELD_TITLE = "Title";

        /// <summary>
        /// A static field name for the bdlc guid.
        /// </summary>
        public static readonly string FIELD_BDLC_GUID = "bdlcGuid";

        /// <summary>
        /// A static field name for the bdlc id.
        /// </summary>
        public static readonly string FIELD_BDLC_ID = "bdlcId";

        /// <summary>
        /// A static field name for the original sharepoint id .
        /// </summary>
        public static readonly string FIELD_INTERNAL_ID = "Id";

        /// <summary>
        /// Built from the four system field consts when the class initializes. readonly fixes only
        /// the reference, so Add or Remove would change the list for every caller. Contains uses
        /// case-sensitive equality, so "author" does not match "Author".
        /// </summary>
        public static readonly List<string> UpdatableSystemFields = new List<string> { UpdatableSystemFieldAuthor, UpdatableSystemFieldCreated, UpdatableSystemFieldModified, UpdatableSystemFieldEditor };

        /// <summary>
        /// Opening part of a JavaScript window.open call. JS_WINDOWOPEN_PREVIEW + listId +
        /// JS_WINDOWSETTINGS gives
        /// window.open('ViewImportData.aspx?List=&lt;listId&gt;','mywindow','width=942,height=580,resizable=yes,scrollbars=yes').
        /// The inserted value must not contain a single quote, which would close the script string
        /// early.
        /// </summary>
        public static readonly string JS_WINDOWOPEN_PREVIEW = "window.open('ViewImportData.aspx?List=";

        public static readonly string JS_WINDOWSETTINGS = "','mywindow','width=942,height=580,resizable=yes,scrollbars=yes')";

        /// <summary>
        /// CSS class names written into markup. They must match the class names in the stylesheet
        /// exactly.
        /// </summary>
        public static readonly string CSS_CLASS_UPDATE_FAILED = "updateFailed";
        public static readonly string CSS_CLASS_UPDATE_SUCCESS = "updateSuccessful";
        public static readonly string CSS_CLASS_VALIDATION_FAILED = "validationFailed";
        public static readonly string CSS_CLASS_VALIDATION_SUCCESSFUL = "validationSuccessful";
        public static readonly string CSS_CLASS_VALIDATION_WARNING = "validationWarning";

        /// <summary>
        /// Column names of the field mapping table. They pair each data source field and type with
        /// a SharePoint internal name, display name and type, plus flags for ignoring a field and
        /// for marking it as a primary key.
        /// </summary>
        public static readonly string MAPPINGTABLE_COL_EXTERNALNAME = "DataSourceFieldName";
        public static readonly string MAPPINGTABLE_COL_EXTERNALTYPE = "DataSourceFieldType";
        public static readonly string MAPPINGTABLE_COL_INTERNALNAME = "SharePointInternalName";
        public static readonly string MAPPINGTABLE_COL_INTERNALDISPLAY = "SharePointDisplayName";
        public static readonly string MAPPINGTABLE_COL_INTERNALTYPE = "SharePointFieldType";
        public static readonly string MAPPINGTABLE_COL_IGNORE = "Ignore";
        public static readonly string MAPPINGTABLE_COL_ISPRIMARYKEY = "IsPrimaryKey";

        /// <summary>
        /// Composite format string. Its {0} slot receives the reason the configuration could not be
        /// read.
        /// </summary>
        public static readonly string INVALID_CONFIGURATION_MESSAGE = "The configuration could not be read properly: '{0}'";

        public static readonly string INVALID_QUERYSTRING = "InvalidQueryString";

        /// <summary>
        /// Full type name including its namespace, so a comparison against a control's type name
        /// has to use the full name.
        /// </summary>
        public static readonly string KVLC_TYPENAME = "Syrilix.SharePoint.KeyValueLookup.KeyValueLookupFieldControl";

        public static readonly string LIST = "List";

        /// <summary>
        /// Separator inside SharePoint lookup values. For example, "3;#Title" splits on ";#" into
        /// the id "3" and the text "Title".
        /// </summary>
        public static readonly string SeparatorSharePoint = ";#";

        public static readonly string SeparatorUrlField = ", ";

        public static readonly string SeparatorComma = ",";
        public static readonly string SeparatorPoint = ".";
        public static readonly string SeparatorPipe = "|";
        /// <summary> BDLC-270: We need a NUL-terminated String to ensure the writer is using a binary marker instead of BOM of UTF-8 </summary>
        public static readonly string BinaryNull = "\0";

        /// <summary>
        /// Semicolon-separated lists that still have to be split. Entries are lower-case with no
        /// spaces, so text such as "Integrated Security=True" matches an entry only after it is
        /// lower-cased and its spaces removed.
        /// </summary>
        public static readonly string ProviderPatternsForImpersonation = "odbc;oledb";
        public static readonly string IntegratedSecurityPatterns = "trusted_connection;integratedwindows;securestore;microsoft.ace.oledb;integratedsecurity=true;integratedsecurity=sspi;integratedsecurity=yes";
        /// <summary>
        /// CDATA wrapper with a {0} slot. Content that contains "]]&gt;" would end the section
        /// early, so such text cannot be wrapped whole.
        /// </summary>
        public static readonly string PATTERN_CDATA = "<![CDATA[{0}]]>";
        /// <summary>
        /// Prefixes that mark a connection string as a reference to another source rather than as
        /// literal connection text.
        /// </summary>
        public static readonly string PATTERN_DATA_CONNECTIONSTRING_SECURESTORE = "securestore:";
        public static readonly string PATTERN_DATA_CONNECTIONSTRING_WEBCONFIG = "web.config:";
        /// <summary>
        /// Placeholder tokens, braces included, to be replaced inside error message templates.
        /// Replace matches them exactly, so case and braces matter.
        /// </summary>
        public static readonly string PLACEHOLDER_ERROR_LISTLINK = "{LISTLINK}";
        public static readonly string PLACEHOLDER_ERROR_WEBLINK = "{WEBURL}";
        public static readonly string PLACEHOLDER_ERROR_LISTNAME = "{LISTNAME}";
        public static readonly string PLACEHOLDER_ERROR_MESSAGE = "{ERROR_MESSAGE}";

        /// <summary>BDLC-269: Check is file is larger than 1GB</summary>
        public static readonly long MaximumLogFileSize = 1000000000;

        /// <summary>
        /// Key under which a custom URL setting is stored.
        /// </summary>
        public static readonly string RegisterCustomBdlcUrlKey = "BDLC_RegisterCustomBdlcUrl";

        /// <summary>
        /// The application page article URL.
        /// </summary>
        public static readonly string RESOURCE_ARTICLEURL_BDLC_FAQ = "ApplicationPage_ArticleUrl_BdlcFaq";
        /// <summary>
        /// Key names inside the resource file named by BDLC_RESOURCE. A key missing from that file
        /// gives no localized text, so renaming one here needs the same change in the resource
        /// file.
        /// </summary>
        public static readonly string RESOURCE_BDLC_LIST_DESCRIPTION = "BDLC_Configuration_List_Description";
        public static readonly string RESOURCE_BDLC_LIST_TITLE = "BDLC_Configuration_List_Title";
        public static readonly string RESOURCE_BTN_CANCEL = "Btn_Cancel_Text";
        public static readonly string RESOURCE_BTN_DELETEMAPPING = "Btn_MappingDelete_Text";
        public static readonly string RESOURCE_BTN_OK = "Btn_Ok_Text";
        public static readonly string RESOURCE_CHECK_FIELDS_BTN = "Check_Fields_Btn_Text";
        public static readonly string RESOURCE_CONNECTION_PROVIDER_HEADER = "Connection_Provider_Header";
        public static readonly string RESOURCE_CONNECTION_PROVIDER_SECTION_HEADER = "Connection_Provider_Section_Header";
        public static readonly string RESOURCE_CONNECTION_PROVIDER_SECTION_DESCRIPTION = "Connection_Provider_Section_Description";
        public static readonly string RESOURCE_CONNECTION_STRING_HEADER = "Connection_String_Header";
        public static readonly string RESOURCE_CONNECTION_STRING_SECTION_HEADER = "Connection_String_Section_Header";
        public static readonly string RESOURCE_CONNECTION_STRING_SECTION_DESCRIPTION = "Connection_String_Section_Description";
        public static readonly string RESOURCE_CONNECTION_STRING_HELPTEXT = "Connection_String_Description_Independently_From_Provider";
        public static readonly string RESOURCE_CONNECTION_STRING_VALIDATE_BTN = "Connection_String_Validate_Btn_Text";
        public static readonly string RESOURCE_CREATE_LIST_BTN = "Create_List_Btn_Text";
        public static readonly string RESOURCE_CREATE_LIST_DESCRIPTION = "Create_List_Description";
        public static readonly string RESOURCE_CREATE_LIST_STRUCTURE = "Create_List_Structure";
        public static readonly string RESOURCE_CREATE_STRUCTURE_FAILED = "Error_Create_Structure_Failed";
        public static readonly string RESOURCE_CREATE_STRUCTURE_MAPPINGFAILED = "Message_FieldMapping_CheckFailed";
        public static readonly string RESOURCE_CREATE_STRUCTURE_SUCCESSFUL = "Message_Create_Structure_Successful";
        public static readonly string RESOURCE_DATASOURCE = "Message_FieldMapping_Preview_DataSource";
        public static readonly string RESOURCE_DATASOURCE_FIELDNAME = "Message_FieldMapping_Preview_FieldName";
        public static readonly string RESOURCE_DATASOURCE_TYPENAME = "Message_FieldMapping_Preview_FieldType";
        public static readonly string RESOURCE_DELAYUNTILUNLOCK_LABELTEXT = "delayuntilunlock_Labeltext";
        public static readonly string RESOURCE_DEMO_CAPTION = "Demo_Caption";
        public static readonly string RESOURCE_DEMO_DESCRIPTION = "Demo_Description";
        public static readonly string RESOURCE_EMAIL_DESC = "email_Description";
        public static readonly string RESOURCE_EMAIL_HEADER = "email_Header";
        public static readonly string RESOURCE_EMAIL_LABELTEXT = "email_Labeltext";
        public static readonly string RESOURCE_ERROR_CONFIGLISTNOTEXISTS = "Message_ConfigList_NotExists";
        public static readonly string RESOURCE_ERROR_EMAILBODY = "Pattern_Email_Body";
        public static readonly string RESOURCE_ERROR_EMAILSUBJECT = "Pattern_Email_Subject";
        public static readonly string RESOURCE_ERROR_LISTEQUALSCONFIGLIST = "Message_NoSupport_ConfigList";
        public static readonly string RESOURCE_ERROR_LOADING_DATA_FOR_PREVIEW = "Error_Loading_Data_For_Preview";
        public static readonly string RESOURCE_ERROR_INVALID_MAPPINGXML = "Error_Loading_InvalidMappingXml";
        public static readonly string RESOURCE_ERROR_OPENING_PREVIEW_FORM = "Error_Opening_Preview_Form";
        public static readonly string RESOURCE_ERROR_INVALID_PREVIEW_FORM = "Error_Invalid_Preview_Form";
        public static readonly string RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST = "Error_Primary_Key_Does_Not_Exist";
        public static readonly string RESOURCE_ERROR_PRIMARYKEY_IS_FLOAT = "Error_PrimaryKeyIsFloat";
        public static readonly string RESOURCE_EXCEPTION_ACCESSDENIED = "AccessDenied";
        public static readonly string RESOURCE_FIELD_DISPLAYNAME_AMU = "Field_RestrictManualUpdate";
        public static readonly string RESOURCE_FIELD_DISPLAYNAME_SYNC = "Field_Sync";
        public static readonly string RESOURCE_FIELD_EMAIL_BODY_TITLE = "Field_Email_Body_Title";
        public static readonly string RESOURCE_FIELD_EMAIL_SUBJECT_TITLE = "Field_Email_Subject_Title";
        public static readonly string RESOURCE_FIELD_EMAIL_TITLE = "Field_Email_Title";
        public static readonly string RESOURCE_FIELD_PROVIDER_DISPLAYNAME = "Field_Connection_Provider";
        public static readonly string RESOURCE_FIELD_LOGFILE_TITLE = "Field_LogFile_Title";
        public static readonly string RESOURCE_FIELD_LOGFILE_DESCRIPTION = "Field_LogFile_Description";
        public static readonly string RESOURCE_FIELD_TIMEOUT_DISPLAYNAME = "Field_Timeout";
        public static readonly string RESOURCE_FIELD_DISABLEDELETESHAREPOINT = "Field_DisableDeleteSharePoint";
        public static readonly string RESOURCE_FIELD_DISABLEINSERTSHAREPOINT = "Field_DisableInsertSharePoint";
        public static readonly string RESOURCE_FIELD_DISABLEUPDATESHAREPOINT = "Field_DisableUpdateSharePoint";
        public static readonly string RESOURCE_FIELD_DISABLEDELETEEXTERNAL = "Field_DisableDeleteExternal";
        public static readonly string RESOURCE_FIELD_DISABLEINSERTEXTERNAL = "Field_DisableInsertExternal";
        public static readonly string RESOURCE_FIELD_DISABLEUPDATEEXTERNAL = "Field_DisableUpdateExternal";
        public static readonly string RESOURCE_FIELD_USEOWNTIMERJOB = "Field_UseOwnTimerJob";
        public static readonly string RESOURCE_FIELD_TIMERJOBID = "Field_TimerJobId";
        public static readonly string RESOURCE_FIELD_DONOTRECYCLE = "Field_DoNotReceycle";
        public static readonly string RESOURCE_INTERVAL_LABELTEXT = "Interval_Labeltext";
        /// <summary>
        /// Labels and their patterns come in pairs. Each _LABEL key holds caption text, and the
        /// matching _LABELPATTERN key holds the format used to show the value.
        /// </summary>
        public static readonly string RESOURCE_LASTDURATION_LABEL = "LastDuration_Label";
        public static readonly string RESOURCE_LASTDURATION_LABELPATTERN = "LastDuration_Pattern";
        public static readonly string RESOURCE_LASTMESSAGE_LABEL = "LastMesssage_Label";
        public static readonly string RESOURCE_LASTMESSAGE_LABELPATTERN = "LastMesssage_Pattern";
        public static readonly string RESOURCE_LASTRUN_LABEL = "LastRun_Label";
        public static readonly string RESOURCE_LASTRUN_LABELPATTERN = "LastRun_Pattern";
        public static readonly string RESOURCE_LBL_ERRORHEADER = "Label_ErrorHeader";
        public static readonly string RESOURCE_LINK_DELETE_ITEM = "Lnk_Delete_Item";
        public static readonly string RESOURCE_LOCKED_LABELTEXT = "Locked_Labeltext";
        public static readonly string RESOURCE_MAPPING_IGNOREPK = "Mapping_Ignore_PrimaryKey";
        public static readonly string RESOURCE_MAPPING_COLUMNBOUND = "Mapping_ColumnBound";
        public static readonly string RESOURCE_MAPPING_HELPTEXT = "Mapping_Helptext";
        public static readonly string RESOURCE_MAPPING_NOTEDITABLE = "Mapping_NotEditable";
        public static readonly string RESOURCE_MAPPING_TYPEINVALID = "Mapping_TypeInvalid";
        public static readonly string RESOURCE_MESSAGE_ALL_PKS_EXIST_IN_DB_AND_LIST = "Message_All_Pks_exist_in_DB_and_List";
        public static readonly string RESOURCE_MESSAGE_BOX_CREATE_STRUCTURE_TEXT = "Message_Box_Text_Create_Structure";
        public static readonly string RESOURCE_MESSAGE_BOX_DELETE_ITEM_TEXT = "Message_Box_Text_Delete_Item";
        public static readonly string RESOURCE_MESSAGE_BOX_PRIMARYKEY_ISNULL_TEXT = "Message_Box_Text_PrimaryKey_IsNull";
        public static readonly string RESOURCE_MESSAGE_CONNECTION_TO_DATA_TABLE = "Message_Connection_To_Data_Table";
        public static readonly string RESOURCE_MESSAGE_FIELDMAPPING_POPUP_ADVISE = "Message_FieldMapping_Popup_Advise";
        public static readonly string RESOURCE_MESSAGE_FIELDMAPPING_PREVIEW_FAILED = "Message_FieldMapping_Preview_Failed";
        public static readonly string RESOURCE_MESSAGE_FIELDMAPPING_PRIMARYKEYMAPPING_FAILED = "Message_FieldMapping_PrimaryKeyMapping_Failed";
        public static readonly string RESOURCE_MESSAGE_FIELDMAPPING_PREVIEW_TITLE = "Message_FieldMapping_PreviewTitle";
        public static readonly string RESOURCE_MESSAGE_ITEM_LOCKED = "Message_Item_Locked";
        public static readonly string RESOURCE_MESSAGE_LOAD_COMPLETED = "Message_Load_Completed";
        public static readonly string RESOURCE_MESSAGE_LOCKFOUND = "Message_LockFound";
        public static readonly string RESOURCE_MESSAGE_ONE_OR_MORE_PK_DO_NOT_EXIST = "Message_One_Or_More_Primary_Keys_Do_Not_Exist";
        public static readonly string RESOURCE_MESSAGE_ONE_OR_MORE_PK_DO_NOT_EXIST_IN_SPLIST = "Message_One_Or_More_Primary_Keys_Do_Not_Exist_In_SPLIST";
        public static readonly string RESOURCE_MESSAGE_TOP_ROWS_DISPLAYED = "Message_Top_Rows_Displayed";
        public static readonly string RESOURCE_MESSAGE_MissingProviderMain = "Message_MissingProviderMain";
        public static readonly string RESOURCE_MESSAGE_MissingProviderDetail = "Message_MissingProviderDetail";
        public static readonly string RESOURCE_NEXTRUN_LABELTEXT = "Nextrun_Labeltext";
        public static readonly string RESOURCE_NOSUPPORT_DISCLIST = "Message_NoSupport_DiscList";
        public static readonly string RESOURCE_NOSUPPORT_DOCLIB = "Message_NoSupport_DocLib";
        public static readonly string RESOURCE_PAGE_TITLE = "Page_Title";
        public static readonly string RESOURCE_PAGE_TITLE_WINDOW = "Page_Title_Window";
        /// <summary>
        /// Start of a SharePoint resource expression. It is followed by the resource file name from
        /// BDLC_RESOURCE, a comma and one of these keys.
        /// </summary>
        public static readonly string RESOURCE_PREFIX = "$Resources:";
        public static readonly string RESOURCE_PREVIEW_BTN = "Preview_Btn_Text";
        public static readonly string RESOURCE_PRIMARY_KEY_HEADER = "Primary_Key_Header";
        public static readonly string RESOURCE_PRIMARY_KEY_SECTION_DESCRIPTION = "Primary_Key_Section_Description";
        public static readonly string RESOURCE_PRIMARY_KEY_SECTION_HEADER = "Primary_Key_Section_Header";
        public static readonly string RESOURCE_PRIMARY_KEY_VALIDATE_BTN = "Primary_Key_Validate_Btn_Text";
        public static readonly string RESOURCE_PRODUCTURL = "ProductUrl";
        public static readonly string RESOURCE_PROVIDER_HELPTEXT_FALLBACK = "ProviderHelptextFallback";
        public static readonly string RESOURCE_SELECT_STATEMENT_HEADER = "Select_Statement_Header";
        public static readonly string RESOURCE_SELECT_STATEMENT_SECTION_DESCRIPTION = "Select_Statement_Section_Description";
        public static readonly string RESOURCE_SELECT_STATEMENT_SECTION_HEADER = "Select_Statement_Section_Header";
        public static readonly string RESOURCE_SELECT_STATEMENT_VALIDATE_BTN = "Select_Statement_Validate_Btn_Text";
        public static readonly string RESOURCE_SHAREPOINT_SECTION_DESCRIPTION = "SharePoint_Section_Description";
        public static readonly string RESOURCE_SHAREPOINT_SECTION_HEADER = "SharePoint_Section_Header";
        public static readonly string RESOURCE_SHAREPOINTLIST = "Message_FieldMapping_Preview_SharePointList";
        public static readonly string RESOURCE_SYNC_CAPTION = "Sync_Caption";
        public static readonly string RESOURCE_SYNC_CHECKBOX_TEXT = "Sync_Checkbox_Text";
        public static readonly string RESOURCE_SYNC_DESCRIPTION = "Sync_Description";
        public static readonly string RESOURCE_SYNC_FAILED_TEXT = "Sync_Failed_Text";
        public static readonly string RESOURCE_SYNC_SECTION_DESCRIPTION = "Sync_Section_Description";
        public static readonly string RESOURCE_TARGET_DISPLAYNAME = "Message_FieldMapping_Preview_ColumnDisplayName";
        public static readonly string RESOURCE_TARGET_INTERNALNAME = "Message_FieldMapping_Preview_InternalColumnName";
        public static readonly string RESOURCE_TARGET_TYPENAME = "Message_FieldMapping_Preview_ColumnType";
        public static readonly string RESOURCE_TIMER_JOB_DESCRIPTION = "Timer_Job_Description";
        public static readonly string RESOURCE_TIMER_JOB_SECTION_DESCRIPTION = "Timer_Job_Section_Description";
        public static readonly string RESOURCE_TIMER_JOB_SECTION_HEADER = "Timer_Job_Section_Header";
        public static readonly string RESOURCE_TIMER_JOB_SECTION_HEADER_RIGHT = "Timer_Job_Section_Header_Right";
        public static readonly string RESOURCE_UPDATE_ACTION_DESCRIPTION = "UpdateList_Action_Description";
        public static readonly string RESOURCE_UPDATE_ACTION_TITLE = "UpdateList_Action_Title";
        public static readonly string RESOURCE_UPDATE_ERRORPAGE_PATTERN_BACKTOLIST = "update_errorpage_pattern_backtolist";
        public static readonly string RESOURCE_UPDATE_ERRORPAGE__VIEWDETAILS = "update_errorpage_viewdetails";
        public static readonly string RESOURCE_UPDATE_LIST_BTN = "Update_List_Btn_Text";
        public static readonly string RESOURCE_UPDATE_LIST_DESCRIPTION = "Update_List_Description";
        public static readonly string RESOURCE_UPDATE_LIST_FAILED = "Error_Update_List_Failed";
        public static readonly string RESOURCE_UPDATE_LIST_SUCCESSFUL = "Message_Update_Successful";
        public static readonly string RESOURCE_UPDATE_LONGOPERATION_LEADINGHTML = "update_longoperation_leadinghtml";
        public static readonly string RESOURCE_UPDATE_LONGOPERATION_LEADINGHTML_ListAndWeb = "update_longoperation_leadinghtml_withlistandweb";
        public static readonly string RESOURCE_UPDATE_NO_PRIMARY_RESULT = "Update_No_Primary_Key_Result";
        public static readonly string RESOURCE_UPDATE_RESULT = "Update_Result";
        public static readonly string RESOURCE_UPDATE_RESULT_HTML = "Update_Result_Html";
        public static readonly string RESOURCE_UPDATE_RESULT_ERRORS = "Update_ResultWithErrors";
        public static readonly string RESOURCE_VALIDATION_EMPTY_PRIMARYKEY = "Message_Validation_EmptyPrimaryKey";
        public static readonly string RESOURCE_VALIDATION_L2CONNECTION_SUCCESS = "Message_Validation_L2Connection_Success";
        public static readonly string RESOURCE_VALIDATION_SUCCESSFUL = "Validation_Successful";

        /// <summary>
        /// Keys for the text of the batch result file named by
        /// CONFIGLIST_BATCHRESULT_ATTACHEMENT_FILENAME. These cover three header lines plus
        /// patterns for a failed command and its message.
        /// </summary>
        public static readonly string RESOURCE_BATCH_UPDATE_FAILED_MOREDETAILS = "Batch_Update_Failed_MoreDetails";
        public static readonly string RESOURCE_BATCH_RESULTFILE_HEADER = "Batch_ResultFile_Header";
        public static readonly string RESOURCE_BATCH_RESULTFILE_HEADER1 = "Batch_ResultFile_Header1";
        public static readonly string RESOURCE_BATCH_RESULTFILE_HEADER2 = "Batch_ResultFile_Header2";
        public static readonly string RESOURCE_BATCH_RESULTFILE_HEADER3 = "Batch_ResultFile_Header3";
        public static readonly string RESOURCE_BATCH_RESULTFILE_PATTERN_ERRORCOMMAND = "Batch_ResultFile_Pattern_ErrorCommand";
        public static readonly string RESOURCE_BATCH_RESULTFILE_PATTERN_ERRORMESSAGE = "Batch_ResultFile_Pattern_ErrorMessage";

        /// <summary>
        /// Outer template for a SharePoint batch. {0} receives the Method elements joined together,
        /// and OnError="Continue" lets the remaining methods run after one fails, so each method's
        /// result has to be checked separately.
        /// </summary>
        public static readonly string BATCH_FORMAT = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<ows:Batch OnError=\"Continue\">{0}</ows:Batch>";
        /// <summary>
        /// Template with five slots: {0} method ID, {1} list id, {2} item ID, {3} command and {4}
        /// further SetVar elements holding field values. The values are inserted as they are, so
        /// text containing "&lt;" or "&amp;" has to be escaped before formatting.
        /// </summary>
        public static readonly string BATCH_METHOD_FORMAT = "<Method ID=\"{0}\">" + "<SetList>{1}</SetList>" + "<SetVar Name=\"ID\">{2}</SetVar>" + "<SetVar Name=\"Cmd\">{3}</SetVar>" + "{4}</Method>";

        public static readonly string CONFIGLIST_BATCHRESULT_ATTACHEMENT_FILENAME = "batchresult.txt";

        public static readonly string TEXT_PRIMARYKEY = "PrimaryKey";

        public static readonly string TITLE_FIELD_INTERNAL_NAME = "Title";

        /// <summary>
        /// URL of the list settings page, incomplete until a list id is added to the end.
        /// </summary>
        public static readonly string URL_LISTEDIT = "listedit.aspx?List=";

        /// <summary> The query string parameter for the list identifier. </summary>
        public static readonly string URL_QUERY_LISTID = "list";

        /// <summary> The query string parameter for the web identifier. </summary>
        public static readonly string URL_QUERY_WEBID = "webid";

        /// <summary>
        /// Query string parameter names. The name lookup on a request's query string is
        /// case-insensitive, so "source" and "Source" both find the same parameter.
        /// </summary>
        public static readonly string URL_QUERY_SOURCE = "Source";
        public static readonly string URL_QUERY_ACTION = "action";
        public static readonly string URL_UPDATE_ACTION_IMAGE = "_layouts/images/Syrilix/bdlc_update.gif";
        /// <summary>
        /// Custom action URL with two slots, {0} and {1}. "&amp;amp;" is the XML-escaped ampersand,
        /// so the text has to go through an XML parser to become a real "&amp;". Formatting it with
        /// ("X","Y") gives ~site/_layouts/Syrilix/bdlcupdate.aspx?list=X&amp;amp;source=Y.
        /// </summary>
        public static readonly string URL_UPDATE_ACTION_URLACTION = "~site/_layouts/Syrilix/bdlcupdate.aspx?list={0}&amp;source={1}";

        public static readonly string VERSION_NAME_PREFIX = "Business Data List Connector Version: ";

        /// <summary>
        /// Keys into the page's view state, kept here so that writes and reads use the same key
        /// text.
        /// </summary>
        public static readonly string VIEW_STATE_KEY_CREATED = "Created";
        public static readonly string VIEW_STATE_KEY_SHOW_POP_UP = "ShowPopUp";
        public static readonly string WEBPROPERTYKEY_DISPLAY_TYPE = "display";
        /// <summary>
        /// Web property key names. Each pattern has two slots, so for example string.Format on
        /// BDLCMapping_{0}_{1} with "a" and "b" gives "BDLCMapping_a_b". Writers and readers must
        /// pass the same two values in the same order to reach the same property.
        /// </summary>
        public static readonly string WEBPROPERTYKEY_HASPRIMARYKEY = "BDLC_primarykey";
        public static readonly string WEBPROPERTYKEY_PATTERN_CONNECTIONSTRING = "BDLCConnectionString_{0}_{1}";
        public static readonly string WEBPROPERTYKEY_PATTERN_MAPPING = "BDLCMapping_{0}_{1}";
        public static readonly string WEBPROPERTYKEY_PATTERN_PROVIDER = "BDLCConnectionProvider_{0}_{1}";
        public static readonly string WEBPROPERTYKEY_PATTERN_SELECTSTATEMENT = "BDLCSelectStatement_{0}_{1}";
        public static readonly string WEBPROPERTYKEY_PATTERN_TIMEOUT = "BDLCTimeout_{0}_{1}";

        /// <summary>
        /// Maps a lower-case provider invariant name to a help text resource key. The Dictionary
        /// uses the default case-sensitive comparer, so "System.Data.SqlClient" has to be
        /// lower-cased to find "ProviderHelptextSQL", and a name that is absent makes the indexer
        /// throw KeyNotFoundException while TryGetValue returns false. A repeated key in this
        /// initializer would throw during type initialization.
        /// </summary>
        public static readonly Dictionary<string, string> ProviderHelptextResources = new Dictionary<string, string>()
        {
            { "system.data.sqlclient", "ProviderHelptextSQL" },
            { "system.data.oracleclient", "ProviderHelptextOracle" },
            { "system.data.odbc", "ProviderHelptextODBC" },
            { "system.data.oledb", "ProviderHelptextOLEDB" },
            { "syrilix.soap.provider", "ProviderHelptextSOAP" },
            { "syrilix.sharepoint.provider", "ProviderHelptextCSOM" },
            { "syrilix.sharepointlistprovider", "ProviderHelptextListProvider" },
            { "syrilix.odata.provider", "ProviderHelptextOData" },
            { "syrilix.xml.provider", "ProviderHelptextXML" },
            { "syrilix.rss.provider", "ProviderHelptextRSS" },
            { "syrilix.exchange.provider", "ProviderHelptextExchange" },
            { "ibm.data.informix", "ProviderHelptextInformix" },
            { "mysql.data.mysqlclient", "ProviderHelptextMySQL" }
        };

        /// <summary>
        /// Seven provider display names, compared as whole strings. Like the other list fields,
        /// readonly does not stop callers from changing the contents.
        /// </summary>
        public static readonly List<string> Layer2Provider = new List<string>()
         {
             "Syrilix Data Provider for SOAP Web Services (Beta)",
             "Syrilix Data Provider for SharePoint (CSOM)",
             "Syrilix Data Provider for File System",
             "Syrilix Data Provider for OData",
             "Syrilix Data Provider for XML",
             "Syrilix Data Provider for RSS Feeds",
             "Syrilix Data Provider for Exchange"
         };

        /// <summary>
        /// Three provider invariant-style names held separately from the display-name list above.
        /// Contains on this list matches only exact, case-sensitive text.
        /// </summary>
        public static readonly List<string> Layer2ProviderNotForBdlc = new List<string>()
         {
             "Syrilix.Office365Groups.Provider",
             "Syrilix.LogicApps.Provider",
             "Syrilix.MicrosoftTeams.Provider"
         };
    }
}
