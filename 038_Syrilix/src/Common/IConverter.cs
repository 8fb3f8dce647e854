using System;
using System.Globalization;

namespace Syrilix.Common
{
    /// <summary>
    /// Converts values to a target type.
    /// </summary>
    internal interface IConverter
    {
        /// <summary>
        /// Determines whether this instance can convert the given value to the target type.
        /// </summary>
        /// <param name="sourceValue">The value to convert.</param>
        /// <param name="targetType">The target type.</param>
        /// <returns>
        ///   <c>true</c> if this instance can convert the value; otherwise, <c>false</c>.
        /// </returns>
        bool CanHandle(object sourceValue, Type targetType);

        /// <summary>
        /// Converts the given value to the target type.
        /// </summary>
        /// <param name="sourceValue">The value to convert.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="culture">The culture used for the conversion.</param>
        /// <returns>The converted value.</returns>
        object Convert(object sourceValue, Type targetType, CultureInfo culture);
    }
}
