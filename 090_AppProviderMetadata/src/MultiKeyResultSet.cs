/*
 * Forward-only result set over a single BatchExecutor cursor, taking its column metadata from the
 * base class. Next scans cursor positions until TryQuery succeeds, then stores that position's
 * values and a name-to-position index. GetValue reads only from those two fields, so it depends on
 * a prior successful Next. Previous and Absolute always return false, GetRowsAffected always
 * returns -1, and page watchers are ignored. Column mapping follows the grouped variant, except
 * that extra info is looked up on the SqlContext by column name.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    #region MultiKeyResultSet
    internal sealed class MultiKeyResultSet : ResultSetBase, IResultSet
    {
        
        /// <summary>
        /// Values of the current row, addressed by the positions held in zNodeValues.
        /// </summary>
        private string[] zNodeNames;
        /// <summary>
        /// Lookup from column name to position in zNodeNames, rebuilt with each row.
        /// </summary>
        private KeyIndex zNodeValues;

        public MultiKeyResultSet(long queryTimeout, BatchExecutor cursor, SqlContext context, SqlQueryStatement select)
            : base(queryTimeout, cursor, context, select)
        {
        }

        public bool Previous()
        {
            bool result = false;
            return result;
        }

        public bool Next()
        {
            // A closed set yields no rows and leaves the cursor untouched.
            if (this.IsClosed)
            {
                return false;
            }

            bool result = false;

            while(!this.Cursor.HasReachedEnd())
            {
                // The timeout is re-evaluated before every position, even across a long run of
                // non-matching positions.
                this.CheckTimeout();

                if(this.Cursor.TryQuery())
                {
                    this.zNodeNames = this.Cursor.ReadValues();
                    this.zNodeValues = this.Cursor.FetchCurrent(this.zNodeNames);
                    result = true;

                    break;
                }

                this.Cursor.Advance();
            }

            return result;
        }

        public bool Absolute(int index)
        {
            bool result = false;
            return result;
        }

        public void Close()
        {
            // Closing a set that already reports closed does nothing.
            if(!this.IsClosed)
            {
                this.Cursor.Close();
            }
        }

        public ColumnInfo[] GetMetadata()
        {
            ColumnInfo[] result = this.MetaInfos;
            return result;
        }

        public Object GetValue(int columnIndex)
        {
            // Uses the column's declared data type as the conversion target.
            object result = GetValue(columnIndex, this.MetaInfos[columnIndex].GetDataType());
            return result;
        }

        public Object GetValue(int columnIndex, int aiDataType)
        {
            Object result;

            if(this.MetaInfos[columnIndex].GetIsKey())
            {
                result = this.Cursor.ReadKey();
            }
            else
            {
                string columnName = this.MetaInfos[columnIndex].GetColumnName();
                // Extra info comes from the context, keyed by column name; a missing
                // SourceColumnName falls back to the column's own name.
                string sourceColumnName = this.Context.GetExtraInfo(columnName, "SourceColumnName");

                if(sourceColumnName == null)
                {
                    sourceColumnName = columnName;
                }

                if(this.zNodeValues.ContainsKey(sourceColumnName))
                {
                    int index = (int)this.zNodeValues.Get(sourceColumnName);

                    // Score columns give null unless the cursor reports exactly 5 rows; when it
                    // does, the value comes one slot past the indexed one, e.g. index 4 reads
                    // zNodeNames[5].
                    if(ConnectionStringParser.ToBoolean(this.Context.GetExtraInfo(columnName, "IsScore"), false))
                    {
                        if(this.Cursor.CountRows() != 5)
                        {
                            return null;
                        }
                        index++;
                    }

                    string value = this.zNodeNames[index];

                    result = ResultSetBase.ConvertValue(aiDataType, value);
                }
                else
                {
                    // Columns not present in the current row's index read as null.
                    result = null;
                }
            }

            return result;
        }

        public int GetColumnCount()
        {
            // Matches the valid columnIndex range of 0 to Length - 1 for GetValue.
            int result =  this.MetaInfos.Length;
            return result;
        }

        public int GetRowsAffected()
        {
            int result = -1;
            return result;
        }

        public void AddNextPageWatcher(INextPageWatcher watcher)
        {
        }
    }
    #endregion
}
