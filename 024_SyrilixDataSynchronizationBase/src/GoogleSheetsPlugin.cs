/*
 * On any event that carries the Google Sheets data adapter, sets that adapter's batch size to 1,
 * so each row update is sent in its own batch.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal class GoogleSheetsPlugin : IAdoProviderPlugin
    {
        private const string CDATA_GOOGLE_SHEETS_PROVIDER_NAME = "System.Data.CData.GoogleSheets.GoogleSheetsDataAdapter";

        public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            if (pluginEvent.ProviderId == CDATA_GOOGLE_SHEETS_PROVIDER_NAME && pluginEvent.Adapter != null)
            {
                pluginEvent.Adapter.UpdateBatchSize = 1;
            }
            return new AdoPluginResult();
        }
    }
}
