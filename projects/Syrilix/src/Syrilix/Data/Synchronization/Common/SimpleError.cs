namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// An error that carries only its message, as kept for the row errors of a run.
    /// </summary>
    public class SimpleError : IError
    {
        public SimpleError(string message)
        {
            Message = message;
        }

        public string Type => null;

        public string Message { get; set; }

        public string Stack => null;

        public IError InnerError => null;
    }
}
