using System.Data;
using System.Web.UI;
using Syrilix.SharePoint.UI.Administration.Lists;
using Syrilix.SharePoint.UI.Administration.Lists.DataLayer;
using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;
using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
    #region COMMENT
    //core part of mapping and preview
    #endregion
    public partial class Mapping
    {
        #region Primary Key

        /// <summary>
        /// Checks whether the given internal field name is the primary key field of the list.
        /// </summary>
        /// <returns>
        /// true if the field is the primary key field, otherwise false.
        /// </returns>
        public bool IsPrimaryKeyTargetSelected(DataRow row,string internalName)
        {
            if (row == null) return false;

            // The comparison ignores case; row is checked only for null.
            var result = string.Compare(InternalListPrimaryKey, internalName,true) == 0;

            return result;
        }

        /// <summary>
        /// Writes the primary-key flag into every row and returns true if any row targets the
        /// list's primary key field. It returns false without touching the rows when the list, its
        /// root folder or the key name is missing.
        /// </summary>
        public bool SetPrimaryKey(DataTable table)
        {
            bool result = false;
            if (table == null) return result;
            if (InternalList == null) return false;
            if (InternalList.RootFolder == null) return false;
            if (string.IsNullOrEmpty(_primarykey)) return false;

            foreach (DataRow row in table.Rows)
            {
                var internalName = row[Constants.MAPPINGTABLE_COL_INTERNALNAME] as string;

                var columnIsPrimaryKey = IsPrimaryKeyTargetSelected(row, internalName);
                row[Constants.MAPPINGTABLE_COL_ISPRIMARYKEY] = columnIsPrimaryKey;
             
                if (columnIsPrimaryKey)
                    result = true;
            }
            return result;
        }
        #endregion

    }
}
