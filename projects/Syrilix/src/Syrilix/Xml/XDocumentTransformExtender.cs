using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;

namespace Syrilix.Xml
{
    public static class XDocumentTransformExtender
    {
        /// <summary>
        /// Applies an XSLT stylesheet, given as text, to the document and returns the result.
        /// </summary>
        public static XDocument Transform(this XDocument document, string stylesheet)
        {
            var transform = new XslCompiledTransform();
            using (var reader = XmlReader.Create(new StringReader(stylesheet)))
            {
                transform.Load(reader);
            }

            var result = new XDocument();
            using (var writer = result.CreateWriter())
            {
                transform.Transform(document.CreateReader(), writer);
            }

            return result;
        }
    }
}
