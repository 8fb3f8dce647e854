using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Common
{
    public static class EntitySideExtender
    {
        /// <summary>
        /// The side the entity stands on in the connection: the first entity is the left one, the second the right one.
        /// </summary>
        public static EntitySide GetEntitySide(this IDataEntityDefinition dataEntity, IConnectionDefinition connection)
        {
            ErrorHandling.CheckForNull(nameof(connection), connection);
            var index = global::System.Array.IndexOf(connection.DataEntityDefinitions, dataEntity);
            if (index < 0)
            {
                throw ErrorHandling.CreateException("The entity '{0}' is not part of the connection '{1}'.", dataEntity?.Name, connection.Name);
            }
            return index == 0 ? EntitySide.Left : EntitySide.Right;
        }
    }
}
