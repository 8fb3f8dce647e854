/*
 * Value transformation that HTML-decodes the input with HttpUtility and ignores the argument.
 */
using System.Web;

namespace Syrilix.Web
{
    internal class HtmlDecodeTransformation : IValueTransformation
    {
        public string Token => ";htmlDecode";

        public string Transform(string input, string argument)
        {
            return HttpUtility.HtmlDecode(input);
        }
    }
}
