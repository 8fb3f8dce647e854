// Stand-in for the base of the copyable objects of the runtime core of part 082's embedded libraries.
using System;

namespace sr240k {
  /// <summary>
  /// The base of the libraries' objects: Clone copies one (field by field unless a subclass says
  /// otherwise), yX takes over another's settings (a subclass adds its own).
  /// </summary>
  public abstract class VGF : ICloneable {
    public virtual object Clone() {
      return MemberwiseClone();
    }

    /// <summary>Takes over the settings of another object; the base holds none.</summary>
    public virtual void yX(VGF other) {
    }
  }
}
