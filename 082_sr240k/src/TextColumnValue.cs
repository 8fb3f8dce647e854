/*
 * Holds one column value as a string decoded in jN and returns it through converter in IZ. Codes
 * 13 and -99 are sent as code 7. sq must clear isNull between rows, since a negative length only
 * sets it.
 */
using EvdeFen.Sql;
using System.Text;

namespace sr240k
{
    internal sealed class TextColumnValue : IColumnValue
    {
        private readonly ValueConverter converter;

        private readonly ColumnInfo column;

        private readonly Encoding encoding;

        private string value;

        private bool isNull;

        public TextColumnValue(Encoding encoding, ColumnInfo columninfo, ValueConverter converter)
        {
            this.encoding = encoding;

            this.column = columninfo;

            this.converter = converter;
        }

        /// <summary>
        /// Any other code passes through unchanged with the column scale.
        /// </summary>
        public object IZ(int type)
        {
            if (this.isNull)
            {
                return null;
            }
            if (type == 13 || type == unchecked((int)0xFFFFFF9D))
            {
                type = 7;
            }
            return this.converter.ConvertToObject(this.value, type, this.column.GetScale());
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
    }
}
