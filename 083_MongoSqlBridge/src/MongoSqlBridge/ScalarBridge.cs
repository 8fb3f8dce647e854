/*
 * Wraps a ScalarCore for translation and forwards four scalar calls to an optional
 * IScalarListener. The core is built with this bridge and a context defaulting to the bridge, then
 * given one preset, h(false). Dispose releases the core, and Translate needs it still present.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements only IDisposable beyond its base class; the caller must Dispose it.
    /// </summary>
    internal class ScalarBridge : ScalarBridgeBase, IDisposable
    {
        public ScalarBridge() : this((IScalarListener)null) { }
        public ScalarBridge(IScalarListener listener) : this(listener, null) { }

        private ScalarCore _core = null;
        IScalarListener _listener = null;

        public ScalarBridge(IScalarListener listener, object context)
        {
            _listener = listener;
            // A CoreException during construction or the single preset releases any created core
            // and comes out as BridgeException.
            try { _core = new ScalarCore(this, context == null ? this : context); _core.h((false)); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        public void Dispose()
        {
            bool noCore = _core == null;

            if (!noCore)
            {
                _core.Dispose(); _core = null;
            }
        }

        public string Translate(string text)
        {
            try
            {
                return _core.TB(text);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Virtual, and a no-op without a listener, like the other three forwarding methods.
        /// </summary>
        public virtual void ScalarIndex(int offset, string col)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.t(offset, col);
        }

        /// <summary>
        /// n, len, count and the data array reach y as given; this method makes no copy of the
        /// array.
        /// </summary>
        public virtual void ScalarRange(long n, int len, int count, bool[] data)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.y(n, len, count, data);
        }

        /// <summary>
        /// k receives the column name and flag unchanged.
        /// </summary>
        public virtual void ScalarFlag(string columnName, bool value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.k(columnName, value);
        }

        public virtual void ScalarText(string endpoint)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(endpoint);
        }
    }
}
