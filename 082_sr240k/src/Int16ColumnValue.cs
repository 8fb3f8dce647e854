/*
 * Holds one 16-bit integer column value for the current row, filled from binary bytes in jN or
 * from characters passed to VT. In text mode jN hands the bytes to its WK parser, which is created
 * with this object. VT adds onto value, so sq must zero it before each row. IZ returns the short
 * itself for codes 10, 13 and -99 and otherwise passes the Wr.rQ text to converter.
 */
using EvdeFen.Sql;

namespace sr240k
{
    internal sealed class Int16ColumnValue : IColumnValue, VY
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly WK parser;

        private short value;

        private bool isNull;

        private bool isBinary;

        public Int16ColumnValue(string charset, ColumnInfo columninfo, ValueConverter converter)
        {
            this.parser = new WK(charset, this);

            this.column = columninfo;

            this.converter = converter;
        }

        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }
            switch (type)
            {
                case 10:
                case 13:
                case unchecked((int)0xFFFFFF9D):
                    return this.value;
            }
            string str = Wr.rQ(this.value);
            return this.converter.ConvertToObject(str, type, this.column.GetScale());
        }

        public void sq()
        {
            this.value = 0;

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
                // Binary length 0 means null, 1 uses ByteInput.M and 2 uses ByteInput.S at offset.
                // Any other length leaves value unchanged.
                switch (length)
                {
                    case 0:
                        this.isNull = true;
                        return;
                    case 1:
                        this.value = (short)ByteInput.M(buffer, offset);
                        return;
                    case 2:
                        this.value = (short)ByteInput.S(buffer, offset);
                        break;
                }
            }
        }

        /// <summary>
        /// The flag is read in jN, so it must be set before jN for the row.
        /// </summary>
        public void e(bool binary)
        {
            this.isBinary = binary;
        }

        /// <summary>
        /// Digits are accumulated with unchecked wrap and the sign is applied at the end, so
        /// "-32768" works: 32768 wraps to -32768, and multiplying by -1 wraps back to -32768. A
        /// leading '+' is skipped; every other character counts as its code minus 48.
        /// </summary>
        public void VT(char[] chars, int offset, int length)
        {
            short s = 1;
            int i = 0;
            while (i < length)
            {
                char c = chars[offset + i];
                if (i == 0 && c == '-')
                {
                    s = -1;
                }
                else if (i != 0 || c != '+')
                {
                    this.value = unchecked((short)(this.value * 10 + (c - 48)));
                }
                i++;
            }
            this.value = unchecked((short)(this.value * s));
        }
    }
}
