/*
 * Sync operation kinds; unlike BatchCommand, Update is 1 and Delete is 2.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists
{

    public enum SynchronisationType
    {
        Add = 0,
        Update = 1,
        Delete = 2,
        EMPTY = -1
    }
}
