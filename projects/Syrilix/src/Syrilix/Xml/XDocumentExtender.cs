using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Syrilix.Xml
{
    /// <summary>
    /// Checks XML documents against a schema given as text.
    /// </summary>
    public static class XDocumentExtender
    {
        /// <summary>
        /// Throws an <see cref="XmlSchemaValidationException"/> at the first place where the document breaks the schema.
        /// </summary>
        public static void ValidateAgainstSchema(this XDocument document, string schema)
        {
            var schemas = new XmlSchemaSet();
            using (var reader = XmlReader.Create(new StringReader(schema)))
            {
                schemas.Add(null, reader);
            }

            document.Validate(schemas, null);
        }
    }
}
