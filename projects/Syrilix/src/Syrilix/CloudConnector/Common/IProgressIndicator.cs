namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// Reports how many elements a running operation has processed; -1 when nothing is known.
    /// </summary>
    public interface IProgressIndicator
    {
        int ElementsProcessed { get; }
    }
}
