/*
 * Holds six values: two strings, two flags, a long and one more string. They are set together by a
 * constructor and read back through one getter each. Clone gives a copy with the same values.
 */
using System.ComponentModel.Design.Serialization;
namespace dwo220E
{
    internal sealed class PSm : PPc
    {
        //Instance fields.
        protected internal string n;
        /// <summary>
        /// The fields are protected internal, so code in the assembly can change them after
        /// construction; the getters return whatever is current.
        /// </summary>
        protected internal string c;
        protected internal bool eaa;
        protected internal bool t;
        protected internal long X;
        protected internal string s;

        //Constructor.
        public PSm(string name, string value, bool firstFlag, bool secondFlag, long number, string text)
        {
            n = name;
            c = value;
            eaa = firstFlag;
            t = secondFlag;
            X = number;
            s = text;
        }

        //Constructor.
        public PSm()
        {
            // The defaults are empty strings rather than null. The six-argument constructor stores
            // whatever it gets, including null.
            n = "";
            c = "";
            eaa = false;
            t = false;
            X = 0L;
            s = "";
        }

        //Getter
        public string J() { string result = n; return result; }

        //Getter
        public string v() { string result = c; return result; }

        //Getter
        public bool W() { bool result = eaa; return result; }

        //Getter
        public bool P() { bool result = t; return result; }

        //Getter
        public long F() { long result = X; return result; }

        //Getter
        public string y() { string result = s; return result; }

        /// <summary>
        /// MemberwiseClone copies each field. Strings are immutable and the rest are value types,
        /// so later changes to one object's fields do not touch the other.
        /// </summary>
        public override object Clone() { object result = MemberwiseClone(); return result; }
    }
}
