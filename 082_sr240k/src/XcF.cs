/*
 * Pairs a string with a flag, both set only by the two-argument constructor and read back through
 * b and Q; the parameterless constructor keeps an empty string and false.
 */
namespace sr240k {
    internal sealed class XcF {
        private string F = "";
        private bool jlb = false;

        public XcF() {}

        public XcF(string s, bool c) {
            F = s;
            jlb = c;
        }

        public string b() {
            string title5 = F;
            return title5;
        }

        public bool Q() {
            bool capture2 = jlb;
            return capture2;
        }
    }
}
