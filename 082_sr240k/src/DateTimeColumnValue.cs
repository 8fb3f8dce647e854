/*
 * Holds one datetime column value for the current row as a slice of the row buffer and decodes it
 * in IZ, either to a DateTime or to text. jN records the slice, i sets the binary-or-text layout,
 * and sq clears both between rows. Binary values come in three lengths: 4 bytes for a date, 7
 * adding the time, and 11 adding microseconds. Parsed values are taken to be in timeZone and moved
 * to UTC or local time unless keepUnconverted is set.
 */
using EvdeFen.Sql;
using System;
using System.Text;

namespace sr240k
{
    internal sealed class DateTimeColumnValue : IColumnValue
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly bool zeroDateAsNull;

        private readonly TimeZoneInfo timeZone;

        private readonly Encoding encoding;

        private readonly bool convertToUtc;

        private readonly bool extraOption;

        private byte[] buffer;

        private int offset;

        private int length;

        /// <summary>
        /// The binary zero-length paths inside IZ can also set this flag, so later IZ calls for the
        /// same row return null until sq runs.
        /// </summary>
        private bool isNull;

        private bool isBinary;

        private bool keepUnconverted;

        public DateTimeColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter, bool convertToUtc, bool zeroDateAsNull, bool keepUnconverted, bool extraOption, TimeZoneInfo timeZone)
        {
            this.column = columninfo;

            this.converter = converter;

            this.convertToUtc = convertToUtc;

            this.zeroDateAsNull = zeroDateAsNull;

            this.timeZone = timeZone;

            this.encoding = encoding;

            this.keepUnconverted = keepUnconverted;

            this.extraOption = extraOption;
        }

        /// <summary>
        /// Codes 5, 6, 13 and -99 give a DateTime or null, and code 17 always gives null. Every
        /// other code gives text: the stored text as decoded, or the binary fields rebuilt by
        /// FormatBinaryDateTime.
        /// </summary>
        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }
            switch (type)
            {
                case 5:
                case 6:
                case 13:
                case unchecked((int)0xFFFFFF9D):
                    return this.isBinary
                        ? (object)ParseBinaryDateTime(this.timeZone, this.buffer, this.offset, this.length, this.convertToUtc)
                        : (object)ParseTextDateTime(this.timeZone, this.buffer, this.offset, this.length, this.encoding, this.convertToUtc);
                case 17:
                    return null;
            }
            return this.isBinary
                ? (object)FormatBinaryDateTime(this.buffer, this.offset, this.length)
                : (object)GetText(this.buffer, this.offset, this.length);
        }

        public void sq()
        {
            this.buffer = null;

            this.offset = 0;

            this.length = 0;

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
        /// Expects yyyy-MM-dd HH:mm:ss in the first 19 characters. Character 19 is skipped as a
        /// separator, and the rest is a fraction of a second scaled to ticks: ".123" gives 123 *
        /// 10^(7-3) = 1,230,000 ticks, which is 0.123 s.
        /// </summary>
        private object ParseTextDateTime(TimeZoneInfo zone, byte[] data, int start, int count, Encoding textEncoding, bool toUtc)
        {
            string str1 = textEncoding.GetString(data, start, count);
            // The zero test calls EncodedTextColumnValue.G with the text and with Wr.OP applied to
            // the column's MySQLProviderType extra info and -1.
            if (this.zeroDateAsNull && EncodedTextColumnValue.G(str1, Wr.OP(this.column.GetExtraInfo("MySQLProviderType"), -1)))
            {
                return null;
            }
            DateTime dateTime = DateTime.ParseExact(str1.Substring(0, 19), "yyyy-MM-dd HH:mm:ss", null);
            if (str1.Length > 19)
            {
                string str2 = str1.Substring(20);
                dateTime = dateTime.AddTicks(int.Parse(str2) * (int)Math.Pow(10.0, 7 - str2.Length));
            }
            // With keepUnconverted the value is returned as read. Otherwise it is treated as a
            // time in zone and converted to UTC when toUtc holds, else to the local zone.
            if (this.keepUnconverted)
            {
                return dateTime;
            }
            TimeZoneInfo timeZoneInfo = zone;
            if (toUtc)
            {
                return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, TimeZoneInfo.Utc);
            }
            return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, TimeZoneInfo.Local);
        }

        /// <summary>
        /// Zero length returns null in both cases. With zeroDateAsNull it also sets isNull, so the
        /// value stays null for the rest of this row.
        /// </summary>
        private object ParseBinaryDateTime(TimeZoneInfo zone, byte[] data, int start, int count, bool toUtc)
        {
            bool hasDate = false, hasTime = false, hasFraction = false;
            if (count == 0)
            {
                if (this.zeroDateAsNull)
                {
                    this.isNull = true;
                }
                return null;
            }
            // Only lengths 4, 7 and 11 set any flag; any field the length does not cover stays 0.
            if (count == 4)
            {
                hasDate = true;
            }
            else if (count == 7)
            {
                hasDate = true;
                hasTime = true;
            }
            else if (count == 11)
            {
                hasDate = true;
                hasTime = true;
                hasFraction = true;
            }

            int year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0, microseconds = 0;
            if (hasDate)
            {
                year = ByteInput.S(data, start);
                month = ByteInput.M(data, start + 2);
                day = ByteInput.M(data, start + 3);
            }
            if (hasTime)
            {
                hour = ByteInput.M(data, start + 4);
                minute = ByteInput.M(data, start + 5);
                second = ByteInput.M(data, start + 6);
            }
            if (hasFraction)
            {
                microseconds = ByteInput.x(data, start + 7);
            }

            DateTime dateTime = new DateTime(year, month, day, hour, minute, second);
            // One tick is 100 ns, so microseconds * 10 gives the ticks to add; for example, 250000
            // µs adds 2,500,000 ticks, a quarter second.
            if (microseconds > 0)
            {
                dateTime = dateTime.AddTicks(microseconds * 10L);
            }

            // The zone handling is the same as in ParseTextDateTime.
            if (this.keepUnconverted)
            {
                return dateTime;
            }
            
            TimeZoneInfo timeZoneInfo = zone;
            if (toUtc)
            {
                return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, TimeZoneInfo.Utc);
            }
            return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, TimeZoneInfo.Local);
        }

        private string GetText(byte[] data, int start, int count)
        {
            string str = this.encoding.GetString(data, start, count);
            return str;
        }

        /// <summary>
        /// Writes zero-padded text in the same byte layout that ParseBinaryDateTime reads. The
        /// microsecond part is padded to six digits, so 1500 µs becomes .001500. An empty value
        /// becomes null, with isNull set, when zeroDateAsNull holds; otherwise it becomes the
        /// literal zero datetime.
        /// </summary>
        private string FormatBinaryDateTime(byte[] data, int start, int count)
        {
            bool hasDate = false, hasTime = false, hasFraction = false;
            if (count == 0)
            {
                if (this.zeroDateAsNull)
                {
                    this.isNull = true;
                    return null;
                }
                return "0000-00-00 00:00:00";
            }
            if (count == 4)
            {
                hasDate = true;
            }
            else if (count == 7)
            {
                hasDate = true;
                hasTime = true;
            }
            else if (count == 11)
            {
                hasDate = true;
                hasTime = true;
                hasFraction = true;
            }

            SqlTextBuilder builder = new SqlTextBuilder();
            if (hasDate)
            {
                builder.Xc(Pad(ByteInput.S(data, start), 4)).Xc("-");
                builder.Xc(Pad(ByteInput.M(data, start + 2), 2)).Xc("-");
                builder.Xc(Pad(ByteInput.M(data, start + 3), 2));
            }
            if (hasTime)
            {
                builder.Xc(" ");
                builder.Xc(Pad(ByteInput.M(data, start + 4), 2)).Xc(":");
                builder.Xc(Pad(ByteInput.M(data, start + 5), 2)).Xc(":");
                builder.Xc(Pad(ByteInput.M(data, start + 6), 2));
            }
            if (hasFraction)
            {
                builder.Xc(".");
                builder.Xc(Pad(ByteInput.x(data, start + 7), 6));
            }
            return builder.ToString();
        }

        /// <summary>
        /// The flag is read in IZ rather than jN, so it only has to be set before IZ runs.
        /// </summary>
        public void i(bool binary)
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
