// Stand-in for the component bases and callback targets of the library embedded in part 070.
namespace nbB {
  public abstract class nub {
  }
}

namespace nbP {
  public abstract class nlr {
  }

  public interface nbO {
  }
}

namespace nbW {
  public abstract class nxZ {
  }
}

namespace nbY {
  public abstract class nbm {
  }
}
