using System;

namespace Syrilix.Web
{
    /// <summary>
    /// The sign-in addresses of a Dynamics CRM online identity service.
    /// </summary>
    public interface ICrmAuthentication
    {
        String BaseUrl { get; }

        String GetPostRealm(String url);

        String GetFederationUrl(String url);
    }
}
