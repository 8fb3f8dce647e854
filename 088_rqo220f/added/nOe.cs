namespace rqo220f
{
    // The rest of nOe (its parser stack, MB pushes onto it): the stack, its entries and the nodes they hold.
    internal partial class nOe
    {
        internal sealed class ji
        {
            internal int w = -1;
            internal NS[] A = new NS[100];
        }

        internal sealed class NS
        {
            internal int j;
            internal int v;
            internal Nu K;
        }

        internal class Nu
        {
        }

        // Called when the stack is full: the entry is dropped (MB leaves the counter as it is).
        private static void gg(ji stack, Nu node)
        {
        }
    }
}
