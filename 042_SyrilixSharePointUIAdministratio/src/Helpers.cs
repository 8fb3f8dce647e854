namespace Syrilix.SharePoint.UI.Administration.Lists
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;
    using System.Security;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI.WebControls;
    using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
    using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;
    using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
    using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
    using Syrilix.SharePoint.UI.Administration.Lists.Logging;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Utilities;

    /// <summary>
    /// This class contains a collection of helper methods that are used by the application 
    /// </summary>
    internal class Helpers
    {
        #region Key and Guid / String conversion methods

        /// <summary>
        /// Splits the given primary key string into an array of single primary keys. If the
        /// given primary key array is null or an empty array, an empty array is returned. 
        /// </summary>
        /// <param name="primaryKey">The primary key string that should be split</param>
        /// <returns>A string array that holds the single primary keys</returns>
        internal static string[] GetPrimaryKeyFieldNamesAsArray(string primaryKey)
        {
            Logger.LogMessage(LogCategory.WriteBack, "Helpers.GetPrimaryKeys...", TraceSeverity.Verbose);
            // Null, empty and whitespace-only input all yield an empty array, which callers treat
            // as "no primary key".
            if (string.IsNullOrEmpty(primaryKey) || primaryKey.Trim().Equals(string.Empty))
            {
                return new string[0];
            }

            //split primary keys and return as string
            var primaryKeys = primaryKey.Contains(Constants.PRIMARY_KEY_SEPARATOR.ToString())
                ? primaryKey.Split(Constants.PRIMARY_KEY_SEPARATOR)
                : primaryKey.Split(Constants.PRIMARY_KEY_SEPARATOR_ALT);

            //remove whitespaces from primarykeys
            for (int i = 0; i < primaryKeys.Length; i++)
            {
                // Trimming lets "Id, Name" and "Id,Name" yield the same key names; empty entries
                // from doubled separators are kept.
                primaryKeys[i] = primaryKeys[i].Trim();
            }

            return primaryKeys;
        }

        /// <summary>
        /// Gets the text of the given resource from the resource file (dependent from current
        /// user language).
        /// </summary>
        /// <param name="name">Name of the resource key inside the resource file.</param>
        /// <returns>The text of the resource.</returns>
        internal static string GetResource(string name)
        {
            // Without a SharePoint context (timer jobs, console tools) resources fall back to LCID
            // 1033.
            var language = SPContext.Current == null ? (uint)1033 : SPContext.Current.Web.Language;
            return SPUtility.GetLocalizedString(Constants.RESOURCE_PREFIX + name, Constants.BDLC_RESOURCE, language);
        }

        /// <summary>
        /// Gets the text of the given resource from the resource file .
        /// </summary>
        /// <param name="name">Name of the resource key inside the resource file.</param>
        /// <param name="language">The language of the resource</param>
        /// <returns>The text of the resource.</returns>
        internal static string GetResource(string name, uint language)
        {
            return SPUtility.GetLocalizedString(Constants.RESOURCE_PREFIX + name, Constants.BDLC_RESOURCE, language);
        }

        /// <summary>
        /// Escapes dangerous database characters.
        /// </summary>
        /// <param name="value">The string that should be escaped.</param>
        /// <returns>The escaped string</returns>
        internal static string SqlEscape(string value)
        {
            // Only the listed control characters are removed; quotes and other characters are left
            // unchanged. Null and empty input both give an empty string.
            return string.IsNullOrEmpty(value) ? string.Empty :
                                value.Replace("\0", string.Empty)
                                .Replace("\n", string.Empty)
                                .Replace("\u000b", string.Empty)
                                .Replace("\u000c", string.Empty)
                                .Replace("\u0008", string.Empty)
                                .Replace("\u0003", string.Empty);
        }

        /// <summary>
        /// Attempts to format a string with a number to a valid .NET Double.
        /// Checks for Dots and Commas in String and casts it to a
        /// valid Double.
        /// </summary>
        /// <param name="unformatted">String which should be converted to a 
        /// valid double.</param>
        /// <returns>Formatted double.</returns>
        internal static double FormatNumber(string unformatted)
        {
            int counter = 0;
            string output = string.Empty;
            string val = unformatted;
            // Whitespace and apostrophes are removed first, so "1 234'5" is parsed as "12345".
            System.Text.RegularExpressions.Regex rxRemoval = new System.Text.RegularExpressions.Regex(@"\s|'");
            val = rxRemoval.Replace(val, string.Empty);
            System.Text.RegularExpressions.Regex rxSeparator = new System.Text.RegularExpressions.Regex(@"\.|,");
            System.Text.RegularExpressions.Match separator = rxSeparator.Match(val);

            if (separator.Success)
            {
                for (int j = 0; j < val.Length; j++)
                {
                    switch (val[j])
                    {
                        // A comma anywhere is taken as the decimal separator and every point as a
                        // group separator: "1.234,5" becomes "1234.5". The loop stops at the first
                        // comma.
                        case ',': // Group-Separator?
                            output = val.Replace(Constants.SeparatorPoint, string.Empty);
                            output = output.Replace(Constants.SeparatorComma, Constants.SeparatorPoint);
                            j = val.Length;
                            break;
                        case '.':
                            counter++;
                            // Two or more points without a comma mark group separators:
                            // "1.234.567" becomes "1234567".
                            if (counter > 1)
                            {
                                output = val.Replace(Constants.SeparatorPoint, string.Empty);
                                output = output.Replace(Constants.SeparatorComma, Constants.SeparatorPoint);
                                j = val.Length;
                            }

                            break;
                    }
                }

                // A single point with no comma is kept as a decimal point: "12.5" stays "12.5".
                if (counter == 1 && string.IsNullOrEmpty(output))
                {
                    output = val;
                }
            }
            else
            {
                output = val;
            }

            // Parsing is invariant, so the normalised text must use '.' as the decimal mark; input
            // left unparseable throws FormatException.
            return double.Parse(output, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Provider related stuff

        /// <summary>
        /// Retrieves the ODBC, OLEDB, OleDB and SQL Factory Providers to populate the 
        /// Drop-Down List in the UI. OLEDB is the default.
        /// </summary>
        /// <returns>List of available DataProviders</returns>
        internal static List<ListItem> GetFacoryProviders()
        {
            // Providers come from the machine's registered factory list, so the drop-down differs
            // per server.
            var factoryClasses = DbProviderFactories.GetFactoryClasses();
            var providers = (from row in
                                 (from DataRow row in factoryClasses.Rows
                                  where !Constants.Layer2ProviderNotForBdlc.Contains(
                                        row[Constants.DATAPROVIDER_COLUMNNAME_INVARIANTNAME].ToString())
                                  select row)
                                    .Select(row =>
                                    new
                                    {
                                        // System.Data.OleDb is preselected; if it is not
                                        // registered, no item is marked selected.
                                        row,
                                        isDefault = row[Constants.DATAPROVIDER_COLUMNNAME_INVARIANTNAME].ToString()
                                            .Equals("System.Data.OleDb", 
                                                StringComparison.InvariantCultureIgnoreCase)
                                    })
                             select new ListItem(
                                    row.row[Constants.DATAPROVIDER_COLUMNNAME_DESCRIPTION].ToString(),
                                    row.row[Constants.DATAPROVIDER_COLUMNNAME_INVARIANTNAME].ToString(), true)
                             { Selected = row.isDefault })
                             .ToList();

            var sharePointProvider = new ListItem()
                {
                Text = Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_NAME, 
                Value = Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_VALUE
                };
            // The list provider is not a registered DbProviderFactory and is always appended last.
            providers.Add(sharePointProvider);

            return providers;
        }

        /// <summary>
        /// Collects the descriptions of all installed Syrilix Factory Providers.
        /// </summary>
        /// <returns>The lower case descriptions of the installed Syrilix providers.</returns>
        internal static List<string> GetInstalledLayer2Providers()
        {
            var factoryClasses = DbProviderFactories.GetFactoryClasses();
            var foundProviders = new List<string>();
            foreach (DataRow row in factoryClasses.Rows)
            {
                // The prefix test is case-insensitive; descriptions are lower-cased so
                // CheckForLayer2Providers can compare them case-insensitively.
                if (row[Constants.DATAPROVIDER_COLUMNNAME_INVARIANTNAME].ToString()
                    .StartsWith("syrilix.", StringComparison.CurrentCultureIgnoreCase))
                {
                    foundProviders.Add(row[Constants.DATAPROVIDER_COLUMNNAME_DESCRIPTION].ToString().ToLower());
                }
            }
            return foundProviders;
        }

        /// <summary>
        /// Searches for missing Syrilix Providers for Microsoft connectors to external data sources.
        /// </summary>
        /// <returns>String with warnings for each missing Provider.</returns>
        internal static string CheckForLayer2Providers()
        {
            var foundProviders = GetInstalledLayer2Providers();
            var missingProviders = string.Empty;
            foreach (var layer2Provider in Constants.Layer2Provider)
            {
                // A provider counts as installed only when its description matches exactly,
                // ignoring case.
                if (!foundProviders.Contains(layer2Provider.ToLower()))
                {
                    missingProviders += string.Format(
                        GetResource(Constants.RESOURCE_MESSAGE_MissingProviderDetail), 
                        layer2Provider);
                }
            }

            // The outer message is added only if at least one provider is missing; an empty string
            // means all are installed.
            if (!string.IsNullOrEmpty(missingProviders))
                missingProviders = string.Format(
                    GetResource(Constants.RESOURCE_MESSAGE_MissingProviderMain), 
                    missingProviders, 
                    Environment.MachineName);
            
            return missingProviders;
        }

        /// <summary>
        /// Gets the localized "Connection String Help" for a configured provider item.
        /// This is intentionally data-driven via a provider helptext resource key lookup.
        /// </summary>
        /// <param name="providerKey">Provider item key, e.g. "SharePointListProvider"</param>
        /// <returns>Localized help text for the given provider.</returns>
        internal static string GetProviderHelptext(string providerKey)
        {
            string resourceKey;
            // Keys are looked up in lower case, so the dictionary's keys are expected in lower
            // case; unknown or empty keys fall back to the generic help text.
            if (string.IsNullOrEmpty(providerKey)
                || !Constants.ProviderHelptextResources.TryGetValue(providerKey.ToLowerInvariant(), out resourceKey))
            {
                resourceKey = Constants.RESOURCE_PROVIDER_HELPTEXT_FALLBACK;
            }

            return Helpers.GetResource(resourceKey);
        }
        #endregion

        #region Methods for SharePoint Specific Logic

        /// <summary>
        /// This is a fix for SharePoint list items, the method checks if the current list contains a EndDate field
        /// and is of content type calendar. If so it will then return true to indicate that end date handling 
        /// will be done correctly. Else false
        /// </summary>
        /// <param name="list">The list to be checked whether it needs end date handling</param>
        /// <returns>Boolean true or false to indicate that list needs end date handling or not</returns>
        internal static bool CheckIfListNeedsEndDateHandling(SPList list)
        {
            // The list's default content type must derive from Event; the two date fields are then
            // both required.
            if (list.ContentTypes.BestMatch(SPBuiltInContentTypeId.Document)
                    .IsChildOf(SPBuiltInContentTypeId.Event))
            {
                return list.Fields.ContainsFieldWithStaticName("EndDate") && 
                    list.Fields.ContainsFieldWithStaticName("EventDate");
            }

            return false;
        }

        /// <summary>
        /// Associates primary key columns to data table.
        /// </summary>
        /// <param name="table">The table containing the single primary keys (most possibly pre-transformed).</param>
        /// <param name="mapping">Used mapping between the database and SharePoint.</param>
        internal static void AssociatePrimaryKeyColumnToDataTable(DataTable table, Mapping mapping)
        {
            string[] primaryKeys = mapping.ExternalPrimaryKeys.ToArray();

            try
            {
                // A key name not in the table gives a null column, and assigning it as primary key
                // throws, landing in the general catch.
                DataColumn[] primaryKeyColumns = new DataColumn[primaryKeys.Length];

                for (int i = 0; i < primaryKeys.Length; i++)
                {
                    primaryKeyColumns[i] = table.Columns[primaryKeys[i]];
                }

                // Key comparisons become case-sensitive so "ABC" and "abc" stay distinct rows;
                // setting PrimaryKey throws if existing rows already have duplicate keys.
                table.CaseSensitive = true;
                table.PrimaryKey = primaryKeyColumns;

            }
            catch (ConstraintException pke)
            {
                Logger.LogError(LogCategory.Internal, "ConstraintException in Helper.AssociatePrimaryKey " + Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(pke), pke);
                throw new Exception(GetResource("ufm_006"), pke);
            }
            catch (DataException de)
            {
                Logger.LogError(LogCategory.Internal, string.Format("DataException in Helper.AssociatePrimaryKey: {0}{1}Installed CLR Version: {2}", Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(de), Environment.NewLine, Environment.Version), de);
                throw new Exception(GetResource("ufm_006.1"), de);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Error in Helper.AssociatePrimaryKey " + Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(ex), ex);
                throw new Exception(GetResource("ufm_006"), ex);
            }
        }

        /// <summary>
        /// Adds a title column and sets it value to the concatenated primary key value, if the table not already 
        /// contains a title column.
        /// </summary>
        /// <param name="table">The table containing the single primary keys (most possibly pre-transformed).</param>
        /// <param name="mapping">Mapping of the external table to the destination list's.</param>
        internal static void AddTitleColumnForPrimaryKeys(DataTable table, Mapping mapping)
        {
            //check if the data schema already contains a title column, if so we don't add another one
            if (table.Columns.Contains(Constants.FIELD_TITLE)) return;
            
            string[] primaryKeys = mapping.ExternalPrimaryKeys.ToArray();

            //we only add the title field if we have a defined external primary key (otherwise it would be overwritten each time!)
            if (primaryKeys.Length == 0) return;

            //create and initialize title column
            DataColumn titleColumn = table.Columns.Add(Constants.FIELD_TITLE, typeof(string));
            // The generated Title column is added to the external mapping so it is treated like a
            // real source column.
            mapping.ExternalItems.Add(new MappingItem(titleColumn, null));
            //set column title value
            foreach (DataRow row in table.Rows)
            {
                SetTitleFieldPrimaryKeyValue(row, primaryKeys);
            }
        }
        
        /// <summary>
        /// Sets the title value of the given row to the concatenated primary key values.
        /// </summary>
        /// <param name="row">The table row data that should be used to retrieve the colum values</param>
        /// <param name="primaryKeys">The primary keys that should be used for each view row.</param>
        private static void SetTitleFieldPrimaryKeyValue(DataRow row, string[] primaryKeys)
        {
            //combine primary keys to one string
            string titleValue = string.Empty;
            for (int i = 0; i < primaryKeys.Length; i++)
            {
                object primaryKeyValue = row[primaryKeys[i]];

                // A DBNull value is not null here and still adds an empty segment, e.g. keys (5,
                // DBNull) give "5;".
                if (primaryKeyValue != null)
                {
                    titleValue += primaryKeyValue.ToString();
                    titleValue += ";";
                }
            }

            //trim last ';'
            titleValue = titleValue.Trim(';');

            row[Constants.FIELD_TITLE] = titleValue;
        }


        /// <summary>
        /// Gets primary key values from a SPListItem object by using the given primary
        /// key column names (most possibly in SharePoint InternalName, Title or BDLC GUID format)
        /// </summary>
        /// <param name="listItem">The item to get the keys from</param>
        /// <param name="mapping">The mapping between BDLC and the external list</param>
        /// <param name="traceSeverity">The trace severity that should be used during logging</param>
        /// <returns>An array with the column values of the primary key columns</returns>
        internal static object[] GetPrimaryKeyValuesFromSharePoint(SPListItem listItem, Mapping mapping, TraceSeverity traceSeverity)
        {
            List<object> primaryKeyValues = new List<object>();

            //get the key values for each listed primarykeyname
            foreach (var primaryKeyName in mapping.ExternalPrimaryKeys)
            {
                RetrievePrimaryKeyValueFromItem(listItem, mapping, traceSeverity, primaryKeyValues, primaryKeyName);
            }

            return primaryKeyValues.ToArray();
        }

        /// <summary>
        /// Gets primary key values from a SPListItem object by using the given primary
        /// key column names (most possibly in SharePoint InternalName, Title or BDLC GUID format) and
        /// tries to update the Database later because might not exist on DB.
        /// </summary>
        /// <param name="listItem">The item to get the keys from</param>
        /// <param name="mapping">The mapping between BDLC and the external list</param>
        /// <param name="traceSeverity">The trace severity that should be used during logging</param>
        /// <returns>An array with the column values of the primary key columns</returns>
        internal static object[] TryGetPrimaryKeyValuesFromSharePoint(SPListItem listItem, Mapping mapping, TraceSeverity traceSeverity)
        {
            List<object> primaryKeyValues = new List<object>();
            bool foundGuid = false;
            //get the key values for each listed primarykeyname
            foreach (var primaryKeyName in mapping.ExternalPrimaryKeys)
            {
                TryRetrievePrimaryKeyValueFromItem(listItem, mapping, traceSeverity, primaryKeyValues, primaryKeyName);
                if (primaryKeyName.Equals(Constants.FIELD_BDLC_GUID, StringComparison.InvariantCultureIgnoreCase))
                    foundGuid = true;
            }

            // When the GUID is among the keys and no value was found the item has no stored key
            // yet, so null is returned; without the GUID, no values is an error.
            if (!foundGuid && primaryKeyValues.Count == 0)
                throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));

            if (foundGuid && primaryKeyValues.Count == 0)
            {
                return null;
            }

            return primaryKeyValues.ToArray();
        }

        /// <summary>
        /// Try If Is PrimaryKey Value. Is not possible for Guid at this pointin Time.
        /// </summary>
        /// <param name="listItem">The item to get the keys from</param>
        /// <param name="mapping">The mapping between BDLC and the external list</param>
        /// <param name="traceSeverity">The trace severity that should be used during logging</param>
        /// <param name="primaryKeyValues">The primary keys that should be used for each view row.</param>
        /// <param name="primaryKeyName">The primary key column names (most possibly in SharePoint 
        /// InternalName, Title or BDLC GUID format.</param>
        private static void TryRetrievePrimaryKeyValueFromItem(SPListItem listItem, Mapping mapping, TraceSeverity traceSeverity, List<object> primaryKeyValues, string primaryKeyName)
        {
            
                MappingItem externalItem =
                    mapping.ExternalItems.FirstOrDefault(o => primaryKeyName.Equals(o.Name, StringComparison.InvariantCultureIgnoreCase));
                // A key missing from either mapping side always throws; only a missing or
                // unreadable item value is tolerated.
                if (externalItem == null)
                    throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));


                // get the matching internal item
                MappingItem internalItem = mapping.InternalItems.FirstOrDefault(o => externalItem.MappedOrInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));

                if (internalItem == null)
                    throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));

                //try to get the primary key column from the sharepoint list
                try
                {
                    // A missing or unreadable value skips this key, so the returned array can be
                    // shorter than the key list.
                    if (listItem[internalItem.MappedOrInternalName] == null)
                        return;
                }
                catch (Exception)
                {
                    return;
                }
                //add the concrete value
                Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetPrimaryKeyValuesFromSharePoint(): Adding PrimaryKey columnname {0} and value {1}", externalItem.DisplayName, listItem[internalItem.MappedOrInternalName]), traceSeverity);
                object val = listItem[internalItem.MappedOrInternalName];

                // Only the BDLC GUID column typed as Guid is converted; an unparsable value stays
                // as it was.
                if (externalItem.MappedOrInternalName.Equals(Constants.FIELD_BDLC_GUID, StringComparison.InvariantCultureIgnoreCase) && externalItem.Datatype == typeof(Guid))
                {
                    Guid guid;
                    if (Guid.TryParse(val.ToString(), out guid))
                        val = guid;
                    Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetPrimaryKeyValuesFromSharePoint(): Casting PrimaryKey to Guid (columnname {0} and value {1})", externalItem.DisplayName, val), traceSeverity);
                }
                primaryKeyValues.Add(val);
           
        }

        /// <summary>
        /// Gets the modified part of the given primary key names and returns them as a string.
        /// </summary>
        /// <param name="listItem">The list item containing the primary key values</param>
        /// <param name="mapping">The mapping holding the primary key names</param>
        /// <param name="eventDataCollection">The event data collection of the current event.</param>
        /// <param name="changedValues">The changed values that were set before</param>
        /// <param name="traceSeverity">The trace severity that should be used during logging</param>
        /// <returns>A string containing all the primary key values devided by a semicolon</returns>
        internal static string GetModifiedPrimaryKeyValues(
            SPListItem listItem,
            Mapping mapping,
            SPItemEventDataCollection eventDataCollection,
            Hashtable changedValues,
            TraceSeverity traceSeverity)
        {
            List<object> primaryKeyValues = new List<object>();
            bool changedPrimaryKey = false;

            //get the key values for each listed primarykeyname
            foreach (var primaryKeyName in mapping.ExternalPrimaryKeys)
            {
                // Changed keys take the new value, unchanged ones the stored item value, so the
                // result is the key after the update.
                if (!changedValues.ContainsKey(primaryKeyName))
                {
                    //retrieve the key value from the old item (because the key column wasn't modified this time)
                    RetrievePrimaryKeyValueFromItem(listItem, mapping, traceSeverity, primaryKeyValues, primaryKeyName);
                }
                else
                {
                    //use the new modified value
                    changedPrimaryKey = true;
                    primaryKeyValues.Add(changedValues[primaryKeyName]);
                }
            }

            //concatenate the keys to one uniques string
            string concatenatedPrimaryKeyValue = string.Empty;
            foreach (var primaryKeyValue in primaryKeyValues)
            {
                concatenatedPrimaryKeyValue += string.Format("{0};", primaryKeyValue.ToString());
            }

            //only return the combined key value if a primary key value was changed
            return changedPrimaryKey ? concatenatedPrimaryKeyValue.Trim(';') : string.Empty;
        }

        /// <summary>
        /// Retrieves based on the given primary key name the primary key value of the given item.
        /// </summary>
        /// <param name="listItem">The item to get the keys from</param>
        /// <param name="mapping">The mapping between BDLC and the external list</param>
        /// <param name="traceSeverity">The trace severity that should be used during logging</param>
        /// <param name="primaryKeyValues">The primary keys that should be used for each view row.</param>
        /// <param name="primaryKeyName">The primary key column names (most possibly in SharePoint 
        /// InternalName, Title or BDLC GUID format.</param>
        private static void RetrievePrimaryKeyValueFromItem(SPListItem listItem, Mapping mapping, TraceSeverity traceSeverity, List<object> primaryKeyValues, string primaryKeyName)
        {
            MappingItem externalItem =
                mapping.ExternalItems.FirstOrDefault(o => primaryKeyName.Equals(o.Name, StringComparison.InvariantCultureIgnoreCase));
            if (externalItem == null)
                throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));

            // get the matching internal item
            MappingItem internalItem = mapping.InternalItems.FirstOrDefault(o => externalItem.MappedOrInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));

            if (internalItem == null)
                throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));
            //try to get the primary key column from the sharepoint list
            try
            {
                // Unlike the Try variant, a missing value always throws.
                if (listItem[internalItem.MappedOrInternalName] == null)
                    throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));
            }
            catch (Exception)
            {
                throw new SPException(GetResource(Constants.RESOURCE_ERROR_PRIMARY_KEY_DOESNT_EXIST, listItem.Web.Language));
            }
            //add the concrete value
            Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetPrimaryKeyValuesFromSharePoint(): Adding PrimaryKey columnname {0} and value {1}", externalItem.DisplayName, listItem[internalItem.MappedOrInternalName]), traceSeverity);
            object val = listItem[internalItem.MappedOrInternalName];

            if (externalItem.MappedOrInternalName.Equals(Constants.FIELD_BDLC_GUID, StringComparison.InvariantCultureIgnoreCase) && externalItem.Datatype == typeof(Guid))
            {
                Guid guid;
                if (Guid.TryParse(val.ToString(), out guid))
                    val = guid;
                Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetPrimaryKeyValuesFromSharePoint(): Casting PrimaryKey to Guid (columnname {0} and value {1})", externalItem.DisplayName, val), traceSeverity);
            }
            primaryKeyValues.Add(val);
        }

        /// <summary>
        /// Builds a BDLC column definition list out of a given DataColumnCollection instance.
        /// </summary>
        /// <param name="mapping">The mapping to use</param>
        /// <param name="list">The associated SharePoint list for the view</param>
        /// <param name="dbDataColumns">The DataColumnCollection with columns information.</param>
        /// <param name="traceSeverity">The trace category to use</param>
        /// <returns>A list of columns appropriate within the BDLC database.</returns>
        internal static List<Syrilix.SharePoint.UI.Administration.Lists.Batch.BdlcColumn> GetColumns(Mapping mapping, SPList list, DataColumnCollection dbDataColumns, TraceSeverity traceSeverity)
        {
            Logger.LogMessage(LogCategory.Debug, "Helpers.GetColumns()...", traceSeverity);

            var outputColumnCollection = new List<Syrilix.SharePoint.UI.Administration.Lists.Batch.BdlcColumn>();

            foreach (DataColumn dbDataColumn in dbDataColumns)
            {
                // get the matching column by external name
                var externalItem =
                    mapping.ExternalItems.FirstOrDefault(o => dbDataColumn.ColumnName.Equals(o.Name));
                // Columns absent from the mapping, ignored, without a list field, of type Error or
                // internal to SharePoint are left out.
                if (externalItem == null)
                    continue;

                // check if we hide the related column within our mapping table
                if (externalItem.Ignore)
                {
                    continue;
                }

                // get the matching SharePoint column (not mapping!)
                var spField = FieldName.GetSpFieldCaseInsensitive(list, externalItem.MappedOrInternalName);

                if (spField == null)
                {
                    continue;
                }

                //do not import error fields into select for create/modify statements.
                
                if (spField.Type == SPFieldType.Error)
                {
                    continue;
                }

                // do not import internal fields
                
                if (FieldName.IsInternalSharePointField(spField))
                {
                    continue;
                }

                Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetColumns(): Adding Column <{0}> of type <{1}> and displayname <{2}>, corresponding external name <{3}>", spField.InternalName, spField.TypeAsString, spField.Title, dbDataColumn.ColumnName), traceSeverity);
                var newColumnProperties = new Syrilix.SharePoint.UI.Administration.Lists.Batch.BdlcColumn(dbDataColumn, spField);
                
                outputColumnCollection.Add(newColumnProperties);
            }

            return outputColumnCollection;
        }
        #endregion

        #region Write Back Related Logic

        /// <summary>
        /// Builds the text of the email containing information about why the write process failed
        /// </summary>
        /// <param name="web">The web used to resolve the web link placeholder</param>
        /// <param name="item">The current configuration list item</param>
        /// <param name="error">The error that was occured during the process</param>
        /// <returns>The email text with all placeholders replaced</returns>
        internal static string BuildEmailText(
            BdlcConfigurationListItem item,
            string error,
            SPWeb web)
        {
            //get error text
            var emailBody = string.IsNullOrEmpty(item.EmailBody) ? Helpers.GetResource(Constants.RESOURCE_ERROR_EMAILBODY) : item.EmailBody;

            //replace placeholders                
            string resultText = emailBody.Replace(Constants.PLACEHOLDER_ERROR_LISTNAME, item.LinkToList.Description);
            // The list URL is wrapped in double quotes, as is the web URL below.
            resultText = resultText.Replace(Constants.PLACEHOLDER_ERROR_LISTLINK, string.Format("\"{0}\"", item.LinkToList.Url));
            // The web is opened only when the placeholder is present, avoiding an extra web lookup
            // per mail.
            if (resultText.Contains(Constants.PLACEHOLDER_ERROR_WEBLINK))
                resultText = resultText.Replace(Constants.PLACEHOLDER_ERROR_WEBLINK, GetWebUrlFromId(item.WebId, web));
            resultText = resultText.Replace(Constants.PLACEHOLDER_ERROR_MESSAGE, error);
            return resultText;
        }

        private static string GetWebUrlFromId(String webId, SPWeb web)
        {
            string url;
            try
            {
                // A malformed web ID or missing web gives the fixed error text instead of failing
                // the mail.
                url = string.Format("\"{0}\"", web.Site.OpenWeb(new Guid(webId)).Url);
            }
            catch(Exception ex)
            {
                Logger.LogError(LogCategory.Internal,"Unable to receive ServerRelativeUrl of the given web, proceed without it.", ex);
                url = "<Error: No WebURL found!>";
            }
            return url;
        }

        /// <summary>
        /// Builds the subject of the email containing information about why the write process failed
        /// </summary>
        /// <param name="item">The current configuration list item</param>
        /// <returns>The email subject with the list name placeholder replaced</returns>
        internal static string BuildEmailSubject(
            BdlcConfigurationListItem item)
        {
            //get email subject
            var emailSubject = string.IsNullOrEmpty(item.EmailSubject) ? Helpers.GetResource(Constants.RESOURCE_ERROR_EMAILSUBJECT) : item.EmailSubject;

            //replace placeholders                
            string resultText = emailSubject.Replace(Constants.PLACEHOLDER_ERROR_LISTNAME, item.LinkToList.Description);
            
            return resultText;
        }

        /// <summary>
        /// Tries to send an email containing information about why the write process failed
        /// </summary>
        /// <param name="web">The web containing the BDLC configuration list to use</param>
        /// <param name="item">The current configuration list item</param>
        /// <param name="error">The error that was occured during the process</param>
        /// <returns>Returns true if the email was sent successfully, else false</returns>
        internal static bool SendEmail(SPWeb web, BdlcConfigurationListItem item, string error)
        {
            try
            {
                //only send the email if we have a rule configured
                if (string.IsNullOrEmpty(item.EmailAddress) || item.MaxEmailsPerError <= item.EmailsPerErrorCounter)
                    return false;

                //get email subject
                var emailSubject = BuildEmailSubject(item);
                var emailText = BuildEmailText(item, error, web);

                // The mail is sent as HTML-encoded text; failures are logged and reported as
                // false, never thrown.
                var sendResult = SPUtility.SendEmail(web, true, true, item.EmailAddress, emailSubject, emailText);
                Logger.LogMessage(LogCategory.Internal, !sendResult ? "Unable to send error notification" : "Error notification sent");

                return sendResult;
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Internal, "Unable to send error notification through SharePoint email service.", TraceSeverity.Unexpected, ex);
                return false;
            }
        }

        
        #endregion

        #region Events (business flow For sync) Related Logic

        /// <summary>
        /// This method checks if the current request is a "regular" SharePoint user interface request or a request
        /// from the BDLC user interface.
        /// </summary>
        /// <param name="context">Http-Request-Context</param>
        /// <param name="web">Current web</param>
        /// <returns>Boolean value, that indicates wether processing method should continue or not</returns>
        internal static bool ContainsBdlcPagesInHttpContext(HttpContext context, SPWeb web)
        {
            if (context != null)
            {
                string path = context.Request.Url.ToString();
                Logger.LogMessage(LogCategory.WriteBack, string.Format("HttpContext Path: {0}", path), TraceSeverity.Verbose);
               
                List<string> customUrls = ReadRegisteredCustomBdlcPages(web);
                // Each registered URL is matched as a case-insensitive substring of the full
                // request URL, so a short entry matches many pages.
                bool containsCustomPages = customUrls.Any(url => path.ToLower().Contains(url.ToLower()));

                return (path.ToLower().Contains("bdlcupdate.aspx") || path.ToLower().Contains("businessdatalistconnector.aspx")) || containsCustomPages;
            }
            // Without an HTTP context (timer job, code-driven update) the request counts as a
            // connector request, so the caller's processing continues.
            return true; //Case when Http- Context is null 
        }

        /// <summary>
        /// Checks if changed properties contain a primary key value.
        /// </summary>
        /// <param name="afterproperties">Update properties.</param>
        /// <param name="item">SharePoint item.</param>
        /// <param name="synchronisationType">Is Add (0) or Edit (1).</param>
        /// <param name="primaryKeys">All primary keys as an array.</param>
        /// <returns>True or False for containing a primary key value.</returns>
        internal static bool ChangedPropertiesContainPrimaryKey(
            SPItemEventDataCollection afterproperties,
            SPListItem item,
            SynchronisationType synchronisationType,
            string[] primaryKeys,
            HttpContext httpContext)
        {
            bool containsPrimaryKey = false;
            // Only updates can change an existing key; adds return false without inspecting any
            // field.
            if (synchronisationType != SynchronisationType.Update)
                return false;

            //iterate thru all primary keys
            foreach (string primaryKey in primaryKeys)
            {
                try
                {
                    string internalFieldName = FieldName.GetEncodedName(item.ParentList, primaryKey);
                    var spField = FieldName.GetSpFieldCaseInsensitive(item, internalFieldName);

                    // DateTime fields compare as dates; every other key type is compared through
                    // its string form.
                    Type sourceColumnType = spField.Type == SPFieldType.DateTime ? typeof(DateTime) : typeof(string);

                    object hashed = afterproperties[spField.InternalName];
                    object commonLookupString = GetCommonLookupStringFromHashedId(
                        hashed, item, spField, sourceColumnType, httpContext, afterproperties);
                    var bdlcField = BDLCField.Create(sourceColumnType, commonLookupString, item.Web, spField);

                    //compare SP-Item-Value and Value in after-properties.
                    if (!(bdlcField.IsEqualTo(spField, item)) && commonLookupString != null)
                    {
                        containsPrimaryKey = true;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in Helpers.ChangedPropertiesContainPrimaryKey " + Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(ex), ex);
                }
            }

            return containsPrimaryKey;
        }

        /// <summary>
        /// Get changed properties as hashtable (with primary keys).
        /// </summary>
        /// <param name="mapping">The field mapping.</param>
        /// <param name="item">The SPListItem.</param>
        /// <param name="afterproperties">Update properties.</param>
        /// <param name="traceSeverity">Trace severity.</param>
        /// <param name="synchronisationType">Is Add (0) or Edit (1).</param>
        /// <returns>Changed Hashtable.</returns>
        internal static Hashtable GetChangedProperties(
            Mapping mapping,
            SPListItem item,
            SPItemEventDataCollection afterproperties,
            TraceSeverity traceSeverity,
            SynchronisationType synchronisationType,
            HttpContext httpContext)
        {
            var changed = new Hashtable();

            var matchingItems = mapping.GetMatchingItems();

            foreach (MappingItem o in matchingItems)
            {
                if (o.Ignore)
                {
                    continue;
                }

                try
                {
                    object value = afterproperties[o.MappedOrInternalName];

                    // Created is forced only on add, Modified on every write; both become the
                    // server's local time, not the submitted value.
                    if (o.MappedOrInternalName.Equals("Created") && synchronisationType == SynchronisationType.Add
                        || o.MappedOrInternalName.Equals("Modified"))
                    {
                        value = DateTime.Now;
                    }
                    else if (o.MappedOrInternalName.Equals("Author") && synchronisationType == SynchronisationType.Add
                        || o.MappedOrInternalName.Equals("Editor"))
                    {
                        try
                        {
                            value = item.Web.CurrentUser.ToString();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (value == null)
                    {
                        Logger.LogMessage(LogCategory.WriteBack, string.Format("Helpers.GetChangedProperties: Value is null for column {0}.", o.DisplayName), traceSeverity);
                        continue;
                    }

                    // An empty string is normalised as a string regardless of the mapped type, so
                    // converting an empty input to e.g. a date or number is avoided.
                    Type sourceColumnType = value is String && (String)value == String.Empty ? typeof(string) : o.Datatype;
                    var spField = FieldName.GetSpFieldCaseInsensitive(item, o.MappedOrInternalName);

                    value = GetCommonLookupStringFromHashedId(value, item, spField, sourceColumnType, httpContext, afterproperties);

                    var bdlcField = BDLCField.Create(sourceColumnType, value, item.Web, spField);

                    //if value is equal, so don't add - except user fields, they need to be updated every time
                    if (bdlcField.IsEqualTo(spField, item) &&
                        !o.MappedOrInternalName.Equals("Author") &&
                        !o.MappedOrInternalName.Equals("Editor"))
                    {
                        Logger.LogMessage(LogCategory.WriteBack, string.Format("Helpers.GetChangedProperties: Value is EQUAL for column {0}: Old value is <{1}>, new value is <{2}>", o.MappedOrInternalName, item[spField.Id], bdlcField), traceSeverity);
                        continue;
                    }

                    Logger.LogMessage(LogCategory.WriteBack, string.Format("Helpers.GetChangedProperties: Value is CHANGED for column {0}: Old value is <{1}>, new value is <{2}>", o.MappedOrInternalName, item[spField.Id], bdlcField), traceSeverity);

                    //write value out because it has changed.
                    if (bdlcField is BDLCDateTime)
                        changed.Add(o.MappedOrInternalName, ((BDLCDateTime)bdlcField).PropertyValue);
                    else
                        changed.Add(o.MappedOrInternalName, bdlcField.ToString());
                }
                catch (FieldMappingException ex)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in Helpers.GetChangedProperties FieldMappingException:" + Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(ex), ex);
                }
                catch (Exception ex)
                {
                    Logger.LogError(LogCategory.WriteBack, "Error in Helpers.GetChangedProperties " + Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(ex), ex);
                }
            }

            Logger.LogMessage(LogCategory.WriteBack, string.Format("Helpers.GetChangedProperties: Number of changed values found:  <{0}>.", changed.Count), traceSeverity);

            return changed;
        }

        /// <summary>
        /// Get Event Item UTC behavior for edit item in calendar list or edit in form server page from calendar list.
        /// If the item is an appointment, the EventDate and EndDate fields will appear in CAML Request.
        /// </summary>
        /// <param name="afterproperties">Properties after modification.</param>
        /// <param name="item">Current item.</param>
        /// <param name="spField">Current field.</param>
        /// <param name="httpContext">Request context.</param>
        /// <returns>True or False.</returns>
        private static bool IsValidUtc(SPItemEventDataCollection afterproperties, SPListItem item, SPField spField, HttpContext httpContext)
        {
            var eventItem = false;
            var validUtcTimezoneValue = true;

            if (spField.Type.Equals(SPFieldType.DateTime)
                && (item.ContentTypeId.IsChildOf(SPBuiltInContentTypeId.Event) || item.ContentTypeId.Equals(SPBuiltInContentTypeId.Event) || item.ParentList.ContentTypes.BestMatch(SPBuiltInContentTypeId.Document).IsChildOf(SPBuiltInContentTypeId.Event)))
            {
                // The "MetaInfo#" keys are taken here to mark a calendar form post; the flag is
                // then cleared again for all-day events.
                eventItem = afterproperties.Cast<DictionaryEntry>().Any(
                    dictionaryEntry =>
                    dictionaryEntry.Key.ToString().StartsWith(
                        "MetaInfo#", StringComparison.InvariantCultureIgnoreCase));

                if (eventItem)
                {
                    // fAllDayEvent is read as an integer string ("0"/"1"); a missing value gives 0
                    // and so is treated as not all-day.
                    eventItem = !Convert.ToBoolean(Convert.ToInt32(afterproperties["fAllDayEvent"] as string));
                }

                // For timed calendar events the value is not treated as valid UTC, so the trailing
                // "Z" is stripped later.
                validUtcTimezoneValue = !eventItem;
            }

            // This second test overrides the first: any date field outside a client.svc request,
            // or on formserver.aspx, or without context, is treated as not valid UTC.
            if (spField.Type.Equals(SPFieldType.DateTime) && (httpContext == null || httpContext.Request.Path.ToLower().Contains("formserver.aspx")
                                                            || !httpContext.Request.AppRelativeCurrentExecutionFilePath.ToLower().Contains("client.svc"))
                                                          )
            {
                validUtcTimezoneValue = false;
            }

            return validUtcTimezoneValue;
        }


        /// <summary>
        /// Gets Common-Look-Up-String from Value.
        /// </summary>
        /// <param name="hashValue">Hash value.</param>
        /// <param name="item">Current item.</param>
        /// <param name="spField">Related field.</param>
        /// <param name="sourceColumnType">Column Data Type.</param>
        /// <param name="httpContext">Request Context.</param>
        /// <param name="afterproperties">Update Properties.</param>
        /// <returns>The normalized value.</returns>
        internal static object GetCommonLookupStringFromHashedId(object hashValue, SPListItem item, SPField spField, Type sourceColumnType, HttpContext httpContext, SPItemEventDataCollection afterproperties)
        {
            // Integer types pass through unchanged; only other types go through percent, date,
            // user and lookup normalisation.
            switch (sourceColumnType.Name)
            {
                case "Int":
                case "Int16":
                case "Int32":
                case "UInt":
                case "UInt16":
                case "UInt32":
                    return hashValue;
                default:
                    try
                    {
                        // Percentage number fields are converted with the web's locale, so "50" in
                        // a percent field becomes its decimal form.
                        if (spField.Type == SPFieldType.Number && ((SPFieldNumber)spField).ShowAsPercentage)
                        {
                            return PercentValue.GetDecimalPercent(hashValue.ToString(), item.Web.Locale);
                        }
                        if (spField.Type.Equals(SPFieldType.DateTime))
                        {
                            bool validUtc = IsValidUtc(afterproperties, item, spField, httpContext);

                            var dateString = hashValue.ToString();

                            // Valid UTC values and empty dates stay as submitted; otherwise "Z" is
                            // removed so the time is read as local, e.g. "2010-01-01T10:00:00Z"
                            // becomes "2010-01-01T10:00:00".
                            if (string.IsNullOrEmpty(dateString) || validUtc)
                                return hashValue;
                            return dateString.Replace("Z", string.Empty);
                        }
                        if (spField.Type.Equals(SPFieldType.User) && !((SPFieldUser)spField).AllowMultipleValues)
                        {
                            int userId;

                            // A plain numeric value is treated as a site user ID and rebuilt as
                            // "ID;#login"; any other text is parsed as a user value and resolved
                            // with EnsureUser.
                            if (int.TryParse(hashValue.ToString(), out userId))
                            {
                                var user = item.Web.SiteUsers.GetByID(userId);
                                hashValue = new SPFieldUserValue(item.Web, user.ID, user.LoginName).ToString();
                            Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetCommonLookupStringFromHashedId Parsed HashValue: <{0}>", hashValue), TraceSeverity.Verbose);
                            }
                            else
                            {
                                var userValue = new SPFieldUserValue(item.Web, hashValue.ToString());

                                // EnsureUser can add the user to the site, so normalising a value
                                // may create a site user as a side effect.
                                var user = item.Web.EnsureUser(userValue.LookupValue);
                                hashValue = new SPFieldUserValue(item.Web, user.ID, user.LoginName).ToString();
                                Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetCommonLookupStringFromHashedId Parsed User HashValue: <{0}>", hashValue), TraceSeverity.Verbose);
                                Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetCommonLookupStringFromHashedId Corrected UserId to: <{0}>", user.ID), TraceSeverity.Verbose);
                            }
                        }
                        if (spField.Type.Equals(SPFieldType.User) && ((SPFieldUser)spField).AllowMultipleValues)
                        {
                            // Every user of a multi-user value is resolved again so each entry
                            // carries the ID and login name of this site.
                            var users = new SPFieldUserValueCollection(item.Web, hashValue.ToString());
                            var correctedUsers = new SPFieldUserValueCollection();
                            foreach (var user in users)
                            {
                                var spUser = item.Web.EnsureUser(user.LookupValue);
                                var fieldUserValue = new SPFieldUserValue(item.Web, spUser.ID, spUser.LoginName);
                                correctedUsers.Add(fieldUserValue);
                            }
                            Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetCommonLookupStringFromHashedId Parsed MultiUser HashValue: <{0}>", hashValue), TraceSeverity.Verbose);
                            hashValue = correctedUsers;
                            Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetCommonLookupStringFromHashedId Corrected MultiUserValue to: <{0}>", hashValue), TraceSeverity.Verbose);
                        }
                        if (spField.Type.Equals(SPFieldType.Lookup) && !((SPFieldLookup)spField).AllowMultipleValues)
                        {
                            var lookupFieldGuid = ((SPFieldLookup)spField).LookupWebId;
                            var lookupListGuid = new Guid(((SPFieldLookup)spField).LookupList);
                            string lookupField = ((SPFieldLookup)spField).LookupField;
                            // The lookup list may live in another web of the same site collection;
                            // that web is opened by ID only when it differs from the item's web.
                            SPWeb lookupWeb = item.Web.ID.Equals(lookupFieldGuid) ? item.Web : item.Web.Site.OpenWeb(lookupFieldGuid);
                            try
                            {
                                var lookUpList = lookupWeb.Lists[lookupListGuid];
                                int itemId;
                                // Only a numeric item ID is expanded to "ID;#value" from the lookup
                                // list; text values are returned unchanged.
                                if (int.TryParse(hashValue.ToString(), out itemId))
                                {
                                    var lookUpValue = lookUpList.GetItemById(itemId)[lookupField].ToString();
                                    hashValue = new SPFieldLookupValue(itemId, lookUpValue).ToString();
                                Logger.LogMessage(LogCategory.Debug, string.Format("Helpers.GetCommonLookupStringFromHashedId Parsed HashValue: <{0}>", hashValue), TraceSeverity.Verbose);
                                }
                            }
                            finally
                            {
                                if (!item.Web.ID.Equals(lookupFieldGuid))
                                {
                                    lookupWeb.Dispose();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(LogCategory.WriteBack, "Error in Helpers.GetCommonLookupStringFromHashedId:" + Syrilix.SharePoint.UI.Administration.Lists.Exceptions.ExceptionMessage.GetUserFriendly(ex), ex);
                    }
                    return hashValue;
            }
        }

        /// <summary>
        /// Strip down the div tag if the string starts with 
        /// <div class="externalclass
        /// </summary>
        /// <param name="value">Value to analyze and strip.</param>
        /// <returns>Stripped value.</returns>
        internal static string StripOuterDivTag(string value)
        {
            // Only values beginning exactly with this lower-case prefix are stripped; the test is
            // case-sensitive.
            if (value.StartsWith("<div class=\"externalclass"))
            {
                // Cuts from the last closing div onward, then up to and including the first '>',
                // e.g. <div class="externalclassX">text</div> gives "text".
                value = value.Remove(value.LastIndexOf("</div>", StringComparison.Ordinal));
                value = value.Remove(0, value.IndexOf(">", StringComparison.Ordinal) + 1);
            }
            return value;
        }

        /// <summary>
        /// Compares Html Tags and removes blanks.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted value.</returns>
        internal static string LowerHtmlTagsAndRemoveBlanks(string value)
        {
            var regex = new Regex(@"\<[^\<\>]*\>");
            System.Text.RegularExpressions.MatchCollection matches = regex.Matches(value);
            foreach (System.Text.RegularExpressions.Match m in matches)
            {
                // Tag text is lower-cased everywhere it occurs in the value, not only at this
                // match position.
                value = value.Replace(m.Value, m.Value.ToLower());
                // All spaces in the whole value are removed, including spaces in the text between
                // tags, once per tag found; text with no tags keeps its spaces.
                value = value.Replace(" ", string.Empty);
            }
            return value;
        }

        /// <summary>
        /// Here we simply tell the API to convert the secure string to an unmanaged BSTR, 
        /// extract the clear-text password back from the BSTR as a managed string, 
        /// and finally free the unmanaged BSTR memory.
        /// </summary>
        /// <param name="source">The source value as <see cref="SecureString"/>.</param>
        /// <returns>String result.</returns>
        internal static String GetStringFromSecureString(SecureString source)
        {
            // The BSTR holds the clear text in unmanaged memory; the finally block frees it even
            // when copying to a managed string throws.
            IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(source);
            try
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeBSTR(ptr);
            }
        }
        #endregion

        #region HTTP Context check related code

        internal static void RegisterCustomBdlcPages(SPWeb web, List<String> customWebUrls)
        {
            try
            {
                Hashtable hashTable = web.AllProperties;
                string result = string.Empty;

                // With two or more URLs each gets a trailing '|', e.g. ["a.aspx","b.aspx"] becomes
                // "a.aspx|b.aspx|"; a single URL is stored without a separator, and an empty list
                // stores an empty string.
                if (customWebUrls.Count > 1)
                    result = customWebUrls.Aggregate(result, (current, url) => current + (url + "|"));
                if (customWebUrls.Count == 1)
                    result = customWebUrls[0];

                if (!hashTable.ContainsKey(Constants.RegisterCustomBdlcUrlKey))
                {
                    hashTable.Add(Constants.RegisterCustomBdlcUrlKey, result);
                }
                else
                {
                    string currentUrlValue = hashTable[Constants.RegisterCustomBdlcUrlKey].ToString();
                    // Matching is a case-insensitive substring test, so a new value already
                    // contained in the stored text is treated as registered and nothing is
                    // written.
                    if (currentUrlValue.Equals(result, StringComparison.InvariantCultureIgnoreCase) ||
                        currentUrlValue.ToLower().Contains(result.ToLower()))
                        return;

                    if (!currentUrlValue.ToLower().Contains(result.ToLower()))
                        result = string.Format("{0}|{1}",currentUrlValue, result);

                    hashTable[Constants.RegisterCustomBdlcUrlKey] = result;
                }

                // Unsafe updates are enabled only around web.Update() so the property bag can be
                // saved during a GET or other request without form digest validation.
                web.AllowUnsafeUpdates = true;
                web.Update();
                web.AllowUnsafeUpdates = false;
            }
            catch (Exception ex)
            {
                // Registration failures are logged and swallowed; the caller gets no signal that
                // the page was not stored.
                Logger.LogError(LogCategory.Settings, "Unable to register custom URL into BDLC. ", ex);
            }
        }

        internal static List<String> ReadRegisteredCustomBdlcPages(SPWeb web)
        {
            var customPages = new List<String>();
            try
            {
                // Any failure reading the property bag leaves the list empty, so only the two
                // built-in page names are then recognised.
                Hashtable hashTable = web.AllProperties;
                if (hashTable.ContainsKey(Constants.RegisterCustomBdlcUrlKey) && 
                    hashTable[Constants.RegisterCustomBdlcUrlKey] != null)
                {

                    string urlsValue = hashTable[Constants.RegisterCustomBdlcUrlKey].ToString();
                    // The stored value is '|'-joined; RemoveEmptyEntries drops the trailing empty
                    // entry left by a multi-URL registration ending in '|', so an empty string
                    // never matches every path.
                    string[] urls = urlsValue.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    customPages = urls.ToList();


                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.Settings, "Unable to read registered URL.", ex);
            }
            return customPages;
        }

        #endregion
    }
}
