/*
 * Batch operation kinds, with Unknown as the last value.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    public enum BatchCommand
    {
        Add = 0,
        Delete = 1,
        Update = 2,
        Unknown = 3
    }
}
