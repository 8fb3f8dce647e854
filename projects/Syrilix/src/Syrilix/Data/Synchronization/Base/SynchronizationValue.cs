using System;
using System.Data;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// The value of one column in one row, compared with other values through the column comparer, so
    /// values of different column types (for example "5" and 5) can count as equal.
    /// </summary>
    internal class SynchronizationValue
    {
        private readonly IDataColumnComparer _comparer;

        public SynchronizationValue(IDataColumnComparer comparer, DataColumn column, DataRow row)
        {
            _comparer = comparer;
            Column = column;
            Value = row[column];
        }

        public DataColumn Column { get; }

        public object Value { get; }

        /// <summary>
        /// Null, DBNull and the empty string count as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Value == null || Value == DBNull.Value || (Value is string text && text.Length == 0);
        }

        public bool IsIntegerAndLessThanZero()
        {
            switch (Value)
            {
                case short shortValue: return shortValue < 0;
                case int intValue: return intValue < 0;
                case long longValue: return longValue < 0;
                case sbyte sbyteValue: return sbyteValue < 0;
                default: return false;
            }
        }

        public static bool operator ==(SynchronizationValue left, SynchronizationValue right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (left is null || right is null)
            {
                return false;
            }
            return left._comparer.AreEqual(left.Column, left.Value, right.Column, right.Value);
        }

        public static bool operator !=(SynchronizationValue left, SynchronizationValue right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is SynchronizationValue other && this == other;
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }
}
