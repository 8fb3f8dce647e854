/*
 * Keeps a RecordCore for translation and forwards write-style calls to an optional
 * IRecordListener. The core is built with this bridge and a context that falls back to the bridge,
 * then preset with l, y and G; a failure at any step ends in BridgeException after Dispose. The
 * Write methods are virtual, drop their calls when there is no listener, and pass their arguments
 * unchanged to one listener method each.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements IFieldSink over RecordBridgeBase; FieldBridge and SchemaBridge implement the same
    /// interface.
    /// </summary>
    internal class RecordBridge : RecordBridgeBase, IFieldSink, IDisposable
    {
        public RecordBridge() : this((IRecordListener)null) { }
        public RecordBridge(IRecordListener listener) : this(listener, null) { }

        private RecordCore _core = null;
        IRecordListener _listener = null;

        /// <summary>
        /// A null context means the core receives this bridge as its context too.
        /// </summary>
        public RecordBridge(IRecordListener listener, object context)
        {
            _listener = listener;
            // The presets run in this order. A CoreException releases any partly preset core and
            // comes out as BridgeException.
            try { _core = new RecordCore(this, context == null ? this : context); _core.l((false)); _core.y(0); _core.G((false)); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// _core becomes null, so repeat calls return at once, and Translate would then throw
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
        /// Only CoreException is wrapped; anything else from TB propagates as is.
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
        /// Passes four arguments to t; no other Write method uses t.
        /// </summary>
        public virtual void WriteOpen(string query, string queryServices, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.t(query, queryServices, queryInputs, queryOutputs);
        }

        public virtual void WriteClose(string query, string verb, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(query, verb, client);
        }

        public virtual void WriteFlush()
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.X();
        }

        public virtual void WriteSpan(string command, string commandServices, int commandInputs, string commandOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.k(command, commandServices, commandInputs, commandOutputs);
        }

        /// <summary>
        /// rowNumber and statusDescription go to y as given.
        /// </summary>
        public virtual void WriteIndex(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.y(rowNumber, statusDescription);
        }

        public virtual void WriteName(string tableName, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(tableName, query);
        }

        /// <summary>
        /// Both tables and both aliases reach W in the argument order shown.
        /// </summary>
        public virtual void WriteValue(string firstTable, string secondTable, string firstAlias, string secondAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W(firstTable, secondTable, firstAlias, secondAlias);
        }

        /// <summary>
        /// The result name, query and parameters pass to w in that order.
        /// </summary>
        public virtual void WritePair(string resultName, string query, string queryParameters)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(resultName, query, queryParameters);
        }

        public virtual void WriteItem(string suppliedName, string generatedName, string hashingText)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.o(suppliedName, generatedName, hashingText);
        }

        /// <summary>
        /// Calls the one-string b; WriteRecord reaches the eight-parameter b.
        /// </summary>
        public virtual void WriteTag(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.b(tableName);
        }

        public virtual void WriteBlock(string startTable, string startAlias, string endTable, string endAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.R(startTable, startAlias, endTable, endAlias);
        }

        /// <summary>
        /// All eight arguments, including the separate int counts queryParams and statementParams,
        /// go to b unchanged.
        /// </summary>
        public virtual void WriteRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, string statementType, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.b(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementType, statementParams);
        }
    }
}
