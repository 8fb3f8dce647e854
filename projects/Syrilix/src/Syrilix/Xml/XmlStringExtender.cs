using System.Globalization;
using System.Text;
using System.Xml;

namespace Syrilix.Xml
{
    /// <summary>
    /// Makes any text storable in XML: characters XML cannot hold (and the escape character '%')
    /// are written as '%' and four hex digits, and turned back on reading.
    /// </summary>
    public static class XmlStringExtender
    {
        private const char ESCAPE = '%';

        public static string GetSanitizedEncoding(this string value)
        {
            if (value == null)
            {
                return null;
            }

            var builder = new StringBuilder(value.Length);
            for (int index = 0; index < value.Length; index++)
            {
                char character = value[index];
                if (char.IsHighSurrogate(character) && index + 1 < value.Length && char.IsLowSurrogate(value[index + 1]))
                {
                    builder.Append(character).Append(value[++index]);
                }
                else if (character == ESCAPE || !XmlConvert.IsXmlChar(character))
                {
                    builder.Append(ESCAPE).Append(((int)character).ToString("X4", CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.Append(character);
                }
            }

            return builder.ToString();
        }

        public static string GetSanitizedDecoding(this string value)
        {
            if (value == null)
            {
                return null;
            }

            var builder = new StringBuilder(value.Length);
            for (int index = 0; index < value.Length; index++)
            {
                int code;
                if (value[index] == ESCAPE && index + 4 < value.Length
                    && int.TryParse(value.Substring(index + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                {
                    builder.Append((char)code);
                    index += 4;
                }
                else
                {
                    builder.Append(value[index]);
                }
            }

            return builder.ToString();
        }
    }
}
