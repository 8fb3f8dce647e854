/*
 * Registers, per lower-case table name, the ordered columns whose criteria values may split one
 * query into several. QueryRewriterBase calls ConfigureTables for every SELECT and clears the map
 * afterwards.
 */
using EvdeFen.Sql;

namespace AnalyticsConnector
{
    internal class AnalyticsQueryRewriter : QueryRewriterBase
    {
        public override void ConfigureTables()
        {
            // Keys are lower case because the base class lowercases the table name before looking
            // it up. Traffic's three columns are tried in this order, and the first one that
            // yields values decides the split.
            TableColumns.t("traffic", new string[]
            {
                "Dimensions",
                "Segments",
                "Profile"
            });
            // useractivity splits only on ClientId; every other table listed splits only on
            // Profile.
            TableColumns.t("useractivity", new string[]
            {
                "ClientId"
            });
            TableColumns.t("adsense", new string[]
            {
                "Profile"
            });
            TableColumns.t("adwords", new string[]
            {
                "Profile"
            });
            TableColumns.t("ecommerce", new string[]
            {
                "Profile"
            });
            TableColumns.t("events", new string[]
            {
                "Profile"
            });
            TableColumns.t("global_access_object", new string[]
            {
                "Profile"
            });
            TableColumns.t("goalcompletions", new string[]
            {
                "Profile"
            });
            TableColumns.t("sitecontent", new string[]
            {
                "Profile"
            });
            TableColumns.t("sitesearch", new string[]
            {
                "Profile"
            });
            TableColumns.t("sitespeed", new string[]
            {
                "Profile"
            });
        }
    }
} // namespace AnalyticsConnector
