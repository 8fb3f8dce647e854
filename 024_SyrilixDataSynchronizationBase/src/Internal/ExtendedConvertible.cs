/*
 * Wraps a value so that every IConvertible conversion goes through an IDataColumnConverter instead
 * of the framework's own rules. Each ToXxx call and ToType route to one ConvertValue, which builds
 * a throwaway DataTable holding a Source column typed as the value's runtime type and a Target
 * column of the requested type, then passes both columns and the value to the converter. The
 * format provider is ignored in every case, so culture handling is left entirely to the converter.
 */
using System;
using System.Data;

namespace Syrilix.Data.Synchronization.Base.Internal
{
    internal class ExtendedConvertible : IConvertible
    {
        public ExtendedConvertible(object value, IDataColumnConverter converter)
        {
            _converter = converter;
            _value = value;
        }

        /// <summary>
        /// A null value reports TypeCode.DBNull, matching the DBNull type used for its source
        /// column.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return Type.GetTypeCode(GetValueType());
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            return ConvertValue<bool>();
        }

        public char ToChar(IFormatProvider provider)
        {
            return ConvertValue<char>();
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return ConvertValue<sbyte>();
        }

        public byte ToByte(IFormatProvider provider)
        {
            return ConvertValue<byte>();
        }

        public short ToInt16(IFormatProvider provider)
        {
            return ConvertValue<short>();
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return ConvertValue<ushort>();
        }

        public int ToInt32(IFormatProvider provider)
        {
            return ConvertValue<int>();
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return ConvertValue<uint>();
        }

        public long ToInt64(IFormatProvider provider)
        {
            return ConvertValue<long>();
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return ConvertValue<ulong>();
        }

        public float ToSingle(IFormatProvider provider)
        {
            return ConvertValue<float>();
        }

        public double ToDouble(IFormatProvider provider)
        {
            return ConvertValue<double>();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return ConvertValue<decimal>();
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return ConvertValue<DateTime>();
        }

        public string ToString(IFormatProvider provider)
        {
            return ConvertValue<string>();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return ConvertValue(conversionType);
        }

        /// <summary>
        /// Null has no runtime type, so DBNull stands in as the source column type for it.
        /// </summary>
        private Type GetValueType()
        {
            if (_value == null)
                return typeof(DBNull);
            return _value.GetType();
        }

        /// <summary>
        /// The converter must return a boxed T for value types; a null or differently typed result
        /// makes this cast throw.
        /// </summary>
        private T ConvertValue<T>()
        {
            return (T)ConvertValue(typeof(T));
        }

        /// <summary>
        /// For example, wrapping the int 42 and calling ToDecimal adds an Int32 Source column and a
        /// Decimal Target column, then casts the converter's result to decimal. A new table is
        /// created on every call, so no state is shared between conversions.
        /// </summary>
        private object ConvertValue(Type targetType)
        {
            var tempTable = new DataTable();
            var sourceColumn = tempTable.Columns.Add("Source", GetValueType());
            var targetColumn = tempTable.Columns.Add("Target", targetType);
            return _converter.Convert(sourceColumn, targetColumn, _value);
        }

        private readonly IDataColumnConverter _converter;
        private readonly object _value;
    }
}
