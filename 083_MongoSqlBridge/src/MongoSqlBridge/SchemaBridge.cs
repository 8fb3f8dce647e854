/*
 * Holds a TrN core, used only by Translate, and forwards scope and setter-style calls to an
 * optional IBinaryListener2. The constructor builds the core with this bridge and a context
 * defaulting to the bridge, then presets l, y and G in that order. Each virtual forwarding method
 * checks for a listener and, if one is present, passes its arguments unchanged to one listener
 * method. Dispose releases the core and can be repeated.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Derives from TTk and implements IFieldSink, like FieldBridge and RecordBridge.
    /// </summary>
    internal class SchemaBridge : TTk, IFieldSink, IDisposable
    {
        public SchemaBridge() : this((IBinaryListener2)null) { }
        public SchemaBridge(IBinaryListener2 listener) : this(listener, null) { }

        private TrN _core = null;
        IBinaryListener2 _listener = null;

        /// <summary>
        /// Passing a null context hands the core this bridge as its context.
        /// </summary>
        public SchemaBridge(IBinaryListener2 listener, object context)
        {
            _listener = listener;
            // The presets run in this order. A CoreException releases any partly preset core and
            // comes out as BridgeException.
            try { _core = new TrN(this, context == null ? this : context); _core.l((false)); _core.y(0); _core.G((false)); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// Nulls _core, so later Dispose calls return at once and Translate throws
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
        /// A CoreException from TB becomes BridgeException; other exception types are not caught.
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
        /// Reaches the four-argument m; SetIndex reaches the m(int, string) overload.
        /// </summary>
        public virtual void OpenScope(string query, string queryServices, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.m(query, queryServices, queryInputs, queryOutputs);
        }

        /// <summary>
        /// Calls P(string, string, string); SetTag calls the one-string P.
        /// </summary>
        public virtual void CloseScope(string query, string verb, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.P(query, verb, client);
        }

        public virtual void FlushScope()
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.c();
        }

        /// <summary>
        /// Passes four arguments to g; SetName uses g(string, string).
        /// </summary>
        public virtual void OpenSpan(string command, string commandServices, int commandInputs, string commandOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.g(command, commandServices, commandInputs, commandOutputs);
        }

        public virtual void SetIndex(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.m(rowNumber, statusDescription);
        }

        public virtual void SetName(string tableName, string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.g(tableName, query);
        }

        /// <summary>
        /// Passes four strings to k; SetPair uses the three-string k.
        /// </summary>
        public virtual void SetValue(string firstTable, string secondTable, string firstAlias, string secondAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.k(firstTable, secondTable, firstAlias, secondAlias);
        }

        public virtual void SetPair(string resultName, string query, string queryParameters)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.k(resultName, query, queryParameters);
        }

        /// <summary>
        /// W receives the names and hashing text in order.
        /// </summary>
        public virtual void SetItem(string suppliedName, string generatedName, string hashingText)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W(suppliedName, generatedName, hashingText);
        }

        public virtual void SetTag(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.P(tableName);
        }

        /// <summary>
        /// q gets the start table, start alias, end table and end alias in that order.
        /// </summary>
        public virtual void SetBlock(string startTable, string startAlias, string endTable, string endAlias)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.q(startTable, startAlias, endTable, endAlias);
        }

        /// <summary>
        /// All eight arguments go to r unchanged, in declaration order.
        /// </summary>
        public virtual void SetRecord(int statementId, string query, int queryParams, string queryParamList, string statementText, string nativeStatementParamList, string statementType, int statementParams)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(statementId, query, queryParams, queryParamList, statementText, nativeStatementParamList, statementType, statementParams);
        }
    }
}
