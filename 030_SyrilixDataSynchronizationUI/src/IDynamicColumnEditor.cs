/*
 * Declares one Edit call for a dynamic column on one entity side, returning a bool.
 */
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.UI
{
    public interface IDynamicColumnEditor
    {
        bool Edit(IConnectionDefinition connection, IDataEntityDefinition dataEntity, EntitySide entitySide,IDynamicColumnDefinition column,IEntityDataLoader loader);
    }
}
