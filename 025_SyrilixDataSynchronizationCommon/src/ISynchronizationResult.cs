/*
 * Run statistics extended with settable row-level synchronization details.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface ISynchronizationResult : ISynchronizationStatistics
    {
        ISynchronizationDetails SynchronizationDetails { get; set; }
    }
}
