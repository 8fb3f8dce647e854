using System;
using System.ComponentModel;

namespace System.Data.CData.ServiceNow {
	/// <summary>The kind of a ServiceNowException; OtherError is 0, so an unset kind reads as OtherError.</summary>
	public enum ExceptionKind {
		OtherError,
		ConfigurationError,
		AuthenticationError,
		SqlSyntaxError,
		NetworkError,
		PermissionsError,
		ApiLimitError,
		CertValidation
	}

	/// <summary>Shows the connection string builder's properties in the property grid, as they are.</summary>
	public class ServiceNowConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
	}

	/// <summary>Raised when the connection transforms a table's schema: the table name and its columns.</summary>
	public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
