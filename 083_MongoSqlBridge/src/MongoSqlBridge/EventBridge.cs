/*
 * Owns an EventCore for translation and relays event-style calls to an optional IEventListener.
 * The constructor builds the core with this bridge and a context defaulting to the bridge, then
 * presets it with d, c, y and h; only Translate uses the core afterwards. Each Emit method is
 * virtual and forwards its arguments unchanged to one listener method, doing nothing when no
 * listener was given. Dispose releases the core and may be called repeatedly.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements IEventSink, which StreamBridge and TraceBridge implement as well.
    /// </summary>
    internal class EventBridge : EventBridgeBase, IEventSink, IDisposable
    {
        public EventBridge() : this((IEventListener)null) { }
        public EventBridge(IEventListener listener) : this(listener, null) { }

        private EventCore _core = null;
        IEventListener _listener = null;

        /// <summary>
        /// A null context is swapped for this bridge, so in that case the core is given the bridge
        /// twice.
        /// </summary>
        public EventBridge(IEventListener listener, object context)
        {
            _listener = listener;
            // The core is preset in this order. A CoreException at any step releases any partly
            // preset core and comes out as BridgeException.
            try { _core = new EventCore(this, context == null ? this : context); _core.d(0); _core.c(""); _core.y(0); _core.h(""); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// Setting _core to null makes a second Dispose a no-op, but Translate then throws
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
        /// Only CoreException is converted to BridgeException; other exceptions from TB pass
        /// through.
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
        /// Forwards to w with four arguments. EmitName, EmitPair and EmitTag reach other overloads
        /// of w, told apart only by parameter count and types.
        /// </summary>
        public virtual void EmitStart(string query, string queryServices, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(query, queryServices, queryInputs, queryOutputs);
        }

        /// <summary>
        /// Passes three strings to r; EmitIndex calls the r(int, string) overload.
        /// </summary>
        public virtual void EmitField(string query, string verb, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(query, verb, client);
        }

        public virtual void EmitEnd()
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W();
        }

        public virtual void EmitSection(string command, string commandServices, int commandInputs, string commandOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.d(command, commandServices, commandInputs, commandOutputs);
        }

        public virtual void EmitIndex(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(rowNumber, statusDescription);
        }

        public virtual void EmitName(string tableName, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(tableName, query);
        }

        public virtual void EmitValue(string firstTable, string secondTable, string firstAlias, string secondAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.i(firstTable, secondTable, firstAlias, secondAlias);
        }

        public virtual void EmitPair(string resultName, string query, string queryParameters)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(resultName, query, queryParameters);
        }

        /// <summary>
        /// The names and hashing text reach the listener's o unaltered.
        /// </summary>
        public virtual void EmitItem(string suppliedName, string generatedName, string hashingText)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.o(suppliedName, generatedName, hashingText);
        }

        public virtual void EmitTag(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(tableName);
        }

        public virtual void EmitBlock(string startTable, string startAlias, string endTable, string endAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.n(startTable, startAlias, endTable, endAlias);
        }

        /// <summary>
        /// All eight values pass to X in the same order, without validation or change.
        /// </summary>
        public virtual void EmitRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, string statementType, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.X(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementType, statementParams);
        }
    }
}
