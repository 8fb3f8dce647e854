// The names the provider's definition (ProviderSetup) gives its dialect, operations and function resolver, for the classes of
// the part that hold those roles.

namespace com.evdefen.COSMOSDBADO
{
	/// <summary>The provider's SQL dialect (QueryDialect).</summary>
	internal sealed class COSMOSDBADODialect : ehp220I.QueryDialect
	{
	}
}

namespace com.evdefen.COSMOSDBADO.operation
{
	/// <summary>EXEC of the provider's own operations (by operationName: AddDocument and the OAuth ones).</summary>
	internal sealed class COSMOSDBADOExecOperation : ehp220I.ExecOperation
	{
	}

	/// <summary>The provider's operations by operationName (EXECUTEOPERATION).</summary>
	internal sealed class COSMOSDBADOUnifyExecOperation : ehp220I.ExecOperation
	{
	}

	/// <summary>INSERT, UPDATE and DELETE, one request per statement.</summary>
	internal sealed class COSMOSDBADOMultithreadCUDOper : ehp220I.MultithreadCudOperation
	{
	}

	/// <summary>SELECT, by partition range when it aggregates or groups.</summary>
	internal sealed class COSMOSDBADOMultithreadSelectOperation : ehp220I.MultithreadSelectOperation
	{
	}

	/// <summary>The collections of a database.</summary>
	internal sealed class COSMOSDBADOSysTablesOperation : ehp220I.SysTablesOperation
	{
	}

	/// <summary>The columns the documents of a collection hold.</summary>
	internal sealed class COSMOSDBADOSysTableColumnsOperation : ehp220I.SysTableColumnsOperation
	{
	}

	/// <summary>The databases.</summary>
	internal sealed class COSMOSDBADOSysSchemasOperation : ehp220I.SysSchemasOperation
	{
	}

	/// <summary>The stored procedures.</summary>
	internal sealed class COSMOSDBADOSysProceduresOperation : ehp220I.SysProceduresOperation
	{
	}

	/// <summary>A stored procedure's parameters.</summary>
	internal sealed class COSMOSDBADOSysProcedureParamsOperation : ehp220I.SysProcedureParamsOperation
	{
	}

	/// <summary>A stored procedure's run.</summary>
	internal sealed class COSMOSDBADOExcuteSPOperation : ehp220I.ExecuteSpOperation
	{
	}

	/// <summary>The connection test.</summary>
	internal sealed class COSMOSDBADOTestConnectionOperation : ehp220I.TestConnectionOperation
	{
	}

	/// <summary>The CreateSchema procedure: a table's schema text.</summary>
	internal sealed class COSMOSDBADOCreateSchemaOperation : ehp220I.CreateSchemaProcedure
	{
	}
}

namespace ext.com.evdefen.COSMOSDBADO
{
	/// <summary>The provider's function resolver (UdfFunctionResolver: udf. functions run on the service).</summary>
	internal sealed class COSMOSDBADOFunctionResolverExtension : ehp220I.UdfFunctionResolver
	{
	}
}

// Namespaces the provider's files import, which hold none of the types they use.
namespace evdefen.util { internal sealed class NamespaceMarker { } }
namespace EvdeFen.ADO { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Sql.Support { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Sql.Support.Connection { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Sql.Support.Logging { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Sql.Support.Factory { internal sealed class NamespaceMarker { } }
namespace EvdeFen.Sql.Support.Resources { internal sealed class NamespaceMarker { } }
namespace System.Data.CData.CosmosDB { internal sealed class NamespaceMarker { } }
namespace CData { internal sealed class NamespaceMarker { } }
namespace CData.Local { internal sealed class NamespaceMarker { } }
