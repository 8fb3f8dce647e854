/*
 * Captures the primary-key values of a DataRow when the object is built and uses them as the row's
 * identity. Equality, hashing and the key array all come from that captured list, in the table's
 * PrimaryKey column order. The composite-key text that ToString builds reads the row again
 * instead. Equality also requires the same table name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Syrilix.Common;
using Syrilix.Data.Interfaces;

namespace Syrilix.Data
{
    internal class DataRowId : IDataRowId, IFormattable
    {
        private const string KEY_STRING_FORMAT = "{0}={1}, ";

        private readonly DataRow _row;
        private readonly string _tableName;
        private readonly List<object> _values = new List<object>();

        /// <summary>
        /// Throws when the row or its Table is null. Keys are read only here, so later edits to the
        /// key columns do not change _values, Equals or GetHashCode.
        /// </summary>
        public DataRowId(DataRow row)
        {
            ErrorHandling.CheckForNull(nameof(row), row);
            var table = row.Table ?? throw new ArgumentOutOfRangeException(nameof(row), "The Table-property of the row can not be null!");
            var tableName = table.TableName;
            this._row = row;
            this._tableName = tableName;
            var keys = table.PrimaryKey;
            using (row.AccessDeleted())
            {
                foreach (var key in keys)
                {
                    // Reading inside the AccessDeleted scope lets a deleted row still give its key
                    // values, which DataRow would otherwise refuse to hand out.
                    _values.Add(row[key.ColumnName]);
                }
            }
        }

        /// <summary>
        /// Returns a new array on each call, in PrimaryKey order; a table with no key columns gives
        /// an empty array.
        /// </summary>
        public object[] ToArray()
        {
            return _values.ToArray();
        }

        /// <summary>
        /// Supports "valuesCommaSeparated", "simple", and a null or empty format, which falls back
        /// to ToString(). formatProvider is not used, and any other format throws FormatException.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == "valuesCommaSeparated")
            {
                var separator = ',';
                var valuesCommaSeparated = string.Empty;
                foreach (var value in _values)
                {
                    if (value is null)
                    {
                        valuesCommaSeparated += $"<null>{separator}";
                    }
                    else
                    {
                        valuesCommaSeparated += $"{value}{separator}";
                    }
                }
                // Keys 5 and null build "5,<null>," and the trailing comma is then trimmed, giving
                // "5,<null>".
                return valuesCommaSeparated.TrimEnd(separator);
            }

            if (format == "simple")
            {
                var separator = "||";
                var values = string.Empty;
                foreach (var value in _values)
                {
                    if (value is null)
                    {
                        values += "<null>" + separator;
                    }
                    else
                    {
                        values += $"{value}{separator}";
                    }
                }
                // The table name is followed directly by the values, each ending in "||": table
                // Orders with keys 5 and 7 gives "Orders5||7||".
                return _row.Table.TableName + values;
            }

            if (string.IsNullOrEmpty(format))
            {
                return ToString();
            }
            throw new FormatException(string.Format("The format '{0}' is not supported!", (object)format));
        }

        /// <summary>
        /// Two ids are equal when they share a table name and either wrap the same DataRow instance
        /// or hold the same number of key values that match pairwise in order.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null || GetType() != obj.GetType())
            {
                return false;
            }

            var auid = (DataRowId)obj;
            var equal = true;
            if (auid._tableName != this._tableName)
            {
                return false;
            }
            if (ReferenceEquals(auid._row, this._row))
            {
                return true;
            }
            if (auid._values.Count != this._values.Count)
            {
                return false;
            }
            for (var i = 0; i < this._values.Count; i++)
            {
                // The loop runs over all values even after a mismatch; the result stays false once
                // any pair differs.
                equal = equal && auid._values[i].Equals(this._values[i]);
            }
            return equal;
        }

        public override int GetHashCode()
        {
            // XORs the hash codes of the key values, starting from 0. The table name is not mixed
            // in, and keys 1 and 2 hash the same as keys 2 and 1.
            return _values.Aggregate(0, (current, value) => current ^ value.GetHashCode());
        }

        public override string ToString()
        {
            // A single key prints only its value; composite keys and keys with zero columns take
            // the name=value path below, which yields an empty string for zero columns.
            if (_values.Count == 1)
            {
                return string.Format("{0}", _values[0]);
            }

            var keyString = string.Empty;
            // Composite keys are read from the live row, not from the captured values; a deleted
            // row is read through AccessDeleted.
            using (_row.AccessDeleted())
            {
                keyString = _row.Table.PrimaryKey.Aggregate(keyString, (current, dataColumn) => current + string.Format(KEY_STRING_FORMAT, dataColumn.ColumnName, _row[dataColumn]));
            }
            // Keys Id=1 and Line=2 build "Id=1, Line=2, ", which is trimmed to "Id=1, Line=2".
            return keyString.TrimEnd(',', ' ');
        }
    }
}
