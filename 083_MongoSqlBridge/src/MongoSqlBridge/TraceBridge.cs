/*
 * Wraps a TraceCore for translation and forwards trace calls to an optional ITraceListener. The
 * constructor creates the core with this bridge and a context defaulting to the bridge, then
 * presets d, c, y and h. Each virtual Trace method does nothing without a listener and otherwise
 * passes its arguments unchanged to one listener method.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Derives from TTB and implements IEventSink, as EventBridge and StreamBridge do.
    /// </summary>
    internal class TraceBridge : TTB, IEventSink, IDisposable
    {
        public TraceBridge() : this((ITraceListener)null) { }
        public TraceBridge(ITraceListener listener) : this(listener, null) { }

        private TraceCore _core = null;
        ITraceListener _listener = null;

        /// <summary>
        /// A null context is replaced with this bridge.
        /// </summary>
        public TraceBridge(ITraceListener listener, object context)
        {
            _listener = listener;
            // The presets run in this order. A CoreException releases any partly preset core and
            // comes out as BridgeException.
            try { _core = new TraceCore(this, context == null ? this : context); _core.d(0); _core.c(""); _core.y(0); _core.h(""); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// Nulling _core makes repeat calls no-ops and leaves Translate throwing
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

        /// <summary>
        /// Only CoreException is converted; other exceptions from TB escape as they are.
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
        /// Calls b with four arguments; no other Trace method reaches b.
        /// </summary>
        public virtual void TraceOpen(string query, string queryServices, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.b(query, queryServices, queryInputs, queryOutputs);
        }

        public virtual void TraceField(string query, string verb, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W(query, verb, client);
        }

        public virtual void TraceClose()
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.P();
        }

        public virtual void TraceSection(string command, string commandServices, int commandInputs, string commandOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.l(command, commandServices, commandInputs, commandOutputs);
        }

        /// <summary>
        /// y gets rowNumber and statusDescription unchanged.
        /// </summary>
        public virtual void TraceIndex(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.y(rowNumber, statusDescription);
        }

        /// <summary>
        /// Calls I(string, string); TracePair calls the three-string I.
        /// </summary>
        public virtual void TraceName(string tableName, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(tableName, query);
        }

        /// <summary>
        /// r gets both tables, then both aliases.
        /// </summary>
        public virtual void TraceValue(string firstTable, string secondTable, string firstAlias, string secondAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(firstTable, secondTable, firstAlias, secondAlias);
        }

        public virtual void TracePair(string resultName, string query, string queryParameters)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(resultName, query, queryParameters);
        }

        /// <summary>
        /// s receives the three names unchanged.
        /// </summary>
        public virtual void TraceItem(string suppliedName, string generatedName, string hashingText)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.s(suppliedName, generatedName, hashingText);
        }

        /// <summary>
        /// Calls the one-string L; TraceRecord calls the eight-argument L.
        /// </summary>
        public virtual void TraceTag(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.L(tableName);
        }

        /// <summary>
        /// X gets the start table, start alias, end table and end alias in order.
        /// </summary>
        public virtual void TraceBlock(string startTable, string startAlias, string endTable, string endAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.X(startTable, startAlias, endTable, endAlias);
        }

        /// <summary>
        /// Passes all eight arguments to L in the order declared.
        /// </summary>
        public virtual void TraceRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, string statementType, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.L(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementType, statementParams);
        }
    }
}
