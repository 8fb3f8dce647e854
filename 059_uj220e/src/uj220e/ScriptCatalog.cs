/*
 * Builds a fixed set of XML definition strings for one service and hands them out through
 * ScriptCatalog instances. The static constructor creates the outer catalogs map and one inner
 * map. It passes the inner map to catalogs.c under the upper-cased service name, then passes each
 * definition string to the inner map's c under an upper-case name. ForService and GetDefault are
 * the only way to get an instance: they upper-case the service name and, when catalogs has that
 * key, point the new instance's scripts field at the matching inner map. GetScript, Contains and
 * GetNames then read only that scripts field, so every lookup goes through the map chosen when the
 * instance was created.
 */
using System;
using System.Text;

namespace uj220e
{
    /// <summary>
    /// An instance holds nothing but its scripts field; all definition text is built in the static
    /// constructor and reached through the static catalogs map. The class is internal, so only code
    /// in the same assembly can call ForService or GetDefault. With the constructor private, those
    /// two static methods are the only source of instances.
    /// </summary>
    internal class ScriptCatalog
    {
        /// <summary>
        /// Outer map from an upper-cased service name to that service's inner name-to-definition
        /// map. It is static and assigned only in the static constructor, so it is non-null by the
        /// time ForService reads it. The only key passed to catalogs.c is "ASANA", made by
        /// "Asana".ToUpper(). ForService calls ToUpper on its argument too, which is what lets
        /// "asana", "Asana" and "ASANA" reach the same entry.
        /// </summary>
        private static RZW<string, RZW<string, string>> catalogs;
        /// <summary>
        /// The map that GetScript and GetNames read. The field initializer gives every new instance
        /// its own freshly constructed map. Nothing in this class passes any entry to that map, and
        /// an instance keeps it when ForService is given a service name that catalogs does not
        /// contain. When the service is known, ForService replaces this field with the value xh
        /// returns from catalogs.
        /// </summary>
        private RZW<string, string> scripts = new RZW<string, string>();

        /// <summary>
        /// Private and empty, so the scripts initializer is the only setup an instance gets here.
        /// Callers must go through ForService or GetDefault, which create the instance and then
        /// decide whether to replace scripts with the map found in catalogs.
        /// </summary>
        private ScriptCatalog()
        {
        }

        /// <summary>
        /// Runs once, before the first use of the type, and registers every definition under one
        /// service. Each definition is stored under an upper-cased name that includes its ".RSD" or
        /// ".MIROREL" suffix. Lookups upper-case the requested name, so a definition added later with a
        /// lower-case key could never be found.
        /// </summary>
        static ScriptCatalog()
        {
            // The outer map is created first because the next statements pass the inner map to
            // catalogs.c. After that, every registration in this constructor targets the inner map
            // only.
            catalogs = new RZW<string, RZW<string, string>>();
            // asanaScripts is the inner map for the single service set up here. It is passed to
            // catalogs.c before any definition is passed to it, and every later c call in this
            // constructor targets this variable, not catalogs. The names used in those calls are
            // literal upper-case strings. They are not derived from the title attribute inside
            // each XML string, so renaming a title leaves the lookup name unchanged.
            RZW<string, string> asanaScripts = new RZW<string, string>();
            // "Asana".ToUpper() yields "ASANA". GetDefault later passes the same literal to
            // ForService, which applies the same ToUpper call, so both sides produce the identical
            // key string.
            catalogs.c("Asana".ToUpper(), asanaScripts);
            // sb is declared once and reassigned to a fresh StringBuilder before each
            // multi-fragment definition, so text from one definition never carries into the next.
            // The null start value is never read: every use of sb follows an assignment.
            // Definitions that fit in one literal skip sb and pass the literal straight to c.
            // These are PROJECTFOLLOWERS, USERS, USERTASKLIST, every SYS_ entry and every
            // ".MIROREL" procedure.
            StringBuilder sb = null;

            // ATTACHMENTS.RSD
            sb = new StringBuilder();
            // Table definition titled Attachments. Fragments are appended with no separator, so
            // the leading spaces in each fragment keep one element or attribute apart from the one
            // before. The info block lists eight attr elements, all readonly="true". Only Id
            // carries key="true", and Id and TaskId are the two marked other:filterable. TaskId
            // maps other:columnname "parent" to other:internalname "parent_gid" and declares
            // references="Tasks.Id". After info come four method blocks, GET, POST, MERGE and
            // DELETE, calling asanaadoSelect, asanaadoInsert, asanaadoUpdate and asanaadoDelete,
            // each wrapping an empty mirorel:push.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("   <mirorel:info title=\"Attachments\" desc=\"To Delete and Query from the Attachments in the tasks\">")
            .Append("    <attr name=\"Id\"           xs:type=\"string\"   readonly=\"true\"  key=\"true\"              other:filterable=\"true\"   other:columnname=\"gid\"            other:internalname=\"gid\"           desc=\"Globally unique ID of the attachment.\" />")
            .Append("    <attr name=\"Name\"         xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"name\"           other:internalname=\"name\"          desc=\"The name of the file.\" />")
            .Append("    <attr name=\"Host\"         xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"host\"           other:internalname=\"host\"          desc=\"The service hosting the attachment. Valid values are asana, dropbox, gdrive and box.\" />")
            .Append("    <attr name=\"CreatedAt\"    xs:type=\"datetime\" readonly=\"true\"                                                    other:columnname=\"created_at\"     other:internalname=\"created_at\"    desc=\"The time at which this attachment was uploaded.\" />")
            .Append("    <attr name=\"ViewURL\"      xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"view_url\"       other:internalname=\"view_url\"      desc=\"The URL where the attachment can be viewed, which may be friendlier to users in a browser than just directing them to a raw file.\" />")
            .Append("    <attr name=\"DownloadURL\"  xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"download_url\"   other:internalname=\"download_url\"  desc=\"May be null if the attachment is hosted by box. If present, this URL may only be valid for 1 hour from the time of retrieval. You should avoid persisting this URL somewhere and just refresh it on demand to ensure you do not keep stale URLs.\" />")
            .Append("    <attr name=\"TaskId\"       xs:type=\"string\"   readonly=\"true\"  references=\"Tasks.Id\"  other:filterable=\"true\"    other:columnname=\"parent\"         other:internalname=\"parent_gid\"    desc=\"The task this attachment is attached to.\" />")
            .Append("    <attr name=\"ResourceType\" xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"resource_type\"  other:internalname=\"resource_type\" desc=\"The resource type of this resource.\" />")
            .Append("  </mirorel:info>")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"MERGE\">")
            .Append("    <mirorel:call op=\"asanaadoUpdate\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"DELETE\">")
            .Append("    <mirorel:call op=\"asanaadoDelete\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>")
            ;
            // The name given here is the literal "ATTACHMENTS.RSD". GetScript reaches it for any
            // casing of "attachments.rsd", but a bare "Attachments" upper-cases to "ATTACHMENTS",
            // which is not one of the names given in this constructor. sb.ToString() runs after
            // the chain ends, so the string passed on is the complete concatenation. The builder
            // is replaced before the next definition and never appended to again.
            asanaScripts.c("ATTACHMENTS.RSD", sb.ToString());


            // CUSTOMFIELDS.RSD
            sb = new StringBuilder();
            // Read-only table titled CustomFields: 17 attr elements, none with key="true", and a
            // single GET block calling asanaadoSelect, so there is no POST, MERGE or DELETE text
            // for it. ProjectId is the only filterable column. Most columns pair a dotted
            // other:columnname such as "custom_field.gid" with a slash-separated
            // other:internalname such as "custom_field/gid". EnumOptions instead carries
            // other:aggregate="/custom_field/enum_options" and has no internalname. Column types
            // are declared per attr and include boolean, double and integer as well as string.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"CustomFields\" desc=\"To view the Custom Fields in the project\">")
            .Append("    <attr name=\"Id\"                       xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.gid\"                       other:internalname=\"custom_field/gid\"                       desc=\"Globally unique identifier of the resource\"  />")
            .Append("    <attr name=\"Name\"                     xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.name\"                      other:internalname=\"custom_field/name\"                      desc=\"The name of the custom field\"  />")
            .Append("    <attr name=\"Description\"              xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.description\"               other:internalname=\"custom_field/description\"               desc=\"The description of the custom field\"  />")
            .Append("    <attr name=\"Type\"                     xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.resource_subtype\"          other:internalname=\"custom_field/resource_subtype\"          desc=\"The type of the custom field. It must be one of the given values.\"  />")
            .Append("    <attr name=\"ProjectId\"                xs:type=\"string\"  readonly=\"true\"  other:filterable=\"true\"  other:columnname=\"parent.gid\"                             other:internalname=\"parent/gid\"                             desc=\"Globally unique Id of the project\"  />")
            .Append("    <attr name=\"ProjectName\"              xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"parent.name\"                            other:internalname=\"parent/name\"                            desc=\"Name of the project\"  />")
            .Append("    <attr name=\"IsImportant\"              xs:type=\"boolean\" readonly=\"true\"                           other:columnname=\"is_important\"                           other:internalname=\"is_important\"                           desc=\"Name of the project\"  />")
            .Append("    <attr name=\"Format\"                   xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.format\"                    other:internalname=\"custom_field/format\"                    desc=\"The format of the custom field\"  />")
            .Append("    <attr name=\"TextValue\"                xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.text_value\"                other:internalname=\"custom_field/text_value\"                desc=\"The value of a text custom field\"  />")
            .Append("    <attr name=\"NumberValue\"              xs:type=\"double\"  readonly=\"true\"                           other:columnname=\"custom_field.number_value\"              other:internalname=\"custom_field/number_value\"              desc=\"The value of a number custom field\"  />")
            .Append("    <attr name=\"Precision\"                xs:type=\"integer\" readonly=\"true\"                           other:columnname=\"custom_field.precision\"                 other:internalname=\"custom_field/precision\"                 desc=\"Only relevant for custom fields of type 'Number'. This field specifies the number of digits after the decimal to round to.\"  />")
            .Append("    <attr name=\"CurrencyCode\"             xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.currency_code\"             other:internalname=\"custom_field/currency_code\"             desc=\"The currency code for this custom field. This will be null if the format is not currency.\"  />")
            .Append("    <attr name=\"EnumOptions\"              xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.enum_options\"              other:aggregate=\"/custom_field/enum_options\"                desc=\"Array of projects this task is associated with and the section it is in.\" />")
            .Append("    <attr name=\"CreatedBy\"                xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.created_by.gid\"            other:internalname=\"custom_field/created_by/gid\"            desc=\"Globally unique user identifier\"  />")
            .Append("    <attr name=\"CreatedByName\"            xs:type=\"string\"  readonly=\"true\"                           other:columnname=\"custom_field.created_by.name\"           other:internalname=\"custom_field/created_by/name\"           desc=\"The user's name\"  />")
            .Append("    <attr name=\"IsGlobaltoWorkspace\"      xs:type=\"boolean\" readonly=\"true\"                           other:columnname=\"custom_field.is_global_to_workspace\"    other:internalname=\"custom_field/is_global_to_workspace\"    desc=\"A boolean flag that specifies whether this custom field is available to every container in the workspace.\"  />")
            .Append("    <attr name=\"HasNotificationsEnabled\"  xs:type=\"boolean\" readonly=\"true\"                           other:columnname=\"custom_field.has_notifications_enabled\" other:internalname=\"custom_field/has_notifications_enabled\" desc=\"A boolean flag that specifies whether a follower of a task with this field should receive inbox notifications about changes in this field.\"  />")
            .Append("  </mirorel:info>")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>")
            ;
            // Registered as "CUSTOMFIELDS.RSD". The method blocks live only in the XML text, so
            // this call has the same shape for read-only and writable tables; this class never
            // reads the readonly flags or method blocks and only passes the text on.
            asanaScripts.c("CUSTOMFIELDS.RSD", sb.ToString());


            // EVENTS.RSD
            sb = new StringBuilder();
            // Table titled Events with nine attr elements. ResourceId is the only one marked key,
            // required and filterable. Several columns share one other:columnname and differ only
            // in other:internalname. ResourceId, ResourceType, ResourceSubType and ResourceName
            // all use "resource", with internalnames resource_gid, resource_resource_type,
            // resource_resource_subtype and resource_name. UserId and UserFullname both use
            // "user". Only a GET block is defined. The run of spaces before the GET element is
            // inside the string and is plain whitespace between elements.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("   <mirorel:info title=\"Events\" desc=\"To view the events in projects and tasks\">")
            .Append("    <attr name=\"ResourceId\"       xs:type=\"string\"   readonly=\"true\"  key=\"true\"  required=\"true\" other:filterable=\"true\" other:columnname=\"resource\"   other:internalname=\"resource_gid\"               desc=\"The resource GID for the events were requested for.\" />")
            .Append("    <attr name=\"ResourceType\"     xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"resource\"   other:internalname=\"resource_resource_type\"     desc=\"The resource type for the events were requested for.\" />")
            .Append("    <attr name=\"ResourceSubType\"  xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"resource\"   other:internalname=\"resource_resource_subtype\"  desc=\"The resource sub type for the events were requested for.\" />")
            .Append("    <attr name=\"ResourceName\"     xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"resource\"   other:internalname=\"resource_name\"              desc=\"The resource name for the events were requested for.\" />")
            .Append("    <attr name=\"Parent\"           xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"parent\"     other:internalname=\"parent_gid\"                 desc=\"For added/removed events, the parent that resource was added to or removed from. null for other event types.\" />")
            .Append("    <attr name=\"CreatedAt\"        xs:type=\"datetime\" readonly=\"true\"                                                      other:columnname=\"created_at\" other:internalname=\"created_at\"                 desc=\"The timestamp when the event occurred\" />")
            .Append("    <attr name=\"UserId\"           xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"user\"       other:internalname=\"user_gid\"                   desc=\"The event may be triggered by a different user GID than the subscriber.\" />")
            .Append("    <attr name=\"UserFullname\"     xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"user\"       other:internalname=\"user_name\"                  desc=\"The event may be triggered by a different user name than the subscriber.\" />")
            .Append("    <attr name=\"Action\"           xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"action\"     other:internalname=\"action\"                     desc=\"The type of action taken that triggered the event.\" />")
            .Append("  </mirorel:info>")
            .Append("                   <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>");

            // Registered as "EVENTS.RSD". Each string passed to c in this constructor begins with
            // the same mirorel:script root element, which binds the mirorel prefix once for
            // everything nested inside it, including the method blocks.
            asanaScripts.c("EVENTS.RSD", sb.ToString());

            // PORTFOLIOITEMSINTERNAL.RSD
            sb = new StringBuilder();
            // Table titled PortfolioItemsInternal; its info element carries
            // other:isinternal="true", as do SubTasksInternal and TasksInternal further down. It
            // has seven attr elements and two keys, PortfolioId and ProjectId. Both keys are
            // filterable, both have other:mirror="true", and both name an other:insert target
            // ("portfolioid" and "item"). ProjectId has no other:columnname at all, and its desc
            // says it is used for INSERT and UPDATE. PortfolioId also sets other:urlparam. All
            // four method blocks are present.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
                .Append("  <mirorel:info title=\"PortfolioItemsInternal\" desc=\"To Create, delete, and Query Items in the Portfolio.\" other:isinternal=\"true\">")
                .Append("        <attr name=\"Id\"           xs:type=\"string\"  readonly=\"true\"                                                                   other:columnname=\"gid\"                                                         other:internalname=\"gid\"         desc=\"Globally unique ID of the Portfolio Item\"  />")
                .Append("    <attr name=\"Name\"         xs:type=\"string\"  readonly=\"true\"                                                                   other:columnname=\"name\"                                                        other:internalname=\"name\"        desc=\"Name of the Item\"  />")
                .Append("    <attr name=\"PortfolioId\"  xs:type=\"string\"  readonly=\"true\"  key=\"true\" other:filterable=\"true\" references=\"Portfolios.Id\"    other:columnname=\"Portfolio\" other:urlparam=\"true\" other:insert=\"portfolioid\"  other:mirror=\"true\"              desc=\"Globally unique ID of the portfolio.\"  />")
                .Append("    <attr name=\"OwnerId\"      xs:type=\"string\"  readonly=\"true\"                                                                   other:columnname=\"owner\"                                                       other:internalname=\"owner/gid\"   desc=\"Globally unique ID of the Owner\"  />")
                .Append("    <attr name=\"StartOn\"      xs:type=\"date\"    readonly=\"true\"                                                                   other:columnname=\"start_on\"                                                    other:internalname=\"start_on\"    desc=\"The day on which work for this project begins, or null if the project has no start date.\" />")
                .Append("    <attr name=\"DueOn\"        xs:type=\"date\"    readonly=\"true\"                                                                   other:columnname=\"due_on\"                                                      other:internalname=\"due_on\"      desc=\"The day on which this project is due. This takes a date with format YYYY-MM-DD.\" />")
                .Append("    <attr name=\"ProjectId\"    xs:type=\"string\"  readonly=\"true\"  key=\"true\" other:filterable=\"true\" references=\"Projects.Id\"                                                         other:insert=\"item\"         other:mirror=\"true\"              desc=\"Globally unique ID of the Project. This column is a Pseudocolmn and its used for  INSERT and UPDATE.\" />")
                .Append("      </mirorel:info>")
                .Append("  <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("    <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script>")
            ;
            // Registered as "PORTFOLIOITEMSINTERNAL.RSD", the upper-cased title plus the ".RSD"
            // suffix. The "Internal" part belongs to both title and key, so callers must ask for
            // that exact name; "PortfolioItems.rsd" upper-cases to a different string.
            asanaScripts.c("PORTFOLIOITEMSINTERNAL.RSD", sb.ToString());


            // PORTFOLIOMEMBERSHIP.RSD
            sb = new StringBuilder();
            // Table titled PortfolioMembership whose info element sets other:postdelete="true", a
            // flag it shares with ProjectMembership, TeamMembership and WorkspaceMembership. It
            // has seven attr elements and three keys: Id, PortfolioId and UserId. PortfolioId and
            // UserId name their insert targets, "portfolio" and "members", and reference
            // Portfolios.Id and Users.Id. WorkspaceId is not a key, but it is filterable, mirrored
            // and references Workspaces.Id, and it has no other:internalname. The blank line
            // inside the chain is ignored by the compiler, so the chain runs on into the GET
            // block.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
                .Append("   <mirorel:info title=\"PortfolioMembership\" desc=\"To Create, Delete and Query memberships in the Portfolio\" other:postdelete=\"true\" >")
                .Append("    <attr name=\"Id\"             xs:type=\"string\"   readonly=\"true\"  key=\"true\"                             other:filterable=\"true\"  other:columnname=\"gid\"                                      other:urlparam=\"true\"  other:internalname=\"gid\"            desc=\"Globally unique ID of the portfoolio membership.\" />")
                .Append("    <attr name=\"PortfolioId\"    xs:type=\"string\"   readonly=\"true\"  key=\"true\"  references=\"Portfolios.Id\" other:filterable=\"true\"  other:columnname=\"portfolio\"      other:insert=\"portfolio\"  other:urlparam=\"true\"  other:internalname=\"portfolio_gid\"  desc=\"The portfolio the user is a member of.\" />")
                .Append("    <attr name=\"PortfolioName\"  xs:type=\"string\"   readonly=\"true\"                                                                  other:columnname=\"portfolio.name\"                                                  other:internalname=\"portfolio_name\" desc=\"The name of the portfolio.\" />")
                .Append("    <attr name=\"UserId\"         xs:type=\"string\"   readonly=\"true\"  key=\"true\"  references=\"Users.Id\"      other:filterable=\"true\"  other:columnname=\"user\"           other:insert=\"members\"                           other:internalname=\"user_gid\"       desc=\"Globally unique ID of the user.\" />")
                .Append("    <attr name=\"UserName\"       xs:type=\"string\"   readonly=\"true\"                                                                  other:columnname=\"user.name\"                                                       other:internalname=\"user_name\"      desc=\"The users name.\" />")
                .Append("    <attr name=\"ResourceType\"   xs:type=\"string\"   readonly=\"true\"                                                                  other:columnname=\"resource_type\"                                                   other:internalname=\"resource_type\"  desc=\"The resource type of this resource.\" />")
                .Append("    <attr name=\"WorkspaceId\"    xs:type=\"string\"   readonly=\"true\"              references=\"Workspaces.Id\" other:filterable=\"true\"  other:columnname=\"workspace\"                                                       other:mirror=\"true\"                 desc=\"Globally unique ID of the workspace. This column is a Pseudocolmn and its used in SELECT Query.\" />")
                .Append(" </mirorel:info>")

                .Append("                 <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("    <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("    <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script>")
            ;
            // Registered as "PORTFOLIOMEMBERSHIP.RSD". All four method blocks are present even
            // though every attr is readonly="true". This class does not compare the two; it only
            // passes the text on.
            asanaScripts.c("PORTFOLIOMEMBERSHIP.RSD", sb.ToString());


            // PORTFOLIOS.RSD
            sb = new StringBuilder();
            // Table titled Portfolios with 12 attr elements, keyed on Id. Name, Color, Members,
            // OwnerId and WorkspaceId are readonly="false". Of these, Name, Color, Members and
            // WorkspaceId carry matching other:insert and other:update names, while OwnerId
            // carries neither. Color lists 18 allowed values in a comma-separated values
            // attribute. CreatedAt and WorkspaceName are each split across two Append calls. The
            // trailing spaces of the first fragment and the leading spaces of the second keep the
            // attributes separated after concatenation.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"Portfolios\" desc=\"To Create, update, delete, and query from Portfolios table.\" >")
                .Append("        <attr name=\"Id\"              xs:type=\"string\"   readonly=\"true\"   key=\"true\"                 other:filterable=\"true\"  other:columnname=\"gid\"              other:urlparam=\"true\"                             other:internalname=\"gid\"                                                                                                                                                                                                                              desc=\"Globally unique ID of the portfolio.\"  />")
                .Append("    <attr name=\"Name\"            xs:type=\"string\"   readonly=\"false\"                                                      other:columnname=\"name\"             other:insert=\"name\"      other:update=\"name\"      other:internalname=\"name\"                                                                                                                                                                                                                             desc=\"Name of the portfolio\"  />")
                .Append("    <attr name=\"Color\"           xs:type=\"string\"   readonly=\"false\"                                                      other:columnname=\"color\"            other:insert=\"color\"     other:update=\"color\"     other:internalname=\"color\" values=\"dark-pink,dark-green,dark-blue,dark-red,dark-teal,dark-brown,dark-orange,dark-purple,dark-warm-gray,light-pink,light-green,light-blue,light-red,light-teal,light-brown,light-orange,light-purple,light-warm-gray\"  desc=\"Color of the portfolio\"  />")
                .Append("    <attr name=\"CreatedAt\"       xs:type=\"datetime\" readonly=\"true\"                                                       other:columnname=\"created_at\"                                                         other:internalname=\"created_at\"                                                       ")
                .Append("                                                                                                                                                                desc=\"The time at which this portfolio was created.\"  />")
                .Append("    <attr name=\"CreatorId\"       xs:type=\"string\"   readonly=\"true\"                                                       other:columnname=\"created_by.gid\"                                                     other:internalname=\"created_by/gid\"                                                                                                                                                                                                                   desc=\"Globally unique ID of the user created this portfolio.\"  />")
                .Append("    <attr name=\"CreatorName\"     xs:type=\"string\"   readonly=\"true\"                                                       other:columnname=\"created_by.name\"                                                    other:internalname=\"created_by/name\"                                                                                                                                                                                                                  desc=\"The users name.\"  />")
                .Append("    <attr name=\"Members\"         xs:type=\"string\"   readonly=\"false\"                                                      other:columnname=\"members.gid\"      other:insert=\"members\"   other:update=\"members\"   other:aggregate=\"/members\"                                                                                                                                                                                                                            desc=\"Array of users who are members of this portfolio\"  />")
            .Append("    <attr name=\"OwnerId\"         xs:type=\"string\"   readonly=\"false\"  references=\"Users.Id\"      other:filterable=\"true\"  other:columnname=\"owner\"                                                              other:internalname=\"owner/gid\"                                                                                                                                                                                                                        desc=\"Globally unique ID of the Owner. API users can only get a list of portfolios that they themselves own.\"  />")
            .Append("    <attr name=\"OwnerName\"       xs:type=\"string\"   readonly=\"true\"                                                       other:columnname=\"owner.name\"                                                         other:internalname=\"owner/name\"                                                                                                                                                                                                                       desc=\"The Owners Name\"  />")
            .Append("    <attr name=\"ResourceType\"    xs:type=\"string\"   readonly=\"true\"                                                       other:columnname=\"resource_type\"                                                      other:internalname=\"resource_type\"                                                                                                                                                                                                                    desc=\"The base type of this resource.\"  />")
            .Append("    <attr name=\"WorkspaceId\"     xs:type=\"string\"   readonly=\"false\"  references=\"Workspaces.Id\" other:filterable=\"true\"  other:columnname=\"workspace\"        other:insert=\"workspace\" other:update=\"workspace\" other:internalname=\"workspace/gid\"                                                                                                                                                                                                                    desc=\"The workspace or organization that the portfolio belongs to.\"  />")
            .Append("    <attr name=\"WorkspaceName\"   xs:type=\"string\"   readonly=\"true\"                             ")
            .Append("                          other:columnname=\"workspace.name\"                                                     other:internalname=\"workspace/name\"                                                                                                                                                                                                                   desc=\"Name of the workspace\"  />")
            .Append("  </mirorel:info>")
                .Append("  <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("    <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script>")
            ;
            // Registered as "PORTFOLIOS.RSD". The next definition, PROJECTFOLLOWERS.RSD, is passed
            // as one string literal rather than built through sb. It is the only table here with a
            // mirorel:set of subrepeatelementxpath, to "/json/data/followers", placed between its
            // info block and its single GET block. It declares five attr elements, none of them a
            // key.
            asanaScripts.c("PORTFOLIOS.RSD", sb.ToString());


            // PROJECTFOLLOWERS.RSD
            asanaScripts.c("PROJECTFOLLOWERS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"ProjectFollowers\" desc=\"To view the Project follower details\">    <attr name=\"ProjectId\"     xs:type=\"string\"  readonly=\"true\"  references=\"Projects.Id\"    other:filterable=\"true\"   other:columnname=\"gid\"                      other:internalname=\"gid\"                   desc=\"Globally unique ID of the Project\" />    <attr name=\"UserId\"        xs:type=\"string\"  readonly=\"true\"                                                        other:columnname=\"followers.gid\"            other:internalname=\"followers_gid\"         desc=\"Globally unique ID of the user.\" />    <attr name=\"UserName\"      xs:type=\"string\"  readonly=\"true\"                                                        other:columnname=\"followers.name\"           other:internalname=\"name\"                  desc=\"The user`s name.\" />    <attr name=\"ResourceType\"  xs:type=\"string\"  readonly=\"true\"                                                        other:columnname=\"followers.resource_type\"  other:internalname=\"resource_type\"         desc=\"The resource type of this resource. \" />    <attr name=\"WorkspaceId\"   xs:type=\"string\" readonly=\"true\" references=\"Workspaces.Id\"  other:filterable=\"true\"     other:columnname=\"workspace\"                other:internalname=\"workspace_gid\"         desc=\"The workspace this Project is associated with.\" />  </mirorel:info>  <mirorel:set attr=\"subrepeatelementxpath\" value=\"/json/data/followers\" />  <mirorel:script method=\"GET\">    <mirorel:call op=\"asanaadoSelect\">      <mirorel:push/>    </mirorel:call>  </mirorel:script></mirorel:script>");


            // PROJECTMEMBERSHIP.RSD
            sb = new StringBuilder();
            // Table titled ProjectMembership with other:postdelete="true" and five attr elements.
            // Id, ProjectId and UserId are keys. ProjectId and UserId are readonly="false" and
            // give the insert names "project" and "members". ProjectId is filterable and marked
            // other:urlparam; UserId is not filterable. The blank lines and the uneven indentation
            // of the method blocks are whitespace between C# calls or inside the string, so they
            // do not change the XML structure.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("   <mirorel:info title=\"ProjectMembership\" desc=\"To Create, Delete and Query memberships in the Project\" other:postdelete=\"true\" >")
            .Append("    <attr name=\"Id\"            xs:type=\"string\"   readonly=\"true\"  key=\"true\"                          other:filterable=\"true\"  other:columnname=\"gid\"                                   other:urlparam=\"true\"  other:internalname=\"gid\"            desc=\"Globally unique ID of the project membership.\" />")
            .Append("    <attr name=\"ProjectId\"     xs:type=\"string\"   readonly=\"false\" key=\"true\" references=\"Projects.Id\" other:filterable=\"true\"  other:columnname=\"project\"        other:insert=\"project\" other:urlparam=\"true\"  other:internalname=\"project_gid\"    desc=\"The project the user is a member of.\" />")
            .Append("    <attr name=\"WriteAccess\"   xs:type=\"string\"   readonly=\"true\"                                                               other:columnname=\"write_access\"                                                 other:internalname=\"write_access\"   desc=\"Whether the user has full access to the project or has comment-only access.\" />")
            .Append("    <attr name=\"UserId\"        xs:type=\"string\"   readonly=\"false\" key=\"true\" references=\"Users.Id\"                             other:columnname=\"user\"           other:insert=\"members\"                        other:internalname=\"user_gid\"       desc=\"The user in the membership.\" />")
            .Append("    <attr name=\"ResourceType\"  xs:type=\"string\"   readonly=\"true\"                                                               other:columnname=\"resource_type\"                                                other:internalname=\"resource_type\"  desc=\"The resource type of this resource.\" />")


            .Append(" </mirorel:info>")

                .Append("                 <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")

                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("      <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("      <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script>")
            ;

            // Registered as "PROJECTMEMBERSHIP.RSD". The insert name "members" appears on UserId
            // both here and in PortfolioMembership, while the two tables have different key sets.
            // Each definition is self-contained text, and nothing in this class links one
            // definition to another.
            asanaScripts.c("PROJECTMEMBERSHIP.RSD", sb.ToString());


            // PROJECTS.RSD
            sb = new StringBuilder();
            // Table titled Projects with 21 attr elements, keyed on Id. Color lists 21 allowed
            // values: the 18 shared with Portfolios and Tags, plus green, yellow and red.
            // DefaultView allows list, board, calendar and timeline. WorkspaceId and TeamId have
            // an insert name but no update name, and Followers has an insert name only. Members,
            // Layout, CreatedAt and ModifiedAt are readonly="true". TaskId has no columnname and
            // is filterable and mirrored. HTMLNotes and Members are each split across two Append
            // calls.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("   <mirorel:info title=\"Projects\" desc=\"To Create, Update, Delete and Query the Projects table\"   >")
                .Append("    <attr name=\"Id\"                       xs:type=\"string\"     readonly=\"true\"   key=\"true\"                  other:filterable=\"true\"   other:columnname=\"gid\"                      other:urlparam=\"true\"                                      other:internalname=\"gid\"                                                                                                                                                                                                                                                         desc=\"Globally unique ID of the project.\" />")
                .Append("    <attr name=\"Name\"                     xs:type=\"string\"     readonly=\"false\"                                                        other:columnname=\"name\"                     other:insert=\"name\"          other:update=\"name\"           other:internalname=\"name\"                                                                                                                                                                                                                                                        desc=\"Name of the project. This is generally a short sentence fragment that fits on a line in the UI for maximum readability. However, it can be longer.\" />")
                .Append("    <attr name=\"Color\"                    xs:type=\"string\"     readonly=\"false\"                                                        other:columnname=\"color\"                    other:insert=\"color\"         other:update=\"color\"          other:internalname=\"color\"            values=\"dark-pink,dark-green,dark-blue,dark-red,dark-teal,dark-brown,dark-orange,dark-purple,dark-warm-gray,light-pink,light-green,light-blue,light-red,light-teal,light-brown,light-orange,light-purple,light-warm-gray,green,yellow,red\" desc=\"Color of the project. Must be either null or one of: dark-pink, dark-green, dark-blue, dark-red, dark-teal, dark-brown, dark-orange, dark-purple, dark-warm-gray, light-pink, light-green, light-blue, light-red, light-teal, light-yellow, light-orange, light-purple, light-warm-gray\" />")
                .Append("    <attr name=\"CreatedAt\"                xs:type=\"datetime\"   readonly=\"true\"                                                         other:columnname=\"created_at\"                                                                          other:internalname=\"created_at\"                                                                                                                                                                                                                                                  desc=\"The time at which this project was created. \" />")
                .Append("    <attr name=\"ModifiedAt\"               xs:type=\"datetime\"   readonly=\"true\"                                                         other:columnname=\"modified_at\"                                                                         other:internalname=\"modified_at\"                                                                                                                                                                                                                                                 desc=\"The time at which this project was last modified.\" />")
                .Append("    <attr name=\"StartOn\"                  xs:type=\"date\"       readonly=\"false\"                                                        other:columnname=\"start_on\"                 other:insert=\"start_on\"      other:update=\"start_on\"       other:internalname=\"start_on\"                                                                                                                                                                                                                                                    desc=\"The day on which work for this project begins, or null if the project has no start date. This takes a date with YYYY-MM-DD format. Note: due_on must be present in the request when setting or unsetting the start_on parameter.\" />")
                .Append("    <attr name=\"DueOn\"                    xs:type=\"date\"       readonly=\"false\"                                                        other:columnname=\"due_on\"                   other:insert=\"due_on\"        other:update=\"due_on\"         other:internalname=\"due_on\"                                                                                                                                                                                                                                                      desc=\"The day on which this project is due. This takes a date with format YYYY-MM-DD.\" />")
            .Append("    <attr name=\"DefaultView\"              xs:type=\"string\"     readonly=\"false\"                                                        other:columnname=\"default_view \"            other:insert=\"default_view\"  other:update=\"default_view\"   other:internalname=\"default_view\"     values=\"list,board,calendar,timeline\"                                                                                                                                                                                                      desc=\"The default view of a project.\" />")
                .Append("    <attr name=\"Followers\"                xs:type=\"string\"     readonly=\"false\"                                                        other:columnname=\"followers\"                other:insert=\"followers\"                                   other:aggregate=\"/followers\"                                                                                                                                                                                                                                                     desc=\"Followers are a subset of members who receive all notifications for a project\" />")
            .Append("    <attr name=\"Archived\"                 xs:type=\"boolean\"    readonly=\"false\"                                                        other:columnname=\"archived\"                 other:insert=\"archived\"      other:update=\"archived\"       other:internalname=\"archived\"                                                                                                                                                                                                                                                    desc=\"True if the project is archived, false if not. Archived projects do not show in the UI by default and may be treated differently for queries.\" />")
            .Append("    <attr name=\"UserId\"                   xs:type=\"string\"     readonly=\"false\"  references=\"Users.Id\"                                 other:columnname=\"owner\"                    other:insert=\"owner\"         other:update=\"owner\"          other:internalname=\"owner_gid\"                                                                                                                                                                                                                                                   desc=\"The current owner of the project.\" />")
            .Append("    <attr name=\"TeamId\"                   xs:type=\"string\"     readonly=\"false\"  references=\"Teams.Id\"                                 other:columnname=\"team\"                     other:insert=\"team\"                                        other:internalname=\"team_gid\"                                                                                                                                                                                                                                                    desc=\"The team that this project is shared with. This field only exists for projects in organizations.\" />")
            .Append("    <attr name=\"WorkspaceId\"              xs:type=\"string\"     readonly=\"true\"   references=\"Workspaces.Id\"  other:filterable=\"true\"   other:columnname=\"workspace\"                other:insert=\"workspace\"                                   other:internalname=\"workspace_gid\"                                                                                                                                                                                                                                               desc=\"The workspace or organization this project is associated with. Once created, projects cannot be moved to a different workspace. This attribute can only be specified at creation time.\" />")
            .Append("    <attr name=\"Public\"                   xs:type=\"boolean\"    readonly=\"false\"                                                        other:columnname=\"public\"                   other:insert=\"public\"        other:update=\"public\"         other:internalname=\"public\"                                                                                                                                                                                                                                                      desc=\"True if the project is public to the organization. If false, do not share this project with other users in this organization without explicitly checking to see if they have access.\" />")
            .Append("    <attr name=\"Notes\"                    xs:type=\"string\"     readonly=\"false\"                                                        other:columnname=\"notes\"                    other:insert=\"notes\"         other:update=\"notes\"          other:internalname=\"notes\"                                                                                                                                                                                                                                                       desc=\"More detailed, free-form textual information associated with the project.\" />")
            .Append("    <attr name=\"HTMLNotes\"                xs:type=\"string\"     readonly=\"false\"                               ")
            .Append("                         other:columnname=\"html_notes\"                                                                          other:internalname=\"html_notes\"                                                                                                                                                                                                                                                  desc=\"The notes of the project with formatting as HTML.\" />")

            .Append("    <attr name=\"IsTemplate\"               xs:type=\"boolean\"    readonly=\"false\"                                                        other:columnname=\"is_template\"              other:insert=\"is_template\"   other:update=\"is_template\"    other:internalname=\"is_template\"                                                                                                                                                                                                                                                 desc=\"Determines if the project is a template.\" />")
                .Append("    <attr name=\"Layout\"                   xs:type=\"string\"     readonly=\"true\"                                                         other:columnname=\"layout\"                                                                              other:internalname=\"layout\"                                                                                                                                                                                                                                                      desc=\"The layout (board or list view) of a project\" />")

                .Append("    <attr name=\"Members\"                  xs:type=\"string\"     readonly=\"true\"                                                         other:columnname=\"members\"                                                                             other:aggregate=\"/members\"                                                                                                          ")
                .Append("                                                                                                                                             desc=\"Array of users who are members of this project.\" />")
                .Append("    <attr name=\"SectionMigrationStatus\"   xs:type=\"string\"     readonly=\"true\"                                                         other:columnname=\"section_migration_status\"                                                            other:internalname=\"section_migration_status\"                                                                                                                                                                                                                                    desc=\"The section migration status of this project.\" />")
                .Append("    <attr name=\"TaskId\"                   xs:type=\"string\"     readonly=\"true\"                               other:filterable=\"true\"                                                                                                          other:mirror=\"true\"                                                                                                                                                                                                                                                              desc=\"Globally unique ID of the Task.\" />")

                .Append("  </mirorel:info>")
                .Append("  <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("    <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script>")
                ;
            // Registered as "PROJECTS.RSD". PortfolioItemsInternal, ProjectFollowers,
            // ProjectMembership, ProjectStatuses, Sections, SubTasksInternal, TasksInternal and
            // TaskStatuses all declare references="Projects.Id"; CustomFields's ProjectId does
            // not. Those references name this table by its title as plain attribute text, and this
            // class never resolves them, so renaming the title here does not update them.
            asanaScripts.c("PROJECTS.RSD", sb.ToString());


            // PROJECTSTATUSES.RSD
            sb = new StringBuilder();
            // Table titled ProjectStatuses with nine attr elements, keyed on Id. Every attr is
            // readonly="true". Color, Title and Text carry other:insert names, and Color restricts
            // values to green, yellow and red. ProjectId has no columnname; it is filterable,
            // mirrored and an other:urlparam, with internalname "Projectid". CreatedBy is split
            // over two Append calls. Four method blocks follow, and the two spaces before the
            // closing root tag are ordinary whitespace.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("   <mirorel:info title=\"ProjectStatuses\" desc=\"To Create, Delete and Query from ProjectStatuses table. A project status is an update on the progress of a particular project, and is sent out to all project followers when created. \" >")
                .Append("    <attr name=\"Id\"             xs:type=\"string\"   readonly=\"true\"  key=\"true\"                other:filterable=\"true\" other:columnname=\"gid\"          other:urlparam=\"true\"      other:internalname=\"gid\"                                      desc=\"Globally unique ID of the project status update.\" />")
                .Append("    <attr name=\"Color\"          xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"color\"        other:insert=\"color\"       other:internalname=\"color\"          values=\"green,yellow,red\" desc=\"The color associated with the status update.\" />")
                .Append("    <attr name=\"Title\"          xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"title\"        other:insert=\"title\"       other:internalname=\"title\"                                    desc=\"The title of the project status update.\" />")
                .Append("    <attr name=\"Text\"           xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"text\"         other:insert=\"text\"        other:internalname=\"text\"                                     desc=\"The text content of the status update.\" />")
                .Append("    <attr name=\"CreatedAt\"      xs:type=\"datetime\" readonly=\"true\"                                                    other:columnname=\"created_at\"                              other:internalname=\"created_at\"                               desc=\"The time at which the status update was created.\" />")
                .Append("    <attr name=\"CreatedBy\"      xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"created_by\"              ")
                .Append("                other:internalname=\"created_by_gid\"                           desc=\"The creator of the status update.\" />")
                .Append("    <attr name=\"ProjectId\"      xs:type=\"string\"   readonly=\"true\"  references=\"Projects.Id\"  other:filterable=\"true\" other:mirror=\"true\"             other:urlparam=\"true\"      other:internalname=\"Projectid\"                                desc=\"Globally unique ID of the project.\" />")
                .Append("    <attr name=\"ResourceType\"   xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"resource_type\"                           other:internalname=\"resource_type\"                            desc=\"The resource type of this resource. The value for this resource is always project_status\" />")
                .Append("    <attr name=\"HTMLText\"       xs:type=\"string\"   readonly=\"true\"                                                    other:columnname=\"html_text\"                               other:internalname=\"html_text\"                                desc=\"The notes of the project with formatting as HTML.\" />")
            .Append("  </mirorel:info>")
                .Append("  <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  </mirorel:script>");
            // Registered as "PROJECTSTATUSES.RSD". The table definitions from ATTACHMENTS.RSD to
            // WORKSPACES.RSD are passed in alphabetical order of their names. The procedures from
            // ADDDEPENDENCIESTOTASK to UPLOADATTACHMENT form a second alphabetical run, followed
            // by three SYS_ procedures and finally SYS_EXTENSIONCOLUMNS.RSD.
            asanaScripts.c("PROJECTSTATUSES.RSD", sb.ToString());


            // PROJECTTEMPLATES.RSD
            sb = new StringBuilder();
            // Read-only table titled ProjectTemplates with only a GET block. Its info lists 14
            // attr elements keyed on Id, then one input element, WorkspaceId, which is filterable
            // and references Workspaces.Id. Unlike the other definitions built through sb, its
            // info block ends with an input rather than an attr. RequestedDates uses
            // other:aggregate="/requested_dates". The owner and team sub-fields use slash paths
            // such as "owner/gid" and "team/name" as their internalname.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"ProjectTemplates\" desc=\"TO get ProjectTemplates in the Team or workspace\">")
            .Append("    <attr name=\"Id\"                  xs:type=\"string\"  readonly=\"true\"  key=\"true\"                  other:filterable=\"true\"   other:columnname=\"id\"         other:internalname=\"gid\"                  other:urlparam=\"true\" other:columnname=\"gid\"                 desc=\"Globally unique identifier of the resource, as a string.\"  />")
            .Append("    <attr name=\"Color\"               xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"color\"                                      other:columnname=\"color\"               desc=\"Color of the project template.\"  />")
            .Append("    <attr name=\"Description\"         xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"description\"                                other:columnname=\"description\"         desc=\"Free-form textual information associated with the project template.\"  />")
            .Append("    <attr name=\"Html_description\"    xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"html_description\"                           other:columnname=\"html_description\"    desc=\"The description of the project template with formatting as HTML.\"  />")
            .Append("    <attr name=\"Name\"                xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"name\"                                       other:columnname=\"name\"                desc=\"Name of the project template.\"  />")
            .Append("    <attr name=\"OwnerId\"             xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"owner/gid\"                                  other:columnname=\"\"                    desc=\"A user object. Globally unique identifier of the resource, as a string\"  />")
            .Append("    <attr name=\"OwnerName\"           xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"owner/name\"                                 other:columnname=\"\"                    desc=\"A user object. The base type of this resource.\"  />")
            .Append("    <attr name=\"OwnerResourceType\"   xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"owner/resource_type\"                        other:columnname=\"\"                    desc=\"A user object. Read-only except when same user as requester. The name of the User.\"  />")
            .Append("    <attr name=\"IsPublic\"            xs:type=\"boolean\" readonly=\"true\"                                                                                      other:internalname=\"public\"                                     other:columnname=\"public\"              desc=\"True if the project template is public to its team.\"  />")
            .Append("    <attr name=\"RequestedDates\"      xs:type=\"string\"  readonly=\"true\"                                                                                      other:aggregate=\"/requested_dates\"                              other:columnname=\"requested_dates\"     desc=\"Array of date variables in this project template. Calendar dates must be provided for these variables when instantiating a project.\"  />")
            .Append("    <attr name=\"ResourceType\"        xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"resource_type\"                              other:columnname=\"resource_type\"       desc=\"The base type of this resource.\"  />")
            .Append("    <attr name=\"TeamId\"              xs:type=\"string\"  readonly=\"true\"  references=\"Teams.Id\"       other:filterable=\"true\"   other:columnname=\"team\"       other:internalname=\"team/gid\"                                   other:columnname=\"\"                    desc=\"A team is used to group related projects and people together within an organization. Globally unique identifier of the resource, as a string.\"  />")
            .Append("    <attr name=\"TeamName\"            xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"team/name\"                                  other:columnname=\"\"                    desc=\"A team is used to group related projects and people together within an organization. The name of the team.\"  />")
            .Append("    <attr name=\"TeamResourceType\"    xs:type=\"string\"  readonly=\"true\"                                                                                      other:internalname=\"team/resource_type\"                         other:columnname=\"\"                    desc=\"A team is used to group related projects and people together within an organization. The base type of this resource.\"  />")
            .Append("    <input name=\"WorkspaceId\"        xs:type=\"string\"  readonly=\"true\"  references=\"Workspaces.Id\"  other:filterable=\"true\"   other:columnname=\"workspace\"  other:internalname=\"workspace\"                                                                         desc=\"The workspace Id to filter results on.\" />")
            .Append("  </mirorel:info>")
                .Append("  <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
            .Append("</mirorel:script>")
            ;
            // Registered as "PROJECTTEMPLATES.RSD". Besides Id, this table has two filterable
            // entries that name other tables: TeamId, which references Teams.Id, and the
            // WorkspaceId input, which references Workspaces.Id.
            asanaScripts.c("PROJECTTEMPLATES.RSD", sb.ToString());


            // SECTIONS.RSD
            sb = new StringBuilder();
            // Table titled Sections with five attr elements, keyed on Id. Name and ProjectId are
            // the writable columns, each using the same name for other:insert and other:update
            // ("name" and "project"). ProjectId references Projects.Id, is filterable and is an
            // other:urlparam, as is Id. All four method blocks follow. The extra leading spaces
            // before several of them are whitespace inside the string; nesting is set only by the
            // order of opening and closing tags.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"Sections\" desc=\"To Create, Update, Delete, and Query from Sections table. A section is a subdivision of a project that groups tasks together.\"  >")
            .Append("    <attr name=\"Id\"            xs:type=\"string\"   readonly=\"true\"  key=\"true\"                other:filterable=\"true\"  other:columnname=\"gid\"                                                          other:urlparam=\"true\"  other:internalname=\"gid\"           desc=\"Globally unique ID of the section.\" />")
            .Append("    <attr name=\"Name\"          xs:type=\"string\"   readonly=\"false\"                                                    other:columnname=\"name\"          other:insert=\"name\"    other:update=\"name\"                            other:internalname=\"name\"          desc=\"The name of the section\" />")
            .Append("    <attr name=\"CreatedAt\"     xs:type=\"datetime\" readonly=\"true\"                                                     other:columnname=\"created_at\"                                                                          other:internalname=\"created_at\"    desc=\"The time at which the section was created.\" />")
            .Append("    <attr name=\"ResourceType\"  xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"resource_type\"                                                                       other:internalname=\"resource_type\" desc=\"The resource type of this resource.\" />")
            .Append("    <attr name=\"ProjectId\"     xs:type=\"string\"   readonly=\"false\" references=\"Projects.Id\"  other:filterable=\"true\"  other:columnname=\"project\"       other:insert=\"project\" other:update=\"project\"  other:urlparam=\"true\"  other:internalname=\"project_gid\"   desc=\"The section under the project\" />")
            .Append("   </mirorel:info>")
                .Append("                 <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("      <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("    <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  </mirorel:script>");
            // Registered as "SECTIONS.RSD". TasksInternal further down declares a SectionId pseudo
            // column referencing Sections.Id, and the AddTaskToSection and MoveSectionsinProject
            // procedures take SectionId inputs. Those names are plain text that nothing in this
            // class checks against this entry.
            asanaScripts.c("SECTIONS.RSD", sb.ToString());


            // STORIES.RSD
            sb = new StringBuilder();
            // Table titled Stories with 17 attr elements, keyed on Id. Text, creatorName, TaskId
            // and IsPinned are readonly="false". Text and IsPinned have both insert and update
            // names, and TaskId has insert "target" plus other:urlparam and references Tasks.Id.
            // creatorName references Users.Name rather than an Id column. Likes uses
            // other:aggregate="/likes" in place of an internalname. ResourceSubType is split over
            // two Append calls; the run of spaces between them keeps its attributes apart.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"Stories\" desc=\"To Create, Update, Delete and Query from stories table. A story represents an activity associated with an object in the Asana system. Stories are generated by the system whenever users take actions such as creating or assigning tasks, or moving tasks between projects. \">")
            .Append("    <attr name=\"Id\"                 xs:type=\"string\"   readonly=\"true\"  key=\"true\"                other:filterable=\"true\"  other:columnname=\"gid\"                                       other:urlparam=\"true\"       other:internalname=\"gid\"                  desc=\"Globally unique ID of the story\" />")
            .Append("    <attr name=\"Text\"               xs:type=\"string\"   readonly=\"false\"                                                    other:columnname=\"text\"             other:insert=\"text\"      other:update=\"text\"         other:internalname=\"text\"                 desc=\"Formatted text for the story or comment.\" />")
            .Append("    <attr name=\"CreatedAt\"          xs:type=\"datetime\" readonly=\"true\"                                                     other:columnname=\"created_at\"                                                            other:internalname=\"created_at\"           desc=\"The time at which this story was created.\" />")
            .Append("    <attr name=\"creatorId\"          xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"created_by.gid\"                                                        Other:internalname=\"created_by_gid\"       desc=\"The user who created the story.\" />")
            .Append("    <attr name=\"creatorName\"        xs:type=\"string\"   readonly=\"false\" references=\"Users.Name\"                            other:columnname=\"created_by.name\"                                                       other:internalname=\"created_by_gid\"       desc=\"The user who created the story.\" />")
            .Append("    <attr name=\"Source\"             xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"source\"                                                                other:internalname=\"source\"               desc=\"The component of the Asana product the user used to create the story.\" />")
            .Append("    <attr name=\"TaskId\"             xs:type=\"string\"   readonly=\"false\" references=\"Tasks.Id\"     other:filterable=\"true\"  other:columnname=\"target\"           other:insert=\"target\"    other:urlparam=\"true\"       other:internalname=\"target_gid\"           desc=\"The story under the task\" />")
            .Append("    <attr name=\"Liked\"              xs:type=\"boolean\"  readonly=\"true\"                                                     other:columnname=\"liked\"                                                                 other:internalname=\"liked\"                desc=\"True if the story is liked by the authorized user, false if not.\" />")
            .Append("    <attr name=\"IsPinned\"           xs:type=\"boolean\"  readonly=\"false\"                                                    other:columnname=\"is_pinned\"        other:insert=\"is_pinned\" other:update=\"is_pinned\"    other:internalname=\"is_pinned\"            desc=\"This field is only present on comment and attachment stories.\" />")
            .Append("    <attr name=\"IsEdited\"           xs:type=\"boolean\"  readonly=\"true\"                                                     other:columnname=\"is_edited\"                                                             other:internalname=\"is_edited\"            desc=\"Whether the text of the story has been edited after creation.\" />")
            .Append("    <attr name=\"ResourceType\"       xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"resource_type\"                                                         other:internalname=\"resource_type\"        desc=\"The resource type of this resource\" />")
            .Append("    <attr name=\"ResourceSubType\"    xs:type=\"string\"   readonly=\"true\"     ")
            .Append("                                                other:columnname=\"resource_subtype\"                                                      other:internalname=\"resource_subtype\"     desc=\"The type of story. This provides fine-grained information about what triggered the story creation.\" />")
            .Append("    <attr name=\"HtmlText\"           xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"html_text\"                                                             other:internalname=\"html_text\"            desc=\"HTML formatted text for a comment.\" />")
            .Append("    <attr name=\"DuplicateTaskOf\"    xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"duplicated_from\"                                                       other:internalname=\"duplicated_from_gid\"  desc=\"The task is the basic object around which many operations in Asana are centered.\" />")
            .Append("    <attr name=\"DependencyTaskId\"   xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"dependency\"                                                            other:internalname=\"dependency_gid\"       desc=\"The task is the basic object around which many operations in Asana are centered.\" />")
            .Append("    <attr name=\"NumberofLikes\"      xs:type=\"integer\"  readonly=\"true\"                                                     other:columnname=\"num_likes\"                                                             other:internalname=\"num_likes\"            desc=\"The number of users who have liked this story.\" />")
            .Append("    <attr name=\"Likes\"              xs:type=\"string\"   readonly=\"true\"                                                     other:columnname=\"likes\"                                                                 other:aggregate=\"/likes\"                  desc=\"Array of likes for users who have liked this story.\" />")
            .Append("    </mirorel:info>")
                .Append("                 <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("      <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("      <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script>");
            // Registered as "STORIES.RSD". Its info desc says stories are generated by the system
            // on user actions. Like every desc in these strings, that text is passed along
            // verbatim and is not parsed by this class.
            asanaScripts.c("STORIES.RSD", sb.ToString());


            // SUBTASKSINTERNAL.RSD
            sb = new StringBuilder();
            // Internal table (other:isinternal="true") titled SubTasksInternal, with 29 attr
            // elements keyed on Id. ParentTaskId is required, filterable and mirrored, has no
            // columnname, and sends its value under the insert name "task". Many writable columns
            // declare other:insert names, but no column here declares other:update. Enumerated
            // columns list their allowed values: AssigneeStatus has five, and ApprovalStatus and
            // ResourceSubType have four each. Dependencies, Memberships, Dependents, LikedBy,
            // Followers and Tags use other:aggregate paths.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"SubTasksInternal\" desc=\"To Create, update, delete, and query from SubTasks table.\" other:isinternal=\"true\">")
            .Append("    <attr name=\"Id\"                     xs:type=\"string\"     readonly=\"true\"  key=\"true\"                   other:filterable=\"true\" other:columnname=\"gid\"                      other:urlparam=\"true\"                other:internalname=\"gid\"                                                                            desc=\"Globally unique ID of the Subtask.\" />")
            .Append("    <attr name=\"ParentTaskId\"           xs:type=\"string\"     readonly=\"true\"  required=\"true\"              other:filterable=\"true\"                                             other:insert=\"task\"                  other:mirror=\"true\"                                                                                 desc=\"Globally unique ID of the task\" />")
            .Append("    <attr name=\"Name\"                   xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"name\"                     other:insert=\"name\"                  other:internalname=\"name\"                                                                           desc=\"Name of the Subtask.\" />")
            .Append("    <attr name=\"Assignee\"               xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"assignee\"                 other:insert=\"assignee\"              other:internalname=\"assignee_gid\"                                                                   desc=\"User to which this subtask is assigned\" />")
            .Append("    <attr name=\"AssigneeStatus\"         xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"assignee_status\"          other:insert=\"assignee_status\"       other:internalname=\"assignee_status\"          values=\"today,upcoming,later,new,inbox\"               desc=\"Scheduling status of this subtask for the user it is assigned to.\" />")
            .Append("    <attr name=\"CreatedAt\"              xs:type=\"datetime\"   readonly=\"true\"                                                       other:columnname=\"created_at\"                                                    other:internalname=\"created_at\"                                                                     desc=\"The time at which this subtask was created.\" />")
            .Append("    <attr name=\"ModifiedAt\"             xs:type=\"datetime\"   readonly=\"true\"                                                       other:columnname=\"modified_at\"                                                   other:internalname=\"modified_at\"                                                                    desc=\"The time at which this subtask was last modified.\" />")
            .Append("    <attr name=\"startOn\"                xs:type=\"date\"       readonly=\"False\"                                                      other:columnname=\"start_on\"                 other:insert=\"start_on\"              other:internalname=\"start_on\"                                                                       desc=\"The day on which work begins for the task , or null if the task has no start date. This takes a date with YYYY-MM-DD format.\" />")
            .Append("    <attr name=\"DueAt\"                  xs:type=\"datetime\"   readonly=\"false\"                                                      other:columnname=\"due_at\"                   other:insert=\"due_at\"                other:internalname=\"due_at\"                                                                         desc=\"Date and time on which this subtask is due, or null if the subtask has no due time.\" />")
            .Append("    <attr name=\"DueOn\"                  xs:type=\"date\"       readonly=\"false\"                                                      other:columnname=\"due_on\"                   other:insert=\"due_on\"                other:internalname=\"due_on\"                                        ")
            .Append("                                 desc=\"Date on which this task is due, or null if the task has no due date. This takes a date with YYYY-MM-DD format\" />")
            .Append("    <attr name=\"Completed\"              xs:type=\"boolean\"    readonly=\"false\"                                                      other:columnname=\"completed\"                other:insert=\"completed\"             other:internalname=\"completed\"                                                                      desc=\"True if the subtask is currently marked complete, false if not.\" />")
            .Append("    <attr name=\"CompletedAt\"            xs:type=\"datetime\"   readonly=\"true\"                                                       other:columnname=\"completed_at\"                                                  other:internalname=\"completed_at\"                                                                   desc=\"The time at which this subtask was completed, or null if the subtask is incomplete.\" />")
            .Append("    <attr name=\"completed_by\"           xs:type=\"string\"     readonly=\"true\"                                                       other:columnname=\"completed_by\"                                                  other:internalname=\"completed_by_gid\"                                                               desc=\"The user who completed this task\" />")
            .Append("    <attr name=\"ProjectId\"              xs:type=\"string\"     readonly=\"false\"  references=\"Projects.Id\"                            other:columnname=\"projects\"                 other:insert=\"projects\"              other:internalname=\"projects_0_gid\"                                                                 desc=\"Globally unique ID of the Project\" />")
            .Append("    <attr name=\"WorkspaceId\"            xs:type=\"string\"     readonly=\"false\"  references=\"Workspaces.Id\"                          other:columnname=\"workspace\"                other:insert=\"workspace\"             other:internalname=\"workspace_gid\"                                 ")
            .Append("                                 desc=\"Globally unique ID of the Workspace\" />")
            .Append("    <attr name=\"Notes\"                  xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"notes\"                    other:insert=\"notes\"                 other:internalname=\"notes\"                                                                          desc=\"More detailed, free-form textual information associated with the subtask.\" />")
            .Append("    <attr name=\"ApprovalStatus\"         xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"approval_status\"          other:insert=\"approval_status\"       other:internalname=\"approval_status\"          values=\"pending,approved,rejected,changes_requested\"  desc=\"Reflects the approval status of this task.\" />")
            .Append("    <attr name=\"ResourceSubType\"        xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"resource_subtype\"         other:insert=\"resource_subtype\"      other:internalname=\"resource_subtype\"         values=\"default_task,milestone,section,approval\"      desc=\"The subtype of this resource. Different subtypes retain many of the same fields and behavior, but may render differently in Asana or represent resources with different semantic meaning.\" />")
            .Append("    <attr name=\"HtmlNotes\"              xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"html_notes\"                                                    other:internalname=\"html_notes\"                                                                     desc=\"The notes of the text with formatting as HTML.\" />")
            .Append("    <attr name=\"Dependencies\"           xs:type=\"string\"     readonly=\"true\"                                                       other:columnname=\"dependencies\"                                                  other:aggregate=\"/dependencies\"                                                                     desc=\"Array of resources referencing tasks that this task depends on. \" />")
            .Append("    <attr name=\"Memberships\"            xs:type=\"string\"     readonly=\"true\"                                                       other:columnname=\"memberships\"                                                   other:aggregate=\"/memberships\"                                                                      desc=\"Array of projects this task is associated with and the section it is in.\" />")
            .Append("    <attr name=\"Dependents\"             xs:type=\"string\"     readonly=\"true\"                                                       other:columnname=\"dependents\"                                                    other:aggregate=\"/dependents\"                                                                       desc=\"Array of resources referencing tasks that depend on this task.\" />")
            .Append("    <attr name=\"Liked\"                  xs:type=\"boolean\"    readonly=\"false\"                                                      other:columnname=\"liked\"                    other:insert=\"liked\"                 other:internalname=\"liked\"                                                                          desc=\"True if the task is liked by the authorized user, false if not.\" />")
            .Append("    <attr name=\"NumberofLikes\"          xs:type=\"integer\"    readonly=\"true\"                                                       other:columnname=\"num_likes\"                                                     other:internalname=\"num_likes\"                                                                      desc=\"The number of users who have liked this Task.\" />")
            .Append("    <attr name=\"LikedBy\"                xs:type=\"string\"     readonly=\"true\"                                                       other:columnname=\"likes\"                                                         other:aggregate=\"/likes\"    ")
            .Append("                                                                        desc=\"Array of likes for users who have liked this task.\" />")
            .Append("    <attr name=\"ResourceType\"           xs:type=\"string\"     readonly=\"true\"                                                       other:columnname=\"resource_type\"                                                 other:internalname=\"resource_type\"                                                                  desc=\"The base type of this resource.\" />")
            .Append("    <attr name=\"IsRenderedAsSeparator\"  xs:type=\"boolean\"    readonly=\"true\"                                                       other:columnname=\"is_rendered_as_separator\"                                      other:internalname=\"is_rendered_as_separator \"                                                      desc=\"In some contexts tasks can be rendered as a visual separator\" />")
            .Append("    <attr name=\"Followers\"              xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"followers.gid\"            other:insert=\"followers\"             other:aggregate=\"/followers\"                                                                        desc=\"Array of users following this task.\" />")
            .Append("    <attr name=\"Tags\"                   xs:type=\"string\"     readonly=\"false\"                                                      other:columnname=\"tags.gid\"                 other:insert=\"tags\"                  other:aggregate=\"/tags\"                                                                             desc=\"Array of tags associated with this task.\" />")
            .Append("  </mirorel:info>")
                .Append("  <mirorel:script method=\"GET\">")
                .Append("    <mirorel:call op=\"asanaadoSelect\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"POST\">")
                .Append("    <mirorel:call op=\"asanaadoInsert\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"MERGE\">")
                .Append("    <mirorel:call op=\"asanaadoUpdate\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("  <mirorel:script method=\"DELETE\">")
                .Append("    <mirorel:call op=\"asanaadoDelete\">")
                .Append("      <mirorel:push/>")
                .Append("    </mirorel:call>")
                .Append("  </mirorel:script>")
                .Append("</mirorel:script> ");

            // Registered as "SUBTASKSINTERNAL.RSD". The last fragment ends with a space after the
            // closing root tag, so the string passed here ends in whitespace, as does
            // TASKSINTERNAL.RSD. The SYS_ entries that follow are single literals. SYS_CONNECT
            // calls asanaadoTestConnection. SYS_DATA pushes the four select/insert/update/delete
            // ops with input="_input". SYS_INDEXES pushes coreListIndexes. SYS_TABLECOLUMNS calls
            // asanaadoListColumns, and SYS_TABLES calls asanaadoListTables.
            asanaScripts.c("SUBTASKSINTERNAL.RSD", sb.ToString());


            // SYS_CONNECT.RSD
            asanaScripts.c("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\"></mirorel:info><mirorel:call op=\"asanaadoTestConnection\" out=\"toout\">  <mirorel:push item=\"toout\"/></mirorel:call></mirorel:script>");


            // SYS_DATA.RSD
            asanaScripts.c("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">    <mirorel:info title=\"Sys_Data\" description=\"This is a system table.\">    <input name=\"*\"         desc=\"Input varies depending on the table.\" />    <input name=\"Table\"     desc=\"The name of the table.\" required=\"true\" />  </mirorel:info>    <mirorel:script method=\"GET\">    <mirorel:push op=\"asanaadoSelect\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"POST\">    <mirorel:push op=\"asanaadoInsert\" input=\"_input\"/>  </mirorel:script>      <mirorel:script method=\"MERGE\">    <mirorel:push op=\"asanaadoUpdate\" input=\"_input\"/>  </mirorel:script>    <mirorel:script method=\"DELETE\">    <mirorel:push op=\"asanaadoDelete\" input=\"_input\"/>  </mirorel:script></mirorel:script>");


            // SYS_INDEXES.RSD
            asanaScripts.c("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </mirorel:info>  <mirorel:push op=\"coreListIndexes\" /></mirorel:script>");


            // SYS_TABLECOLUMNS.RSD
            asanaScripts.c("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">    <mirorel:info title=\"sys_tablecolumns\" description=\"This is a system table which lists the metadata of the table columns.\">    <attr name=\"ColumnName\"       desc=\"The name of the column.\" />    <attr name=\"IsKey\"            desc=\"Whether or no the column is a key.\"       xs:type=\"boolean\" />    <attr name=\"SystemDataType\"   desc=\"The data type of the column.\" />    <attr name=\"IsReadOnly\"       desc=\"Whether or not the column is read-only.\"  xs:type=\"boolean\" />    <attr name=\"Description\"      desc=\"The description of the column.\" />    <input name=\"TableName\"       desc=\"The name of the table to describe.\" />  </mirorel:info>  <mirorel:call op=\"asanaadoListColumns\">    <mirorel:push/>  </mirorel:call>  </mirorel:script>");


            // SYS_TABLES.RSD
            asanaScripts.c("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">      <mirorel:info title=\"sys_tables\" description=\"This is a system table that provides a list of views.\">  \t<attr name=\"Id\"\t\t\t desc=\"The Id of the column.\"/>\t<attr name=\"SchemaName\"  desc=\"The name of the Schema.\"/>    <attr name=\"CatalogName\" desc=\"The name of the Catalog.\"/>\t<attr name=\"TableType#\"   desc=\"The type of Table\"/>\t    <attr name=\"TableName\"   desc=\"The name of the table to filter.\"       default=\"\" />  </mirorel:info>  <mirorel:call op=\"asanaadoListTables\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call>  </mirorel:script>");


            // TAGS.RSD
            sb = new StringBuilder();
            // Table titled Tags with eight attr elements, keyed on Id. Name and Color carry insert
            // and update names, and Notes is the only readonly="false" column. Color allows the
            // same 18 values as Portfolios. Followers and WorkspaceId have insert names only.
            // TaskId is a filterable, mirrored column referencing Tasks.Id with no columnname, and
            // it is split across two Append calls. All four method blocks follow.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"Tags\" desc=\"To Create, Update and Query from Tags table. A tag is a label that can be attached to any task in Asana. It exists in a single workspace.\"  >")
            .Append("    <attr name=\"Id\"           xs:type=\"string\"   readonly=\"true\"  key=\"true\"                  other:filterable=\"true\" other:columnname=\"gid\"           other:urlparam=\"true\"                              other:internalname=\"gid\"                                                                                                                                                                                                                                     desc=\"Globally unique ID of the tag.\" />")
            .Append("    <attr name=\"Name\"         xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"name\"          other:insert=\"name\"      other:update=\"name\"       other:internalname=\"name\"                                                                                                                                                                                                                                    desc=\"Name of the tag.\" />")
            .Append("    <attr name=\"CreatedAt\"    xs:type=\"datetime\" readonly=\"true\"                                                      other:columnname=\"created_at\"                                                       other:internalname=\"created_at\"                                                                                                                                                                                                                              desc=\"The time at which this tag was created.\" />")
            .Append("    <attr name=\"Color\"        xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"color\"         other:insert=\"color\"     other:update=\"color\"      other:internalname=\"color\"        values=\"dark-pink,dark-green,dark-blue,dark-red,dark-teal,dark-brown,dark-orange,dark-purple,dark-warm-gray,light-pink,light-green,light-blue,light-red,light-teal,light-brown,light-orange,light-purple,light-warm-gray\"  desc=\"Color of the tag.\" />")
            .Append("    <attr name=\"Notes\"        xs:type=\"string\"   readonly=\"false\"                                                     other:columnname=\"notes\"         other:insert=\"notes\"     other:update=\"notes\"      other:internalname=\"notes\"                                                                                                                                                                                                                                   desc=\"Notes of the tag\" />")
            .Append("    <attr name=\"Followers\"    xs:type=\"string\"   readonly=\"true\"                                                      other:columnname=\"followers.gid\" other:insert=\"followers\"                           other:aggregate=\"/followers\"                                                                                                                                                                                                                                 desc=\"Followers for the tag\" />")
            .Append("    <attr name=\"WorkspaceId\"  xs:type=\"string\"   readonly=\"true\"  references=\"Workspaces.Id\"  other:filterable=\"true\" other:columnname=\"workspace\"     other:insert=\"workspace\"                           other:internalname=\"workspace_gid\"                                                                                                                                                                                                                           desc=\"The workspace or organization this tag is associated with.\" />")
            .Append("    <attr name=\"TaskId\"       xs:type=\"string\"   readonly=\"true\"  references=\"Tasks.Id\"       other:filterable=\"true\" other:mirror=\"true\"                                                ")
            .Append("                 other:internalname=\"taskgid\"                                                                                                                                                                                                                                 desc=\"The task this tag is mapped with.\" />")
            .Append("  </mirorel:info>")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"MERGE\">")
            .Append("    <mirorel:call op=\"asanaadoUpdate\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"DELETE\">")
            .Append("    <mirorel:call op=\"asanaadoDelete\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>");
            // Registered as "TAGS.RSD". TagId appears in TasksInternal as a pseudo column
            // referencing Tags.Id, and as a required input of the AddTagsToTask and
            // RemoveTagsFromTask procedures.
            asanaScripts.c("TAGS.RSD", sb.ToString());

            // TASKSINTERNAL.RSD
            sb = new StringBuilder();
            // Internal table titled TasksInternal with 33 attr elements, keyed on Id. Most
            // writable columns declare matching other:insert and other:update names;
            // ResourceSubType has an insert name only, and Projects has neither. Followers is
            // readonly="true" but has an insert name. ProjectId and Projects share the columnname
            // "projects": ProjectId maps internalname projects_0_gid and is mirrored, while
            // Projects aggregates "/projects". Memberships names two columns in one
            // comma-separated columnname. SectionId, UserTaskListId and TagId are filterable,
            // mirrored pseudo columns; the tab characters in their fragments are whitespace.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"TasksInternal\" desc=\"To Create, update, delete, and query from Tasks table.\" other:isinternal=\"true\" >")
            .Append("    <attr name=\"Id\"                     xs:type=\"string\"     readonly=\"true\"   key=\"true\"                 other:filterable=\"true\"   other:columnname=\"gid\"                      other:urlparam=\"true\"                                            other:internalname=\"gid\"                                                                           desc=\"Globally unique ID of the task.\" />")
            .Append("    <attr name=\"Name\"                   xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"name\"                     other:insert=\"name\"             other:update=\"name\"              other:internalname=\"name\"                                                                          desc=\"Name of the task.\" />")
            .Append("    <attr name=\"Assignee\"               xs:type=\"string\"     readonly=\"false\"                             other:filterable=\"true\"   other:columnname=\"assignee\"                 other:insert=\"assignee\"         other:update=\"assignee\"          other:internalname=\"assignee_gid\"                                                                  desc=\"User to which this task is assigned\" />")
            .Append("    <attr name=\"AssigneeStatus\"         xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"assignee_status\"          other:insert=\"assignee_status\"  other:update=\"assignee_status\"   other:internalname=\"assignee_status\"         values=\"today,upcoming,later,new,inbox\"               desc=\"Scheduling status of this task for the user it is assigned to.\" />")
            .Append("    <attr name=\"CreatedAt\"              xs:type=\"datetime\"   readonly=\"true\"                                                        other:columnname=\"created_at\"                          ")
            .Append("                                                      other:internalname=\"created_at\"                                                                    desc=\"The time at which this task was created.\" />")
            .Append("    <attr name=\"ModifiedAt\"             xs:type=\"datetime\"   readonly=\"true\"                                                        other:columnname=\"modified_at\"                                                                               other:internalname=\"modified_at\"                                                                   desc=\"The time at which this task was last modified.\" />")
            .Append("    <attr name=\"startOn\"                xs:type=\"date\"       readonly=\"false\"                                                       other:columnname=\"start_on\"                 other:insert=\"start_on\"         other:update=\"start_on\"          other:internalname=\"start_on\"                                                                      desc=\"Date and time on which this task is due, or null if the task has no due time.\" />")
            .Append("    <attr name=\"DueAt\"                  xs:type=\"datetime\"   readonly=\"false\"                                                       other:columnname=\"due_at\"                   other:insert=\"due_at\"           other:update=\"due_at\"            other:internalname=\"due_at\"                                                                        desc=\"Date and time on which this task is due, or null if the task has no due time.\" />")
            .Append("    <attr name=\"DueOn\"                  xs:type=\"date\"       readonly=\"false\"                                                       other:columnname=\"due_on\"                   other:insert=\"due_on\"           other:update=\"due_on\"            other:internalname=\"due_on\"                                                                        desc=\"Date on which this task is due, or null if the task has no due date. This takes a date with YYYY-MM-DD format\" />")
            .Append("    <attr name=\"Completed\"              xs:type=\"boolean\"    readonly=\"false\"                                                       other:columnname=\"completed\"                other:insert=\"completed\"        other:update=\"completed\"         other:internalname=\"completed\"                                                                     desc=\"True if the task is currently marked complete, false if not.\" />")
            .Append("    <attr name=\"CompletedAt\"            xs:type=\"datetime\"   readonly=\"true\"                                                        other:columnname=\"completed_at\"                                                                              other:internalname=\"completed_at\"                                                                  desc=\"The time at which this task was completed, or null if the task is incomplete.\" />")
            .Append("    <attr name=\"CompletedBy\"            xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"completed_by\"                                                                              other:internalname=\"completed_by_gid\"                                                              desc=\"The user who completed this task\" />")
            .Append("    <attr name=\"ProjectId\"              xs:type=\"string\"     readonly=\"false\"  references=\"Projects.Id\"   other:filterable=\"true\"   other:columnname=\"projects\"                 other:insert=\"projects\"         other:update=\"projects\"          other:mirror=\"true\"  other:internalname=\"projects_0_gid\"                                                          desc=\"Projectid of this task is associated with.\" />")
            .Append("    <attr name=\"Projects\"               xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"projects\"                                                                                  other:aggregate=\"/projects\"                                                                        desc=\"Projects of this task is associated with.\" />")
            .Append("    <attr name=\"WorkspaceId\"            xs:type=\"string\"     readonly=\"false\"  references=\"Workspaces.Id\" other:filterable=\"true\"   other:columnname=\"workspace\"                other:insert=\"workspace\"        other:update=\"workspace\"         other:internalname=\"workspace_gid\"                                                                 desc=\"Globally unique ID of the Workspace\" />")
            .Append("    <attr name=\"Notes\"                  xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"notes\"                    other:insert=\"notes\"            other:update=\"notes\"             other:internalname=\"notes\"                                                                         desc=\"More detailed, free-form textual information associated with the task.\" />")
            .Append("    <attr name=\"NumberofSubTasks\"       xs:type=\"integer\"    readonly=\"true\"                                                        other:columnname=\"num_subtasks\"                                                                              other:internalname=\"num_subtasks\"                                                                  desc=\"The number of subtasks on this task.\" />")
            .Append("    <attr name=\"ApprovalStatus\"         xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"approval_status\"          other:insert=\"approval_status\"  other:update=\"approval_status\"   other:internalname=\"approval_status\"        values=\"pending,approved,rejected,changes_requested\"   desc=\"Reflects the approval status of this task.\" />")
            .Append("    <attr name=\"ResourceSubType\"        xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"resource_subtype\"         other:insert=\"resource_subtype\"                                  other:internalname=\"resource_subtype\"       values=\"default_task,milestone,section,approval\"       desc=\"The subtype of this resource. Different subtypes retain many of the same fields and behavior, but may render differently in Asana or represent resources with different semantic meaning.\" />")
            .Append("    <attr name=\"HtmlNotes\"              xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"html_notes\"               other:insert=\"html_notes\"       other:update=\"html_notes\"        other:internalname=\"html_notes\"                                                                    desc=\"The notes of the text with formatting as HTML.\" />")
            .Append("    <attr name=\"Memberships\"            xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"memberships.section,memberships.project\"                                                   other:aggregate=\"/memberships\"                                                                     desc=\"Array of projects this task is associated with and the section it is in.\" />")
            .Append("    <attr name=\"Dependencies\"           xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"dependencies\"                                                                              other:aggregate=\"/dependencies\"                                                                    desc=\"Array of resources referencing tasks that this task depends on. \" />")
            .Append("    <attr name=\"Dependents\"             xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"dependents\"                                                                                other:aggregate=\"/dependents\"                                                                      desc=\"Array of resources referencing tasks that depend on this task.\" />")
            .Append("    <attr name=\"Liked\"                  xs:type=\"boolean\"    readonly=\"true\"                                                        other:columnname=\"liked\"                                                                                     other:internalname=\"liked\"                                                                         desc=\"True if the task is liked by the authorized user, false if not.\" />")
            .Append("    <attr name=\"NumberofLikes\"          xs:type=\"integer\"    readonly=\"true\"                                                        other:columnname=\"num_likes\"                                                                                 other:internalname=\"num_likes\"                                                                     desc=\"The number of users who have liked this Task.\" />")
            .Append("    <attr name=\"LikedBy\"                xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"likes\"                                                                                     other:aggregate=\"/likes\"                                                                           desc=\"Array of likes for users who have liked this task.\" />")
            .Append("    <attr name=\"ResourceType\"           xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"resource_type\"                                                                             other:internalname=\"resource_type\"                                                                 desc=\"The base type of this resource.\" />")
            .Append("    <attr name=\"IsRenderedAsSeparator\"  xs:type=\"boolean\"    readonly=\"true\"                                                        other:columnname=\"is_rendered_as_separator\"                                                                  other:internalname=\"is_rendered_as_separator \"                                                     desc=\"In some contexts tasks can be rendered as a visual separator\" />")
            .Append("    <attr name=\"Followers\"              xs:type=\"string\"     readonly=\"true\"                                                        other:columnname=\"followers.gid\"            other:insert=\"followers\"                                         other:aggregate=\"/followers\"                                                                       desc=\"Array of users following this task.\" />")
            .Append("    <attr name=\"Tags\"                   xs:type=\"string\"     readonly=\"false\"                                                       other:columnname=\"tags.gid\"                 other:insert=\"tags\"             other:update=\"tags\"              other:aggregate=\"/tags\"                                                                            desc=\"Array of tags associated with this task.\" />")
            .Append("\t\t<attr name=\"SectionId\"              xs:type=\"string\"     readonly=\"true\"   references=\"Sections.Id\"   other:filterable=\"true\"   other:columnname=\"section\"                  other:mirror=\"true\"                                                                                \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"PseudoColumn: Globally unique ID of the section\" />")
            .Append("    <attr name=\"UserTaskListId\"         xs:type=\"string\"     readonly=\"true\"   references=\"workspacemembership.UserTaskListId\"     other:filterable=\"true\"                     other:mirror=\"true\"                            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"PseudoColumn: A user task list represents the tasks assigned to a particular user.\" />")
            .Append("    <attr name=\"TagId\"                  xs:type=\"string\"     readonly=\"true\"   references=\"Tags.Id\"                                 other:filterable=\"true\"                     other:mirror=\"true\"                            \t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tdesc=\"PseudoColumn: Globally unique ID of the tag\" />")
            .Append("      </mirorel:info>")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"MERGE\">")
            .Append("    <mirorel:call op=\"asanaadoUpdate\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"DELETE\">")
            .Append("    <mirorel:call op=\"asanaadoDelete\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script> ");
            // Registered as "TASKSINTERNAL.RSD". Assignee, ProjectId and WorkspaceId are
            // filterable here but not in SubTasksInternal. The two internal task tables therefore
            // declare different filter columns, even though they share most column names.
            asanaScripts.c("TASKSINTERNAL.RSD", sb.ToString());


            // TASKSTATUSES.RSD
            sb = new StringBuilder();
            // Read-only table titled TaskStatuses with a single GET block. ProjectId is required,
            // filterable and mirrored, and has no columnname. The other six attr elements are
            // counts of tasks and milestones declared xs:type="Integer". Each uses the same text
            // for other:columnname and other:internalname, for example num_completed_tasks. No
            // column is marked key. The blank line in the chain before the closing Append is
            // ignored by the compiler.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"TaskStatuses\" desc=\"Get task count of a project\">")
            .Append("    <attr name=\"ProjectId\"              xs:type=\"string\"    readonly=\"true\"  required=\"true\" references=\"Projects.Id\"   other:filterable=\"true\"                       other:mirror=\"true\"                             desc=\"Globally unique ID of the project.\" />")
            .Append("    <attr name=\"NumberofTasks\"          xs:type=\"Integer\"   readonly=\"true\"                                             other:columnname=\"num_tasks\"                  other:internalname=\"num_tasks\"                  desc=\"The number of tasks in a project.\" />")
            .Append("    <attr name=\"CompletedTasks\"         xs:type=\"Integer\"   readonly=\"true\"                                             other:columnname=\"num_completed_tasks\"        other:internalname=\"num_completed_tasks\"        desc=\"The number of completed tasks in a project.\" />")
            .Append("    <attr name=\"IncompleteTasks\"        xs:type=\"Integer\"   readonly=\"true\"                                             other:columnname=\"num_incomplete_tasks\"       other:internalname=\"num_incomplete_tasks\"       desc=\"The number of incomplete tasks in a project.\" />")
            .Append("    <attr name=\"NumberofMilestones\"     xs:type=\"Integer\"   readonly=\"true\"                                             other:columnname=\"num_milestones\"             other:internalname=\"num_milestones\"             desc=\"The number of milestones in a project.\" />")
            .Append("    <attr name=\"CompletedMilestones\"    xs:type=\"Integer\"   readonly=\"true\"                                             other:columnname=\"num_completed_milestones\"   other:internalname=\"num_completed_milestones\"   desc=\"The number of completed milestones in a project.\" />")
            .Append("    <attr name=\"InCompleteMilestones\"   xs:type=\"Integer\"   readonly=\"true\"                                             other:columnname=\"num_incomplete_milestones\"  other:internalname=\"num_incomplete_milestones\"  desc=\"The number of incomplete milestones in a project.\" />")
            .Append("  </mirorel:info>")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")

            .Append("</mirorel:script>");
            // Registered as "TASKSTATUSES.RSD". This class passes the required flag on ProjectId
            // through as text and never checks it.
            asanaScripts.c("TASKSTATUSES.RSD", sb.ToString());


            // TEAMMEMBERSHIP.RSD
            sb = new StringBuilder();
            // Table titled TeamMembership with other:postdelete="true" and eight attr elements.
            // Id, userId and TeamId are keys and filterable. userId and TeamId give the insert
            // names "user" and "team", and TeamId and Id are other:urlparam columns. WorkspaceId
            // is filterable and mirrored, with no internalname or references attribute.
            // ResourceType is split over two Append calls. All four method blocks follow.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"TeamMembership\" desc=\" To represents a users connection to a team.\" other:postdelete=\"true\">")
            .Append("    <attr name=\"Id\"             xs:type=\"string\"   readonly=\"true\"  key=\"true\"  other:filterable=\"true\"   other:columnname=\"gid\"                                other:urlparam=\"true\" other:internalname=\"gid\"            desc=\"Globally unique identifier of the resource, as a string\" />")
            .Append("    <attr name=\"userId\"         xs:type=\"string\"   readonly=\"true\"  key=\"true\"  other:filterable=\"true\"   other:columnname=\"user.gid\"       other:insert=\"user\"                       other:internalname=\"user_gid\"       desc=\"Globally unique ID of the user.\" />")
            .Append("    <attr name=\"userName\"       xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"user.name\"                                                other:internalname=\"user_name\"      desc=\"The users name.\" />")
            .Append("    <attr name=\"TeamId\"         xs:type=\"string\"   readonly=\"true\"  key=\"true\"  other:filterable=\"true\"   other:columnname=\"team.gid\"       other:insert=\"team\" other:urlparam=\"true\" other:internalname=\"team_gid\"       desc=\"Globally unique ID of the team.\" />")
            .Append("    <attr name=\"TeamName\"       xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"team.name\"                                                other:internalname=\"team_name\"      desc=\"The name of the team.\" />")
            .Append("    <attr name=\"IsGuest\"        xs:type=\"boolean\"  readonly=\"true\"                                        other:columnname=\"is_guest\"                                                 other:internalname=\"is_guest\"       desc=\"Describes if the user is a guest in the team.\" />")
            .Append("    <attr name=\"ResourceType\"   xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"resource_type\"                ")
            .Append("                            other:internalname=\"resource_type\"  desc=\"The base type of this resource.\" />")
            .Append("    <attr name=\"WorkspaceId\"    xs:type=\"string\"   readonly=\"true\"              other:filterable=\"true\"   other:columnname=\"workspace\"                                                other:mirror=\"true\"                 desc=\"Globally unique ID of the workspace.\" />")
            .Append("  </mirorel:info>")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("      <mirorel:script method=\"MERGE\">")
            .Append("    <mirorel:call op=\"asanaadoUpdate\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("      <mirorel:script method=\"DELETE\">")
            .Append("    <mirorel:call op=\"asanaadoDelete\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>");
            // Registered as "TEAMMEMBERSHIP.RSD". Column names are passed through exactly as
            // written, so userId keeps its lower-case first letter in the text. GetScript
            // upper-cases only the lookup name, never the definition text.
            asanaScripts.c("TEAMMEMBERSHIP.RSD", sb.ToString());


            // TEAMS.RSD
            sb = new StringBuilder();
            // Table titled Teams with seven attr elements, keyed on Id, and only GET and POST
            // blocks, so there is no MERGE or DELETE text for it. Name, Description and
            // HTMLDescrption are writable and have insert names. WorkspaceId is inserted under
            // "organization" and maps columnname "organization". UserId is a filterable, mirrored
            // column referencing Users.Id, with no columnname. The Append("  ") between info and
            // GET adds only spaces.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("   <mirorel:info title=\"Teams\" desc=\"A team is used to group related projects and people together within an organization. Each project in an organization is associated with a team.\">")
            .Append("    <attr name=\"Id\"                xs:type=\"string\" readonly=\"true\" key=\"true\"                    other:filterable=\"true\"                              other:columnname=\"gid\"                other:internalname=\"gid\"                desc=\"Globally unique ID of the team.\" />")
            .Append("    <attr name=\"Name\"              xs:type=\"string\" readonly=\"false\"                              other:insert=\"name\"                                  other:columnname=\"name\"               other:internalname=\"name\"               desc=\"The name of the team.\" />")
            .Append("    <attr name=\"Description\"       xs:type=\"string\" readonly=\"false\"                              other:insert=\"description\"                           other:columnname=\"description\"        other:internalname=\"description\"        desc=\"The description of the team.\" />")
            .Append("    <attr name=\"WorkspaceId\"       xs:type=\"string\" readonly=\"true\" references=\"Workspaces.Id\"    other:filterable=\"true\"  other:insert=\"organization\" other:columnname=\"organization\"       other:internalname=\"organization_gid\"   desc=\"The workspace or organization this team is associated with.\" />")
            .Append("    <attr name=\"HTMLDescrption\"    xs:type=\"string\" readonly=\"false\"                              other:insert=\"html_description\"                      other:columnname=\"html_description\"   other:internalname=\"html_description\"   desc=\"The description of the team with formatting as HTML.\" />")
            .Append("    <attr name=\"ResourceType\"      xs:type=\"string\" readonly=\"true\"                                                                                    other:columnname=\"resource_type\"      other:internalname=\"resource_type\"      desc=\"The resource type of this resource.\" />")
            .Append("    <attr name=\"UserId\"            xs:type=\"string\" readonly=\"true\" references=\"Users.Id\"         other:filterable=\"true\"       other:mirror=\"true\"                                                                                  desc=\"Globally unique ID of the user.\" />")
            .Append("  </mirorel:info>")
            .Append("  ")
            .Append("  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>");
            // Registered as "TEAMS.RSD". Apart from the SYS_ entries, every other table definition
            // has either a GET block alone or all four method blocks; this is the only
            // GET-plus-POST pair.
            asanaScripts.c("TEAMS.RSD", sb.ToString());


            // USERS.RSD is passed as one literal. It has six attr elements keyed on Id, all
            // readonly. WorkspaceId maps columnname "workspaces" to internalname
            // "workspaces_0_gid", and TeamId is a filterable, mirrored column referencing
            // Teams.Id. Only a GET block calling asanaadoSelect follows the info element.
            // PortfolioMembership, Portfolios, ProjectMembership, Projects, Teams, UserTaskList
            // and Workspaces reference Users.Id, and Stories references Users.Name.
            asanaScripts.c("USERS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Users\" desc=\"To view the users details\">    <attr name=\"Id\"            xs:type=\"string\"  readonly=\"true\"  key=\"true\"                  other:filterable=\"true\"   other:columnname=\"gid\"            other:internalname=\"gid\"                   desc=\"Globally unique ID of the user.\" />    <attr name=\"Name\"          xs:type=\"string\"  readonly=\"true\"                                                        other:columnname=\"name\"           other:internalname=\"name\"                  desc=\"The user`s name.\" />    <attr name=\"Email\"         xs:type=\"string\"  readonly=\"true\"                                                        other:columnname=\"email\"          other:internalname=\"email\"                 desc=\"The user`s email address.\" />    <attr name=\"ResourceType\"  xs:type=\"string\"  readonly=\"true\"                                                        other:columnname=\"resource_type\"  other:internalname=\"resource_type\"         desc=\"The resource type of this resource. \" />    <attr name=\"WorkspaceId\"   xs:type=\"string\"  readonly=\"true\"  references=\"Workspaces.Id\"  other:filterable=\"true\"   other:columnname=\"workspaces\"     other:internalname=\"workspaces_0_gid\"      desc=\"The User access in workspaces\" />    <attr name=\"TeamId\"        xs:type=\"string\"  readonly=\"true\"  references=\"Teams.Id\"       other:filterable=\"true\"   other:mirror=\"true\"               other:internalname=\"teamid\"                desc=\"Globally unique ID of the team\" />  </mirorel:info>                 <mirorel:script method=\"GET\">    <mirorel:call op=\"asanaadoSelect\">      <mirorel:push/>    </mirorel:call>  </mirorel:script></mirorel:script>");

            // USERTASKLIST.RSD is also a single literal with only a GET block. Its five attr
            // elements are keyed on Id, which references workspacemembership.UserTaskListId, the
            // same target named by the UserTaskListId pseudo column in TasksInternal. UserId and
            // workspaceId are filterable and reference Users.Id and Workspaces.Id. The tab
            // characters before each desc attribute are plain whitespace.
            asanaScripts.c("USERTASKLIST.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"UserTaskList\" desc=\"Generated schema file.\" xmlns:other=\"A user task list represents the tasks assigned to a particular user.\">    <attr name=\"Id\"            xs:type=\"string\"  readonly=\"true\"  key=\"true\"  references=\"workspacemembership.UserTaskListId\"   other:filterable=\"true\"   other:columnname=\"gid\"            other:internalname=\"gid\"            \tdesc=\"Globally unique ID of the user task list.\" />    <attr name=\"Name\"          xs:type=\"string\"  readonly=\"true\"                                                                                          other:columnname=\"name\"           other:internalname=\"name\"           \tdesc=\"The name of the user task list.\" />    <attr name=\"UserId\"        xs:type=\"string\"  readonly=\"true\"              references=\"Users.Id\"                             other:filterable=\"true\"   other:columnname=\"owner\"          other:internalname=\"owner_gid\"      \tdesc=\"The owner of the user task list\" />    <attr name=\"workspaceId\"   xs:type=\"string\"  readonly=\"true\"              references=\"Workspaces.Id\"                        other:filterable=\"true\"   other:columnname=\"workspace\"      other:internalname=\"workspace_gid\"  \tdesc=\"The workspace in which the user task list is located\" />    <attr name=\"ResourceType\"  xs:type=\"string\"  readonly=\"true\"                                                                                          other:columnname=\"resource_type\"  other:internalname=\"resource_type\"  \tdesc=\"The resource type of this resource. \" />  </mirorel:info>  <mirorel:script method=\"GET\">    <mirorel:call op=\"asanaadoSelect\">      <mirorel:push/>    </mirorel:call>  </mirorel:script></mirorel:script>");

            // WORKSPACEMEMBERSHIP.RSD
            sb = new StringBuilder();
            // Table titled WorkspaceMembership with other:postdelete="true" and ten attr elements.
            // Id, userId and WorkspaceId are keys and filterable. userId inserts as "user", and
            // WorkspaceId inserts as "workspace" and is an other:urlparam. UserTaskListId here is
            // the column that UserTaskList and TasksInternal reference as
            // workspacemembership.UserTaskListId. The closing info tag and the opening GET tag
            // share one fragment, which makes no difference once the fragments are joined. All
            // four method blocks follow.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"WorkspaceMembership\" desc=\"To Create, Delete and Query memberships in the Workspace\" other:postdelete=\"true\">")
            .Append("    <attr name=\"Id\"               xs:type=\"string\"   readonly=\"true\"  key=\"true\"  other:filterable=\"true\"   other:columnname=\"gid\"                                     other:urlparam=\"true\" other:internalname=\"gid\"                  desc=\"Globally unique ID of the membership.\" />")
            .Append("    <attr name=\"userId\"           xs:type=\"string\"   readonly=\"true\"  key=\"true\"  other:filterable=\"true\"   other:columnname=\"user.gid\"       other:insert=\"user\"                            other:internalname=\"user_gid\"             desc=\"Globally unique ID of the user.\" />")
            .Append("    <attr name=\"userName\"         xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"user.name\"                                                     other:internalname=\"user_name\"            desc=\"The user`s name.\" />")
            .Append("    <attr name=\"WorkspaceId\"      xs:type=\"string\"   readonly=\"true\"  key=\"true\"  other:filterable=\"true\"   other:columnname=\"workspace.gid\"  other:insert=\"workspace\" other:urlparam=\"true\" other:internalname=\"workspace_gid\"        desc=\"Globally unique ID of the workspace.\" />")
            .Append("    <attr name=\"WorkspaceName\"    xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"workspace.name\"                                                other:internalname=\"workspace_name\"       desc=\"The Workspace name\" />")
            .Append("    <attr name=\"IsActive\"         xs:type=\"boolean\"  readonly=\"true\"                                        other:columnname=\"is_active\"                                                     other:internalname=\"is_active\"            desc=\"Reflects if this user still a member of the workspace.\" />")
            .Append("    <attr name=\"IsAdmin\"          xs:type=\"boolean\"  readonly=\"true\"                                        other:columnname=\"is_admin\"                                                      other:internalname=\"is_admin\"             desc=\"Reflects if this user is an admin of the workspace.\" />")
            .Append("    <attr name=\"IsGuest\"          xs:type=\"boolean\"  readonly=\"true\"                                        other:columnname=\"is_guest\"                                                      other:internalname=\"is_guest\"             desc=\"Reflects if this user is a guest of the workspace.\" />")
            .Append("    <attr name=\"UserTaskListId\"   xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"user_task_list\"                                                other:internalname=\"user_task_list_gid\"   desc=\"A user task list represents the tasks assigned to a particular user.\" />")
            .Append("    <attr name=\"ResourceType\"     xs:type=\"string\"   readonly=\"true\"                                        other:columnname=\"resource_type\"                                                 other:internalname=\"resource_type\"        desc=\"The base type of this resource.\" />")
            .Append("  </mirorel:info>  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("      <mirorel:script method=\"MERGE\">")
            .Append("    <mirorel:call op=\"asanaadoUpdate\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("      <mirorel:script method=\"DELETE\">")
            .Append("    <mirorel:call op=\"asanaadoDelete\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>");
            // Registered as "WORKSPACEMEMBERSHIP.RSD". References to this table elsewhere spell
            // its title in lower case; this class never resolves references, so it never compares
            // them with this name.
            asanaScripts.c("WORKSPACEMEMBERSHIP.RSD", sb.ToString());


            // WORKSPACES.RSD
            sb = new StringBuilder();
            // Table titled Workspaces with six attr elements, keyed on Id. Name is the only
            // writable column and has an update name but no insert name. IsOrganization and
            // EmailDomains are read-only. UserId is a filterable, mirrored column referencing
            // Users.Id, with internalname "userid". All four method blocks follow.
            sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">")
            .Append("  <mirorel:info title=\"Workspaces\" desc=\"To Update and Query from Workspaces table. A workspace is the highest-level organizational unit in Asana. All projects and tasks have an associated workspace.\" >")
            .Append("    <attr name=\"Id\"               xs:type=\"string\"   readonly=\"true\"  key=\"true\"            other:filterable=\"true\" other:columnname=\"gid\"             other:urlparam=\"true\"  other:internalname=\"gid\"             desc=\"Globally unique ID of the workspace.\" />")
            .Append("    <attr name=\"Name\"             xs:type=\"string\"   readonly=\"false\"                                               other:columnname=\"name\"            other:update=\"name\"    other:internalname=\"name\"            desc=\"The name of the workspace.\" />")
            .Append("    <attr name=\"ResourceType\"     xs:type=\"string\"   readonly=\"true\"                                                other:columnname=\"resource_type\"                          other:internalname=\"resource_type\"   desc=\"The resource type of this resource.\" />")
            .Append("    <attr name=\"IsOrganization\"   xs:type=\"boolean\"  readonly=\"true\"                                                other:columnname=\"is_organization\"                        other:internalname=\"is_organization\" desc=\"Whether the workspace is an organization.\" />")
            .Append("    <attr name=\"EmailDomains\"     xs:type=\"string\"   readonly=\"true\"                                                other:columnname=\"email_domains\"                          other:internalname=\"email_domains\"   desc=\"Whether the workspace is an organization.\" />")
            .Append("    <attr name=\"UserId\"           xs:type=\"string\"   readonly=\"true\"  references=\"Users.Id\" other:filterable=\"true\" other:columnname=\"user\"           other:mirror=\"true\"     other:internalname=\"userid\"          desc=\"Globally unique ID of the user.\" />")
            .Append("  </mirorel:info>  <mirorel:script method=\"GET\">")
            .Append("    <mirorel:call op=\"asanaadoSelect\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"POST\">")
            .Append("    <mirorel:call op=\"asanaadoInsert\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"MERGE\">")
            .Append("    <mirorel:call op=\"asanaadoUpdate\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("  <mirorel:script method=\"DELETE\">")
            .Append("    <mirorel:call op=\"asanaadoDelete\">")
            .Append("      <mirorel:push/>")
            .Append("    </mirorel:call>")
            .Append("  </mirorel:script>")
            .Append("</mirorel:script>");
            // Stored under "WORKSPACES.RSD". The ".MIROREL" entries that follow are procedures. Each
            // sets operationName to its own title and hands off to asanaadoExecuteOperation, so
            // that value is how the shared operation tells the procedures apart.
            asanaScripts.c("WORKSPACES.RSD", sb.ToString());


            // ADDDEPENDENCIESTOTASK.MIROREL
            asanaScripts.c("ADDDEPENDENCIESTOTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddDependenciesToTask\"   description=\"To set of tasks as dependencies of this task, if they are not already dependencies. A task can have at most 15 dependencies.\">    <input  name= \"TaskId\"       xs:type=\"string\"  required=\"true\"  description=\"The Tasks Id to operate on.\"   />    <input  name= \"Dependencies\" xs:type=\"string\"  required=\"true\"  description=\"Task ids to add dependencies. For more than One task Id please separate with comma(,).\"   />            <output name=\"Status\"        xs:type=\"string\"                   description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"AddDependenciesToTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // ADDDEPENDENTSTOTASK.MIROREL
            asanaScripts.c("ADDDEPENDENTSTOTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddDependentsToTask\"   description=\"To Set or Unlink dependents to the task\">    <input  name= \"TaskId\"            xs:type=\"string\"  required=\"true\" description=\"The Tasks Id to operate on.\"   />    <input  name= \"DependentTaskId\"   xs:type=\"string\"  required=\"true\" description=\"Task ids to add or remove as dependents. For more than One task Id please separate with comma(,).\"   />            <output name=\"Status\"             xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"AddDependentsToTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // ADDFOLLOWERS.MIROREL
            asanaScripts.c("ADDFOLLOWERS.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddFollowers\"   description=\"To add followers to the tasks or projects\">    <input  name= \"Id\"        xs:type=\"string\"  required=\"true\"                         description=\"The Tasks Id or Project Id to operate on.\"   />    <input  name= \"User\"      xs:type=\"string\"  required=\"true\"                         description=\"Users.Id OR Users.EMail to Add.\"   />    <input  name= \"TableName\" xs:type=\"string\"  required=\"true\" values=\"projects,tasks\" description=\"To add the followers in\"           />    <output name=\"Status\"     xs:type=\"string\"                                          description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"AddFollowers\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // ADDPROJECTTOTASK.MIROREL
            asanaScripts.c("ADDPROJECTTOTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddProjectToTask\"   description=\"Add a project to a task\">    <input  name= \"TaskId\"      xs:type=\"string\"  required=\"true\" description=\"The Tasks Id to operate on.\"   />    <input  name= \"ProjectId\"   xs:type=\"string\"  required=\"true\" description=\"The project Id to add the task\"   />    <input  name= \"SectionId\"   xs:type=\"String\"                  description=\"A section Id in the project to insert the task into. The task will be inserted at the bottom of the section.\"           />    <input  name= \"AddAfter\"    xs:type=\"String\"                  description=\"A task Id in the project to insert the task after, or null to insert at the beginning of the list.\"           />    <input  name= \"AddBefore\"   xs:type=\"String\"                  description=\"A task Id in the project to insert the task before, or null to insert at the end of the list.\"           />            <output name=\"Status\"       xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"AddProjectToTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // ADDTAGSTOTASK.MIROREL
            asanaScripts.c("ADDTAGSTOTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddTagsToTask\"   description=\"To Set or Unlink dependents to the task\">    <input  name= \"TaskId\"  xs:type=\"string\"  required=\"true\" description=\"The Tasks Id to operate on.\"   />    <input  name= \"TagId\"   xs:type=\"string\"  required=\"true\" description=\"Tags Id to add  in the task\"   />                <output name=\"Status\"   xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"AddTagsToTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // ADDTASKTOSECTION.MIROREL
            asanaScripts.c("ADDTASKTOSECTION.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"AddTaskToSection\"   description=\"Add a task to a specific, existing section. This will remove the task from other sections of the project.\">    <input  name= \"SectionId\" xs:type=\"String\"  required=\"true\" description=\"A section Id in the project to move the task into.\"           />    <input  name= \"TaskId\"    xs:type=\"string\"  required=\"true\" description=\"The task Id to add to this section.\"   />    <input  name= \"AddAfter\"  xs:type=\"String\"                  description=\"An existing task id within this section before which the added task should be inserted. Cannot be provided together with insert_after.\"           />    <input  name= \"AddBefore\" xs:type=\"String\"                  description=\"An existing task id within this section after which the added task should be inserted. Cannot be provided together with insert_before.\" />       <output name=\"Status\"     xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"AddTaskToSection\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // DOWNLOADATTACHMENT.MIROREL
            asanaScripts.c("DOWNLOADATTACHMENT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"DownloadAttachment\" description=\"To Download an Attachment.\">     <input   name=\"AttachmentId\"       xs:type=\"string\"   description=\"Attachment Id to download\"                                                                       />     <input   name=\"TaskId\"             xs:type=\"string\"   description=\"Task Id to download all the attachments in the Task\"                                             />     <input   name=\"DownloadLocation\"   xs:type=\"String\"   description=\"Download location\"                                                                               />     <input   name=\"Encoding\"           xs:type=\"String\"   description=\"The FileData input encoding type.\"                     values=\"NONE,BASE64\"   default=\"BASE64\"   />         <output  name=\"Status\"             xs:type=\"string\"   description=\"The status of the operation\"                                                                     />     <output  name=\"FileData\"           xs:type=\"string\"   description=\"The file data output.\"                                                                           />   </mirorel:info>   <mirorel:set attr=\"operationName\" value=\"DownloadAttachment\" />   <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">     <mirorel:push item=\"toout\" />   </mirorel:call> </mirorel:script>");


            // DUPLICATEPROJECT.MIROREL
            asanaScripts.c("DUPLICATEPROJECT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"DuplicateProject\"  description=\"To create a duplicate copy of the project\">      <input  name= \"ProjectId\"         xs:type=\"string\"  required=\"true\"   description=\"Globally unique identifier for the project.\"   />    <input  name= \"NewProjectName\"    xs:type=\"string\"  required=\"true\"   description=\"The name of the new project.\"   />    <input  name= \"Include\"           xs:type=\"String\"  required=\"true\"   description=\"The fields that will be duplicated to the new task. The accepted values are members, notes, task_notes, task_assignee, task_subtasks, task_attachments, task_dates, task_dependencies, task_followers, task_tags, task_projects. For more than One values please separate with comma(,)\"  />    <input  name= \"TeamId\"            xs:type=\"String\"                    description=\"Sets the team of the new project. If team is not defined, the new project will be in the same team as the the original project.\"  />    <input  name= \"DueOn\"             xs:type=\"date\"                      description=\"Sets the last due date in the duplicated project to the given date. The rest of the due dates will be offset by the same amount as the due dates in the original project. This takes a date with format YYYY-MM-DD.\"  />    <input  name= \"StartOn\"           xs:type=\"date\"                      description=\"Sets the first start date in the duplicated project to the given date. The rest of the start dates will be offset by the same amount as the start dates in the original project. This takes a date with format YYYY-MM-DD.\"  />    <input  name= \"SkipWeekends\"      xs:type=\"boolean\"                   description=\"Determines if the auto-shifted dates should skip weekends.\"  />    <output name=\"Status\"             xs:type=\"string\"                    description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"DuplicateProject\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // DUPLICATETASK.MIROREL
            asanaScripts.c("DUPLICATETASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"DuplicateTask\"   description=\"To Set or Unlink dependencies to the task\">    <input  name= \"TaskId\"            xs:type=\"string\"  required=\"true\"   description=\"The Task Id to operate on.\"   />    <input  name= \"NewTaskName\"       xs:type=\"string\"  required=\"true\"   description=\"The name of the new task.\"   />    <input  name= \"Include\"           xs:type=\"String\"  required=\"true\"   description=\"The fields that will be duplicated to the new task. The accepted values are notes,assignee,subtasks,attachments,tags,followers,projects,dates,dependencies,parent.  For more than One values please separate with comma(,)\"  />            <output name=\"Status\"             xs:type=\"string\"  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"DuplicateTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // GETOAUTHACCESSTOKEN.MIROREL
            asanaScripts.c("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"GetOAuthAccessToken\" description=\"Gets an authentication token from Asana.\">    <input  name=\"AuthMode\"           description=\"The type of authentication mode to use. Select App for getting authentication tokens via a desktop app. Select Web for getting authentication tokens via a Web app.\"       values=\"APP,WEB\"       default=\"APP\"/>    <input  name=\"CallbackUrl\"        description=\"The URL the user will be redirected to after authorizing your application. This value must match the Redirect URL you have specified in the Asana app settings. Only needed when the Authmode parameter is Web.\"/>    <input  name=\"Verifier\"           description=\"The verifier returned from Asana after the user has authorized your app to have access to their data. This value will be returned as a parameter to the callback URL.\"/>    <input  name=\"State\"              description=\"Encodes state of the app, which will be returned verbatim in the response and can be used to match the response up to a given request.\"/>\t    <output name=\"OAuthAccessToken\"   description=\"The access token used for communication with Asana.\"/>    <output name=\"OAuthRefreshToken\"  description=\"The OAuth refresh token. This is the same as the access token in the case of Asana.\" />    <output name=\"ExpiresIn\"          description='The remaining lifetime on the access token. A -1 denotes that it will not expire.'/>      </mirorel:info>  <mirorel:set attr=\"operationName\" value=\"GetOAuthAccessToken\" />  <mirorel:push op=\"asanaadoExecuteOperation\" /></mirorel:script>");


            // GETOAUTHAUTHORIZATIONURL.MIROREL
            asanaScripts.c("GETOAUTHAUTHORIZATIONURL.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Gets the authorization URL that must be opened separately by the user to grant access to your application. Only needed when developing Web apps. You will request the OAuthAccessToken from this URL.\">        <input name=\"CallbackUrl\" description=\"The URL the user will be redirected to after authorizing your application. This value must match the Redirect URL in the Asana app settings.\"/>    <input name=\"State\"       description=\"Encodes state of the app, which will be returned verbatim in the response and can be used to match the response up to a given request.\"/>    <output name=\"URL\"        description=\"The authorization URL, entered into a Web browser to obtain the verifier token and authorize your app.\"/>    </mirorel:info>  <mirorel:set attr=\"operationName\" value=\"GetOAuthAuthorizationURL\" />  <mirorel:push op=\"asanaadoExecuteOperation\" /></mirorel:script>");


            // MOVESECTIONSINPROJECT.MIROREL
            asanaScripts.c("MOVESECTIONSINPROJECT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"MoveSectionsinProject\"   description=\"To reorder the section in the project\">    <input  name= \"ProjectId\"     xs:type=\"string\"  required=\"true\" description=\"The project in which to reorder the given section.\"   />    <input  name= \"SectionId\"     xs:type=\"string\"  required=\"true\" description=\"The section to reorder.\"   />    <input  name= \"BeforeSection\" xs:type=\"string\"                  description=\"Insert the given section immediately before the section specified by this parameter.\"           />    <input  name= \"AfterSection\"  xs:type=\"string\"                  description=\"Insert the given section immediately after the section specified by this parameter.\"           />    <output name=\"Status\"         xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"MoveSectionsinProject\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script> ");


            // REFRESHOAUTHACCESSTOKEN.MIROREL
            asanaScripts.c("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Refreshes the OAuth access token used for authentication with Asana.\">      <input  name=\"OAuthRefreshToken\"    desc=\"Set this to the token value that expired.\" required=\"true\" />        <output name=\"OAuthAccessToken\"     desc='The authentication token returned from Asana. This can be used in subsequent calls to other operations for this particular service.'/>    <output name=\"OAuthRefreshToken\"    desc='This is the same as the access token.' />    <output name=\"ExpiresIn\"            desc='The remaining lifetime on the access token.'/>    </mirorel:info><mirorel:set attr=\"operationName\"           value=\"RefreshOAuthAccessToken\" /><mirorel:push op=\"asanaadoExecuteOperation\" /></mirorel:script>");


            // REMOVEDEPENDENCIESFROMTASK.MIROREL
            asanaScripts.c("REMOVEDEPENDENCIESFROMTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RemoveDependenciesFromTask\"   description=\"To Set or Unlink dependencies to the task\">    <input  name= \"TaskId\"            xs:type=\"string\"  required=\"true\"                                               description=\"The Tasks Id to operate on.\"   />    <input  name= \"DependentTaskId\"   xs:type=\"string\"  required=\"true\"                                               description=\"Task ids to add or remove as dependents. For more than One task Id please separate with comma(,).\"   />            <output name=\"Status\"             xs:type=\"string\"  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"RemoveDependenciesFromTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // REMOVEDEPENDENTSFROMTASK.MIROREL
            asanaScripts.c("REMOVEDEPENDENTSFROMTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RemoveDependentsFromTask\"   description=\"To Set or Unlink dependents to the task\">    <input  name= \"TaskId\"            xs:type=\"string\"  required=\"true\"       description=\"The Tasks Id to operate on.\"   />    <input  name= \"DependentTaskId\"   xs:type=\"string\"  required=\"true\"       description=\"Task ids to add or remove as dependents. For more than One task Id please separate with comma(,).\"   />            <output name=\"Status\"             xs:type=\"string\"                        description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"RemoveDependentsFromTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // REMOVEFOLLOWERS.MIROREL
            asanaScripts.c("REMOVEFOLLOWERS.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RemoveFollowers\"   description=\"To remove followers from the tasks or projects\">    <input  name= \"Id\"        xs:type=\"string\"  required=\"true\"                         description=\"The Tasks Id or Project Id to operate on.\"   />    <input  name= \"User\"      xs:type=\"string\"  required=\"true\"                         description=\"Users.Id OR Users.EMail to remove.\"   />    <input  name= \"TableName\" xs:type=\"string\"  required=\"true\" values=\"projects,tasks\" description=\"To remove the followers in\"           />    <output name=\"Status\"     xs:type=\"string\"                                          description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"RemoveFollowers\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // REMOVEPROJECTSFROMTASK.MIROREL
            asanaScripts.c("REMOVEPROJECTSFROMTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RemoveProjectsFromTask\"   description=\"Remove a project from a task\">    <input  name= \"TaskId\"    xs:type=\"string\"  required=\"true\" description=\"The Tasks Id to operate on.\"   />    <input  name= \"ProjectId\" xs:type=\"string\"  required=\"true\" description=\"The project Id to add or remove the task to.\"   />            <output name=\"Status\"     xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"RemoveProjectsFromTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // REMOVETAGSFROMTASK.MIROREL
            asanaScripts.c("REMOVETAGSFROMTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RemoveTagsFromTask\"   description=\"To Set or Unlink dependents to the task\">    <input  name= \"TaskId\"  xs:type=\"string\"  required=\"true\" description=\"The Tasks Id to operate on.\"   />    <input  name= \"TagId\"   xs:type=\"string\"  required=\"true\" description=\"Tags Id to remove from the task\"   />            <output name=\"Status\"   xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"RemoveTagsFromTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // SETPARENTOFTASK.MIROREL
            asanaScripts.c("SETPARENTOFTASK.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SetParentofTask\"   description=\"To Set the parent of a task\">    <input  name= \"TaskId\"        xs:type=\"string\"  required=\"true\" description=\"The TaskId to update\"   />    <input  name= \"ParentTaskId\"  xs:type=\"string\"  required=\"true\" description=\"The new parent of the task, or null for no parent..\"   />    <input  name= \"AddBefore\"     xs:type=\"string\"                  description=\"A subtask of the parent to insert the task after, or null to insert at the beginning of the list.\"           />    <input  name= \"AddAfter\"      xs:type=\"string\"                  description=\"A subtask of the parent to insert the task before, or null to insert at the end of the list.\"           />    <output name=\"Status\"         xs:type=\"string\"                  description=\"The status of the operation\" />  </mirorel:info>    <mirorel:set attr=\"operationName\"   value=\"SetParentofTask\" />  <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\"/>  </mirorel:call></mirorel:script>");


            // UPLOADATTACHMENT.MIROREL
            asanaScripts.c("UPLOADATTACHMENT.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"UploadAttachment\" description=\"Uploads an Attachment to &service;.\">     <input   name=\"TaskId\"         xs:type=\"string\"   required=\"true\"    description=\"Specify Task Id to upload the attachment.\"                                                                                         />     <input   name=\"FilePath\"       xs:type=\"string\"   required=\"false\"   description=\"Specify the location of the attachment to upload.\"                                                                                 />     <input   name=\"Name\"           xs:type=\"string\"   required=\"false\"   description=\"The title for the Attachment, including the extension. This value will be used, if Content is not null.\"                           />     <input   name=\"Content\"                           required=\"false\"   description=\"The content as InputStream to be uploaded when LocalFilePath or FolderPath is not specified.\"                 streaminput=\"true\"   />     <output  name=\"AttachmentId\"   xs:type=\"string\"                      description=\"Globally unique ID of the attachment.\"                                                                                             />     <output  name=\"FileName\"       xs:type=\"string\"                      description=\"The name of the file.\"                                                                                                             />     <output  name=\"Status\"         xs:type=\"string\"                      description=\"The status of the operation.\"                                                                                                      />   </mirorel:info>   <mirorel:set attr=\"operationName\" value=\"UploadAttachment\" />   <mirorel:call op=\"asanaadoExecuteOperation\" out=\"toout\">     <mirorel:push item=\"toout\" />   </mirorel:call> </mirorel:script>");


            // SYS_ACTIVATELICENSE.MIROREL
            asanaScripts.c("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");


            // SYS_CLEARMETADATACACHE.MIROREL
            asanaScripts.c("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");


            // SYS_INSTALLTRIALLICENSE.MIROREL
            asanaScripts.c("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");


            // SYS_EXTENSIONCOLUMNS.RSD
            asanaScripts.c("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");

        }

        /// <summary>
        /// Looks up a definition in this instance's scripts map only. Null or empty names skip the
        /// lookup and return null, as do names that ContainsKey does not report, so callers must
        /// treat null as "not found". The name is upper-cased with the invariant culture first:
        /// "tags.rsd", "Tags.Rsd" and "TAGS.RSD" all become "TAGS.RSD". The suffix is part of the
        /// name, so "Tags" becomes "TAGS", which matches none of the names given in the static
        /// constructor.
        /// </summary>
        public string GetScript(string name)
        {
            // res starts as null, so every path that does not reach xh returns null through the
            // single return at the end.
            string res = null;

            // string.IsNullOrEmpty catches both null, on which ToUpperInvariant would throw
            // NullReferenceException, and "", before any call on the map. A whitespace-only name
            // such as "  " passes this check and is looked up after upper-casing.
            if (!string.IsNullOrEmpty(name))
            {
                // ToUpperInvariant gives the same result whatever the current culture, so 'i'
                // becomes 'I' even under a Turkish culture; for example, "attachments.rsd" becomes
                // "ATTACHMENTS.RSD". The names given in the static constructor are already upper
                // case, so this step is what lets mixed-case requests reach them.
                string key = name.ToUpperInvariant();
                // ContainsKey is checked first, and xh is called only when it reports true. xh is
                // therefore never reached for a name ContainsKey rejects, and res keeps null in
                // that case.
                if (scripts.ContainsKey(key))
                    res = scripts.xh(key);
            }

            // Returns the value xh gave, or null when the name was null or empty or was not
            // reported by ContainsKey.
            return res;
        }

        /// <summary>
        /// Answers through GetScript rather than calling ContainsKey directly, so it gets the same
        /// null/empty guard and invariant upper-casing. Contains(null) and Contains("") are false,
        /// and on the catalog from GetDefault, Contains("projects.rsd") finds the "PROJECTS.RSD"
        /// entry. Because it tests the returned text against null, a name whose lookup yields null
        /// also counts as absent.
        /// </summary>
        public bool Contains(string name)
        {
            // The whole definition text is fetched just to be compared with null. A caller that
            // needs the text as well can call GetScript once and test its result, rather than
            // calling Contains and then GetScript.
            bool res = GetScript( name ) != null;
            return res;
        }

        /// <summary>
        /// Copies what the KeyWalker from scripts.q() yields into a new array. The array length is
        /// taken from scripts.A() before the walk. The loop writes one slot per true result of
        /// Gk(), starting at index 0, and each value from GT() is cast to string. If GT() returns
        /// an object that is not a string, the cast throws InvalidCastException. This method does
        /// not change the case of the values or their order.
        /// </summary>
        public string[] GetNames()
        {
            // keys is obtained before the array is sized. The loop below advances it with Gk() and
            // reads the current value with GT().
            KeyWalker keys = scripts.q();
            // The array is allocated once from scripts.A(); the loop never resizes it.
            string[] arr = new string[scripts.A()];
            // i counts the slots already written. After the loop it equals the number of Gk()
            // calls that returned true: three true results write arr[0], arr[1] and arr[2] and
            // leave i at 3.
            int i = 0;
            // Gk() is called before every read, so GT() is read only after Gk() has returned true.
            // The loop stops at the first false.
            while ( keys.Gk())
                arr[i++] = (string)keys.GT();
            // The array is returned as filled, and any slot the loop did not reach keeps its
            // default null.
            return arr;
        }

        /// <summary>
        /// Shortcut for ForService("Asana"). Each call builds a new ScriptCatalog. For this name,
        /// ForService finds the "ASANA" key passed to catalogs.c in the static constructor, so the
        /// result uses that inner map, not the fresh map from the field initializer.
        /// </summary>
        public static ScriptCatalog GetDefault()
        {
            // The literal must upper-case to the key used in the static constructor. Both places
            // call ToUpper on "Asana", so both produce "ASANA".
            ScriptCatalog res = ForService("Asana");
            return res;
        }

        /// <summary>
        /// Creates a new catalog for a service name and chooses its scripts map by looking up the
        /// upper-cased name in catalogs, so "asana" and "ASANA" both look for "ASANA". A null
        /// service throws NullReferenceException at ToUpper before any instance is created. A name
        /// with no entry still yields a usable instance that keeps the fresh map from the scripts
        /// field initializer. The return value alone does not show which case happened, so callers
        /// can check a known name with Contains.
        /// </summary>
        public static ScriptCatalog ForService(string service)
        {
            // ToUpper uses the current culture, whereas GetScript uses ToUpperInvariant. For
            // "Asana" both give "ASANA", and the static constructor applies the same ToUpper to
            // the same literal.
            string k = service.ToUpper();
            // The instance is created before the lookup, so the unknown-service path can return it
            // unchanged, still holding the map its field initializer made.
            ScriptCatalog catalog = new ScriptCatalog();
            // ContainsKey guards the xh call, as in GetScript. When the key is absent, the
            // initializer's map stays in place.
            if (catalogs.ContainsKey(k))
                catalog.scripts = catalogs.xh(k);
            // Never returns null for a non-null service, because the instance is created
            // unconditionally before the lookup.
            return catalog;
        }

    }

}
