/*
 * Pushes an entry holding two integers and a node onto a stack capped at 100 slots, calling gg
 * instead once the top index reaches 100.
 */
namespace rqo220f
{
    internal partial class nOe
    {
        private static void MB(nOe.ji stack, int first, int second, nOe.Nu node)
        {
            nOe.NS entry = new nOe.NS();
            // The index is raised before the check, so w going from 98 to 99 stores at A[99],
            // while 99 to 100 goes to gg.
            stack.w++;
            bool hasRoom = stack.w < 100;
            if (!hasRoom)
            {
                gg(stack, node);
            }
            else
            {
                stack.A[stack.w] = entry;
                entry.j = first;
                entry.v = second;
                entry.K = node;
            }
        }
    }
}
