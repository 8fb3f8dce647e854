/*
 * Actions a MERGE statement can take: update, insert or delete.
 */
namespace EvdeFen.Sql;

public enum SqlMergeOpType
{
  MERGE_UPDATE,
  MERGE_INSERT,
  MERGE_DELETE
}
