/*
 * Snapshots a DataRow's primary-key values when it is built and treats them as that row's
 * identity. Equals checks the table name, then whether both wrap the same row, then the captured
 * values position by position. GetHashCode combines the same values by XOR. The IFormattable
 * overload renders the values as a comma list or a table-prefixed "simple" form, and a null or
 * empty format uses the default ToString.
 */
using System.Collections.Generic;
using System.Data;
using Syrilix.Common;
using System;
using System.Linq;

using Syrilix.Data.Interfaces;


namespace Syrilix.Data
{
    internal class DataRowId : IDataRowId, IFormattable
    {
        private readonly DataRow _row;
        private readonly string _tableName;
        /// <summary>
        /// Key values in the order of table.PrimaryKey, captured once; the multi-column ToString
        /// reads the row again instead of using them.
        /// </summary>
        private readonly List<object> _values = new List<object>();
        private const string KEY_STRING_FORMAT = "{0}={1}, ";

        public DataRowId(DataRow row)
        {
            ErrorHandling.CheckForNull("row", row);

            var table = row.Table;
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("row", "The Table-property of the row can not be null!");
            }

            var tableName = table.TableName;

            _row = row;
            _tableName = tableName;

            var columns = table.PrimaryKey;

            // The key columns are read inside the DataRowExtender.AccessDeleted scope, which is
            // disposed before the constructor returns; a table with no primary key leaves the list
            // empty.
            using (DataRowExtender.AccessDeleted(row))
            {
                foreach (var column in columns)
                {
                    _values.Add(row[column.ColumnName]);
                }
            }
        }

        /// <summary>
        /// Returns the values as an array.
        /// </summary>
        public object[] ToArray()
        {
            return _values.ToArray();
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == "valuesCommaSeparated")
            {
                char separatorChar = ','; // comma
                string result = string.Empty;
                foreach (var value in _values)
                {
                    if (value == null)
                    {
                        result = result + "<null>" + separatorChar;
                    }
                    else
                    {
                        result = result + value.ToString() + separatorChar;
                    }
                }

                // For values 5 and null this yields "5,<null>": every value is followed by a comma
                // and only the trailing ones are trimmed.
                return result.TrimEnd(separatorChar);
            }

            if (format == "simple")
            {
                var fieldSeparator = "||";
                string result = string.Empty;
                foreach (var value in _values)
                {
                    if (value == null)
                    {
                        result = result + "<null>" + fieldSeparator;
                    }
                    else
                    {
                        result = result + value + fieldSeparator;
                    }
                }

                // No separator follows the table name and the last separator stays, so table
                // Orders with values 5 and null gives "Orders5||<null>||".
                return _row.Table.TableName + result;
            }

            // string.Format("{0}", id) calls this overload with a null format, so it produces the
            // same text as id.ToString().
            if (string.IsNullOrEmpty(format))
            {
                return ToString();
            }

            string message = string.Format("The format '{0}' is not supported!", format);
            throw new FormatException(message);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (DataRowId) obj;
            var result = true;

            // if the other object is not of the same table, they obviously are not equal
            if (other._tableName != _tableName)
            {
                return false;
            }

            // if both point to the same underlying datarow, they are equal
            if (other._row == _row)
            {
                return true;
            }

            // If keys do not have the same number of columns/values, they are not equal
            if (other._values.Count != _values.Count)
            {
                return false;
            }

            // Compares all values. the result remains true only, if all of the values are comparable and equal
            for (int i = 0; i < _values.Count; i++)
            {
                result = result && other._values[i].Equals(_values[i]);
            }

            return result;
        }

        public override int GetHashCode()
        {
            // XOR of an empty list is 0, and because XOR ignores order, ids whose values differ
            // only in order share a hash while Equals still tells them apart.
            return _values.Aggregate(0, (current, value) => current ^ value.GetHashCode());
        }

        public override string ToString()
        {
            // A single value is rendered without its column name; longer keys become name=value
            // pairs, so Id=1 and Code=A give "Id=1, Code=A".
            if (_values.Count == 1)
            {
                // the ID comprises a single value only, so this value will be returned
                return string.Format("{0}", _values[0]);
            } 

            var result = string.Empty;
            var columns = _row.Table.PrimaryKey;
            using (DataRowExtender.AccessDeleted(_row))
            {
                result = columns.Aggregate(result, (current, dataColumn) => current + string.Format(KEY_STRING_FORMAT, dataColumn.ColumnName, _row[dataColumn]));
            }

            // The string still ends with ", ", so remove it
            return result.TrimEnd(',', ' ');
        }
    }
}
