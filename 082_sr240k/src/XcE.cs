/*
 * Holds an id string E, an XJI reference C and an int M; Clone copies E and C, leaving M at zero.
 */
namespace sr240k {
    internal sealed class XcE : VGF {
        public string E = "";
        public XJI C = null;
        public int M = 0;

        public XcE(string id, XJI rf) {
            E = id;
            C = rf;
        }

        public override object Clone() {
            XcE ce = new XcE(E, C);
            object copy = ce;
            return copy;
        }
    }
}
