/*
 * Describes one mapping between an OData property name and its public name, limited to a direction
 * and a set of OData versions.
 */
using System.Collections.Generic;

namespace Syrilix.OData
{
    internal class RenamingConfiguration
    {
        public Direction Direction { get; private set; }
        public IEnumerable<ODataVersion> Versions { get; private set; }
        public string ODataName { get; private set; }
        public string PublicName { get; private set; }

        /// <summary>
        /// This overload applies the mapping in both directions.
        /// </summary>
        public RenamingConfiguration(string oDataName, string publicName, params ODataVersion[] versions)
            : this(Direction.Both, oDataName, publicName, versions)
        {
        }

        public RenamingConfiguration(Direction direction, string oDataName, string publicName, params ODataVersion[] versions)
        {
            Direction = direction;
            // Stores the params array itself, not a copy.
            Versions = versions;
            ODataName = oDataName;
            PublicName = publicName;
        }
    }
}
