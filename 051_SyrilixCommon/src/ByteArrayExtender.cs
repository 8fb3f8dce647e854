/*
 * Renders a byte sequence as lowercase hexadecimal, two digits per byte, so {0x0A, 0xFF} becomes
 * "0aff".
 */
using System.Collections.Generic;
using System.Text;

namespace Syrilix.Common
{
    public static class ByteArrayExtender
    {
        public static string ToHexString(this IEnumerable<byte> byteArray)
        {
            ErrorHandling.CheckForNull(nameof(byteArray), byteArray);

            var stringBuilder = new StringBuilder();

            foreach (var currentByte in byteArray)
            {
                // The x2 format pads each byte to two digits, so the output is always twice as
                // long as the byte count.
                stringBuilder.AppendFormat("{0:x2}", currentByte);
            }

            return stringBuilder.ToString();
        }
    }
}
