/*
 * Holds one 64-bit integer column value for the current row, filled from binary bytes in jN or
 * from characters passed to VT. In text mode jN hands the bytes to the WK parser built around this
 * object. Because VT accumulates into value, sq must reset it before each row. IZ returns the long
 * for codes 12, 13 and -99 and otherwise sends the Wr.rj text to converter.
 */
using EvdeFen.Sql;

namespace sr240k
{
    internal sealed class Int64ColumnValue : IColumnValue, VY
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly WK parser;

        private long value;

        private bool isNull;

        private bool isBinary;

        private bool isUnsigned;

        public Int64ColumnValue(string charset, ColumnInfo columninfo, ValueConverter converter, bool unsigned)
        {
            this.parser = new WK(charset, this);

            this.column = columninfo;

            this.converter = converter;

            this.isUnsigned = unsigned;
        }

        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }
            switch (type)
            {
                case 12:
                case 13:
                case unchecked((int)0xFFFFFF9D):
                    return this.value;
            }
            string str = Wr.rj(this.value);
            return this.converter.ConvertToObject(str, type, this.column.GetScale());
        }

        public void sq()
        {
            this.value = 0L;

            this.isNull = false;
        }

        public void jN(byte[] buffer, int offset, int length)
        {
            if (length < 0)
            {
                this.isNull = true;
            }
            else
            {
                if (!this.isBinary)
                {
                    parser.M(buffer, offset, length);

                    return;
                }
                // Binary length 0 is null. Lengths 1, 2 and 8 use ByteInput.M, S and O, while
                // length 4 goes through ReadUInt32, so four bytes always give a non-negative
                // value. Other lengths leave value unchanged.
                switch (length)
                {
                    case 0:
                        this.isNull = true;
                        return;
                    case 1:
                        this.value = ByteInput.M(buffer, offset);
                        return;
                    case 2:
                        this.value = ByteInput.S(buffer, offset);
                        return;
                    case 4:
                        this.value = ReadUInt32(buffer, offset);
                        return;
                    case 8:
                        this.value = ByteInput.O(buffer, offset);
                        break;
                }
            }
        }

        /// <summary>
        /// The flag is read in jN, so it must be set before jN for the row.
        /// </summary>
        public void t(bool binary)
        {
            this.isBinary = binary;
        }

        /// <summary>
        /// Works like the shorter integer parsers but multiplies by 10L, so each step is done in
        /// long arithmetic. A leading '-' negates the total after all digits are read.
        /// </summary>
        public void VT(char[] chars, int offset, int length)
        {
            int sign = 1, j = 0;

            while (j < length)
            {
                char c = chars[offset + j];
                if (j == 0 && c == '-')
                {
                    sign = -1;
                }
                else if (j != 0 || c != '+')
                {
                    this.value = this.value * 10L + (c - 48);
                }
                j++;
            }
            this.value *= sign;
        }

        /// <summary>
        /// Combines four bytes little-endian, lowest at offset. The top byte is shifted as an int
        /// and can turn negative, but masking with 0xFF000000 as a long keeps only those bits.
        /// Bytes 01 00 00 80 therefore give 0x80000001 = 2147483649.
        /// </summary>
        private long ReadUInt32(byte[] buffer, int offset)
        {
            long l = (0xFF000000 & (long)(buffer[3 + offset] << 24)) | (0xFF0000 & buffer[2 + offset] << 16) | (0xFF00 & buffer[1 + offset] << 8) | (0xFF & buffer[offset]);
            return l;
        }
    }
}
