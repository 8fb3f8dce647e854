/*
 * Holds a FieldCore used only for translation and passes stream-style calls on to an optional
 * IFieldListener. Construction builds the core with this bridge and a context that defaults to the
 * bridge, then presets l, y and G; a CoreException unwinds through Dispose. Every virtual stream
 * method drops its call when there is no listener and otherwise forwards the arguments unchanged
 * to a single listener method.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements IFieldSink, shared with RecordBridge and SchemaBridge.
    /// </summary>
    internal class FieldBridge : FieldBridgeBase, IFieldSink, IDisposable
    {
        internal static byte[] Buffer;

        public FieldBridge() : this((IFieldListener)null) { }
        public FieldBridge(IFieldListener listener) : this(listener, null) { }

        private FieldCore _core = null;
        IFieldListener _listener = null;

        /// <summary>
        /// A null context is replaced with the bridge itself before the core sees it.
        /// </summary>
        public FieldBridge(IFieldListener listener, object context)
        {
            _listener = listener;
            // A CoreException while building or presetting the core releases any partly preset
            // core and comes out as BridgeException.
            try { _core = new FieldCore(this, context == null ? this : context); _core.l((false)); _core.y(0); _core.G((false)); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// Repeated calls find _core null and return; core-backed methods fail afterwards with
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
        /// Returns whatever TB produces; a CoreException becomes BridgeException, so callers deal
        /// with one bridge-level type.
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
        /// Reaches r, unlike EndStream and StreamRecord, which both reach overloads of t.
        /// </summary>
        public virtual void BeginStream(string query, string queryServices, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(query, queryServices, queryInputs, queryOutputs);
        }

        public virtual void EndStream(string query, string verb, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.t(query, verb, client);
        }

        public virtual void FlushStream()
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.G();
        }

        public virtual void BeginSpan(string command, string commandServices, int commandInputs, string commandOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.U(command, commandServices, commandInputs, commandOutputs);
        }

        /// <summary>
        /// Passes rowNumber and statusDescription to I; rowNumber gets no range check.
        /// </summary>
        public virtual void StreamIndex(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(rowNumber, statusDescription);
        }

        /// <summary>
        /// y gets the table name first, then the query.
        /// </summary>
        public virtual void StreamName(string tableName, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.y(tableName, query);
        }

        public virtual void StreamValue(string firstTable, string secondTable, string firstAlias, string secondAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.N(firstTable, secondTable, firstAlias, secondAlias);
        }

        public virtual void StreamPair(string resultName, string query, string queryParameters)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.k(resultName, query, queryParameters);
        }

        /// <summary>
        /// W receives the supplied name, generated name and hashing text unchanged.
        /// </summary>
        public virtual void StreamItem(string suppliedName, string generatedName, string hashingText)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W(suppliedName, generatedName, hashingText);
        }

        public virtual void StreamTag(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.s(tableName);
        }

        public virtual void StreamBlock(string startTable, string startAlias, string endTable, string endAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.p(startTable, startAlias, endTable, endAlias);
        }

        /// <summary>
        /// Forwards all eight arguments in order to the eight-parameter t overload.
        /// </summary>
        public virtual void StreamRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, string statementType, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.t(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementType, statementParams);
        }
    }
}
