/*
 * Keeps every item in exactly one of three sets: free, locked or finished. Items move between the
 * sets only under a lock on the list object itself, which the properties and every locking context
 * share. Each worker gets its own locking context. It claims a free item with TryLock, then either
 * returns it with Free or retires it with Finish, and Dispose returns whatever it still holds.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Items shared by several workers: a worker locks an item while it works on it, then frees it for another
    /// try or finishes it. Locks a worker still holds are freed when its locking context is disposed.
    /// </summary>
    internal class ProcessingList<T>
    {
        private readonly List<T> _free;
        private readonly HashSet<T> _locked = new HashSet<T>();
        private readonly List<T> _finished = new List<T>();

        public ProcessingList(IEnumerable<T> items)
        {
            _free = items.ToList();
        }

        public IEnumerable<T> FreeItems
        {
            // Returns a copy, so callers can enumerate it while workers keep changing the list.
            get { lock (this) return _free.ToArray(); }
        }

        public IEnumerable<T> FinishedItems
        {
            get { lock (this) return _finished.ToArray(); }
        }

        public bool IsCompleted
        {
            get { lock (this) return _free.Count == 0 && _locked.Count == 0; }
        }

        public ILockingContext<T> CreateLockingContext() => new LockingContext(this);

        private class LockingContext : ILockingContext<T>
        {
            private readonly ProcessingList<T> _list;
            private readonly HashSet<T> _mine = new HashSet<T>();

            public LockingContext(ProcessingList<T> list)
            {
                _list = list;
            }

            public bool TryLock(T item)
            {
                lock (_list)
                {
                    // Fails for an item that any context has locked or that is already finished,
                    // so two workers never hold the same item.
                    if (!_list._free.Remove(item)) return false;
                    _list._locked.Add(item);
                    _mine.Add(item);
                    return true;
                }
            }

            public void Free(T item)
            {
                lock (_list)
                {
                    // Items this context does not hold are ignored, so one worker cannot release
                    // another worker's item.
                    if (!_mine.Remove(item)) return;
                    _list._locked.Remove(item);
                    // A freed item goes to the end of the free list.
                    _list._free.Add(item);
                }
            }

            public void Finish(T item)
            {
                lock (_list)
                {
                    if (!_mine.Remove(item)) return;
                    _list._locked.Remove(item);
                    _list._finished.Add(item);
                }
            }

            public void Dispose()
            {
                foreach (var item in _mine.ToArray())
                    Free(item);
            }
        }
    }
}
