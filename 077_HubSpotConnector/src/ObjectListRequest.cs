/*
 * Sets the GET URL used to list tables: the CustomObjects endpoint when IncludeCustomTables
 * (default true) is on, otherwise a Contacts request limited to one row that asks only for the id
 * property.
 */
using StatementType = EvdeFen.Sql.StatementType;
using System.Data;
using System.Data.Common;
using System.Transactions;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal class ObjectListRequest : rNI
    {
        public override void BuildEndpointUrl()
        {
            ((ConnectorBase)this).K = "GET";
            if (((ConnectorBase)this).n.GO("IncludeCustomTables", true))
            {
                this.dgx = HubSpotQueries.t("CustomObjects", null, StatementType.SELECT, ((ConnectorBase)this).n.GetSchemaName());
            }
            else
            {
                this.dgx = HubSpotQueries.t("Contacts", new string[] { "other:objectType", "contacts" }, StatementType.SELECT, ((ConnectorBase)this).n.GetSchemaName()) + "?limit=1" + "&properties=id";
            }
        }
    }
}
