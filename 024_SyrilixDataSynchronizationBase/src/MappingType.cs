/*
 * Records whether a column is mapped, and whether that state was set manually or automatically.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal enum MappingType
    {
        ManuallyUnmapped,
        NotMapped,
        ManuallyMapped,
        AutomaticallyMapped
    }
}
