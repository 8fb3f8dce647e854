namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The outcome of a run in one word.
    /// </summary>
    public enum ShortSynchronizationResult
    {
        Success,
        Cancelled,
        Error
    }
}
