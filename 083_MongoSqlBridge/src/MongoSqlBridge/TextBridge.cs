/*
 * Wraps a TextCore for translation and relays indexed, byte and record calls to an optional
 * ITextListener. The core is built with this bridge and a context defaulting to the bridge, then
 * preset with k, b and y.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    internal class TextBridge : TTL, IValueSink, IDisposable
    {
        public TextBridge() : this((ITextListener)null) { }
        public TextBridge(ITextListener listener) : this(listener, null) { }

        private TextCore _core = null;
        ITextListener _listener = null;

        public TextBridge(ITextListener listener, object context)
        {
            _listener = listener;
            // A CoreException during setup is wrapped in BridgeException and thrown.
            try { _core = new TextCore(this, context == null ? this : context); _core.k(0); _core.b(""); _core.y(0); }
            catch (CoreException ex)
            {
                // Disposes the core inline. The null check covers a throw from the TextCore
                // constructor itself, where there is nothing to release.
                if (_core != null) { _core.Dispose(); _core = null; }
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Repeat calls do nothing; Translate needs the core and throws NullReferenceException once
        /// it is gone.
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
        /// No-op without a listener; otherwise w gets both arguments.
        /// </summary>
        public virtual void TextIndex(int statementId, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(statementId, query);
        }

        /// <summary>
        /// Calls R(byte[]) here; TextRecord calls the seven-argument R overload.
        /// </summary>
        public virtual void TextBytes(byte[] data)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.R(data);
        }

        public virtual void TextRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.R(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementParams);
        }
    }
}
