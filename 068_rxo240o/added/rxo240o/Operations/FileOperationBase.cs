namespace rxo240o {
	/// <summary>
	/// The base of the operations that run against the connection's files (ListSchemasOperation, ListColumnsOperation, SelectOperation, FreezeOperation, TestConnectionOperation, ListTablesOperation, RowOperation): the
	/// class that SheetOperations.cs holds as SheetOperationBase, under the short names its subclasses use.
	/// y(context) sets it up; B is the context, x the connection, j the parsed query, b the file manager, edb the
	/// settings made for the operation, edd the connection's logger, g the selector of the operation set; G(query)
	/// gives the query's schema (its file).
	/// </summary>
	internal class FileOperationBase : SheetOperationBase {
		protected internal OperationContext B {
			get { return context; }
		}

		protected internal DataConnectionBase x {
			get { return connection; }
		}

		protected internal EvdeFen.Sql.SqlParser j {
			get { return parser; }
		}

		protected internal WorkbookFileManager b {
			get { return fileManager; }
		}

		protected internal OperationRecord edb {
			get { return settings; }
		}

		protected internal EvdeFen.Sql.ILogger edd {
			get { return logger; }
		}

		protected internal OperationFactorySelector g {
			get { return factorySelector; }
		}

		protected internal void y(OperationContext operationContext) {
			Initialize(operationContext);
		}

		protected internal string G(EvdeFen.Sql.SqlParser query) {
			return GetSchemaName(query);
		}
	}

	/// <summary>
	/// r() is the selector's Select(): the operation set for the connection's settings and query.
	/// </summary>
	internal static class OperationFactorySelectorExtensions {
		public static IOperationFactory r(this OperationFactorySelector selector) {
			return selector.Select();
		}
	}
}
