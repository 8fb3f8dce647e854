using System.IO;
using System.Linq;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  /// <summary>
  ///   Creates <see cref="IDataEntity"/> instances.
  /// </summary>
  public class EntityFactory : IEntityFactory
  {
    private readonly string _dataDirectory;
    private readonly ILicense _license;

    public EntityFactory(string dataDirectory, ILicense license)
    {
      _dataDirectory = dataDirectory;
      _license = license;
    }
    
    /// <summary>
    ///   Creates an <see cref="IDataEntity"/> instance based upon the given connection and data entity definitions.
    /// </summary>
    /// <param name="connection">The connection which we request the entity for.</param>
    /// <param name="definition">The entity which we request the entity for.</param>
    /// <returns>An <see cref="IDataEntity"/> instance based upon the given data entity definition.</returns>
    public IDataEntity Create(IConnectionDefinition connection, IDataEntityDefinition definition)
    {
      return Create(connection, definition, false);
    }
    
    public IDataEntity Create(IConnectionDefinition connection, IDataEntityDefinition definition, bool ignoreDeletionProtection)
    {
      // The wrappers are layered from the inside out: the provider entity, then virtual columns,
      // then optional calculated columns, and finally key assignment.
      IDataEntity dataEntity = new AdoProviderDataEntity(
        definition.Name, definition.Type,
        definition.ProviderInvariantName, definition.ConnectionString, definition.SelectStatement, new AdoProviderFactory(_license),
        definition.ChangeDetectionField, definition.ConflictRoleField,
        connection.MaximumConsecutiveErrors, definition.DeletionProtectionThreshold, ignoreDeletionProtection, connection.FileVersion);

      dataEntity = new VirtualColumnsEntity(dataEntity, connection.Name);

      if (definition.DynamicColumns.Any())
        dataEntity = new CalculatedColumnsEntity(dataEntity, definition.Name, definition.DynamicColumns);

      dataEntity = new KeyAssigningDataEntity(dataEntity, definition.PrimaryKey, definition.ReplicationKey);

      // Entities with direction In are never wrapped as write-only.
      if (dataEntity.Direction != EntityDirection.Source 
        && (definition.WriteOnly || ProviderConfiguration.IsWriteOnlyEntity(definition.ProviderInvariantName)))
      {
        return new 
          WriteOnlyEntity(dataEntity, CreateMetabase(connection), connection.DataEntityDefinitions.First().IsEqualTo(definition));
      }

      // This is not good design, but there are not too many providers to make it more extendable without wasting time
      if (ProviderConfiguration.IsWriteOnlyRowEntity(definition.ProviderInvariantName))
      {
        return new
          WriteOnlyRowEntity(dataEntity, CreateMetabase(connection), connection.DataEntityDefinitions.First().IsEqualTo(definition));
      }

      return dataEntity;
    }

    public IDataEntity CreateMetabase(IConnectionDefinition connection)
    {
      var directory = Path.Combine(_dataDirectory, "Metabase");
      // There is one metabase file per connection name, kept in the Metabase subfolder.
      var filename = connection.Name + ".metabase";
      string metabasePath = Path.Combine(directory, filename);

      return new BinarySerializerEntity(metabasePath, "Metabase", EntityDirection.Metabase);
    }
  }
}
