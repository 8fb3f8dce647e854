/*
 * Reads and writes the conflict-role marker kept in a table's conflict-role field, either on a
 * DataRow directly or on one side of a SynchronizationRow, and can copy it from the metabase row.
 * The DataRow setter stores the role name upper-cased, while the SynchronizationRow setter stores
 * it unchanged. IsConflictOriginal ignores case, so it recognizes both forms.
 */
using System;
using System.Data;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal static class ConflictRoleUtility
    {
        public static void SetConflictRole(DataRow row, ConflictRole conflictRole)
        {
            var conflictRoleField = row.Table.GetConflictRoleField();
            row[conflictRoleField] = conflictRole.ToString().ToUpper();
        }

        public static bool IsConflictOriginal(DataRow row)
        {
            var conflictRoleField = row.Table.GetConflictRoleField();
            // The field must hold a string, because the direct cast does not accept DBNull.
            return ((string)row[conflictRoleField]).Equals(ConflictRole.Original.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        //Synchronization
        public static void SetConflictRole(SynchronizationRow synchronizationRow, TableRole conflictedTableRole, ConflictRole conflictRole, bool acceptRowChange)
        {
            var conflictRoleField = synchronizationRow.GetConflictRoleFieldName(conflictedTableRole);
            var row = synchronizationRow.GetRow(conflictedTableRole);
            row[conflictRoleField] = conflictRole.ToString();
            if (acceptRowChange)
            {
                // Accepting makes the role write part of the row's original state, so it is not
                // reported as a pending change.
                row.AcceptChanges();
            }
        }

        private const string RIGHT_METABASE_COLUMN_PREFIX = "right_";

        public static string GetConflictRoleFieldNameWithColumnPrefix(SynchronizationRow row, TableRole role)
        {
            var fieldName = row.GetConflictRoleFieldName(role);
            if (role == TableRole.Right)
            {
                // Right-side roles live in the metabase under a prefixed column, so a field named
                // F is looked up as right_F. Other roles keep the plain name.
                fieldName = RIGHT_METABASE_COLUMN_PREFIX + fieldName;
            }

            return fieldName;
        }

        public static void SetConflictRoleFromMetabase(this SynchronizationRow row, TableRole role, bool acceptRowChange)
        {
            //Wenn Conflict-Role-Field in der Metabase vorhanden ist kommt der eingetragene Wert in die Zeile
            if (row.RoleExists(TableRole.Metabase))
            {
                var metabaseRow = row.GetRow(TableRole.Metabase);
                var fieldName = GetConflictRoleFieldNameWithColumnPrefix(row, role);

                // Beim Sync mit Update != Synchronisieren kann eine Metabase vorhanden sein, in der conflictrole-Column nicht Belegt ist. (Null-Werte nicht möglich!)
                ConflictRole conflictRole;
                // Leaves the row untouched when the metabase lacks the column, holds DBNull, or
                // holds text that does not parse case-insensitively as a ConflictRole.
                if (metabaseRow.Table.Columns.Contains(fieldName) && metabaseRow[fieldName] != DBNull.Value
                    && Enum.TryParse((string)metabaseRow[fieldName], true, out conflictRole))
                {
                    SetConflictRole(row, role, conflictRole, acceptRowChange);
                }
            }
        }
    }
}
