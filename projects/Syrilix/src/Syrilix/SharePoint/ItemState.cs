/*
 * Defines the change states a list item moves through between commits, and the event data that
 * carries one state change from an old state to a new one.
 */
using System;

namespace Syrilix.SharePoint
{
    /// <summary>The change state of a list item between two commits.</summary>
    public enum ItemState
    {
        Unchanged,
        Inserted,
        Modified,
        Deleted,
        Detached
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ItemState oldState, ItemState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public ItemState OldState { get; }
        public ItemState NewState { get; }
    }
}
