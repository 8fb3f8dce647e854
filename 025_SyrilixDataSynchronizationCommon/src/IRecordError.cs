namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Describes a specific error in a record that belongs to a synchronization execution.
    /// </summary>
    public interface IRecordError
    {
        /// <summary>
        /// The error that affected the record.
        /// </summary>
        IError Error { get; }

        /// <summary>
        /// The primary key of the affected record, after all changes were made.
        /// </summary>
        string RecordKey { get; }
    }
}
