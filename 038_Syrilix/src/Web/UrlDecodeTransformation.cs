/*
 * Transformation under ";urlDecode" that URL-decodes its input with HttpUtility and ignores the
 * argument.
 */
using System.Web;

namespace Syrilix.Web
{
    internal class UrlDecodeTransformation : IValueTransformation
    {
        public string Token => ";urlDecode";

        public string Transform(string input, string argument)
        {
            return HttpUtility.UrlDecode(input);
        }
    }
}
