// The namespaces that the first-commit files import and no part holds (the bundled components' own; the types
// these files use from them are written in Internals.cs under the part's namespace).
namespace evdefen.util { }
namespace iSj240ni { }
namespace EvdeFenADO { }
namespace rxo237o { }
namespace iWo232o { }
namespace iWo234o { }
namespace iWo196o { }
namespace iWo195o { }
namespace iWo163o { }
namespace iWo349o { }
namespace rxo209o { }
namespace rxo231o { }
namespace rxo238o { }
namespace sxD267i { }
