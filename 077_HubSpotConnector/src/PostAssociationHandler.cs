/*
 * Batch writer that sends association inserts as POST requests built by AssociationRequestBuilder.
 * For an association table without ExpandAssociations, rows go through ExecuteBatchWrite instead
 * of being added one by one. An enabled builder still requires TypeId and Category in the reader.
 */
using EvdeFen.External.Json;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class PostAssociationHandler : BatchRecordWriter
	{
		public override void InitializeRequest(ActionContext context)
		{
			base.InitializeRequest(context);
			this.ConfigureAssociations();

			if (IsAssociationTable)
			{
				K = "post";
			}
		}

		public override void HandleMissingStatement()
		{
			base.HandleMissingStatement();

			if (IsAssociationTable)
			{
				// For association tables, the body comes from the builder's criteria-based
				// BuildJsonBody.
				F.B(((HubSpotQueryBuilder)t).BuildJsonBody());
			}
		}

		public override void Prepare()
		{
			base.Prepare();
			t = new AssociationRequestBuilder();
		}

		public override void HandleResult(DataReader reader)
		{
			if (IsAssociationTable && ((AssociationRequestBuilder)t).IsEnabled() && !(StringHelper.bY(reader.hU(), "typeid", true) &&
				StringHelper.bY(reader.hU(), "category", true)))
			{
				throw ErrorFactory2.CreateDataSourceError("TypeId or Category for the association is missing.");
			}

			base.HandleResult(reader);
		}

		protected internal override void WriteBatchRows(DataReader reader, ColumnMap columnMap, RequestClient client, IDefinitionReader handler)
		{
			// Resets BatchRowIndex so batch counting starts from zero for this reader.
			this.BatchRowIndex = 0;

			if (IsAssociationTable && !this.ExpandAssociations)
			{
				this.ExecuteBatchWrite(n.fT(), columnMap, client, handler);
			}
			else
			{
				while (reader.hf())
				{
					this.AddRowToBatch(reader, columnMap, client, handler);
				}
			}
		}
	}
}
