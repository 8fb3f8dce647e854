using System;
using System.Data;
using System.Data.CData.AzureTables;
using System.Data.Common;

namespace App.Cryptography {
	/// <summary>
	/// The ADO.NET classes SingletonProviderFactory makes: the provider's own public classes (the connection keeps
	/// its licence check).
	/// </summary>
	internal class InternalConnection : AzureTablesConnection {
	}

	internal class InternalCommand : AzureTablesCommand {
	}

	internal class InternalCommandBuilder : AzureTablesCommandBuilder {
	}

	internal class InternalDataAdapter : AzureTablesDataAdapter {
	}

	internal class InternalParameter : AzureTablesParameter {
	}

	internal class InternalConnectionStringBuilder : AzureTablesConnectionStringBuilder {
	}

	/// <summary>
	/// The data sources on the network: the service has none to list (an empty table of the standard columns).
	/// </summary>
	internal class InternalDataSourceEnumerator : DbDataSourceEnumerator {
		public override DataTable GetDataSources() {
			DataTable sources = new DataTable("DataSources");
			sources.Columns.Add("ServerName");
			sources.Columns.Add("InstanceName");
			sources.Columns.Add("IsClustered");
			sources.Columns.Add("Version");
			return sources;
		}
	}
}
