/*
 * Acts as the data adapter for web hook providers, counting every row handed to an update and
 * building table schemas from a web hook reader's column list. The count grows with each
 * BeforeRowUpdate call and is exposed through ElementsProcessed.
 */
using System.Data;
using System.Data.Common;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	public class BaseWebHookDataAdapter : BaseDataAdapter
	{
		public BaseWebHookDataAdapter(int maxRecordLicenseRestriction, string providerName) : base(maxRecordLicenseRestriction, providerName)
		{
		}

		public sealed override int ElementsProcessed
		{
			get
			{
				return this._elementsProcessed;
			}
		}

		/// <summary>
		/// Runs once per row before it is written, so the count covers every row passed to an
		/// update on this adapter instance.
		/// </summary>
		protected sealed override void BeforeRowUpdate(IDbCommand command, DataRow row)
		{
			this._elementsProcessed++;
		}

		protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
		{
			ErrorHandling.CheckForNull("dataTable", dataTable);
			ErrorHandling.CheckForNull("dataReader", dataReader);
			base.MissingSchemaAction = MissingSchemaAction.Ignore;
			// The cast throws InvalidCastException for any other reader type, and adding a column
			// name the table already has throws DuplicateNameException.
			foreach (DataColumn dataColumn in ((BaseWebHookProviderDataReader)dataReader).GetSchemaTable().Columns)
			{
				dataTable.Columns.Add(new DataColumn(dataColumn.ColumnName, dataColumn.DataType));
			}
			return dataTable;
		}

		/// <summary>
		/// For a table named "Orders" whose OppositeDataEntityName property is "Order", this
		/// returns "Order".
		/// </summary>
		protected string GetDataEntityName(DataTable table)
		{
			if (!table.ExtendedProperties.ContainsKey("OppositeDataEntityName"))
			{
				return table.TableName;
			}
			return (string)table.ExtendedProperties["OppositeDataEntityName"];
		}

		private int _elementsProcessed;
	}
}
