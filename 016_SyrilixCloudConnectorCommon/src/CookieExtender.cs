/*
 * Builds a one-line description of a Cookie for logging, with the cookie value replaced by
 * '<hidden>' so that the log does not hold it.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;

namespace Syrilix.CloudConnector.Common
{
    public static class CookieExtender
    {
        /// <summary>
        /// Each detail is written as Name: 'value' followed by a space and TrimEnd drops the last
        /// space, giving for example Name: 'sid' Value: '&lt;hidden&gt;' Path: '/' and so on. Dates
        /// use the invariant culture so the text does not depend on the machine's locale.
        /// </summary>
        public static string GetDetails(this Cookie cookie)
        {
            var builder = new StringBuilder();


            AppendDetail(builder, "Name", cookie.Name);
            AppendDetail(builder, "Value", "<hidden>");
            AppendDetail(builder, "Path", cookie.Path);
            AppendDetail(builder, "Domain", cookie.Domain);
            AppendDetail(builder, "Port", cookie.Port);
            AppendDetail(builder, "Expired", cookie.Expired.ToString());
            AppendDetail(builder, "Expires", cookie.Expires.ToString(CultureInfo.InvariantCulture));
            AppendDetail(builder, "HttpOnly", cookie.HttpOnly.ToString());
            AppendDetail(builder, "Secure", cookie.Secure.ToString());
            AppendDetail(builder, "TimeStamp", cookie.TimeStamp.ToString(CultureInfo.InvariantCulture));
            AppendDetail(builder, "Version", cookie.Version.ToString());

            return builder.ToString().TrimEnd();
        }

        private static void AppendDetail(StringBuilder stringBuilder, string detailName, string detailValue)
        {
            stringBuilder.Append(string.Format("{0}: '{1}' ", detailName, detailValue));
        }
    }
}
