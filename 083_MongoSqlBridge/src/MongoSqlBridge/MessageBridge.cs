/*
 * Drives a MessageCore that takes message envelopes and translates text, and relays send-style
 * calls to an optional IMessageListener. The constructor creates the core with this bridge and a
 * context defaulting to the bridge, then applies sixteen presets in a fixed order. WriteText and
 * WriteEnvelope each wrap their input in a new MessageEnvelope and pass it to the core's Tf, and
 * Translate goes through TB; all three turn CoreException into BridgeException. The Send methods
 * reach only the listener and do nothing when it is null.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    internal class MessageBridge : MessageBridgeBase, IMessageSink, IDisposable
    {
        public MessageBridge() : this((IMessageListener)null) { }
        public MessageBridge(IMessageListener listener) : this(listener, null) { }

        private MessageCore _core = null;
        IMessageListener _listener = null;

        /// <summary>
        /// Of the sixteen presets, only d and TA get values other than empty or zero: d gets
        /// "write" and TA gets 60. ph is given 0L, so it takes a long.
        /// </summary>
        public MessageBridge(IMessageListener listener, object context)
        {
            this._listener = listener;
            // The core gets a long list of presets in this order. A CoreException at any point
            // releases any partly preset core and comes out as BridgeException.
            try { _core = new MessageCore(this, context == null ? this : context); _core.vZ(""); _core.ss(""); _core.vx(0); _core.S(0); _core.pI(0); _core.sA(""); _core.y(""); _core.x(""); _core.G(0); _core.q(""); _core.d("write"); _core.sT(""); _core.iY(0); _core.TA(60); _core.ph(0L); _core.sV(""); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        /// <summary>
        /// Second calls do nothing; afterwards WriteText and WriteEnvelope throw
        /// NullReferenceException, which is not wrapped.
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
        /// Each call builds a fresh envelope from text alone; WriteEnvelope is the form that also
        /// supplies code, kind and detail.
        /// </summary>
        public void WriteText(string text)
        {
            try {_core.Tf(new MessageEnvelope(text)); } catch (CoreException ex) { throw new BridgeException(ex); }
        }

        /// <summary>
        /// Arguments go into the envelope constructor in the order code, kind, text, detail, and
        /// the envelope then goes to Tf.
        /// </summary>
        public void WriteEnvelope(int code, string kind, string text, string detail)
        {
            try { _core.Tf(new MessageEnvelope(code, kind, text, detail)); } catch (CoreException ex) { throw new BridgeException(ex); }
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
        /// With no listener, this and the other Send methods return without effect; all of them are
        /// virtual.
        /// </summary>
        public virtual void SendIndex(int batchSize, string batchType)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(batchSize, batchType);
        }

        public virtual void SendName(string query, int queryInputs, string queryOutputs)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.G(query, queryInputs, queryOutputs);
        }

        /// <summary>
        /// Six strings go to f in order; SendData's array overload reaches a five-argument f.
        /// </summary>
        public virtual void SendHeader(string query, string queryService, string queryInputs, string queryOutputs, string resultName, string client)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.f(query, queryService, queryInputs, queryOutputs, resultName, client);
        }

        public virtual void SendValue(int resultSet, string resultSetName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.U(resultSet, resultSetName);
        }

        /// <summary>
        /// Forwards an int, unlike SendFlags, which sends a row string and a bool array to V.
        /// </summary>
        public virtual void SendFlag(int value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.c(value);
        }

        public virtual void SendTag(int resultSet, string resultSetName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.N(resultSet, resultSetName);
        }

        public virtual void SendText(string command, string service)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.p(command, service);
        }

        public virtual void SendPair(int rowNumber, string columns, string resultset)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.y(rowNumber, columns, resultset);
        }

        public virtual void SendFlags(string rowNumber, bool[] columns)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.V(rowNumber, columns);
        }

        public virtual void SendList(string command, string service)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.l(command, service);
        }

        public virtual void SendBlock(string log, string message, string source, string tags, string jsonLog, bool failed)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.L(log, message, source, tags, jsonLog, failed);
        }

        /// <summary>
        /// Both arrays reach f as the same references; this method makes no copy.
        /// </summary>
        public virtual void SendData(byte[] bytes, string rowNumber, string columns, string resultset, bool[] isCastNeeded)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.f(bytes, rowNumber, columns, resultset, isCastNeeded);
        }

        /// <summary>
        /// This overload takes a single string and calls r(string), while SendIndex calls r(int,
        /// string).
        /// </summary>
        public virtual void SendData(string text)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.r(text);
        }

        public virtual void SendCount(int count)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.D(count);
        }

        public virtual void SendNamed(string paramName, int paramType, string paramValue)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.w(paramName, paramType, paramValue);
        }

        public virtual void SendRange(int id, long n, int len, byte[] data)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(id, n, len, data);
        }
    }
}
