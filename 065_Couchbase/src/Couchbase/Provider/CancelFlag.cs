/*
 * One-way cancellation flag: Cancel sets a volatile field so that other threads see the write.
 */
using System;
namespace Couchbase.Provider
{
    internal class CancelFlag
    {
        public void Cancel()
        {
            cancelled = true;
        }
        private volatile Boolean cancelled = false;
        public CancelFlag()
        {
        }
    }
}
