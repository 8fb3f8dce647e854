/*
 * Pairs a dynamic column's name with its expression; ISynchronizationSystem.ValidateDynamicColumn
 * checks such a definition.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IDynamicColumnDefinition
    {
        string Name
        {
            get;
            set;
        }

        string Expression
        {
            get;
            set;
        }
    }
}
