// Stand-in for Microsoft.SharePoint.Utilities, SPContext and Microsoft.SharePoint.WebControls.BaseFieldControl.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    /// <summary>The site and web of the current request; null outside a request (timer jobs, receivers).</summary>
    public class SPContext
    {
        public static SPContext Current { get; set; }
        public SPWeb Web { get; set; }
        public SPSite Site => Web?.Site;
        public SPList List { get; set; }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUtility
    {
        /// <summary>
        /// Resolves "$Resources:key" from the resource file &lt;resourceFile&gt;.&lt;lcid&gt;.resx, or else
        /// &lt;resourceFile&gt;.resx, in the host's Resources folder; an unresolved token comes back unchanged.
        /// </summary>
        public static string GetLocalizedString(string source, string defaultResourceFile, uint language)
        {
            const string prefix = "$Resources:";
            if (source == null || !source.StartsWith(prefix, StringComparison.Ordinal)) return source;
            string key = source.Substring(prefix.Length);
            string file = defaultResourceFile;
            int comma = key.IndexOf(',');
            if (comma >= 0) { file = key.Substring(0, comma); key = key.Substring(comma + 1); }
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            foreach (var candidate in new[] { file + "." + language + ".resx", file + ".resx" })
            {
                string path = Path.Combine(folder, candidate);
                if (!File.Exists(path)) continue;
                var value = XDocument.Load(path).Root.Elements("data").FirstOrDefault(d => (string)d.Attribute("name") == key)?.Element("value")?.Value;
                if (value != null) return value;
            }
            return source;
        }

        /// <summary>Redirects the response; with RelativeToLayoutsPage the URL is taken under the web's _layouts folder.</summary>
        public static bool Redirect(string url, SPRedirectFlags flags, System.Web.HttpContext context)
        {
            if ((flags & (SPRedirectFlags.RelativeToLayoutsPage | SPRedirectFlags.RelativeToLocalizedLayoutsPage)) != 0)
                url = SPUrlUtility.CombineUrl((SPContext.Current?.Web?.Url ?? string.Empty) + "/_layouts/15", url);
            context.Response.Redirect(url, (flags & SPRedirectFlags.DoNotEndResponse) == 0);
            return true;
        }

        /// <summary>Ends the request with the error page's message (the stand-in raises it to the host).</summary>
        public static void TransferToErrorPage(string message, string linkText, string linkUrl)
        {
            throw new SPException(message);
        }

        /// <summary>A posted form must carry the request digest the page issued.</summary>
        public static bool ValidateFormDigest()
        {
            var request = System.Web.HttpContext.Current?.Request;
            if (request == null || request.HttpMethod != "POST") return true;
            if (string.IsNullOrEmpty(request.Form["__REQUESTDIGEST"])) throw new SPException("The security validation for this page is invalid.");
            return true;
        }

        public static string CreateISO8601DateTimeFromSystemDateTime(DateTime dateTime) =>
            dateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        /// <summary>Sends through the farm's outgoing mail server; the stand-in farm has none configured, so no mail goes out.</summary>
        public static bool SendEmail(SPWeb web, bool appendHtmlTag, bool htmlEncode, string to, string subject, string htmlBody)
        {
            System.Diagnostics.Trace.WriteLine("No outgoing e-mail server is configured; mail to <" + to + "> with subject <" + subject + "> not sent.", "SharePoint");
            return false;
        }
    }

    [Flags]
    public enum SPRedirectFlags { Default = 0, CheckUrl = 1, Static = 2, Trusted = 4, RelativeToLayoutsPage = 8, UseSource = 16, DoNotEndResponse = 32, DoNotEncodeUrl = 64, RelativeToLocalizedLayoutsPage = 128 }

    public static class SPHttpUtility
    {
        public static string HtmlEncode(string value) => WebUtility.HtmlEncode(value);
        public static string UrlKeyValueDecode(string value) => System.Web.HttpUtility.UrlDecode(value);
        public static string UrlKeyValueEncode(string value) => System.Web.HttpUtility.UrlEncode(value);
        public static string UrlKeyValueEncode(Guid id) => UrlKeyValueEncode(id.ToString("B").ToUpperInvariant());
    }

    public static class SPUrlUtility
    {
        public static string CombineUrl(string baseUrlPath, string additionalNodes) =>
            (baseUrlPath ?? string.Empty).TrimEnd('/') + "/" + (additionalNodes ?? string.Empty).TrimStart('/');
    }
}

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>The control a field renders with on forms.</summary>
    public class BaseFieldControl : System.Web.UI.Control
    {
        public SPField Field { get; set; }
    }
}
