/*
 * Holds one date column value for the current row as a slice of the row buffer and decodes it only
 * when IZ asks. jN records the buffer, offset and length, or marks the value null. x sets whether
 * those bytes use the binary or the text layout. IZ then reads them through ParseDate or
 * FormatDate. sq must run between rows, because a negative length in jN only sets isNull and
 * nothing else clears it.
 */
using EvdeFen.Sql;
using System.Text;

namespace sr240k
{
    internal sealed class DateColumnValue : IColumnValue
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly Encoding encoding;

        private readonly bool zeroDateAsNull;

        private readonly bool invalidDateAsNull;

        /// <summary>
        /// The array is kept by reference, not copied, and IZ reads it later. The bytes at offset
        /// must stay unchanged until IZ has run for this row.
        /// </summary>
        private byte[] buffer;

        private int offset;

        private int length;

        private bool isNull;

        private bool isBinary;

        public DateColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter, bool zeroDateAsNull, bool invalidDateAsNull)
        {
            this.encoding = encoding;

            this.column = columninfo;

            this.converter = converter;

            this.zeroDateAsNull = zeroDateAsNull;

            this.invalidDateAsNull = invalidDateAsNull;
        }

        /// <summary>
        /// Codes 5, 6, 17, 13 and -99 (unchecked 0xFFFFFF9D) produce a date object. For a year
        /// column (isYear, from Wr.Ol on "13" and the column's MySQLProviderType extra info) this
        /// is the year text passed to YH.K with "yyyy"; otherwise it is ParseDate's result. Every
        /// other code sends the formatted text to converter with the column scale.
        /// </summary>
        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }
            bool isYear = Wr.Ol(13.ToString(), this.column.GetExtraInfo("MySQLProviderType"));
            if (type == 5 || type == 6 || type == 17 || type == 13 || type == unchecked((int)0xFFFFFF9D))
            {
                if (isYear)
                {
                    string str = FormatDate(this.buffer, this.offset, this.length, this.encoding, true);
                    return YH.K(str, "yyyy");
                }
                else
                {
                    return ParseDate(this.buffer, this.offset, this.encoding);
                }
            }
            string str1 = FormatDate(this.buffer, this.offset, this.length, this.encoding, isYear);
            return this.converter.ConvertToObject(str1, type, this.column.GetScale());
        }

        public void sq()
        {
            this.buffer = null;

            this.isNull = false;
        }

        public void jN(byte[] data, int start, int count)
        {
            if (count < 0)
            {
                this.isNull = true;
            }
            else
            {
                this.buffer = data;

                this.offset = start;

                this.length = count;
            }
        }

        /// <summary>
        /// The binary layout reads the year at start, the month at start+2 and the day at start+3.
        /// The text layout takes the fixed yyyy-MM-dd positions 0-3, 5-6 and 8-9, so text shorter
        /// than ten characters makes GetString throw.
        /// </summary>
        private YH ParseDate(byte[] data, int start, Encoding textEncoding)
        {
            int year, month, day;
            if (this.isBinary && this.length == 0)
            {
                year = 0;
                month = 0;
                day = 0;
            }
            else if (this.isBinary)
            {
                year = ByteInput.S(data, start);
                month = ByteInput.M(data, start + 2);
                day = ByteInput.M(data, start + 3);
            }
            else
            {
                year = int.Parse(textEncoding.GetString(data, start, 4));
                month = int.Parse(textEncoding.GetString(data, start + 5, 2));
                day = int.Parse(textEncoding.GetString(data, start + 8, 2));
            }

            // An all-zero date becomes null only when zeroDateAsNull is set; otherwise year 0
            // drops into the range check below.
            if (this.zeroDateAsNull && year == 0 && month == 0 && day == 0)
            {
                return null;
            }
            
            // Only coarse ranges are checked here: month 1-12 and day 1-31. With both flags off,
            // an all-zero date throws "Date value [0-0-0] is invalid.", because the ints are
            // concatenated unpadded.
            if (year == 0 || month == 0 || month > 12 || day == 0 || day > 31)
            {
                if (this.invalidDateAsNull)
                {
                    return null;
                }
                object[] p = new object[5];
                p[0] = year;
                p[1] = "-";
                p[2] = month;
                p[3] = "-";
                p[4] = day;
                string str = string.Concat(p);
                throw new System.Exception("Date value [" + str + "] is invalid.");
            }
            
            return new YH(year, month, day);
        }

        /// <summary>
        /// Text is returned exactly as decoded. Binary bytes are rebuilt as zero-padded yyyy-MM-dd,
        /// so year 5, month 3, day 7 gives 0005-03-07; with yearOnly, just the unpadded year is
        /// written. An empty binary value gives the literal zero date even when yearOnly is set.
        /// </summary>
        private string FormatDate(byte[] data, int start, int count, Encoding textEncoding, bool yearOnly)
        {
            SqlTextBuilder builder = new SqlTextBuilder();
            if (this.isBinary)
            {
                if (count == 0)
                {
                    return "0000-00-00";
                }
                if (yearOnly)
                {
                    builder.Xc(ByteInput.S(data, start));
                }
                else
                {
                    builder.Xc(Pad(ByteInput.S(data, start), 4)).Xc("-");
                    builder.Xc(Pad(ByteInput.M(data, start + 2), 2)).Xc("-");
                    builder.Xc(Pad(ByteInput.M(data, start + 3), 2));
                }
            }
            else
            {
                builder.Xc(textEncoding.GetString(data, start, count));
            }
            return builder.ToString();
        }

        /// <summary>
        /// The flag is read only inside IZ, so it only has to be set before IZ runs for the row.
        /// </summary>
        public void x(bool binary)
        {
            this.isBinary = binary;
        }

        private string Pad(int number, int width)
        {
            string str = number.ToString().PadLeft(width, '0');
            return str;
        }

    }
}
