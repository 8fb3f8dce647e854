/*
 * Holds one column value as a string built in jN, either decoded text or binary data turned into a
 * string. IZ converts it through binaryConverter or converter, chosen by the flag that x sets, and
 * passes the column scale.
 */
using EvdeFen.Sql;
using System.Text;

namespace sr240k
{
    internal sealed class StringColumnValue : IColumnValue
    {
        private readonly ValueConverter converter;

        private readonly ValueConverter binaryConverter;

        private readonly ColumnInfo column;

        private readonly Encoding encoding;

        private string value;

        private bool isNull;

        private bool isBinary;

        public StringColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter, ValueConverter binaryConverter)
        {
            this.encoding = encoding;

            this.column = columninfo;

            this.converter = converter;

            this.binaryConverter = binaryConverter;
        }

        /// <summary>
        /// Codes 13 and -99 become code 8 before conversion. The flag is read again here, so it
        /// must match the one jN saw for the value to reach the matching converter.
        /// </summary>
        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }

            if (type == 13 || type == unchecked((int)0xFFFFFF9D))
            {
                type = 8;
            }

            return this.isBinary
                ? (object)this.binaryConverter.ConvertToObject(value, type, this.column.GetScale())
                : (object)this.converter.ConvertToObject(value, type, this.column.GetScale());
        }

        public void sq()
        {
            this.value = null;

            this.isNull = false;
        }

        public void jN(byte[] buffer, int offset, int length)
        {
            if (length < 0)
            {
                this.isNull = true;
            }
            else if (this.isBinary)
            {
                // The binary value is built by concatenating what ByteInput.H returns from the offset.
                // The length argument is not used.
                this.value = string.Concat(ByteInput.H(buffer, offset));
            }
            else
            {
                this.value = this.encoding.GetString(buffer, offset, length);
            }
        }

        /// <summary>
        /// Read by both jN and IZ, so it must be set before jN for the row.
        /// </summary>
        public void x(bool binary)
        {
            this.isBinary = binary;
        }
    }
}
