namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A stored connection that could not be loaded: its name and the reason.
    /// </summary>
    public class InvalidConnection : IInvalidConnectionDefinition
    {
        public InvalidConnection(string name, IError error)
        {
            Name = name;
            Error = error;
        }

        public string Name { get; }

        public IError Error { get; }
    }
}
