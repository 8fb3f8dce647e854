/*
 * Turns any IFormattable value, such as a number or a date, into a string formatted with the
 * supplied culture.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class FormattableConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            var formattableSourceValue = sourceValue as IFormattable;
            return targetType == typeof(string) && formattableSourceValue != null;
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            // An empty format string selects the type's general format, so 1.5 under a German
            // culture becomes "1,5".
            return ((IFormattable)sourceValue).ToString(string.Empty, culture);
        }
    }
}
