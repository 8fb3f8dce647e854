/*
 * Lists the CRM modules as tables. Execute posts a get_available_modules request, and each entry
 * under json/modules reaches HandleResponse. HandleResponse writes one table row with the module
 * key as Id and as moduleName, which ModuleFieldReader later reads back. The table name is the
 * module label when display names are on and the label is unused; otherwise it is the module key.
 */
using EvdeFen.Sql;
using System;
using System.Linq;

namespace SuiteCrmConnector
{
    // Module listing request and response modeling
    internal class ModuleListLoader : SuiteCrmOperation, IOperation, IRecordHandler
    {
        #region Interface members
        // Appended to schema url query
        public string GetText()
        {
            string what = null;
            return what;
        }

        // Create the modules request
        public void Execute(ImportRequest request)
        {
            // No request is sent when the GF check on the request fails.
            bool IS = ConnectionHelper.GF(request);
            if (!IS)
            {
                return;
            }
            this.Initialize(request, false);
            requestBuilder.mf(new ApiParameter("method", "get_available_modules", !ApiParameter.DefaultFourth, ApiParameter.DefaultThird, ApiParameter.DefaultSecond, !ApiParameter.DefaultFirst, ApiParameter.DefaultFifth).Serialize() + "&");
            // support getting the module labels for labeling purposes

            this.useDisplayNames = StringUtil.lM(connection.GetConnectionProperty("usedisplaynames"), true);
            // Append the request parameters from the connection properties
            requestBuilder.mf(CreateRestParameters().Serialize());

            requestSettings.dK("postdata", requestBuilder.ToString());
            requestSettings.dK("url", endpointUrl);
            // One record per entry under json/modules
            requestSettings.dK("repeatElementXpath", "/json/modules");
            // Read before the request is sent, because HandleResponse stamps every table row with
            // these values.
            catalogName = connection.GetCatalogName();
            schemaName = connection.GetSchemaName();
            request.Td(new RestPostExecutor(), requestSettings, this);
        }

        // Writes one table for each module in the response
        public void HandleResponse(ListRecord record)
        {
            string tolayer = record.KN("module_key");
            string d_visiblename = record.KN("module_label");
            // Example: a second module labelled Accounts finds that label already in tableNames,
            // so it falls back to its module key. A record where sk flags either the key or the
            // label is dropped.
            bool useLabel = this.useDisplayNames && !StringUtil.sk(d_visiblename) && !tableNames.Contains(d_visiblename);
            if (!useLabel)
            {
                bool hasNames = !StringUtil.sk(tolayer) && !StringUtil.sk(d_visiblename);
                if (!hasNames)
                {
                    return;
                }
                d_visiblename = tolayer;
            }
            // Modules for which IsModuleSupported returns true are neither written nor added to
            // tableNames.
            bool y = this.IsModuleSupported(tolayer);
            if (!y)
            {
                tableNames.Add(d_visiblename);
                executionContext.ij("TableName", d_visiblename);
                executionContext.ij("Id", tolayer);
                executionContext.ij("BaseCatalogName", catalogName);
                executionContext.ij("BaseSchemaName", schemaName);
                executionContext.ij("TableType", "TABLE");
                executionContext.ij("moduleName", tolayer);
                executionContext.Ke();
            }
        }

        private string catalogName;
        private string schemaName;
        private bool useDisplayNames = true;
        // Table names already in use
        private StringList<string> tableNames = new StringList<string>();

        #endregion
    }
}
