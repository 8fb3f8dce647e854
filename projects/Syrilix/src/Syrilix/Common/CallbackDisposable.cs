using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Runs the given action when disposed, e.g. to restore a setting at the end of a using block.
    /// </summary>
    internal class CallbackDisposable : IDisposable
    {
        private readonly Action _callback;

        public CallbackDisposable(Action callback)
        {
            _callback = callback;
        }

        public void Dispose()
        {
            _callback();
        }
    }
}
