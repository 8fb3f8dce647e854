/*
 * Turns each set of changed rows from an update into cards posted to the webhook. Rows are split
 * into chunks of the connection's batch size, and each chunk gets its own card and its own post. A
 * table marked for initial sync instead gets a single summary card with the row count. The insert,
 * update and delete counters are instance state that is reset for every batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.WebHooks;

namespace Syrilix.MicrosoftTeams
{
	public class DataAdapter : BaseWebHookDataAdapter
	{
		private int _insertCount;
		private int _updateCount;
		private int _deleteCount;

		public DataAdapter(int maxRecordLicenseRestriction, string providerName)
			: base(maxRecordLicenseRestriction, providerName)
		{
		}

		protected override IEnumerable<DataRow> InitializeProviderSpecificUpdate(IEnumerable<DataRow> dataRows)
		{
			// The chunk size comes from the connection, so a batch of 500 rows with a size of 200
			// produces three cards.
			var batchSize = ((DataConnection)InsertCommand.Connection).BatchSize;

			var rows = dataRows.ToArray();
			if (!rows.Any())
			{
				return rows;
			}

			var table = rows.First().Table;
			var dataEntityName = GetDataEntityName(table);

			// When this marker is present, per-row sections are skipped; the card only reports how
			// many rows the entity holds.
			if (table.ExtendedProperties.ContainsKey("InitialSync"))
			{
				WriteInitialSyncCard(dataEntityName, rows.Length);

				return rows;
			}

			foreach (var chunk in rows.TakeChunks(batchSize))
			{
				WriteBatch(chunk, dataEntityName);
			}

			return rows;
		}

		private void WriteBatch(IEnumerable<DataRow> rows, string dataEntityName)
		{
			// Each read of Card builds a new card, so every batch starts with only the image
			// section.
			var card = ((DataConnection)InsertCommand.Connection).Card;
			_insertCount = _updateCount = _deleteCount = 0;

			foreach (var row in rows)
			{
				card.AddRowToCard(row, dataEntityName);

				IncrementCounters(row);
			}

			// Example: 1 insert, 2 updates and 0 deletes in "Orders" give "1 item inserted, 2
			// items modified and 0 items removed in **'Orders'**."
			card.Text = string.Format("{0} item{1} inserted, {2} item{3} modified and {4} item{5} removed in **'{6}'**.",
				_insertCount, _insertCount == 1 ? string.Empty : "s",
				_updateCount, _updateCount == 1 ? string.Empty : "s",
				_deleteCount, _deleteCount == 1 ? string.Empty : "s",
				dataEntityName);

			TryWriteCard(card);
		}

		private void WriteInitialSyncCard(string entityName, int itemCount)
		{
			var card = ((DataConnection)InsertCommand.Connection).Card;
			card.Text = $"Your data source **'{entityName}'** has **{itemCount} item{(itemCount == 1 ? string.Empty : "s")}**. You will be notified about any changes now as configured in the connection.";
			card.Title = "Initial Notification";

			TryWriteCard(card);
		}

		private void TryWriteCard(Card card)
		{
			try
			{
				card.WriteCard();
			}
			catch (Exception exception)
			{
				// Any send or response failure is rethrown with the original exception kept as the
				// cause.
				throw ErrorHandling.CreateException(exception, "Could not write chat entry. Details: {0}", exception.Message);
			}
		}

		private void IncrementCounters(DataRow row)
		{
			// Rows in any other state, such as Unchanged, are added to the card but not counted.
			switch (row.RowState)
			{
				case DataRowState.Added:
					_insertCount++;

					break;

				case DataRowState.Deleted:
					_deleteCount++;

					break;

				case DataRowState.Modified:
					_updateCount++;

					break;
			}
		}
	}
}
