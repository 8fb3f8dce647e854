/*
 * Wraps a Tre core for translation and relays indexed, byte and record calls to an optional ShP
 * listener. The constructor builds the core with this bridge and a context that defaults to the
 * bridge, then presets k, b and y.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements IValueSink, like BinaryBridge and TextBridge.
    /// </summary>
    internal class ValueBridge : ValueBridgeBase, IValueSink, IDisposable
    {
        public ValueBridge() : this((ShP)null) { }
        public ValueBridge(ShP listener) : this(listener, null) { }

        private Tre _core = null;
        ShP _listener = null;

        public ValueBridge(ShP listener, object context)
        {
            _listener = listener;
            // A CoreException while building or presetting the core releases any created core and
            // comes out as BridgeException.
            try { _core = new Tre(this, context == null ? this : context); _core.k(0); _core.b(""); _core.y(0); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// Repeat calls do nothing; Translate then meets a null _core and throws
        /// NullReferenceException.
        /// </summary>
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
        /// No-op without a listener; otherwise X gets both arguments.
        /// </summary>
        public virtual void SetValueIndex(int statementId, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.X(statementId, query);
        }

        /// <summary>
        /// R receives the same array reference; this method makes no copy.
        /// </summary>
        public virtual void SetBytes(byte[] data)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.R(data);
        }

        /// <summary>
        /// L receives all seven arguments in the order declared.
        /// </summary>
        public virtual void SetValueRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.L(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementParams);
        }
    }
}
