/*
 * Row counts requested from the data layer; All is 0 and Empty is -1.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.DataLayer
{

    public enum NumberOfData
    {
        Empty = -1,
        All = 0,
        Validation = 1,
        Preview = 10,
        SharewareMode = 25,
    }
}
