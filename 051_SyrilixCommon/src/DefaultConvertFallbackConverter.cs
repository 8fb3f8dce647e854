/*
 * Catch-all converter that accepts every pair and delegates to Convert.ChangeType with the given
 * culture. Convert.ChangeType throws for unsupported conversions.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class DefaultConvertFallbackConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return true;
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            return System.Convert.ChangeType(sourceValue, targetType, culture);
        }
    }
}
