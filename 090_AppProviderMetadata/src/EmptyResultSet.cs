/*
 * Backs non-SELECT statements run through scan jobs: it exposes no columns or rows, and
 * GetRowsAffected executes the queued commands and returns their count.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    #region EmptyResultSet
    internal sealed class EmptyResultSet : CachedResultSetBase
    {

        /// <summary>
        /// Passing null context and select leaves Columns null, which is why every column member is
        /// overridden here.
        /// </summary>
        public EmptyResultSet(long queryTimeout, ItemList<ScanJob> sources, RedisClusterSession session)
            :base(queryTimeout, null, null, sources, session)
        {

        }

        public override bool Next()
        {
            bool result = false;
            return result;
        }

        public override Object GetValue(int columnIndex, int aiDataType)
        {
            Object result = null;
            return result;
        }

        public override bool Previous()
        {
            bool result = false;
            return result;
        }

        public override bool Absolute(int index)
        {
            bool result = false;
            return result;
        }

        public override ColumnInfo[] GetMetadata()
        {
            ColumnInfo[] result = new ColumnInfo[0];

            return result;
        }

        public override Object GetValue(int columnIndex)
        {
            Object result = null;
            return result;
        }

        public override int GetColumnCount()
        {
            int result = 0;
            return result;
        }

        /// <summary>
        /// Runs the same polling loop as the row readers: it waits until all sources complete, then
        /// alternates ExecuteAll with TryAdvance, summing the counts, and stops once a pass queues
        /// nothing new. Example: 0 while waiting, then 3 and 2, returns 5.
        /// </summary>
        public override int GetRowsAffected()
        {
            int result = 0;

            while (true)
            {
                this.CheckTimeout();
                result += Cursor.ExecuteAll();

                if (this.initialized)
                {
                    if (!this.TryAdvance())
                    {
                        break;
                    }
                }
                else if (this.AllReady())
                {
                    this.initialized = true;
                }
                else
                {
                    lock (this.syncLock)
                    {
                        ConnectionStringParser.Wait(this.syncLock, 20);
                    }
                }
            }

            return result;
        }
    }
    #endregion
}
