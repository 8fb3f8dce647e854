/*
 * Calendar event kinds; the values are 0, 1, 3 and 4, and no member has 2.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
    using Microsoft.SharePoint;
    using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;

    internal enum CalendarEventTypes
    {
        Event_Single,
        Event_Recurring,
        Event_Deleted = 3,
        Event_Exception = 4
    }
}
