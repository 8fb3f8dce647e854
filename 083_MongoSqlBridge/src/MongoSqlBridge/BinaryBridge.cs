/*
 * Wraps a BinaryCore for text translation and relays indexed, byte and record writes to an
 * optional IBinaryListener. The constructor builds the core, handing it this bridge and a context
 * that defaults to the bridge itself, then presets it. Translate goes through the core, while the
 * three Write methods reach only the listener. Dispose releases the core once.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    internal class BinaryBridge : BinaryBridgeBase, IValueSink, IDisposable
    {
        public BinaryBridge() : this((IBinaryListener)null) { }
        public BinaryBridge(IBinaryListener listener) : this(listener, null) { }

        private BinaryCore _core = null;
        IBinaryListener _listener = null;

        /// <summary>
        /// A null context is replaced by this bridge, so the core always receives a non-null
        /// context object.
        /// </summary>
        public BinaryBridge(IBinaryListener listener, object context)
        {
            _listener = listener;
            // A CoreException during construction or presets releases any created core and comes
            // out as BridgeException.
            try { _core = new BinaryCore(this, context == null ? this : context); _core.k(0); _core.b(""); _core.y(0); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        public void Dispose()
        {
            bool noCore = _core == null;

            if (!noCore)
            {
                _core.Dispose(); _core = null;
            }
        }

        /// <summary>
        /// Call only before Dispose: afterwards _core is null and this throws
        /// NullReferenceException, which is not wrapped.
        /// </summary>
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
        /// With no listener the call is dropped silently; being virtual, a subclass can handle it
        /// instead.
        /// </summary>
        public virtual void WriteIndexed(int statementId, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.c(statementId, query);
        }

        public virtual void WriteBytes(byte[] data)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.m(data);
        }

        public virtual void WriteRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.G(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementParams);
        }
    }
}
