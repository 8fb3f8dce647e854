/*
 * Supplies the Microsoft Online settings for CRM Online sign-in: a fixed login base URL, a pattern
 * capturing the PPSX hidden input's value, and realm and federation URLs derived from the CRM
 * system name in the target URL.
 */
namespace Syrilix.Web
{

  public class MicrosoftOnlineAuthentication : ICrmAuthentication
  {
    public string BaseUrl => "https://login.microsoftonline.com";

    public string SignInUrl => "default.aspx";

    public string PpsxRegex => "<input[^>]+name=\"PPSX\"[^>]+value=\"([^\"]*)\"[^>]*>";

    public string Description => "CRM-Online";

    public string GetPostRealm(string url)
    {
      string crmSystemName = CrmUrlUtility.GetCrmSystemName(url);
      return string.Format("https://dynamics{0}.accesscontrol.windows.net", crmSystemName);
    }

    public string GetFederationUrl(string url)
    {
      return this.GetPostRealm(url) + "/v2/wsfederation";
    }
  }
}
