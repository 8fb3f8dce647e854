/*
 * Records two integers and an item in the next slot of a state's table, handing the item to Ul
 * once the index reaches 100.
 */
namespace dno220X {
    internal partial class EJn {
        private static void Eh(EJn.aar state, int first, int second, EJn.wc item) {
            EJn.aaq entry = new EJn.aaq();
            // The index advances before the check, so the first call fills slot P+1 and slot 99 is
            // the last filled.
            state.P++;
            bool hasRoom = state.P < 100;
            if (!hasRoom) {
                Ul(state, item);
            }
            else {
                state.H[state.P] = entry;
                entry.j = first;
                entry.E = second;
                entry.l = item;
            }
        }
    }
}
