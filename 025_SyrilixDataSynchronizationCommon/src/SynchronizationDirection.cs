/*
 * Says whether data flows both ways or in one direction only.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum SynchronizationDirection
    {
        Bidirectional,
        Unidirectional
    }
}
