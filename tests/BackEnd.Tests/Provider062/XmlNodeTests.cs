using App.BingAdo;
using Xunit;

namespace BackEnd.Tests.Provider062
{
    /// <summary>The part's XML nodes: attribute filters in a path step ("a[@x='v']") and an attribute's text.</summary>
    public class XmlNodeTests
    {
        [Fact]
        public void AnAttributeFilterMatchesTheAttributesValueAlsoWhenEmpty()
        {
            XPathNode root = new XPathNode();
            XPathNode one = Child(root, "1"), empty = Child(root, "");
            TreeNode tree = new TreeNode();
            tree.AppendChild(new TreeNode());
            PathNode paths = new PathNode();
            ObjectList attributes = new ObjectList();
            attributes.Add(new XmlAttribute2("x", "", "", ""));
            PathNode emptyPath = new PathNode(paths, new PathNodeName(new QualifiedName("a")), attributes, new ObjectList(), 0, 0, null, 0);
            paths.AppendChild(emptyPath);

            Assert.Same(one, root.Select(new PathSteps("a[@x='1']"), false));
            Assert.Same(empty, root.Select(new PathSteps("a[@x=\"\"]"), false));
            Assert.Null(tree.Select(new PathStep("a[@x='']"), false));
            Assert.Same(emptyPath, paths.SelectNode(new PathStep("a[@x='']"), false));
        }

        [Fact]
        public void AnAttributeIsWrittenWithItsValue()
        {
            Assert.Equal("x=\"v\"", new XmlAttribute("x", "v", "", "").ToString());
            Assert.Equal("x='\"v\"'", new XmlAttribute2("x", "", "", "\"v\"").ToString());
        }

        private static XPathNode Child(XPathNode root, string value)
        {
            XmlItemList attributes = new XmlItemList();
            attributes.Add(new XmlAttribute("x", value, "", ""));
            XPathNode child = new XPathNode(root, new NodeName("a"), attributes, new XmlItemList(), 0, 0);
            root.AppendChild(child);
            return child;
        }
    }
}
