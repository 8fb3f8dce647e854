/*
 * Pairs an OData version with the record serializer used for it; both stay settable after
 * construction.
 */
using Syrilix.Data.Sdr;

namespace Syrilix.OData
{
    internal class SerializerConfiguration
    {
        public ODataVersion Version { get; set; }
        public IRecordSerializer Serializer { get; set; }

        public SerializerConfiguration(ODataVersion version, IRecordSerializer serializer)
        {
            Version = version;
            Serializer = serializer;
        }
    }
}
