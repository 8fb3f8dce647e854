using System.Collections.Generic;

namespace Syrilix.OData
{
    /// <summary>
    /// A class for preconfigured renamings.
    /// </summary>
    internal class RenamingConfiguration
    {
        /// <summary>
        /// Gets or sets the direction of the renaming configuration.
        /// <para><see cref="Direction.Incoming"/> causes only deserialized records to be renamed.</para>
        /// <para><see cref="Direction.Outgoing"/> causes only serialized records to be renamed.</para>
        /// <para><see cref="Direction.Both"/> causes both serialized and deserialized records to be renamed.</para>
        /// </summary>
        /// <value>The direction of the configuration.</value>
        public Direction Direction { get; private set; }

        /// <summary>The versions that this configuration should apply to. If left empty then this configuration will apply to all versions.</summary>
        public IEnumerable<ODataVersion> Versions { get; private set; }

        /// <summary>
        /// Gets or sets the OData's name.
        /// </summary>
        /// <value>The name as used in OData-speak.</value>
        public string ODataName { get; private set; }

        /// <summary>
        /// Gets or sets the public name.
        /// </summary>
        /// <value>The name as used in the public API.</value>
        public string PublicName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenamingConfiguration"/> class.
        /// This will configure renaming in both directions.
        /// </summary>
        /// <param name="oDataName">The OData's name.</param>
        /// <param name="publicName">The public name.</param>
        /// <param name="versions">The OData-versions that this configuration applies to. If left empty it applies to all versions.</param>
        public RenamingConfiguration(string oDataName, string publicName, params ODataVersion[] versions) : this(Direction.Both, oDataName, publicName, versions)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenamingConfiguration"/> class.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <param name="oDataName">The OData's name.</param>
        /// <param name="publicName">The public name.</param>
        /// <param name="versions">The OData-versions that this configuration applies to. If left empty it applies to all versions.</param>
        public RenamingConfiguration(Direction direction, string oDataName, string publicName, params ODataVersion[] versions)
        {
            // Copies the values as passed; an empty versions array means the renaming applies to
            // all versions.
            Direction = direction;
            Versions = versions;
            ODataName = oDataName;
            PublicName = publicName;
        }
    }

    /// <summary>
    /// Links one serializer to one OData version; a serializer added for several versions gets one
    /// entry per version.
    /// </summary>
    internal class SerializerConfiguration
    {
        public ODataVersion Version { get; set; }
        public Data.Sdr.IRecordSerializer Serializer { get; set; }
        public SerializerConfiguration(ODataVersion version, Data.Sdr.IRecordSerializer serializer)
        {
            Version = version;
            Serializer = serializer;
        }
    }
}
