/*
 * Names the two sides of a synchronization pair.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal enum Side
    {
		Left,
        Right
    }
}
