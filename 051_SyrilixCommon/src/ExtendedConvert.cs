using System;
using System.Globalization;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    /// <summary>
    /// Provides a more extensive suite of conversion capabilities. However, always make sure to use the correct culture for data, since the default behaviour for all methods takes <see cref="CultureInfo.InvariantCulture" /> as a default culture.
    /// </summary>
    public static class ExtendedConvert
    {
        /// <summary>
        /// Created lazily without a lock; concurrent first calls may each build an array, which is
        /// harmless because the arrays are equivalent.
        /// </summary>
        private static IConverter[] _converter;

        public static object Convert(object input, Type type)
        {
            return Convert(input, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the specified value to the specified type. Numeric conversions, enum parsing and more are all supported.
        /// </summary>
        /// <returns>A value of the specified type which corresponds to the value of the supplied parameter.</returns>
        /// <exception cref="ConversionException">Thrown if the specified value cannot be converted.</exception>
        public static object Convert(object input, Type type, CultureInfo culture)
        {
            try
            {
                // Only overflow, cast and format errors are wrapped; other exceptions from a
                // converter pass through unchanged.
                return GetConverter(input, type, culture).Convert(input, type, culture);
            }
            catch (OverflowException ex)
            {
                throw CreateConversionException(ex, input, type);
            }
            catch (InvalidCastException ex)
            {
                throw CreateConversionException(ex, input, type);
            }
            catch (FormatException ex)
            {
                throw CreateConversionException(ex, input, type);
            }
        }

        public static T Convert<T>(object input)
        {
            return Convert<T>(input, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the specified value to the specified type. Numeric conversions, enum parsing and more are all supported.
        /// </summary>
        /// <returns>A value of the specified type which corresponds to the value of the supplied parameter.</returns>
        /// <exception cref="ConversionException">Thrown if the specified value cannot be converted.</exception>
        public static T Convert<T>(object input, CultureInfo culture)
        {
            return (T) Convert(input, typeof (T), culture);
        }

        public static bool TryConvert<T>(this object input, out T output)
        {
            return TryConvert(input, out output, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convenience method to avoid catch blocks for each requested conversion.
        /// </summary>
        public static bool TryConvert<T>(object input, out T output, CultureInfo culture)
        {
            object value;
            var success = TryConvert(input, typeof (T), out value, culture);
            // On failure the value is the input unchanged, so this cast can itself throw when the
            // input is not a T.
            output = (T) value;
            return success;
        }

        public static bool TryConvert(this object input, Type type, out object output)
        {
            return TryConvert(input, type, out output, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convenience method to avoid catch blocks for each requested conversion.
        /// </summary>
        public static bool TryConvert(object input, Type type, out object output, CultureInfo culture)
        {
            try
            {
                output = Convert(input, type, culture);
                return true;
            }
            catch (ConversionException)
            {
                // The original input is returned on failure, not a default value.
                output = input;
                return false;
            }
        }

        public static T Parse<T>(string value)
        {
            return Parse<T>(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convenience method to allow directly converting strings to any of the supported values without a call to <see cref="Convert(object,System.Type)" />.
        /// </summary>
        public static T Parse<T>(string value, CultureInfo culture)
        {
            return (T) Parse(value, typeof (T), culture);
        }

        public static object Parse(string value, Type type)
        {
            return Parse(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convenience method to allow directly converting strings to any of the supported values without a call to <see cref="Convert(object,System.Type)" />.
        /// </summary>
        public static object Parse(string value, Type type, CultureInfo culture)
        {
            // Unlike Convert, exceptions here are not wrapped into ConversionException.
            return GetConverter(value, type, culture).Convert(value, type, culture);
        }

        private static IConverter GetConverter(object value, Type type, CultureInfo culture)
        {
            if (_converter == null)
            {
                // Order matters: the first converter whose CanHandle returns true wins, so
                // specific parsers must come before the generic ToString and fallback converters.
                _converter = new IConverter[]
                {
                    new DateTimeParser(), 
                    new TimeSpanParser(),
                    new StringToByteArrayConverter(), 
                    new NullConverter(), 
                    new IdentityConverter(), 
                    new UpcastConverter(),
                    new ByteArrayToStringConverter(),
                    new SaveAsStringConverter(),
                    new FormattableConverter(), 
                    new BooleanParser(), 
                    new GuidParser(), 
                    new EnumParser(),
                    new TimeZoneInfoParser(),
                    new TimeZoneToStringConverter(),
                    new DateTimeOffsetToDateTimeConverter(),
                    new DateTimeToDateTimeOffsetConverter(),
                    new ToStringConverter(),
                    new DefaultConvertFallbackConverter()
                };
            }
            // Throws InvalidOperationException when no converter accepts the input; the last entry
            // is meant to accept everything else.
            return _converter.First(x => x.CanHandle(value, type));
        }

        private static ConversionException CreateConversionException(Exception ex, object input, Type type)
        {
            var inputString = "<null>";
            if (input != null)
            {
                inputString = $"'{input}' of type '{input.GetType()}'";
            }
            return ErrorHandling.CreateException<ConversionException>(
                ex,
                "Could not convert value {0} to target type '{1}': {2}", inputString, type, ex.Message);
        }
    }
}
