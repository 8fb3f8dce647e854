namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// Enumeration representing the status of the synchronization process.
    /// </summary>
    public enum SynchronizationStatusEnum
    {
        /// <summary>
        /// The synchronization has not been initialized.
        /// </summary>
        NotInitialized,

        /// <summary>
        /// The synchronization is currently in progress.
        /// </summary>
        InProgess,

        /// <summary>
        /// The synchronization completed successfully.
        /// </summary>
        Succeeded,

        /// <summary>
        /// The synchronization failed.
        /// </summary>
        Failed,

        /// <summary>
        /// The synchronization finished with errors.
        /// </summary>
        FinishedWithErrors,

        /// <summary>
        /// The synchronization was aborted.
        /// </summary>
        Aborted
    }
}
