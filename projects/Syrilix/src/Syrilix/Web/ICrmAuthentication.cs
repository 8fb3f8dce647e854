using System;

namespace Syrilix.Web
{
    /// <summary>
    /// The sign-in addresses of a Dynamics CRM online identity service.
    /// </summary>
    public interface ICrmAuthentication
    {
        String BaseUrl { get; }

        /// <summary>
        /// The pattern whose first group reads the PPSX value out of the sign-in page.
        /// </summary>
        String PpsxRegex { get; }

        String GetPostRealm(String url);

        String GetFederationUrl(String url);
    }
}
