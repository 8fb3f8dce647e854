/*
 * Holds one column value as a string built in jN and converts it in IZ through one of two
 * converters, chosen by the flag H sets. jN reads the flag, so H must run before jN for the row.
 * sq clears the string and isNull between rows, since a negative length only sets isNull.
 */
using EvdeFen.Sql;
using System.Text;

namespace sr240k
{
    /// <summary>
    /// Same as StringColumnValue, except that generic requests map to type 15 and binary data comes from ByteInput.w.
    /// </summary>
    internal sealed class VbZ : IColumnValue
    {
        private readonly ValueConverter converter;

        private readonly ValueConverter binaryConverter;

        private readonly ColumnInfo column;

        private readonly Encoding encoding;

        private string value;

        private bool isNull;

        private bool isBinary;

        public VbZ(Encoding encoding, ColumnInfo columninfo, ValueConverter converter, ValueConverter binaryConverter)
        {
            this.encoding = encoding;

            this.column = columninfo;

            this.converter = converter;

            this.binaryConverter = binaryConverter;
        }

        /// <summary>
        /// Null stays null before any converter runs. Other codes pass through unchanged, along
        /// with the column scale.
        /// </summary>
        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }
            if (type == 13 || type == unchecked((int)0xFFFFFF9D))
            {
                type = 15;
            }
            return this.isBinary
                ? (object)this.binaryConverter.ConvertToObject(this.value, type, this.column.GetScale())
                : (object)this.converter.ConvertToObject(this.value, type, this.column.GetScale());
        }

        /// <summary>
        /// Must run before each row's jN; otherwise isNull from an earlier null row stays set and
        /// IZ keeps returning null.
        /// </summary>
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
                // The binary value comes from ByteInput.w from the offset, and the length argument is
                // ignored.
                this.value = string.Concat(ByteInput.w(buffer, offset));
            }
            else
            {
                this.value = this.encoding.GetString(buffer, offset, length);
            }
        }

        /// <summary>
        /// Read in both jN and IZ, so changing it between the two sends a value to the other
        /// converter.
        /// </summary>
        public void H(bool binary)
        {
            this.isBinary = binary;
        }
    }
}
