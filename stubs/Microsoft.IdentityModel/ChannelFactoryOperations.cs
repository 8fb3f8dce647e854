// Stand-in for the Windows Identity Foundation 3.5 assembly Microsoft.IdentityModel: ChannelFactoryOperations.
using System.ServiceModel;

namespace Microsoft.IdentityModel.Protocols.WSTrust
{
    /// <summary>
    /// Prepares a channel factory for issued-token channels: no interactive credential prompt, so
    /// CreateChannelWithIssuedToken can run unattended.
    /// </summary>
    public static class ChannelFactoryOperations
    {
        public static void ConfigureChannelFactory<TChannel>(this ChannelFactory<TChannel> channelFactory)
        {
            if (channelFactory.Credentials != null)
            {
                channelFactory.Credentials.SupportInteractive = false;
            }
        }
    }
}
