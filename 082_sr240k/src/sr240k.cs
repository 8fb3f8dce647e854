/*
 * Defines two node types linked by reference: a group of items under one root, and an element
 * pointing to its parent, children, left and right sides, condition and arguments.
 */
using System.Security;
using System.Data.Common;

namespace sr240k {
  internal sealed class ElementGroup {
    public XSb Root = null;
    public System.Collections.ArrayList Items = new System.Collections.ArrayList();
    public XSP Position = null;
  }

  internal sealed class CompositeElement : XSb {
    public XSb Parent = null;
    public System.Collections.ArrayList Children = new System.Collections.ArrayList();
    public XSP Position = null;
    public XSb Left = null;
    public XSb Right = null;
    public XSb Condition = null;
    public System.Collections.ArrayList Arguments = new System.Collections.ArrayList();
  }
}
