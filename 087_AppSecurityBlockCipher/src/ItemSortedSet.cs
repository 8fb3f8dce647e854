/*
 * Keeps Item values in a sorted set ordered by one shared ItemComparer. Items whose Node view
 * reports kA() true sort before the rest. Within each group, ComparisonHelper.D orders them by
 * ik(), then by the alias from is().
 */
namespace App.Security.BlockCipher
{
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Security;
using System.Security.Permissions;
internal class ItemSortedSet : App.Security.BlockCipher.SortedSetBase<Item, Item> {
public 
ItemSortedSet() : base ((IComparer<Item>) App.Security.BlockCipher.ItemSortedSet.DefaultComparer)
{
}
/// <summary>
/// Every set made by the parameterless constructor uses this one static comparer.
/// </summary>
private static App.Security.BlockCipher.ItemSortedSet.ItemComparer DefaultComparer = new App.Security.BlockCipher.ItemSortedSet.ItemComparer();
public sealed class ItemComparer : IComparer<Item>
{
public int Compare(Item left, Item right)
{
int result;
bool leftFlagged = ((Node)left).kA();
bool rightFlagged = ((Node)right).kA();
if (leftFlagged != rightFlagged)
{
// For example, a flagged left and unflagged right gives -1, so left sorts first.
result = leftFlagged ? -1 : 1;
}
else
{
// Reached when both or neither item is flagged, so ik() orders them and alias breaks ties.
result = ComparisonHelper.D(left.ik(), right.ik());
bool keysEqual = result == 0;
if (keysEqual)
{
result = ComparisonHelper.D(left.@is().GetAlias(), right.@is().GetAlias());
}
}
return result;
}
}
}
}
