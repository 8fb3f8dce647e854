using System.Text;

namespace Syrilix.Web
{
    internal abstract class BaseAuthentication : IAuthentication
    {
        public abstract void Authenticate(AuthenticationData authenticationData, bool forceNewAuth);

        public virtual object GetScopeIdentifier(AuthenticationData authenticationData)
        {
            StringBuilder identifier = new StringBuilder();

            string url = string.Empty;
            if (!string.IsNullOrEmpty(authenticationData.Url))
            {
                System.Uri uri = new System.Uri(authenticationData.Url);
                url = uri.GetComponents(System.UriComponents.Scheme | System.UriComponents.Host, System.UriFormat.Unescaped);
            }

            identifier.Append(url);
            identifier.Append(";");
            identifier.Append(this);

            return identifier.ToString();
        }
    }
}
