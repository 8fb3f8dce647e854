/*
 * Holds process-wide provider settings that the static constructor fills once, before the class is
 * first used. These are option values on OptionBuilder and a TypeRegistry from names to the
 * classes that implement the stored procedures and the virtual table. CreateDataAccess assembles a
 * layered data access chain for a connection.
 */
using System;
using System.Data.CData.ActiveDirectory;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
  internal class ProviderConfiguration {
    static ProviderConfiguration() {
      TypeRegistry = new KeyValueMap<String, Type>();
      // FallbackTypes is left null; nothing here fills it.
      FallbackTypes = null;
      OptionBuilder = new DbOptionBuilder();

      // Configure database-level options.
      OptionBuilder.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
      OptionBuilder.Config(DbOptions.AllowMultipleSchemas, true);
      OptionBuilder.Config(DbOptions.KeyProperties, new String[] { "User", "Server" });
      OptionBuilder.Config(DbOptions.FlexibleSchema, true);
      OptionBuilder.Config(DbOptions.PreferredDateFormats, new String[] { "FILETICKS", "yyyyMMddHHmmss.fZ" });

      // Initialize stored procedure types
      TypeRegistry.A("MELMETRO.LDAPADOOPS.STOREDPROCEDURES", typeof(LdapStoredProcedure));
      TypeRegistry.A("MELMETRO.LDAPADOOPS.GETATTRIBUTES", typeof(LdapSearchHandler));

      // Initialize virtual table types
      TypeRegistry.A("MELMETRO.LDAPADOOPS.LDAP", typeof(LdapQuery));
    }

    public ProviderConfiguration()
    {
    }

    public static KeyValueMap<String, Type> TypeRegistry;
    public static KeyValueMap<String, Type> FallbackTypes;

    public static DbOptionBuilder OptionBuilder;
    /// <summary>
    /// Layers are built bottom-up, each constructor receiving the layer below: BaseDataAccess, then
    /// MetadataReader, then an EnhancedDataAccess for EnhancedQuery, with DataAccessWrapper always
    /// outermost. Any options value other than EnhancedQuery gets the chain without the enhanced
    /// layer.
    /// </summary>
    public static IDataAccess CreateDataAccess(IDataConnection connection, DataAccessOptions options) {
      IDataAccess baseAccess, metadataAccess, enhancedAccess;
      if (options == DataAccessOptions.EnhancedQuery) {
        baseAccess = new BaseDataAccess(connection, null);
        metadataAccess = new MetadataReader(connection, baseAccess);
        enhancedAccess = new EnhancedDataAccess(connection, metadataAccess);
        return new DataAccessWrapper(connection, enhancedAccess);
      }
      else {
        IDataAccess plainAccess = new BaseDataAccess(connection, null);
        IDataAccess plainMetadataAccess = new MetadataReader(connection, plainAccess);
        return new DataAccessWrapper(connection, plainMetadataAccess);
      }
    }
  }
}
