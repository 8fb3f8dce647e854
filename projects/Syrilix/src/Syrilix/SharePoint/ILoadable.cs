namespace Syrilix.SharePoint
{
    /// <summary>Something that queues its own load into the client context's next request.</summary>
    internal interface ILoadable
    {
        void Load();
    }
}
