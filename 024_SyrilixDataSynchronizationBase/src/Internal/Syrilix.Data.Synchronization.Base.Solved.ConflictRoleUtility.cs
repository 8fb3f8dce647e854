/*
 * Reads and writes a conflict-role value on data rows. It works either on a plain DataRow through
 * its table's conflict-role field, or on one side of a SynchronizationRow.
 * SetConflictRoleFromMetabase restores a side's role from the metabase row, where the right side's
 * column carries a "right_" prefix. It then writes that role through SetConflictRole, optionally
 * accepting the change.
 */
namespace Syrilix.Data.Synchronization.Base.Internal
{
   using global::System;
   using global::System.Data;
   using Syrilix.Common;

   internal static class ConflictRoleUtility
   {
      private const string RIGHT_METABASE_COLUMN_PREFIX = "right_";

      public static void SetConflictRole(DataRow row, ConflictRole conflictRole)
      {
         var fieldName = row.Table.GetConflictRoleField();
         // Stores the role name in upper case, while IsConflictOriginal compares against the name
         // as declared, ignoring case.
         row[fieldName] = conflictRole.ToString().ToUpper();
      }

      public static bool IsConflictOriginal(DataRow row)
      {
         string fieldName = row.Table.GetConflictRoleField();
         return ((string)row[fieldName]).Equals(ConflictRole.Original.ToString(), StringComparison.OrdinalIgnoreCase);
      }

      public static void SetConflictRole(SynchronizationRow synchronizationRow, TableRole conflictedTableRole, ConflictRole conflictRole, bool acceptRowChange)
      {
         string conflictRoleFieldName = synchronizationRow.GetConflictRoleFieldName(conflictedTableRole);
         DataRow conflictedRow = synchronizationRow.GetRow(conflictedTableRole);
         // Unlike the DataRow overload, this writes the role name in its declared casing.
         conflictedRow[conflictRoleFieldName] = conflictRole.ToString();
         if (acceptRowChange)
         {
            // AcceptChanges commits every pending change on the row, not only the role field,
            // leaving the row Unchanged.
            conflictedRow.AcceptChanges();
         }
      }

      public static string GetConflictRoleFieldNameWithColumnPrefix(SynchronizationRow row, TableRole role)
      {
         var conflictRoleFieldName = row.GetConflictRoleFieldName(role);
         // Only the right side is prefixed; for example, a field named Status is looked up as
         // right_Status, while the left side stays Status.
         if (role == TableRole.Right)
         {
            conflictRoleFieldName = RIGHT_METABASE_COLUMN_PREFIX + conflictRoleFieldName;
         }
         return conflictRoleFieldName;
      }

      public static void SetConflictRoleFromMetabase(SynchronizationRow row, TableRole role, bool acceptRowChange)
      {
         if (row.RoleExists(TableRole.Metabase))
         {
            var metabaseRow = row.GetRow(TableRole.Metabase);
            var roleFromMetabase = GetConflictRoleFieldNameWithColumnPrefix(row, role);
            ConflictRole restoredRole;
            // Restores only when the column exists, is not null, and parses as a ConflictRole
            // ignoring case; otherwise the conflicted row is left as it was.
            if (metabaseRow.Table.Columns.Contains(roleFromMetabase) 
               && metabaseRow[roleFromMetabase] != DBNull.Value 
               && EnumExtender.TryParse<ConflictRole>((string)metabaseRow[roleFromMetabase], true, out restoredRole))
            {
               SetConflictRole(row, role, restoredRole, acceptRowChange);
            }
         }
      }
   }
}
