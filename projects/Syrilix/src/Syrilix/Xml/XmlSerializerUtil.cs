using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Syrilix.Xml
{
    /// <summary>Objects to and from XML text with the XmlSerializer.</summary>
    public static class XmlSerializerUtil
    {
        public static string SerializeToString(object value, bool indent)
        {
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true }))
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
            }
            return builder.ToString();
        }

        public static T DeserializeFromXMLString<T>(this string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
