/*
 * Enumerates seven message states, from Progress and Synchronising to the outcome values.
 */
namespace Syrilix.Data.Synchronization.UI
{
    public enum MessageProgressStatus
    {
        Progress,
        Synchronising,
        Info,
        Warn,
        Failure,
        Success,
        PartialSuccess
    }
}
