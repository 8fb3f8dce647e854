/*
 * Builds data entities from a connection and entity definition, including a metabase entity that
 * needs only the connection.
 */
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    public interface IEntityFactory
    {
        IDataEntity Create(IConnectionDefinition connection, IDataEntityDefinition definition);
        /// <summary>
        /// Same as the two-argument overload but lets the caller bypass deletion protection.
        /// </summary>
        IDataEntity Create(IConnectionDefinition connection, IDataEntityDefinition definition, bool ignoreDeletionProtection);
        IDataEntity CreateMetabase(IConnectionDefinition connection);
        
    }
}
