/*
 * Wraps two SRv instances behind named properties. eph holds the loaded content and its current
 * path and answers every navigation and text query, while this class only resets epg and adds
 * name/value entries to it through E. Ax maps property names to the eph accessors, and Ov reloads
 * eph from a TextBuffer. t reapplies eph's options and reads epi each time it runs, so a change to
 * XMLPreserveWhitespace only takes effect at the next reset or load. The lookup helpers remember
 * the current path, move with JF, read a value and then move back.
 */
using iSj240ni;

namespace rxo240o
{
    abstract class NUD : NUe
    {
        protected internal SRv epg;
        protected internal SRv eph;
        protected internal bool epi;
        
        /// <summary>
        /// Shared scratch buffer for w and u: each call overwrites it with the current text, and H
        /// clears it.
        /// </summary>
        TextBuffer buffer = new TextBuffer();
	
	    public NUD(object owner, object host) : base(owner, host)
	    {
            epg = new SRv(owner, host);
            eph = new SRv(owner, host);
            // epi has not been assigned yet, so t sees its default false and configures whitespace
            // trimming.
            H();
            epi = false;
        }
        
        protected internal void H()
        {
            c();
            t();
            buffer.G();
        }
        
        public SfU a()
        {
            SfU children = eph.c();
            return children;
        }
	    public int p()
        {
            int count = eph.k();
            return count;
        }
	    public string n()
        {
            string element = eph.m();
            return element;
        }
	    public string y()
        {
            string parent = eph.I();
            return parent;
        }
	    public string q()
        {
            string path = eph.w();
            return path;
        }
	    public void c(string path)
        {
            eph.o(path);
        }
	    public string k()
        {
            string subTree = eph.d();
            return subTree;
        }
	    public string G()
        {
            string text = eph.u();
            return text;
        }
	    public override void AJ()
        {
            base.AJ();
            H();
        }
	    /// <summary>
	    /// Each known name answers a get when property.p() is true. Only XPath and
	    /// XMLPreserveWhitespace accept a set. Any other name goes to the base class.
	    /// </summary>
	    protected internal override string Ax(hBR property)
        {
            int index;
            if (property.E("XChildCount"))
            {
                if (property.p())
                {
                    // Concatenation with "" turns the child count into its decimal text.
                    return "" + p();
                }
            }
            else if (property.E("XChildName"))
            {
                if (property.p())
                {
                    index = property.w();
                    // An index outside 0 to p()-1 skips the lookup and falls through to the
                    // empty-string return.
                    if (index >= 0 && index < p())
                    {
                        return ((SlD)a()[index]).G();
                    }
                }
            }
            else if (property.E("XChildXText"))
            {
                if (property.p())
                {
                    index = property.w();
                    if (index >= 0 && index < p())
                    {
                        return ((SlD)a()[index]).r();
                    }
                }
            }
            else if (property.E("XElement"))
            {
                if (property.p())
                {
                    return n();
                }
            }
            else if (property.E("XParent"))
            {
                if (property.p())
                {
                    return y();
                }
            }
            else if (property.E("XPath"))
            {
                if (property.p())
                {
                    return q();
                }
                // A set moves eph to the given path. Later queries such as XText then read
                // relative to it.
                c(property.H());
            }
            else if (property.E("XSubTree"))
            {
                if (property.p())
                {
                    return k();
                }
            }
            else if (property.E("XText"))
            {
                if (property.p())
                {
                    return G();
                }
            }
            else if (property.E("XMLPreserveWhitespace"))
            {
                if (property.p())
                {
                    return epi ? "True" : "False";
                }
                // Only the flag changes here. eph keeps its old PreserveWhitespace option until t
                // runs again.
                epi = property.I();
            }
            else
            {
                return base.Ax(property);
            }
            // Reached by sets of read-only properties, rejected indexes and successful sets.
            return "";
        }
	    protected internal override void Ov(TextBuffer data)
        {
            t();
            // With empty data, eph stays freshly reset with nothing loaded.
            bool hasData = !(data.d() == 0);
            if (hasData == false)
            {
                return;
            }
            eph.L(data.m());
            eph.z();
        }
	    internal void c()
        {
            epg.r();
            epg.F(true);
        }
	    internal void E(string name, string value)
        {
            epg.L(name, "", value);
        }
	    internal void t()
        {
            eph.r();
            eph.F(true);
            eph.Ax("StringProcessingOptions=1");
            // epi true gives PreserveWhitespace=true; false, including the initial state, gives
            // PreserveWhitespace=false.
            bool trimWhitespace = !epi;
            if (trimWhitespace == false)
            {
                eph.Ax("PreserveWhitespace=true");
            } else {
                eph.Ax("PreserveWhitespace=false");
            }
            eph.Ax("ResolveXPathOnSet=False");
        }
	    internal bool E()
        {
            // Returns true only when X reports 0 for "true" against the current text.
            bool isTrue = X("true", G()) == 0;
            return isTrue;
        }
	    internal int w()
        {
            // Loads the current text into the shared buffer and parses it from there, so the
            // buffer's earlier contents are lost.
            buffer.p(G());
            int value = buffer.y();
            return value;
        }
	    internal long u()
        {
            buffer.p(G());
            long value = buffer.a();
            return value;
        }
	    internal void s(string path, int index)
        {
            F(path, index, "");
        }
	    internal void F(string path, int index, string suffix)
        {
            // For example, F("a", 2, "/b") moves to "a/[2]/b", and s("a", 2) moves to "a/[2]".
            c(path + "/[" + index + "]" + suffix);
        }
	    internal bool L(string path)
        {
            bool result = eph.z(path);
            return result;
        }
	    internal bool q(string prefix, string suffix)
        {
            bool result = L(prefix + suffix);
            return result;
        }
	    internal bool L(string path, string attribute, TextBuffer result)
        {
            // The current path is captured before H moves eph, so it can be restored afterwards.
            string savedPath = eph.w();
            bool found;
            bool exists = H(path);
            if (exists == false)
            {
                found = false;
            }
            else
            {
                result.p(eph.JL(attribute));
                // The saved path is reapplied only on this branch; when H(path) returns false,
                // result and the path are not touched here.
                eph.o(savedPath);
                // An attribute that is present but empty counts as not found.
                found = result.d() > 0;
            }
            return found;
        }
	    internal bool j(string path, TextBuffer result)
        {
            string savedPath = eph.w();
            bool found;
            bool exists = H(path);
            if (exists == false)
            {
                found = false;
            }
            else
            {
                result.p(eph.u());
                eph.o(savedPath);
                // Unlike the attribute lookup, an existing node with empty text still counts as
                // found.
                found = true;
            }
            return found;
        }
	    internal bool H(string path)
        {
            bool exists = eph.JF(path);
            return exists;
        }
	    internal bool V(string prefix, string suffix)
        {
            bool exists = H(prefix + suffix);
            return exists;
        }
    }
}
