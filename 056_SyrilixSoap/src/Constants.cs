/*
 * Holds the provider name and the keys for the Domain, Protocol and WsdlQuery connection-string
 * settings.
 */
namespace Syrilix.Soap
{
    public static class Constants
    {
        public const string ProviderName = "Syrilix.Data.SoapProvider";
        public const string ConnectionStringDomain = "Domain";
        public const string ConnectionStringProtocol = "Protocol";
        public const string ConnectionStringWsdlQuery = "WsdlQuery";
    }
}
