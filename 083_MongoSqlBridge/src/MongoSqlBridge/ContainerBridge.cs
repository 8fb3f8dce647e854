/*
 * Wraps a ContainerCore. The constructor builds it with this bridge and a context defaulting to
 * the bridge, then applies twelve presets. Afterwards callers set the option and text, read two
 * indexed collections and a summary, translate, reset and test text, while the Notify methods
 * relay calls to an optional IContainerListener. Core-changing calls wrap CoreException in
 * BridgeException; the getters do not. Dispose nulls the core, after which core-backed methods
 * throw NullReferenceException.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Extends ContainerBridgeBase and implements IDisposable only; callers own the Dispose call.
    /// </summary>
    internal class ContainerBridge : ContainerBridgeBase, IDisposable
    {
        public ContainerBridge() : this((IContainerListener)null) { }
        public ContainerBridge(IContainerListener listener) : this(listener, null) { }

        private ContainerCore _core = null;
        IContainerListener _listener = null;

        /// <summary>
        /// No method of this class calls MJ, MQ, Mf, Mg, ML, Mu, Ms, MV, MH or MT again, so only MY
        /// and MK can be changed from here afterwards.
        /// </summary>
        public ContainerBridge(IContainerListener listener, object context)
        {
            _listener = listener;
            // The presets run in this order, and MY and MK start as true and empty, the same
            // setters SetOption and SetText call later. A CoreException releases any partly
            // preset core and comes out as BridgeException.
            try { _core = new ContainerCore(this, context == null ? this : context); _core.MY((true)); _core.MK(""); _core.MJ(""); _core.MQ(""); _core.Mf(""); _core.Mg((false)); _core.ML((true)); _core.Mu(""); _core.Ms(""); _core.MV(""); _core.MH(""); _core.MT(""); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        public void Dispose()
        {
            bool noCore = _core == null;

            if (!noCore)
            {
                _core.Dispose(); _core = null;
            }
        }

        public void SetOption(bool value)
        {
            try
            {
                _core.MY(value);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        public void SetText(string text)
        {
            try
            {
                _core.MK(text);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Counts y, whose elements GetItemName and GetItemValue cast to ContainerItem.
        /// </summary>
        public int GetItemCount()
        {
            int count = _core.y().Count;
            return count;
        }

        /// <summary>
        /// Reads r from the ContainerItem at index. An element of another type throws
        /// InvalidCastException, and CoreException is not wrapped here.
        /// </summary>
        public string GetItemName(int index)
        {
            string result = ((ContainerItem)_core.y()[index]).r();
            return result;
        }

        public string GetItemValue(int index)
        {
            string result = ((ContainerItem)_core.y()[index]).k();
            return result;
        }

        /// <summary>
        /// Counts m, the collection GetEntryName indexes; its elements are cast to CollectionItem.
        /// </summary>
        public int GetEntryCount()
        {
            int count = _core.m().Count;
            return count;
        }

        public string GetEntryName(int index)
        {
            string result = ((CollectionItem)_core.m()[index]).r();
            return result;
        }

        /// <summary>
        /// Reads d straight from the core with no exception wrapping.
        /// </summary>
        public string GetSummary()
        {
            string result = _core.d();
            return result;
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

        public void Reset()
        {
            try
            {
                _core.I();
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Returns the core's MN answer for text; failures surface as BridgeException, not as
        /// false.
        /// </summary>
        public bool HasText(string text)
        {
            try
            {
                return _core.MN(text);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Each Notify method does nothing without a listener. NotifyFlag maps to W(string), and
        /// NotifyIndex maps to W(int, string).
        /// </summary>
        public virtual void NotifyFlag(string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W(query);
        }

        /// <summary>
        /// Uses I(string); NotifyList uses the I(string, string[]) overload.
        /// </summary>
        public virtual void NotifyName(string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(query);
        }

        public virtual void NotifyPair(string rowNumber, string statusDescription, string detail, bool flag)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.t(rowNumber, statusDescription, detail, flag);
        }

        /// <summary>
        /// Calls the single-argument s; NotifyAssign calls the two-argument s.
        /// </summary>
        public virtual void NotifyKind(string rowNumber)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.s(rowNumber);
        }

        public virtual void NotifyIndex(int index, string value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.W(index, value);
        }

        /// <summary>
        /// The values array reaches the listener as the same reference; this method makes no copy.
        /// </summary>
        public virtual void NotifyList(string name, string[] values)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.I(name, values);
        }

        /// <summary>
        /// Calls f(string) here; NotifyValue calls f(string, string).
        /// </summary>
        public virtual void NotifyLabel(string text)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.f(text);
        }

        public virtual void NotifyText(string text)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.R(text);
        }

        /// <summary>
        /// Calls t(string), distinct from the four-argument t used by NotifyPair.
        /// </summary>
        public virtual void NotifyStatus(string text)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.t(text);
        }

        public virtual void NotifyAssign(string name, string value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.s(name, value);
        }

        public virtual void NotifyRange(string first, string second, string third, bool flag)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.k(first, second, third, flag);
        }

        public virtual void NotifyValue(string name, string value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.f(name, value);
        }

        public virtual void NotifyBody(string text)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.B(text);
        }
    }
}
