/*
 * Event data holding one ListType value, fixed at construction.
 */
using System;

namespace Syrilix.SharePoint
{
    public class ListTypeEventArgs : EventArgs
    {
        public ListTypeEventArgs(ListType listType)
        {
            this.ListType = listType;
        }

        public ListType ListType { get; private set; }
    }
}
