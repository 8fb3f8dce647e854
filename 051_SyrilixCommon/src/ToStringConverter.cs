/*
 * Converts any value to a string through its ToString method and ignores the culture argument. A
 * null source stays null.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class ToStringConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return targetType == typeof(string);
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            if (sourceValue == null)
            {
                return null;
            }

            return sourceValue.ToString();
        }
    }
}
