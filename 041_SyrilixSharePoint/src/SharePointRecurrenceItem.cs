using Syrilix.Common.Appointments;
using System;

namespace Syrilix.SharePoint
{
    internal class SharePointRecurrenceItem : IRecurrenceItem
    {
        private readonly SharePointListItemChangeTracker _listItem;

        public SharePointRecurrenceItem(SharePointClientContext context, SharePointListItemChangeTracker listItem)
        {
            _listItem = listItem;

            // BeforeSave is raised before every query the context executes, not only before
            // queries that save this item.
            context.BeforeExecuteQuery += ListItemBeforeCommit;

            // ListItemBeforeCommit invokes BeforeSave without a null check, so this handler must
            // be attached before the context can raise BeforeExecuteQuery.
            BeforeSave += (s, e) => { /* we don't need to do anything here, we just need the event to be set at all times */ };
        }

        public object Instance => _listItem;

        private void ListItemBeforeCommit(object sender, EventArgs e)
        {
            BeforeSave(this, e);
        }

        public void SetValue(object value)
        {
            // An item can only have *one* recurrence definition field, even if there are
            // more in the schema or are set for the content type. The name of the actual
            // field is "RecurrenceData". (See http://msdn.microsoft.com/en-us/library/ms441988(v=office.12).aspx)
            _listItem["RecurrenceData"] = value;
        }

        public object GetValue()
        {
            // Something we have to do if this item doesn't have a RecurrenceData field, as
            // SharePoint's value indexer is a bit dumb.
            if (_listItem.FieldValues.ContainsKey("RecurrenceData") == false)
                return string.Empty;

            return _listItem["RecurrenceData"];
        }

        /// <summary>
        /// The cast fails if EventDate is null or holds anything other than a DateTime.
        /// </summary>
        public DateTime GetStart()
        {
            return (DateTime)_listItem["EventDate"];
        }

        public event EventHandler<EventArgs> BeforeSave;
    }
}
