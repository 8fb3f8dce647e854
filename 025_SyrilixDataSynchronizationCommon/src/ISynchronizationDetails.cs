/*
 * Carries the row-level errors of one synchronization result.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface ISynchronizationDetails
    {
        SynchronizationRowError[] SynchronizationRowErrors { get; }
    }
}
