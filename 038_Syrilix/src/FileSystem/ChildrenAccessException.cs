/*
 * Wraps an exception raised while listing a folder's children, keeping its message.
 */
namespace Syrilix.FileSystem
{
    using System;

    internal class ChildrenAccessException : Exception
    {
        public ChildrenAccessException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
