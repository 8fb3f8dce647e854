/*
 * Three conflict-handling choices: none, overwrite, or overwrite the current row.
 */
namespace EvdeFen.Sql;


public enum ConflictOption
{
  None,
  Overwrite,
  OverwriteCurrentRow
}
