/*
 * Walks rows of a cached result set fed by several scan sources and maps each requested column to
 * a position in the current row. Next drives the shared cursor until a position yields a row.
 * While no row is found, it moves to the next source once initialized, or polls until all sources
 * report ready. GetValue resolves columns through the key index captured by the latest successful
 * Next, so values are read only after Next has returned true.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    internal sealed class GroupedResultSet : CachedResultSetBase
    {
        /// <summary>
        /// Maps source column names to positions in currentRow and is replaced with each successful
        /// Next.
        /// </summary>
        private KeyIndex keyIndex;

        public GroupedResultSet(long queryTimeout, SqlContext context, SqlQueryStatement select, ItemList<ScanJob> sources,
            RedisClusterSession session) : base(queryTimeout, context, select, sources, session)
        {
        }

        public override bool Next()
        {
            bool result = false;

            // Each pass checks the timeout first, then looks for a row; the loop ends on a row or
            // when TryAdvance finds no further source.
            while(true)
            {
                this.CheckTimeout();

                // Scans the cursor one position at a time; the first position where TryQuery
                // succeeds supplies both the row values and their column index.
                while(!this.Cursor.HasReachedEnd())
                {
                    if(this.Cursor.TryQuery())
                    {
                        result = true;
                        this.currentRow = this.Cursor.ReadValues();
                        this.keyIndex = this.Cursor.FetchCurrent(this.currentRow);
                        break;
                    }

                    this.Cursor.Advance();
                }

                if(result)
                {
                    break;
                }

                // Once initialized, an exhausted cursor means moving to the next source; when none
                // remains, Next returns false.
                if(this.initialized)
                {
                    if(!this.TryAdvance())
                    {
                        break;
                    }
                }
                else if(this.AllReady())
                {
                    // When all sources are first ready, the flag flips and the loop retries the
                    // cursor immediately, without waiting.
                    this.initialized = true;
                }
                else
                {
                    // While sources are not yet ready, waits on the shared lock object, with an
                    // argument of 20, before polling again.
                    lock(this.syncLock)
                    {
                        ConnectionStringParser.Wait(this.syncLock, 20);
                    }
                }
            }

            return result;
        }

        public override Object GetValue(int columnIndex, int aiDataType)
        {
            Object result;

            // Key columns come straight from the cursor's key, not from the row values.
            if(this.Columns[columnIndex].GetIsKey())
            {
                result = this.Cursor.ReadKey();
            }
            else
            {
                string columnName = this.Columns[columnIndex].GetColumnName();
                // A SourceColumnName entry lets an output column read a differently named source
                // column; without it the column's own name is used.
                string sourceColumnName = this.Columns[columnIndex].GetExtraInfo("SourceColumnName");

                if(sourceColumnName == null)
                {
                    sourceColumnName = columnName;
                }

                if(this.keyIndex.ContainsKey(sourceColumnName))
                {
                    int index = (int)this.keyIndex.Get(sourceColumnName);

                    // Score columns give null unless the cursor reports exactly 5 rows; otherwise
                    // the value sits one slot after the indexed entry, e.g. a column indexed at 2
                    // reads currentRow[3].
                    if(ConnectionStringParser.ToBoolean(this.Columns[columnIndex].GetExtraInfo("IsScore"), false))
                    {
                        if(this.Cursor.CountRows() != 5)
                        {
                            return null;
                        }
                        index++;
                    }

                    string value = this.currentRow[index];

                    result = ResultSetBase.ConvertValue(aiDataType, value);
                }
                else
                {
                    // Columns absent from the current row's index read as null.
                    result = null;
                }
            }

            return result;
        }
    }
}
