using System;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// Thrown when no editor is known for a property's value type.
    /// </summary>
    public class UnsupportedPropertyTypeException : Exception
    {
        public UnsupportedPropertyTypeException(string message) : base(message)
        {
        }
    }
}
