/*
 * Default base for authentications: cacheable unless overridden, with a scope identifier made of
 * the request's scheme and host plus the authentication's name.
 */
using System;
using System.Text;

namespace Syrilix.Web
{
  public abstract class BaseAuthentication : IAuthentication
  {
    public abstract void Authenticate(AuthenticationData authenticationData, Boolean forceNewAuth);

    public virtual Boolean IsCacheable => true;

    public virtual Object GetScopeIdentifier(AuthenticationData authenticationData)
    {
      var scopeIdentifierBuilder = new StringBuilder();
      var baseUrl = String.Empty;

      if (!String.IsNullOrEmpty(authenticationData.Url))
      {
        if (Uri.TryCreate(authenticationData.Url, UriKind.Absolute, out var uri))
        {
          baseUrl = uri.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.Unescaped);
        }
        else
        {
          baseUrl = authenticationData.Url;
        }
      }

      scopeIdentifierBuilder.Append(baseUrl);
      scopeIdentifierBuilder.Append(";");
      scopeIdentifierBuilder.Append(this);

      return scopeIdentifierBuilder.ToString();
    }
  }
}
