using EvdeFen.Sql;
using System;
using System.Linq;

namespace SuiteCrmConnector
{
    // Metadata of one column of a module
    internal class ColumnDefinition
    {
        // The name of the column
        internal string ColumnName;
        // The field name in the API
        internal string TrueName;
        // Column Datatype
        internal string DataType;
        // The field type as returned by the API
        internal string ApiType;
        // Foreign
        internal string ReferenceTarget;
        internal bool IsCustom;
        internal string Size = "";

        /// <summary>
        /// The default is full access; SetSupportedOperations only narrows it.
        /// </summary>
        static readonly string AllOperations = "SELECT,INSERT,UPDATE";
        protected internal static readonly string InsertOperations = "SELECT,INSERT";
        // Operations the column supports
        internal string SupportedOperations = AllOperations;

        public bool IsKey()
        {
            // Only the field named id counts as a key, so _id reference fields are not keys.
            bool and_so = StringUtil.lp(TrueName, "id");
            return and_so;
        }

        // Sets the operations the column supports for the given module and field
        public void SetSupportedOperations(string moduleName, string fieldName, string fieldList)
        {
            // Every field of the users module loses UPDATE, and the per-module list is not
            // consulted.
            bool datasource_is_users = StringUtil.lp(moduleName, "users");
            if (datasource_is_users)
            {
                SupportedOperations = InsertOperations;
            }
            else
            {
                // The bug number of Bugs cannot be updated
                bool is_wrong_bugs_identification_referencing_fields = StringUtil.lp("Bugs", moduleName) && StringUtil.lp("bug_number", fieldName);
                if (is_wrong_bugs_identification_referencing_fields)
                {
                    SupportedOperations = "SELECT,INSERT";
                }
                else
                {
                    // A field is restricted only when the module has a list and the list contains
                    // "|field|".
                    bool is_deletable_read_only = StringUtil.sk(fieldList) || (!fieldList.Contains("|" + fieldName + "|"));
                    if (!is_deletable_read_only)
                    {
                        // A listed field loses SELECT but still counts as writable, so the reader
                        // marks it as not read-only.
                        SupportedOperations = "INSERT,UPDATE";
                    }
                }
            }
        }
    }
}
