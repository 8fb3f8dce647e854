using System;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Free returns an item to the queue for retry. Finish removes it as processed, whether it
    /// succeeded or failed.
    /// </summary>
    internal interface ILockingContext<in T>: IDisposable
    {
        bool TryLock(T item);
        void Free(T item);
        void Finish(T item);
    }
}
