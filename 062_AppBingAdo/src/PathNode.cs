/*
 * A document tree node that keeps its children as a doubly linked list through firstChild,
 * lastChild and each child's _prevNode and _nextNode, with a parent link upward. SelectNode
 * resolves one path step against a node, turning a prefix into its URI through LookupNamespace and
 * filtering children by name and by a bracketed position, attribute or last() predicate.
 * AppendChild and its helpers maintain the links and conCount, and clear cachedChildren on every
 * insert.
 */
using System;
namespace App.BingAdo {
  sealed class PathNode : CloneableBase {
    internal ObjectList namespaces;
    internal ObjectList attributes;
    internal ObjectList nodeSet = new ObjectList();
    internal int startOffset;
    internal int ordinal;
    internal int endOffset;
    internal int kind;
    internal int length;
    PathNode parent;
    PathNode firstChild;
    PathNode lastChild;
    PathNode _prevNode;
    PathNode _nextNode;
    internal ObjectList cachedChildren;
    internal TextBuilder buffer = new TextBuilder(16);

    PathNodeName pattern;
    internal Object userData = null;
    internal PathNodeDocument owner = null;
    /// <summary>
    /// Counts every inserted child; positional predicates are checked against this count, not
    /// against the children that match the name.
    /// </summary>
    private int conCount = 0;
    private bool _isDocument;
    public PathNode() {
      namespaces = new ObjectList();
      attributes = new ObjectList();
      pattern = new PathNodeName();
      _isDocument = true;
    }

    internal PathNode(PathNode parent, PathNodeName xname, ObjectList attrlist, ObjectList nslist, int startln, int startpos, PathNodeDocument mEvent, int startCol) {
      this.parent = parent;
      this.pattern = xname;
      this._isDocument = false;
      this.attributes = attrlist;
      this.namespaces = nslist;
      this.startOffset = startln;
      this.endOffset = startpos;
      this.length = startCol;
      this.owner = mEvent;
    }

    public PathNode GetParent() {
      return parent;
    }

    public String LookupNamespace(String prefix) {
      // Looks at this node's declarations first, matching either the prefix or the URI, then asks
      // the parent; at the root with no match the result is empty.
      for (int i = 0; i < namespaces.D(); i++) {
        NamespaceDeclaration2 ns = (NamespaceDeclaration2)namespaces.F(i);
        if (ns.GetPrefix().Equals(prefix) || ns.GetUri().Equals(prefix)) {
          return ns.GetUri();
        }
      }
      return parent != null ? parent.LookupNamespace(prefix) : "";
    }

    /**
     *  "." : current node
     *  ".." : parent node
     *  "sampleNode" : returns first sampleNode
     *  "sampleNode[last()-2]" : returns third sampleNode from end
     *  "sampleNode[last()]" : returns last sampleNode
     *  "prefix:sampleNode[@attributeName=value]" : returns first sampleNode which have attribute value.
     */
    public PathNode SelectNode(PathStep selection, bool matchSelf) {
      PathNode node = null;
      String selectString = selection.X();
      int selectIndex = 0,closenum = 0;
      int slct = 0;
      String userSel = "";
      // "." and ".." bypass all name and predicate handling, though matchSelf still replaces the
      // result with this node.
      if (selectString.Equals(".")) {
        node = this;
      } else if (selectString.Equals("..")) {
        node = parent;
      } else {
        selectIndex = 0;
        closenum = 0;
        userSel = "";
        // Text inside the first brackets becomes the predicate userSel, and the part before it
        // becomes the name to match.
        if ((selectIndex = selectString.IndexOf('[')) > -1) {
          closenum = selectString.IndexOf(']',selectIndex);
          userSel = StringHelper.K(selectString, selectIndex + 1, closenum).Trim();
          selectString = StringHelper.K(selectString, 0, selectIndex).Trim();
        }
        if ((selectIndex = selectString.IndexOf(':')) != -1) {
          String parentStr = StringHelper.K(selectString, 0, selectIndex).Trim();
          //prefix
          parentStr = LookupNamespace(parentStr);
          // An unbound prefix fails the step; a bound one is replaced by its URI plus a trailing
          // slash, so p:item with p bound to urn:x is matched as urn:x/item.
          if (parentStr.Length == 0) {
            //undefined prefix
            return null;
          } else {
            if (!parentStr.EndsWith("/"))parentStr += "/";
            selectString = parentStr + StringHelper.s(selectString, selectIndex + 1).Trim();
          }
        }
        // With matchSelf, this node's own name must match before any predicate is tested.
        if (selectString.Length > 0 && matchSelf && !MatchesName(selectString)) {
          return null;
        }

        // Predicates are only evaluated when this node has children; a childless node whose name
        // matched returns itself under matchSelf and null otherwise.
        if (userSel.Length > 0 && firstChild != null) {
          //use selection
          if (IS_NUMBER(userSel)) {
            slct = ParseNumber(userSel);
            // Positions are 1-based and must not exceed conCount; e.g. item[2] walks forward and
            // returns the second child named item, or null if fewer exist.
            if (slct < 1 || slct > conCount) {
              return null;
            }
            if (!matchSelf) {
              node = firstChild;
              while (node != null) {
                if (node.MatchesName(selectString)) {
                  if (--slct == 0) {
                    break;
                  }
                }
                node = node._nextNode;
              }
            } else if (slct != 1) {
              return null;
            }
          } else if (userSel.StartsWith("@")) {
            String attName = "";
            String attVal = "";
            // The '=' must follow at least one name character; e.g. @id='7' gives attName id and
            // attVal 7, while @id alone requires an empty value.
            if ((slct = userSel.IndexOf('=',1)) > 1) {
              attName = StringHelper.K(userSel, 1, slct).Trim();
              slct = slct+1;
              int end = userSel.Length - 1;
              char ch1 = userSel[end];
              // Only the quote character that ends the text is stripped, repeatedly, from both
              // ends of the value.
              if (ch1 == '"' || ch1 == '\'') {
                while(slct < end && userSel[slct] == ch1) {slct++;}
              }
              ch1 = userSel[end];
              if (ch1 == '"' || ch1 == '\'') {
                while(end >= slct && userSel[end] == ch1) {end--;}
              }
              attVal = StringHelper.K(userSel, slct, end+ 1).Trim();
            } else {
              attName = StringHelper.s(userSel, 1).Trim();
            }
            if (!matchSelf) {
              node = firstChild;
              while(node != null) {
                if (node.MatchesName(selectString) && node.HasAttribute(attName, attVal)) {
                  break;
                }
                node = node._nextNode;
              }
            } else {
              if (!HasAttribute(attName, attVal)) {
                return null;
              }
            }
          } else if (userSel.StartsWith("last()")) {
            int nth = 0;
            // The number after '-' counts backwards from the last matching child, so last()-2
            // skips two matches and returns the third from the end; a non-numeric count fails the
            // step.
            if ((slct = userSel.IndexOf('-')) > -1) {
              String bsyced = StringHelper.s(userSel, slct + 1).Trim();
              if (IS_NUMBER(bsyced)) {
                nth = ParseNumber(bsyced);
              } else {
                return null;
              }
            }
            node = lastChild;
            while(node != null) {
              if (node.MatchesName(selectString)) {
                if (nth == 0) {
                  break;
                }
                nth--;
              }
              node = node._prevNode;
            }
          } else {
            return null;
          }
        } else {
          if (!matchSelf) {
            node = firstChild;
            while(node != null) {
              if (node.MatchesName(selectString)) {
                break;
              }
              node = node._nextNode;
            }
          }
        }
      }

      if (matchSelf) {
        node = this;
      }
      // When selection.c() is true and a node was found, the same selection runs again from that
      // node with matchSelf off.
      if (selection.c() && node != null) {
        return node.SelectNode(selection, false);
      }
      return node;
    }

    public bool MatchesName(String xname) {
      // Empty and "*" match any node; other names are left to pattern.b.
      if (xname.Length == 0 || xname.Equals("*")) {
        return true;
      }
      return pattern.b(xname);
    }

    /// <summary>
    /// An empty string passes, so "last()-" counts as "last()".
    /// </summary>
    private static bool IS_NUMBER(String str) {
      for (int i = 0; i < str.Length; i++) {
        if (!Char.IsDigit(str[i])) {
          return false;
        }
      }
      return true;
    }

    private static int ParseNumber(String str) {
      int nodenum = 0;
      for (int i = 0; i < str.Length; i++) {
        nodenum = nodenum * 10 + (str[i] - '0');
      }
      return nodenum;
    }

    public bool HasAttribute(String name, String val) {
      String localName = "";
      // A prefixed name such as p:id also requires the attribute prefix p, while an unprefixed
      // name matches any prefix; the local name and the value are compared exactly.
      int idx = name.IndexOf(':');
      if (idx >= 0) {
        localName = StringHelper.K(name, 0, idx);
        name = StringHelper.s(name, idx + 1);
      }
      for (int i = 0; i < attributes.D(); i++) {
        XmlAttribute2 attrib = (XmlAttribute2)attributes.c(i);
        if (localName.Length > 0 && !attrib.GetPrefix().Equals(localName)) {
          continue;
        }
        if (attrib.GetLocalName().Equals(name) && attrib.GetDotNetVersion().Equals(val)) {
          return true;
        }
      }
      return false;
    }

    public void AppendChild(PathNode newNode) {
      newNode.parent = this;
      InsertAfter(lastChild, newNode);
    }
    private void InsertAfter(PathNode sibling, PathNode newNode) {
      // The insert is skipped when nodeSet already holds newNode; otherwise conCount rises before
      // linking.
      if (nodeSet.IndexOf(newNode) == -1) {
        conCount++;
        // An empty list or a null sibling puts the node at the front instead.
        if (firstChild == null || lastChild == null || sibling == null) {
          InsertFirst(newNode);
        } else {
          PathNode tmpNode = sibling._nextNode;
          sibling._nextNode = newNode;
          newNode._prevNode = sibling;
          newNode._nextNode = tmpNode;
          if (tmpNode == null) {
            lastChild = newNode;
          }
          cachedChildren = null;
        }
      }
    }
    private void InsertFirst(PathNode newNode) {
      if (firstChild == null) {
        firstChild = lastChild = newNode;
        newNode._nextNode = newNode._prevNode= null;
      } else {
        newNode._nextNode = firstChild;
        firstChild._prevNode = newNode;
        firstChild = newNode;
      }
      cachedChildren = null;
    }

    /// <summary>
    /// MemberwiseClone is shallow: the copy shares its lists, buffer and links with this node.
    /// </summary>
    public override Object Clone() {
      return MemberwiseClone();
    }

  }
}
