/*
 * Comparison operators for criteria, from equality and ordering to IS, LIKE, IN and a custom slot.
 */
namespace EvdeFen.Sql;

using System;


/// <summary>
/// Comparison types.
/// </summary>
public enum ComparisonType
{
  NONE,
  EQUAL,
  BIGGER_EQUAL,
  BIGGER,
  SMALLER_EQUAL,
  SMALLER,
  NOT_EQUAL,
  IS_NOT,
  IS,
  FALSE,
  TRUE,
  LIKE,
  IN,
  NOT_IN,
  CONTAINS,
  CUSTOM
}
