/*
 * Checks shared by the result handlers: whether a string parses as a well-formed XML document, and
 * whether a type counts as a simple scalar.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Syrilix.Soap.SoapProxy
{
   internal static class TypeAnalyzer
   {
      public static bool IsMinimallyValidXml(string contents)
      {
         if (string.IsNullOrEmpty(contents))
            return false;
         return IsMinimallyValidXml((Stream)new MemoryStream(Encoding.UTF8.GetBytes(contents)));
      }

      public static bool IsMinimallyValidXml(Stream stream)
      {
         var settings = new XmlReaderSettings
         {
            CheckCharacters = true,
            ConformanceLevel = ConformanceLevel.Document,
            DtdProcessing = DtdProcessing.Ignore,
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            IgnoreWhitespace = true,
            ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None,
            ValidationType = ValidationType.None
         };
         using (var xmlReader = XmlReader.Create(stream, settings))
         {
            // Reading to the end checks well-formedness only, with DTDs ignored and no schema
            // validation. Only XmlException is turned into false.
            try
            {
               while (xmlReader.Read()) ;
               return true;
            }
            catch (XmlException) { return false; }
         }
      }

      public static bool IsTypeSimple(Type type)
      {
         // Decimal and Guid are not primitive, so they do not count as simple. An int? does count,
         // through its underlying int.
         return type.IsPrimitive
             || type == typeof(String)
             || type == typeof(DateTime)
             || (Nullable.GetUnderlyingType(type) != null && IsTypeSimple(Nullable.GetUnderlyingType(type)));
      }
   }
}
