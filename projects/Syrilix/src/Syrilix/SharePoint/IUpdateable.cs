using System;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// A write that the query executor sends in a batch: Update queues it, the executor reports the outcome,
    /// and Recover makes it ready to be queued again after a failed request.
    /// </summary>
    internal interface IUpdateable
    {
        void Update();
        void OnUpdateCommitted();
        void OnUpdateFailed(Exception ex);
        void Recover();
    }
}
