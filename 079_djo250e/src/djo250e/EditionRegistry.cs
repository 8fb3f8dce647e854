/*
 * Maps a user-facing edition name to an internal key by position in two parallel arrays, then maps
 * that key to a handler and wraps it in a new jhh. Find does a linear, current-culture,
 * case-insensitive search of EditionNames and passes the key at the same index to GetHandler. An
 * unknown name, or a key with no handler, yields null. The static constructor fills both arrays
 * before any member runs.
 */
namespace djo250e
{
    internal class EditionRegistry
    {
        public static readonly string[] EditionNames;

        /// <summary>
        /// Parallel to EditionNames: the key at index i belongs to the name at index i, so both
        /// arrays must keep the same length and order; for example "cloudhub" at index 1 maps to
        /// "datahubh".
        /// </summary>
        private static readonly string[] EditionKeys;

        public static jhh Find(string x) {
            var index = -1;

            for (var i = 0; i < EditionNames.Length; i++)
            {
                if (EditionNames[i].Equals(x, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    index = i;
                    break;
                }
            }

            if (index == -1) return null;

            var j = GetHandler(EditionKeys[index]);
            if (j == null) return null;

            return new jhh(j);
        }

        private static jhV GetHandler(string x)
        {
            if ("ado".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xQE.j;
            if ("datahubh".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xQM.A;
            if ("odatah".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xQz.j;
            if ("synch".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xyA.K;
            if ("connector".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xyj.K;
            if ("xls".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xyQ.x;
            if ("rssis".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xyy.K;
            if ("bt".Equals(x, System.StringComparison.CurrentCultureIgnoreCase)) return xyG.w;

            return null;
        }

        public static string GetDefaultEdition()
        {
            // Always "ado", because that name is placed first in the static constructor.
            return EditionNames[0];
        }

        static EditionRegistry() {
            EditionNames = new string[] {
                    "ado",
                    "cloudhub",
                    "apiserver",
                    "sync",
                    "arcesb",
                    "xls",
                    "rssis",
                    "bt"
                };
            EditionKeys = new string[] {
                    "ado",
                    "datahubh",
                    "odatah",
                    "synch",
                    "connector",
                    "xls",
                    "rssis",
                    "bt"
                };
        }
    }
}
