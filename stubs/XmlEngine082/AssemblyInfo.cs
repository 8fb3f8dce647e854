// Stand-in for the assembly attributes of part 082's XML/XPath and EDI library.
using System.Runtime.CompilerServices;

// The provider's XML reader (VMH) overrides the component base's protected internal members.
[assembly: InternalsVisibleTo("MariaDbProvider")]
