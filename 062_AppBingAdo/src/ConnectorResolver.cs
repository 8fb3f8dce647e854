/*
 * Turns a connection type name into a Connection that wraps a matching connector. FindConnection
 * looks the name up in ProviderNames, takes the key at the same position in connectorKeys, and
 * CreateConnector turns that key into a concrete ConnectorBase. If either step finds nothing, the
 * result is null. The two arrays are tied by position, so any entry added, removed or reordered in
 * one must be matched in the other.
 */
using System;
using System.Security.Cryptography;

namespace App.BingAdo
{
    /// <summary>
    /// Creates the proper interface depending on the entered connection type.
    /// </summary>
    internal class ConnectorResolver
    {
        public static readonly string[] ProviderNames = { "ado", "cloudhub", "apiserver", "sync", "arcesb", "xls", "rssis", "bt" };
        /// <summary>
        /// Paired by index with ProviderNames: for example, "sync" at index 3 maps to "synch",
        /// which CreateConnector builds as ConnectionPropertyCatalog2.
        /// </summary>
        private static readonly string[] connectorKeys = { "ado", "datahubh", "odatah", "synch", "connector", "xls", "rssis", "bt" };

        public static Connection FindConnection(string connectionType)
        {
            // A value of -1 means no match was found; a null type never matches, because Equals on
            // a string instance returns false for null.
            int n = -1;
            for (int i = 0; i < ProviderNames.Length; i++)
            {
                if (ProviderNames[i].Equals(connectionType, StringComparison.CurrentCultureIgnoreCase))
                {
                    n = i;
                    break;
                }
            }

            if (n == -1)
            {
                return null;
            }

            ConnectorBase connector = CreateConnector(connectorKeys[n]);

            if (connector == null)
            {
                return null;
            }

            return new Connection(connector);
        }

        private static ConnectorBase CreateConnector(string c)
        {
            if ("ado".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new AdoConnector();
            }
            else if ("datahubh".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new DataHubConnector();
            }
            else if ("odatah".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog();
            }
            else if ("synch".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new ConnectionPropertyCatalog2();
            }
            else if ("connector".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new GenericConnector();
            }
            else if ("xls".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new XlsConnector();
            }
            else if ("rssis".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new RssConnector();
            }
            else if ("bt".Equals(c, StringComparison.CurrentCultureIgnoreCase))
            {
                return new BtConnector();
            }

            // Any key without a branch ends here, and FindConnection then returns null as well.
            return null;
        }
    }
}
