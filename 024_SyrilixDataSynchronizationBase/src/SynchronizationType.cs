/*
 * Chooses the direction of synchronization: one-way either way, or both ways.
 */
namespace Syrilix.Data.Synchronization.Base
{
    public enum SynchronizationType
    {
        LeftToRight,
        RightToLeft,
        Bidirectional
    }
    
    
}
