/*
 * Applies a DROP or ALTER TABLE statement to a table's files once a(context) has run. A TableFiles
 * is built from j, g and the InsertMode attribute (with "SingleFile" passed to Vn.Or). DROP then
 * calls L. A rename calls W with the new table name. Any other ALTER TABLE action leaves the files
 * untouched.
 */
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E
{
    class AlterTableOperation : FileOperationBase, MIRORELOperation
    {
        public void Exec(MIRORELContext context)
        {
            a(context);
            TableFiles files = new TableFiles(j, Vn.Or(cyy.GetAttr("InsertMode"), "SingleFile"), g);
            if (y.GetStatementType() == StatementType.DROP)
            {
                files.L();
            }
            else if (y.GetStatementType() == StatementType.ALTERTABLE)
            {
                AlterTableAction action = ((SqlAlterTableStatement)y.GetStatement()).GetAlterTableAction();
                if (action is ReNameTableAction)
                {
                    files.W(((ReNameTableAction)action).GetNameToTable().GetName());
                }
            }
        }
        public string Info()
        {
            return null;
        }
    }
}
