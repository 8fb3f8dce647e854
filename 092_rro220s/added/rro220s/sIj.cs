using System.Collections.Generic;

namespace rro220s
{
    /// <summary>
    /// The rest of class sIj (its one method, PushFrame, is in src/rro220s/sIj.cs): a walk over ranges of nodes that keeps
    /// its frames on a stack of 100 slots in its state instead of recursing.
    /// </summary>
    internal partial class sIj
    {
        /// <summary>The state of a walk: the frames (slots 1 to 99 are used), the count of frames pushed, and the nodes whose frame found no room.</summary>
        internal sealed class WalkState
        {
            /// <summary>How many frames were pushed (it counts on past 99 when the stack is full).</summary>
            public int o;

            /// <summary>The frames by slot.</summary>
            public RangeFrame[] hdb = new RangeFrame[100];

            /// <summary>The nodes whose frames were not stored, in the order they came (Qw).</summary>
            public List<RangeNode> Overflow = new List<RangeNode>();
        }

        /// <summary>A node that a frame covers a range of.</summary>
        internal class RangeNode
        {
        }

        /// <summary>A frame: the range from Q to F of node p.</summary>
        internal sealed class RangeFrame
        {
            public int Q;
            public int F;
            public RangeNode p;
        }

        /// <summary>A frame of node found no room on the full stack: the node is kept in the state's overflow list.</summary>
        private static void Qw(WalkState state, RangeNode node)
        {
            state.Overflow.Add(node);
        }
    }
}
