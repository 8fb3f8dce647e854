/*
 * Parses the "b[1, 2, 3]" text written by ByteArrayToStringConverter back into a byte array. A
 * null source, text without "b[", or empty brackets each give an empty array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Syrilix.Common
{
    internal class StringToByteArrayConverter : IConverter
    {
        public bool CanHandle(object sourceValue, Type targetType)
        {
            return (sourceValue is string || sourceValue == null) && targetType == typeof(byte[]);
        }

        public object Convert(object sourceValue, Type targetType, CultureInfo culture)
        {
            if (sourceValue == null)
            {
                return new byte[0];
            }

            var stringValue = (string)sourceValue;

            if (!stringValue.Contains("b["))
            {
                return new byte[0];
            }

            // Takes the text between the first '[' and the next ']'. For example, "b[1, 2]" gives
            // "1, 2", which the comma split turns into "1" and " 2".
            var regex      = new Regex(@"\[(.*?)\]");
            var matches    = regex.Matches(stringValue);
            var byteString = matches[0].Groups[1].Value;
            var bytes      = byteString.Split(',');

            // The concatenation is empty only when every part is empty, as with "b[]", which
            // splits into one empty string.
            if (string.IsNullOrEmpty(string.Concat(bytes)))
            {
                return new byte[0];
            }

            byte[] parsedBytes = null;

            for (var counter = 0; counter < bytes.Length; counter++)
            {
                if (parsedBytes == null)
                {
                    parsedBytes = new byte[bytes.Length];
                }

                // byte.Parse accepts the space that follows each comma. Values outside 0 to 255,
                // or text that is not digits, throw.
                parsedBytes[counter] = byte.Parse(bytes[counter]);
            }

            return parsedBytes;
        }
    }
}
