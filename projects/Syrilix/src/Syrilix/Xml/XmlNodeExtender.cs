using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Syrilix.Xml
{
    /// <summary>Typed reads of attributes and XPath nodes of an XmlNode; what is missing reads as the default.</summary>
    public static class XmlNodeExtender
    {
        public static T ReadAttribute<T>(this XmlNode node, string name, T defaultValue)
        {
            var attribute = node?.Attributes?[name];
            return attribute == null ? defaultValue : ConvertText<T>(attribute.Value);
        }

        public static T ReadNodeValue<T>(this XmlNode node, string xpath, T defaultValue)
        {
            var selected = node?.SelectSingleNode(xpath);
            return selected == null ? defaultValue : ConvertText<T>(selected.InnerText);
        }

        public static bool NodeExists(this XmlNode node, string xpath)
        {
            return node?.SelectSingleNode(xpath) != null;
        }

        /// <summary>A namespace manager that knows every prefix the document declares.</summary>
        public static XmlNamespaceManager GetNamespaceManager(this XDocument document)
        {
            var manager = new XmlNamespaceManager(new NameTable());
            foreach (var declaration in document.Descendants().Attributes().Where(x => x.IsNamespaceDeclaration && x.Name.Namespace == XNamespace.Xmlns))
            {
                if (!manager.HasNamespace(declaration.Name.LocalName))
                    manager.AddNamespace(declaration.Name.LocalName, declaration.Value);
            }
            return manager;
        }

        /// <summary>Text to T: enums by name ignoring case, booleans as true/false in any case, others in the invariant culture.</summary>
        private static T ConvertText<T>(string text)
        {
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(string))
                return (T)(object)text;
            if (type.IsEnum)
                return (T)Enum.Parse(type, text, true);
            if (type == typeof(DateTime))
                return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
