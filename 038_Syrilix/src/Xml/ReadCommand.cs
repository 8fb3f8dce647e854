/*
 * Runs the command text as an XPath query over the connection's loaded document, returning the
 * result table as a reader or as its row count.
 */
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
	internal class ReadCommand : BaseDataCommand
	{
		protected override bool SupportsCommandText
		{
			get { return true; }
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			// The cast needs this provider's DataConnection, and XmlDocument throws if the
			// connection was never opened.
			var xPathQuery = new XPathQuery(((DataConnection)this.Connection).XmlDocument);
			var dataTable = xPathQuery.Select(this.CommandText);

			return new DataTableReader(dataTable);
		}

		public override int ExecuteNonQuery()
		{
			var xPathQuery = new XPathQuery(((DataConnection)this.Connection).XmlDocument);
			var dataTable = xPathQuery.Select(this.CommandText);

			return dataTable.Rows.Count;
		}
	}
}
