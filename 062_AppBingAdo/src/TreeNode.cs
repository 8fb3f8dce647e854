/*
 * Represents an element in a tree with parent and sibling links, a doubly linked list of children
 * with head and tail, a child count, attribute and namespace lists, and a QualifiedName. Insertion
 * and removal keep the links, count and tail in step and clear childrenCache, which GetChildren
 * rebuilds on demand. Select walks one path step at a time: it resolves prefixes through
 * LookupNamespace up the parent chain, tests names through QualifiedName.MatchesName, then hands
 * the same PathStep on to the node it found.
 */
using System;


namespace App.BingAdo {
    #region internal class

    internal sealed class TreeNode : NodeBase {
        #region private-fields
        private TreeNode parent;
        private TreeNode previousSibling;
        private TreeNode nextSibling;
        private TreeNode firstChild;
        private TreeNode lastChild;
        #endregion
        #region internal-fields
        internal ObjectList namespaces;
        internal ObjectList attributes;
        /// <summary>
        /// Snapshot of the children in sibling order, built by GetChildren; every change to the
        /// child list sets it to null.
        /// </summary>
        internal ObjectList childrenCache;
        internal int Index;
        internal int Extent;
        internal int Order;
        internal int Level;
        internal int LineNumber;
        #endregion

        private int childCount;
        private bool ownsName;
        private QualifiedName name;

        /// <summary>
        /// InsertAfter refuses any node listed here. RemoveChild adds a node that names this one as
        /// parent but is not in its child list.
        /// </summary>
        internal ObjectList removedNodes = new ObjectList();
        internal TextBuilder textBuffer = new TextBuilder(16);
        internal Object UserData = null;
        internal SchemaInfo Schema = null;

        #region constructors

        // default ctor
        public TreeNode (){
            attributes = new ObjectList();
            namespaces = new ObjectList();
            name = new QualifiedName();
            ownsName = true;
        }
        /// <summary>
        /// The QualifiedName constructor takes (def, Id, ns, pre), so here Id becomes Prefix, def
        /// LocalName, pre BaseUri and res Alias. The attribute and namespace lists are stored as
        /// given.
        /// </summary>
        public TreeNode(TreeNode p, string pre, string res, string Id, string def, ObjectList _attrs, ObjectList _ns, int index, int order, SchemaInfo schema, int lineNumber) {
            parent = p;
            name = new QualifiedName(Id, def, pre, res);
            ownsName = true;
            attributes = _attrs;
            namespaces = _ns;
            Index = index;
            Order = order;
            Schema = schema;
            LineNumber = lineNumber;
        }
        /// <summary>
        /// The QualifiedName passed in is stored as is, so nodes built this way share it with the
        /// caller. len goes to Order and _origOff to LineNumber.
        /// </summary>
        internal TreeNode (TreeNode p, QualifiedName attr, ObjectList _attrs, ObjectList _ns, int _from, int len, SchemaInfo _origFrag, int _origOff) {
            parent = p;
            name = attr;
            ownsName = false;
            attributes = _attrs;
            namespaces = _ns;
            Index = _from;
            Order = len;
            LineNumber = _origOff;
            Schema = _origFrag;
        }     
        #endregion

        #region identifier
        /// <summary>
        /// Compares by reference against direct children only, walking from firstChild.
        /// </summary>
        public bool Contains(TreeNode o) {
            TreeNode node = this.firstChild;
            while(node != null) {
                bool eq = o == node;
                if(eq) {
                    return true;
                }
                node = node.nextSibling;
            }
            return false;
        }
        public string GetAlias() { //name of this element
            string nm = name.Alias;
            return nm;
        }
        public string GetNamespace() {
            string qnm = name.BaseUri;
            return qnm;
        }
        public string GetPrefix() {
            string ns = name.Prefix;
            return ns;
        }
        public string GetLocalName() {
            string lnm = name.LocalName;
            return lnm;
        }
        /// <summary>
        /// Joins aliases from the root down, each after a slash: root r with child c gives /r/c.
        /// </summary>
        public string GetPath() { //element name path
            string prefix = "";
            bool hasParent = parent!=null;
            if(hasParent) {
                prefix = parent.GetPath();
            }
            string path = prefix + "/" + GetAlias();
            return path;
        }
        #endregion

        #region traversal
        public TreeNode GetParent() {
            TreeNode p = parent;
            return p;
        }
        public void SetParent(TreeNode P) {
            parent = P;
        }
        public int GetChildCount() { //children count
            int is1 = childCount;
            return is1;
        }

        /// <summary>
        /// Returns the cached list itself, so the same instance comes back until an insert or
        /// removal clears the cache.
        /// </summary>
        public ObjectList GetChildren() { //get children
            bool isEmpty = childrenCache==null;
            if(isEmpty) {
                childrenCache=new ObjectList(childCount);
                TreeNode node = this.firstChild;
                while(node != null) {
                    childrenCache.Add(node);
                    node = node.nextSibling;
                }
            }
            ObjectList ck = childrenCache;
            return ck;
        }

        /// <summary>
        /// A declaration matches when Id equals its prefix or its uri, and the uri of the first
        /// match on this node wins. Otherwise the parent is searched, and a miss at the root yields
        /// an empty string.
        /// </summary>
        public string LookupNamespace(string Id) {
            for(int j = 0; (j < namespaces.D()); j++){
                NamespaceDeclaration3 decl = (NamespaceDeclaration3)namespaces.F(j);
                bool isMatch = (decl.GetPrefix().Equals(Id)) || (decl.GetUri().Equals(Id));
                if (isMatch) { //Ns match
                    string uri = decl.GetUri(); //return uri
                    return uri;
                }
            }
            string s = (parent != null) ? parent.LookupNamespace(Id) : ""; //none found
            return s;
        }

        /// <summary>
        /// Resolves the step text from pa.X() against this node. With set1 true, this node itself
        /// is tested and, if it passes, becomes the match; with set1 false, a child is chosen.
        /// Whenever pa.c() is true and a node was found, the search continues from that node with
        /// set1 false, so only the outermost call can test the starting node.
        /// </summary>
        public TreeNode Select(PathStep pa, bool set1) {
            TreeNode node = null;
            string path = pa.X();
            bool isSelf=path.Equals(".");
            if(isSelf) {            
                node = this;
            } else {
                bool isParent = path.Equals("..");
                if(isParent) {            
                    node = parent;
                } else {
                    int i = 0, j = 0;
                    string pos = "", ns = "";
                    bool hasIndex = (i = path.IndexOf('[')) > -1;
                    // The bracketed predicate is split off first, so item[2] leaves path item and
                    // pos 2.
                    if(hasIndex) { //extract index argument
                        j = path.IndexOf(']', i);
                        pos = StringHelper.K(path, i + 1, j).Trim();
                        path = StringHelper.K(path, 0, i).Trim();
                    }
                    bool hasNs = (i = path.IndexOf(':')) != -1;
                    // A prefix is replaced by its namespace uri plus a slash: x:item with x bound
                    // to urn:a becomes urn:a/item, matching the FullPath of a name with that
                    // BaseUri and LocalName item. An unbound prefix ends the search with null.
                    if(hasNs) { //extract namespace argument
                        ns = LookupNamespace(StringHelper.K(path, 0, i).Trim());
                        bool notResolved = ns.Length == 0;
                        if(notResolved) {
                            return null; //unresolved
                        }
                        bool needsSlash = !ns.EndsWith("/");
                        if(needsSlash) {
                            ns += "/";
                        }

                        path = ns + StringHelper.s(path, i + 1).Trim();
                    }
                    // In set1 mode, a non-empty path that does not name this node fails at once.
                    bool hasPath = (path.Length>0) && (set1) && !MatchesNodeName(path);
                    if(hasPath) { // no match
                        return null;
                    }
                    bool hasPosIdx = (pos.Length > 0) && (firstChild != null);
                    if(hasPosIdx) {
                        bool hasIndexId = IsDigits(pos);
                        if(hasIndexId) {
                            i = ParseDigits(pos);
                            // Positions are 1-based and checked against the total child count, not
                            // only against children with the matching name.
                            bool isValidIndex = (i >= 1) && (i <= childCount);
                            if(!isValidIndex) { // no match
                                return null;
                            }
                            bool isForwardSerial = !set1;
                            // Counts only children whose name matches, so item[2] is the second
                            // item child. If fewer match, the walk runs off the end and node is
                            // null.
                            if(isForwardSerial) {
                                node = firstChild;
                                while(node != null) {
                                    bool isNameMatch = node.MatchesNodeName(path);
                                    if(isNameMatch) {
                                        --i;
                                    }
                                    bool found = (i == 0);
                                    if(found) {
                                        break;
                                    }
                                    node = node.nextSibling;
                                }
                            } else {
                                // In set1 mode this node is the only candidate, so only position 1
                                // is accepted.
                                bool isFirst = (i == 1); //allow only 1st item

                                if(!isFirst) { // no match
                                    return null;
                                }
                            }
                        } else {
                            bool isFuncStartsWith = pos.StartsWith("@");
                            if(isFuncStartsWith) { // @attr=val
                                string att = "", val = "";
                                // For @id='7', the name runs from 1 to the equals sign at 3. i
                                // starts after it at 4 and skips the leading quote to 5, and j
                                // backs over the closing quote from 6 to 5, so both point at 7.
                                // Without an equals sign, the whole rest is the attribute name and
                                // val stays empty.
                                bool hasAttrVal = (i = pos.IndexOf('=',1))>1;
                                if(hasAttrVal) {
                                    att = StringHelper.K(pos, 1, i).Trim();
                                    ++i;
                                    j = pos.Length-1;
                                    char qt = pos[j];
                                    bool hasQuoteL = (qt=='"')||(qt=='\'');
                                    if(hasQuoteL) { // strip quotes
                                        while(i < j && qt == pos[i]) {
                                            ++i;
                                        }
                                        qt = pos[j];
                                        bool hasQuoteR = (qt=='"')||(qt=='\'');
                                        if(hasQuoteR) {
                                            while(j >= i && true == (qt == pos[--j])){;}
                                        }
                                    }
                                    val = StringHelper.K(pos, i, j+1).Trim();
                                } else { //this attr
                                    att = StringHelper.s(pos, 1).Trim();
                                }
                                // Forward mode returns the first child matching both name and
                                // attribute; set1 mode tests this node's own attributes.
                                bool isForwardSerial = !set1;
                                if(isForwardSerial) {
                                    node = firstChild;
                                    while(node != null) {
                                        bool isMatch = node.MatchesNodeName(path) && node.MatchesAttribute(att, val);
                                        if(isMatch) {
                                            break;
                                        }
                                        node = node.nextSibling;
                                    }
                                } else {
                                    bool hasAttr = MatchesAttribute(att,val);
                                    if(!hasAttr) { // no match
                                        return null;
                                    }
                                }
                            } else {
                                bool isStartsWithLast = pos.StartsWith("last()");
                                // last() picks the last child with a matching name, and last()-n
                                // steps back n further matches, scanning from lastChild, so
                                // last()-1 is the second-to-last. A non-digit offset gives null,
                                // and an empty one counts as 0 because IsDigits accepts an empty
                                // string.
                                if(isStartsWithLast) {                            
                                    j = 0;
                                    bool isOffset = (i = pos.IndexOf('-'))>-1;
                                    if(isOffset) {
                                        string ff = StringHelper.s(pos, i + 1).Trim();
                                        bool hasValidOffset = IsDigits(ff);
                                        if(hasValidOffset) {
                                            j = ParseDigits(ff);
                                        } else { // no match
                                            return null;
                                        }
                                    }
                                    node = lastChild;
                                    while(node != null) {
                                        bool isMatch = node.MatchesNodeName(path);
                                        if(isMatch) {
                                            bool hasLastItem = (j == 0);
                                            if(hasLastItem) {
                                                break;
                                            }
                                            --j;
                                        }
                                        node = node.previousSibling;
                                    }
                                } else { // no match
                                    return null;
                                }
                            }
                        }
                    } else {
                        // With no predicate, or with a predicate on a node without children,
                        // forward mode takes the first child whose name matches.
                        bool isForwardSerial = !set1;
                        if(isForwardSerial) {
                            node = firstChild;
                            while(node != null) {
                                bool isMatch = node.MatchesNodeName(path);
                                if(isMatch) {
                                    break;
                                }
                                node = node.nextSibling;
                            }
                        }
                    }
                }
            }
            bool finalize = set1;
            if(finalize) { //remap root
                node=this;
            }
            bool hasNext = (pa.c() && (node != null));
            if(hasNext) {
                node = node.Select(pa, false);
            }
            return node;
        }
        public bool MatchesNodeName(string path) { //wildcard or name key
            bool isMatch;
            // An empty path or * matches any node.
            bool hasValidPath = (path.Length!=0) && !(path.Equals("*"));
            if(!hasValidPath) {
                isMatch = true;
            } else {
                isMatch = name.MatchesName(path);
            }
            return isMatch;
        }
        private static bool IsDigits(string value) {
            int i = 0;
            while(i < value.Length) {
                bool isDigit = char.IsDigit(value[i]);
                if(!isDigit) {
                    return false;
                }
                ++i;
            }
            return true;
        }
        /// <summary>
        /// Accumulates base-10 digits by subtracting '0' from each character; callers check
        /// IsDigits first.
        /// </summary>
        private static int ParseDigits(string value) {
            int i = 0, j = 0;
            while(j < value.Length) {
                i = (i * 10) + (value[j] - '0');
                ++j;
            }
            return i;
        }
        /// <summary>
        /// A prefix in att, as in x:id, is split off, and attributes whose X() differs from it are
        /// skipped. The first attribute whose M() equals the remaining name and whose r() equals
        /// val gives true.
        /// </summary>
        public bool MatchesAttribute(String att, String val) { //find attr
            String pre = "";
            int i = att.IndexOf(':');
            bool hasPre = (i >= 0);
            if(hasPre) {
                pre = StringHelper.K(att, 0, i);
                att = StringHelper.s(att, i + 1);
            }
            for(int j = 0; j < attributes.D(); j++) {
                IQualifiedNode attr = (IQualifiedNode)attributes.c(j);
                bool hasMatch1 = (pre.Length>0) && !(attr.X().Equals(pre));
                if(hasMatch1) 
                    continue;
                bool hasMatch2 = attr.M().Equals(att) && attr.r().Equals(val);
                if(hasMatch2)
                    return true;
            }
            return false;
        }
        #endregion

        #region node ops
        // make child node 2 this node
        public void AppendChild(TreeNode child) {
            // Links the child at the tail by inserting after lastChild; the parent reference is
            // set first.
            child.parent = this;
            InsertAfter(lastChild, child);
        }
        /// <summary>
        /// Nodes in removedNodes are ignored before childCount changes. With an empty list or no
        /// reference sibling, t goes to the head through InsertFirst; otherwise it is spliced after
        /// p, becoming lastChild when p was the tail.
        /// </summary>
        private void InsertAfter(TreeNode p, TreeNode t) {
            bool isDup = removedNodes.IndexOf(t)!=-1;
            if(isDup) {
                return ;
            }

            childCount++;
            bool isValidChildOp = (firstChild!=null) && (lastChild!=null) && (p!=null);
            if(!isValidChildOp) { // add node @ head
                this.InsertFirst(t);
            } else { // add node @ ref sibling
                TreeNode sibling = p.nextSibling;
                p.nextSibling = t;
                t.previousSibling = p;
                t.nextSibling = sibling;
                bool doAppend = sibling==null;
                if(doAppend) {
                    lastChild = t;
                }
                childrenCache = null;
            }
        }
        /// <summary>
        /// For an empty list the child becomes both head and tail with cleared sibling links;
        /// otherwise it is linked in front of the old head.
        /// </summary>
        private void InsertFirst(TreeNode child) { //insert as first
            TreeNode h = this.firstChild;
            bool hasHead = h!=null;
            if(!hasHead) {                
                this.firstChild = child;
                lastChild = child;
                child.previousSibling = null;
                child.nextSibling = null;
            } else {
                child.nextSibling = this.firstChild;
                this.firstChild.previousSibling = child;
                this.firstChild = child;
            }
            childrenCache = null;
        }
        // remove child node from this node
        public void RemoveChild(TreeNode R) { //remove child from self
            // Removal only acts on a node whose parent is this one. Such a node missing from the
            // sibling list is put in removedNodes instead, which keeps InsertAfter from adding it
            // later.
            bool isMyKid = R.parent == this;
            if(!isMyKid) {
                return;
            }

            bool isKid = this.Contains(R);
            bool doTrim = !isKid;
            if(doTrim) {
                removedNodes.Add(R);
                return;
            }
            childCount--;

            // When there is no previous sibling, firstChild moves to the next node; when there is
            // no next sibling, lastChild moves back to the previous one. Removing the only child
            // therefore leaves both null.
            TreeNode p = R.previousSibling;
            TreeNode h = R.nextSibling;
            if(p == null) {
               this.firstChild = h;
            } else {
               p.nextSibling = h;
            }
            bool hasSibling = h != null;
            if(!hasSibling) {
               lastChild = p;
            } else h.previousSibling = p;
            childrenCache = null;
        }

        /// <summary>
        /// Zero-based walk along siblings: an index past the end gives null, and zero or a negative
        /// index gives firstChild.
        /// </summary>
        public TreeNode ChildAt(int s) {
            TreeNode h = this.firstChild;
            while((s--) > 0 && h!=null) {
                h = h.nextSibling;
            }
            TreeNode t = h;
            return t;
        }
        #endregion
      
        public string GetText() { //block dump
            string bu = textBuffer.ToString();
            return bu;
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the parent, siblings, children, lists,
        /// name and text buffer with the original.
        /// </summary>
        public override object Clone() { //nodecopy
            object cl = MemberwiseClone();
            return cl;
        }
    }
    #endregion
}
