/*
 * Comparer that also exposes the sort key it orders by.
 */
namespace MongoSqlBridge;

using System.Collections.Generic;

internal interface IOrderedComparer : IComparer<IBV>
{
  IUV GetSortKey();
}
