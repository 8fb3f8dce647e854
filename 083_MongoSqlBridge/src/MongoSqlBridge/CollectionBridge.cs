/*
 * Exposes a CollectionCore through typed getters, a few setters and key operations, and relays
 * calls to an optional ICollectionListener. The core is built with this bridge and a context
 * defaulting to the bridge, then preset. Three collections from the core (z, m and x) are read by
 * index, with each element cast to ItemValue, ContainerItem or CollectionItem. Setters, Write and
 * key operations wrap CoreException in BridgeException, but the plain getters do not. Every method
 * that touches _core needs Dispose not to have run, since Dispose sets the field to null.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace MongoSqlBridge
{
    /// <summary>
    /// Implements IDisposable; the owner must call Dispose to release the core, and a second call
    /// does nothing.
    /// </summary>
    internal class CollectionBridge : CollectionBridgeBase, IDisposable
    {
        public CollectionBridge() : this((ICollectionListener)null) { }
        public CollectionBridge(ICollectionListener listener) : this(listener, null) { }

        private CollectionCore _core = null;
        ICollectionListener _listener = null;

        /// <summary>
        /// A null context becomes this bridge before it reaches the core.
        /// </summary>
        public CollectionBridge(ICollectionListener listener, object context)
        {
            _listener = listener;
            // kG, kp and kI start as true and the title starts as empty. These are the same
            // setters reached through SetPrimaryOption, SetSecondaryOption and SetTitle. A
            // CoreException releases any partly preset core and comes out as BridgeException.
            try { _core = new CollectionCore(this, context == null ? this : context); _core.kG((true)); _core.kp((true)); _core.kI((true)); _core.ko(""); } catch (CoreException ex) { Dispose(); throw new BridgeException(ex); }
        }

        public void Dispose()
        {
            bool noCore = _core == null;

            if (!noCore)
            {
                _core.Dispose(); _core = null;
            }
        }

        /// <summary>
        /// Wraps only CoreException; any other exception from the core passes through unchanged.
        /// </summary>
        public void SetPrimaryOption(bool value)
        {
            try
            {
                _core.kG(value);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Counts the z collection; valid indexes for GetValueName and GetValueText run from 0 to
        /// this count minus one.
        /// </summary>
        public int GetValueCount()
        {
            int count = _core.z().Count;
            return count;
        }

        /// <summary>
        /// Fetches z from the core again, indexes it and casts the element to ItemValue. An element
        /// of another type throws InvalidCastException, and no CoreException raised here is
        /// wrapped.
        /// </summary>
        public string GetValueName(int index)
        {
            string result = ((ItemValue)_core.z()[index]).MX();
            return result;
        }

        /// <summary>
        /// Same lookup as GetValueName, but reads Mo rather than MX from the element.
        /// </summary>
        public string GetValueText(int index)
        {
            string result = ((ItemValue)_core.z()[index]).Mo();
            return result;
        }

        /// <summary>
        /// Drives the bool overload of kI; the parameterless kI overload is what GetOptionText
        /// reads.
        /// </summary>
        public void SetSecondaryOption(bool value)
        {
            try
            {
                _core.kI(value);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Counts m, the collection behind GetNameAt, GetLabelAt, GetTypeAt and GetItemAt.
        /// </summary>
        public int GetSize()
        {
            int count = _core.m().Count;
            return count;
        }

        /// <summary>
        /// Elements of m are cast to ContainerItem. r is read here, while GetEntryName reads r from
        /// a CollectionItem in x instead.
        /// </summary>
        public string GetNameAt(int index)
        {
            string result = ((ContainerItem)_core.m()[index]).r();
            return result;
        }

        public string GetLabelAt(int index)
        {
            string result = ((ContainerItem)_core.m()[index]).b();
            return result;
        }

        public string GetTypeAt(int index)
        {
            string result = ((ContainerItem)_core.m()[index]).F();
            return result;
        }

        public string GetItemAt(int index)
        {
            string result = ((ContainerItem)_core.m()[index]).k();
            return result;
        }

        /// <summary>
        /// Counts x, which GetEntryName, GetDataAt, GetEntryText and GetColumnAt index.
        /// </summary>
        public int GetEntryCount()
        {
            int count = _core.x().Count;
            return count;
        }

        /// <summary>
        /// Casts elements of x to CollectionItem; an index outside the collection fails in the
        /// collection's indexer, not here.
        /// </summary>
        public string GetEntryName(int index)
        {
            string result = ((CollectionItem)_core.x()[index]).r();
            return result;
        }

        public string GetDataAt(int index)
        {
            string result = ((CollectionItem)_core.x()[index]).m();
            return result;
        }

        public string GetEntryText(int index)
        {
            string result = ((CollectionItem)_core.x()[index]).P();
            return result;
        }

        public string GetColumnAt(int index)
        {
            string result = ((CollectionItem)_core.x()[index]).F();
            return result;
        }

        /// <summary>
        /// The string getters from here on read the core directly, with no CoreException wrapping.
        /// </summary>
        public string GetTitle()
        {
            string result = _core.kF();
            return result;
        }

        public string GetPrefix()
        {
            string result = _core.kn();
            return result;
        }

        public string GetSuffix()
        {
            string result = _core.kc();
            return result;
        }

        /// <summary>
        /// Calls the parameterless kI, not the bool setter used by SetSecondaryOption and the
        /// constructor.
        /// </summary>
        public string GetOptionText()
        {
            string result = _core.kI();
            return result;
        }

        public void SetTitle(string title)
        {
            try
            {
                _core.ko(title);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Reads the parameterless kp; no method in this class calls the bool kp overload after the
        /// constructor.
        /// </summary>
        public string GetMode()
        {
            string result = _core.kp();
            return result;
        }

        public string GetStatus()
        {
            string result = _core.kv();
            return result;
        }

        /// <summary>
        /// Calls the parameterless kG, which returns a string and is separate from the bool kG that
        /// SetPrimaryOption calls.
        /// </summary>
        public string GetState()
        {
            string result = _core.kG();
            return result;
        }

        /// <summary>
        /// The bridge does no range checks on buffer, offset or count; it hands them to W as given.
        /// </summary>
        public void Write(char[] buffer, int offset, int count)
        {
            try
            {
                _core.W(buffer, offset, count);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Routes through the core's x(string) overload, which is distinct from the parameterless
        /// x() that supplies the entry collection.
        /// </summary>
        public string TranslateKey(string key)
        {
            try
            {
                return _core.x(key);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Unlike TranslateKey, this goes through TB, the same translation call the other bridge
        /// classes make.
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
        /// Returns the core's kd result directly; a CoreException becomes BridgeException instead
        /// of a false result.
        /// </summary>
        public bool HasKey(string key)
        {
            try
            {
                return _core.kd(key);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        public void RemoveKey(string key)
        {
            try
            {
                _core.Mo(key);
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        public void Clear()
        {
            try
            {
                _core.CZ();
            }
            catch (CoreException ex)
            {
                throw new BridgeException(ex);
            }
        }

        /// <summary>
        /// Listener calls are dropped when no listener was supplied; these methods are virtual, so
        /// a subclass can override them.
        /// </summary>
        public virtual void NotifyOpen(string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oV(query);
        }

        public virtual void NotifyClose(string query)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oT(query);
        }

        public virtual void NotifyPair(string firstTable, string secondTable, string firstAlias, bool flag)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.E(firstTable, secondTable, firstAlias, flag);
        }

        public virtual void NotifyFlush(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.os(tableName);
        }

        public virtual void NotifyIndex(int index, string value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.og(index, value);
        }

        public virtual void NotifyList(string tableName, string[] operations)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oL(tableName, operations);
        }

        public virtual void NotifyName(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oH(tableName);
        }

        public virtual void NotifyKind(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oi(tableName);
        }

        public virtual void NotifyLabel(string tableName)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oN(tableName);
        }

        public virtual void NotifyText(string tableName, string value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.ou(tableName, value);
        }

        public virtual void NotifyRange(string first, string second, string third, bool flag)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.A(first, second, third, flag);
        }

        /// <summary>
        /// Calls the two-argument oV overload; NotifyOpen uses the one-argument oV.
        /// </summary>
        public virtual void NotifyValue(string tableName, string value)
        {
            bool noListener = _listener == null;

            if (!noListener)
                _listener.oV(tableName, value);
        }
    }
}
