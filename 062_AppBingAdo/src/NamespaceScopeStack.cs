namespace App.BingAdo {
    using System;
    using System.Collections.Generic;

    /// <remarks> A namespace stack to resolve namespace
    /// elements.</remarks>

    internal sealed class NamespaceScopeStack {
        List<List<NamespaceDeclaration>> vectorVec = new List<List<NamespaceDeclaration>>();
        List<NamespaceDeclaration> curVec;
        int curLevel = 0;

        /// <summary> Returns the current vector list.</summary>
        /// <returns> the current vector list.</returns>
        public List<NamespaceDeclaration> GetCurrent() {
            List<NamespaceDeclaration> ret = curVec;
            return (ret);
        }

        /// <summary> Deallocates all namespace entries.</summary>
        public void Reset() {
            this.vectorVec.Clear();
            curVec = null;
            curLevel = 0;
        }

        /// <summary> Adds a namespace element at the current level.</summary>
        /// <param name='nsElement'> the namespace element.</param>
        public void AddDeclaration(NamespaceDeclaration nsElement) {
            if (curVec == null) {
                if (curLevel > 0) {
                    for (int i = 0; i < curLevel - 1; ++i) {
                        this.vectorVec.Add(null);
                    }
                    curLevel = 0;
                }
                curVec = new List<NamespaceDeclaration>();
                this.vectorVec.Add(curVec);
            }
            curVec.Add(nsElement);
        }

        /// <summary> Opens a new level.</summary>
        public void PushScope() {
            this.curVec = null;
            ++curLevel;
        }

        /// <summary> Closes the current level.</summary>
        public void PopScope() {
            bool forceClose = false;
            if (curLevel > 0) {
                --curLevel;
                if (curLevel != 0) {
                    return;
                }
                forceClose = true;
            }
            int sz = this.vectorVec.Count;
            if (forceClose == false && sz > 0) {
                --sz;
                this.vectorVec.RemoveAt(sz);
            }
            curVec = sz > 0 ? this.vectorVec[sz - 1] : null;
        }

        /// <summary> Returns the namespace declaration by prefix.</summary>
        /// <param name='name'> the prefix.</param>
        /// <returns> the associated namespace declaration.</returns>
        public NamespaceDeclaration FindDeclaration(String name) {
            if (name == null) {
                name = "";
            }
            for (int i = vectorVec.Count - 1; i >= 0; --i) {
                List<NamespaceDeclaration> nsVec = this.vectorVec[i];
                if (nsVec == null) {
                    continue;
                }
                for (int x = 0; x < nsVec.Count; ++x) {
                    NamespaceDeclaration nsEl = nsVec[x];
                    if (name.Equals(nsEl.GetPrefix())) {
                        return (nsEl);
                    }
                }
            }
            return (null);
        }
    }

}
