// The namespaces the part's files import (using) whose types the part's files do not use: declared here so the
// imports stand as they are.
namespace EvdeFen.NetSuite { }
namespace EvdeFen.Net.IO { }
namespace EvdeFen.Soap { }
namespace EvdeFen.Sql.Reflection { }
namespace DUK { }
namespace FT { }
namespace OO000 { }
namespace YKY { }
namespace YL { }
namespace dno { }
namespace dnz220X { }
namespace dnz220X.Eway { }
namespace dnz220X.Sx { }
namespace dno220X.Eway { }
namespace dno220X.Eway.Bf { }
namespace dno220X.Przl { }
namespace dno220X.Sql { }
namespace dno220X.Sx { }
namespace mgn220X { }
