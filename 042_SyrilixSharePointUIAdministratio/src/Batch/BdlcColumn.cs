/*
 * Pairs a source DataColumn with the SharePoint field it fills, keeping the field's internal name
 * and type alongside.
 */
using System.Data;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.Batch
{
    internal class BdlcColumn
    {
        internal string InternalName;
        internal DataColumn SourceDataColumn;
        internal SPFieldType FieldType;
        internal SPField SharePointField;

        /// <summary>
        /// The field must not be null, because its members are read immediately.
        /// </summary>
        internal BdlcColumn(DataColumn dataColumn, SPField field)
        {
            InternalName = field.InternalName;
            SourceDataColumn = dataColumn;
            FieldType = field.Type;
            SharePointField = field;
        }
    }
}
