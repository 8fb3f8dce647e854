/*
 * Four values; All comes first, so it is the default zero.
 */
namespace Syrilix.Data.Synchronization.UI
{
    public enum ValidatorMessageType
    {
        All,
        Progress,
        Error,
        Success
    }
}
