using System;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// Event arguments carrying one value.
    /// </summary>
    public class TypedEventArgs<T> : EventArgs
    {
        public TypedEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
