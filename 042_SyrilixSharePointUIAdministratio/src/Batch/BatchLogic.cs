/*
 * Synchronizes a SharePoint list with rows read from an external data source. It maps the table
 * columns to list fields, then matches each list item to an external row by primary key. Changed
 * fields become update methods, rows with no item become new items, and items with no row are
 * deleted, all written as batch XML. Every Process step queues its XML in one shared
 * BatchProcessing instance, and Execute sends the whole queue. The combined server response is
 * parsed into a BatchResult. If there are no usable keys, or the list is empty, the list is
 * cleared and refilled instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;
using Syrilix.SharePoint.UI.Administration.Lists.DataLayer;
using Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers;
using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    /// <summary>
    /// This class synchronizes a list with the external data source by building batch xml
    /// for adding, updating and deleting items and sending it to the web.
    /// </summary>
    internal class BatchLogic
    {
        //Objects
        private SPWeb _web;
        /// <summary>
        /// Shared queue that every Process method appends to; Execute sends the batches in the
        /// order they were queued, so the order of the Process calls decides the order of adds,
        /// updates and deletes on the server.
        /// </summary>
        private BatchProcessing _batchProcessing;
        /// <summary>
        /// Created in UpdateListByBatchUpdate and used there only to read the external table.
        /// </summary>
        private ImpersonatedDataAccess _dataAccess;
        private SPList _list;
        private ListSettings _listSettings;
        private BatchResult _batchResult;

        internal BatchLogic(SPWeb web, SPList list, ListSettings listSettings)
        {
            _list = list;
            _web = web;
            _listSettings = listSettings;
            _batchProcessing = new BatchProcessing(_web, list, listSettings);
        }

        internal BatchResult Result
        {
            // Created on first read with the web's language, so callers always get an object even
            // before any sync has run.
            get { return _batchResult ?? (_batchResult = new BatchResult(_web.Language)); }
            set { _batchResult = value; }
        }

        internal string Execute()
        {
            return _batchProcessing.Execute();
        }

        internal void ProcessBatchDeleteItems(List<int> itemsToDelete)
        {
            // When deletes are disabled nothing is queued or removed, which also turns the
            // clearing step of ClearListAndRefill into a no-op so that path only adds.
            if (_listSettings.DisableDeleteOnSharePoint)
                return;

            if (_listSettings.DoNotRecycle)
            {
                // Deletes through the object model at once instead of queuing XML, so these items
                // are gone before Execute sends any queued batch.
                DeleteItemsPerCodeDom(itemsToDelete);
            }
            else
            {
                var sb = new StringBuilder();
                string batchXmlForListUpdate;
                int i = 0, k = 0;

                foreach (var spItemId in itemsToDelete)
                {
                    // The method ID is the delete prefix plus k, which keeps counting across
                    // batches so IDs stay distinct for the whole run; i only counts methods in the
                    // current batch.
                    string method = string.Format(Constants.BATCH_METHOD_FORMAT, Constants.BATCH_METHOD_DELETE_ID + k++,
                                                  _list.ID, spItemId,
                                                  Constants.BATCH_METHOD_DELETE_SETVAR_CMD, string.Empty);

                    sb.Append(method);
                    i++;

                    // Example with a limit of 500: 1200 ids give two batches of 500 here and a
                    // last batch of 200 from the check below.
                    if (i >= Constants.ROW_LIMIT_INDEX_BATCH_DELETE) // Send the collected delete methods to avoid server timeouts
                    {
                        i = 0;
                        batchXmlForListUpdate = string.Format(Constants.BATCH_FORMAT, sb);
                        _batchProcessing.AddBatchXml(batchXmlForListUpdate);
                        sb = new StringBuilder();
                    }
                }

                // Sends the remainder; an empty id list queues nothing.
                if (i != 0)
                {
                    batchXmlForListUpdate = string.Format(Constants.BATCH_FORMAT, sb);
                    _batchProcessing.AddBatchXml(batchXmlForListUpdate);
                }
            }
        }

        internal void DeleteItemsPerCodeDom(List<int> itemsToDelete)
        {
            // Each id is looked up and deleted separately; an exception on one id ends the loop,
            // so later ids in the list are not deleted.
            foreach (var spItemId in itemsToDelete)
            {
                _list.GetItemById(spItemId).Delete();
            }
        }

        /// <summary>
        /// Goes through the source table and builds a batch-xml string. Once the row limit (depending on the number of columns)
        /// is reached, the collected methods are added as a separate batch.
        /// </summary>
        private void ProcessBatchAddItemsOptimized(DataTable dbData, List<BdlcColumn> columns)
        {
            if (_listSettings.DisableInsertOnSharePoint)
                return;

            StringBuilder sb = new StringBuilder();

            // The row budget per batch shrinks as the column count grows, keeping the number of
            // field values per batch near the constant. Example with a constant of 1000: 20
            // columns give 50 rows per batch, and 2000 columns give 0, so every row is sent as its
            // own batch.
            int rowLimitBatchFill = Constants.ROW_LIMIT_INDEX_BATCH_FILL / dbData.Columns.Count;

            int rowLimitCounterIndex = 0;
            int i = 0;
            Guid listid = _list.ID;

            // Every row becomes one New method, including rows whose fields all fail to convert.
            foreach (DataRow row in dbData.Rows)
            {
                StringBuilder setvarCommands = new StringBuilder();

                foreach (BdlcColumn bdlcColumn in columns)
                {
                    try
                    {
                        // A conversion failure drops only this column; the item is still added
                        // with its other fields.
                        BDLCField bdlcField =
                            BDLCField.Create(bdlcColumn.SourceDataColumn.DataType,
                            row[bdlcColumn.SourceDataColumn], _web, bdlcColumn.SharePointField);

                        string setvarCommand = bdlcField.GetBatchSetVarNode(bdlcColumn.InternalName);

                        // An empty node means the field carries no value to write, so it is left
                        // out of the method.
                        if (string.IsNullOrEmpty(setvarCommand))
                        {
                            continue;
                        }

                        setvarCommands.Append(setvarCommand);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(LogCategory.Debug,
                            string.Format(
                                "Unable to add field <{0}> in list <{1}>. Exception message: {2} ",
                                bdlcColumn.InternalName, _list.Title, ex.Message),
                            TraceSeverity.Unexpected);
                    }
                }

                // Unlike updates, the item id slot gets the fixed New constant, because the item
                // does not exist yet; only the method ID counter i makes the methods distinct.
                string method = string.Format(Constants.BATCH_METHOD_FORMAT, Constants.BATCH_METHOD_NEW_SETVAR_ID + i++,
                                              listid, Constants.BATCH_METHOD_NEW_SETVAR_ID,
                                              Constants.BATCH_METHOD_NEW_SETVAR_CMD, setvarCommands);

                sb.Append(method);

                rowLimitCounterIndex++;

                // The batch is sent after a whole method has been appended, so a method is never
                // split across two batches.
                if (rowLimitCounterIndex >= rowLimitBatchFill)  // if there are too much columns, send less rows at once
                {
                    rowLimitCounterIndex = 0;
                    string batchXmlForListFill = string.Format(Constants.BATCH_FORMAT, sb);
                    _batchProcessing.AddBatchXml(batchXmlForListFill);
                    sb = new StringBuilder();
                }
            }

            // Sends the rows left over after the last full batch.
            if (rowLimitCounterIndex != 0)
            {
                string batchXmlForListFill = string.Format(Constants.BATCH_FORMAT, sb);
                _batchProcessing.AddBatchXml(batchXmlForListFill);
            }
        }

        internal void UpdateListByBatchUpdate(TraceSeverity traceSeverity)
        {
            // The license result decides whether data is read in full or in shareware mode.
            NumberOfData numberOfData = BusinessDataListConnectorLogic.ValidateLicense()
                                            ? NumberOfData.All
                                            : NumberOfData.SharewareMode;

            // The limit is checked against the items already in the list, not against the external
            // rows; when it is exceeded, no data is read and Result holds only the message.
            if (_list.ItemCount > Constants.ROW_LIMIT_SHAREWAREMODE && numberOfData == NumberOfData.SharewareMode)
            {
                this.Result = new BatchResult("Rowlimit reached (Shareware Mode), please check your license files if this is not intended.");
            }
            else
            {
                string[] keysFromSharePoint = Helpers.GetPrimaryKeyFieldNamesAsArray(this._listSettings.PrimaryKeys);

                this._dataAccess = new ImpersonatedDataAccess(this._web, this._listSettings.ConnectionString, this._listSettings.Provider,
                    this._listSettings.SelectStatement,
                    keysFromSharePoint, Convert.ToInt32(_listSettings.TimeOut));

                DataTable tableExternalTable = this._dataAccess.GetData(numberOfData);

                UpdateListByBatchUpdateOptimized(tableExternalTable, traceSeverity);
            }
        }

        internal void UpdateListByBatchUpdateOptimized(DataTable externalTable, TraceSeverity traceSeverity)
        {
            Logger.LogMessage(LogCategory.Batch, string.Format("BDLC Batch Updater ({0} Version <{1}>)",
                VersionSpecificConstants.PRODUCTNAME_FULL, Constants.PRODUCT_VERSION), TraceSeverity.Medium);
            Logger.LogMessage(LogCategory.Batch, "Starting batch update for List " + _list.Title, traceSeverity);

            // Mapping links external columns to list fields; the custom mapping from the settings
            // is applied on top of the automatic one.
            Mapping mapper = new Mapping();
            mapper.Create(_list, externalTable, _listSettings.PrimaryKeys);
            mapper.AdviceCustomMapping(_listSettings.MappingTable);

            if (mapper.UseTitleAsPrimaryKeyMapper)
                Helpers.AddTitleColumnForPrimaryKeys(externalTable, mapper);

            // Only the columns returned here are compared, written or added.
            List<BdlcColumn> columns = Helpers.GetColumns(mapper, _list, externalTable.Columns, traceSeverity);

            // Without external keys, rows cannot be matched to items, and with an empty list there
            // is nothing to compare, so both cases fall back to a full delete and refill; the flag
            // adds the missing-key note to the result.
            if (mapper.ExternalPrimaryKeys.Count == 0 || _list.ItemCount == 0)
            {
                Logger.LogMessage(LogCategory.Debug,
                    string.Format("Found Keys (#): <{0}>, ItemCount in List: <{1}>", mapper.ExternalPrimaryKeys.Count, _list.ItemCount),
                    traceSeverity);
                Result = ClearListAndRefill(externalTable, columns, traceSeverity, mapper.ExternalPrimaryKeys.Count == 0);
            }

            else
            {
                // True when the list needs EventDate and EndDate to be written together.
                var eventDatesNeedsHandling = Helpers.CheckIfListNeedsEndDateHandling(_list);
                StringBuilder deleteMethods = new StringBuilder(), updateMethods = new StringBuilder();
                // j counts changed field values since the last update batch was sent, not items; k
                // numbers update methods for the whole run.
                int j = 0, k = 0;
                Guid listid = _list.ID;

                // Rows.Find works only once the table has a primary key, so this must run before
                // the item loop.
                Helpers.AssociatePrimaryKeyColumnToDataTable(externalTable, mapper); // Associate PKs with external data

                string batchXmlForListUpdate;
                List<int> itemsToDelete = new List<int>();

                // items pending approval are skipped by this process
                List<int> draftListItemIds = new List<int>();

                var spListItemColList = GetItemCollectionList();
                Logger.LogMessage(LogCategory.Batch, string.Format("Number of items: SPList <{0}>, External <{1}>",
                               spListItemColList.Count(), externalTable.Rows.Count), traceSeverity);
                Logger.LogMessage(LogCategory.Batch, string.Format("BDLC update settings: DisableUpdateOnSharePoint <{0}>, DisableDeleteOnSharePoint <{1}>,  DisableInsertOnSharePoint <{2}>", _listSettings.DisableUpdateOnSharePoint, _listSettings.DisableDeleteOnSharePoint, _listSettings.DisableInsertOnSharePoint), traceSeverity);
                
                // Every matched row is removed from externalTable, so after the loop the table
                // holds only rows with no list item, and these become the adds.
                foreach (SPListItemCollection spListItemCol in spListItemColList)
                {
                    foreach (SPListItem listItem in spListItemCol)
                    {
                        object[] dataRowPrimaryKeyValuesFromSharePoint;

                        try
                        {
                            // If the key values cannot be read, the item cannot be matched and is
                            // queued for deletion.
                            dataRowPrimaryKeyValuesFromSharePoint = Helpers.GetPrimaryKeyValuesFromSharePoint(listItem, mapper, traceSeverity);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(LogCategory.Batch, "Error while reading the primarykey values from list <" + _list.Title + ">", ex);
                            itemsToDelete.Add(listItem.ID);
                            continue;
                        }

                        // Null keys or an empty table leave dataRow null, which counts as an item
                        // with no external row.
                        DataRow dataRow = (dataRowPrimaryKeyValuesFromSharePoint != null && externalTable.Rows.Count != 0)
                            ? externalTable.Rows.Find(dataRowPrimaryKeyValuesFromSharePoint)
                            : null;

                        if (dataRow == null)
                        {
                            // With updates disabled, unmatched items are kept instead of being
                            // queued for deletion.
                            if (_listSettings.DisableUpdateOnSharePoint)
                                continue;
                            Logger.LogMessage(LogCategory.Batch, string.Format("No external datarow found for SPListItem id <{0}> and primarykey(s) <{1}> in list <{2}>", listItem.ID, dataRowPrimaryKeyValuesFromSharePoint, _list.Title), traceSeverity);
                            itemsToDelete.Add(listItem.ID);
                        }

                        else if (IsInPendingMode(listItem))
                        {
                            // Pending items are neither updated nor deleted; removing their row
                            // keeps the add step from creating a second item for them.
                            Logger.LogMessage(LogCategory.Batch, string.Format("An item is skipped due to its workflow status 'PENDING': ItemID <{0}>",
                                listItem.ID), traceSeverity);

                            draftListItemIds.Add(listItem.ID);
                            externalTable.Rows.Remove(dataRow);
                        }

                        else if (_listSettings.DisableUpdateOnSharePoint)
                        {
                            // Removing the row without writing keeps a matched item from being
                            // added again as a new item.
                            externalTable.Rows.Remove(dataRow);
                        }

                        else
                        {
                            // change and endDateChange record whether EventDate or EndDate differ
                            // on this item.
                            bool change = false, endDateChange = false;
                            string setvarCommandEventDate = string.Empty, setVarCommandEndDate = string.Empty;

                            StringBuilder setvarCommands = new StringBuilder();

                            foreach (BdlcColumn bdlcColumn_ in columns)
                            {
                                try
                                {
                                    // The EventDate and EndDate nodes are built before the
                                    // equality checks, so they exist even when that value did not
                                    // change and can be added later for the pair rule.
                                    if (eventDatesNeedsHandling && bdlcColumn_.InternalName.Equals("EventDate"))
                                    {
                                        BDLCField bdlcField0 = BDLCField.Create(bdlcColumn_.SourceDataColumn.DataType,
                                            dataRow[bdlcColumn_.SourceDataColumn], _web, bdlcColumn_.SharePointField);

                                        setvarCommandEventDate = bdlcField0.GetBatchSetVarNode(bdlcColumn_.InternalName);
                                    }

                                    if (eventDatesNeedsHandling && bdlcColumn_.InternalName.Equals("EndDate"))
                                    {
                                        BDLCField bdlcField1 =
                                            BDLCField.Create(bdlcColumn_.SourceDataColumn.DataType,
                                            dataRow[bdlcColumn_.SourceDataColumn], _web, bdlcColumn_.SharePointField);

                                        setVarCommandEndDate = bdlcField1.GetBatchSetVarNode(bdlcColumn_.InternalName);
                                    }

                                    // The cheap check runs first; the costlier BDLCField
                                    // conversion and comparison only run when it cannot prove the
                                    // values equal.
                                    if (IsEqualOrIdenticalSimple(dataRow[bdlcColumn_.SourceDataColumn], listItem[bdlcColumn_.SharePointField.Id], bdlcColumn_.SharePointField)) // Extra simple checking, faster
                                    {
                                        continue;
                                    }

                                    BDLCField bdlcField =
                                        BDLCField.Create(bdlcColumn_.SourceDataColumn.DataType,
                                        dataRow[bdlcColumn_.SourceDataColumn], _web, bdlcColumn_.SharePointField);

                                    if (bdlcField.IsEqualTo(bdlcColumn_.SharePointField, listItem))
                                    {
                                        continue;
                                    }

                                    string setvarCommand = bdlcField.GetBatchSetVarNode(bdlcColumn_.InternalName);

                                    if (string.IsNullOrEmpty(setvarCommand))
                                    {
                                        continue;
                                    }

                                    if (eventDatesNeedsHandling && bdlcColumn_.InternalName.Equals("EndDate"))
                                        endDateChange = true;

                                    if (eventDatesNeedsHandling && bdlcColumn_.InternalName.Equals("EventDate"))
                                        change = true;

                                    Logger.LogMessage(LogCategory.Batch, string.Format("Value changed: InternalName <{0}>", bdlcColumn_.InternalName), traceSeverity);
                                    setvarCommands.Append(setvarCommand);
                                    // j grows once per changed field. Example with a limit of 300:
                                    // an item with 4 changed fields adds 4.
                                    j++;
                                }
                                catch (Exception ex)
                                {
                                    Logger.LogError(LogCategory.UnknownError, string.Format("BatchLogic.cs UpdateListByBatchUpdate() Error with Column {0}", bdlcColumn_.InternalName), ex);
                                }
                            }
                            // If only EndDate changed, the unchanged EventDate is sent as well, so
                            // a change to either date always writes both.
                            if (eventDatesNeedsHandling && endDateChange && !change)
                            {
                                setvarCommands.Append(setvarCommandEventDate);
                                j++;
                            }
                            // The non-short-circuit & gives the same result here; change can only
                            // be true when date handling is on. If only EventDate changed, EndDate
                            // is added.
                            if (!endDateChange & change)
                            {
                                setvarCommands.Append(setVarCommandEndDate);
                                j++;
                            }

                            // Items with no differing fields produce no method.
                            if (setvarCommands.Length != 0)
                            {
                                string method = string.Format(Constants.BATCH_METHOD_FORMAT, Constants.BATCH_METHOD_UPDATE_ID + k++,
                                                                 listid, listItem.ID, Constants.BATCH_METHOD_UPDATE_SETVAR_CMD, setvarCommands);

                                updateMethods.Append(method);

                                // The threshold is counted in fields but checked only after a
                                // whole method, so a batch can go past it by one item's fields.
                                if (j >= Constants.ROW_LIMIT_INDEX_BATCH_UPDATE) // Send the collected updates right away
                                {
                                    j = 0;

                                    batchXmlForListUpdate = string.Format(Constants.BATCH_FORMAT, updateMethods);
                                    _batchProcessing.AddBatchXml(batchXmlForListUpdate);
                                    updateMethods = new StringBuilder();
                                }

                                setvarCommands = new StringBuilder();
                            }

                            // Marks the row as matched so it is not added as a new item.
                            externalTable.Rows.Remove(dataRow);
                        }

                    }
                }

                // Sends the update methods left after the last full batch.
                if (j != 0)
                {
                    batchXmlForListUpdate = string.Format(Constants.BATCH_FORMAT, updateMethods);
                    _batchProcessing.AddBatchXml(batchXmlForListUpdate);
                }

                // Adds are queued after the updates and deletes after the adds, which is the order
                // Execute sends them.
                if (externalTable.Rows.Count > 0)
                    ProcessBatchAddItemsOptimized(externalTable, columns);

                if (itemsToDelete.Count > 0)
                    ProcessBatchDeleteItems(itemsToDelete);

                // The passed table is disposed here and must not be used by the caller afterwards.
                externalTable.Dispose();
                itemsToDelete.Clear();

                string result = Execute();

                if (draftListItemIds.Count > 0)
                {
                    Logger.LogMessage(LogCategory.Batch, string.Format("# of Items skipped with PENDING status during this batch update: <{0}>", draftListItemIds.Count), TraceSeverity.High);
                }

                Logger.LogMessage(LogCategory.Batch, "Finished batch update for List " + _list.Title, traceSeverity);

                // The parser receives both the server response and the sent batch XML to build the
                // counts and errors.
                BatchResultParser resultParser = new BatchResultParser(result, _batchProcessing.BatchXmlList);
                Result = resultParser.GetBatchResultInformations(_web.Language);

                // Clears the queue holder after the run, so each BatchLogic instance performs one
                // update run.
                _batchProcessing = null;
            }
        }

        private void CheckModerationStatus(SPListItem listItem, ref List<int> pendingListItemIds)
        {
            if (!_list.EnableModeration)
                return;

            if (pendingListItemIds.Contains(listItem.ID))
                return;

            if (listItem.ModerationInformation.Status == SPModerationStatusType.Pending)
            {
                listItem.ModerationInformation.Status = SPModerationStatusType.Draft;
                listItem.SystemUpdate(false);

                pendingListItemIds.Add(listItem.ID);
            }
        }

        private bool IsInPendingMode(SPListItem listItem)
        {
            // Without moderation no item can be pending.
            if (!_list.EnableModeration)
                return false;

            return listItem.ModerationInformation.Status == SPModerationStatusType.Pending;
        }

        private void SetDraftItemsBackToPending(List<int> pendingListItemIds)
        {
            foreach (var id in pendingListItemIds)
            {
                var spListItem = _list.GetItemById(id);
                spListItem.ModerationInformation.Status = SPModerationStatusType.Pending;
                spListItem.SystemUpdate(false);
            }
        }

        /// <summary>
        /// Reads all items ordered by ID, split into pages of at most 5000 items.
        /// </summary>
        private List<SPListItemCollection> GetItemCollectionList()
        {
            string query = "<OrderBy><FieldRef Name='ID' /></OrderBy>";

            List<SPListItemCollection> collectionList = new List<SPListItemCollection>();

            SPQuery spQuery = new SPQuery();
            spQuery.Query = query;

            // Small lists are read in one query with no row limit or paging.
            if (_list.ItemCount <= 5000)
            {
                collectionList.Add(_list.GetItems(spQuery));
                return collectionList;
            }

            spQuery.RowLimit = 5000;

            // Each page's position starts the next query, and a null position ends the loop.
            // Example: 12000 items give pages of 5000, 5000 and 2000.
            do
            {
                SPListItemCollection listItemCollection = _list.GetItems(spQuery);
                collectionList.Add(listItemCollection);
                spQuery.ListItemCollectionPosition = listItemCollection.ListItemCollectionPosition;
            }
            while (spQuery.ListItemCollectionPosition != null);

            return collectionList;
        }

        /// <summary>
        /// A true result means the values are surely equal; false only means the full BDLCField
        /// comparison must decide.
        /// </summary>
        private static bool IsEqualOrIdenticalSimple(object dbObjectValue, object spObjectValue, SPField field)
        {
            // Percentage number fields always go to the full comparison.
            if (field.Type == SPFieldType.Number && ((SPFieldNumber)field).ShowAsPercentage)
                return false;

            // Equals on boxed values requires the same type, so for example an int 5 and a double
            // 5.0 give false and fall through to the full comparison.
            if (ReferenceEquals(dbObjectValue, spObjectValue) || Equals(dbObjectValue, spObjectValue))
                return true;

            if (dbObjectValue is string && spObjectValue is string && field.Type == SPFieldType.Text)
            {
                return dbObjectValue.ToString() == spObjectValue.ToString() ||
                    dbObjectValue.ToString().Equals(spObjectValue.ToString());
            }

            return false;
        }

        /// <summary>
        /// Queues deletion of every item, then a new item for every external row, runs the queue,
        /// and parses the response.
        /// </summary>
        private BatchResult ClearListAndRefill(DataTable dbDataTable, List<BdlcColumn> columns, TraceSeverity traceSeverity, bool noPrimaryKey)
        {
            Logger.LogMessage(LogCategory.Debug, "Deleting and refilling list content for List " + _list.Title, traceSeverity);

            DeleteAllListElements();

            ProcessBatchAddItemsOptimized(dbDataTable, columns);

            string result = Execute();

            BatchResultParser resultParser = new BatchResultParser(result, _batchProcessing.BatchXmlList);

            BatchResult batchResult = resultParser.GetBatchResultInformations(_web.Language);

            if (noPrimaryKey)
            {
                // Tells the user that no primary key was found, which is why the list was rebuilt.
                batchResult.ResultMessage += "<br />" + (Helpers.GetResource(Constants.RESOURCE_VALIDATION_EMPTY_PRIMARYKEY));
            }

            return batchResult;
        }

        private void DeleteAllListElements()
        {
            // Reads every item of the list into one collection just to collect the IDs.
            List<int> itemsToDelete = _list.Items.Cast<SPListItem>().Select(listItem => listItem.ID).ToList();
            ProcessBatchDeleteItems(itemsToDelete);
        }
    }
}
