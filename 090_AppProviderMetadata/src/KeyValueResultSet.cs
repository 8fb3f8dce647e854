/*
 * Presents keys from an already dispatched BatchExecutor as rows with fixed virtual columns:
 * RedisKey, ValueIndex, Value, RedisType and ValueScore. Next moves the cursor to the next entry
 * TryExecute accepts and keeps that entry's key list. GetValue then picks the cursor reader purely
 * by the column's name. Nothing is added to the cursor after construction, so unlike the scan-job
 * result sets, Next has no waiting step.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    #region KeyValueResultSet
    internal sealed class KeyValueResultSet : ResultSetBase, IResultSet
    {        
       /// <summary>
       /// Key list of the current entry, replaced on each successful Next and handed back to the
       /// cursor's per-row readers.
       /// </summary>
       private string[] zNodeNames;

        public KeyValueResultSet(long queryTimeout, BatchExecutor cursor, SqlContext context, SqlQueryStatement select)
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
            bool rs;
            // A closed set reports no more rows without touching the cursor.
            if(this.IsClosed)
            {
                return false;
            }
            else
            {
                bool result = false;

                while(!this.Cursor.HasReachedEnd())
                {
                    // The deadline is checked once per cursor step, so a long run of rejected
                    // entries can still time out.
                    this.CheckTimeout();

                    if(this.Cursor.TryExecute())
                    {
                        result = true;
                        this.zNodeNames = this.Cursor.ReadKeys();

                        break;
                    }

                    this.Cursor.Advance();
                }

                rs = result;
            }

            return rs;
        }
        

        public bool Absolute(int index)
        {
            bool result = false;
            return result;
        }

        public void Close()
        {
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
            object result = GetValue(columnIndex, this.MetaInfos[columnIndex].GetDataType());
            return result;
        }

        /// <summary>
        /// aiDataType is not consulted; the column name alone decides the value.
        /// </summary>
        public Object GetValue(int columnIndex, int aiDataType)
        {
            Object result = this.ToDataType(columnIndex);
            return result;
        }

        public int GetColumnCount()
        {
            int result = this.MetaInfos.Length;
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

        private Object ToDataType(int columnIndex)
        {
            ColumnInfo columnInfo = this.MetaInfos[columnIndex];
            string columnName = columnInfo.GetColumnName();
            string something;
            Object result;

            // Names are compared through ConnectionStringParser.IsEqual; a column with any other
            // name yields null.
            if (ConnectionStringParser.IsEqual(columnName, "RedisKey"))
            {
                result = this.Cursor.ReadKey();
            }
            else if (ConnectionStringParser.IsEqual(columnName, "ValueIndex"))
            {
                result = this.Cursor.ReadKeyFor(this.zNodeNames);
            }
            else if(ConnectionStringParser.IsEqual(columnName, "Value"))
            {
                result = this.Cursor.ReadFirstFor(this.zNodeNames);
            }
            else if (ConnectionStringParser.IsEqual(columnName, "RedisType"))
            {
                result = this.Cursor.ReadValue();
            }
            else if(ConnectionStringParser.IsEqual(columnName, "ValueScore"))
            {
                // ValueScore is parsed as a double with 0 as the parser's fallback; a null or
                // empty score gives null instead of 0.
                something = this.Cursor.ReadValueFor(this.zNodeNames);

                if(!ConnectionStringParser.IsNullOrEmpty(something))
                {
                    result = ConnectionStringParser.ToDouble(something, 0d);
                } else
                {
                    result = null;
                }
            }
            else
            {
                result = null;
            }

            return result;
        }
    }
    #endregion
}
