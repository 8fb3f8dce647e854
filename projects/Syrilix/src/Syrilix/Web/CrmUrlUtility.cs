using System;

namespace Syrilix.Web
{
    public static class CrmUrlUtility
    {
        /// <summary>
        /// The system (organization) name of a Dynamics CRM address: the first label of its host,
        /// for example "contoso" for "https://contoso.crm4.dynamics.com/main.aspx". Empty when the
        /// text is not an absolute address.
        /// </summary>
        public static string GetCrmSystemName(string url)
        {
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return string.Empty;
            }

            var host = uri.Host;
            var dot = host.IndexOf('.');
            return dot < 0 ? host : host.Substring(0, dot);
        }
    }
}
