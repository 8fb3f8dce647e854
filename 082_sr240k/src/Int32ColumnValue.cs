/*
 * Holds one 32-bit integer column value for the current row, filled from binary bytes in jN or
 * from characters passed to VT. In text mode jN hands the bytes to the WK parser built around this
 * object. VT adds onto value, so sq must zero it first. IZ returns the int for codes 11, 13 and
 * -99 and otherwise sends the Wr.rQ text through converter with the column scale.
 */
using EvdeFen.Sql;

namespace sr240k
{
    internal sealed class Int32ColumnValue : IColumnValue, VY
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly WK parser;

        private int value;

        private bool isNull;

        private bool isBinary;

        private bool isUnsigned;

        public Int32ColumnValue(string charset, ColumnInfo columninfo, ValueConverter converter, bool unsigned)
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
                case 11:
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
                // Binary length 0 is null; lengths 1, 2 and 4 read through ByteInput.M, S and x
                // respectively. Any other length leaves value as it was.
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
                        this.value = ByteInput.x(buffer, offset);
                        break;
                }
            }
        }

        /// <summary>
        /// The flag is read in jN, so it must be set before jN for the row.
        /// </summary>
        public void C(bool binary)
        {
            this.isBinary = binary;
        }

        /// <summary>
        /// A '-' at position 0 sets the sign, and a '+' there is skipped. Each other character adds
        /// its code minus 48 to value times ten. For "-45": 4, then 45, then multiplied by -1 gives
        /// -45.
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
                    this.value = this.value * 10 + (c - 48);
                }
                j++;
            }
            this.value *= sign;
        }
    }
}
