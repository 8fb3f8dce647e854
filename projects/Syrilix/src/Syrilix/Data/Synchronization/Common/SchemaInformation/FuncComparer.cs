using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common.SchemaInformation
{
    /// <summary>A comparer that orders by the comparison it is given.</summary>
    public class FuncComparer<T> : IComparer<T>
    {
        private readonly global::System.Comparison<T> _comparison;

        public FuncComparer(global::System.Comparison<T> comparison)
        {
            _comparison = comparison;
        }

        public int Compare(T x, T y) => _comparison(x, y);
    }
}
