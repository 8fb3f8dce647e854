/*
 * Lists columns through the inherited ExecuteListColumns, and adjusts each column before the base
 * preparation runs.
 */
using EvdeFen.Sql;
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    internal class ListColumnsCommand: ListColumnsCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteListColumns(context, new MetadataFactory());
        }

        protected internal override void PrepareColumn(ColumnInfo column)
        {
            // Columns whose type name starts with "NAV.ComplexTypes" are marked as not
            // enumerations before base.PrepareColumn sees them; ProviderOptions exposes this flag
            // as "other:isenumeration".
            if (Utils.StartsWith(column.TypeName, "NAV.ComplexTypes", true))
            {
                column.IsEnumeration = false;
            }

            base.PrepareColumn(column);
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
}
