/*
 * Holds two type checks used by the result handlers. One tells whether text is a well-formed XML
 * document; the other tells whether a type fits a single column value.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace Syrilix.Soap.SoapProxy
{
    static class TypeAnalyzer
    {
        public static bool IsMinimallyValidXml(string contents)
        {
            // Null or empty text is rejected before any reader is created.
            if (string.IsNullOrEmpty(contents))
                return false;

            return IsMinimallyValidXml(new MemoryStream(Encoding.UTF8.GetBytes(contents)));
        }

        public static bool IsMinimallyValidXml(Stream stream)
        {
            var settings = new XmlReaderSettings()
            {
                CheckCharacters = true,
                ConformanceLevel = ConformanceLevel.Document,
                DtdProcessing = DtdProcessing.Ignore,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                IgnoreWhitespace = true,
                ValidationFlags = XmlSchemaValidationFlags.None,
                ValidationType = ValidationType.None
            };

            using (var reader = XmlReader.Create(stream, settings))
            {
                try
                {
                    // Reading to the end forces a full parse; any XmlException, including a
                    // missing or second root under document conformance, means false.
                    while (reader.Read()) { }
                    return true;
                }
                catch (XmlException)
                {
                    return false;
                }
            }
        }

        public static bool IsTypeSimple(Type type)
        {
            // Primitive covers int, bool, double and char but not decimal, so decimal is not
            // simple while int? is, through its underlying int.
            return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime)
                || Nullable.GetUnderlyingType(type) != null && IsTypeSimple(Nullable.GetUnderlyingType(type));
        }
    }
}
