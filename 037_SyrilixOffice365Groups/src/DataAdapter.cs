/*
 * Turns each batch of updated rows into one card, sent through the Card owned by the connection. A
 * table with the "InitialSync" extended property produces only an item-count card. Otherwise each
 * row is added to the card and counted as an insert, update or delete, and a summary text is
 * written. The rows are always returned unchanged. The counters are instance fields that are never
 * reset, so their totals grow across calls on the same adapter.
 */
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.WebHooks;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Office365Groups
{
  public class DataAdapter : BaseWebHookDataAdapter
  {
    public DataAdapter(int maxRecordLicenseRestriction, string providerName) : base(maxRecordLicenseRestriction, providerName)
    {
    }

    private int _insertCount;
    private int _updateCount;
    private int _deleteCount;

    protected override IEnumerable<DataRow> InitializeProviderSpecificUpdate(IEnumerable<DataRow> dataRows)
    {
      // The card is reached through InsertCommand's connection, which must be this provider's
      // DataConnection for the cast to succeed.
      var card = ((DataConnection)InsertCommand.Connection).Card;
      var rows = dataRows.ToArray();
      // An empty batch sends no card.
      if (!rows.Any())
        return rows;
      var dataTable = rows.First().Table;
      var dataEntityName = GetDataEntityName(dataTable);
      if (dataTable.ExtendedProperties.ContainsKey("InitialSync"))
      {
        WriteInitialSyncCard(card, dataEntityName, rows.Length);
        return rows;
      }
      foreach(var row in rows)
      {
        card.AddRowToCard(row, dataEntityName);
        IncrementCounters(row);
      }
      // For example, 1 insert, 3 updates and 0 deletes in "Orders" gives "1 item inserted, 3 items
      // modified and 0 items removed in **'Orders'**.".
      card.Text = string.Format("{0} item{1} inserted, {2} item{3} modified and {4} item{5} removed in **'{6}'**.",
        _insertCount, _insertCount == 1 ? string.Empty : "s",
        _updateCount, _updateCount == 1 ? string.Empty : "s",
        _deleteCount, _deleteCount == 1 ? string.Empty : "s", dataEntityName);
      // Strips the bold markers for the plain summary, which the Card setter then prefixes with
      // the card title.
      card.Summary = card.Text.Replace("**", string.Empty);
      TryWriteCard(card);
      return rows;
    }

    private void WriteInitialSyncCard(Card card, string entityName, int itemCount)
    {
      card.Text = string.Format("Your data source **'{0}'** has **{1} item{2}**. You will be notified about any changes now as configured in the connection.", entityName, itemCount, itemCount == 1 ? string.Empty : "s");
      card.Summary = "Initial Notification";
      TryWriteCard(card);
    }

    private void TryWriteCard(Card card)
    {
      try
      {
        card.WriteCard();
      }
      catch (Exception ex)
      {
        // Passes the caught exception to CreateException and puts its message into the new error
        // text.
        throw ErrorHandling.CreateException(ex, "Could not write Office 365 card. Details: {0}", ex.Message);
      }
    }

    private void IncrementCounters(DataRow row)
    {
      Action incrementAdd = () => _insertCount++;
      Action incrementDelete = () => _deleteCount++;
      Action incrementModify = () => _updateCount++;
      // Rows in any other state are not counted.
      if (row.RowState == DataRowState.Added)
        incrementAdd();
      else if (row.RowState == DataRowState.Deleted)
        incrementDelete();
      else if (row.RowState == DataRowState.Modified)
        incrementModify();
    }
  }
}
