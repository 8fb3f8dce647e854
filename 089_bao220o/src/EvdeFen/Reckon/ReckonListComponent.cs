/*
 * Wraps a ListComponentCore behind pass-through getters and setters for one record and its line
 * items, and forwards the core's callbacks to an optional event handler. The constructor builds
 * the core and seeds every string property with an empty string and the request mode with 0.
 * Setters and record actions then turn a CoreException into a ReckonComponentException, while
 * getters and item-collection calls let exceptions pass unchanged. Dispose releases the core and
 * clears the field, so the members that use it must not be called afterwards. ReckonListCommand
 * adds a constructor that applies an AbstractConfig once those defaults are in place.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    /// <summary>
    /// Each instance owns one core, created in its constructor and released by Dispose; all record
    /// and item data lives in that core, not in this class.
    /// </summary>
    class ReckonListComponent : ReckonComponentBase, IReckonComponent, IComponent, IDisposable
    {
        /// <summary>
        /// Set by the constructor and cleared by Dispose; every non-event member dereferences it.
        /// </summary>
        private ListComponentCore component = null;
        /// <summary>
        /// May stay null, in which case the Fire* methods drop their events.
        /// </summary>
        private IReckonEventHandler eventHandler = null;

        /// <summary>
        /// Chains with no handler and no owner, so events go nowhere and the component acts as its
        /// own owner.
        /// </summary>
        public ReckonListComponent() : this((IReckonEventHandler)null)
        {
        }

        /// <summary>
        /// Passes a null owner, which the three-argument constructor replaces with this.
        /// </summary>
        public ReckonListComponent(IReckonEventHandler handler) : this(handler, (Object)null)
        {
        }

        /// <summary>
        /// All constructors end here; the handler is stored before the core is created with this as
        /// its first argument.
        /// </summary>
        public ReckonListComponent(IReckonEventHandler handler, Object owner)
        {
            this.eventHandler = handler;
            // A CoreException anywhere in this block is caught and dropped, so the constructor
            // returns normally. If the ListComponentCore constructor itself threw, component stays
            // null; if a later setter threw, the properties after it keep what the core started
            // with.
            try
            {
                // The owner falls back to this: with owner null both arguments are this, and with
                // owner X they are this and X.
                component = new ListComponentCore(this, owner == null ? this : owner);
                // Seeds string properties with "" in this order, then the request mode with 0.
                // Because base construction finishes first, ReckonListCommand's configured
                // constructor overwrites these afterwards.
                component.SetRefId("");
                component.SetName("");
                component.SetFullName("");
                component.SetEditSequence("");
                component.SetMemo("");
                component.SetOther("");
                component.SetQBConnectionString("");
                component.SetQBRequestId("");
                ((IQBRequestCore)component).SetQBRequestMode(0);
                component.SetQBXMLVersion("");
            }
            catch (CoreException)
            {
            }
        }

        /// <summary>
        /// Disposes the core once and nulls the field; a second call finds null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (component != null)
            {
                component.Dispose();
                component = null;
            }
        }

        /// <summary>
        /// Getters call the core with no try/catch, so its exceptions reach the caller unchanged.
        /// </summary>
        public String GetRefId()
        {
            return component.GetRefId();
        }

        /// <summary>
        /// Setters forward the value and rethrow a CoreException as a ReckonComponentException
        /// wrapping it; other exception types pass through.
        /// </summary>
        public void SetRefId(String value)
        {
            try
            {
                component.SetRefId(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetName()
        {
            return component.GetName();
        }

        public void SetName(String value)
        {
            try
            {
                component.SetName(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetFullName()
        {
            return component.GetFullName();
        }

        public void SetFullName(String value)
        {
            try
            {
                component.SetFullName(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Read-only here: no setter for the modified time exists in this class.
        /// </summary>
        public String GetTimeModified()
        {
            return component.GetTimeModified();
        }

        public String GetEditSequence()
        {
            return component.GetEditSequence();
        }

        public void SetEditSequence(String value)
        {
            try
            {
                component.SetEditSequence(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Item methods index into the core's item collection with no range check here, so a bad
        /// index fails inside the collection and is not translated.
        /// </summary>
        public void RemoveItemAt(int index)
        {
            component.GetItems().RemoveAt(index);
        }

        /// <summary>
        /// Empties the collection; GetItemCount then returns 0.
        /// </summary>
        public void ClearItems()
        {
            component.GetItems().Clear();
        }

        /// <summary>
        /// Adds a fresh ListComponentItem whose fields are then filled through the SetItem* methods
        /// by index.
        /// </summary>
        public void AddItem()
        {
            component.GetItems().Add(new ListComponentItem());
        }

        /// <summary>
        /// Read from the core on every call, so it reflects adds and removals immediately.
        /// </summary>
        public int GetItemCount()
        {
            return component.GetItems().Count;
        }

        /// <summary>
        /// Explicit cast: an element that is not a ListComponentItem makes it throw
        /// InvalidCastException.
        /// </summary>
        private ListComponentItem GetItem(int index)
        {
            return (ListComponentItem)component.GetItems()[index];
        }

        public String GetItemLineId(int index)
        {
            return GetItem(index).GetLineId();
        }

        /// <summary>
        /// GetItem runs inside the try, but the catch takes only CoreException, so an index or cast
        /// error passes through untranslated.
        /// </summary>
        public void SetItemLineId(int index, String value)
        {
            try
            {
                GetItem(index).SetLineId(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemName(int index)
        {
            return GetItem(index).GetName();
        }

        public void SetItemName(int index, String value)
        {
            try
            {
                GetItem(index).SetName(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemDescription(int index)
        {
            return GetItem(index).GetDescription();
        }

        public void SetItemDescription(int index, String value)
        {
            try
            {
                GetItem(index).SetDescription(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemQuantity(int index)
        {
            return GetItem(index).GetQuantity();
        }

        public void SetItemQuantity(int index, String value)
        {
            try
            {
                GetItem(index).SetQuantity(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemRate(int index)
        {
            return GetItem(index).GetRate();
        }

        public void SetItemRate(int index, String value)
        {
            try
            {
                GetItem(index).SetRate(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemAmount(int index)
        {
            return GetItem(index).GetAmount();
        }

        public void SetItemAmount(int index, String value)
        {
            try
            {
                GetItem(index).SetAmount(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemClassName(int index)
        {
            return GetItem(index).GetClassName();
        }

        public void SetItemClassName(int index, String value)
        {
            try
            {
                GetItem(index).SetClassName(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemAccountName(int index)
        {
            return GetItem(index).GetAccountName();
        }

        public void SetItemAccountName(int index, String value)
        {
            try
            {
                GetItem(index).SetAccountName(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemTaxCode(int index)
        {
            return GetItem(index).GetTaxCode();
        }

        public void SetItemTaxCode(int index, String value)
        {
            try
            {
                GetItem(index).SetTaxCode(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemUnitOfMeasure(int index)
        {
            return GetItem(index).GetUnitOfMeasure();
        }

        public void SetItemUnitOfMeasure(int index, String value)
        {
            try
            {
                GetItem(index).SetUnitOfMeasure(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemServiceDate(int index)
        {
            return GetItem(index).GetServiceDate();
        }

        public void SetItemServiceDate(int index, String value)
        {
            try
            {
                GetItem(index).SetServiceDate(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemCustomerName(int index)
        {
            return GetItem(index).GetCustomerName();
        }

        public void SetItemCustomerName(int index, String value)
        {
            try
            {
                GetItem(index).SetCustomerName(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemBillableStatus(int index)
        {
            return GetItem(index).GetBillableStatus();
        }

        public void SetItemBillableStatus(int index, String value)
        {
            try
            {
                GetItem(index).SetBillableStatus(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetItemOther(int index)
        {
            return GetItem(index).GetOther();
        }

        public void SetItemOther(int index, String value)
        {
            try
            {
                GetItem(index).SetOther(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// The item aggregate has a getter only.
        /// </summary>
        public String GetItemAggregate(int index)
        {
            return GetItem(index).GetAggregate();
        }

        public String GetMemo()
        {
            return component.GetMemo();
        }

        public void SetMemo(String value)
        {
            try
            {
                component.SetMemo(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetOther()
        {
            return component.GetOther();
        }

        public void SetOther(String value)
        {
            try
            {
                component.SetOther(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public String GetQBConnectionString()
        {
            return component.GetQBConnectionString();
        }

        public void SetQBConnectionString(String value)
        {
            try
            {
                component.SetQBConnectionString(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public void SetQBRequestId(String value)
        {
            try
            {
                component.SetQBRequestId(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Read without a try/catch, like the other getters.
        /// </summary>
        public String GetQBResponseAggregate()
        {
            return component.GetQBResponseAggregate();
        }

        /// <summary>
        /// Goes through IQBRequestCore, as the constructor does when it sets the default mode 0.
        /// </summary>
        public void SetQBRequestMode(int value)
        {
            try
            {
                ((IQBRequestCore)component).SetQBRequestMode(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Read through IQBRequestCore, whereas the response aggregate is read from the core
        /// directly.
        /// </summary>
        public String GetQBRequestAggregate()
        {
            return ((IQBRequestCore)component).GetQBRequestAggregate();
        }

        public void SetQBResponseAggregate(String value)
        {
            try
            {
                component.SetQBResponseAggregate(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public void SetQBRequestAggregate(String value)
        {
            try
            {
                component.SetQBRequestAggregate(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Creation time, list id and status have getters only; their values come from the core.
        /// </summary>
        public String GetTimeCreated()
        {
            return component.GetTimeCreated();
        }

        public String GetListId()
        {
            return component.GetListId();
        }

        public String GetStatus()
        {
            return component.GetStatus();
        }

        /// <summary>
        /// Settable only; no getter for the XML version exists here.
        /// </summary>
        public void SetQBXMLVersion(String value)
        {
            try
            {
                component.SetQBXMLVersion(value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Record actions forward to the core and translate a CoreException into a
        /// ReckonComponentException, as the setters do.
        /// </summary>
        public void Add()
        {
            try
            {
                component.Add();
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Hands the string to the core through IConfigCore and returns its reply unchanged.
        /// </summary>
        public String Config(String configurationString)
        {
            try
            {
                return ((IConfigCore)component).Config(configurationString);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public void Delete()
        {
            try
            {
                component.Delete();
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// The id is forwarded as given, with no null or empty check here.
        /// </summary>
        public void Get(String id)
        {
            try
            {
                component.Get(id);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Name and value both go to the core unchecked.
        /// </summary>
        public void SetCustomField(String name, String value)
        {
            try
            {
                component.SetCustomField(name, value);
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        public void Update()
        {
            try
            {
                component.Update();
            }
            catch (CoreException ex)
            {
                throw new ReckonComponentException(ex);
            }
        }

        /// <summary>
        /// Each forwarder calls the matching handler method only when a handler was supplied;
        /// otherwise the event is silently dropped.
        /// </summary>
        public virtual void FireError(int errorCode, String description)
        {
            if (this.eventHandler != null)
            {
                this.eventHandler.OnError(errorCode, description);
            }
        }

        /// <summary>
        /// The accept array is a reference, so values a handler writes into it are visible to the
        /// caller; with no handler it stays as passed.
        /// </summary>
        public virtual void FireSSLServerAuthentication(byte[] certEncoded, String certSubject, String certIssuer, String status, bool[] accept)
        {
            if (this.eventHandler != null)
            {
                this.eventHandler.OnSSLServerAuthentication(certEncoded, certSubject, certIssuer, status, accept);
            }
        }

        public virtual void FireSSLStatus(String message)
        {
            if (this.eventHandler != null)
            {
                this.eventHandler.OnSSLStatus(message);
            }
        }

        public virtual void FireStatus(String message)
        {
            if (this.eventHandler != null)
            {
                this.eventHandler.OnStatus(message);
            }
        }

        public virtual void FireWarning(int code, String description)
        {
            if (this.eventHandler != null)
            {
                this.eventHandler.OnWarning(code, description);
            }
        }
    }

    /// <summary>
    /// Both constructors run the base parameterless constructor first, so the core exists with its
    /// empty defaults.
    /// </summary>
    class ReckonListCommand : ReckonListComponent, IReckonCommand
    {
        public ReckonListCommand()
        {
        }

        /// <summary>
        /// Configure runs after base construction, so any values it applies replace the defaults;
        /// what it reads from config is decided inside it.
        /// </summary>
        public ReckonListCommand(AbstractConfig config)
        {
            CommandConfigurator.Configure(config, this);
        }
    }
}
