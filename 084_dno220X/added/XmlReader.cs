using System;
using System.Xml;

namespace dno220X
{
    /// <summary>
    /// An XML document read by paths: "/[1]" is the root element, "/[1]/[2]" its second child element; a part may
    /// also be a name ("/envelope/body") or a name with a position ("/row[2]"). The current element's name, text,
    /// attributes and child elements are read by position.
    /// </summary>
    internal class XmlPathReader
    {
        private XmlDocument document;
        private XmlElement current;
        private string currentPath = "/";

        /// <summary>Loads the document.</summary>
        public void MA(string xml)
        {
            document = new XmlDocument();
            document.LoadXml(xml);
            current = null;
            currentPath = "/";
        }

        /// <summary>Takes a setting of the reader (path resolving mode); paths here always resolve one element.</summary>
        public void Mk(string setting) { }

        /// <summary>Moves to the element at a path.</summary>
        public void MM(string path)
        {
            if (document == null) throw new Ew("500", "No XML document is loaded.");
            XmlNode node = document;
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part;
                int position = 1;
                int open = part.IndexOf('[');
                if (open >= 0)
                {
                    name = part.Substring(0, open);
                    position = int.Parse(part.Substring(open + 1, part.IndexOf(']') - open - 1));
                }
                XmlElement found = null;
                int seen = 0;
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child is XmlElement && (name.Length == 0 || string.Equals(child.LocalName, name, StringComparison.OrdinalIgnoreCase)) && ++seen == position)
                    {
                        found = (XmlElement)child;
                        break;
                    }
                }
                if (found == null) throw new Ew("500", "The XML path " + path + " does not exist.");
                node = found;
            }
            current = node as XmlElement;
            currentPath = path;
        }

        /// <summary>The path of the current element.</summary>
        public string M() { return currentPath; }

        /// <summary>The current element's name.</summary>
        public string n() { return current.LocalName; }

        /// <summary>The current element's text.</summary>
        public string y() { return current.InnerText; }

        /// <summary>The number of attributes of the current element.</summary>
        public int h() { return current.Attributes.Count; }

        /// <summary>An attribute's name.</summary>
        public string p(int index) { return current.Attributes[index].LocalName; }

        /// <summary>An attribute's value.</summary>
        public string W(int index) { return current.Attributes[index].Value; }

        /// <summary>The number of child elements of the current element.</summary>
        public int v()
        {
            int count = 0;
            foreach (XmlNode child in current.ChildNodes) if (child is XmlElement) count++;
            return count;
        }

        /// <summary>A child element's name.</summary>
        public string l(int index)
        {
            int count = 0;
            foreach (XmlNode child in current.ChildNodes)
            {
                if (child is XmlElement && count++ == index) return child.LocalName;
            }
            throw new ArgumentOutOfRangeException("index");
        }
    }
}
