/*
 * Pairs a record's key with the error raised for it; both values are get-only and stored as given,
 * nulls included.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public class RecordError : IRecordError
    {
        public string RecordKey
        {
            get;
        }

        public IError Error
        {
            get;
        }

        public RecordError(string key, IError error)
        {
            RecordKey = key;
            Error = error;
        }
    }
}
