namespace Syrilix.Web
{
    /// <summary>
    /// One step of a described sign-in, working on the shared value store.
    /// </summary>
    public interface IValueStoreAction
    {
        void Execute(IValueStore valueStore);
    }
}
