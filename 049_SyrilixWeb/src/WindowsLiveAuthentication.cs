/*
 * Supplies sign-in settings for one CRM authentication mode: a fixed login base URL and sign-in
 * path, a realm built from the CRM URL, and no federation URL.
 */
namespace Syrilix.Web
{
    public class WindowsLiveAuthentication : ICrmAuthentication
    {
        public string BaseUrl => "https://login.live.com";

        public string SignInUrl => "portal/signin/signin.aspx";

        public string GetPostRealm(string url)
        {
            var crmSystemName = CrmUrlUtility.GetCrmSystemName(url);
            // For a system name of abc the realm becomes urn:abc:dynamics.com.
            return string.Format("urn:{0}:dynamics.com", crmSystemName);
        }

        public string GetFederationUrl(string url)
        {
            return null;
        }

        /// <summary>
        /// Group 1 captures the word characters inside the single quotes after AW:.
        /// </summary>
        public string PpsxRegex => "AW:'(\\w*)'";

        public string Description => "CRM-Live-ID";
    }
}
