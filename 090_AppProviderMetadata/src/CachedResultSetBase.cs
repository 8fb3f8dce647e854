/*
 * Serves as the base for result sets whose rows come from background ScanJob sources instead of a
 * ready cursor. Subclasses run a polling loop over the shared state. While not every source
 * reports complete, they wait on syncLock. After that, they repeatedly move queued ResultPairs
 * into the BatchExecutor with TryAdvance and read rows from it, stopping once no source yields
 * more. The deadline is checked on each pass, and Close stops every source before closing the
 * cursor.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
    #region CachedResultSetBase
    internal abstract class CachedResultSetBase : IResultSet
    {
        /// <summary>
        /// Absolute deadline in Clock time, not a duration; zero or negative disables the check.
        /// </summary>
        protected internal long Timeout;
        protected internal string[] currentRow;
        /// <summary>
        /// Stays null when context or select is null, so subclasses built that way must override
        /// every member that reads it.
        /// </summary>
        protected internal ColumnInfo[] Columns;
        protected internal BatchExecutor Cursor;
        protected internal ItemList<ScanJob> Sources;
        protected internal RedisClusterSession session;

        /// <summary>
        /// initialized turns true once, the first time AllReady succeeds; until then subclasses
        /// wait on syncLock in steps of 20 instead of pulling results.
        /// </summary>
        protected internal Object syncLock = new Object();
        protected internal bool initialized = false;

        public abstract bool Next();

        public abstract Object GetValue(int columnIndex, int aiDataType);

        protected internal CachedResultSetBase(long queryTimeout, SqlContext context, SqlQueryStatement select, ItemList<ScanJob> sources,
            RedisClusterSession session)
        {
            this.Sources = sources;
            this.Timeout = queryTimeout;
            this.session = session;
            this.Cursor = new BatchExecutor(session);

            if(context != null && select != null)
            {
                Columns = ResultSetBase.BuildMetaInfo(select, context);
            }
        }

        /// <summary>
        /// Forward-only: positioning and moving back are not supported and report false.
        /// </summary>
        public virtual bool Absolute(int index)
        {
            bool result = false;
            return result;
        }

        public virtual int GetRowsAffected()
        {
            int result = -1;
            return result;
        }

        public virtual bool Previous()
        {
            bool result = false;
            return result;
        }

        public virtual void Close()
        {
            for(int i=0; i < Sources.Size(); i++)
            {
                Sources.Get(i).Stop();
            }

            Cursor.Close();
        }

        public virtual Object GetValue(int columnIndex)
        {
            Object result = GetValue(columnIndex, this.Columns[columnIndex].GetDataType());
            return result;
        }

        public virtual ColumnInfo[] GetMetadata()
        {
            ColumnInfo[] result = this.Columns;
            return result;
        }

        public virtual int GetColumnCount()
        {
            int result = this.Columns.Length;
            return result;
        }


        public virtual void AddNextPageWatcher(INextPageWatcher watcher)
        {
        }

        /// <summary>
        /// True when every source is complete; an empty source list counts as ready.
        /// </summary>
        protected internal bool AllReady()
        {
            bool result = true;

            for(int i=0; i < Sources.Size(); i++)
            {
                ScanJob source = Sources.Get(i);

                if(!source.IsComplete())
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Drains each source in turn until TakeResult returns null, queuing each pair's group and
        /// buffer on the cursor. Returns true if at least one pair was queued, which callers treat
        /// as meaning more rows may follow.
        /// </summary>
        protected internal bool TryAdvance()
        {
            bool result = false;

            for(int i = 0; i < this.Sources.Size(); i++)
            {
                ScanJob source = Sources.Get(i);

                while(true)
                {
                    ResultPair pair = source.TakeResult();

                    if (pair == null)
                    {
                        break;
                    }

                    Cursor.AddCommand(pair.Context, pair.Result);
                    result = true;
                }
            }
            return result;
        }


        protected internal void CheckTimeout()
        {
            // Stops every source, closes the cursor and disconnects the session before the
            // exception leaves, unlike ResultSetBase.CheckTimeout, which only throws.
            if (this.Timeout > 0 && Clock.GetCurrentTime() > this.Timeout)
            {
                this.Close();
                session.Disconnect();
                throw new RedisTimeoutException("The Query timeout has been reached. Please specify a larger value for QueryTimeout and try again.");
            }
        }
    }
    #endregion
}
