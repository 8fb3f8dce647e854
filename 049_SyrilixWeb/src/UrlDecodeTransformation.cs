/*
 * URL-decodes a value, so "a%20b+c" becomes "a b c"; the argument is ignored.
 */
using System.Web;

namespace Syrilix.Web;

public class UrlDecodeTransformation : IValueTransformation
{
    public string Token => ";urlDecode";

    public string Transform(string input, string argument)
    {
        return HttpUtility.UrlDecode(input);
    }
}
