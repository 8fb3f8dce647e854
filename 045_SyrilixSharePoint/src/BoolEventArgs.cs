/*
 * Event data holding one boolean, fixed at construction.
 */
using System;

namespace Syrilix.SharePoint
{

    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool value)
        {
            Value = value;
        }
        public bool Value { get; private set; }
    }
}
