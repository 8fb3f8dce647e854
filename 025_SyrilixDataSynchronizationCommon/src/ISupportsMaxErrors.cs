/*
 * Marks a type that exposes a settable MaxErrors limit.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface ISupportsMaxErrors
    {
        int MaxErrors
        {
            get;
            set;
        }
    }
}
