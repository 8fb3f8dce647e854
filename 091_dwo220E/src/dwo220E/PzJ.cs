/*
 * Records two integers and a handler in the next slot of a shared table, passing overflow to tx.
 */
namespace dwo220E
{
    internal partial class PzJ
    {
        static private void wh(zC state, int first, int second, zn handler)
        {
            zH entry = new zH();
            state.L++;
            // L rises before this check, so reaching 100 stores nothing.
            bool fits = (state.L < 100);
            if (!fits)
            {
                tx(state, handler);
            }
            else
            {
                state.y[state.L] = entry;
                entry.E = first;
                entry.r = second;
                entry.F = handler;
            }
        }
    }
}
