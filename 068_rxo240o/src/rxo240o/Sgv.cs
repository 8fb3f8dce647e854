/*
 * An SgD built with the name "item" that gets title, description and link entries and caches a Key
 * string, recomputed while the inherited gto flag is set. Clone rebuilds the children one by one,
 * and Zv adds an optional indent line after the base output.
 */
using System;

namespace rxo240o
{
    internal sealed class Sgv : SgD
    {
        private string key = "";
        private string indentString = "";
        public Sgv() : this("", "", "") {}
        public Sgv(string title, string description, string link) : base("item", "")
        {
            this.gto = true;
            this.Title(title);
            this.Description(description);
            this.Link(link);
        }
        public string Key()
        {
            // When gto is false, Key returns the cached value. This method never clears gto, so
            // the key is recomputed on every call until other code clears it.
            if (this.gto)
            {
                hZx sw = new hZx();
                this.m(sw);
                this.key = sw.p();
            }
            return this.key;
        }
        public void Description(string val) {this.a("description", val);}
        public void Link(string val) {this.a("link", val);}
        public void Title(string val) {this.a("title", val);}
        public void setIndentString(string val)
        {
            this.indentString = val;
            this.gto = true;
        }
        public override object Clone()
        {
            Sgv fromItem = new Sgv();
            for (int i = 0; i < base.I(); i++)
            {
                if (this.BM(i) is ICloneable)
                {
                    // Children that implement ICloneable are cloned; all other children are shared
                    // by reference with the copy.
                    fromItem.Add(((ICloneable)this.BM(i)).Clone());
                }
                else
                {
                    fromItem.Add(this.BM(i));
                }
            }
            fromItem.setIndentString(this.indentString);
            return fromItem;
        }
        public override void Zv(hZx w)
        {
            base.Zv(w);
            // An empty indent string, which is the default, adds nothing; a non-empty one is
            // followed by CRLF.
            if (this.indentString.Length > 0)
            {
                w.MPC(this.indentString + "\r\n");
            }
        }
    }
}
