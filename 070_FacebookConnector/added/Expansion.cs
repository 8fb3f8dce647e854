namespace FacebookConnector {
  /// <summary>The nodes NodeExpander keeps while it expands: L is the depth, o the nodes (100 at most).</summary>
  internal class ExpansionState {
    internal int L = -1;
    internal ExpansionNode[] o = new ExpansionNode[100];
  }

  /// <summary>A node of an expansion: its start (o) and end (e) and the target (D) it expands into.</summary>
  internal class ExpansionNode {
    internal int o;
    internal int e;
    internal ExpansionTarget D;
  }

  /// <summary>What a node expands into.</summary>
  internal class ExpansionTarget {
  }

  internal partial class NodeExpander {
    /// <summary>A node deeper than the state holds: the expansion stops.</summary>
    private static void GE(ExpansionState state, ExpansionTarget target) {
      throw new LookupException("500", "The expansion is nested more than " + state.o.Length + " levels deep.");
    }
  }
}
