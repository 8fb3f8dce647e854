// Types that the part's using directives name and no part holds (the aliases of ColumnMetadataOperation, TableDiscoveryOperation, Crc32, LzInWindow).
namespace EvdeFen.Sql.Executors.EVAL {
	internal sealed class Expression {
	}
}

namespace EvdeFen.Sql.Executors.EVAL.Executors {
	internal sealed class ExpressionExecutor {
	}

	internal sealed class DataParser {
	}
}

// Namespaces that the part's using directives import and no part holds; the types the files name are in djo250e.
// Each holds one empty marker so that its using directive binds.
namespace EvdeFen.Sql.Builders { internal interface INamespaceMarker { } }
namespace EvdeFen.Sql.ASPNET { internal interface INamespaceMarker { } }
namespace EvdeFen.Core.Common.Crypto.SSH { internal interface INamespaceMarker { } }
namespace EvdeFen.Core.Client { internal interface INamespaceMarker { } }
namespace EvdeFen.Xml { internal interface INamespaceMarker { } }
namespace EvdeFen.Lan { internal interface INamespaceMarker { } }
namespace EvdeFen.Sql.Command { internal interface INamespaceMarker { } }
namespace EvdeFen.Sql.Storage { internal interface INamespaceMarker { } }
namespace EvdeFen.Sql.Diagnostics { internal interface INamespaceMarker { } }
namespace EvdeFen.Sql.TableValuedFunctions { internal interface INamespaceMarker { } }
namespace System.Data.CData.Sql { internal interface INamespaceMarker { } }
namespace System.Data.CData.Sql.Protocol { internal interface INamespaceMarker { } }
namespace System.Data.CData.JSON.Utilities { internal interface INamespaceMarker { } }
namespace System.Data.CData.JSON.Protocol { internal interface INamespaceMarker { } }
namespace CData.System { internal interface INamespaceMarker { } }
namespace CData.System.Text.Json { internal interface INamespaceMarker { } }
namespace CData.System.Text.Json.Serialization { internal interface INamespaceMarker { } }
namespace CData.System.Collections.Specialized { internal interface INamespaceMarker { } }
namespace NS { internal interface INamespaceMarker { } }
namespace CM { internal interface INamespaceMarker { } }
namespace lG_ { internal interface INamespaceMarker { } }
namespace Q3u3X4T { internal interface INamespaceMarker { } }
namespace WZ2W4H { internal interface INamespaceMarker { } }
namespace Zd9U8z { internal interface INamespaceMarker { } }
namespace xj1U67 { internal interface INamespaceMarker { } }
