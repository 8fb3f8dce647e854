/*
 * Tracks one queued client operation from the moment it is added to a request until its outcome is
 * reported exactly once. AddToClientContext queues it, EvaluateResult reads its exception scope
 * after the request has run, and Fail reports an error raised outside the request. Once an outcome
 * has been reported, the Processed flag turns every later call into a no-op.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// One operation of a connection's batch: it is queued into the client context inside its own exception
    /// scope, and after the request its scope tells whether it succeeded.
    /// </summary>
    internal class BatchItem
    {
        private readonly Func<ClientRuntimeContext, ExceptionHandlingScope> _addToContext;
        private readonly Action _onSuccess;
        private readonly Action<Exception> _onError;
        private ExceptionHandlingScope _scope;

        public BatchItem(Func<ClientRuntimeContext, ExceptionHandlingScope> addToContext, Action onSuccess, Action<Exception> onError, bool useRetry)
        {
            _addToContext = addToContext;
            _onSuccess = onSuccess;
            _onError = onError;
            UseRetry = useRetry;
        }

        public bool UseRetry { get; }
        public bool Processed { get; private set; }

        public void AddToClientContext(ClientRuntimeContext context)
        {
            if (Processed) return;
            try
            {
                // If the delegate throws, the item fails at once and its scope stays unset.
                _scope = _addToContext(context);
            }
            catch (Exception ex)
            {
                Fail(ex);
            }
        }

        public void EvaluateResult()
        {
            if (Processed) return;
            // A scope that was never set counts as a success here.
            if (_scope != null && _scope.HasException)
            {
                Fail(new SharePointScopeException(_scope));
                return;
            }
            // Processed is set before the callback runs. An exception thrown by _onSuccess
            // therefore goes to _onError once and cannot lead to a second report.
            Processed = true;
            try
            {
                _onSuccess();
            }
            catch (Exception ex)
            {
                _onError(ex);
            }
        }

        public void Fail(Exception error)
        {
            if (Processed) return;
            Processed = true;
            _onError(error);
        }
    }
}
