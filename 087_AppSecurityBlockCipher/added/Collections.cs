using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.Security.BlockCipher
{
    /// <summary>The engine's list without a type argument, under the names the certificate code calls (I: count, R: item).</summary>
    internal class ItemList : ItemList<object>
    {
        public int I()
        {
            return Size();
        }

        public object R(int index)
        {
            return Get(index);
        }
    }

    /// <summary>A node of a query plan; kA tells whether it is flagged (flagged nodes sort first).</summary>
    internal class Node
    {
        private readonly bool flagged;

        public Node(bool flagged)
        {
            this.flagged = flagged;
        }

        public bool kA()
        {
            return flagged;
        }
    }

    /// <summary>A plan item over a table: ik is its order key, @is the table it reads (whose alias breaks ties).</summary>
    internal class Item : Node
    {
        private readonly int order;
        private readonly SqlTable table;

        public Item(int order, SqlTable table, bool flagged) : base(flagged)
        {
            this.order = order;
            this.table = table;
        }

        public int ik()
        {
            return order;
        }

        public SqlTable @is()
        {
            return table;
        }
    }

    /// <summary>A sorted set ordered by a comparer of its keys (the items are their own keys).</summary>
    internal class SortedSetBase<TKey, TItem> : SortedSet<TItem>
    {
        public SortedSetBase(IComparer<TKey> comparer) : base((IComparer<TItem>)comparer)
        {
        }
    }

    internal static class ComparisonHelper
    {
        public static int D(int left, int right)
        {
            return left.CompareTo(right);
        }

        /// <summary>Ordinal comparison; null sorts first.</summary>
        public static int D(string left, string right)
        {
            return string.CompareOrdinal(left, right);
        }
    }
}
