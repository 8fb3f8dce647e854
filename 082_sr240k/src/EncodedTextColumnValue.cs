/*
 * Holds one column value as a string, decoded in jN with the given encoding. IZ returns the string
 * as is for codes 13 and -99 and passes it through converter with the column scale for any other
 * code. The static G tests whether a text counts as a zero value for a type code, and
 * DateTimeColumnValue uses it for text datetimes.
 */
using EvdeFen.Sql;
using System.Text;

namespace sr240k
{
    internal sealed class EncodedTextColumnValue : IColumnValue
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly Encoding encoding;

        /// <summary>
        /// Decoded once in jN, so repeated IZ calls do not read the buffer again.
        /// </summary>
        private string value;

        private bool isNull;

        public EncodedTextColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter)
        {
            this.encoding = encoding;
            this.column = columninfo;
            this.converter = converter;
        }

        public object IZ(int type)
        {
            var b = !this.isNull
                ? ((type == 13 || type == unchecked((int)0xFFFFFF9D))
                    ? (object)this.value
                    : this.converter.ConvertToObject(this.value, type, this.column.GetScale()))
                : (null);
            return b;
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
            else
            {
                this.value = this.encoding.GetString(buffer, offset, length);
            }
        }

        /// <summary>
        /// Codes 7, 12, 17 and 18 answer only through Wr.rq against the zero datetime, even when
        /// the text is null. Every other code treats null text as true. Codes 13, 10, 11 and 19
        /// choose a pattern for qIL.v, and any other code gives false for non-null text.
        /// </summary>
        public static bool G(string text, int type)
        {
            string pattern = null;
            switch (type)
            {
                case 13:
                    pattern = "0000";
                    break;
                case 10:
                    pattern = "0000-00-00";
                    break;
                case 11:
                case 19:
                    pattern = "00:00:00";
                    break;
                case 7:
                case 12:
                case 17:
                case 18:
                    if (Wr.rq(text, "0000-00-00 00:00:00", false))
                    {
                        return true;
                    }
                    return false;
            }
            return text == null || (pattern != null && qIL.v(text, pattern));
        }
    }
}
