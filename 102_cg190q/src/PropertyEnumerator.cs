/*
 * Holds the state for a non-generic IEnumerator over strings: five readonly string arrays, plus a
 * source array, position, count, current value and started flag.
 */
using System.Collections;

namespace cg190q
{
    internal partial class PropertyEnumerator : IEnumerator
    {
        internal readonly string[] Names;
        internal readonly string[] Types;
        internal readonly string[] Values;
        internal readonly string[] Descriptions;
        internal readonly string[] Categories;
        private string _current;
        private int _index;
        private int _count;
        private readonly string[] _source;
        private bool _started;
    }
}
