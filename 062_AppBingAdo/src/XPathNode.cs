namespace App.BingAdo {
    using System;
    /// <remarks>The XML Node class.</remarks>

    internal sealed class XPathNode : XmlNodeBase {
        /// <summary>Parent reference.</summary>
        private XPathNode parent;
        /// <summary>Prev XML node reference.</summary>
        private XPathNode pdcPrev;
        /// <summary>Next XML node reference.</summary>
        private XPathNode pdcNext;
        /// <summary>Child XML node reference.</summary>
        private XPathNode pdcChild;
        /// <summary>Last XML child node reference.</summary>
        private XPathNode pdcLastChild;
        /// <summary>This is the namespace declaration list.</summary>
        internal XmlItemList Namespaces;
        /// <summary>This is the attribute list.</summary>
        internal XmlItemList Attributes;
        /// <summary>This is the cached list of child nodes.</summary>
        internal XmlItemList ChildCache;
        /// <summary>This is the node text.</summary>
        internal String TextBuffer;
        /// <summary>This is the node start position.</summary>
        internal int Position;
        internal int NodeOrder;
        /// <summary>This is the node end position.</summary>
        internal int Sequence;
        internal int Marker;
        /// <summary>This is the count of child nodes.</summary>
        private int size;
        /// <summary>This is the root node flag.  If the root node
        /// this is set to true.</summary>
        private bool rootNode;
        /// <summary>The node name object.</summary>
        private NodeName ns;

        /// <summary> Basic constructor.  This is an XML node.</summary>
        public XPathNode() {
            Namespaces = new XmlItemList();
            Attributes = new XmlItemList();
            ns = new NodeName();
            rootNode = true;
            this.TextBuffer = "";
        }
        internal XPathNode(XPathNode parent, NodeName ns, XmlItemList attr, XmlItemList data,
                    int startPos, int endPos) {
            this.parent = parent;
            this.ns = ns;
            rootNode = false;
            this.Attributes = attr;
            this.Namespaces = data;
            this.Position = startPos;
            Sequence = endPos;
            this.TextBuffer = "";
        }

        /// <summary> Returns the node name.</summary>
        /// <returns> the node name.</returns>
        public String GetName() {
            String ret = ns.Name;
            return (ret);
        }

        /// <summary> Returns the node path leading up to this node.</summary>
        /// <returns> the node path.</returns>
        public String GetBasePath() {
            String ret = ns.BasePath;
            return (ret);
        }

        /// <summary> Returns the node prefix.</summary>
        /// <returns> the prefix.</returns>
        public String GetPrefix() {
            String ret = ns.Prefix;
            return (ret);
        }

        /// <summary> Returns the absolute node path.</summary>
        /// <returns> the node path.</returns>
        public String GetFullPath() {
            String fullPath = "";
            if (parent != null) {
                fullPath = parent.GetFullPath();
            }
            String path = fullPath + "/" + GetName();
            return (path);
        }

        /// <summary> Returns the parent element.</summary>
        /// <returns> the parent.</returns>
        public XPathNode GetParent() {
            XPathNode ret = parent;
            return (ret);
        }

        /// <summary> Returns the node size.</summary>
        /// <returns> the node count.</returns>
        public int GetChildCount() {
            int ret = this.size;
            return (ret);
        }

        /// <summary> Returns a list of child nodes.</summary>
        /// <returns> the list of nodes.</returns>
        public XmlItemList GetChildren() {
            XPathNode node;
            XmlItemList ret;
            if (ChildCache == null) {
                ChildCache = new XmlItemList(this.size);
                node = pdcChild;
                while (node != null) {
                    ChildCache.Add(node);
                    node = node.pdcNext;
                }
            }
            ret = ChildCache;
            return (ret);
        }

        /// <summary> Returns the namespace to a prefix.</summary>
        /// <param name='tag'> the prefix to check.</param>
        /// <returns> the namespace.</returns>
        public String ResolvePrefix(String tag) {
            int i = 0;
            while (i < Namespaces.V()) {
                NamespaceDeclaration a = (NamespaceDeclaration) Namespaces.P(i);
                if (a.GetPrefix().Equals(tag) || a.GetValue().Equals(tag)) {
                    return (a.GetValue());
                }
                ++i;
            }
            String ret = parent != null ? parent.ResolvePrefix(tag) : "";
            return (ret);
        }

        /// <summary> Searches the node by the XPath names.</summary>
        /// <param name='searchObj'> the non point based XPath entries.</param>
        /// <param name='useVnc'> true to match this node itself.</param>
        /// <returns> the matching node.</returns>
        public XPathNode Select(PathSteps searchObj, bool useVnc) {
            XPathNode node = null;
            string ipxPath = searchObj.r();
            if (ipxPath.Equals(".")) {
                node = this;
            } else if (ipxPath.Equals("..")) {
                node = parent;
            } else {
                int pos = 0;
                int pos2 = 0;
                // string parsing...
                String arg = "";
                if ((pos = ipxPath.IndexOf("[", System.StringComparison.Ordinal)) > -1) {
                    pos2 = ipxPath.IndexOf("]", pos, System.StringComparison.Ordinal);
                    arg = XmlStringUtil.fb(ipxPath, pos + 1, pos2).Trim();
                    ipxPath = XmlStringUtil.fb(ipxPath, 0, pos).Trim();
                }
                if ((pos = ipxPath.IndexOf(":", System.StringComparison.Ordinal)) != -1) {
                    // URL-based search...
                    String newPath = ResolvePrefix(
                            XmlStringUtil.fb(ipxPath, 0, pos).Trim());
                    if (newPath.Length == 0) {
                        return (null);
                    }
                    if (newPath.EndsWith("/", System.StringComparison.Ordinal) == false) {
                        newPath += "/";
                    }
                    ipxPath = newPath + XmlStringUtil.BC(ipxPath, pos + 1).Trim();
                }
                if (useVnc == true && ipxPath.Length > 0
                            && MatchesName(ipxPath) == false) {
                    return (null);
                }
                if (arg.Length > 0 
                        && (pdcChild != null || useVnc == true)) {
                    if (IsNumber(arg) == true) {
                        pos = getInt(arg);
                        if (pdcChild == null && useVnc == true) {
                            if (pos != 1) {
                                return (null);
                            }
                        } else {
                            if (pos < 1 || pos > this.size) {
                                return (null);
                            }
                            if (useVnc == false) {
                                if (ipxPath.Length == 0) {
                                    node = (XPathNode) GetChildren().P(pos - 1);
                                } else {
                                    node = pdcChild;
                                    while (node != null) {
                                        if (node.MatchesName(ipxPath) == true) {
                                            --pos;
                                        }
                                        if (pos == 0) {
                                            break;
                                        }
                                        node = node.pdcNext;
                                    }
                                }
                            } else if (pos != 1) {
                                return (null);
                            }
                        }
                    } else if (arg.StartsWith("@", System.StringComparison.Ordinal)) {
                        // [@name='<value...>']
                        String name = "";
                        String val = "";
                        if ((pos = arg.IndexOf("=", 1, System.StringComparison.Ordinal)) > 1) {
                            name = XmlStringUtil.fb(arg, 1, pos).Trim();
                            ++pos;
                            pos2 = arg.Length - 1;
                            char completionOfQuote = arg[pos2];
                            if (completionOfQuote == '"' || completionOfQuote == '\'') {
                                while (pos < pos2 && arg[pos] == completionOfQuote) {
                                    ++pos;
                                }
                            }
                            completionOfQuote = arg[pos2];
                            if (completionOfQuote == '"' || completionOfQuote == '\'') {
                                while (pos2 >= pos && arg[pos2] == completionOfQuote) {
                                    --pos2;
                                }
                            }
                            val = XmlStringUtil.fb(arg, pos, pos2 + 1).Trim();
                        } else {
                            name = XmlStringUtil.BC(arg, 1).Trim();
                        }
                        if (useVnc == false) {
                            node = pdcChild;
                            while (node != null) {
                                if (node.MatchesName(ipxPath)
                                            && node.HasAttribute(name, val)) {
                                    break;
                                }
                                node = node.pdcNext;
                            }
                        } else if (HasAttribute(name, val) == false) {
                            return (null);
                        }
                    } else if (arg.StartsWith("last()", System.StringComparison.Ordinal) == true) {
                        pos2 = 0;
                        if ((pos = arg.IndexOf("-", System.StringComparison.Ordinal)) > -1) {
                            String argument = XmlStringUtil.BC(arg, pos + 1).Trim();
                            if (IsNumber(argument) == true) {
                                pos2 = getInt(argument);
                            } else {
                                return (null);
                            }
                        }
                        node = pdcLastChild;
                        while (node != null) {
                            if (node.MatchesName(ipxPath) == true) {
                                if (pos2 == 0) {
                                    break;
                                }
                                --pos2;
                            }
                            node = node.pdcPrev;
                        }
                    } else {
                        return (null);
                    }
                } else if (useVnc == false) {
                    node = pdcChild;
                    while (node != null) {
                        if (node.MatchesName(ipxPath) == true) {
                            break;
                        }
                        node = node.pdcNext;
                    }
                }
            }
            if (useVnc == true) {
                node = this;
            }
            XPathNode ret;
            if (searchObj.Q() && node != null) {
                ret = node.Select(searchObj, false);
            } else {
                ret = node;
            }
            return (ret);
        }

        /// <summary> Returns if the node matches 'name'.</summary>
        /// <param name='name'> the node name.</param>
        /// <returns> true if the node matches the name, false
        /// if not.</returns>
        public bool MatchesName(String name) {
            bool contains;
            if (name.Length == 0 || name.Equals("*")) {
                contains = true;
            } else {
                contains = ns.Matches(name);
            }
            return (contains);
        }

        /// <summary> Checks if the string is a number.</summary>
        /// <param name='i'> the argument to check.</param>
        /// <returns> true if the string is a number, false if not.</returns>
        private static bool IsNumber(String i) {
            int pos = 0;
            while (pos < i.Length) {
                if (char.IsDigit(i[pos]) == false) {
                    return (false);
                }
                ++pos;
            }
            return (true);
        }

        /// <summary> Converts a string to an int value.</summary>
        /// <param name='i'> the string to convert to the integer
        /// value.</param>
        /// <returns> the integer value.</returns>
        private static int getInt(String i) {
            int ret = 0;
            int pos = 0;
            while (pos < i.Length) {
                ret = (ret * 10) + (i[pos] - '0');
                ++pos;
            }
            return (ret);
        }

        /// <summary> Checks to see if the name/value pair has a match to
        /// attributes.</summary>
        /// <param name='name'> the attribute name.</param>
        /// <param name='val'> the attribute value.</param>
        /// <returns> true if found, false if not.</returns>
        public bool HasAttribute(String name, String val) {
            String prefix = "";
            int pos;
            int count;
            if ((pos = name.IndexOf(":", System.StringComparison.Ordinal)) >= 0) {
                prefix = XmlStringUtil.fb(name, 0, pos);
                name = XmlStringUtil.BC(name, pos + 1);
            }
            for (count = 0; count < Attributes.V(); ++count) {
                XmlAttribute att = (XmlAttribute) Attributes.h(count);
                if (prefix.Length > 0 && att.GetPrefix().Equals(prefix) == false) {
                    continue;
                }
                if (att.GetName().Equals(name) && att.GetValue().Equals(val)) {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary> Adds a child node.</summary>
        /// <param name='child'>the child node to add.</param>
        public void AppendChild(XPathNode child) {
            child.parent = this;
            insertAfter(pdcLastChild, child);
        }

        /// <summary> Inserts a node after a specified node.</summary>
        /// <param name='target'> the target node.</param>
        /// <param name='node'> the node to insert after the target node.</param>
        private void insertAfter(XPathNode target, XPathNode node) {
            ++this.size;
            XPathNode temp;
            if (pdcChild == null || pdcLastChild == null || target == null) {
                insert(node);
            } else {
                temp = target.pdcNext;
                target.pdcNext = node;
                node.pdcPrev = target;
                node.pdcNext = temp;
                if (temp == null) {
                    pdcLastChild = node;
                }
                ChildCache = null;
            }
        }

        /// <summary> Inserts a new child node.</summary>
        /// <param name='node'> the node to insert.</param>
        private void insert(XPathNode node) {
            XPathNode temp = pdcChild;
            if (temp == null) {
                pdcChild = node;
                pdcLastChild = node;
                node.pdcNext = null;
                node.pdcPrev = null;
            } else {
                node.pdcNext = pdcChild;
                pdcChild.pdcPrev = node;
                pdcChild = node;
            }
            ChildCache = null;
        }

        /// <summary> Searches an XML node child by name.</summary>
        /// <param name='name'> the child node name.</param>
        /// <returns> the node.</returns>
        public XPathNode FindChild(String name) {
            XPathNode element = pdcChild;
            while (element != null) {
                if (element.MatchesName(name)) {
                    return (element);
                }
                element = element.pdcNext;
            }
            return (null);
        }

        /// <summary> Searches the node for a child based on offset.</summary>
        /// <param name='offset'> the integer offset of the node to get.</param>
        /// <returns> the node.</returns>
        public XPathNode GetChildAt(int offset) {
            XPathNode head = pdcChild;
            while (offset-- > 0 && head != null) {
                head = head.pdcNext;
            }
            XPathNode ret = head;
            return (ret);
        }

        /// <summary> Returns the node text.</summary>
        /// <returns> the text.</returns>
        public String GetText() {
            string ret = this.TextBuffer.ToString();
            return (ret);
        }

        /// <summary> Sets the text for the node.</summary>
        /// <param name='xml'> the node text.</param>
        public void SetText(String xml) {
            this.TextBuffer = xml;
        }

        public override Object Clone() {
            Object ret = MemberwiseClone();
            return (ret);
        }
    }

}
