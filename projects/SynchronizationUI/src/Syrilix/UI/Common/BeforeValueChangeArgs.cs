using System;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// Passed to a property's BeforeValueChange handlers; a handler that sets ChangeIsDenied keeps the old value.
    /// </summary>
    public class BeforeValueChangeArgs<T> : EventArgs
    {
        public BeforeValueChangeArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }

        public bool ChangeIsDenied { get; set; }
    }
}
