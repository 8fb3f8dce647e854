/*
 * Before each write, applies an empty license string to the data adapter when the adapter is
 * ILicensable and the connection reports itself as licensed. The licensed state is requested once
 * and then cached for this plugin instance, so later connections reuse that first answer.
 */
using System.Data.Common;
using Syrilix.License.Interfaces;

namespace Syrilix.Data.Synchronization.Base
{
    internal class SelfLicensablePlugin : IAdoProviderPlugin
    {
        private bool _isLicenseCheckPerformed;
        private bool _isLicensed;

        public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            if (pluginEvent.Type == AdoEventType.BeforeWrite)
                LicenseAdapter(pluginEvent.Connection, pluginEvent.Adapter);
            return new AdoPluginResult();
        }

        private void LicenseAdapter(DbConnection connection, DbDataAdapter adapter)
        {
            if (adapter is ILicensable licensableAdapter && IsConnectionSelfLicensed(connection))
                licensableAdapter.ApplyLicense(string.Empty);
        }

        private bool IsConnectionSelfLicensed(DbConnection connection)
        {
            if (_isLicenseCheckPerformed)
                return _isLicensed;
            // A connection that is not ISelfLicensable returns false without caching, so a later
            // self-licensable connection is still checked.
            if (!(connection is ISelfLicensable licensedConnection))
                return false;

            _isLicenseCheckPerformed = true;
            _isLicensed = licensedConnection.IsLicensed();
            return _isLicensed;
        }
    }
}
