namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// A value that is stored as a string and restored from it.
    /// </summary>
    public interface ISaveAsString
    {
        string ToStringRepresentation();

        void FromStringRepresentation(string data);
    }
}
