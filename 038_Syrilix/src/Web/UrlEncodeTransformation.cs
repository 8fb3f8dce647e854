/*
 * Implements the ";urlEncode" placeholder transformation by URL-encoding the input with
 * HttpUtility.UrlEncode, ignoring any argument.
 */
using System.Web;

namespace Syrilix.Web
{
    internal class UrlEncodeTransformation : IValueTransformation
    {
        public string Token
        {
            get { return ";urlEncode"; }
        }

        public string Transform(string input, string argument)
        {
            return HttpUtility.UrlEncode(input);
        }
    }
}
