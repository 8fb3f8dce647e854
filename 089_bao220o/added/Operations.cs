using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bao220o {
	/// <summary>
	/// The base of the table operations (select, update, delete, get-deleted, report, passthrough): the part's
	/// QbOperationBase under the names its operations call.
	/// </summary>
	internal class TableOperationBase : QbOperationBase {
		protected internal SqlParser cor { get { return parser; } set { parser = value; } }
		protected internal OperationContext r { get { return context; } set { context = value; } }
		protected internal NamedValues N { get { return inputs; } set { inputs = value; } }
		protected internal QbConnection p { get { return connection; } set { connection = value; } }
		protected internal string n { get { return entityName; } set { entityName = value; } }
		protected internal string coo { get { return objectType; } set { objectType = value; } }
		protected internal string cop { get { return lineId; } set { lineId = value; } }
		protected internal string coq { get { return lineKey; } set { lineKey = value; } }
		protected internal ObjectList con { get { return responses; } set { responses = value; } }
		protected internal ObjectList k { get { return collections; } set { collections = value; } }
		protected internal static ObjectMap com { get { return connectionGuids; } }
		protected internal static OperationsByName u { get { return functionMap; } }

		public void W(OperationContext c) { InitRequest(c); }
		public void Q(OperationContext c) { ReadObjectInfo(c); }
		public void b(OperationContext c) { SetQbXmlVersion(c); }
		public QbRequestBuilder G(OperationContext c) { return CreateInsertInfo(c); }
		public void j(QbException e) { RethrowError(e); }
		public void S() { WriteCollectionOutputs(); }
		public void i() { WriteOutputs(); }
		public string j(string lineItemId, bool returnLineCustomers) { return WriteLineItemOutputs(lineItemId, returnLineCustomers); }
		public void D(string outputColumns) { WriteOtherCollectionOutputs(outputColumns); }
		public void Y(string lineItemId) { SetUpdateIds(lineItemId); }
		public void W(NamedValues input, string behavior) { SetLineBehavior(input, behavior); }
		public void v(int affectedRows) { SetAffectedRows(affectedRows); }

		public static string K(string entityName) { return GetShortName(entityName); }
		public static string b(string value, string placeHolder, string placeValue) { return ReplacePlaceholder(value, placeHolder, placeValue); }
		public static string P(string value) { return FormatDate(value); }
		public static string l(string value) { return FormatDateTime(value); }
		public static string R(string keyColumn) { return GetBehaviorKey(keyColumn); }
	}

	/// <summary>
	/// An aggregate (a child collection) of a request: the part's QbCollectionInfo under the names QbRequestBuilder sets.
	/// </summary>
	internal class AggregateInfo : QbCollectionInfo {
		public string F { get { return CollectionName; } set { CollectionName = value; } }
		public string U { get { return OutputColumn; } set { OutputColumn = value; } }
		public string i { get { return Key; } set { Key = value; } }
		public ObjectMap R { get { return ColumnMap; } }
	}

	// The bases of the registered Desktop operations (DataAccessRegistry.u): each is the part's operation for its statement, under
	// the step names the Desktop operation calls.

	internal class DesktopSearchOperationBase : SelectOperation {
		public void D(OperationContext c) { Select(c); }
	}

	internal class DesktopUpdateOperationBase : UpdateOperation {
		public void t(OperationContext c) { Update(c); }
	}

	internal class DesktopDeleteOperationBase : DeleteOperation {
		public void j(OperationContext c) { Delete(c); }
	}

	internal class DesktopGetDeletedOperationBase : GetDeletedOperation {
		public new void W(OperationContext c) { GetDeleted(c); }
	}

	internal class DesktopExecuteReportOperationBase : ReportOperation {
		public void n(OperationContext c) { ExecuteReport(c); }
	}

	internal class DesktopExecuteStoredProcedureOperationBase : PassthroughOperation {
		public new void W(OperationContext c) { ExecuteOperation(c); }
	}

	internal class DesktopAddOperationBase : TableOperationBase {
		/// <summary>
		/// The insert: the part's QbInsertOperation on the same run.
		/// </summary>
		public void v(OperationContext c) { new QbInsertOperation().rz(c); }
	}

	internal class DesktopCloseConnectionOperationBase {
		/// <summary>
		/// Closing the connection: the part's QbReleaseConnectionOperation.
		/// </summary>
		public void t(OperationContext c) { new QbReleaseConnectionOperation().rz(c); }
	}

	internal class DesktopCreateReportSchemaOperationBase : TableOperationBase {
		/// <summary>
		/// A report's schema is the table's own (the connection's table definitions); there is nothing to write.
		/// </summary>
		public void o(OperationContext c) { }

		public string pu() { return ""; }
	}

	internal class DesktopTestConnectionOperationBase : TableOperationBase {
		/// <summary>
		/// The connection test: the host query, which reaches the service.
		/// </summary>
		public void U(OperationContext c) { new aXM().P(c, N); }
	}

	/// <summary>
	/// The supported qbXML version from the host query: the part's HostVersionReader.
	/// </summary>
	internal class aXM : HostVersionReader {
		public string P(OperationContext c, NamedValues d) { return GetSupportedVersion(c, d); }
	}

	/// <summary>
	/// The operations the table operations run by name (qbSearch..., qbGet..., qbGetCount, qbDelete..., and the
	/// add and update of a known entity, qbAdd&lt;Entity&gt; and qbUpdate&lt;Entity&gt;).
	/// </summary>
	internal class OperationsByName {
		public IQbOperation c(string name) { return Find(name); }

		public static IQbOperation Find(string name) {
			if(name != null && (name.StartsWith("qbSearch") || name.StartsWith("qbGet"))) {
				return new QbQueryOperation(name);
			}
			if(name != null && (name.StartsWith("qbAdd") || name.StartsWith("qbUpdate")) && name != "qbAdd" && name != "qbUpdate") {
				return new QbSaveOperation(name);
			}
			if(name != null && name.StartsWith("qbDelete")) {
				return new QbDeleteOperation(name);
			}
			throw QbErrors.n("500", "The operation {0} is not available.", new object[] { name });
		}
	}

	/// <summary>
	/// The hidden names of the part's string table: not decoded, so each reads as "".
	/// </summary>
	internal static class ln {
		public static string bhh = "";
		public static string bhd = "";
		public static string bhj = "";
	}
}
