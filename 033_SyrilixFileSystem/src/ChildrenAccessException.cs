/*
 * Wraps another exception, reusing its message and keeping it as the inner exception.
 */
using System;

namespace Syrilix.FileSystem
{
    public class ChildrenAccessException : Exception
    {
        public ChildrenAccessException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
