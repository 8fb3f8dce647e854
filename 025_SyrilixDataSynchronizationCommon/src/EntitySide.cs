/*
 * Names the left or right side of a connection; ValidateDynamicColumn takes one to choose the
 * side.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public enum EntitySide
    {
        Left,
        Right
    }
}
