/*
 * Wraps a tree node as a cache tag whose name comes from DefaultNamespace, and walks the node's
 * children in two ways. AcceptWriter drives an OutputWriter through the subtree by recursing into
 * each child. AcceptVisitor recurses for an ElementVisitor and reports only the name to any other
 * visitor. Children whose UserData holds no CacheTagBase are skipped in both walks.
 */
using System;


using System.Xml.Schema;


namespace App.BingAdo {
    internal sealed class ElementNode : CacheTagBase {
        TreeNode element;
        String name = null;

        public ElementNode(TreeNode _frag) : base() {
            this.element = _frag;
            this.name = DefaultNamespace.o(element);

            ScriptParser.J(this.element.GetParent());
            // Construction fails with CacheException unless NameRegistry.T.N accepts the parent's
            // local name, so this tag can only be built under a permitted parent.
            bool isChild = NameRegistry.T.N(this.element.GetParent().GetLocalName());
            if(!isChild) {
                throw new CacheException(this.GetName(), this.GetName() + " cannot be a child of " + this.element.GetParent().GetAlias() + ".", this.element);
            }
        }

        public void AcceptWriter(OutputWriter writer) {
            writer.KG(this.element.LineNumber);
            writer.s(this);
            // writer.G runs in the finally block, so it follows writer.s for this tag even when a
            // child throws. A MirorelException is first passed to writer.N and then rethrown
            // unchanged.
            try {
                ObjectList children = this.element.GetChildren();
                KeyEnumerator iter = children.V();
                while(iter.jA()) {
                    TreeNode child = (TreeNode)iter.jU();
                    CacheTagBase tag = (CacheTagBase)child.UserData;
                    bool isRec = tag != null;
                    if(isRec) {
                        tag.AcceptWriter(writer);
                    }
                }
            } catch (MirorelException ex) {
                writer.N(this, ex);
                throw;
            } finally {
                writer.G(this);
            }
        }

        public String GetName() {
            string result = name;
            return result;
        }
        public void AcceptVisitor(KeyWordBase visitor) {
            bool isXmlize = (visitor is ElementVisitor);
            if(isXmlize) {
                VisitChildren((ElementVisitor)visitor);
                return;
            }
            visitor.h(this.GetName());
        }
        private void VisitChildren(ElementVisitor visitor) {
            // The name goes to the visitor before any child, so children are visited after their
            // parent.
            visitor.i(this.GetName()).eS();
            ObjectList children = this.element.GetChildren();
            KeyEnumerator iter = children.V();
            while(iter.jA()) {
                TreeNode child = (TreeNode)iter.jU();
                CacheTagBase tag = (CacheTagBase)child.UserData;
                bool hasTag = tag != null;
                if(hasTag) {
                    tag.AcceptVisitor(visitor);
                }
            }
        }
        #region METADATA
        internal static NamespaceSpec DefaultNamespace = new NamespaceSpec(
            "default",
            "mirorel:default",
            "api:default",
            "arc:default",
            new string[0]);
        #endregion
    }
}
