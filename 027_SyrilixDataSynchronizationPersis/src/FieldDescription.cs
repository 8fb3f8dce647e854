/*
 * Serializable pair of XML attributes naming one field and its entity; a mapping entry keeps one
 * per side.
 */
using System;
using System.Xml.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = Const.NamespaceCloudConnections)]
    public class FieldDescription
    {
        [XmlAttribute("name")]
        public String Name { get; set; }

        [XmlAttribute("entity")]
        public String Entity { get; set; }
    }
}
