/*
 * Maps a null source to null when the target is a reference type. Value-type targets, including
 * Nullable<T>, are left to other converters.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class NullConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return sourceValue == null && !targetType.IsValueType;
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            return null;
        }
    }
}
