/*
 * Declares part of XXD: one static nested pzA, plus one pzA per instance.
 */
using bg220w.cz;

namespace bg220w {
    internal partial class XXD {
        static pzA<string, pzA<string, string>> L;

        pzA<string, string> a = new pzA<string, string>();
        /// <summary>
        /// Private by default, so only XXD's own code can create instances.
        /// </summary>
        XXD() {
        }
    }
}
