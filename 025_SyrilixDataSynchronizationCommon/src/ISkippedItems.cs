/*
 * A count of items skipped during a run, with the reason.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface ISkippedItems
    {
        int Count
        {
            get;
        }

        string Reason
        {
            get;
        }
    }
}
