using System.ServiceModel.Security;

namespace Syrilix.Web
{
    /// <summary>
    /// A WS-Trust version: the request-type and key-type URIs of an issue request, and the channel
    /// factory setting that goes with them.
    /// </summary>
    internal interface ITrustFormat
    {
        string Issue { get; }

        string Bearer { get; }

        void Assign(WSTrustChannelFactory factory);
    }
}
