/*
 * Returns the value unchanged when its runtime type is exactly the target type. A null source
 * never matches, because the null-conditional yields null.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class IdentityConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return sourceValue?.GetType() == targetType;
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            return sourceValue;
        }
    }
}
