/*
 * Combines two YYG sources and answers each query from both, giving the first priority. Boolean
 * checks pass if either source passes, lookups and writes go to the second only when the first
 * declines, and name lists are merged. Calls to Vjr and VBo reach both sources.
 */
using System.Collections.Generic;
using System.Linq;

namespace sr240k
{
    // Union of two sources (||)
    internal sealed class UnionSource : YYG
    {
        public UnionSource(YYG first, YYG second)
        {
            this.first = first;
            this.second = second;
        }

        public override void Vjr()
        {
            this.first.Vjr();
            this.second.Vjr();
        }

        public override bool VBA(string name)
        {
            // Short-circuits, so second is not queried when first returns true.
            bool result = this.first.VBA(name) || this.second.VBA(name);
            return result;
        }

        public override List<string> VjU()
        {
            // Union drops duplicates with the default string comparer and keeps first's order,
            // e.g. ["a","b"] and ["b","c"] give ["a","b","c"].
            List<string> names = this.first.VjU().Union(this.second.VjU()).ToList<string>();
            return names;
        }

        public override bool VBg(string name)
        {
            bool result = this.first.VBg(name) || this.second.VBg(name);
            return result;
        }

        public override bool lB(string name, out object value)
        {
            bool result;
            if (this.first.lB(name, out value))
            {
                result = true;
            }
            else
            {
                // Reached only when first fails, so value ends up as whatever second sets.
                if (this.second.lB(name, out value))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        public override bool lE(string name, object value)
        {
            bool result;
            // Only the first source that accepts the value receives it, and second is never
            // written when first accepts.
            if (this.first.lE(name, value))
            {
                result = true;
            }
            else
            {
                if (this.second.lE(name, value))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        public override string VBN(string name)
        {
            string text = this.first.VBN(name);
            // Falls back to second only when Wr.ri returns true for first's text.
            if (Wr.ri(text))
            {
                text = this.second.VBN(name);
            }
            return text;
        }

        public override void VBo(CaseInsensitiveValues target)
        {
            // Both write into the same target, first then second.
            this.first.VBo(target);
            this.second.VBo(target);
        }

        private YYG first;

        private YYG second;
    }
}
