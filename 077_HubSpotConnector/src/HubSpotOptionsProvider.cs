/*
 * Builds three option sets and passes each one to t with a name: hubspot, hubspotv3 and hubspotv4.
 * Each set starts from HubSpotFactory.ApplyCommonOptions and then gets its own date formats, query
 * evaluation class and normalization options. The legacy and V3 sets also carry replication
 * time-check columns, written as Table=column entries. The V4 set has none. GetDefaultSchema reads
 * the connection's schema property.
 */
namespace HubSpotConnector {
    internal class HubSpotOptionsProvider : ProviderOptionsBase {
        public override void Initialize() {
            EvdeFen.Sql.DbOptionBuilder legacyOptions = new EvdeFen.Sql.DbOptionBuilder();
            HubSpotFactory.ApplyCommonOptions(legacyOptions);
            // Only the legacy set lists ExtraUrlParameters as an extra connection property.
            legacyOptions.Config(EvdeFen.Sql.DbOptions.ExtraConnectionProperties, new string[] { "ExtraUrlParameters" });
            // Legacy dates accept three formats, while V3 and V4 use one format, yyyy-MM-dd
            // HH:mm:ss.
            legacyOptions.Config(EvdeFen.Sql.DbOptions.DateTimeFormats, new string[] { "UNIXMILIS", "TICKS", "dd/MM/yyyy" });
            // ExpandAsteriskColumn and CustomizedCapabilities repeat values that
            // ApplyCommonOptions has already set.
            legacyOptions.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
            legacyOptions.Config(EvdeFen.Sql.DbOptions.CustomizedCapabilities, typeof(HubSpotCapabilities));
            // Each set names its own query evaluation class: HubSpotSqlFilter here,
            // HubSpotQueryRewriter for V3 and ObjectAssociationQuery for V4.
            legacyOptions.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(HubSpotSqlFilter));
            // Dynamic schema tables are listed only in the legacy set.
            legacyOptions.Config(EvdeFen.Sql.DbOptions.DynamicSchemaTables, new string[] { "Companies", "Engagements", "Deals" });
            legacyOptions.Config(EvdeFen.Sql.DbOptions.ReplicationTimeCheckColumns, GetLegacyReplicationColumns());
            legacyOptions.Config(EvdeFen.Sql.DbOptions.HiddenSchemaFiles, new string[] { "CreateSchema.MIROREL" });
            // The legacy set keeps the default normalizations, while V3 and V4 add CombineCriteria
            // and ReplaceOrLogicalOperatorWithInClause to them.
            legacyOptions.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
            this.t("hubspot", legacyOptions);
            EvdeFen.Sql.DbOptionBuilder v3Options = new EvdeFen.Sql.DbOptionBuilder();
            HubSpotFactory.ApplyCommonOptions(v3Options);
            // V3 and V4 both set PseudoColumns to an empty array.
            v3Options.Config(EvdeFen.Sql.DbOptions.PseudoColumns, new string[0]);
            v3Options.Config(EvdeFen.Sql.DbOptions.DateTimeFormats, new string[] { "yyyy-MM-dd HH:mm:ss" });
            v3Options.Config(EvdeFen.Sql.DbOptions.CustomizedCapabilities, typeof(HubSpotCapabilities));
            v3Options.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
            v3Options.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(HubSpotQueryRewriter));
            // IgnoreIntervalsOnInitialReplicate is set, to null, only in the V3 set.
            v3Options.Config(EvdeFen.Sql.DbOptions.IgnoreIntervalsOnInitialReplicate, null);
            v3Options.Config(EvdeFen.Sql.DbOptions.ReplicationTimeCheckColumns, GetV3ReplicationColumns());
            v3Options.Config(EvdeFen.Sql.DbOptions.HiddenSchemaFiles, new string[] { "CreateSchema.MIROREL" });
            v3Options.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations("+CombineCriteria,+ReplaceOrLogicalOperatorWithInClause"));
            this.t("hubspotv3", v3Options);
            // The V4 set configures no replication columns and no hidden schema files.
            EvdeFen.Sql.DbOptionBuilder v4Options = new EvdeFen.Sql.DbOptionBuilder();
            HubSpotFactory.ApplyCommonOptions(v4Options);
            v4Options.Config(EvdeFen.Sql.DbOptions.PseudoColumns, new string[0]);
            v4Options.Config(EvdeFen.Sql.DbOptions.DateTimeFormats, new string[] { "yyyy-MM-dd HH:mm:ss" });
            v4Options.Config(EvdeFen.Sql.DbOptions.CustomizedCapabilities, typeof(HubSpotCapabilities));
            v4Options.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
            v4Options.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(ObjectAssociationQuery));
            v4Options.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations("+CombineCriteria,+ReplaceOrLogicalOperatorWithInClause"));
            this.t("hubspotv4", v4Options);
        }
        /// <summary>
        /// Each entry is a table name, "=", then one column name or several separated by
        /// semicolons. For example, Companies lists "Last Modified Date", "Last_Modified_Date" and
        /// "hs_lastmodifieddate", while Contacts ends in "lastmodifieddate" without the hs_ prefix.
        /// </summary>
        private string[] GetLegacyReplicationColumns() {
            return new string[] {
                "BlogAuthors=UpdatedAt",
                "BlogPosts=UpdatedAt",
                "BlogTopics=CreatedAt",
                "Blogs=CreatedAt",
                "Comments=CreatedAt",
                "Companies=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "CompanyPropertiesHistory=Timestamp",
                "ContactFormSubmissions=Timestamp",
                "ContactIdentityProfiles=SavedAt",
                "ContactPropertiesHistory=Timestamp",
                "ContactStatistics=LastNewContactAt",
                "Contacts=Last Modified Date;Last_Modified_Date;lastmodifieddate",
                "DealPropertiesHistory=Timestamp",
                "DealStages=StageCreated",
                "Deals=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Domains=CreatedAt",
                "EmailCampaignEvents=CreatedAt",
                "EmailCampaigns=LastUpdatedTime",
                "EngagementScheduledTasks=Timestamp",
                "Engagements=UpdatedAt",
                "Files=CreatedAt",
                "Folders=CreatedAt",
                "FormSubmissions=SubmittedAt",
                "Forms=UpdatedAt",
                "MarketingEmails=Updated",
                "Pages=UpdatedAt",
                "SocialMediaChannels=UpdatedAt",
                "SocialMediaMessages=TriggerAt",
                "Templates=UpdatedAt",
                "Tickets=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "UrlMappings=UpdatedAt",
                "Workflows=UpdatedAt"
            };
        }
        /// <summary>
        /// Uses the same format as the legacy list. It adds tables such as Leads, LineItems, Orders
        /// and the Engagements* kinds. Some entries pair UpdatedAt with a lowercase updatedAt or a
        /// dotted path such as properties.updatedAt.
        /// </summary>
        private string[] GetV3ReplicationColumns() {
            return new string[] {
                "Companies=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Contacts=Last Modified Date;Last_Modified_Date;lastmodifieddate",
                "CustomObjectProperties=UpdatedAt;properties.updatedAt",
                "CustomObjects=UpdatedAt;updatedAt",
                "DealPipelineStages=UpdatedAt;updatedAt",
                "DealPipelines=UpdatedAt;updatedAt",
                "Deals=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Leads=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "EngagementsCalls=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "EngagementsEmails=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "EngagementsMeetings=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "EngagementsNotes=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "EngagementsTasks=Last modified at;Last_modified_at;hs_lastmodifieddate",
                "FeedbackSubmissions=UpdatedAt;updatedAt",
                "Forms=UpdatedAt;updatedAt",
                "LineItems=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Owners=UpdatedAt",
                "Products=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Orders=Object last modified date/time;Object_last_modified_date_time;hs_lastmodifieddate",
                "Quotes=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "TicketPipelineStages=UpdatedAt;updatedAt",
                "TicketPipelines=UpdatedAt;updatedAt",
                "Tickets=Last modified date;Last_modified_date;hs_lastmodifieddate",
                "WebAnalytics=OccurredAt",
                "Files=UpdatedAt",
                "Folders=UpdatedAt"
            };
        }
        /// <summary>
        /// The schema property goes through StringHelper.ov with "HubspotV3" and then through
        /// StringHelper.js; note the casing differs from the "HubSpotV3" text used in
        /// HubSpotFactory.
        /// </summary>
        protected internal override string GetDefaultSchema() {
            return StringHelper.js(StringHelper.ov(GetDataConnection().GetConnectionProperty("schema"), "HubspotV3"));
        }
        public HubSpotOptionsProvider() {
        }
    }
}
