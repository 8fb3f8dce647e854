using System;
using System.Globalization;

namespace Syrilix.Common
{
    /// <summary>
    /// Passes a value through unchanged when it already is an instance of the target type, e.g. a
    /// derived class for its base class or interface, or any value for object.
    /// </summary>
    internal class UpcastConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return sourceValue != null && targetType.IsInstanceOfType(sourceValue);
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            return sourceValue;
        }
    }
}
