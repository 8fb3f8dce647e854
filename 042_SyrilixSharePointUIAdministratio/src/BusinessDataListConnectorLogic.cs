/*
 * Links one SharePoint list to an external data source through an item in a per-web configuration
 * list. The code loads and saves that item's settings, pulls external rows into the list in batch
 * updates, and writes list item changes back to the source. A caller first runs one of the Init
 * overloads. These fix the web, the list and the settings that every later method reads, and
 * LoadSettings also caches the configuration item that the write-back paths need. Write-back
 * fetches a DataTable from the source, finds or creates the row for the item by its primary key
 * columns, converts mapped field values into it and sends the table back. Manual updates lock the
 * configuration item while they run; timer runs skip items with a valid lock. Static members
 * repair event receivers, validate the license and clean up stray configuration lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using Syrilix.License.Base.Exceptions;
using Syrilix.SharePoint.Base.License;
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.DataLayer;
using Syrilix.SharePoint.UI.Administration.Lists.Eventreceivers;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
using Syrilix.SharePoint.UI.Administration.Lists.License;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.TimerJob;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using ListFunctions = Syrilix.SharePoint.UI.Administration.Lists.ListFunctions;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    /// <summary>
    /// Holds the web, the list, the settings, the cached configuration item and the field mapping
    /// of one connected list at a time. UpdateBdlcLists calls Init again for each list it handles,
    /// so after such a run the instance points at the last list processed. Dispose only drops
    /// references and does not close the web.
    /// </summary>
    public class BusinessDataListConnectorLogic : IDisposable
    {
        private SPWeb _web;
        private SPList _list;
        private ListSettings _listSettings;
        /// <summary>
        /// Set only by LoadSettings when an item matches the current web and list IDs. The Init
        /// overload that receives ready-made settings leaves it as it was, and InitialWriteback and
        /// Synchronize return early while it is null.
        /// </summary>
        private BdlcConfigurationListItem _configListItem;
        /// <summary>
        /// Rebuilt from the list and a freshly fetched source table by every write-back, initial
        /// write-back, expand and validation run, so it always reflects the most recent of those
        /// calls and is null before any of them.
        /// </summary>
        private Mapping _mapping;

        /// <summary>
        /// Reads the custom mapper of the last built mapping, so it needs one of the
        /// mapping-building calls to have run on this instance first.
        /// </summary>
        internal MappingXml CustomMapper => _mapping.CustomMapper;

        /// <summary>
        /// Yields an empty string instead of null when no settings object is held.
        /// </summary>
        internal string GivenPrimaryKeys => _listSettings != null ? _listSettings.PrimaryKeys : string.Empty;

        #region Properties + Initializing

        public BusinessDataListConnectorLogic()
        {
        }
        
        /// <summary>
        /// Takes the web from the list itself and then reads the settings. When the configuration
        /// list has no item for this web and list, the result is a default-constructed ListSettings
        /// rather than null.
        /// </summary>
        public void Init(SPList list)
        {
            Logger.LogMessage(LogCategory.Internal, "Logic.Init(SPList) with list <" + list.Title + "> in web <" + list.ParentWeb.Title + ">", TraceSeverity.Verbose);
            _web = list.ParentWeb;
            _list = list;
            _listSettings = LoadSettings();
        }

        /// <summary>
        /// LoadSettings looks the configuration item up by this web's ID and the list's ID, so the
        /// web passed here decides which item is found. UpdateBdlcLists uses this overload with a
        /// web it opened by its stored ID.
        /// </summary>
        public void Init(SPWeb web, SPList list)
		{
            Logger.LogMessage(LogCategory.Internal, "Logic.Init with list <" + list.Title + "> in web <" + web.Title+">", TraceSeverity.Verbose);
            _web = web;
			_list = list;
			_listSettings = LoadSettings();
		}

        /// <summary>
        /// Uses the given settings without touching the configuration list. Because nothing is
        /// loaded, _configListItem is not refreshed here, and the write-back methods depend on an
        /// earlier LoadSettings on the same instance.
        /// </summary>
        public void Init(SPWeb web, SPList list, ListSettings settings)
        {
            Logger.LogMessage(LogCategory.Internal, "Logic.Init with list <" + list.Title + "> in web <" + web.Title+">", TraceSeverity.Verbose);
            _web = web;
            _list = list;
            _listSettings = settings;
        }

        #endregion

        /// <summary>
        /// Wraps the single URL in a one-element list and registers it on the current web like the
        /// list overload does.
        /// </summary>
        public void RegisterCustomUrl(string url)
        {
            Helpers.RegisterCustomBdlcPages(_web, new List<string>{url});
        }

        public void RegisterCustomUrl(List<string> urls)
        {
            Helpers.RegisterCustomBdlcPages(_web, urls);
        }

        /// <summary>
        /// Opens the configuration list of the current web and compares its list ID with the ID of
        /// the list being edited. Any exception while opening or reading is logged and the method
        /// answers false. The configuration list object is disposed in the finally block whether or
        /// not the comparison succeeded.
        /// </summary>
        internal bool ListToEditIsEqualToConfigList()
		{
			bool isEqual = false;
		    BdlcConfigurationList list = null;
			try
			{
                list = new BdlcConfigurationList(_web);
                Logger.LogMessage(LogCategory.Debug, String.Format("Configuration List ID: <{0}>, List Id: <{1}>", list.ListId, _list.ID), TraceSeverity.Verbose);
                isEqual = list.ListId == _list.ID;
			}
			catch (Exception exception)
			{
			    Logger.LogError(LogCategory.UnknownError,  exception);
			}
		    finally
		    {
		        if (list != null) list.Dispose();
		    }
			return isEqual;
		}

		/// <summary>
		/// Opens the configuration list of the given web only to ask whether it exists, disposing
		/// it before the answer is returned.
		/// </summary>
		internal static bool ConfigurationListExists(SPWeb web)
		{
            using (var list = new BdlcConfigurationList(web))
            {
                return list.Exists();
            }
		}
		
        /// <summary>
        /// Runs the unlock against the configuration list on the site's root web.
        /// </summary>
        public string EnsureGeneralUnlock(SPSite site)
        {
            return EnsureGeneralUnlock(site.RootWeb);
        }

        /// <summary>
        /// Clears the lock on every locked configuration item of the given web and saves each one.
        /// A failure on one item is logged under its link description, or its list ID when it has
        /// no link, and the loop goes on. The returned text counts only items that were unlocked
        /// without an exception, so three locked items with one failure report &lt;2&gt;.
        /// </summary>
        public string EnsureGeneralUnlock(SPWeb web)
        {
            int unlockedItems = 0;
            Logger.LogMessage(LogCategory.Settings, "Performing general BDLC list unlock...");
            using (var configList = new BdlcConfigurationList(web))
            {
                var configItemsList = configList.GetAllItems();
                foreach (var configListItem in configItemsList.Where(configListItem => configListItem.Locked))
                {
                    try
                    {
                        configListItem.UnlockAndSave();
                        unlockedItems++;
                    }
                    catch (Exception ex)
                    {
                        string configItemName = configListItem.LinkToList != null ? configListItem.LinkToList.Description : configListItem.ListId;
                        Logger.LogError(LogCategory.Settings, "Error while unlocking the BDLC list <" + configItemName + ">.", ex);
                    }
                }
            }
            Logger.LogMessage(LogCategory.Settings, string.Format(@"EnsureGeneralUnlock() successfully unlocked <{0}> items.", unlockedItems));
            return string.Format(@"EnsureGeneralUnlock() successfully unlocked <{0}> items.", unlockedItems);
        }

        /// <summary>
        /// Writes timeOut into the passed settings object before delegating. Because that object
        /// becomes _listSettings, later calls on this instance see the new value.
        /// </summary>
        [Obsolete("Use SaveSettings(ListSettings listSettings, bool createList) instead!")]
        internal void SaveSettings(ListSettings listSettings, string timeOut, bool createList)
        {
            listSettings.TimeOut = timeOut;
            SaveSettings(listSettings, createList);
        }

        /// <summary>
        /// Saves the settings currently held with createList false, so the timer interval and next
        /// run are recomputed from them.
        /// </summary>
        public void SaveSettings()
        {
            SaveSettings(_listSettings, false);
        }

        [Obsolete("Will be made internal soon, please use SaveSettings() instead")]
        public void SaveSettings(ListSettings listSettings, bool createList)
        {
            Logger.LogMessage(LogCategory.Settings, "Logic.SaveSettings...", TraceSeverity.Verbose);
            _listSettings = listSettings;
            using (var bdlcConfigurationList = new BdlcConfigurationList(_web))
            {
                bdlcConfigurationList.AllowUnsafeUpdates(true);
                // The lookup uses the IDs stored in the settings, while a new item is created for
                // _list. For the two to match on the next lookup, the settings must describe the
                // current list.
                var configItem = bdlcConfigurationList.GetItemBySpWebIdAndSpListId(listSettings.WebId, listSettings.ListId) ?? bdlcConfigurationList.AddItem(_list);
                if (!createList)
                {
                    // Without a timer job the schedule fields are cleared. With one, a blank
                    // interval falls back to UPDATE_INTERVAL, and a next run left at
                    // DateTime.MinValue becomes now plus UPDATE_INTERVAL minutes. For example,
                    // with both unset at 10:00 and a constant of n, the item gets Interval n and
                    // NextRun 10:00 plus n minutes. A non-numeric interval makes Convert.ToInt32
                    // throw out of the save.
                    if (listSettings.HasTimerJob == false)
                    {
                        configItem.ClearInterval();
                        configItem.ClearNextRun();
                    }
                    else
                    {
                        // Computed in advance but only used when the settings carry no next run of
                        // their own.
                        var nextRun = DateTime.Now;
                        nextRun = nextRun.AddMinutes(Constants.UPDATE_INTERVAL);
                        configItem.Interval = String.IsNullOrEmpty(listSettings.Interval) ? Constants.UPDATE_INTERVAL : Convert.ToInt32(listSettings.Interval);
                        configItem.NextRun = listSettings.NextRun.Equals(DateTime.MinValue) ? nextRun : listSettings.NextRun;
                    }
                }

                // EnsureEmail runs only for a non-empty address. The address itself is copied
                // below in either case, so clearing it also clears it on the item.
                if (!string.IsNullOrEmpty(_listSettings.EmailAddress))
                {
                    configItem.EnsureEmail();
                }
                configItem.ConnectionString = listSettings.ConnectionString;
                configItem.SelectStatement = listSettings.SelectStatement;
                configItem.Provider = listSettings.Provider;
                configItem.PrimaryKey = listSettings.PrimaryKeys;
                configItem.Sync = listSettings.UseWriteBack;
                configItem.Locked = listSettings.Locked;
                configItem.DelayUntilUnlock = listSettings.DelayUntilUnlock;
                configItem.EmailAddress = listSettings.EmailAddress;
                configItem.MappingTable = listSettings.MappingTable;
                // A settings save starts error mail counting over from zero, whatever count the
                // item held before.
                configItem.EmailsPerErrorCounter = 0;
                configItem.SaveChanges();
                bdlcConfigurationList.AllowUnsafeUpdates(false);
            }
        }

        /// <summary>
        /// Returns a default ListSettings when no configuration item matches the current web ID and
        /// list ID. Otherwise the matching item is cached in _configListItem and wrapped in a new
        /// ListSettings. Lookup errors are logged with a user-friendly text and rethrown unchanged,
        /// and the configuration list object is disposed either way.
        /// </summary>
        public ListSettings LoadSettings()
        {
            Logger.LogMessage(LogCategory.Settings, "Logic.LoadSettings...", TraceSeverity.Verbose);
              ListSettings listSettings = new ListSettings();
              using (var bdlcConfigurationList = new BdlcConfigurationList(_web))
              {
                  try
                  {
                      var item = bdlcConfigurationList.GetItemBySpWebIdAndSpListId(_web.ID, _list.ID);
                      if (item != null)
                      {
                          //keep a local object for internal logic
                          _configListItem = item;
                          //work-around for items which will be migrated from a previous BDLC version
                          if (item.Timeout == 0 || item.Timeout == int.MinValue)
                          {
                              // A timeout of zero or int.MinValue is replaced by TIMEOUT_DEFAULT
                              // on the cached item before the settings are built from it. The
                              // change is made in memory only; nothing here saves the item.
                              item.Timeout = Constants.TIMEOUT_DEFAULT;
                          }
                          listSettings = new ListSettings(item);
                      }
                  }
                  catch (Exception ex)
                  {
                      Logger.LogError(LogCategory.Internal,"Error in Logic.LoadSettings " + ExceptionMessage.GetUserFriendly(ex), ex);
                      throw;
                  }
              }
              return listSettings;
        }

        #region Initial Writeback

        /// <summary>
        /// Queries the list with the query's default scope; the recursive variants below differ
        /// only in the Scope view attribute.
        /// </summary>
        public string InitialWriteback()
        {
            return InitialWriteback(WritebackScope.Default);
        }

        /// <summary>
        /// Uses Scope="Recursive" so items in subfolders are included.
        /// </summary>
        public string InitialWritebackRecursive()
        {
            return InitialWriteback(WritebackScope.Recursive);
        }

        /// <summary>
        /// Uses Scope="RecursiveAll" so subfolders are returned along with the items.
        /// </summary>
        public string InitialWritebackRecursiveWithFolders()
        {
            return InitialWriteback(WritebackScope.RecursiveWithFolders);
        }

        private enum WritebackScope
        {
            Default,
            Recursive,
            RecursiveWithFolders
        }

        /// <summary>
        /// Pushes the list's items into the external source in one pass. Items whose key values
        /// match a fetched row update that row, and all others become new rows. It returns an empty
        /// string on success and a message otherwise. It stops early with a message when no
        /// configuration item is cached, when no primary key is configured, or when the item holds
        /// a valid lock. Unlike Synchronize, it neither releases a delayed lock nor checks the
        /// write-back flag.
        /// </summary>
        private string InitialWriteback(WritebackScope scope)
        {
            // Check if even any properties exists - verifying us to skip here
            if (_configListItem == null)
            {
                Logger.LogMessage(LogCategory.WriteBack, "No Item in Config List found, Initial WriteBack aborted!",TraceSeverity.Unexpected);
                return "No matching config item found in the BDLC Configuration list for the given list ID or web ID. Please check your link properties. Initial WriteBack aborted!";
            }
            //If the PrimaryKey is not available the synchronisation should be aborted
            if (String.IsNullOrEmpty(_listSettings.PrimaryKeys)) 
            {
                 return "For the targeted list is no primary key defined. Please check the BDLC settings for this list and provide a working primary key. Without a key BDLC is not able to proceed.";
            }
            Logger.LogMessage(LogCategory.WriteBack, "Logic.InitialWriteback...", _configListItem.LogLevel);

            //Listname for messages
            string listName = "(no listname available)";
            // The title is read only for log and message text, so a failure here is logged and the
            // placeholder name is kept.
            try
            {
                listName = _list.Title;
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.WriteBack, "Error while reading List properties for logging purpose: " + ExceptionMessage.GetUserFriendly(ex), ex);
            }

            Logger.LogMessage(LogCategory.WriteBack, String.Format("Logic.InitialWriteback - checking locked status." + "List: <{0}>, Locked: <{1}>, Sync: <{2}>", listName, _listSettings.Locked, _listSettings.UseWriteBack), _configListItem.LogLevel);
            // With a valid lock the method returns the localized lock message filled with the list
            // name and touches neither the source nor the list.
            if (_configListItem.HasValidLock())
            {
                string resource = Helpers.GetResource(Constants.RESOURCE_MESSAGE_LOCKFOUND);
                Logger.LogMessage(LogCategory.WriteBack, String.Format(resource, listName), _configListItem.LogLevel);
                return String.Format(resource, listName);
            }
            try
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.Synchronize... retrieving primary key information. ItemID: <unknown>, List: " + listName, _configListItem.LogLevel);
                string[] primaryKeyFieldNames = Helpers.GetPrimaryKeyFieldNamesAsArray(_listSettings.PrimaryKeys);
                Logger.LogMessage(LogCategory.WriteBack, "Logic.Synchronize... accessing datasource", _configListItem.LogLevel);
                // The timeout setting is converted with Convert.ToInt32. A non-numeric value
                // throws here and ends in the general handler below, which returns its
                // user-friendly text.
                var impersonatedDataAccess = new ImpersonatedDataAccess(_web, _listSettings.ConnectionString, _listSettings.Provider, _listSettings.SelectStatement, primaryKeyFieldNames, Convert.ToInt32(_listSettings.TimeOut));
                // Fetches the source table with SynchronisationType.EMPTY and rebuilds the mapping
                // from it and the list before the rows are filled.
                DataTable dataTable = impersonatedDataAccess.GetSyncDataTable(SynchronisationType.EMPTY);
                _mapping = new Mapping();
                _mapping.Create(_list, dataTable, _listSettings.PrimaryKeys);
                _mapping.AdviceCustomMapping(_listSettings.MappingTable);
                // A null table is turned into an SPException, which the general handler returns as
                // a message.
                if (dataTable == null)
                {
                    throw new SPException("The retrieved datatable from the external datasource is NULL or invalid! (L2)");
                }
                // Sets the table's primary key columns from the mapping so that Rows.Find in
                // AddItemOnInitial can look rows up by key values.
                Helpers.AssociatePrimaryKeyColumnToDataTable(dataTable, _mapping);

                //Get All Existing Items from SP and write table
                List<SPListItemCollection> itemCollectionList = GetItemCollectionList(_list, scope);

                Logger.LogMessage(LogCategory.Debug, "Starting update procedure for List " + _list.Title, TraceSeverity.Verbose);
                // Every page of items is merged into the same table before a single
                // SyncToDataSource call. An exception outside the per-column handling therefore
                // ends the run before anything is sent.
                foreach (var itemCollection in itemCollectionList)
                {
                    foreach (SPListItem spListItem in itemCollection)
                    {
                        AddItemOnInitial(dataTable, spListItem);
                    }
                }
                // Zero affected rows is only logged as a warning, and the method still reports
                // success with an empty string.
                int result = impersonatedDataAccess.SyncToDataSource(dataTable);
                if (result == 0)
                {
                    Logger.LogMessage(LogCategory.WriteBack, "Warning: It seems that no items in the datasource are affected by this Write-Back operation. List: " + listName, TraceSeverity.Unexpected);
                }
                return String.Empty;
            }
            catch (SynchronizationAbortedException ex2)
            {
                // Returns the abort message without logging it.
                return ex2.Message;
            }
            catch (UniqueConstraintViolatedException ex3)
            {
                // The unique constraint failure is logged at the item's log level and its text
                // returned rather than rethrown.
                string message = "Warning: Catched UniqueConstraintViolatedException with error message " + ex3.Message + ". List: " + listName;
                Logger.LogMessage(LogCategory.WriteBack, message, _configListItem.LogLevel);
                return message;
            }
            catch (Exception ex)
            {
                // When the friendly text contains the marker, the parenthesized marker is removed
                // and the rest is passed to string.Format with the configured primary key. A {0}
                // placeholder in the message thus receives the key name.
                string message = ExceptionMessage.GetUserFriendly(ex);
                if (message.Contains("L2:ufm006"))
                {
                    message = string.Format(message.Replace("(L2:ufm006)", string.Empty), _configListItem.PrimaryKey);
                }
                Logger.LogError(LogCategory.WriteBack, "Error in Logic.Synchronize. ItemID: <unknown>, List: " + listName + ", ErrorMessage: " + message, ex);
                return message;
            }
        }

        /// <summary>
        /// Returns the list's items ordered by ID as one or more collections. Lists of up to 5000
        /// items are read with one unlimited query. Larger lists are read with RowLimit 5000, and
        /// each page's ListItemCollectionPosition is fed back into the query until it comes back
        /// null. For example, 12000 items arrive as pages of 5000, 5000 and 2000.
        /// </summary>
        private static List<SPListItemCollection> GetItemCollectionList(SPList list, WritebackScope scope)
        {
            var result = new List<SPListItemCollection>();
            var query = new SPQuery { Query = "<OrderBy><FieldRef Name='ID' /></OrderBy>" };
            // Default scope leaves ViewAttributes unset; only the two recursive scopes change the
            // query.
            switch (scope)
            {
                case WritebackScope.Recursive:
                    query.ViewAttributes = "Scope=\"Recursive\"";
                    break;
                case WritebackScope.RecursiveWithFolders:
                    query.ViewAttributes = "Scope=\"RecursiveAll\"";
                    break;
            }
            SPListItemCollection spListItemCollection;
            if (list.ItemCount <= 5000)
            {
                spListItemCollection = list.GetItems(query);
                result.Add(spListItemCollection);
            }
            else
            {
                query.RowLimit = 5000;
                do
                {
                    spListItemCollection = list.GetItems(query);
                    result.Add(spListItemCollection);
                    query.ListItemCollectionPosition = spListItemCollection.ListItemCollectionPosition;
                } while (query.ListItemCollectionPosition != null);
            }
            return result;
        }

        #endregion

        #region WriteBack

        /// <summary>
        /// Writes one list item change back to the source and returns an empty string, both on
        /// success and on the handled abort cases. It returns the lock message or a user-friendly
        /// error text otherwise. The steps run in order: configuration item check, lock check,
        /// release of a delayed lock, write-back flag check, source fetch, row change, send. A
        /// missing configuration item returns an empty string, so the event goes through silently.
        /// </summary>
        internal string Synchronize(SPItemEventDataCollection eventDataCollection, SynchronisationType synchronisationType, SPListItem item, HttpContext httpContext)
        {
            //need to check for msising configuration item
            if (_configListItem == null)
            {
                Logger.LogMessage(LogCategory.WriteBack, "No Item in Config List found, WriteBack aborted!", TraceSeverity.Unexpected);
                return string.Empty;
            } 
            Logger.LogMessage(LogCategory.WriteBack, "Logic.Synchronize...",_configListItem.LogLevel);

            //Listname and item id for messages
            string listName = "(no listname available)";
            string itemID = "(no itemId or title available)";
            try
            {
                listName = _list.Title;
                // Added items have no usable ID yet, so a placeholder is logged. For other types a
                // null item throws here, and only the log text is affected.
                itemID = (synchronisationType == SynchronisationType.Add) ? "(new item, no id given)" : item.ID.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.WriteBack, "Error while reading List and Item properties for logging purpose: " + ExceptionMessage.GetUserFriendly(ex), ex);
            }

            Logger.LogMessage(LogCategory.WriteBack, String.Format("Logic.Synchronize - checking locked status. " + "ItemID:<{0}>, List: <{1}>, Locked: <{2}>, Sync: <{3}>", itemID, listName, _listSettings.Locked, _listSettings.UseWriteBack), _configListItem.LogLevel);
            // With a valid lock the lock message is returned, except for requests whose context
            // matches the pages registered through RegisterCustomUrl, which get an empty string.
            if (_configListItem.HasValidLock())
            {
                string resource = Helpers.GetResource(Constants.RESOURCE_MESSAGE_LOCKFOUND);
                Logger.LogMessage(LogCategory.WriteBack, String.Format(resource, listName), _configListItem.LogLevel);
                return Helpers.ContainsBdlcPagesInHttpContext(httpContext, _web)? string.Empty : String.Format(resource, listName);
            }
            if (_listSettings.Locked) // this must be true if we get to this point
            {
                // At this point Locked is set while HasValidLock returned false, and
                // ReleaseDelayedLock runs on the cached item before the change is written.
                _configListItem.ReleaseDelayedLock();
            }
            // With write-back off the change is logged and accepted without touching the source.
            if (!_listSettings.UseWriteBack)
            {
                Logger.LogMessage(LogCategory.WriteBack, String.Format("WriteBack aborted: The list '{0}' is marked as 'No Sync' in the BDLC configuration list! The sync flag has to be set / unset only in the BDLC Setttings page, not manually in the config list!", listName), _configListItem.LogLevel);
                return String.Empty;
            }
            //Updating the data AND ABORTING RIGHT AFTER THAT IF SOMETHING VERY BAD HAPPENS LIKE A UNIQUECONSTRAINTVIOLATIONEXCEPTION(items will go into infinite loop)
            try
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.Synchronize... retrieving primary key information. ItemID: " + itemID + ", List: " + listName, _configListItem.LogLevel);
                string[] primaryKeyFieldNames = Helpers.GetPrimaryKeyFieldNamesAsArray(_listSettings.PrimaryKeys);
                Logger.LogMessage(LogCategory.WriteBack, "Logic.Synchronize... accessing datasource", _configListItem.LogLevel);
                var impersonatedDataAccess = new ImpersonatedDataAccess(_web, _listSettings.ConnectionString, _listSettings.Provider, _listSettings.SelectStatement, primaryKeyFieldNames, Convert.ToInt32(_listSettings.TimeOut));
                DataTable dataTable = impersonatedDataAccess.GetSyncDataTable(synchronisationType);
                _mapping = new Mapping();
                _mapping.Create(_list, dataTable, _listSettings.PrimaryKeys);
                _mapping.AdviceCustomMapping(_listSettings.MappingTable);
                // Unlike the initial write-back, this path also rejects a table that has no
                // columns.
                if (dataTable == null || dataTable.Columns.Count == 0)
                {
                    throw new SPException("The retrieved datatable from the external datasource is NULL or invalid! (L2)");
                }
                // Aborts and unique violations raised while the row is changed return before
                // SyncToDataSource, so the source is left unchanged for this event.
                try
                {
                    PersistChanges(dataTable, eventDataCollection, synchronisationType, item, httpContext);
                }
                catch (SynchronizationAbortedException)
                {
                    return String.Empty;
                }
                catch (UniqueConstraintViolatedException ex3)
                {
                    Logger.LogMessage(LogCategory.WriteBack, "Warning: Catched UniqueConstraintViolatedException with error message " + ex3.Message + ". ItemID: " + itemID + ", List: " + listName, _configListItem.LogLevel);
                    return String.Empty;
                }
                // Only reached after the table row was added, changed or marked deleted; zero
                // affected rows is logged as a warning but still counts as success.
                int result = impersonatedDataAccess.SyncToDataSource(dataTable);
                if (result == 0)
                {
                    Logger.LogMessage(LogCategory.WriteBack, "Warning: It seems that no items in the datasource are affected by this Write-Back operation. ItemID: " + itemID + ", List: " + listName, TraceSeverity.Unexpected);
                }
                return String.Empty;
            }
            catch (Exception ex)
            {
                // Same marker handling as in InitialWriteback: the marker is removed and the
                // primary key is formatted into the remaining text.
                string message = ExceptionMessage.GetUserFriendly(ex);
                if (message.Contains("L2:ufm006"))
                {
                    message = string.Format(message.Replace("(L2:ufm006)", string.Empty), _configListItem.PrimaryKey);
                }
                Logger.LogError(LogCategory.WriteBack, "Error in Logic.Synchronize. ItemID: " + itemID + ", List: " + listName + ", ErrorMessage: " + message, ex);
                return message;
            }
        }

        /// <summary>
        /// Sets the primary key columns so Rows.Find works, then dispatches by change type. Any
        /// other SynchronisationType leaves the table unchanged, and Synchronize still calls
        /// SyncToDataSource afterwards.
        /// </summary>
        private void PersistChanges(DataTable sourceTable, SPItemEventDataCollection eventDataCollection, SynchronisationType synchronisationType, SPListItem item, HttpContext httpContext)
        {
            Logger.LogMessage(LogCategory.WriteBack, "Logic.PersistChanges...", _configListItem.LogLevel);
            
            Helpers.AssociatePrimaryKeyColumnToDataTable(sourceTable, _mapping);
            
            switch (synchronisationType)
            {
                case SynchronisationType.Add:
                    AddItemToTable(sourceTable, eventDataCollection, item, synchronisationType, httpContext);
                    break;
                case SynchronisationType.Update:
                    UpdateItemInTable(sourceTable, eventDataCollection, item, synchronisationType, httpContext);
                    break;
                case SynchronisationType.Delete:
                    DeleteItemInTable(sourceTable, item);
                    break;
            }
        }

        /// <summary>
        /// Creates a detached row and then writes a generated key into the event data when a key
        /// field is the GUID field. Only after that does it map the event values into the row. The
        /// row joins the table only after mapping, so an abort from MapDataToDataRow adds nothing.
        /// </summary>
        private void AddItemToTable(DataTable sourceTable, SPItemEventDataCollection eventDataCollection, SPListItem item, SynchronisationType synchronisationType, HttpContext httpContext)
        {
            TraceSeverity traceSeverity = _configListItem.LogLevel;
            Logger.LogMessage(LogCategory.WriteBack, "Logic.PerformAddSync...", traceSeverity);
            DataRow dataRow = sourceTable.NewRow();
            ProvideAutomaticPrimaryKey(eventDataCollection, _mapping.MappedPrimaryKeys, traceSeverity);
            MapDataToDataRow(dataRow, eventDataCollection, item, synchronisationType, httpContext);
            sourceTable.Rows.Add(dataRow);
        }

        /// <summary>
        /// Finds the fetched row for the item by its key values, or builds a new row when the key
        /// values cannot be read or no row matches. For a new row a GUID key is first written into
        /// the list item itself and saved. MapDataToDataRow then reads the item's fields, so the
        /// row and the item carry the same key.
        /// </summary>
        private void AddItemOnInitial(DataTable sourceTable, SPListItem item)
        {
            TraceSeverity traceSeverity = _configListItem.LogLevel;
            Logger.LogMessage(LogCategory.WriteBack, "Logic.AddItemOnInitial...", traceSeverity);
            object[] primaryKeys = Helpers.TryGetPrimaryKeyValuesFromSharePoint(item, _mapping, traceSeverity);

            //to provide the GUID as the primary key when none is there
            DataRow dataRowToUpdate = (primaryKeys == null) ? null : sourceTable.Rows.Find(primaryKeys);
            if (dataRowToUpdate == null)
            {
                dataRowToUpdate = sourceTable.NewRow();
                ProvideAutomaticPrimaryKey(item, _mapping.MappedPrimaryKeys, traceSeverity);
                MapDataToDataRow(dataRowToUpdate, item);
                sourceTable.Rows.Add(dataRowToUpdate);
            }
            else
            {
                MapDataToDataRow(dataRowToUpdate, item);
            }
        }

        /// <summary>
        /// Looks the row up by the item's key values. If the key is missing or no row matches, it
        /// throws SynchronizationAbortedException, which Synchronize turns into an empty result. A
        /// found row is only marked deleted, and the change reaches the source with the following
        /// SyncToDataSource.
        /// </summary>
        private void DeleteItemInTable(DataTable externalTable, SPListItem item)
        {
            TraceSeverity traceSeverity = _configListItem.LogLevel;
            Logger.LogMessage(LogCategory.WriteBack, "Logic.PerformDeleteSync...", traceSeverity);
            object[] primaryKeys = Helpers.GetPrimaryKeyValuesFromSharePoint(item, _mapping, traceSeverity);
            DataRow dataRowToUpdate = (primaryKeys == null) ? null : externalTable.Rows.Find(primaryKeys);

            if (dataRowToUpdate == null)
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.PerformUpdateSync: changes are not made to a BDLC mapped item. Aborting synchronisation to database ...", traceSeverity);
                throw new SynchronizationAbortedException();
            }
            dataRowToUpdate.Delete();
        }

        /// <summary>
        /// Looks the row up by the item's key values and throws SynchronizationAbortedException
        /// when none matches. A found row is overwritten in place by the mapped event values.
        /// </summary>
        private void UpdateItemInTable(DataTable sourceTable, SPItemEventDataCollection eventDataCollection, SPListItem item, SynchronisationType synchronisationType, HttpContext httpContext)
        {
            TraceSeverity traceSeverity = _configListItem.LogLevel;
            Logger.LogMessage(LogCategory.WriteBack, "Logic.PerformUpdateSync...", traceSeverity);

            //to acquire the datarow which should be updated
            object[] primaryKeys = Helpers.GetPrimaryKeyValuesFromSharePoint(item, _mapping, traceSeverity);
            DataRow dataRowToUpdate = (primaryKeys == null) ? null : sourceTable.Rows.Find(primaryKeys);
            if (dataRowToUpdate == null)
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.PerformUpdateSync: changes are not made to a BDLC mapped item. Aborting synchronisation to database ...", traceSeverity);
                throw new SynchronizationAbortedException();
            }
            MapDataToDataRow(dataRowToUpdate, eventDataCollection, item, synchronisationType, httpContext);
        }

        /// <summary>
        /// Writes a new GUID string into the event data under the first key name equal to
        /// FIELD_BDLC_GUID, ignoring case. The loop breaks after one write, so at most one key is
        /// filled, and key lists without that field leave the event data unchanged.
        /// </summary>
        private static void ProvideAutomaticPrimaryKey(SPItemEventDataCollection eventDataCollection, IEnumerable<string> primaryKeys, TraceSeverity traceSeverity)
        {
            Logger.LogMessage(LogCategory.Internal, "Logic.ProvideAutomaticPrimaryKey...", TraceSeverity.Verbose);
            foreach (string pk in primaryKeys)
            {
                if (!pk.Equals(Constants.FIELD_BDLC_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                var primaryKeyValue = Guid.NewGuid().ToString();
                Logger.LogMessage(LogCategory.Debug, "Logic.ProvideAutomaticPrimaryKey: Adding new BDLC Guid as new PrimrakyKey " + primaryKeyValue, traceSeverity);
                eventDataCollection[pk] = primaryKeyValue;
                break;
            }
        }

        /// <summary>
        /// Same key selection as the event overload, but the GUID goes into the list item and is
        /// saved with SystemUpdate(false), which does not create a new item version.
        /// AllowUnsafeUpdates is switched on for the item's web around the write and switched off
        /// after the loop.
        /// </summary>
        private static void ProvideAutomaticPrimaryKey(SPListItem item, IEnumerable<string> primaryKeys, TraceSeverity traceSeverity)
        {
            Logger.LogMessage(LogCategory.Internal, "Logic.ProvideAutomaticPrimaryKey...", TraceSeverity.Verbose);
            item.Web.AllowUnsafeUpdates = true;

            foreach (string pk in primaryKeys)
            {
                if (!pk.Equals(Constants.FIELD_BDLC_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                var primaryKeyValue = Guid.NewGuid().ToString();
                Logger.LogMessage(LogCategory.Debug, "Logic.ProvideAutomaticPrimaryKey: Adding new BDLC Guid as PrimrakyKey " + primaryKeyValue, traceSeverity);
                item[pk] = primaryKeyValue;
                item.SystemUpdate(false);//ProvideModifiedPrimaryKeyInTitle will be called for Title, here just system settings
                break;
            }

            item.Web.AllowUnsafeUpdates = false;
        }
        
        /// <summary>
        /// Gets the changed mapped values for the event and aborts the sync when there are none.
        /// Otherwise it walks the mapping's matching columns and pairs each with the internal
        /// mapping item of the same mapped or internal name, ignoring case. Columns with no partner
        /// or no changed value are skipped. Each value then passes through the CSOM adjustment and
        /// the type conversions below. An exception in one column is logged and only that column is
        /// skipped, so the row keeps its previous value there.
        /// </summary>
        private void MapDataToDataRow(DataRow dataRow, SPItemEventDataCollection eventDataCollection, SPListItem item, SynchronisationType synchronisationType, HttpContext httpContext)
        {
            TraceSeverity traceSeverity = _configListItem.LogLevel;
            Logger.LogMessage(LogCategory.WriteBack, "Logic.MapDataToDataRow...", traceSeverity);
            Hashtable changedValues = Helpers.GetChangedProperties(_mapping, item, eventDataCollection, traceSeverity, synchronisationType, httpContext);
            //if the Changedvalues are Empty (When no fields are Mapped to external side) then Abort The Syncing.
            if (changedValues.Count == 0)
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.MapDataToDataRow: changes are not made to BDLC mapped columns. Aborting synchronisation to database ...", traceSeverity);
                throw new SynchronizationAbortedException();
            }
            IEnumerable<MappingItem> matchingItems = _mapping.GetMatchingItems();
            foreach (MappingItem column in matchingItems)
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.MapDataToDataRow: proceeding with column " + column.DisplayName + " ...", traceSeverity);
                MappingItem tmpColumn = column;
                // The loop variable is copied into tmpColumn before it is captured by the lambda.
                MappingItem internalMappingItem = _mapping.InternalItems.FirstOrDefault(o => o.MappedOrInternalName.Equals(tmpColumn.MappedOrInternalName, StringComparison.CurrentCultureIgnoreCase));
                try
                {
                    if (internalMappingItem == null || !changedValues.ContainsKey(internalMappingItem.MappedOrInternalName))
                    {
                        continue;
                    }
                    object changedPropertyValue = changedValues[internalMappingItem.MappedOrInternalName];
                    
                    // Check Field for Unique Constrainst
                    if (ListFunctions.CheckForUnique(internalMappingItem, changedPropertyValue, item))
                    {
                        throw new UniqueConstraintViolatedException(String.Format("Field {1} is marked as unique, unable to set its value to {0}", changedPropertyValue, internalMappingItem.DisplayName));
                    }

                    // The provider-specific text adjustment runs before any type conversion, so
                    // the conversions see the adjusted value.
                    changedPropertyValue = HandleCsomProviderSyntax(internalMappingItem, changedPropertyValue);

                    // Empty values of non-text fields become DBNull. Text and Note fields keep an
                    // empty string, and a null value is turned into DBNull only at the final
                    // assignment.
                    if (internalMappingItem.FieldType != SPFieldType.Text && (internalMappingItem.FieldType != SPFieldType.Note))
                    {
                        if (changedPropertyValue == null || changedPropertyValue.ToString() == string.Empty)
                        {
                            changedPropertyValue = DBNull.Value;
                        }
                    }
                    // Both comma and dot are replaced by the web's decimal separator, and the
                    // result is parsed with the web's number format into a double. For example,
                    // with a comma separator "1.5" becomes "1,5" and is parsed to 1.5. DBNull
                    // converts to an empty string, so values set to DBNull above skip this block.
                    if (column.Datatype == typeof(double) || column.Datatype == typeof(float) || column.Datatype == typeof(float) || column.Datatype == typeof(decimal))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            string webDecimalSepearator = item.Web.Locale.NumberFormat.NumberDecimalSeparator;
                            changedPropertyValue = changedPropertyValue.ToString().Replace(",",webDecimalSepearator);
							changedPropertyValue = changedPropertyValue.ToString().Replace(".", webDecimalSepearator);

                            changedPropertyValue = Convert.ToDouble(changedPropertyValue,item.Web.Locale.NumberFormat);
                            Logger.LogMessage(LogCategory.WriteBack, string.Format("Logic.MapDataToDataRow: Number columns adjusted in column {0} to value <{1}>",internalMappingItem.DisplayName, changedPropertyValue), traceSeverity);
                        }
                    }

                    // Number fields go through double first, so 0 maps to false and any other
                    // number to true. Other values go straight to Convert.ToBoolean, which accepts
                    // only "True" or "False" for text. Any other text throws, and the column is
                    // skipped.
                    if (column.Datatype == typeof(bool))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            if (internalMappingItem.FieldType == SPFieldType.Number)
                            {
                                changedPropertyValue = Convert.ToDouble(changedPropertyValue);
                            }
							changedPropertyValue = Convert.ToBoolean(changedPropertyValue);
                        }
                    }

                    // A lookup value in the form "7;#Name" is parsed by SPFieldLookupValue, and
                    // only its ID, here 7, is kept for an integer source column.
                    if (column.Datatype == typeof(int) || column.Datatype == typeof(short) || column.Datatype == typeof(long))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            if (internalMappingItem.FieldType == SPFieldType.Lookup)
                            {
                                var lfv = new SPFieldLookupValue(changedPropertyValue.ToString());
                                changedPropertyValue = lfv.LookupId;
                                Logger.LogMessage(LogCategory.WriteBack, string.Format("Logic.MapDataToDataRow: Lookup value adjusted in column {0} to lookuo ID <{1}> due to external column is integer.", internalMappingItem.DisplayName, changedPropertyValue), traceSeverity);
                            }
                            // Long columns are converted to Int64, other integer columns to Int32,
                            // which throws for values outside the int range, and that column is
                            // then skipped.
                            changedPropertyValue = column.Datatype == typeof(long) ? (object)Convert.ToInt64(changedPropertyValue) : Convert.ToInt32(changedPropertyValue);
                        }
                    }

                    // The cast requires the value to be a DateTime already. A string value throws
                    // InvalidCastException here, and the column is skipped.
                    if (column.Datatype == typeof(DateTime))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            changedPropertyValue = ((DateTime)changedPropertyValue);
                        }
                    }

                    // A remaining null becomes DBNull. The title key update below runs after every
                    // successfully mapped column, not once per row.
                    dataRow[column.Name] = changedPropertyValue ?? DBNull.Value;
                    ProvideModifiedPrimaryKeyInTitle(item, eventDataCollection, changedValues, traceSeverity);
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in Logic.MapDataToDataRow " + ExceptionMessage.GetUserFriendly(ex), ex);
                }
            }
        }

        /// <summary>
        /// Only acts when the mapping uses the title as the primary key mapper. It then writes the
        /// combined key values, taken after the modification, into the Title entry of the event
        /// data. An empty combined value leaves Title unchanged.
        /// </summary>
        private void ProvideModifiedPrimaryKeyInTitle(SPListItem item, SPItemEventDataCollection eventDataCollection, Hashtable changedValues, TraceSeverity traceSeverity)
        {
            if ( _mapping.UseTitleAsPrimaryKeyMapper == false )
            {
                return;
            }
            // retrieve all primary key fields after modification
            string primaryKeyValue = Helpers.GetModifiedPrimaryKeyValues(item, _mapping, eventDataCollection, changedValues, traceSeverity);
            if (string.IsNullOrEmpty(primaryKeyValue))
            {
                return;
            }
            eventDataCollection[Constants.FIELD_TITLE] = primaryKeyValue;
        }

        #region CSOM Syntax fix
        /// <summary>
        /// Only changes values when the configured provider is the SharePoint provider, the value
        /// is non-empty and the field is a URL, User or Lookup field. Lookup values pass through
        /// unchanged. URL values have SeparatorUrlField replaced by SeparatorSharePoint, or commas
        /// replaced when that separator is absent. User values lose everything up to and including
        /// the first pipe, so "a|b|c" becomes "b|c".
        /// </summary>
        private object HandleCsomProviderSyntax(MappingItem internalMappingItem, object changedPropertyValue)
        {
            if (_configListItem.Provider != Layer2ProviderNames.SharePoint.Description() ||
                changedPropertyValue == null || changedPropertyValue.ToString() == string.Empty ||
                (internalMappingItem.FieldType != SPFieldType.URL
                && internalMappingItem.FieldType != SPFieldType.User
                && internalMappingItem.FieldType != SPFieldType.Lookup) )
            {
                return changedPropertyValue;
            }
            if (internalMappingItem.FieldType == SPFieldType.URL && changedPropertyValue.ToString().Contains(Constants.SeparatorUrlField))
            {
                changedPropertyValue = changedPropertyValue.ToString().Replace(Constants.SeparatorUrlField, Constants.SeparatorSharePoint);
            }
            // Runs only when the first URL replacement did not apply, because that step leaves no
            // SeparatorUrlField behind, so the two replacements never both change a value.
            if (internalMappingItem.FieldType == SPFieldType.URL && !changedPropertyValue.ToString().Contains(Constants.SeparatorUrlField) && changedPropertyValue.ToString().Contains(Constants.SeparatorComma))
            {
                changedPropertyValue = changedPropertyValue.ToString().Replace(Constants.SeparatorComma, Constants.SeparatorSharePoint);
            }
            if (internalMappingItem.FieldType == SPFieldType.User && changedPropertyValue.ToString().Contains(Constants.SeparatorPipe))
            {
                int uind = changedPropertyValue.ToString().IndexOf(Constants.SeparatorPipe, StringComparison.Ordinal);
                changedPropertyValue = changedPropertyValue.ToString().Remove(0, uind + 1);
            }
            return changedPropertyValue;
        }
        #endregion
        #endregion

        #region Initial

        /// <summary>
        /// Initial write-back counterpart of the event mapping: it reads each mapped value directly
        /// from the list item, with no changed-value filter, no unique check and no title key
        /// update. Fields the item lacks by static name are skipped. The conversions match the
        /// event path, except that integer columns, long ones included, go through Convert.ToInt32.
        /// Errors are logged per column.
        /// </summary>
        private void MapDataToDataRow(DataRow dataRow, SPListItem item)
        {
            TraceSeverity traceSeverity = _configListItem.LogLevel;
            Logger.LogMessage(LogCategory.WriteBack, "Logic.MapDataToDataRow...", traceSeverity);
            IEnumerable<MappingItem> matchingItems = _mapping.GetMatchingItems();
            foreach (MappingItem column in matchingItems)
            {
                Logger.LogMessage(LogCategory.WriteBack, "Logic.MapDataToDataRow: proceeding with column " + column.DisplayName + " ...", traceSeverity);
                MappingItem tmpColumn = column;
                MappingItem internalMappingItem = _mapping.InternalItems.FirstOrDefault(o => o.MappedOrInternalName.Equals(tmpColumn.MappedOrInternalName, StringComparison.CurrentCultureIgnoreCase));
                try
                {
                    if (internalMappingItem == null)
                    {
                        continue;
                    }
                    // The lookup uses the static name, so a field is only read when the item's
                    // fields know it under the mapped or internal name.
                    if (!item.Fields.ContainsFieldWithStaticName(internalMappingItem.MappedOrInternalName))
                    {
                        continue;
                    }
                    object changedPropertyValue = item[internalMappingItem.MappedOrInternalName];
                    changedPropertyValue = HandleCsomProviderSyntax(internalMappingItem, changedPropertyValue);

                    if (internalMappingItem.FieldType != SPFieldType.Text && (internalMappingItem.FieldType != SPFieldType.Note))
                    {
                        if (changedPropertyValue == null || changedPropertyValue.ToString() == string.Empty)
                        {
                            changedPropertyValue = DBNull.Value;
                        }
                    }

                    if (column.Datatype == typeof(double) || column.Datatype == typeof(float) || column.Datatype == typeof(float) || column.Datatype == typeof(decimal))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            string webDecimalSepearator = item.Web.Locale.NumberFormat.NumberDecimalSeparator;
                            changedPropertyValue = changedPropertyValue.ToString().Replace(",", webDecimalSepearator);
							changedPropertyValue = changedPropertyValue.ToString().Replace(".", webDecimalSepearator);

                            changedPropertyValue = Convert.ToDouble(changedPropertyValue, item.Web.Locale.NumberFormat);
                            Logger.LogMessage(LogCategory.WriteBack, string.Format("Logic.MapDataToDataRow: Number columns adjusted in column {0} to value <{1}>", internalMappingItem.DisplayName, changedPropertyValue), traceSeverity);
                        }
                    }

                    if (column.Datatype == typeof(bool))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            if (internalMappingItem.FieldType == SPFieldType.Number)
                            {
                                changedPropertyValue = Convert.ToDouble(changedPropertyValue);
                            }
                            changedPropertyValue = Convert.ToBoolean(changedPropertyValue);
                        }
                    }

                    if (column.Datatype == typeof(int) || column.Datatype == typeof(short) || column.Datatype == typeof(long))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            if (internalMappingItem.FieldType == SPFieldType.Lookup)
                            {
                                var lfv = new SPFieldLookupValue(changedPropertyValue.ToString());
                                changedPropertyValue = lfv.LookupId;
                                Logger.LogMessage(LogCategory.WriteBack, string.Format("Logic.MapDataToDataRow: Lookup value adjusted in column {0} to lookuo ID <{1}> due to external column is integer.", internalMappingItem.DisplayName, changedPropertyValue), traceSeverity);
                            }
                            // Values outside the int range throw here, and the column is logged
                            // and skipped.
                            changedPropertyValue = Convert.ToInt32(changedPropertyValue);
                        }
                    }

                    if (column.Datatype == typeof(DateTime))
                    {
                        if (changedPropertyValue != null && changedPropertyValue.ToString() != string.Empty)
                        {
                            changedPropertyValue = ((DateTime)changedPropertyValue);
                        }
                    }

                    dataRow[column.Name] = changedPropertyValue ?? DBNull.Value;
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in Logic.MapDataToDataRow " + ExceptionMessage.GetUserFriendly(ex), ex);
                }
            }
        }

        #endregion

        #region Update list

        /// <summary>
        /// Uses the current time as the start, so the reported duration covers only the work inside
        /// the call.
        /// </summary>
        internal BatchResult UpdateListWithDetailedResult(ListSettings listSettings)
        {
            return UpdateListWithDetailedResult(listSettings, DateTime.Now);
        }

        /// <summary>
        /// Looks up the configuration item by the settings' IDs. Without one, empty settings throw,
        /// and otherwise Update runs at High severity with no lock or timing. A valid lock throws
        /// ConfigItemLockedException, which passes through unchanged. A delayed lock is bypassed
        /// without unlocking, and an unlocked item is locked and saved first. The finally block
        /// unlocks and logs even after a failure, with the result created below. Other exceptions
        /// re-read the item and try to send a mail, raising the counter when a mail went out, and
        /// are then rethrown.
        /// </summary>
        internal BatchResult UpdateListWithDetailedResult(ListSettings listSettings, DateTime startTime)
        {
            BdlcConfigurationListItem bdlcConfigurationListItem;
            // Created up front so the finally block has a result to log even when Update throws.
            BatchResult result = new BatchResult(_web.Language);
            try
            {
                using (var bdlcConfigurationList = new BdlcConfigurationList(_web))
                {
                    bdlcConfigurationList.AllowUnsafeUpdates(true);
                    bdlcConfigurationListItem = bdlcConfigurationList.GetItemBySpWebIdAndSpListId(listSettings.WebId, listSettings.ListId);
                    if (bdlcConfigurationListItem == null)
                    {
                        if (listSettings.Empty)
                        {
                            throw new Exception("No configuration items exists in the BDLC ConfigurationList. Please check your settings!");
                        }
                        return Update(listSettings, TraceSeverity.High);
                    }

                    if (bdlcConfigurationListItem.HasValidLock())
                    {
                        string resourceString = Helpers.GetResource(Constants.RESOURCE_MESSAGE_LOCKFOUND);
                        string message = string.Format(resourceString, bdlcConfigurationListItem.LinkToList != null ? bdlcConfigurationListItem.LinkToList.Description : bdlcConfigurationListItem.ListId);
                        throw new ConfigItemLockedException(message);
                    }

                    if (bdlcConfigurationListItem.Locked)
                    {
                        bdlcConfigurationListItem.BypassDelayedLockAndDontUnlock();
                    }
                    else
                    {
                        bdlcConfigurationListItem.LockAndSave();
                    }
                    try
                    {
                        result = Update(listSettings, bdlcConfigurationListItem.LogLevel);
                        // The duration is in seconds, including fractions: a start at 10:00:00 and
                        // an end at 10:00:12.5 give 12.5.
                        var resultTime = DateTime.Now - startTime;
                        result.Duration = resultTime.TotalSeconds;
                        bdlcConfigurationListItem.SetListAttachementFile(result);
                        if (result.Errors.Count > 0)
                        {
                            // The attachment URL is exposed on the result only when errors were
                            // collected.
                            result.AttachmentUrl = bdlcConfigurationListItem.AttachmentUrl;
                        }
                    }
                    finally
                    {
                        bdlcConfigurationListItem.UnlockLogAndSave(result);
                    }
                }
                return result;
            }
            catch (ConfigItemLockedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                using (var list = new BdlcConfigurationList(_web))
                {
                    bdlcConfigurationListItem = list.GetItemBySpWebIdAndSpListId(listSettings.WebId, listSettings.ListId);
                    bool mailIsSent = Helpers.SendEmail(_web, bdlcConfigurationListItem, ExceptionMessage.GetUserFriendly(ex));
                    if(mailIsSent) { bdlcConfigurationListItem.IncreaseErrorMailCounter(true); }
                }
                throw;
            }
        }

        /// <summary>
        /// Returns only the result message; exceptions, including the lock exception, reach the
        /// caller.
        /// </summary>
        public string UpdateList(ListSettings listSettings)
        {
            return UpdateListWithDetailedResult(listSettings).ResultMessage;
        }

        /// <summary>
        /// Picks full data mode when the license validates and the limited mode otherwise. In
        /// limited mode a list above ROW_LIMIT_SHAREWAREMODE items returns an abort message before
        /// the source is contacted. Otherwise the source rows are fetched in that mode and merged
        /// into the list by BatchLogic, whose result is returned.
        /// </summary>
        internal BatchResult Update(ListSettings listSettings, TraceSeverity traceSeverity)
        {
            var numberModeOfData = ValidateLicense() ? NumberOfData.All : NumberOfData.SharewareMode;

            if (_list.ItemCount > Constants.ROW_LIMIT_SHAREWAREMODE && numberModeOfData == NumberOfData.SharewareMode)
            {
                return new BatchResult("Update aborted: The given row limit of 25 items per list is reached (BDLC is in shareware mode)");
            }
            string[] primaryKeyFieldNames = Helpers.GetPrimaryKeyFieldNamesAsArray(listSettings.PrimaryKeys);
            var impersonatedDataAccess = new ImpersonatedDataAccess(_web, listSettings.ConnectionString, listSettings.Provider, listSettings.SelectStatement, primaryKeyFieldNames, Convert.ToInt32(listSettings.TimeOut));
            DataTable externalData = impersonatedDataAccess.GetData(numberModeOfData);
            var batchLogic = new BatchLogic(_web, _list, listSettings);
            batchLogic.UpdateListByBatchUpdateOptimized(externalData, traceSeverity);
            return batchLogic.Result;
        }

        /// <summary>
        /// Reads the configuration list on the site's root web but takes only the items whose web
        /// ID is the given web's ID. These are passed on to UpdateBdlcLists, which decides per item
        /// whether an update is due.
        /// </summary>
        public void UpdateAllLists(SPWeb web)
        {
            using (var configList = new BdlcConfigurationList(web.Site.RootWeb))
            {
                configList.IsInitialized();
                var configItemsList = configList.GetAllItemsByWeb(web.ID);
                UpdateBdlcLists(web.Site.RootWeb, configItemsList);
            }
        }

        #endregion

        #region Write-Back EventReceiver

        /// <summary>
        /// Aligns the write-back event receivers of every configured list in the site with its Sync
        /// flag. Errors for one item are logged at Medium and the loop continues. A failure to
        /// reach the configuration list itself is logged at Verbose, and the method returns without
        /// throwing.
        /// </summary>
        public void EnsureWriteBackOnAllLists(SPSite site)
        {
            try
            {
                using (var configList = new BdlcConfigurationList(site.RootWeb))
                {
                    configList.IsInitialized();
                    List<BdlcConfigurationListItem> configItemsList = configList.GetAllItems();
                    foreach (BdlcConfigurationListItem configItem in configItemsList)
                    {
                        // A missing web or list throws; the error is logged and the next item is
                        // handled.
                        try
                        {
                            using (SPWeb web = site.OpenWeb(new Guid(configItem.WebId)))
                            {
                                SPList list = web.Lists.GetList(new Guid(configItem.ListId), true);
                                EventBinding.HandleSyncEventReceivers(configItem.Sync, web, list);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(LogCategory.Internal, "EnsureWriteBackOnAllLists reports error: ", TraceSeverity.Medium, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Error in EnsureWriteBackOnAllLists", TraceSeverity.Verbose, ex);
            }
        }

        /// <summary>
        /// For every configured list it removes the sync and workflow activation receivers and
        /// waits 50 milliseconds. It then binds them again: sync according to the item's Sync flag,
        /// while workflow activation and list receivers are enabled for every list regardless of
        /// settings. Per-list errors inside the inner block are logged and the loop continues.
        /// </summary>
        public static void RepairWriteBackOnAllLists(SPSite site)
        {
            try
            {
                using (var configList = new BdlcConfigurationList(site.RootWeb))
                {
                    configList.IsInitialized();
                    List<BdlcConfigurationListItem> configItemsList = configList.GetAllItems();
                    foreach (BdlcConfigurationListItem configItem in configItemsList)
                    {
                        using (SPWeb web = site.OpenWeb(new Guid(configItem.WebId)))
                        {
                            try
                            {
                                SPList list = web.Lists.GetList(new Guid(configItem.ListId), true);
                                EventBinding.DeleteSyncEventReceivers(web, list);
                                EventBinding.DeleteWorkflowActicationEventReceivers(web, list);
                                Thread.Sleep(50);
                                EventBinding.HandleSyncEventReceivers(configItem.Sync, web, list);
                                EventBinding.HandleWorkflowActivationEventReceivers(true, web, list);
                                EventBinding.HandleListEventReceivers(true, web, list);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(LogCategory.Internal, "RepairWriteBackOnAllLists reports error: ", TraceSeverity.Medium, ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Error in RepairWriteBackOnAllLists", TraceSeverity.Medium, ex);
            }
        }

        /// <summary>
        /// Runs the expand with the current settings, and any exception is logged, not thrown.
        /// </summary>
        public void ExpandList()
        {
            try
            {
                ExpandList(_listSettings);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "L2: Error in ExpandList", ex);
            }
        }

        /// <summary>
        /// Sets Locked to the given value, so true locks and false unlocks, and saves. Since
        /// SaveSettings recomputes the schedule, the timer interval and next run are rewritten too.
        /// Failures are only logged.
        /// </summary>
        public void EnsureUnlock(bool enable)
        {
            try
            {
                _listSettings.Locked = enable;
                SaveSettings();
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, "L2: Error in EnsureUnlock(bool)", ex);
            }
        }

        /// <summary>
        /// Same as EnsureUnlock(false): it clears Locked, saves, and only logs failures.
        /// </summary>
        public void EnsureUnlock()
        {
            try
            {
                _listSettings.Locked = false;
                SaveSettings();
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, "L2: Error in EnsureUnlock()", ex);
            }
        }

        /// <summary>
        /// Binds or removes the write-back receivers on the current list; errors are logged and
        /// swallowed.
        /// </summary>
        public void EnableOrDisableWriteBack(bool enable)
        {
            try
            {
                EventBinding.HandleSyncEventReceivers(enable, _web, _list);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, "L2: Error in EnableOrDisableWriteBack", ex);
            }
        }

        /// <summary>
        /// Binds or removes the workflow activation receivers on the current list; errors are
        /// logged and swallowed.
        /// </summary>
        public void EnableOrDisableWorkflowActivation(bool enable)
        {
            try
            {
                EventBinding.HandleWorkflowActivationEventReceivers(enable, _web, _list);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, "L2: Error in EnableOrDisableWorkflowActivation", ex);
            }
        }

        /// <summary>
        /// Binds or removes the list event receivers on the current list; errors are logged and
        /// swallowed.
        /// </summary>
        public void EnableOrDisableListEvents(bool enable)
        {
            try
            {
                EventBinding.HandleListEventReceivers(enable, _web, _list);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, "L2: Error in EnableOrDisableListEvents", ex);
            }
        }

        /// <summary>
        /// Checks the receiver binding on the current web; errors are logged and swallowed.
        /// </summary>
        internal void CheckForWebDeletingEvent()
        {
            try
            {
                EventBinding.CheckEventreceiverBinding(_web);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, "L2: Error in CheckForWebDeletingEvent", ex);
            }
        }

        /// <summary>
        /// Never throws. Lock conflicts are logged under the update category, all other errors
        /// under the security category, and in both cases the user-friendly text is returned as the
        /// result.
        /// </summary>
        public string UpdateList()
        {
            try
            {
                return UpdateList(_listSettings);
            }
            catch (ConfigItemLockedException ex1)
            {
                Logger.LogError(LogCategory.Update, string.Format("L2: Error in UpdateList, configuration item <{0}> is locked!", _listSettings.ListId), ex1);
                return ExceptionMessage.GetUserFriendly(ex1);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, string.Format("L2: Error in UpdateList for configuration item <{0}>", _listSettings.ListId), ex);
                return ExceptionMessage.GetUserFriendly(ex);
            }
        }

        /// <summary>
        /// Logs like UpdateList() but rethrows, so callers see the lock exception and other
        /// failures.
        /// </summary>
        public string UpdateListNotSilenced()
        {
            try
            {
                return UpdateList(_listSettings);
            }
            catch (ConfigItemLockedException ex1)
            {
                Logger.LogError(LogCategory.Update, string.Format("L2: Error in UpdateList, configuration item <{0}> is locked!", _listSettings.ListId), ex1);
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, string.Format("L2: Error in UpdateList for configuration item <{0}>", _listSettings.ListId), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the full BatchResult, with the same logging and rethrowing as
        /// UpdateListNotSilenced.
        /// </summary>
        public BatchResult UpdateListNotSilencedWithDetailedResult()
        {
            try
            {
                return UpdateListWithDetailedResult(_listSettings);
            }
            catch (ConfigItemLockedException ex1)
            {
                Logger.LogError(LogCategory.Update, string.Format("L2: Error in UpdateList, configuration item <{0}> is locked!", _listSettings.ListId), ex1);
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Security, string.Format("L2: Error in UpdateList for configuration item <{0}>", _listSettings.ListId), ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches a validation sample from the source without primary key names and builds a
        /// mapping from it. A custom mapping is applied only when the mapping XML does not ask for
        /// auto mapping. The missing columns are then added to the list, using the source's field
        /// schemata when IsL2Provider is set and auto mapping otherwise. The settings are saved
        /// with createList true, which leaves the schedule alone. The mapping is validated last, so
        /// a FieldMappingException comes after the settings were already saved.
        /// </summary>
        internal void ExpandList(ListSettings listSettings)
        {
            var impersonatedDataAccess = new ImpersonatedDataAccess(_web, listSettings.ConnectionString, listSettings.Provider, listSettings.SelectStatement, null, Convert.ToInt32(listSettings.TimeOut));
            _mapping = new Mapping();
            DataTable externalTable = impersonatedDataAccess.GetData(NumberOfData.Validation);
            _mapping.Create(_list, externalTable, listSettings.PrimaryKeys);
            var mappingXml = new MappingXml(listSettings.MappingTable);
            if (!mappingXml.UseAutoMapping)
            {
                _mapping.CustomMapper = mappingXml;
                _mapping.AdviceCustomMapping();
            }
            if (listSettings.IsL2Provider)
            {
                Dictionary<string, WebServices.FieldSchema> fieldSchemata = impersonatedDataAccess.GetFieldSchemata();
                ListFunctions.AddFieldsToList(_list, fieldSchemata, _mapping);
            }
            else //Used for third-party Providers
            {
                ListFunctions.AddFieldsToListWithAutoMapping(_list, _mapping);
            }
            SaveSettings(listSettings, true);
            ValidateMapping(externalTable, listSettings);
        }

        /// <summary>
        /// Rebuilds the mapping against the list as it is now, after ExpandList has added fields,
        /// using the same custom mapping rule. MappingFailed is read after GetPreviewTable, and
        /// when set the method throws FieldMappingException.
        /// </summary>
        private void ValidateMapping(DataTable externalTable, ListSettings listSettings)
        {
            _mapping = new Mapping();
            _mapping.Create(_list, externalTable, listSettings.PrimaryKeys);
            var mappingXml = new MappingXml(listSettings.MappingTable);
            if (!mappingXml.UseAutoMapping)
            {
                _mapping.CustomMapper = mappingXml;
                _mapping.AdviceCustomMapping();
            }
            _mapping.GetPreviewTable();
            if (_mapping.MappingFailed)
            {
                throw new FieldMappingException();
            }
        }

        /// <summary>
        /// Refuses with ConfigItemLockedException when the item for the current web and list is
        /// locked. Otherwise it deletes the configuration item of the current list.
        /// </summary>
        public void DeleteList()
        {
            using (var bdlcConfigurationList = new BdlcConfigurationList(_web))
            {
                BdlcConfigurationListItem item = bdlcConfigurationList.GetItemBySpWebIdAndSpListId(_web.ID, _list.ID);
                if (item.Locked)
                {
                    throw new ConfigItemLockedException();
                }
                bdlcConfigurationList.DeleteItem(_list);
            }
        }

        #endregion

        #region Licensing

        /// <summary>
        /// Discards the error text and returns only whether the license is valid.
        /// </summary>
        internal static bool ValidateLicense()
        {
            string error;
            return ValidateLicense(out error);
        }

        internal static bool ValidateLicense(out string error)
        {
            return ValidateLicense(new LicenseValidator(), out error);
        }

        /// <summary>
        /// Returns true only when Validate throws nothing. A missing license file is logged as a
        /// message and returns false with an empty error text. Other license failures set a
        /// prefixed error text, are logged and return false. The catch clauses are tried in order,
        /// so the specific types are matched before LicenseException and the final catch-all.
        /// FeatureNotInstalledException is rethrown only for a LicenseValidator.
        /// </summary>
        internal static bool ValidateLicense(ProductLicenseValidator validator, out string error)
        {
            error = string.Empty;
            try
            {
                validator.Validate();
            }
            catch (LicenseFileNotFoundException ex1)
            {
                Logger.LogMessage(LogCategory.License, "LicenseFileNotFoundException was thrown by licensing logic: " + ExceptionMessage.GetUserFriendly(ex1) + " This is ok in Shareware Mode.", TraceSeverity.High);
                return false;
            }
            catch (InvalidSignatureException ex2)
            {
                error = "Invalid Signature - " + ExceptionMessage.GetUserFriendly(ex2);
                Logger.LogError(LogCategory.License, error, ex2);
                return false;
            }
            catch (InvalidMachineNameException ex3)
            {
                error = "Invalid machine name - " + ExceptionMessage.GetUserFriendly(ex3);
                Logger.LogError(LogCategory.License, error, ex3);
                return false;
            }
            catch (InvalidProductIdentityException ex4)
            {
                error = "Invalid Product Identity - " + ExceptionMessage.GetUserFriendly(ex4);
                Logger.LogError(LogCategory.License, error, ex4);
                return false;
            }
            catch (LicenseExpiredException ex5)
            {
                error = "License is expired - " + ExceptionMessage.GetUserFriendly(ex5);
                Logger.LogError(LogCategory.License, error, ex5);
                return false;
            }
            catch (MissingEvidenceException ex6)
            {
                error = "Missing evidence in license - " + ExceptionMessage.GetUserFriendly(ex6);
                Logger.LogError(LogCategory.License, error, ex6);
                return false;
            }
            catch (LicenseException ex7)
            {
                error = "License Error occurred" + ExceptionMessage.GetUserFriendly(ex7);
                Logger.LogError(LogCategory.License, error, ex7);
                return false;
            }
            catch (FeatureNotInstalledException ex8)
            {
                error = "Missing Feature - " + ExceptionMessage.GetUserFriendly(ex8);
                Logger.LogError(LogCategory.License, error, ex8);
                if (validator is LicenseValidator)
                {
                    throw;
                }
                return false;
            }
            catch (Exception ex9)
            {
                error = "Unexpected error occurred during license validation: " + ExceptionMessage.GetUserFriendly(ex9);
                Logger.LogError(LogCategory.License, error, ex9);
                return false;
            }
            error = string.Empty;
            return true;
        }

        #endregion

        /// <summary>
        /// Asks the source whether all configured key columns exist and whether any of them is a
        /// float column. The answer comes back through the ref flag. It throws a localized message
        /// for missing keys first and for float keys second.
        /// </summary>
        internal static void CheckEnteredPrimaryKeys(ListSettings listSettings, int language)
        {
            string[] primaryKeyFieldNames = Helpers.GetPrimaryKeyFieldNamesAsArray(listSettings.PrimaryKeys);
            var impersonatedDataAccess = new ImpersonatedDataAccess(listSettings.ConnectionString, listSettings.Provider, listSettings.SelectStatement, primaryKeyFieldNames, Convert.ToInt32(listSettings.TimeOut));
            var floatKeys = false;
            if (!impersonatedDataAccess.ValidatePrimaryKeys(ref floatKeys))
            {
                throw new Exception(Helpers.GetResource(Constants.RESOURCE_MESSAGE_ONE_OR_MORE_PK_DO_NOT_EXIST));
            }
            if (floatKeys)
            {
                throw new Exception(Helpers.GetResource(Constants.RESOURCE_ERROR_PRIMARYKEY_IS_FLOAT));
            }
        }
        /// <summary>
        /// For each configured key, it translates the external name to the internal name through
        /// the mapping XML, falling back to the key itself. It then encodes the name for the list
        /// and searches the list's fields by internal name, ignoring case. The first key without a
        /// matching field throws a localized message.
        /// </summary>
        internal void CheckEnteredPrimaryKeysInList(string primaryKeysString, string mappingXml)
        {
            string[] primaryKeyFieldNames = Helpers.GetPrimaryKeyFieldNamesAsArray(primaryKeysString);
            var mappingMappingXml = new MappingXml(mappingXml);
            foreach (var primaryKey in primaryKeyFieldNames)
            {
                string encodedOrMappedName = mappingMappingXml.GetInternalNameByExternal(primaryKey);
                encodedOrMappedName = string.IsNullOrEmpty(encodedOrMappedName) ? FieldName.GetEncodedName(_list, primaryKey) : FieldName.GetEncodedName(_list, encodedOrMappedName);
                bool hasColumn = _list.Fields.Cast<SPField>().Any(field => field.InternalName.Equals(encodedOrMappedName,StringComparison.InvariantCultureIgnoreCase));
                if (!hasColumn)
                {
                    throw new Exception(Helpers.GetResource(Constants.RESOURCE_MESSAGE_ONE_OR_MORE_PK_DO_NOT_EXIST_IN_SPLIST));
                }
            }
        }

        /// <summary>
        /// Reads the version text from a new LicenseValidator.
        /// </summary>
        internal static string GetCurrentVersionAsString()
        {
            var validator = new LicenseValidator();
            return validator.GetCurrentVersionAsString;
        }

        /// <summary>
        /// Handles each configuration item that is due and has no valid lock; a delayed lock is
        /// bypassed first. It opens the item's web and list, re-inits this instance for them and
        /// runs Update with a stopwatch. Failures are logged, become a result holding the error
        /// text with duration 0, and trigger a mail attempt. The finally block records the result,
        /// attachment, next run, duration and mail counter, then unlocks and saves. The opened web
        /// is disposed unless it equals the root web.
        /// </summary>
        private void UpdateBdlcLists(SPWeb rootWeb, List<BdlcConfigurationListItem> configItemsList)
        {

            foreach (BdlcConfigurationListItem bdlcConfigurationListItem in configItemsList)
            {

                if (!bdlcConfigurationListItem.IsUpdateNecessary())
                {
                    continue;
                }
                if (bdlcConfigurationListItem.HasValidLock())
                {
                    continue;
                }
                //The Delayed Lock must be removed - regardless if an update can or can not be performed
                if (bdlcConfigurationListItem.Locked)
                {
                    bdlcConfigurationListItem.BypassDelayedLock();
                }
                bool sendMail = false;
                SPWeb web = null;
                TimerJobResult timerJobResult = default(TimerJobResult);
                try
                {
                    web = rootWeb.Site.OpenWeb(new Guid(bdlcConfigurationListItem.WebId));
                    SPList list = web.Lists.GetList(new Guid(bdlcConfigurationListItem.ListId), true);
                    Init(web, list);
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    BatchResult batchResult = Update(_listSettings, bdlcConfigurationListItem.LogLevel);
                    stopwatch.Stop();
                    // Duration is truncated to whole seconds, so 12.9 seconds are stored as 12.
                    timerJobResult = new TimerJobResult(batchResult, (int)stopwatch.Elapsed.TotalSeconds);
                    
                }
                catch (SPException ex)
                {
                    // When LinkToList is null, the list ID is logged instead.
                    Logger.LogError(LogCategory.TimerJob, "Error during backgroundupdate on list <" + (bdlcConfigurationListItem.LinkToList != null ? bdlcConfigurationListItem.LinkToList.Description : bdlcConfigurationListItem.ListId) + ">", TraceSeverity.Unexpected, ex);
                    timerJobResult = new TimerJobResult(new BatchResult(ExceptionMessage.GetUserFriendly(ex)), 0);
                    sendMail = Helpers.SendEmail(rootWeb, bdlcConfigurationListItem, ExceptionMessage.GetUserFriendly(ex));
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.TimerJob, "Error during backgroundupdate on list <" + (bdlcConfigurationListItem.LinkToList != null ? bdlcConfigurationListItem.LinkToList.Description : bdlcConfigurationListItem.ListId) + ">", TraceSeverity.Unexpected, ex);
                    timerJobResult = new TimerJobResult(new BatchResult(ExceptionMessage.GetUserFriendly(ex)), 0);
                    sendMail = Helpers.SendEmail(rootWeb, bdlcConfigurationListItem, ExceptionMessage.GetUserFriendly(ex));
                }
                finally
                {
                    // These writes run after success and failure alike, so each handled item gets
                    // a new next run and is unlocked.
                    bdlcConfigurationListItem.Result = timerJobResult.Result.ResultMessage;
                    bdlcConfigurationListItem.SetListAttachementFile(timerJobResult.Result);
                    bdlcConfigurationListItem.SetNextRun();
                    bdlcConfigurationListItem.Duration = timerJobResult.Duration;
                    if (sendMail == true) { bdlcConfigurationListItem.IncreaseErrorMailCounter(false); }
                    //DISPOSE OBJECTS
                    bdlcConfigurationListItem.UnlockAndSave();
                    if (web != null && !web.Equals(rootWeb))
                    {
                        web.Dispose();
                    }
                }
            }

        }

        internal void StartWorkflows(SPWeb web, SPListItem item, SynchronisationType synchronisationType)
        {
            // Any workflow start error is logged and swallowed, so the caller's event handling
            // continues.
            try { WorkflowActivation.StartDeclarativeWorkflows(web, item, synchronisationType);}
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.License, "Error in StartWorkflows: ", ex);
            }
        }
        /// <summary>
        /// Applies the display name and unique ID work to the configuration list on the site's root
        /// web.
        /// </summary>
        internal static void EnsureLanguageSpecificDisplayName(SPSite site)
        {
            EnsureLanguageSpecificDisplayName(site.RootWeb);
        }

        /// <summary>
        /// Sets the language-specific display name of the configuration list and then persists its
        /// unique ID, disposing the list object afterwards.
        /// </summary>
        internal static void EnsureLanguageSpecificDisplayName(SPWeb web)
        {
            using (var bdlcConfigurationList = new BdlcConfigurationList(web))
            {
                bdlcConfigurationList.EnsureLanguageSpecificDisplayName();
                bdlcConfigurationList.PersistUniqueId();
            }
        }

        internal static void CleanUpFailedConfigLists(SPSite site)
        {
            CleanUpFailedConfigLists(site.RootWeb);
        }

        /// <summary>
        /// Deletes every list whose default view URL contains the configuration list's internal
        /// name but which is not the original configuration list. Deletion is first allowed and
        /// saved on each such list. The IDs are collected first and deleted in a second loop, so
        /// web.Lists is not changed while it is being enumerated.
        /// </summary>
        internal static void CleanUpFailedConfigLists(SPWeb web)
        {
            var originalLists = new List<Guid>();
            foreach (SPList list in web.Lists)
            {
                if (BdlcConfigurationList.CheckIfListIsOriginalBdlcConfig(list) || !list.DefaultViewUrl.Contains(Constants.BDLC_CONFIGURATION_LIST_INTERNALNAME))
                {
                    continue;
                }
                originalLists.Add(list.ID);
                list.AllowDeletion = true;
                list.Update();
            }
            foreach (Guid letDeletionId in originalLists)
            {
                web.Lists.Delete(letDeletionId);
            }
        }

        /// <summary>
        /// Only drops the references to the settings and the list; the web, the cached
        /// configuration item and the mapping stay as they are.
        /// </summary>
        public void Dispose()
        {
            _listSettings = null;
            _list = null;
        }
    }
}
