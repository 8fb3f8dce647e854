// The namespaces that the first-commit files import and no part holds (the types these files use from them are
// written in the part's own namespaces).
namespace EvdeFen.External.Json { }
namespace System.Data.CData.Xml { }
namespace dhoWinFx { }
namespace evdefen.ado { }
namespace evdefen.core { }
namespace evdefen.util { }
