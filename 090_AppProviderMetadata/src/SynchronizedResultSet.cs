/*
 * Reads SELECT results gathered by scan jobs as rows with fixed virtual columns chosen by name; it
 * is the job-fed counterpart of KeyValueResultSet. Next runs the base polling loop: it waits for
 * all sources, pulls their results into the cursor and stops on the next entry TryExecute accepts.
 * That entry's key list becomes currentRow for GetValue.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal sealed class SynchronizedResultSet : CachedResultSetBase
    {
        public SynchronizedResultSet(long queryTimeout, SqlContext context, SqlQueryStatement select, ItemList<ScanJob> sources,
            RedisClusterSession session) : base(queryTimeout, context, select, sources, session)
        {
        }

        public override bool Next()
        {
            bool result = false;

            while(true)
            {
                // The deadline is checked once per outer pass rather than per cursor step, which
                // also covers each 20-step wait.
                this.CheckTimeout();

                while(!this.Cursor.HasReachedEnd())
                {
                    if(this.Cursor.TryExecute())
                    {
                        result = true;
                        this.currentRow = this.Cursor.ReadKeys();
                        break;
                    }

                    this.Cursor.Advance();
                }

                if(result)
                {
                    break;
                }

                // Reached only when the cursor ran out. After initialization, an empty TryAdvance
                // ends the rows; before it, the loop keeps waiting for the sources.
                if(this.initialized)
                {
                    if(!this.TryAdvance())
                    {
                        break;
                    }
                }
                else if(this.AllReady())
                {
                    this.initialized = true;
                }
                else
                {
                    lock(this.syncLock)
                    {
                        ConnectionStringParser.Wait(this.syncLock, 20);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// aiDataType is not consulted; each column name maps to one cursor reader, and unknown
        /// names give null.
        /// </summary>
        public override Object GetValue(int columnIndex, int aiDataType)
        {
            ColumnInfo columnInfo = this.Columns[columnIndex];
            string columnName = columnInfo.GetColumnName();
            string something;
            Object result;

            if(ConnectionStringParser.IsEqual(columnName, "RedisKey"))
            {
                result = this.Cursor.ReadKey();
            }
            else if(ConnectionStringParser.IsEqual(columnName, "ValueIndex"))
            {
                result = this.Cursor.ReadKeyFor(this.currentRow);
            }
            else if(ConnectionStringParser.IsEqual(columnName, "Value"))
            {
                result = this.Cursor.ReadFirstFor(this.currentRow);
            }
            else if(ConnectionStringParser.IsEqual(columnName, "RedisType"))
            {
                result = this.Cursor.ReadValue();
            }
            else if(ConnectionStringParser.IsEqual(columnName, "ValueScore"))
            {
                // A null or empty score yields null; anything else is parsed as a double with 0 as
                // the parser's fallback.
                something = this.Cursor.ReadValueFor(this.currentRow);

                if(!ConnectionStringParser.IsNullOrEmpty(something))
                {
                    result = ConnectionStringParser.ToDouble(something, 0d);
                }
                else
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
}
