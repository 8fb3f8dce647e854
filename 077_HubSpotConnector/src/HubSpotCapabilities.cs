/*
 * Reports which bulk operations a table accepts, chosen from the schema and table name.
 * HubSpotFactory registers this class as the customized capabilities type.
 */
namespace HubSpotConnector {
    internal class HubSpotCapabilities : CapabilitiesProvider {
        public string[] GetBulkOperations(string catalog, string schema, string table) {
            // The schema "HubSpot" gets no bulk operations for any table.
            if (StringHelper.oE(schema, "HubSpot")) {
                return new string[0];
            }
            // Tables matched by StringHelper.bY against HubSpotQueries.N, or by StringHelper.bq
            // against "__c", get all four bulk kinds.
            if (StringHelper.bY(HubSpotQueries.N, table, true) || StringHelper.bq(table, "__c", true)) {
                return new string[] { "BULK_INSERT", "BULK_DELETE", "BULK_UPDATE", "BULK_UPSERT" };
            }
            if (StringHelper.bq(table, "Properties", true)) {
                return new string[] { "BULK_INSERT", "BULK_DELETE" };
            }
            if (StringHelper.oE(table, "ListMemberships")) {
                return new string[] { "BULK_INSERT", "BULK_DELETE" };
            }
            // For association tables the schema decides: HubSpotV3 allows insert only, HubSpotV4
            // allows insert and delete, and any other schema falls through to an empty array.
            if (StringHelper.bq(table, "Associations", true)) {
                if (StringHelper.oE(schema, "HubSpotV3")) {
                    return new string[] { "BULK_INSERT" };
                }
                if (StringHelper.oE(schema, "HubSpotV4")) {
                    return new string[] { "BULK_INSERT", "BULK_DELETE" };
                }
            }
            return new string[0];
        }
        public HubSpotCapabilities() {
        }
    }
}
