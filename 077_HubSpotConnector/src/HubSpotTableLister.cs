/*
 * Lists six fixed HubSpot tables as schema rows, each with the catalog and schema of the context's
 * connection and the type TABLE.
 */
using System.Data.Common;
using dhoWinFx;

namespace HubSpotConnector {
	internal class HubSpotTableLister : QueryCommandBase, IRequestHandler
	{

		/// <summary>
		/// These names must match the names that the schema reader's LoadColumns recognizes, and
		/// rows are written in this order.
		/// </summary>
		private static string[] TableNames = new string[] { "Contacts", "Companies", "Deals", "Tickets", "Products", "LineItems" };

		public void LoadTables (ActionContext context) {

			if (ColumnLookup.ta (context)) {


				this.Connection = (DataConnection)context.OU ("connection");
				for (int i = 0; i < HubSpotTableLister.TableNames.Length; ++i) {
					context.RJ ("tablename", HubSpotTableLister.TableNames [i]);
					context.RJ ("BaseCatalogName", this.Connection.GetCatalogName ());
					context.RJ ("BaseSchemaName", this.Connection.GetSchemaName ());
					context.RJ ("TableType", "TABLE");
					context.WI ();


				}
			}
		}

		public string GetSchemaPrefix () {

			string prefix = "";
			return prefix;
		}
	}
}
