/*
 * Holds one signed 8-bit column value for the current row, filled from a single binary byte in jN
 * or from characters passed to VT. In text mode jN hands the bytes to the WK parser made with this
 * object. VT builds on the current value, so sq must zero it between rows. IZ returns the sbyte
 * for codes 2, 13 and -99 and otherwise converts the Wr.rQ text.
 */
using EvdeFen.Sql;

namespace sr240k
{
    internal sealed class SByteColumnValue : IColumnValue, VY
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly WK parser;

        private sbyte value;

        private bool isNull;

        private bool isBinary;

        public SByteColumnValue(string charset, ColumnInfo columninfo, ValueConverter converter)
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
                case 2:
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
                // Binary length 0 means null, and length 1 takes ByteInput.M cast to sbyte. Other
                // lengths leave value as it was.
                switch (length)
                {
                    case 0:
                        this.isNull = true;
                        return;
                    case 1:
                        this.value = (sbyte)ByteInput.M(buffer, offset);
                        break;
                }
            }
        }

        /// <summary>
        /// The flag is read in jN, so it must be set before jN for the row.
        /// </summary>
        public void S(bool binary)
        {
            this.isBinary = binary;
        }

        /// <summary>
        /// Each step wraps through an unchecked sbyte cast, so "-128" works: 128 wraps to -128, and
        /// multiplying by -1 gives 128, which wraps back to -128.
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
                    this.value = unchecked((sbyte)(this.value * 10 + (c - 48)));
                }
                j++;
            }
            this.value = unchecked((sbyte)(this.value * sign));
        }
    }
}
