/*
 * Converts between strings and types implementing ISaveAsString, in both directions, using the
 * type's own string representation methods.
 */
using System;
using System.Globalization;
using Syrilix.Common.Interfaces;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Common
{
    internal class SaveAsStringConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return IsStringToType(sourceValue, targetType) || IsTypeToString(sourceValue, targetType);
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            if (IsStringToType(sourceValue, targetType))
            {
                // The target type needs a parameterless constructor, because
                // Activator.CreateInstance throws otherwise. The new instance is then filled from
                // the string.
                var obj = (ISaveAsString)Activator.CreateInstance(targetType);
                obj.FromStringRepresentation((string)sourceValue);
                return obj;
            }

            // Only the object-to-string case reaches this line, since CanHandle admits just these
            // two shapes.
            return ((ISaveAsString)sourceValue).ToStringRepresentation();
        }

        private static bool IsStringToType(object sourceValue, Type targetType)
        {
            return sourceValue is string && typeof(ISaveAsString).IsAssignableFrom(targetType);
        }

        private static bool IsTypeToString(object sourceValue, Type targetType)
        {
            return sourceValue is ISaveAsString && targetType == typeof(string);
        }
    }
}
