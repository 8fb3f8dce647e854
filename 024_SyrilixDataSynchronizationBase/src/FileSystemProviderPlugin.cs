/*
 * Points the shared DataConnection at the right storage backend for six file-style providers
 * before schema, read and write operations, keyed by provider id. For Azure Blob Storage reads, it
 * also marks the IsFolder column as the read-only row indicator. Every path returns an empty
 * result, so this plugin never sets a change detection field.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.FileSystem;

namespace Syrilix.Data.Synchronization.Base
{
    internal class FileSystemProviderPlugin : IAdoProviderPlugin
    {
        private const string ISFOLDER_COLUMN = "IsFolder";

        private const string FS_PROVIDER_NAME = "Syrilix.FileSystem.Provider";

        private const string FTP_PROVIDER_NAME = "Syrilix.Ftp.Provider";

        private const string DROPBOX_PROVIDER_NAME = "Syrilix.Dropbox.Provider";

        private const string GOOGLEDRIVE_PROVIDER_NAME = "Syrilix.GoogleDrive.Provider";

        private const string AZUREBLOBSTORAGE_PROVIDER_NAME = "Syrilix.AzureBlobStorage.Provider";

        private const string BOX_PROVIDER_NAME = "Syrilix.Box.Provider";

        public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            // Events from any other provider pass through untouched.
            if (pluginEvent.ProviderId != FTP_PROVIDER_NAME && pluginEvent.ProviderId != FS_PROVIDER_NAME && pluginEvent.ProviderId != DROPBOX_PROVIDER_NAME && pluginEvent.ProviderId != GOOGLEDRIVE_PROVIDER_NAME && pluginEvent.ProviderId != AZUREBLOBSTORAGE_PROVIDER_NAME && pluginEvent.ProviderId != BOX_PROVIDER_NAME)
            {
                return new AdoPluginResult();
            }

            if (pluginEvent.Type == AdoEventType.BeforeFillSchema || pluginEvent.Type == AdoEventType.BeforeRead || pluginEvent.Type == AdoEventType.BeforeWrite)
            {
                // Throws InvalidCastException if the event's connection is not a DataConnection.
                var connection = (DataConnection)pluginEvent.Connection;

                switch (pluginEvent.ProviderId)
                {
                    case FTP_PROVIDER_NAME:
                        connection.SystemType = SystemType.Ftp;
                        break;
                    case DROPBOX_PROVIDER_NAME:
                        connection.SystemType = SystemType.Dropbox;
                        break;
                    case GOOGLEDRIVE_PROVIDER_NAME:
                        connection.SystemType = SystemType.GoogleDrive;
                        break;
                    case AZUREBLOBSTORAGE_PROVIDER_NAME:
                        connection.SystemType = SystemType.AzureBlobStorage;
                        break;
                    case BOX_PROVIDER_NAME:
                        connection.SystemType = SystemType.Box;
                        break;
                    // Only the plain file system provider reaches this branch, because the guard
                    // above admits just six ids.
                    default:
                        connection.SystemType = SystemType.FileSystem;
                        break;
                }

                pluginEvent.Connection = connection;

                // Only reads from Azure Blob Storage mark the folder column; schema and write
                // events skip this step.
                if (pluginEvent.ProviderId == AZUREBLOBSTORAGE_PROVIDER_NAME && pluginEvent.Type == AdoEventType.BeforeRead)
                {
                    var table = pluginEvent.Table;
                    // Tables without the IsFolder column are left as they are.
                    if (table == null || !table.Columns.Contains(ISFOLDER_COLUMN))
                    {
                        return new AdoPluginResult();
                    }

                    // Flags the column through an extended property that IsReadOnlyRowIndicator
                    // tests for.
                    table.Columns[ISFOLDER_COLUMN].SetReadOnlyRowIndicator();
                }
            }

            return new AdoPluginResult();
        }
    }
}
