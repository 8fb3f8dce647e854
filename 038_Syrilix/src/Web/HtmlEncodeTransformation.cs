/*
 * Value transformation that HTML-encodes the input with HttpUtility and ignores the argument.
 */
using System.Web;

namespace Syrilix.Web
{
    internal class HtmlEncodeTransformation : IValueTransformation
    {
        public string Token => ";htmlEncode";

        public string Transform(string input, string argument)
        {
            return HttpUtility.HtmlEncode(input);
        }
    }
}
