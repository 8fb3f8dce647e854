/*
 * Builds a one-line diagnostic summary of a cookie's properties as space-separated Name: 'value'
 * pairs, with the cookie's value masked.
 */
using System.Globalization;
using System.Net;
using System.Text;

namespace Syrilix.Common
{
    public static class CookieExtender
    {
        public static string GetDetails(this Cookie cookie)
        {
            var stringBuilder = new StringBuilder();

            AppendDetail(stringBuilder, "Name",     cookie.Name);
            // The placeholder takes the place of the real cookie value, so the summary never
            // contains it.
            AppendDetail(stringBuilder, "Value",    "<hidden>");
            AppendDetail(stringBuilder, "Path",     cookie.Path);
            AppendDetail(stringBuilder, "Domain",   cookie.Domain);
            AppendDetail(stringBuilder, "Port",     cookie.Port);
            AppendDetail(stringBuilder, "Expired",  cookie.Expired.ToString());
            // Dates use the invariant culture so the text does not depend on the current thread
            // culture. The booleans and Version use their default ToString.
            AppendDetail(stringBuilder, "Expires",
                         cookie.Expires.ToString(CultureInfo.InvariantCulture));
            AppendDetail(stringBuilder, "HttpOnly", cookie.HttpOnly.ToString());
            AppendDetail(stringBuilder, "Secure",   cookie.Secure.ToString());
            AppendDetail(stringBuilder, "TimeStamp",
                         cookie.TimeStamp.ToString(CultureInfo.InvariantCulture));
            AppendDetail(stringBuilder, "Version",  cookie.Version.ToString());

            // Each detail ends with a space, and TrimEnd drops the last one.
            return stringBuilder.ToString().TrimEnd();
        }

        private static void AppendDetail(StringBuilder stringBuilder, string detailName, string detailValue)
        {
            stringBuilder.Append(string.Format("{0}: '{1}' ", detailName, detailValue));
        }
    }
}
