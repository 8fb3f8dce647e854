/*
 * Returns the OAuth authorization URL as the output 'url'. Execute validates the inputs and leaves
 * the URL construction to BuildAuthorizationUrl.
 */
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class OAuthAuthorizationUrlOperation : OAuthAuthorizationBuilder, IRequest
  {
    public string GetOperationName()
    {
      string e = null;
      return e;
    }

    public void Execute(ExecutionContext context)
    {
      this.ValidateInputs(context);

      OAuthSettings oauth = OAuthSettings.Uf(context);
      context.nM("url", OAuthAuthorizationBuilder.BuildAuthorizationUrl(oauth, context));
      context.gu();
    }

    /// <summary>
    /// Only client_id is required. response_type, access_type and approval_prompt each have a
    /// fallback literal and two allowed values. These values are only checked here and are not
    /// otherwise read in this class.
    /// </summary>
    private void ValidateInputs(ExecutionContext context)
    {
      if (StringUtil.oN(context.HZ("client_id")))
        throw new MailChimpException("500", "Input \"client_id\" cannot be empty.");

      string str1 = StringUtil.Yj(context.HZ("response_type"), "code");
      if (!StringUtil.Yb(str1, "CODE") && !StringUtil.Yb(str1, "TOKEN"))
        throw new MailChimpException("500", "Allowed values for \"response_type\" input are \"CODE\" and \"TOKEN\".");

      string str2 = StringUtil.Yj(context.HZ("access_type"), "online");
      if (!StringUtil.Yb(str2, "ONLINE") && !StringUtil.Yb(str2, "OFFLINE"))
        throw new MailChimpException("500", "Allowed values for \"access_type\" input are \"ONLINE\" and \"OFFLINE\".");

      string str3 = StringUtil.Yj(context.HZ("approval_prompt"), "AUTO");
      if (!StringUtil.Yb(str3, "AUTO") && !StringUtil.Yb(str3, "FORCE"))
        throw new MailChimpException("500", "Allowed values for \"approval_prompt\" input are \"AUTO\" and \"FORCE\".");
    }
  }
}
