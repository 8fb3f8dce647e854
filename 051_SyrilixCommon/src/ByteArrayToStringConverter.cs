/*
 * Converts a byte array to a readable decimal list such as "b[1, 2, 3]", the format that
 * StringToByteArrayConverter parses back.
 */
using System;
using System.Globalization;
using System.Text;

namespace Syrilix.Common
{
    internal class ByteArrayToStringConverter : IConverter
    {
        /// <summary>
        /// Only an exact byte[] source with a string target is handled. A null source is refused
        /// and left to another converter.
        /// </summary>
        public bool CanHandle(object sourceValue, Type targetType)
        {
            if (sourceValue == null)
            {
                return false;
            }

            return sourceValue.GetType() == typeof(byte[]) && targetType == typeof(string);
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            var stringBuilder = new StringBuilder();
            var bytes = (byte[])sourceValue;

            var separator = ", ";

            stringBuilder.Append("b[");

            for (var counter = 0; counter < bytes.Length; counter++)
            {
                // The separator is cleared before the last byte, so no trailing ", " is written.
                // An empty array yields "b[]".
                if (counter.Equals(bytes.Length - 1))
                {
                    separator = string.Empty;
                }

                stringBuilder.Append(string.Format("{0}{1}", bytes[counter], separator));
            }

            stringBuilder.Append("]");

            return stringBuilder.ToString();
        }
    }
}
