using System;

namespace Syrilix.Common
{
    public static class Base64Extender
    {
        /// <summary>
        /// Decodes Base64 text; false (and null bytes) when the text is null or not Base64.
        /// </summary>
        public static bool TryConvertFromBase64(this string text, out byte[] bytes)
        {
            bytes = null;
            if (text == null)
            {
                return false;
            }

            try
            {
                bytes = Convert.FromBase64String(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
