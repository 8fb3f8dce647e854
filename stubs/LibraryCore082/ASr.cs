// Stand-in for the untyped list of the runtime core of part 082's embedded libraries.
using System.Collections;

namespace sr240k {
  /// <summary>An untyped list (Add, Remove, RemoveAt, Clear, Count, indexer), as ArrayList has them.</summary>
  public class ASr : ArrayList {
  }
}
