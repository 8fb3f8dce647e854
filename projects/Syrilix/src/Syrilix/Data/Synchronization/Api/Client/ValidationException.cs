namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// A validation that the back end ran and reported as failed, with the message of its first error.
    /// </summary>
    public class ValidationException : global::System.Exception
    {
        public ValidationException(string message)
            : base(message)
        {
        }
    }
}
