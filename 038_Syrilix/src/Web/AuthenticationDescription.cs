/*
 * Builds a parsed description of one authentication configuration from an XML node and a set of
 * global regular-expression XML nodes. The constructor runs XPath queries, and a creation function
 * turns each matched node into an action, event handler or regular expression. Attributes and
 * child elements become one name-to-value dictionary. Global regular expressions are checked for
 * duplicate names and then merged with the local ones. The exposed collections, apart from the
 * merged expressions' global part, are deferred LINQ queries, so their objects are built again
 * each time they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class AuthenticationDescription
    {
        public string Name { get; }

        public IEnumerable<ActionDescription> Actions { get; }

        public IEnumerable<ActionDescription> ScopeIdentifierActions { get; }

        public IEnumerable<RegularExpression> RegularExpressions { get; }

        public IEnumerable<EventHandlerDescription> EventHandlers { get; }

        public AuthenticationDescription(string name, XmlNode authenticationXmlDocument,
            IEnumerable<XmlNode> globalRegularExpressionsXmlDocument)
        {
            Name = name;

            ErrorHandling.CheckForNull(nameof(authenticationXmlDocument), authenticationXmlDocument);
            ErrorHandling.CheckForNull(nameof(globalRegularExpressionsXmlDocument),
                globalRegularExpressionsXmlDocument);

            // XPath paths starting with "/" are evaluated from the document root, whatever node is
            // passed. Every child element of Actions becomes an action named after its element
            // name.
            Actions = CreateNodeObjects(authenticationXmlDocument, "/Authentication/Actions/*", CreateAction);
            EventHandlers = CreateNodeObjects(authenticationXmlDocument, "/Authentication/EventHandlers/EventHandler",
                CreateEventhandler);
            ScopeIdentifierActions = CreateNodeObjects(authenticationXmlDocument,
                "/Authentication/ScopeIdentification/*", CreateAction);

            var globalRegularExpressions = CreateNodeObjects(globalRegularExpressionsXmlDocument,
                    "/RegularExpressions/RegularExpression", CreateRegularExpression)
                .ToList();
            // Only the global list is checked for duplicates. It is materialised first so the
            // check and the merge see the same objects.
            CheckForDuplicates(globalRegularExpressions);
            var localRegularExpressions = CreateNodeObjects(authenticationXmlDocument,
                "/Authentication/RegularExpressions/RegularExpression", CreateRegularExpression);
            // A local expression replaces any global one with the same name. For example, global
            // {A, B} and local {B, C} give A, the local B, and C.
            RegularExpressions = Merge(globalRegularExpressions, localRegularExpressions);
        }

        private EventHandlerDescription CreateEventhandler(XmlNode node)
        {
            var attributeValues = GetAttributeValues(node);
            // "*" is relative to the handler node, so each of its child elements becomes one of
            // its actions.
            var actions = CreateNodeObjects(node, "*", CreateAction);
            return new EventHandlerDescription(attributeValues, actions);
        }

        private static IEnumerable<T> CreateNodeObjects<T>(IEnumerable<XmlNode> parentNodes, string xPath,
            Func<XmlNode, T> creation)
        {
            // Flattens the matches from every parent node into one sequence, in parent order.
            return parentNodes.SelectMany(x => CreateNodeObjects(x, xPath, creation));
        }

        private static IEnumerable<T> CreateNodeObjects<T>(XmlNode parentNode, string xPath, Func<XmlNode, T> creation)
        {
            var actionNodes = parentNode.SelectNodes(xPath);
            if (actionNodes == null)
            {
                // Gives callers an empty sequence instead of null when no node list is returned.
                return new T[0];
            }

            return actionNodes.Cast<XmlNode>().Select(creation);
        }

        private static ActionDescription CreateAction(XmlNode node) =>
            new ActionDescription(node.Name, GetAttributesAndChildElementValues(node));

        private static RegularExpression CreateRegularExpression(XmlNode node)
        {
            var attributes = GetAttributesAndChildElementValues(node);

            // The indexer throws KeyNotFoundException when the Name or Expression attribute or
            // child element is missing.
            return new RegularExpression(attributes["Name"].ToString(), attributes["Expression"].ToString());
        }

        private static IDictionary<string, object> GetAttributesAndChildElementValues(XmlNode node)
        {
            var attributeValues = GetAttributeValues(node);
            var childElements = GetChildElementValues(node);
            // ToDictionary throws ArgumentException if an attribute and a child element share a
            // name. For example, Name="x" together with a child <Name> fails.
            return attributeValues
                .Select(x => new KeyValuePair<string, object>(x.Key, x.Value))
                .Concat(childElements)
                .ToDictionary(x => x.Key, y => y.Value);
        }

        private static IDictionary<string, string> GetAttributeValues(XmlNode node)
        {
            var attributes = new Dictionary<string, string>();
            var xmlAttributeCollection = node.Attributes;
            if (xmlAttributeCollection == null)
            {
                return attributes;
            }

            foreach (XmlAttribute attribute in xmlAttributeCollection)
            {
                attributes.Add(attribute.Name, attribute.Value);
            }

            return attributes;
        }

        private static IDictionary<string, object> GetChildElementValues(XmlNode node)
        {
            // Only element children are read; text, comments and other non-element children
            // are skipped.
            return node.ChildNodes.OfType<XmlElement>()
                .ToDictionary(x => x.Name, GetNodeValue);
        }

        private static object GetNodeValue(XmlNode xmlNode)
        {
            // Only the first child decides the shape. Text or an empty element gives InnerText. A
            // leading element gives a list with one dictionary per child node.
            if (xmlNode.FirstChild == null || xmlNode.FirstChild.NodeType != XmlNodeType.Element)
            {
                return xmlNode.InnerText;
            }

            return CreateChildNodeList(xmlNode);
        }

        private static IEnumerable<IDictionary<string, object>> CreateChildNodeList(XmlNode parentNode)
        {
            // Each child node is parsed recursively, so nested elements become nested dictionaries
            // and lists.
            return parentNode.ChildNodes.Cast<XmlNode>().Select(GetAttributesAndChildElementValues);
        }

        private static void CheckForDuplicates(IEnumerable<RegularExpression> regularExpressions)
        {
            // Only the first group with more than one member is reported, with its count and name.
            var duplicatedRegularExpressions = regularExpressions
                .GroupBy(x => x.Name)
                .FirstOrDefault(x => x.Count() > 1);

            if (duplicatedRegularExpressions != null)
            {
                throw ErrorHandling.CreateException(Syrilix_Web_Texts.DuplicateGlobalRegexErrorMessage,
                    duplicatedRegularExpressions.Count(),
                    duplicatedRegularExpressions.Key);
            }
        }

        private static IEnumerable<RegularExpression> Merge(IEnumerable<RegularExpression> globalRegularExpressions,
            IEnumerable<RegularExpression> localRegularExpressions)
        {
            return globalRegularExpressions
                .Where(x => !localRegularExpressions.Any(y => x.Name.Equals(y.Name))).Concat(localRegularExpressions);
        }
    }
}
