/*
 * Pushes a frame holding start, end and node onto a 100-slot stack in the walk state, or calls Qw
 * with the node once it is full.
 */
using System.Windows.Forms;

namespace rro220s
{
    internal partial class sIj
    {
        private static void PushFrame(sIj.WalkState state, int start, int end, sIj.RangeNode node)
        {
            sIj.RangeFrame frame = new sIj.RangeFrame();
            state.o++;
            // The counter is raised first, so the slot at o=99 is the last one filled.
            bool hasRoom = state.o < 100;
            if (!hasRoom)
            {
                Qw(state, node);
            }
            else
            {
                state.hdb[state.o] = frame;
                frame.Q = start;
                frame.F = end;
                frame.p = node;
            }
        }
    }
}
