/*
 * For connections of the named SharePoint provider, sets the AutoRenamingDefault option in the
 * connection string from the connection file version. The option is true unless the version parses
 * as a number above 1.4. Events for other providers, or events with no connection or a blank
 * version, leave the connection untouched.
 */
using System.Globalization;

namespace Syrilix.Data.Synchronization.Base
{
    internal class SharePointProviderPlugin : IAdoProviderPlugin
    {
        private const string SHAREPOINT_PROVIDER_NAME = "Syrilix.SharePoint.Provider";
        private const string AUTO_RENAMING_DEFAULT_PARAMETER = "AutoRenamingDefault";

        public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            bool autoRenaming = true;
            if (pluginEvent.ProviderId != SHAREPOINT_PROVIDER_NAME ||
                pluginEvent.Connection == null ||
                string.IsNullOrWhiteSpace(pluginEvent.ConnectionFileVersion))
                return new AdoPluginResult();

            var connectionStringParser =
                ConnectionStringParser.Parse(pluginEvent.Connection.ConnectionString);
            double connectionFileVersion;
            // Invariant culture makes "1.5" parse the same under any locale. "1.4" keeps true,
            // "1.5" gives false, and a version that cannot be parsed keeps true.
            if (double.TryParse(
                    pluginEvent.ConnectionFileVersion,
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture,
                    out connectionFileVersion) &&
                connectionFileVersion > 1.4)
                autoRenaming = false;

            // bool.ToString writes "True" or "False".
            connectionStringParser[AUTO_RENAMING_DEFAULT_PARAMETER] = autoRenaming.ToString();
            pluginEvent.Connection.ConnectionString = connectionStringParser.CreateConnectionString();

            return new AdoPluginResult();
        }
    }
}
