/*
 * Holds a cancellation flag and an exception result that several threads can share, with every
 * read and every write taken under one private lock.
 */
using System;

namespace Syrilix.Data.Synchronization.UI
{
    internal class LinkButtonContext
    {
        private readonly object _sync = new object();

        private bool _cancelled;
        /// <summary>
        /// A null value means no exception has been stored.
        /// </summary>
        private Exception _LinkButtonResult;

        public bool Cancelled
        {
            get
            {
                lock (_sync)
                {
                    return _cancelled;
                }
            }
        }
        
        public Exception LinkButtonResult
        {
            get
            {
                lock (_sync)
                {
                    return _LinkButtonResult;
                }
            }

            set
            {
                lock (_sync)
                {
                    _LinkButtonResult = value;
                }
            }
        }

        /// <summary>
        /// Cancellation is one-way: nothing in this class resets the flag once it is set.
        /// </summary>
        public void Cancel()
        {
            lock (_sync)
            {
                _cancelled = true;
            }
        }
    }
}
