/*
 * Base class for converters from string to T. CanHandle accepts string or null sources for targets
 * assignable to T. Convert passes the string to the subclass's ParseInternal and throws a
 * ConversionException when the result is NotParsed. ParseResult carries either a parsed value or a
 * failure flag.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal abstract class Parser<T> : IConverter
    {
        public virtual bool CanHandle(object sourceValue, Type targetType)
        {
            // IsAssignableFrom lets Parser<Enum> accept any concrete enum type as a target.
            return (sourceValue is string || sourceValue == null) && typeof(T).IsAssignableFrom(targetType);
        }

        protected abstract ParseResult<T> ParseInternal(Type type, string value, CultureInfo culture);

        public object Convert(object sourceValue, Type type, CultureInfo culture)
        {
            // A null source reaches ParseInternal as null, so each subclass decides what null
            // means.
            var parseResult = this.ParseInternal(type, sourceValue as string, culture);

            if (!parseResult.Parsed)
            {
                throw ErrorHandling.CreateException<ConversionException>("The value '{0}' could not be parsed to a valid {1}.", sourceValue, type.Name);
            }

            return parseResult.Value;
        }
    }

    internal class ParseResult<T>
    {
        /// <summary>
        /// Each access creates a new instance with Parsed set to false and Value left at its
        /// default.
        /// </summary>
        public static ParseResult<T> NotParsed => new(); // ctor without params

        public static ParseResult<T> FromValue(T value)
        {
            return new(value); // ctor with value
        }

        private ParseResult() { }

        private ParseResult(T value)
        {
            Value = value;
            Parsed = true;
        }

        public T Value { get; }
        public bool Parsed { get; }
    }
}
