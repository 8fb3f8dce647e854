/*
 * Wraps a ReportCore for translation and relays warnings and progress to an optional
 * IReportListener. The constructor builds the core with this bridge and a context defaulting to
 * the bridge, then applies eleven presets, three of them fresh empty byte arrays. Dispose releases
 * the core.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    internal class ReportBridge : TranslatorBase, IReportSink, IDisposable
    {
        public ReportBridge() : this((IReportListener)null) { }
        public ReportBridge(IReportListener listener) : this(listener, null) { }

        private ReportCore _core = null;
        IReportListener _listener = null;

        public ReportBridge(IReportListener listener, object context)
        {
            _listener = listener;
            // A CoreException thrown while building or presetting the core releases any partly
            // preset core and comes out as BridgeException.
            try { _core = new ReportCore(this, context == null ? this : context); _core.l(0); _core.t(0); _core.c(""); _core.m(new byte[0]); _core.O(new byte[0]); _core.I(new byte[0]); _core.OI(""); _core.U(""); _core.OJ((false)); _core.d(0); _core.z((false)); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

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
        /// rowNumber and statusDescription go to the listener's y unchanged; nothing happens
        /// without a listener.
        /// </summary>
        public virtual void ReportWarning(int rowNumber, string statusDescription)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.y(rowNumber, statusDescription);
        }

        public virtual void ReportProgress(long offset, int col)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(offset, col);
        }
    }
}
