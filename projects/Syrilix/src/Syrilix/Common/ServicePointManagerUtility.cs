using System.Net;

namespace Syrilix.Common
{
    public static class ServicePointManagerUtility
    {
        /// <summary>
        /// Lets outgoing HTTPS connections of this process use TLS 1.1 and 1.2 in addition to the protocols already allowed.
        /// </summary>
        public static void InitializeSecurityProtocol()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
    }
}
