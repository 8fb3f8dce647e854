/*
 * Holds one focused entity's name for XML serialization, written as a "name" attribute under the
 * cloudConnections schema namespace.
 */
namespace Syrilix.Data.Synchronization.Persistence
{
    using global::System.Xml.Serialization;

    [XmlType(AnonymousType = true, Namespace = "http://www.cloudsync.example/schemas/cloudConnections")]
    public class FocusedEntity
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public FocusedEntity()
        {
        }

        public FocusedEntity(string focusedEntity)
        {
            this.Name = focusedEntity;
        }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }
}
