/*
 * Picks the metadata loader for a connection. When StringUtilities.Uo accepts its "cachemetadata"
 * property (false passed second), it builds a CachedMetadataLoader over a SchemaCacheStore made
 * with the "SchemaCachePrefix" property. Otherwise it builds a DirectMetadataLoader.
 */
using EvdeFen.Sql;


namespace ActiveDirectoryProvider.Settings
{
    internal sealed class MetadataLoaderFactory
    {
        public MetadataLoaderBase CreateLoader(ProviderConnection connection)
        {
            MetadataLoaderBase loader;
            if (StringUtilities.Uo(connection.GetConnectionProperty("cachemetadata"), false))
            {
                string prefix = connection.GetConnectionProperty("SchemaCachePrefix");
                loader = new CachedMetadataLoader(new SchemaCacheStore(connection, prefix), connection);
            }
            else
            {
                loader = new DirectMetadataLoader(connection);
            }
            return loader;
        }
    }
}
