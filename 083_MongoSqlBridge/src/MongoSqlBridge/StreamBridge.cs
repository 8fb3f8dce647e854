/*
 * Wraps a StreamCore for translation and relays stream events to an optional IStreamListener. The
 * constructor builds the core with this bridge and a context defaulting to the bridge, then
 * presets d, c, y and h in order. On CoreException it disposes the core inline instead of calling
 * Dispose, with the same effect. The Stream methods are virtual, drop their calls without a
 * listener, and otherwise forward their arguments unchanged to one listener method.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements IEventSink, as EventBridge and TraceBridge do.
    /// </summary>
    internal class StreamBridge : StreamBridgeBase, IEventSink, IDisposable
    {
        public StreamBridge() : this((IStreamListener)null) { }
        public StreamBridge(IStreamListener listener) : this(listener, null) { }

        private StreamCore _core = null;
        IStreamListener _listener = null;

        public StreamBridge(IStreamListener listener, object context)
        {
            _listener = listener;
            // The presets run in this order. A CoreException releases any created core and is
            // rethrown wrapped in BridgeException.
            try { _core = new StreamCore(this, context == null ? this : context); _core.d(0); _core.c(""); _core.y(0); _core.h(""); }
            catch (CoreException ex)
            {
                // The null check covers a failure inside the StreamCore constructor, when _core
                // was never assigned.
                if (_core != null) { _core.Dispose(); _core = null; }
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Idempotent: the null test makes repeat calls return at once.
        /// </summary>
        public void Dispose()
        {
            bool noCore = _core == null;

            if (!noCore)
            {
                _core.Dispose(); _core = null;
            }
        }

        /// <summary>
        /// After Dispose, _core is null and this throws NullReferenceException, which is not
        /// converted to BridgeException.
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
        /// Calls w with four arguments; StreamPair calls the three-argument w.
        /// </summary>
        public virtual void StreamOpen(string query, string queryServices, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(query, queryServices, queryInputs, queryOutputs);
        }

        public virtual void StreamField(string query, string verb, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(query, verb, client);
        }

        public virtual void StreamClose()
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.X();
        }

        public virtual void StreamSection(string command, string commandServices, int commandInputs, string commandOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.d(command, commandServices, commandInputs, commandOutputs);
        }

        /// <summary>
        /// b receives rowNumber and statusDescription as given.
        /// </summary>
        public virtual void StreamIndex(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.b(rowNumber, statusDescription);
        }

        /// <summary>
        /// l gets the table name first, then the query.
        /// </summary>
        public virtual void StreamName(string tableName, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.l(tableName, query);
        }

        public virtual void StreamValue(string firstTable, string secondTable, string firstAlias, string secondAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.i(firstTable, secondTable, firstAlias, secondAlias);
        }

        public virtual void StreamPair(string resultName, string query, string queryParameters)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(resultName, query, queryParameters);
        }

        /// <summary>
        /// o receives the supplied name, generated name and hashing text unchanged.
        /// </summary>
        public virtual void StreamItem(string suppliedName, string generatedName, string hashingText)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.o(suppliedName, generatedName, hashingText);
        }

        /// <summary>
        /// G is reached only from here.
        /// </summary>
        public virtual void StreamTag(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.G(tableName);
        }

        /// <summary>
        /// n takes both table and alias pairs in order.
        /// </summary>
        public virtual void StreamBlock(string startTable, string startAlias, string endTable, string endAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.n(startTable, startAlias, endTable, endAlias);
        }

        /// <summary>
        /// All eight arguments pass to L in the same order.
        /// </summary>
        public virtual void StreamRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, string statementType, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.L(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementType, statementParams);
        }
    }
}
