using System.Text;

namespace Syrilix.License.Base
{
    /// <summary>
    /// Escapes the XML special characters of evidence values and turns the escapes back.
    /// </summary>
    public static class XmlUtility
    {
        public static string Encode(this string value)
        {
            if (value == null)
            {
                return null;
            }

            var builder = new StringBuilder(value.Length);
            foreach (char character in value)
            {
                switch (character)
                {
                    case '&': builder.Append("&amp;"); break;
                    case '<': builder.Append("&lt;"); break;
                    case '>': builder.Append("&gt;"); break;
                    case '"': builder.Append("&quot;"); break;
                    case '\'': builder.Append("&apos;"); break;
                    default: builder.Append(character); break;
                }
            }

            return builder.ToString();
        }

        public static string Decode(this string value)
        {
            if (value == null)
            {
                return null;
            }

            // &amp; goes last, so an escaped escape such as "&amp;lt;" becomes "&lt;" and not "<".
            return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
