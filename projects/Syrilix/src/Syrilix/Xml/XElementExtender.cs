using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Syrilix.Xml
{
    /// <summary>
    /// Reads typed attribute values and XPath results of XML nodes.
    /// </summary>
    public static class XElementExtender
    {
        /// <summary>
        /// The attribute's text converted to T (invariant culture); the default when the attribute
        /// is missing.
        /// </summary>
        public static T ReadAttributeValue<T>(this XElement element, string attributeName, T defaultValue)
        {
            return (T)element.ReadAttributeValue(typeof(T), attributeName, defaultValue);
        }

        public static object ReadAttributeValue(this XElement element, Type type, string attributeName, object defaultValue)
        {
            var attribute = element.Attribute(attributeName);
            if (attribute == null)
            {
                return defaultValue;
            }

            var targetType = Nullable.GetUnderlyingType(type) ?? type;
            if (targetType == typeof(string))
            {
                return attribute.Value;
            }

            return TypeDescriptor.GetConverter(targetType).ConvertFromInvariantString(attribute.Value);
        }

        /// <summary>
        /// The value the expression selects: the text of the first node, or a computed string,
        /// number or truth value as text; null when nothing is selected.
        /// </summary>
        public static string XPathSelectValue(this XNode node, string expression, IXmlNamespaceResolver resolver)
        {
            var result = node.XPathEvaluate(expression, resolver);
            if (result is IEnumerable sequence && !(result is string))
            {
                switch (sequence.Cast<object>().FirstOrDefault())
                {
                    case XElement element:
                        return element.Value;
                    case XAttribute attribute:
                        return attribute.Value;
                    case XText text:
                        return text.Value;
                    case null:
                        return null;
                    case object other:
                        return other.ToString();
                }
            }

            return Convert.ToString(result, CultureInfo.InvariantCulture);
        }
    }
}
