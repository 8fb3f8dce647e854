// Namespaces that src/ContactTableHelper.cs opens; the part's own types it names stand in namespace quabera.
namespace EvdeFen.Xml { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Utilities { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Security { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Json { internal sealed class NamespaceMarker { } }
