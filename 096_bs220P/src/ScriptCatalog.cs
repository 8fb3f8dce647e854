/*
 * Keeps a fixed, in-memory set of script documents for one data provider and hands them out by
 * name. The static constructor runs once. It builds a map from upper-cased provider name to a
 * second map from upper-case script name to XML script text, and registers Smartsheet as the only
 * provider. That provider gets table scripts (keys ending in .RSD) and stored-procedure scripts
 * (keys ending in .MIROREL). A catalog obtained for a provider name then answers three kinds of
 * request against that shared map: a lookup by script name, an existence check and a listing of
 * all names. Nothing in this class adds to the map after the static constructor finishes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace bs220P {
  internal class ScriptCatalog {
    /// <summary>
    /// Static map from upper-cased provider name to that provider's name-to-script map. The static
    /// constructor fills it, and Y reads it each time a catalog is requested. Only the key
    /// "SMARTSHEET" is ever added.
    /// </summary>
    private static Rzh<string, Rzh<string, string>> providers;
    /// <summary>
    /// The instance's script map. The field initializer gives every new instance its own Rzh, to
    /// which nothing in this class adds. Y replaces that Rzh with the provider's shared map when
    /// the provider name is known, so an unknown provider leaves the instance with the untouched
    /// initial object.
    /// </summary>
    private Rzh<string, string> entries = new Rzh<string, string>();
    /// <summary>
    /// Private so that instances are created only through Y, which is where entries gets attached
    /// to a provider.
    /// </summary>
    private ScriptCatalog() {}
    /// <summary>
    /// C# runs this once, before the first access to any ScriptCatalog member or the first
    /// instance. By the time O or Y can look anything up, providers already holds the full
    /// Smartsheet script set.
    /// </summary>
    static ScriptCatalog() {
      // Created here rather than at the field declaration, so that the map and its single provider
      // entry are built together in one place.
      providers = new Rzh<string, Rzh<string, string>>();
      // Collects every Smartsheet script. It is registered with providers on the next line, and
      // all later n calls in this constructor go to this same object.
      Rzh<string, string> scripts = new Rzh<string, string>();
      // The provider key is upper-cased here with ToUpper, and Y upper-cases the requested name
      // the same way, so "Smartsheet", "smartsheet" and "SMARTSHEET" all reach this entry. The
      // scripts are registered before they are filled, so the provider map holds this object while
      // the entries are added to it.
      providers.n("Smartsheet".ToUpper(), scripts);
      // Starts as null and is replaced at once. Each script assembled from several pieces below
      // gets a fresh StringBuilder before its first Append. Scripts written as one string literal
      // are passed to n directly without the builder.
      StringBuilder builder = null;
      builder = new StringBuilder();
      // StringBuilder.Append adds no separator, so the finished script is the exact concatenation
      // of these pieces. The spaces and tabs inside each piece are the only whitespace between the
      // tags. Each piece is a complete tag, so this whitespace changes only the layout of the
      // text, not which elements exist.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // The info element names the table (Info_Attachments) and holds its description. Each attr
      // child that follows defines one column, with a name, a type in xs:type and a description in
      // desc.
      builder.Append("  <mirorel:info title=\"Info_Attachments\" description=\"Query Smartsheet Attachments. Attachments can exist on a Comment (i.e., within a Discussion), on a Row, or on a Sheet.\">");
      // key="true" makes Id the key column, and other:pathparameter="true" flags it as a path
      // parameter. SheetId, RowId, DiscussionId and CommentId below carry the same flag, so five
      // columns of this table have it.
      builder.Append("    <attr name=\"Id\"\t\t\t\t\t    xs:type=\"string\"    key=\"true\" other:pathparameter=\"true\"  \t desc=\"The unique Identifier of the attachment.\"/>");
      builder.Append("    <attr name=\"Name\"\t\t\t\t    xs:type=\"string\"\t\t                                \t desc=\"The name of the attachment.\"/>");
      builder.Append("    <attr name=\"Url\"\t\t\t\t    xs:type=\"string\"\t\t                                \t desc=\"The temporary URL of the attachment (files only).\"/>");
      // Typed long rather than string, so this expiry value comes back as a number. SizeInKb
      // further down is also typed long.
      builder.Append("    <attr name=\"UrlExpiresInMillis\"     xs:type=\"long\"\t\t\t                                \t desc=\"The temporary URL time to live for the attachment (files only).\"/>");
      builder.Append("    <attr name=\"AttachmentType\"\t        xs:type=\"string\"\t\t                                \t desc=\"The attachment type (one of FILE, GOOGLE_DRIVE, LINK, BOX_COM, DROPBOX, EVERNOTE, or EGNYTE).\"/>");
      builder.Append("    <attr name=\"AttachmentSubType\"\t    xs:type=\"string\"\t\t                                \t desc=\"The attachment subtype, valId only for either GOOGLE_DRIVE attachments or EGNYTE attachments. Possible values for GOOGLE_DRIVE attachments: DOCUMENT, SPREADSHEET, PRESENTATION, PDF, DRAWING. Possible values for EGNYTE attachments: FOLDER.\"/>");
      // This table types CreatedAt as timestamp. The other Info scripts in this constructor use
      // datetime for their time columns.
      builder.Append("    <attr name=\"CreatedAt\"\t\t\t    xs:type=\"timestamp\"\t                                \t     desc=\"A timestamp of when the attachment was originally added\"/>");
      // other:outputname gives a slash path, /createdBy/id, instead of the column's own name.
      // UserEmail and UserName below use sibling paths under the same createdBy object, so these
      // three columns point into one nested object.
      builder.Append("    <attr name=\"UserId\"\t\t\t\t    xs:type=\"string\"        other:outputname=\"/createdBy/id\"     desc=\"The Id of the user who created the attachment.\"   />");
      builder.Append("    <attr name=\"UserEmail\"\t\t\t    xs:type=\"string\"        other:outputname=\"/createdBy/email\"  desc=\"The email address of the user.\"   />");
      builder.Append("    <attr name=\"UserName\"\t\t\t    xs:type=\"string\"        other:outputname=\"/createdBy/name\"   desc=\"The full name of the user. Read-only.\"   />");
      builder.Append("    <attr name=\"MimeType\"\t\t\t    xs:type=\"string\"\t\t                                \t desc=\"Attachment MIME type. For example PNG.\"/>");
      builder.Append("    <attr name=\"ParentType\"\t\t\t    xs:type=\"string\"\t\t                                \t desc=\"The type of object the attachment belongs to. Possible values: SHEET, ROW, or COMMENT.\"/>");
      builder.Append("    <attr name=\"ParentId\"\t\t\t    xs:type=\"string\"\t\t                                \t desc=\"The Id of the parent.\"/>");
      builder.Append("    <attr name=\"SizeInKb\"\t\t\t    xs:type=\"long\"\t\t\t                                     desc=\"The size of the file, if the attachmentType is FILE.\"/>");
      // SheetId starts the group of four path-parameter columns that name the attachment's
      // container: sheet, row, discussion and comment.
      builder.Append("    <attr name=\"SheetId\"\t\t\t    xs:type=\"string\" \t    other:pathparameter=\"true\"           desc=\"The Id of the sheet.\"/>");
      builder.Append("    <attr name=\"RowId\"\t\t\t\t    xs:type=\"string\"        other:pathparameter=\"true\"           desc=\"The Id of the row.\"/>");
      builder.Append("\t<attr name=\"DiscussionId\"\t\t    xs:type=\"string\"  \t    other:pathparameter=\"true\"           desc=\"The Id of the discussion.\"/>");
      builder.Append("\t<attr name=\"CommentId\"\t\t\t    xs:type=\"string\" \t    other:pathparameter=\"true\"           desc=\"The Id of the comment.\"/>");
      // FilePath and ContentEncoded carry no key or path flags. According to their desc texts,
      // they hold the file to insert, either as a local path or as Base64 content. That pairs with
      // the POST block further down.
      builder.Append("    <attr name=\"FilePath\"               xs:type=\"string\"     \t\t\t\t\t\t\t\t         desc=\"The path of the file to insert.\"/>");
      builder.Append("    <attr name=\"ContentEncoded\"         xs:type=\"string\"     \t\t\t\t\t\t\t\t         desc=\"BASE64 encoded content of the file to insert.\"/>");
      builder.Append("  </mirorel:info>");
      // The elementmap and relativexpath set elements follow the info block in the table scripts.
      // relativexpath varies by table (data, cells or rows), and some scripts omit it and set only
      // elementmap.
      builder.Append("\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />");
      builder.Append("  <mirorel:set attr=\"relativexpath\"           value=\"data\" />");
      // GET requests run smartsheetadoSelect with its output bound to out, and the nested push
      // emits each out item as a result row. Every Info table script in this constructor routes
      // GET this way.
      builder.Append("\t  <mirorel:script method=\"GET\">");
      builder.Append("\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("\t  <mirorel:push item=\"out\"/>");
      builder.Append("\t</mirorel:call>");
      builder.Append("  </mirorel:script>");
      // POST requests run smartsheetadoInsert with the same output-and-push pattern. Among the
      // Info tables, only Attachments, Comments and Discussions define a POST block.
      builder.Append("\t  <mirorel:script method=\"POST\">");
      builder.Append("\t<mirorel:call op=\"smartsheetadoInsert\" output=\"out\">");
      builder.Append("\t  <mirorel:push item=\"out\"/>");
      builder.Append("\t</mirorel:call>");
      builder.Append("  </mirorel:script>");
      // Closes the root element opened in the first Append, so this must stay the last piece
      // appended before ToString.
      builder.Append("\t</mirorel:script>");
      // The key is written in upper case because C upper-cases the requested name invariantly
      // before the lookup. For example, "Info_Attachments.rsd" becomes "INFO_ATTACHMENTS.RSD" and
      // matches, while a key stored in mixed case could never be found.
      scripts.n("INFO_ATTACHMENTS.RSD", builder.ToString());
      // Info_CellHistory is held as one literal. It has no key column. SheetId, RowId and ColumnId
      // are its path parameters, its two editor columns map to paths under modifiedBy, and it
      // defines only a GET block.
      scripts.n("INFO_CELLHISTORY.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_CellHistory\" description=\"Query the available CellHistory of a Cell in Smartsheet.\">    <attr name=\"Value\"\t\t\txs:type=\"string\"       \t\t                            desc=\"The value of the cell.\"/>    <attr name=\"ModifiedAt\"\t\txs:type=\"datetime\"  \t                                desc=\"The value of the cell.\"/>\t<attr name=\"EditorName\"\t\txs:type=\"string\"    other:outputname=\"modifiedBy/name\" \tdesc=\"The name of the user who last modified the cell.\"/>\t<attr name=\"EditorEmail\"    xs:type=\"string\"    other:outputname=\"modifiedBy/email\" desc=\"The email address of the user who last modified the cell.\"/>\t<attr name=\"SheetId\"\t \txs:type=\"string\"    other:pathparameter=\"true\" \t\t\tdesc=\"The Id of the sheet.\"/>\t<attr name=\"RowId\"\t\t\txs:type=\"string\"    other:pathparameter=\"true\" \t\t\tdesc=\"The Id of the row.\"/>\t<attr name=\"ColumnId\"\t\txs:type=\"string\"    other:pathparameter=\"true\" \t\t\tdesc=\"The Id of the column.\"/>  </mirorel:info>  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />  <mirorel:set attr=\"relativexpath\"         value=\"data\" />  <mirorel:script method=\"GET\">\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">\t  <mirorel:push item=\"out\"/>\t</mirorel:call>  </mirorel:script></mirorel:script>");
      // A new builder is required here. Reusing the old one would append the Info_Cells text after
      // the Info_Attachments text already in it, and INFO_CELLS.RSD would then hold both scripts.
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Cells lists the cells of a row. SheetId and RowId further down are its path
      // parameters, and ColumnId is its key.
      builder.Append("  <mirorel:info title=\"Info_Cells\" description=\"Query Smartsheet Cells. A collection of Cells comprises each Row in a Sheet.\">");
      // The key column is ColumnId. Its outputname, columnId, has no leading slash, unlike the
      // /createdBy/... paths in the attachments script.
      builder.Append("    <attr name=\"ColumnId\"           xs:type=\"string\"  key=\"true\"  other:outputname=\"columnId\"                                                        desc=\"The Id of the column that the cell is located in.\" />");
      builder.Append("    <attr name=\"Value\"              xs:type=\"string\"                                                                                                 desc=\"The value of the cell. A string, a number, or a boolean value.\"/>");
      builder.Append("    <attr name=\"DisplayValue\"       xs:type=\"string\"                                                                                                 desc=\"Visual representation of cell contents as presented to the user in the UI.\"/>");
      builder.Append("    <attr name=\"ColumnType\"         xs:type=\"string\"                                                                                                 desc=\"The type definition on the Column object.\"/>");
      builder.Append("    <attr name=\"Formula\"            xs:type=\"string\"                                                                                                 desc=\"The formula for a cell, if set.\"/>");
      // other:include="format" is set only on Format in this table. Info_Columns and Info_Rows use
      // the same marker on their format columns.
      builder.Append("    <attr name=\"Format\"             xs:type=\"string\"                                            other:include=\"format\"                               desc=\"The format descriptor.\"  />");
      builder.Append("    <attr name=\"ConditionalFormat\"  xs:type=\"string\"                                                                                                 desc=\"The format descriptor describing the conditional formatting of the cell.\"  />");
      // Strict is the only boolean column in this table. Its desc says it is a request-side
      // setting that never appears in responses.
      builder.Append("    <attr name=\"Strict\"             xs:type=\"boolean\"                                                                                                desc=\"Set to false to enable lenient parsing. Defaults to true. This attribute can be specified in a request, but will never be present in a response.\"  />");
      builder.Append("    <attr name=\"SheetId\"            xs:type=\"string\"                                                                     other:pathparameter=\"true\"  desc=\"The sheet Id.\"/>");
      builder.Append("    <attr name=\"RowId\"              xs:type=\"string\"                                                                     other:pathparameter=\"true\"  desc=\"The row Id.\"/>");
      builder.Append("  </mirorel:info>");
      builder.Append("  <mirorel:set attr=\"elementmap\"    value=\"/json/\" />");
      // Rows for this table sit under cells rather than data, which matches a cell collection
      // being part of a row.
      builder.Append("  <mirorel:set attr=\"relativexpath\" value=\"cells\" />");
      builder.Append("  <mirorel:script method=\"GET\">");
      builder.Append("    <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("      <mirorel:push item=\"out\"/>");
      builder.Append("    </mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered under its upper-case key, following the same convention as the other entries.
      scripts.n("INFO_CELLS.RSD", builder.ToString());
      // A fresh builder again, so that the Info_Columns text starts empty.
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Columns describes the columns of a sheet or report. Id and SheetId are its only path
      // parameters.
      builder.Append("  <mirorel:info title=\"Info_Columns\" description=\"Query Smartsheet Columns in a Sheet or Report.\">");
      // In XML the order of attributes within a tag carries no meaning, so placing key before
      // xs:type here has the same effect as the ordering used in the other scripts.
      builder.Append("    <attr name=\"Id\"     key=\"true\"  xs:type=\"string\"                                                                                                         other:pathparameter=\"true\"    desc=\"The column Id.\"/>");
      builder.Append("    <attr name=\"Index\"              xs:type=\"integer\"                                                                                                                                      desc=\"The column index.\"/>");
      builder.Append("    <attr name=\"Title\"              xs:type=\"string\"                                                                                                                                       desc=\"The column title.\"/>");
      builder.Append("    <attr name=\"Primary\"            xs:type=\"boolean\"                                                                                                                                      desc=\"Whether the column is the Primary Column.\"/>");
      builder.Append("    <attr name=\"Type\"               xs:type=\"string\"                                                                                                                                       desc=\"The column type. One of the following values: Text_Number, Date, Datetime, Contact_List, Checkbox, Picklist, Duration, Predecessor, Abstract_datetime.\"/>");
      // OptionsAggregate has both an outputname under /json/ and an aggregatexpath under /data/.
      // ContactOptions on the next line repeats this pairing for contact options.
      builder.Append("    <attr name=\"OptionsAggregate\"   xs:type=\"string\"    other:outputname=\"/json/options\"  other:aggregatexpath=\"/data/options\"                                                           desc=\"Array of the options available for the column\" />");
      builder.Append("\t<attr name=\"ContactOptions\"   xs:type=\"string\"    other:outputname=\"/json/contactOptions\"  other:aggregatexpath=\"/data/contactOptions\"                                                           desc=\"Array of the contact options available for the column\" />");
      builder.Append("    <attr name=\"Hidden\"             xs:type=\"boolean\"                                                                                                                                      desc=\"Whether the column is hidden.\"  />");
      builder.Append("    <attr name=\"Symbol\"             xs:type=\"string\"                                                                                                                                       desc=\"The column symbol. Possible values for the checkbox column type: star, flag. Possible values for the picklist column type: harvey_balls, priority, ryg, priority_hml, decision_symbols, decision_shapes, vcr, rygb, rygg, weather, progress, arrows_3_way, arrows_4_way, arrows_5_way, directions_3_way, directions_4_way, ski, signal, star_rating, hearts, money, effort, pain.\"  />");
      // The column is exposed as ColumnType but read from systemColumnType through outputname.
      // Info_Cells also has a ColumnType column, without an outputname.
      builder.Append("    <attr name=\"ColumnType\"         xs:type=\"string\"    other:outputname=\"systemColumnType\"                                                                                                desc=\"The system column type. Possible values: auto_number, modified_date, modified_by, created_date, created_by.\"  />");
      // TagsAggregate uses other:aggregate="tags" where the two columns above use
      // other:aggregatexpath.
      builder.Append("    <attr name=\"TagsAggregate\"      xs:type=\"string\"    other:outputname=\"/json/tags\"       other:aggregate=\"tags\"                                                              desc=\"Set of tags to indicate special columns. Each element in the array will be set to one of the following values: calendar_start_date, calendar_end_date, gantt_start_date, gantt_end_date, gantt_percent_complete, gantt_display_label, gantt_predecessor, gantt_duration, gantt_assigned_resource\"  />");
      builder.Append("    <attr name=\"Width\"              xs:type=\"integer\"                                                                                                                                      desc=\"The display width of the column in pixels.\"  />");
      builder.Append("    <attr name=\"Format\"             xs:type=\"string\"                                                                               other:include=\"format\"                                  desc=\"The format descriptor.\"  />");
      // outputname maps FilterType to Filter_Type, a name with an underscore and different casing
      // from the column.
      builder.Append("    <attr name=\"FilterType\"         xs:type=\"string\"    other:outputname=\"Filter_Type\"                                                                                                     desc=\"The filter applied to the column. Possible values: list, custom.\"   />");
      builder.Append("    <attr name=\"Locked\"             xs:type=\"boolean\"                                                                                                                                      desc=\"Whether the column is locked. A value of true indicates that the column has been locked by the sheet owner or the admin.\" />");
      builder.Append("    <attr name=\"LockedForUser\"      xs:type=\"boolean\"                                                                                                                                      desc=\"Whether the column is locked for the requesting user.\" />");
      builder.Append("    <attr name=\"SheetId\"            xs:type=\"string\"                                                                                                         other:pathparameter=\"true\"    desc=\"The sheet Id.\"/>");
      builder.Append("  </mirorel:info>");
      builder.Append("  <mirorel:set attr=\"elementmap\"              value=\"/json/\" />");
      builder.Append("  <mirorel:set attr=\"relativexpath\"           value=\"data\" />");
      builder.Append("  <mirorel:script method=\"GET\">");
      builder.Append("    <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("      <mirorel:push item=\"out\"/>");
      builder.Append("    </mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered as INFO_COLUMNS.RSD.
      scripts.n("INFO_COLUMNS.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Comments is marked other:isstatictable="true". Info_Discussions is the only other
      // script here with that flag.
      builder.Append("   <mirorel:info title=\"Info_Comments\" description=\"Query Smartsheet Comments in a Discussion.\" other:isstatictable=\"true\">");
      // The comment columns take their values from paths under /comments/. DiscussionId, further
      // down, maps to the top-level /id, so each row combines discussion-level and comment-level
      // fields.
      builder.Append("     <attr   name=\"Id\"                     xs:type=\"string\"     key=\"true\"   other:pathparameter=\"true\"   desc=\"The unique identifier of the comment.\"   other:outputname=\"/comments/id\"                                                                                                     />");
      // Text is the only column in this table with other:insertxpath. Its value is placed at /text
      // for the POST insert defined below.
      builder.Append("     <attr   name=\"Text\"                   xs:type=\"string\"                                               desc=\"The comment body.\"                       other:outputname=\"/comments/text\"              other:insertxpath=\"/text\"                                                            />");
      builder.Append("     <attr   name=\"UserName\"               xs:type=\"string\"                                               desc=\"The user name.\"                          other:outputname=\"/comments/createdBy/name\"                                                                                         />");
      builder.Append("     <attr   name=\"UserEmail\"              xs:type=\"string\"                                               desc=\"The email address of the user.\"          other:outputname=\"/comments/createdBy/email\"                                                                                        />");
      builder.Append("     <attr   name=\"CreatedAt\"              xs:type=\"datetime\"                                             desc=\"The time of creation.\"                   other:outputname=\"/comments/createdAt\"                                                                                              />");
      builder.Append("     <attr   name=\"ModifiedAt\"             xs:type=\"datetime\"                                             desc=\"The time of the last modification.\"      other:outputname=\"/comments/modifiedAt\"                                                                                             />");
      // AttachmentsAggregate gives a full aggregatexpath from /json down to the comment
      // attachments, rather than a path relative to each item.
      builder.Append("     <attr   name=\"AttachmentsAggregate\"   xs:type=\"string\"                                               desc=\"Array of attachment objects.\"                                                                                       other:aggregatexpath=\"/json/data/comments/attachments\"   />");
      // DiscussionId maps to /id. The Id column above maps to /comments/id, so the two identifiers
      // come from different levels.
      builder.Append("     <attr   name=\"DiscussionId\"           xs:type=\"string\"                                               desc=\"The Id of the discussion.\"               other:outputname=\"/id\"                                                                                                              />");
      // SheetId is a path parameter but has no outputname, unlike every other column of this
      // table.
      builder.Append("     <attr   name=\"SheetId\"                xs:type=\"string\"                  other:pathparameter=\"true\"   desc=\"The Id of the sheet.\"                                                                                                                                                        />");
      builder.Append("   </mirorel:info>");
      // This script sets elementmap but no relativexpath. Folders, Home, Reports,
      // ServerInformation and Sheets also set only elementmap.
      builder.Append("   <mirorel:set attr=\"elementmap\" value=\"/json/\" />");
      builder.Append("   <mirorel:script method=\"GET\">");
      builder.Append("     <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("       <mirorel:push item=\"out\" />");
      builder.Append("     </mirorel:call>");
      builder.Append("   </mirorel:script>");
      // POST here runs smartsheetadoInsert, which pairs with the insertxpath on Text above.
      builder.Append("   <mirorel:script method=\"POST\">");
      builder.Append("     <mirorel:call op=\"smartsheetadoInsert\" output=\"out\">");
      builder.Append("       <mirorel:push item=\"out\" />");
      builder.Append("     </mirorel:call>");
      builder.Append("   </mirorel:script>");
      builder.Append(" </mirorel:script>");
      // Registered as INFO_COMMENTS.RSD.
      scripts.n("INFO_COMMENTS.RSD", builder.ToString());
      // Info_Contacts is held as one literal, with three string columns. Id is both key and path
      // parameter, and the script defines only a GET block.
      scripts.n("INFO_CONTACTS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Contacts\" description=\"Query Smartsheet Contacts. A Contact is the personal contact of a User in Smartsheet.\">    <attr name=\"Id\"\t\txs:type=\"string\"    key=\"true\" other:pathparameter=\"true\"   desc=\"The unique identifier of the contact.\"/>    <attr name=\"Name\"\txs:type=\"string\"\t\t\t                                desc=\"The full name of the contact.\"/>    <attr name=\"Email\"  xs:type=\"string\"\t\t\t                                desc=\"The email address of the contac.\"/>  </mirorel:info>\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />  <mirorel:set attr=\"relativexpath\"           value=\"data\" />\t  <mirorel:script method=\"GET\">\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">\t  <mirorel:push item=\"out\"/>\t</mirorel:call>  </mirorel:script>\t</mirorel:script>");
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Discussions is flagged other:isstatictable="true", like Info_Comments. It defines
      // both GET and POST blocks.
      builder.Append("  <mirorel:info title=\"Info_Discussions\"    description=\"Query Smartsheet Discussions. A Discussion is a collection of one or more Comments. A Discussion can exist on a Row or a Sheet.\"  other:isstatictable=\"true\" >");
      builder.Append("    <attr name=\"Id\"                           xs:type=\"string\"    key=\"true\"   other:pathparameter=\"true\"     desc=\"The Id of the discussion.\"/>");
      builder.Append("    <attr name=\"Title\"                        xs:type=\"string\"                                                desc=\"The title of the comment.\"/>");
      builder.Append("    <attr name=\"AccessLevel\"                  xs:type=\"string\"                                                desc=\"The permissions the user has to access the discussion.\"  />");
      builder.Append("    <attr name=\"ParentId\"                     xs:type=\"string\"                                                desc=\"The Id of the directly associated row or sheet.\" />");
      builder.Append("    <attr name=\"ParentType\"                   xs:type=\"string\"                                                desc=\"The type of the directly associated row or sheet. Possible values: SHEET or ROW.\" />");
      builder.Append("    <attr name=\"LastCommentedAt\"              xs:type=\"datetime\"                                              desc=\"The time of the most recent comment.\" />");
      // LastCommentBy and CreatorName each map to the name field of a different nested user
      // object, through outputname.
      builder.Append("    <attr name=\"LastCommentBy\"                xs:type=\"string\"    other:outputname=\"/lastCommentedUser/name\"  desc=\"The full name of the user who last commented.\"   />");
      builder.Append("    <attr name=\"CreatorName\"                  xs:type=\"string\"    other:outputname=\"/createdBy/name\"          desc=\"The full name of the user who created the discussion.\"   />");
      builder.Append("    <attr name=\"ReadOnly\"                     xs:type=\"boolean\"                                               desc=\"Whether the user can modify the discussion.\"  />");
      builder.Append("    <attr name=\"SheetId\"                      xs:type=\"string\"    other:pathparameter=\"true\"                  desc=\"The sheet Id.\"/>");
      builder.Append("    <attr name=\"RowId\"                        xs:type=\"string\"    other:pathparameter=\"true\"                  desc=\"The row Id.\"/>");
      // FirstDiscussionComment is an input element, not an attr. Per its desc, it only feeds
      // inserts, and insertxpath places its value at /comment/text in the POST body.
      builder.Append("    <input name=\"FirstDiscussionComment\"      xs:type=\"string\"     other:insertxpath=\"/comment/text\"          desc=\"This column is used only to insert the first comment on a discussion, as it is required.\"   />");
      builder.Append("  </mirorel:info>");
      builder.Append("  <mirorel:set attr=\"elementmap\"    value=\"/json/\" />");
      builder.Append("  <mirorel:set attr=\"relativexpath\" value=\"data\" />");
      builder.Append("  <mirorel:script method=\"GET\">");
      builder.Append("    <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("      <mirorel:push item=\"out\"/>");
      builder.Append("    </mirorel:call>");
      builder.Append("  </mirorel:script>");
      // The POST block runs smartsheetadoInsert, which uses the FirstDiscussionComment input
      // above.
      builder.Append("  <mirorel:script method=\"POST\">");
      builder.Append("    <mirorel:call op=\"smartsheetadoInsert\" output=\"out\">");
      builder.Append("      <mirorel:push item=\"out\" />");
      builder.Append("    </mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered as INFO_DISCUSSIONS.RSD.
      scripts.n("INFO_DISCUSSIONS.RSD", builder.ToString());
      // Info_Favorites has two columns, ObjectId and Type. Neither is marked as key or path
      // parameter, and only GET is defined.
      scripts.n("INFO_FAVORITES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Favorites\" \t\tdescription=\"Query Smartsheet Favorites.\">    <attr name=\"ObjectId\"   xs:type=\"string\"\t\tdesc=\"The unique identifier of the item marked as a favorite. If the favorite type is template, only a private sheet-type template Id is allowed.\"/>\t<attr name=\"Type\"\t    xs:type=\"string\"\t\tdesc=\"The type of the favorite. Possible values: workspace, folder, sheet, report, template.\"/>  </mirorel:info>\t  <mirorel:set attr=\"elementmap\"           \t  value=\"/json/\" />  <mirorel:set attr=\"relativexpath\"           value=\"data\" />\t  <mirorel:script method=\"GET\">\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">\t  <mirorel:push item=\"out\"/>\t</mirorel:call>  </mirorel:script>\t</mirorel:script>");
      // Info_Folders is flagged other:isInternal="true". Its WorkspaceId column carries
      // other:loadall="true" together with pathparameter, and the script sets no relativexpath.
      scripts.n("INFO_FOLDERS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Folders\" description=\"Query Smartsheet Folders in the Sheets Folder for the User, in another Folder, or in a Workspace.\" other:isInternal=\"true\">    <attr   name=\"Id\"            xs:type=\"string\"    key=\"true\"   other:pathparameter=\"true\"   desc=\"The unique identifier of the folder.\"                                                             />    <attr   name=\"Name\"          xs:type=\"string\"                                              desc=\"The folder name.\"                                                                                 />    <attr   name=\"Permalink\"     xs:type=\"string\"                                              desc=\"URL that represents a direct link to the Folder in Smartsheet.\"                                   />    <attr   name=\"Favorite\"      xs:type=\"boolean\"                                             desc=\"Whether the user has marked the Folder as a Favorite in their Home tab.\"                          />    <attr   name=\"WorkspaceId\"   xs:type=\"string\"                 other:pathparameter=\"true\"   desc=\"Id of workspace where this folder is located\"                              other:loadall=\"true\"   />  </mirorel:info>  <mirorel:set attr=\"elementmap\" value=\"/json/\" />  <mirorel:script method=\"GET\">    <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">      <mirorel:push item=\"out\" />    </mirorel:call>  </mirorel:script></mirorel:script>");
      // Info_Groups has Id as key and path parameter, plus string and datetime columns, and only a
      // GET block.
      scripts.n("INFO_GROUPS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Groups\" \t\tdescription=\"Query Smartsheet Groups.\">\t<attr name=\"Id\"\t\t\t\txs:type=\"string\"    key=\"true\"  other:pathparameter=\"true\"  desc=\"The unique identifier of the group.\"/>\t<attr name=\"Name\"\t\t\txs:type=\"string\"\t                                        desc=\"The name of the group.\"/>\t<attr name=\"Description\"    xs:type=\"string\"\t                                        desc=\"The description of the group.\"/>\t<attr name=\"Owner\"\t\t\txs:type=\"string\"\t                                        desc=\"The email address of the group.\"/>\t<attr name=\"OwnerId\"\t\txs:type=\"string\"\t        \t                            desc=\"The user Id of the owner of the group.\" />\t<attr name=\"CreatedAt\"\t\txs:type=\"datetime\"                                          desc=\"Time of creation.\"/>\t<attr name=\"ModifiedAt\"\t\txs:type=\"datetime\"                                          desc=\"Time of the last modification.\"/>  </mirorel:info>\t  <mirorel:set attr=\"elementmap\"        value=\"/json/\" />  <mirorel:set attr=\"relativexpath\"     value=\"data\" />\t  <mirorel:script method=\"GET\">\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">\t  <mirorel:push item=\"out\"/>    </mirorel:call>  </mirorel:script>\t</mirorel:script>");
      // Info_Home has five aggregate columns, named as written here. Each reads a whole array
      // through an aggregatexpath under /json, so the table has no key column.
      scripts.n("INFO_HOME.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Home\" \t\tdescription=\"Query objects on the Home tab in Smartsheet. The Home tab shows all objects a User has access to.\">\t<attr name=\"SheetsAggregate\"\t\txs:type=\"string\"\t\tdesc=\"Array of sheet objects.\"      other:aggregatexpath=\"/json/sheets\"     />\t<attr name=\"FoldersAggregat\"\t\txs:type=\"string\"\t\tdesc=\"Array of folder objects.\"     other:aggregatexpath=\"/json/folders\"    />\t<attr name=\"ReportsAggregat\"\t\txs:type=\"string\"\t\tdesc=\"Array of report objects.\"     other:aggregatexpath=\"/json/reports\"    />\t<attr name=\"TemplatesAggregat\"\t\txs:type=\"string\"\t\tdesc=\"Array of template objects.\"   other:aggregatexpath=\"/json/templates\"  />\t<attr name=\"WorkspacesAggregat\"\t\txs:type=\"string\"\t\tdesc=\"Array of workspace objects.\"  other:aggregatexpath=\"/json/workspaces\" />  </mirorel:info>\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />\t  <mirorel:script method=\"GET\">  \t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">      <mirorel:push item=\"out\"/>  \t</mirorel:call>  </mirorel:script></mirorel:script>");
      // Info_Reports has FolderId and WorkspaceId as path parameters besides Id. WorkspaceId also
      // carries other:loadall="true", as it does in Info_Folders and Info_Sheets.
      scripts.n("INFO_REPORTS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Reports\" description=\"Query Smartsheet Reports.\">\t<attr name=\"Id\"\t\t\t\txs:type=\"string\"     key=\"true\"                         other:pathparameter=\"true\"  desc=\"The unique identifier of the report.\"/>\t<attr name=\"Name\"\t\t\txs:type=\"string\"     \t\t\t\t\t                                            desc=\"The name of the report.\"/>    <attr name=\"FolderId\"       xs:type=\"string\"                                        other:pathparameter=\"true\"  desc=\"The Id of the folder.\"/>    <attr name=\"WorkspaceId\"    xs:type=\"string\"      other:loadall=\"true\"              other:pathparameter=\"true\"  desc=\"Id of workspace where this report is located\"/>  </mirorel:info>\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />\t  <mirorel:script method=\"GET\">\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">\t  <mirorel:push item=\"out\"/>\t</mirorel:call>  </mirorel:script></mirorel:script>");
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Rows lists rows of a sheet or report. Id and SheetId are its path parameters.
      builder.Append("  <mirorel:info title=\"Info_Rows\"     description=\"Query Rows in a Sheet or Report. Each Row is composed of a collection of Cells, and may optionally contain Discussions and Attachments.\">");
      builder.Append("    <attr name=\"Id\"       key=\"true\"   xs:type=\"string\"                                   other:pathparameter=\"true\"   desc=\"The unique identifier of the row.\"/>");
      // RowNumber and Version are typed integer here. Info_Sheets types its own Version as long.
      builder.Append("    <attr name=\"RowNumber\"             xs:type=\"integer\"                                                               desc=\"The row number within the sheet. Starts at 1.\"/>");
      builder.Append("    <attr name=\"Version\"               xs:type=\"integer\"                                                               desc=\"The version number. This is incremented every time a sheet is modified.\"/>");
      // FilteredOut is tagged other:include="filters". Format, ConditionalFormat and Permalink
      // below use include values of format and rowPermalink.
      builder.Append("    <attr name=\"FilteredOut\"           xs:type=\"boolean\"   other:include=\"filters\"                                     desc=\"True if this row is filtered out by a column filter (and thus is not displayed in the Smartsheet app). False if the row is not filtered out.\"/>");
      builder.Append("    <attr name=\"InCriticalPath\"        xs:type=\"boolean\"                                                               desc=\"True if the sheet is a project sheet with dependencies enabled and this row is in the critical path.\"/>");
      builder.Append("    <attr name=\"Locked\"                xs:type=\"boolean\"                                                               desc=\"Whether the row has been locked by the sheet owner or the admin.\"/>");
      builder.Append("    <attr name=\"LockedForUser\"         xs:type=\"boolean\"                                                               desc=\"Whether the row is locked for the requesting user.\"/>");
      builder.Append("    <attr name=\"Expanded\"              xs:type=\"boolean\"                                                               desc=\"Whether the row is expanded or collapsed.\"/>");
      builder.Append("    <attr name=\"AccessLevel\"           xs:type=\"string\"                                                                desc=\"The permissions the user has to access the sheet that contains the row.\"/>");
      builder.Append("    <attr name=\"Format\"                xs:type=\"string\"    other:include=\"format\"                                      desc=\"The format descriptor.\"/>");
      builder.Append("    <attr name=\"ConditionalFormat\"     xs:type=\"string\"    other:include=\"format\"                                      desc=\"The format descriptor for a conditional filter. \"/>");
      builder.Append("    <attr name=\"CreatedAt\"             xs:type=\"datetime\"                                                              desc=\"Time of creation.\"/>");
      builder.Append("    <attr name=\"ModifiedAt\"            xs:type=\"datetime\"                                                              desc=\"Time of the last modification.\"/>");
      // Permalink is the only column tagged other:include="rowPermalink".
      builder.Append("    <attr name=\"Permalink\"             xs:type=\"string\"    other:include=\"rowPermalink\"                                desc=\"URL that represents a direct link to the row in Smartsheet. \"/>");
      builder.Append("    <attr name=\"ParentId\"              xs:type=\"string\"                                                                desc=\"The Id of the parent row.\" />");
      builder.Append("    <attr name=\"SiblingId\"             xs:type=\"string\"                                                                desc=\"The Id of the previous sibling row at the same hierarchical level of this row.\"/>");
      // ToTop, ToBottom and Above are boolean placement flags for new or moved rows, per their
      // desc texts. They sit next to ParentId and SiblingId, which name the neighbouring rows.
      builder.Append("    <attr name=\"ToTop\"                 xs:type=\"boolean\"                                                               desc=\"Flag used to specify the location for a new or moved row.\"/>");
      builder.Append("    <attr name=\"ToBottom\"              xs:type=\"boolean\"                                                               desc=\"Flag used to specify the location for a new or moved row.\"/>");
      builder.Append("    <attr name=\"Above\"                 xs:type=\"boolean\"                                                               desc=\"Flag used to specify the location for a new or moved row.\"/>");
      builder.Append("    <attr name=\"SheetId\"               xs:type=\"string\"                                   other:pathparameter=\"true\"   desc=\"The Id of the parent sheet.\" />");
      builder.Append("  </mirorel:info>");
      builder.Append("  <mirorel:set attr=\"elementmap\"    value=\"/json/\" />");
      // Rows for this table sit under rows rather than data.
      builder.Append("  <mirorel:set attr=\"relativexpath\" value=\"rows\" />");
      builder.Append("  <mirorel:script method=\"GET\">");
      builder.Append("    <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("      <mirorel:push item=\"out\"/>");
      builder.Append("    </mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered as INFO_ROWS.RSD.
      scripts.n("INFO_ROWS.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_ServerInformation has no key or path parameter. Each column maps through outputname
      // to a path under /supportedLocales or /formats/.
      builder.Append("  <mirorel:info title=\"Info_ServerInformation\" \t\tdescription=\"Query Smartsheet Server Information including application constants.\">");
      // In this script the outputname attribute comes after desc. As XML attribute order is
      // irrelevant, it behaves like the outputname attributes placed earlier in other scripts.
      builder.Append("\t<attr name=\"SupportedLocales\"\txs:type=\"string\"    desc=\"Array of strings representing all Smartsheet-supported locales.\"\t\t                                                                                                                                               other:outputname=\"/supportedLocales\"/>");
      builder.Append("\t<attr name=\"FormatsDefaults\"\txs:type=\"string\"    desc=\"A format descriptor where each element describes the formats the Smartsheet Web application displays for format values that have not been set.\"\t                                                                    other:outputname=\"/formats/defaults\" />");
      builder.Append("\t<attr name=\"FontFamily\"\t\t\txs:type=\"string\"    desc=\"Font families with additional font information.\"\t\t\t                                                                                                                                                             other:outputname=\"/formats/fontFamily\"/>");
      builder.Append("\t<attr name=\"FontSize\"\t\t\txs:type=\"string\"    desc=\"Font sizes in points.\"\t\t  \t\t                                                                                                                                                                                   other:outputname=\"/formats/fontSize\"/>");
      builder.Append("\t<attr name=\"Bold\"\t\t\t\txs:type=\"string\"    desc=\"Specifies bold font. Possible values: none, on.\"\t\t                                                                                                                                                               other:outputname=\"/formats/bold\"/>");
      builder.Append("\t<attr name=\"Italic\"\t\t\t\txs:type=\"string\"    desc=\"Specifies italic font. Possible values: none, on.\"\t\t                                                                                                                                                             other:outputname=\"/formats/italic\"/>");
      builder.Append("\t<attr name=\"Underline\"\t\t\txs:type=\"string\"    desc=\"Specifies underlined font. Possible values: none, on.\"\t\t                                                                                                                                                         other:outputname=\"/formats/underline\" />");
      builder.Append("\t<attr name=\"Strikethrough\"\t\txs:type=\"string\"    desc=\"Specifies strikethrough font. Possible values: none, on.\"\t\t                                                                                                                                                       other:outputname=\"/formats/strikethrough\" />");
      builder.Append("\t<attr name=\"HorizontalAlign\"\txs:type=\"string\"    desc=\"Specifies horizontally aligned text. Possible values: none, on.\"\t\t                                                                                                                                               other:outputname=\"/formats/horizontalAlign\" />");
      builder.Append("\t<attr name=\"VerticalAlign\"\t\txs:type=\"string\"    desc=\"Specifies vertically aligned text. Possible values: top, middle, bottom. Note: default is the default value, which is equivalent to top.\"\t\t                                                                       other:outputname=\"/formats/verticalAlign\" />");
      builder.Append("\t<attr name=\"Color\"\t\t\t\txs:type=\"string\"    desc=\"Color hex values. Note: None is the default value for all colors. Applications will need to handle this value and use app-defined colors (typically this is Black for text color and White for background color).\" other:outputname=\"/formats/color\" />");
      builder.Append("\t<attr name=\"Currency\"\t\t\txs:type=\"string\"    desc=\"Currency codes and symbols.\"  \t                                                                                                                                                                                   other:outputname=\"/formats/currency\" />");
      builder.Append("\t<attr name=\"ThousandsSeparator\" xs:type=\"string\"    desc=\"Specifies whether the thousands separator for a number is displayed. Possible values: none, on.\"  \t                                                                                                               other:outputname=\"/formats/thousandsSeparator\" />");
      builder.Append("\t<attr name=\"NumberFormat\"\t\txs:type=\"string\"    desc=\"The number format. Possible values: none, NUMBER, CURRENCY, PERCENT.\"                                                                                                                                              other:outputname=\"/formats/numberFormat\" />");
      builder.Append("\t<attr name=\"TextWrap\"\t\t\txs:type=\"string\"    desc=\"Whether the text is wrapped. Possible values: none, on.\"                                                                                                                                                           other:outputname=\"/formats/textWrap\" />");
      builder.Append("  </mirorel:info>");
      // Only elementmap is set here, with no relativexpath.
      builder.Append("\t\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />");
      builder.Append("\t  <mirorel:script method=\"GET\">");
      builder.Append("\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("\t  <mirorel:push item=\"out\"/>");
      builder.Append("\t</mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("\t</mirorel:script>");
      // Registered as INFO_SERVERINFORMATION.RSD.
      scripts.n("INFO_SERVERINFORMATION.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Shares describes sharing entries. WorkspaceId and SheetId further down are its path
      // parameters besides Id.
      builder.Append("  <mirorel:info title=\"Info_Shares\"     description=\"Query the Sharing operations of Reports, Sheets, and Workspaces.\">");
      // Id also carries other:selectname="shareid". It is the only column in this constructor with
      // a selectname.
      builder.Append("    <attr name=\"Id\"             xs:type=\"string\"  key=\"true\"    other:pathparameter=\"true\"               other:selectname=\"shareid\"    desc=\"The unique identifier of this share.\"  />");
      builder.Append("    <attr name=\"Type\"           xs:type=\"string\"                                                                                       desc=\"The type of this share. Possible values: USER or GROUP.\"/>");
      builder.Append("    <attr name=\"UserId\"         xs:type=\"string\"                                                                                       desc=\"The user Id for a user share.\"/>");
      builder.Append("    <attr name=\"GroupId\"        xs:type=\"string\"                                                                                       desc=\"The group Id of a group share.\"/>");
      builder.Append("    <attr name=\"Email\"          xs:type=\"string\"                                                                                       desc=\"The email address for a user share.\"/>");
      builder.Append("    <attr name=\"Name\"           xs:type=\"string\"                                                                                       desc=\"The full name for a user share where the user is also a contact. The group name for a group share. \"/>");
      builder.Append("    <attr name=\"AccessLevel\"    xs:type=\"string\"                                                                                       desc=\"The access level for the user or group on the shared object.\"/>");
      // Subject, Message and CcMe are described as settings for an optional notification email,
      // not as data read back from a share.
      builder.Append("    <attr name=\"Subject\"        xs:type=\"string\"                                                                                       desc=\"The subject of the email that will optionally be sent to notify the recipient.\"/>");
      builder.Append("    <attr name=\"Message\"        xs:type=\"string\"                                                                                       desc=\"The message to be included in the body of the email that will optionally be sent to the recipient. \"/>");
      builder.Append("    <attr name=\"CcMe\"           xs:type=\"boolean\"                                                                                      desc=\"Whether or not to send a copy of the email to the sharer of the sheet. \"/>");
      builder.Append("    <attr name=\"WorkspaceId\"    xs:type=\"string\"                other:pathparameter=\"true\"                                             desc=\"The Id of the workspace.\"/>");
      builder.Append("    <attr name=\"SheetId\"        xs:type=\"string\"                other:pathparameter=\"true\"                                             desc=\"The Id of the sheet.\"/>");
      builder.Append("  </mirorel:info>");
      builder.Append("  <mirorel:set attr=\"elementmap\"    value=\"/json/\" />");
      builder.Append("  <mirorel:set attr=\"relativexpath\" value=\"data\" />");
      builder.Append("  <mirorel:script method=\"GET\">");
      builder.Append("    <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("      <mirorel:push item=\"out\"/>");
      builder.Append("    </mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered as INFO_SHARES.RSD.
      scripts.n("INFO_SHARES.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Sheets has Id as key and path parameter. WorkspaceId and FolderId at the end are the
      // other path parameters, and the script sets only elementmap.
      builder.Append("  <mirorel:info title=\"Info_Sheets\" \t\tdescription=\"Query Smartsheets Sheets. A Sheet can exist in the Sheets folder for the user (Home), in a Folder, or in a Workspace. It is comprised of Columns, Rows, and Cells, and may optionally contain Attachments and Discussions.\">");
      builder.Append("\t<attr name=\"Id\"\t\t\t\t\t\t\txs:type=\"string\"    key=\"true\"             other:pathparameter=\"true\"  desc=\"The unique identifier of the sheet.\"/>");
      builder.Append("\t<attr name=\"Name\"\t\t\t\t\t\txs:type=\"string\"\t \t                                                 desc=\"The name of the sheet.\"/>");
      builder.Append("    <attr name=\"Owner\"\t\t\t\t\t\txs:type=\"string\"\t \t                                                 desc=\"Email address of the sheet owner.\"   />");
      builder.Append("\t<attr name=\"OwnerId\"\t\t\t\t\txs:type=\"string\"\t \t                                                 desc=\"User Id of the Sheet owner.\"  />");
      builder.Append("\t<attr name=\"Permalink\"\t\t\t\t\txs:type=\"string\"\t \t                                                 desc=\"URL that represents a direct link to the sheet in Smartsheet.\"  />");
      // SourceId and SourceType both read from the nested source object, through /source/id and
      // /source/type.
      builder.Append("\t<attr name=\"SourceId\"\t\t\t\t\txs:type=\"string\"\t  \t                                                 desc=\"The Id of the Sheet or Template from which the enclosing sheet was created.\" other:outputname=\"/source/id\"    />");
      builder.Append("\t<attr name=\"SourceType\"\t\t\t\t\txs:type=\"string\"\t                                                     desc=\"The type of the source object. Possible values: sheet or template.\"          other:outputname=\"/source/type\"   />");
      builder.Append("\t<attr name=\"CreatedAt\"\t\t\t\t\txs:type=\"datetime\" \t                                                     desc=\"Time that the sheet was created.\"  />");
      builder.Append("\t<attr name=\"ModifiedAt\"\t\t\t\t\txs:type=\"datetime\"\t                                                     desc=\"Time that the sheet was modified.\"  />");
      // Version and TotalRowCount are typed long in this table.
      builder.Append("\t<attr name=\"Version\"\t\t\t\t\txs:type=\"long\"\t\t \t                                                 desc=\"A number that is incremented every time a sheet is modified.\"/>");
      builder.Append("\t<attr name=\"TotalRowCount\"\t\t\t\txs:type=\"long\"\t\t \t                                                 desc=\"The total number of rows in the sheet.\"/>");
      builder.Append("\t<attr name=\"AccessLevel\"\t\t\t\txs:type=\"string\"\t \t                                                 desc=\"User permissions on the sheet.\"/>");
      builder.Append("\t<attr name=\"ReadOnly\"\t\t\t\t\txs:type=\"boolean\"\t \t                                                 desc=\"Whether the Sheet belongs to an expired trial. \"/>");
      builder.Append("\t<attr name=\"GanttEnabled\"\t\t\t\txs:type=\"boolean\"\t \t                                                 desc=\"Whether Gantt is enabled.\"/>");
      builder.Append("\t<attr name=\"DependenciesEnabled\"\t\txs:type=\"boolean\"\t \t                                                 desc=\"Whether dependencies are enabled.\"/>");
      builder.Append("\t<attr name=\"ResourceManagementEnabled\"  xs:type=\"boolean\"\t \t                                                 desc=\"Whether resource management is enabled.\"/>");
      builder.Append("\t<attr name=\"Favorite\"\t\t\t\t\txs:type=\"boolean\"\t \t                                                 desc=\"Whether the user has marked this sheet as a favorite in their Home tab.\"/>");
      builder.Append("\t<attr name=\"ShowParentRowsForFilters\"\txs:type=\"boolean\"\t \t                                                 desc=\"Whether the show parent rows option is enabled for the filters.\"/>");
      builder.Append("\t<attr name=\"FromId\"\t\t\t\t\t\txs:type=\"string\"\t\t                                                 desc=\"The Id of the Template from which to create the Sheet. \"   />");
      // WorkspaceId combines other:loadall="true" with the path-parameter flag, as in Info_Folders
      // and Info_Reports.
      builder.Append("\t<attr name=\"WorkspaceId\"\t\t\t\txs:type=\"string\" other:loadall=\"true\"        other:pathparameter=\"true\"  desc=\"The Id of the workspace.\"/>");
      builder.Append("\t<attr name=\"FolderId\"\t\t\t\t\txs:type=\"string\"                             other:pathparameter=\"true\"  desc=\"The Id of the folder.\"/>");
      builder.Append("  </mirorel:info>");
      builder.Append("\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />");
      builder.Append("\t  <mirorel:script method=\"GET\">");
      builder.Append("  \t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("  \t  <mirorel:push item=\"out\"/>");
      builder.Append("  \t</mirorel:call>");
      builder.Append("  </mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered as INFO_SHEETS.RSD.
      scripts.n("INFO_SHEETS.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Templates is flagged other:isInternal="true", like Info_Folders. Its Id column is a
      // key but not a path parameter.
      builder.Append("   <mirorel:info title=\"Info_Templates\" description=\"Query Smartsheet Templates.\" other:isInternal=\"true\">");
      builder.Append("     <attr   name=\"Id\"             xs:type=\"string\"   key=\"true\"   desc=\"The unique identifier of the template.\"                                                                 />");
      builder.Append("     <attr   name=\"Name\"           xs:type=\"string\"                desc=\"The name of the template.\"                                                                              />");
      builder.Append("     <attr   name=\"Description\"    xs:type=\"string\"                desc=\"The description for the template.\"                                                                      />");
      // TemplateType is a path parameter restricted by values="public,user". It is the only Info
      // column in this constructor that carries a values list.
      builder.Append("     <attr   name=\"TemplateType\"   xs:type=\"string\"                desc=\"The template type.\"                                 other:pathparameter=\"true\"   values=\"public,user\"   />");
      builder.Append("     <attr   name=\"AccessLevel\"    xs:type=\"string\"                desc=\"The user permissions on the template.\"                                                                  />");
      builder.Append("     <attr   name=\"Permalink\"      xs:type=\"string\"                desc=\"The permalink for the template.\"                                                                        />");
      builder.Append("     <attr   name=\"Image\"          xs:type=\"string\"                desc=\"The image link for the template.\"                                                                       />");
      builder.Append("     <attr   name=\"Locale\"         xs:type=\"string\"                desc=\"The locale for the template.\"                                                                           />");
      builder.Append("     <attr   name=\"FolderId\"       xs:type=\"string\"                desc=\"The Id of the folder the template is part of.\"      other:pathparameter=\"true\"                          />");
      builder.Append("     <attr   name=\"WorkspaceId\"    xs:type=\"string\"                desc=\"The Id of the workspace the template is part of.\"   other:pathparameter=\"true\"                          />");
      builder.Append("   </mirorel:info>");
      builder.Append("   <mirorel:set attr=\"elementmap\" value=\"/json/\" />");
      builder.Append("   <mirorel:set attr=\"relativexpath\" value=\"data\" />");
      builder.Append("   <mirorel:script method=\"GET\">");
      builder.Append("     <mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("       <mirorel:push item=\"out\" />");
      builder.Append("     </mirorel:call>");
      builder.Append("   </mirorel:script>");
      builder.Append(" </mirorel:script>");
      // Registered as INFO_TEMPLATES.RSD.
      scripts.n("INFO_TEMPLATES.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // Info_Users has Id as key and path parameter, and GroupId as a second path parameter
      // further down.
      builder.Append("\t<mirorel:info title=\"Info_Users\" \t\tdescription=\"Query the Users in the organization.\">");
      builder.Append("\t\t<attr name=\"Id\"\t\t\t\t\t\t        xs:type=\"string\"\tkey=\"true\"         other:pathparameter=\"true\"                                     desc=\"The unique identifier of the user.\"/>");
      // AccountId and AccountName read from the nested account object, through /account/id and
      // /account/name.
      builder.Append("\t\t<attr name=\"AccountId\"\t\t\t\t    xs:type=\"string\"                                                  other:outputname=\"/account/id\"    desc=\"The Id of the associated account.\"    />");
      builder.Append("\t\t<attr name=\"AccountName\"\t\t\t    xs:type=\"string\"                                                  other:outputname=\"/account/name\"  desc=\"The name of the associated account.\"  />");
      builder.Append("\t\t<attr name=\"Email\"\t\t\t\t\t      xs:type=\"string\"\t\t                                                                                desc=\"The email address of the user.\"/>");
      builder.Append("\t\t<attr name=\"Name\"\t\t\t\t\t        xs:type=\"string\"\t\t                                                                                desc=\"The full name of the user.\"/>");
      builder.Append("\t\t<attr name=\"FirstName\"\t\t\t\t    xs:type=\"string\"\t\t                                                                                desc=\"The first name of the user.\"/>");
      builder.Append("\t\t<attr name=\"LastName\"\t\t\t\t      xs:type=\"string\"\t\t                                                                                desc=\"The last name of the user.\"/>");
      builder.Append("\t\t<attr name=\"Admin\"\t\t\t\t\t      xs:type=\"boolean\"\t\t                                                                                desc=\"Whether the user is a system admin. A system admin can manage users and accounts.\"/>");
      builder.Append("\t\t<attr name=\"Locale\"\t\t\t\t\t      xs:type=\"string\"\t\t                                                                                desc=\"The locale for the user.\"/>");
      builder.Append("\t\t<attr name=\"TimeZone\"\t\t\t\t      xs:type=\"string\"\t\t                                                                                desc=\"The timezone for the user.\"/>");
      builder.Append("\t\t<attr name=\"LicensedSheetCreator\"\txs:type=\"boolean\"\t\t                                                                                desc=\"Whether the user is a licensed user. A licensed user can create and own sheets.\"/>");
      builder.Append("\t\t<attr name=\"GroupAdmin\"\t\t\t\t    xs:type=\"boolean\"\t\t                                                                                desc=\"Whether the user is a group admin. A group admin can create and edit groups.\"/>");
      builder.Append("\t\t<attr name=\"ResourceViewer\"\t\t\t  xs:type=\"boolean\"\t\t                                                                                desc=\"Whether the user is a resource viewer. A resource viewer can access resource views.\"/>");
      builder.Append("\t\t<attr name=\"Status\"\t\t\t\t\t      xs:type=\"string\"\t\t                                                                                desc=\"The status of the user. Possible values: ACTIVE, PENDING, DECLINED.\"/>");
      builder.Append("\t\t<attr name=\"GroupId\"\t\t\t\t      xs:type=\"string\"                     other:pathparameter=\"true\"                                     desc=\"The Id of the group.\"/>");
      builder.Append("\t</mirorel:info>");
      builder.Append("\t<mirorel:set attr=\"elementmap\"           \t  value=\"/json/\" />");
      builder.Append("\t<mirorel:set attr=\"relativexpath\"           value=\"data\"   />");
      builder.Append("\t<mirorel:script method=\"GET\">");
      builder.Append("\t\t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">");
      builder.Append("\t\t\t<mirorel:push item=\"out\"/>");
      builder.Append("\t\t</mirorel:call>");
      builder.Append("\t</mirorel:script>");
      builder.Append("</mirorel:script>");
      // Registered as INFO_USERS.RSD.
      scripts.n("INFO_USERS.RSD", builder.ToString());
      // Info_Workspaces is held as one literal, with Id as key and path parameter and only a GET
      // block.
      scripts.n("INFO_WORKSPACES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Info_Workspaces\" \t\tdescription=\"Query Smartsheet Workspaces.\">\t<attr name=\"Id\"\t\t\t\txs:type=\"string\"    key=\"true\"  other:pathparameter=\"true\"  desc=\"The unique identifier of the workspace.\"/>\t<attr name=\"Name\"\t\t\txs:type=\"string\"\t\t                                    desc=\"The name of the workspace.\"/>\t<attr name=\"Favorite\"\t\txs:type=\"boolean\"\t\t                                    desc=\"Whether the user has marked the workspace as a Favorite.\"/>\t<attr name=\"AccessLevel\"\txs:type=\"string\"\t\t                                    desc=\"The access permissions the user has to the Workspace.\"/>\t<attr name=\"Permalink\"\t\txs:type=\"string\"\t\t                                    desc=\"URL that represents a direct link to the workspace in Smartsheet.\"/>  </mirorel:info>\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />  <mirorel:set attr=\"relativexpath\"           value=\"data\" />\t  <mirorel:script method=\"GET\">  \t<mirorel:call op=\"smartsheetadoSelect\" output=\"out\">  \t  <mirorel:push item=\"out\"/>  \t</mirorel:call>  </mirorel:script>\t\t</mirorel:script>");
      // Sys_Connect has an empty info block and no method-specific scripts. It always runs
      // smartsheetadoTestConnection, whatever the request method.
      scripts.n("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\">  </mirorel:info>    <mirorel:call op=\"smartsheetadoTestConnection\"/>  </mirorel:script>");
      // Sys_Data accepts any input ("*") plus a required Table input. It maps GET, POST, MERGE and
      // DELETE to the select, insert, update and delete operations, and passes _input through push
      // rather than the call-and-push pattern of the Info scripts.
      scripts.n("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Data\" description=\"This is a system table that provides data from the Smartsheet object. Normally you do not use this table directly. It is used when you access data from Smartsheet.\">    <input name=\"*\"     desc=\"Input varies depending on the table.\" />    <input name=\"Table\" desc=\"The name of the table.\" required=\"true\" />  </mirorel:info>    <mirorel:script method=\"GET\">    <mirorel:push op=\"smartsheetadoSelect\" input=\"_input\"/>  </mirorel:script>    <mirorel:script method=\"POST\">    <mirorel:push op=\"smartsheetadoInsert\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"MERGE\">    <mirorel:push op=\"smartsheetadoUpdate\" input=\"_input\"/>  </mirorel:script>    <mirorel:script method=\"DELETE\">    <mirorel:push op=\"smartsheetadoDelete\" input=\"_input\"/>  </mirorel:script>  </mirorel:script>");
      // Sys_Indexes declares the index metadata columns and a TableName input, and pushes the
      // output of coreListIndexes without any per-method branching.
      scripts.n("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </mirorel:info>  <mirorel:push op=\"coreListIndexes\" /></mirorel:script>");
      // Sys_TableColumns declares column-metadata fields and a TableName input, and calls
      // smartsheetadoListColumns with an empty push inside the call.
      scripts.n("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_TableColumns\" description=\"This is a system table that lists the metadata of the table columns.\">    <attr name=\"ColumnName\"     desc=\"The name of the column.\" />    <attr name=\"IsKey\"          desc=\"Whether or not the column is a key.\"     xs:type=\"boolean\" />    <attr name=\"SystemDataType\" desc=\"The data type of the column.\" />    <attr name=\"IsReadOnly\"     desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" />    <attr name=\"IsNullable\"     desc=\"Whether or not the column is nullable.\"  xs:type=\"boolean\" />    <attr name=\"IsDBGenerated\"  desc=\"Whether or not the column will have a default value in Service-Now.\" xs:type=\"string\" />    <attr name=\"Description\"    desc=\"The description of the column.\" />    <input name=\"TableName\"     desc=\"The name of the table to describe.\" />  </mirorel:info>    <mirorel:call op=\"smartsheetadoListColumns\">    <mirorel:push/>   </mirorel:call></mirorel:script>");
      // Sys_Tables maps GET, POST, MERGE and DELETE to the list, create, alter and drop table
      // operations. Its last column is named TableType#.
      scripts.n("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_tables\" description=\"This lists the available tables.\">    <attr name=\"Id\" />    <attr name=\"SchemaName\" />    <attr name=\"CatalogName\" />    <attr name=\"Type\" />    <attr name=\"TableName\" desc=\"The name of the table.\" />    <attr name=\"TableType#\" desc=\"Whether the table is a 'table' or a 'view'. \" />  </mirorel:info>     <mirorel:script method=\"GET\">    <mirorel:push op=\"smartsheetadoListTables\"/>  </mirorel:script>  <mirorel:script method=\"POST\">    <mirorel:push op=\"smartsheetadoCreateTable\"/>  </mirorel:script>  <mirorel:script method=\"MERGE\">    <mirorel:push op=\"smartsheetadoAlterTable\"/>  </mirorel:script>  <mirorel:script method=\"DELETE\">    <mirorel:push op=\"smartsheetadoDropTable\"/>  </mirorel:script>  </mirorel:script>");
      // Keys ending in .MIROREL are stored procedures. Each declares its inputs and outputs, sets
      // operationName to the name the shared execute operation dispatches on, and pushes that
      // operation's output.
      scripts.n("COPYROWSTOANOTHERSHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CopyRowsToAnotherSheet\" \tdescription=\"Copy rows form to another sheet.\">\t<input  name=\"SheetId\"                  description=\"Id of the sheet to be copied from.\" />\t<input  name=\"RowIds\"                   description=\"Array of rows to copy. Comma separated values. Required if RowIdsFilePath is not specified.\" />\t<input  name=\"RowIdsFilePath\"           description=\"The full path to the local text file which stores the comma separated list of Row Id-s to be copied. Required if RowIds is not specified.\" />\t<input  name=\"DestinationSheetId\"       description=\"Id of the destination sheet.\" />\t<input  name=\"Include\"                  description=\"Optional. A comma-separated list of row elements to copy in addition to the cell data: attachments, discussions, children or all to include everything (attachments, discussions, children or all).\" />\t<input  name=\"ignoreRowsNotFound\"       description=\"Optional. true or false: default is false. If set to true, specifying row Ids that do not exist within the source sheet does not cause an error response. If omitted or set to false, specifying row Ids that do not exist within the source sheet causes an error response (and no rows are copied).\" />\t<output name=\"Success\"           description=\"Whether or not the rows was copied successfully.\"  />\t<output name=\"AffectedRows\"      description=\"The number of copied rows.\"                        />  </mirorel:info>    <mirorel:set attr=\"operationName\"     value=\"CopyRowsToAnotherSheet\" />  <mirorel:set attr=\"constraintType\"    value=\"insert\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\"> \t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // CopySheet follows the CopyRowsToAnotherSheet pattern. It sets operationName to CopySheet,
      // constraintType to insert, and pushes the toout output of the shared execute operation.
      scripts.n("COPYSHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CopySheet\" \t            description=\"Copy sheets form to another folder/home/workplace.\">\t<input  name=\"SheetId\"                  description=\"Id of the sheet to be copied from.\" />\t<input  name=\"DestinationType\"          description=\"Type of the destination container (when copying or moving a folder or a sheet). One of the following values: folder, home, workspace.\" />\t<input  name=\"DestinationId\"            description=\"Id of the destination container (when copying or moving a folder or a sheet). Required if destinationType is 'folder' or 'workspace' If destinationType is 'home', this value must be null.\" />\t<input  name=\"NewName\"                  description=\"Name of the newly created object (when creating a copy of a dashboard, folder, sheet, or workspace). This attribute is not supported for 'move' operations (that is, a moved dashboard, folder, sheet, or workspace retains its original name).\" />\t<input  name=\"Include\"                  description=\"Optional. A comma-separated list of row elements to copy in addition to the sheet data: attachments, cellLinks - includes cross-sheet references, data - includes formatting, discussions - includes comments, filters, forms, ruleRecipients - includes notification recipients(must also include rules when using this attribute), rules - includes notifications and workflow rules, shares. NOTE: Cell history is not copied, regardless of which include parameter values are specified. Allowed values: attachments, cellLinks, data, discussions, filters, forms, ruleRecipients, rules, shares.\" />\t<input  name=\"Exclude\"                  description=\"Optional. When specified with a value of sheetHyperlinks, excludes this category from the response.\" />\t<output name=\"Success\"           description=\"Whether or not the Sheet was copied successfully.\"  />  </mirorel:info>    <mirorel:set attr=\"operationName\"     value=\"CopySheet\" />  <mirorel:set attr=\"constraintType\"    value=\"insert\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\"> \t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // CreateSchema sets no operationName. Instead it stores the select, update, insert and
      // delete operation names in _input.getop, mergeop, postop and deleteop, then calls
      // coreCreateSchema. Both TableName and FileName are marked required="True".
      scripts.n("CREATESCHEMA.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table or view.\">    <input name=\"TableName\"       desc=\"The name of the table or view.\" required=\"True\"/>    <input name=\"FileName\"        desc=\"The full file path and name of the schema to generate. Ex : 'C:\\\\Users\\\\User\\\\Desktop\\\\SmartSheet\\\\sheet.rsd'\" required=\"True\"/>    <output name=\"Result\"         desc=\"Returns Success or Failure.\"/>  </mirorel:info>  <mirorel:set attr=\"_input.getop\"      value=\"smartsheetadoSelect\"/>  <mirorel:set attr=\"_input.mergeop\"    value=\"smartsheetadoUpdate\"/>  <mirorel:set attr=\"_input.postop\"     value=\"smartsheetadoInsert\"/>  <mirorel:set attr=\"_input.deleteop\"   value=\"smartsheetadoDelete\"/>      <mirorel:call op=\"coreCreateSchema\">    <mirorel:push/>  </mirorel:call></mirorel:script>");
      // CreateSheet declares ColumnName#, ColumnType# and PrimaryColumn# inputs, names that end in
      // #. It sets operationName to CreateSheet with constraintType insert.
      scripts.n("CREATESHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CreateSheet\" description=\"Create a sheet.\">\t<input  name=\"SheetName\"        description=\"Name of the Sheet.\" />\t<input  name=\"ColumnName#\"      description=\"Name of the column.\" />\t<input  name=\"ColumnType#\"      description=\"Type of the column values.\" />\t<input  name=\"PrimaryColumn#\"   description=\"Specifies if of a column is primary or not.\" />\t<output name=\"Success\"      \tdescription=\"Whether or not the sheet was created.\"  />  </mirorel:info>    <mirorel:set attr=\"operationName\"    value=\"CreateSheet\" />  <mirorel:set attr=\"constraintType\"   value=\"insert\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\">\t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // DeleteAttachment sets operationName to DeleteAttachment, with constraintType insert as
      // written here.
      scripts.n("DELETEATTACHMENT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"DeleteAttachment\" \tdescription=\"Deletes the attachment specified.\">\t<input  name=\"SheetId\"           description=\"The id of the sheet of the attachment.\" />\t<input  name=\"AttachmentId\"      description=\"The id of the attachment. If the attachment has multiple versions, this deletes only the version specified by the attachmentId (each version has a different attachmentId).\" />\t<output name=\"Success\"           description=\"Whether or not the attachment was deleted.\"  />  </mirorel:info>    <mirorel:set attr=\"operationName\"     value=\"DeleteAttachment\" />  <mirorel:set attr=\"constraintType\"    value=\"insert\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\"> \t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // DeleteSheet is the only .MIROREL script in this constructor that sets constraintType to
      // delete.
      scripts.n("DELETESHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"DeleteSheet\" \t            description=\"Delete a specified sheet.\">\t<input  name=\"SheetId\"                  description=\"Id of the sheet.\" />\t<input  name=\"SheetName\"                description=\"Name of the sheet.\" />\t<output name=\"Success\"                  description=\"Whether or not the sheet was deleted.\"  />  </mirorel:info>    <mirorel:set attr=\"operationName\"    value=\"DeleteSheet\" />  <mirorel:set attr=\"constraintType\"   value=\"delete\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\">\t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // DownloadAttachment sets no constraintType and binds the execute operation's output to out
      // instead of toout. Its Override input defaults to true.
      scripts.n("DOWNLOADATTACHMENT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"DownloadAttachment\" description=\"Download an attachment from a sheet.\">    <input  name=\"SheetID\"            required=\"true\"   desc=\"The sheet ID you are downloading an attachment from.\"/>    <input  name=\"AttachmentID\"       required=\"true\"   desc=\"Unique ID of the attachment you are downloading.\"/>    <input  name=\"Location\"           required=\"false\"  desc=\"The folder path in which to save the attachment.\"/>    <input  name=\"FileName\"           required=\"false\"  desc=\"The name of the attachment, the name of the file that will be saved. If not specified, it will be saved in a file with its original name in the sheet.\"/>    <input  name=\"Override\"           required=\"false\"  desc=\"Specifies whether you want to override an existing file in the Location with the same name. Setting it to false will generate a unique name of the file where the content of the attachment will be saved, if a file with the same name already exists.\" default=\"true\" />    <output name=\"Success\"            desc=\"Returns True if the download succeeded.\" />    <output name=\"Content\"            desc=\"Base64 encoded content of the downloaded file, returned if Location is not provided.\" />    <output name=\"URL\"                desc=\"A temporary URL for downloading the file. Currently, the temporary URL is set to expire in 120000 milliseconds, or 2 minutes\" />  </mirorel:info>  <mirorel:set attr=\"operationName\" value=\"DownloadAttachment\" />  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\" />  </mirorel:call>    </mirorel:script>");
      // GetOAuthAccessToken sets operationName only, with no constraintType. AuthMode accepts APP
      // or WEB and defaults to APP, and Scope has a default permission list.
      scripts.n("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">    <mirorel:info title=\"GetOAuthAccessToken\" description=\"Gets the OAuth access token from Smartsheet. \">    <input name=\"AuthMode\"              description=\"The type of authentication mode to use. Select App for getting authentication tokens via a windows forms app. Select Web for getting authentication tokens via a Web app.\" values=\"APP,WEB\" default=\"APP\" />    <input name=\"Scope\"                 description=\"The scope or permissions you are requesting.\" default=\"READ_SHEETS READ_USERS READ_CONTACTS WRITE_SHEETS ADMIN_SHEETS CREATE_SHEETS DELETE_SHEETS\" />    <input name=\"CallbackUrl\"           description=\"The URL the user will be redirected to after authorizing your application. This value must match the Redirect URL you have specified in the Smartsheet app settings. Only needed when the Authmode parameter is Web. \" />    <input name=\"Verifier\"              description=\"The verifier returned from Smartsheet after the user has authorized your app to have access to their data. This value will be returned as a parameter to the callback URL.\"/>    <input name=\"State\"                 description=\"An arbitrary string of your choosing that is returned to your app; a successful roundtrip of this string helps ensure that your app initiated the request.\" />    <output name=\"OAuthAccessToken\"               desc=\"The OAuth token.\"/>      <output name=\"OAuthRefreshToken\"              desc=\"The OAuth refresh token.\"/>      <output name=\"ExpiresIn\"                      desc=\"The remaining lifetime for the access token in seconds.\"/>    </mirorel:info>    <mirorel:set attr=\"operationName\"           value=\"GetOAuthAccessToken\" />    <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\"/>  </mirorel:call></mirorel:script>");
      // GetOAuthAuthorizationURL returns a single URL output. Scope carries the same default list
      // as GetOAuthAccessToken.
      scripts.n("GETOAUTHAUTHORIZATIONURL.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">\t  <mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Gets the Smartsheet authorization URL. Access the URL returned in the output in an Internet browser. This requests the access token that can be used as part of the connection string to Smartsheet.\">\t\t    <input name=\"CallbackUrl\"        desc=\"The URL that Smartsheet will return to after the user has authorized your app.\"/>    <input name=\"Scope\"              desc=\"The scope or permissions you are requesting.\" default=\"READ_SHEETS READ_USERS READ_CONTACTS WRITE_SHEETS ADMIN_SHEETS CREATE_SHEETS DELETE_SHEETS\"/>    <input name=\"State\"              desc=\"The same value for state that you sent when you requested the authorization code.\" />    <output name=\"URL\"               desc=\"The URL to be entered into a Web browser to obtain the verifier token and authorize the data provider with.\"/>  </mirorel:info>\t\t    <mirorel:set attr=\"operationName\"           value=\"GetOAuthAuthorizationURL\" />\t    <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"out\">    <mirorel:push item=\"out\"/>  </mirorel:call>  </mirorel:script>");
      // ImportFile marks SheetName and FileName required="true". It returns Id, Name, AccessLevel
      // and Permalink of the new sheet, with constraintType insert.
      scripts.n("IMPORTFILE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"ImportFile\" description=\"Import a CSV or XLSX file to the top-level 'sheets' folder. You can also import it to a specific folder or workspace by specifying their id. You should specify only one of them.\">     <input   name=\"SheetName\"            description=\"Required. The desired name of the sheet.\"                                                                                                                                          required=\"true\"   />     <input   name=\"HeaderRowIndex\"       description=\"Optional. A zero-based integer indicating the row number to use for column names. Rows before this are omitted. If not specified, the default values are Column1, Column2, etc.\"                     />     <input   name=\"PrimaryColumnIndex\"   description=\"Optional. A zero-based integer indicating the column to designate as primary. If not specified, the default value is 0.\"                                                                             />     <input   name=\"FileName\"             description=\"The full file path and name of the file to upload. Example: C:/Users/Public/Desktop/Departments.csv'\"                                                                              required=\"true\"   />     <input   name=\"FolderId\"             description=\"Imports CSV or XLSX data into a new sheet in the specified folder.\"                                                                                                                                  />     <input   name=\"WorkspaceId\"          description=\"Imports CSV or XLSX data into a new sheet in the specified workspace.\"                                                                                                                               />     <output  name=\"Id\"                   description=\"Sheet Id\"                                                                                                                                                                                            />     <output  name=\"Name\"                 description=\"Sheet name\"                                                                                                                                                                                          />     <output  name=\"AccessLevel\"          description=\"User's permissions on the sheet\"                                                                                                                                                                     />     <output  name=\"Permalink\"            description=\"URL that represents a direct link to the sheet in Smartsheet\"                                                                                                                                        />   </mirorel:info>   <mirorel:set attr=\"operationName\" value=\"ImportFile\" />   <mirorel:set attr=\"constraintType\" value=\"insert\" />   <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\">     <mirorel:push item=\"toout\" />   </mirorel:call> </mirorel:script>");
      // MoveRowsToAnotherSheet mirrors CopyRowsToAnotherSheet, with operationName
      // MoveRowsToAnotherSheet and constraintType insert.
      scripts.n("MOVEROWSTOANOTHERSHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"MoveRowsToAnotherSheet\" \tdescription=\"Move rows form to another sheet.\">\t<input  name=\"SheetId\"                  description=\"Id of the sheet to be moved from.\" />\t<input  name=\"RowIds\"                   description=\"Array of rows to move. Comma separated values. Required if RowIdsFilePath is not specified.\" />\t<input  name=\"RowIdsFilePath\"           description=\"The full path to the local text file which stores the comma separated list of Row Id-s to be moved. Required if RowIds is not specified.\" />\t<input  name=\"DestinationSheetId\"       description=\"Id of the destination sheet.\" />\t<input  name=\"Include\"                  description=\"Optional. A comma-separated list of row elements to move in addition to the cell data: attachments, discussions (attachments, discussions).\" />\t<input  name=\"IgnoreRowsNotFound\"       description=\"Optional. True or False: default is False. If set to true, specifying row Ids that do not exist within the source sheet does not cause an error response. If omitted or set to false, specifying row Ids that do not exist within the source sheet causes an error response (and no rows are moved).\" />\t<output name=\"Success\"           description=\"Whether or not the rows was moved successfully.\"  />\t<output name=\"AffectedRows\"      description=\"The number of moved rows.\"                        />  </mirorel:info>    <mirorel:set attr=\"operationName\"     value=\"MoveRowsToAnotherSheet\" />  <mirorel:set attr=\"constraintType\"    value=\"insert\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\"> \t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // MoveSheet takes SheetId, DestinationType and DestinationId, and sets constraintType
      // insert.
      scripts.n("MOVESHEET.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"MoveSheet\" \t            description=\"Moves the specified sheet to a new location..\">\t<input  name=\"SheetId\"                  description=\"Id of the sheet to be moved.\" />\t<input  name=\"DestinationType\"          description=\"Type of the destination container when moving a sheet. One of the following values: folder, home, workspace.\" />\t<input  name=\"DestinationId\"            description=\"Id of the destination container when moving a sheet. Required if destinationType is 'folder' or 'workspace' If destinationType is 'home', this value must be null.\" />\t<output name=\"Success\"           \t\tdescription=\"Whether or not the Sheet was moved successfully.\"  />  </mirorel:info>    <mirorel:set attr=\"operationName\"     \t\tvalue=\"MoveSheet\" />  <mirorel:set attr=\"constraintType\"    \t\tvalue=\"insert\"/>  <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\"> \t<mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");
      // RefreshOAuthAccessToken requires OAuthRefreshToken, returns a new token pair and lifetime,
      // and sets no constraintType.
      scripts.n("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Refreshes the OAuth access token used for authentication with various Smartsheet services.\">    <input name=\"OAuthRefreshToken\"  desc=\"The refresh token returned with the previous access token.\" required=\"true\" />    <output name=\"OAuthAccessToken\"  desc='The authentication token returned from Smartsheet. This can be used in subsequent calls to other operations for this particular service.'/>    <output name=\"OAuthRefreshToken\" desc='A token that may be used to obtain a new access token.'/>    <output name=\"ExpiresIn\"         desc='The remaining lifetime on the access token.'/>  </mirorel:info>  <mirorel:set attr=\"operationName\"           value=\"RefreshOAuthAccessToken\" />    <mirorel:call op=\"smartsheetadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\" />  </mirorel:call>\t</mirorel:script>");
      // This script is flagged other:ishidden="true" and pushes coreInstallLicense.
      // SYS_INSTALLTRIALLICENSE below pushes the same operation with different inputs.
      scripts.n("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      // Hidden like the license scripts. CacheType is limited to the listed values, and the script
      // pushes coreClearMetadataCache.
      scripts.n("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");
      // Also pushes coreInstallLicense, but with Name, Email and FileLocation inputs instead of
      // ProductKey.
      scripts.n("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      // Sys_ExtensionColumns is flagged other:isinternal. It has only an info block declaring
      // NextPageToken with other:extension="api_call", and no GET or other method scripts.
      scripts.n("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
    }
    /// <summary>
    /// Returns the script text registered under name, or null when name is null or empty or has no
    /// entry.
    /// </summary>
    public string C(string name) {
      // Stays null unless a matching key is found, so every miss returns null rather than
      // throwing.
      string result = null;
      // Checked first so that null or "" never reaches ToUpperInvariant, which would throw on
      // null.
      if (!string.IsNullOrEmpty(name)) {
        // The invariant upper-casing makes the lookup independent of the current culture. For
        // example, "sys_tables.rsd" becomes "SYS_TABLES.RSD" and matches the key added in the
        // static constructor.
        string key = name.ToUpperInvariant();
        // The key is checked before U is called, so U is only reached for a key that ContainsKey
        // reports as present.
        if (this.entries.ContainsKey((object)key)) {
          result = this.entries.U(key);
        }
      }
      // Either the script text found under the upper-cased name, or null.
      return result;
    }
    /// <summary>
    /// Reports whether C finds a script for name. The same null, empty and upper-casing rules
    /// apply.
    /// </summary>
    public bool I(string name) {
      // Relies on C returning null for every miss. A registered script stored as null would also
      // read as absent here.
      return this.C(name) != null;
    }
    /// <summary>
    /// Builds an array holding every item that the enumerator from entries yields, in the order the
    /// enumerator gives them.
    /// </summary>
    public string[] x() {
      // The enumerator comes from entries, so for a provider catalog this walks the shared script
      // map built in the static constructor.
      CxY enumerator = this.entries.M();
      // The array is sized from j() before enumerating, so the loop requires the enumerator to
      // yield exactly that many items. More would throw IndexOutOfRangeException, and fewer would
      // leave trailing null slots.
      string[] names = new string[this.entries.j()];
      int index = 0;
      // Each item from Jo is cast to string. An item of another type would throw
      // InvalidCastException.
      while (enumerator.Jb()) {
        names[index++] = (string)enumerator.Jo();
      }
      // Returned as a new array on each call, so changing it does not affect entries.
      return names;
    }
    /// <summary>
    /// Shortcut for the default provider. It passes "Smartsheet", which Y upper-cases to the
    /// "SMARTSHEET" key registered in the static constructor.
    /// </summary>
    public static ScriptCatalog O() {
      // Each call produces a new instance, because Y always constructs one.
      ScriptCatalog instance = Y("Smartsheet");
      return instance;
    }
    /// <summary>
    /// Returns a new catalog for provider. It is attached to that provider's scripts when the
    /// upper-cased name is registered, and otherwise keeps its own initial entries.
    /// </summary>
    public static ScriptCatalog Y(string provider) {
      // Uses culture-sensitive ToUpper, the same call used when the key was registered. A null
      // provider throws NullReferenceException here, before any lookup.
      string key = provider.ToUpper();
      // A new instance is created even when the provider is unknown, so Y never returns null.
      ScriptCatalog instance = new ScriptCatalog();
      // Only "SMARTSHEET" is registered, so any other name skips the assignment, and C then looks
      // up against the instance's initial entries.
      if (providers.ContainsKey((object)key)) {
        // The instance's entries become whatever providers.U returns for the key, which is the
        // scripts map filled in the static constructor.
        instance.entries = providers.U(key);
      }
      return instance;
    }
  }
}
