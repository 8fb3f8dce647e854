/*
 * Compares two values under a given comparison type, returning an object.
 */
namespace EvdeFen.Sql;

public interface IValueComparer
{
  object Compare(object left, object right, ComparisonType comparison);
}
