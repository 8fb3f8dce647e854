/*
 * Orders strings by length, longest first, with equal lengths comparing as 0; a null argument
 * throws when its Length is read.
 */
namespace HubSpotConnector {
    internal class LengthComparer : System.Collections.Generic.IComparer<string> {
        public int Compare(string first, string second) {
            if (first.Length > second.Length) {
                return -1;
            }
            if (first.Length < second.Length) {
                return 1;
            }
            return 0;
        }
        public LengthComparer() {
        }
    }
}
