/*
 * Pushes a node holding a start, end and target onto a stack in the shared state, capped below
 * index 100.
 */
namespace FacebookConnector
{
	internal partial class NodeExpander
    {
        private static void PushNode(ExpansionState state, int start, int end, ExpansionTarget target)
		{
			ExpansionNode node = new ExpansionNode();
			// The index is raised before the check, so the highest slot filled is 99.
			state.L++;
			bool hasRoom = state.L < 100;
			if (!hasRoom)
			{
				GE(state, target);
			}

			else
			{
				state.o[state.L] = node;
				node.o = start;
				node.e = end;
				node.D = target;
            }

        }

    }
}
