/*
 * Wraps Exchange Web Services items so that callers read and write properties by name, tracks
 * which properties were written since the last save, and converts between EWS recurrence objects
 * and RecurrenceInfo. ExchangeItem passes each name-based call to its item type definition. That
 * definition looks the name up in a lazily built PropertyManager and gets an
 * ExchangePropertyDefinition, which writes to the item, records the item as dirty and subscribes
 * to its BeforeSave event. Save raises BeforeSave before Update, so the definitions run their
 * pre-save hooks and clear their dirty entries first; then the properties are reloaded. Recurrence
 * values go through short-lived ExchangeRecurrenceItem adapters and PatternConverter subclasses
 * such as MonthlyConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Common.Appointments;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Reflection;
using FolderId = Microsoft.Exchange.WebServices.Data.FolderId;
using Item = Microsoft.Exchange.WebServices.Data.Item;

namespace Syrilix.Exchange
{
	/// <summary>
	/// This is a special implementation of an exchange item to fully implement the Syrilix concepts
	/// for property access.
	/// </summary>
	internal class ExchangeItem : IExchangeItem
	{
		/// <summary>
		/// The wrapped EWS item. Every property read and write, whether by name or by IProperty,
		/// ends up on this object.
		/// </summary>
		private readonly Item _item;
		/// <summary>
		/// Resolves property names to ExchangePropertyDefinition objects and performs the server
		/// update in Save.
		/// </summary>
		private readonly IExchangeItemTypeDefinition _itemTypeDefinition;
		/// <summary>
		/// Used after every Save to reload the item's properties from the server.
		/// </summary>
		private readonly ExchangeItemLoader _itemLoader;

        internal ExchangeItem(Item item, IExchangeItemTypeDefinition itemTypeDefinition, ExchangeItemLoader itemLoader)
		{
		    _item = item;
		    _itemTypeDefinition = itemTypeDefinition;
		    _itemLoader = itemLoader;
		}

		#region IExchangeItem Members

		public string Id
		{
			get { return _item.Id.UniqueId; }
		}

		public IEnumerable<string> Properties
		{
			// Definitions whose IsPublic is false are left out of this list. A reflection
			// definition built with isPublic false is one such case.
			get { return _itemTypeDefinition.AvailableProperties.Where(x => x.IsPublic).Select(x => x.Name); }
		}

		public void Save()
		{
			// BeforeSave is raised before Update. Each property definition holding a pending write
			// for this item can then run its OnBeforeItemSave hook, and can still change the item,
			// before the changes are sent.
			OnBeforeSave();
			_itemTypeDefinition.Update(_item);

			// After the item is updated, we always load all properties again to make sure the item has the most 
			// up-to-date date which is available.
			_itemLoader.LoadProperties(_item);
		}

		private void OnBeforeSave()
		{
			if (BeforeSave != null)
			{
				BeforeSave(this, EventArgs.Empty);
			}
		}

		public void Delete()
		{
			// HardDelete removes the item permanently instead of moving it to Deleted Items.
			_item.Delete(DeleteMode.HardDelete);
		}

		public object GetValue(string propertyName)
		{
			// The type definition passes this wrapper back to the matching property definition.
			// For a definition with IsCached set, that can return the pending written value rather
			// than reading the item.
			return _itemTypeDefinition.GetPropertyValue(this, propertyName);
		}

		public void SetValue(string propertyName, object value)
		{
			// Going through the property definition records the write as dirty. The internal
			// overload below writes straight to the item without any tracking.
			_itemTypeDefinition.SetPropertyValue(this, propertyName, value);
		}

		internal object GetValue(IProperty property)
		{
			return property.GetValue(_item);
		}

		/// <summary>
		/// Called by ReflectionExchangePropertyDefinition. Any failure while writing is rethrown
		/// with a message naming the value, the property, the item type and the item.
		/// </summary>
		internal void SetValue(IProperty property, object value)
		{
			try
			{
				property.SetValue(_item, value);
			}
			catch (Exception ex)
			{
				// The item is named by its subject when it has one, and by its Id otherwise.
				var subject = _item.Subject;
				if (string.IsNullOrEmpty(subject))
				{
					subject = Id;
				}
				// A null value is shown as "<null>". The original exception and its message are
				// passed along with the formatted text.
				throw ErrorHandling.CreateException(
					ex,
					"Could not write value '{0}' to property '{1}' of {2}-item '{3}': {4}",
					value ?? "<null>",
					property.Name,
					_itemTypeDefinition.ItemType,
					subject,
					ex.Message);
			}
		}

		/// <summary>
		/// Raised at the start of Save. ExchangePropertyDefinition instances with pending writes
		/// subscribe to it, and so does each ExchangeRecurrenceItem built around this item.
		/// </summary>
		public event EventHandler BeforeSave;

		#endregion

		#region IPropertyAccessor Members

		public bool IsPropertyDirty(string propertyName)
		{
			return _itemTypeDefinition.IsPropertyDirty(this, propertyName);
		}

		#endregion
	}

    /// <summary>
    /// Base for per-property definitions. One instance serves every item of a type, so dirty state
    /// is kept per item, keyed by the ExchangeItem wrapper. A write marks the item dirty until that
    /// item raises BeforeSave.
    /// </summary>
    internal abstract class ExchangePropertyDefinition : IExchangePropertyDefinition
    {
        /// <summary>
        /// Maps each item that has an unsaved write to the last value written to it. ExchangeItem
        /// does not override Equals, so two wrappers around the same EWS item count as separate
        /// keys.
        /// </summary>
        private readonly IDictionary<ExchangeItem, object> _dirtyItems = new Dictionary<ExchangeItem, object>();

        public abstract string Name { get; }
        public abstract Type DataType { get; }

        /// <summary>
        /// Defines the standard set of properties required when you want to read values of the
        /// current property.
        /// </summary>
        public abstract IEnumerable<PropertyDefinitionBase> PropertiesToLoad { get; }

        #region Virtual fields

        public virtual bool ReadOnly
        {
            get { return false; }
        }

        public virtual bool IsPublic
        {
			get { return true; }
        }

        /// <summary>
        /// When true, GetValue returns the pending value stored in _dirtyItems instead of reading
        /// the item.
        /// </summary>
        protected bool IsCached { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// The latest value written before a save is stored and only one BeforeSave handler is
        /// attached per item.
        /// </summary>
        public void SetValue(ExchangeItem item, object value)
        {
            // First write the value...
            SetValueInternal(item, value);

            // ...set the dirty-flag for our item...
            if (IsDirty(item)) // don't save it twice if item already dirty!
            {
                // Writing "A" and then "B" before a save leaves one entry holding "B" and one
                // handler attached. Subscribing again would run OnBeforeItemSave twice for the
                // same save.
                _dirtyItems[item] = value;
                return;
            }
           
            // This line is reached only when the item is not yet a key, so Add cannot throw for a
            // duplicate.
            _dirtyItems.Add(item, value);
            
            // ...and add a handler to remove the item when it is saved.
            item.BeforeSave += ItemBeforeSave;
        }

        #endregion

        #region Virtual methods

        /// <summary>
        /// SetValue calls this before it touches the dirty tracking. If an override throws, the
        /// item is not marked dirty. The base version does nothing, yet the value is still recorded
        /// as pending.
        /// </summary>
        protected virtual void SetValueInternal(ExchangeItem item, object value)
        {
            // Do nothing per default. Only implement in case the property supports changes at all.
        }

        #endregion

        #region Public methods

        public bool IsDirty(ExchangeItem item)
        {
            return _dirtyItems.ContainsKey(item);
        }

        private void ItemBeforeSave(object sender, EventArgs e)
        {
            var item = (ExchangeItem) sender;
            // GetValue runs while the dirty entry still exists, so a cached definition hands its
            // pending value to the hook. The handler is then removed along with the entry, so the
            // next write after the save subscribes again.
            OnBeforeItemSave(item, GetValue(item));
            item.BeforeSave -= ItemBeforeSave;
            _dirtyItems.Remove(item);
        }

        #endregion

        /// <summary>
        /// Hook that runs once per save for each property written since the last save. The base
        /// implementation does nothing.
        /// </summary>
        protected virtual void OnBeforeItemSave(ExchangeItem item, object value)
        {
        }

        public object GetValue(ExchangeItem item)
        {
            // The stored latest value is returned only for subclasses that set IsCached. Otherwise
            // the item itself is always read.
            if (IsDirty(item) && IsCached)
            {
                // Pending value, returned without reading the item.
                return _dirtyItems[item];
            }
            return GetValueInternal(item);
        }

        protected abstract object GetValueInternal(ExchangeItem item);
    }

    /// <summary>
    /// Gives recurrence conversion code access to an item's Recurrence and Start values by name.
    /// The item's BeforeSave is re-raised as this adapter's own event, with the adapter as sender.
    /// </summary>
    internal class ExchangeRecurrenceItem : IRecurrenceItem
    {
        private readonly IExchangeItem _item;

        public ExchangeRecurrenceItem(IExchangeItem item)
        {
            _item = item;
            _item.BeforeSave += ItemBeforeSave;
            // Subscribing an empty handler keeps BeforeSave non-null, so ItemBeforeSave can raise
            // it without a null check.
            BeforeSave += OnBeforeSave;
        }

        private void OnBeforeSave(object sender, EventArgs eventArgs)
        {
        }

        #region IRecurrenceItem Members

        public object Instance
        {
            get { return _item; }
        }

        private void ItemBeforeSave(object sender, EventArgs e)
        {
            BeforeSave(this, e);
        }

        public void SetValue(object value)
        {
            // Uses the name-based setter, so the write is tracked as dirty on the item's
            // "Recurrence" definition.
            _item.SetValue("Recurrence", value);
        }

        public object GetValue()
        {
            return _item.GetValue("Recurrence");
        }

        public DateTime GetStart()
        {
            // Unboxing throws if the Start property returns null or a non-DateTime value.
            return (DateTime) _item.GetValue("Start");
        }

        public event EventHandler<EventArgs> BeforeSave;

        #endregion
    }

    /// <summary>
    /// Maps both absolute and relative monthly EWS patterns to a Monthly RecurrenceInfo. A relative
    /// pattern becomes exactly one RecurrenceDay; an absolute one becomes none.
    /// </summary>
    internal class MonthlyConverter : PatternConverter<Recurrence>
    {
        protected override RecurrencePattern Pattern
        {
            get { return RecurrencePattern.Monthly; }
        }

        public override bool CanConvertFrom(object recurrence)
        {
            // Overrides the base `is T` test, because T is the Recurrence base type and would
            // accept any pattern.
            return recurrence is Recurrence.MonthlyPattern || recurrence is Recurrence.RelativeMonthlyPattern;
        }

        protected override RecurrenceInfo ConvertInternal(Recurrence recurrence, IRecurrenceItem item)
        {
            // The base creates a RecurrenceInfo whose Pattern is Monthly.
            var monthlyInfo = base.ConvertInternal(recurrence, item);

            var relativeMonthlyRecurrence = recurrence as Recurrence.RelativeMonthlyPattern;
            if (relativeMonthlyRecurrence == null)
            {
                // An absolute monthly pattern adds no days, and its DayOfMonth is not copied. The
                // reverse conversion takes the day of month from the item's start date instead.
                return monthlyInfo;
            }
            var dayInterval = GetDayInterval(relativeMonthlyRecurrence.DayOfTheWeekIndex);
            var recurrenceDay = CreateRecurrenceDay(GetDayKind(relativeMonthlyRecurrence), dayInterval, 
                                                    relativeMonthlyRecurrence);
            monthlyInfo.AddDay(recurrenceDay);
            return monthlyInfo;
        }

        private static DayInterval GetDayInterval(DayOfTheWeekIndex dayOfTheWeekIndex)
        {
            switch (dayOfTheWeekIndex)
            {
                case DayOfTheWeekIndex.First:
                    return DayInterval.First;
                case DayOfTheWeekIndex.Second:
                    return DayInterval.Second;
                case DayOfTheWeekIndex.Third:
                    return DayInterval.Third;
                case DayOfTheWeekIndex.Fourth:
                    return DayInterval.Fourth;
                case DayOfTheWeekIndex.Last:
                    return DayInterval.Last;
                default:
                    throw ErrorHandling.CreateException("The value '{0}' is invalid as a day-interval!", dayOfTheWeekIndex);
            }
        }

        /// <summary>
        /// Returns a kind only for the grouped choices. Weekday gives Weekday, WeekendDay gives
        /// WeekendDay and Day gives Any. A concrete day such as Monday gives null.
        /// </summary>
        private static DayKind? GetDayKind(Recurrence.RelativeMonthlyPattern relativeMonthlyRecurrence)
        {
            DayKind? dayKind = null;
            if (relativeMonthlyRecurrence.DayOfTheWeek == DayOfTheWeek.Weekday)
            {
                dayKind = DayKind.Weekday;
            }
            if (relativeMonthlyRecurrence.DayOfTheWeek == DayOfTheWeek.WeekendDay)
            {
                dayKind = DayKind.WeekendDay;
            }
            if (relativeMonthlyRecurrence.DayOfTheWeek == DayOfTheWeek.Day)
            {
                dayKind = DayKind.Any;
            }
            return dayKind;
        }

        private static RecurrenceDay CreateRecurrenceDay(DayKind? dayKind, DayInterval dayInterval, 
                                                  Recurrence.RelativeMonthlyPattern relativeMonthlyRecurrence)
        {
            if (dayKind.HasValue)
            {
                return new RecurrenceDay(dayInterval, dayKind.Value);
            }
            // No group kind applies, so the concrete day of the week is stored instead.
            return new RecurrenceDay(dayInterval, relativeMonthlyRecurrence.DayOfTheWeek);
        }

        protected override Recurrence ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // No days means an absolute monthly pattern. An item starting on the 15th gives
            // DayOfMonth 15.
            if (!recurrenceInfo.Days.Any())
            {
                return new Recurrence.MonthlyPattern { DayOfMonth = item.GetStart().Day };
            }

            var relativeMonthlyPattern = new Recurrence.RelativeMonthlyPattern();
        
            // Single throws if the info holds more than one day, because a relative monthly
            // pattern carries exactly one.
            var day = recurrenceInfo.Days.Single();
            var dayOfTheWeek = GetDayOfTheWeek(day);
            var dayOfTheWeekIndex = GetDayOfTheWeekIndex(day);

            relativeMonthlyPattern.DayOfTheWeek = dayOfTheWeek;
            relativeMonthlyPattern.DayOfTheWeekIndex = dayOfTheWeekIndex;
            return relativeMonthlyPattern;
        }

        /// <summary>
        /// A concrete day takes precedence over Kind. Any kind other than Any or Weekday maps to
        /// WeekendDay.
        /// </summary>
        private static DayOfTheWeek GetDayOfTheWeek(RecurrenceDay day)
        {
            if (day.Day.HasValue)
            {
                return day.Day.Value;
            }
            if (day.Kind == DayKind.Any)
            {
                return DayOfTheWeek.Day;
            }
            if (day.Kind == DayKind.Weekday)
            {
                return DayOfTheWeek.Weekday;
            }
            return DayOfTheWeek.WeekendDay;
        }

        private static DayOfTheWeekIndex GetDayOfTheWeekIndex(RecurrenceDay day)
        {
            switch (day.Interval)
            {
                case DayInterval.First:
                    return DayOfTheWeekIndex.First;
                case DayInterval.Second:
                    return DayOfTheWeekIndex.Second;
                case DayInterval.Third:
                    return DayOfTheWeekIndex.Third;
                case DayInterval.Fourth:
                    return DayOfTheWeekIndex.Fourth;
                case DayInterval.Last:
                    return DayOfTheWeekIndex.Last;
                default:
                    throw ErrorHandling.CreateException("The value '{0}' is invalid as a day-interval!", day.Interval);
            }
        }
    }

    /// <summary>
    /// Converts between RecurrenceInfo and one EWS Recurrence type. The public methods set the
    /// common start, interval and end fields, while subclasses override the two ConvertInternal
    /// overloads for pattern-specific parts.
    /// </summary>
    internal abstract class PatternConverter<T> : IRecurrenceConverter where T : Recurrence
    {
        protected abstract RecurrencePattern Pattern { get; }

        public virtual bool CanConvertFrom(RecurrenceInfo recurrenceInfo)
        {
            return recurrenceInfo.Pattern == Pattern;
        }

        public virtual bool CanConvertFrom(object recurrence)
        {
            return recurrence is T;
        }

        public object Convert(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            var recurrence = ConvertInternal(recurrenceInfo, item);
            // The start date always comes from the item's Start property, not from the
            // RecurrenceInfo.
            recurrence.StartDate = item.GetStart();
            SetInterval(recurrence, recurrenceInfo.Interval);

            if (!recurrenceInfo.HasEnd)
            {
                return recurrence;
            }

            // A positive occurrence count takes precedence. With EndAfterOccurrences 10,
            // NumberOfOccurrences becomes 10 and EndDate is not set. With 0, EndDate is copied
            // instead.
            if (recurrenceInfo.EndAfterOccurrences > 0)
            {
                recurrence.NumberOfOccurrences = recurrenceInfo.EndAfterOccurrences;
            }
            else
            {
                recurrence.EndDate = recurrenceInfo.EndDate;
            }

            return recurrence;
        }

        protected virtual T ConvertInternal(RecurrenceInfo recurrenceInfo, IRecurrenceItem item)
        {
            // Activator needs T to have a public parameterless constructor. An abstract T such as
            // Recurrence makes this throw, which is why MonthlyConverter overrides both overloads.
            return Activator.CreateInstance<T>();
        }

        private static void SetInterval(Recurrence recurrence, int interval)
        {
            // Patterns not derived from IntervalPattern have no interval, so the value is ignored
            // for them.
            var intervalPattern = recurrence as Recurrence.IntervalPattern;
            if (intervalPattern != null)
            {
                intervalPattern.Interval = interval;
            }
        }

        public RecurrenceInfo ConvertToRecurrenceInfo(object recurrenceData, IRecurrenceItem item)
        {
            var recurrence = (Recurrence)recurrenceData;
            // The casts throw InvalidCastException when the data is not a Recurrence of type T.
            var recurrenceInfo = ConvertInternal((T)recurrence, item);
            recurrenceInfo.Interval = GetInterval(recurrence);

            if (!recurrence.HasEnd)
            {
                return recurrenceInfo;
            }
            // If the recurrence has both an end date and an occurrence count, both are copied.
            if (recurrence.EndDate.HasValue)
            {
                recurrenceInfo.EndDate = recurrence.EndDate.Value;
            }
            if (recurrence.NumberOfOccurrences.HasValue)
            {
                recurrenceInfo.EndAfterOccurrences = recurrence.NumberOfOccurrences.Value;
            }
            return recurrenceInfo;
        }

        protected virtual RecurrenceInfo ConvertInternal(T recurrence, IRecurrenceItem item)
        {
            return new RecurrenceInfo { Pattern = Pattern };
        }

        private static int GetInterval(Recurrence recurrence)
        {
            var intervalPattern = recurrence as Recurrence.IntervalPattern;
            if (intervalPattern != null)
            {
                return intervalPattern.Interval;
            }
            // Patterns without an interval report 1.
            return 1;
        }
    }

    internal class RecurrenceExchangePropertyDefinition : ExchangePropertyDefinition
    {
        /// <summary>
        /// Static, so every recurrence definition shares one manager, which is created when the
        /// type is first used.
        /// </summary>
        private static readonly RecurrenceInfoManager _recurrenceInfoProperties = RecurrenceInfoManagerFactory.Create();
        private readonly string _name;
        private readonly Type _dataType;

        public RecurrenceExchangePropertyDefinition(string name, Type dataType)
        {
            _name = name;
            _dataType = dataType;
        }

        #region Overrides of ExchangePropertyDefinition

        public override string Name
        {
            get { return _name; }
        }

        public override Type DataType
        {
            get { return _dataType; }
        }

        public override bool ReadOnly
        {
            get { return false; }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            // Reading recurrence values needs only the appointment's Recurrence property from the
            // server.
            get { return new[] { AppointmentSchema.Recurrence }; }
        }

        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            // A new adapter is built on every call. Each one subscribes to the item's BeforeSave
            // in its constructor.
            _recurrenceInfoProperties.SetValue(new ExchangeRecurrenceItem(item), _name, value);
        }

        protected override object GetValueInternal(ExchangeItem item)
        {
            return _recurrenceInfoProperties.GetValue(new ExchangeRecurrenceItem(item), _name);
        }

        #endregion
    }

    /// <summary>
    /// Property definition backed by an IProperty that reads and writes the EWS item directly. Its
    /// name, type, read-only flag and load set come from the constructor arguments.
    /// </summary>
    internal class ReflectionExchangePropertyDefinition : ExchangePropertyDefinition
    {
        private readonly IProperty _property;
        private readonly IEnumerable<PropertyDefinitionBase> _propertiesToLoad;
        private readonly bool _isPublic;

        public ReflectionExchangePropertyDefinition(IProperty property, IEnumerable<PropertyDefinitionBase> propertiesToLoad,
            bool isPublic)
        {
            _property = property;
            _propertiesToLoad = propertiesToLoad;
            _isPublic = isPublic;
        }

        public override string Name
        {
            get { return _property.Name; }
        }

        public override Type DataType
        {
            get { return _property.DataType; }
        }

        public override bool ReadOnly
        {
            get { return _property.ReadOnly; }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            get { return _propertiesToLoad; }
        }

        public override bool IsPublic
        {
			get { return _isPublic; }
        }

        /// <summary>
        /// Only ServiceValidationException and ServiceObjectPropertyException are caught. Any other
        /// exception reaches the caller.
        /// </summary>
        protected override object GetValueInternal(ExchangeItem item)
        {
            try
            {
                return item.GetValue(_property);
            }
            catch (ServiceValidationException ex)
            {
                return HandlePropertyGetValueException(ex);
            }
            catch (ServiceObjectPropertyException ex)
            {
                return HandlePropertyGetValueException(ex);
            }
        }

        private object HandlePropertyGetValueException(Exception ex)
        {
            string warning = string.Format("The property '{0}' could not be read: {1} It will be skipped.", Name, ex.Message);
            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Warning, warning);
            // A read failure becomes a logged warning, and the default value of the property's
            // DataType is returned in place of the value.
            return _property.DataType.GetDefaultValue();
        }

        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            // The write goes through ExchangeItem, which wraps any failure in an exception naming
            // the item.
            item.SetValue(_property, value);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    internal class ExchangeQuery
    {
        private readonly IList<string> _fields;

        /// <summary>
        /// A null field list becomes an empty one. The list is copied, so later changes to the
        /// caller's collection do not affect the query.
        /// </summary>
        public ExchangeQuery(IEnumerable<string> fields = null, int pageSize = 1000)
        {
            PageSize = pageSize;
            if (fields == null)
            {
                fields = new string[0];
            }
            _fields = new List<string>(fields);
        }

        public static ExchangeQuery All
        {
            // A fresh instance is created on each access, so a caller that changes Filter or
            // PageSize does not affect other callers.
            get { return new ExchangeQuery(null, 1000); }
        }

        public string Filter { get; set; }
        public bool IsRecursive { get; set; }
        public IEnumerable<string> Fields { get { return _fields; } }
        public int ItemLimit { get; set; }
        public int PageSize { get; set; }

    }

    /// <summary>
    /// Describes one EWS item class T. It lists T's properties from the schema, resolves names to
    /// definitions, creates new items and sends saves and updates.
    /// </summary>
    internal class ExchangeItemTypeDefinition<T> : IExchangeItemTypeDefinition
        where T : Item
    {
        private readonly ExchangeService _service;

        /// <summary>
        /// Built on first access through PropertyManager and reused afterwards.
        /// </summary>
        private PropertyManager<T> _propertyManager;

        public ExchangeItemTypeDefinition(ExchangeService service, ItemType itemType)
        {
            _service = service;
            ItemType = itemType;
        }

        public IEnumerable<ExchangePropertyDefinition> AvailableProperties
        {
            get { return PropertyManager; }
        }

        public virtual IEnumerable<string> MandatoryProperties
        {
            get { return new List<string>(); }
        }

        public ItemType ItemType { get; private set; }

        private PropertyManager<T> PropertyManager
        {
            get
            {
                if (_propertyManager != null)
                {
                    return _propertyManager;
                }
                // Combines the reflected schema definitions with any virtual properties a subclass
                // adds. The service's requested server version is passed along with them.
                _propertyManager = new PropertyManager<T>(GetSchema(), GetVirtualProperties(), _service.RequestedServerVersion);
                return _propertyManager;
            }
        }

		protected virtual IEnumerable<PropertyDefinitionBase> GetSchema()
		{
		    // A new item is created here only to reach its Schema object. Every static field of
		    // the schema's type is read and cast to PropertyDefinitionBase, so a field of any
		    // other type makes the cast fail.
		    var item = CreateNew();
		    var schema = item.Schema;
		    var schemaType = schema.GetType();
		    var reflectedType = schemaType.Reflect();
		    return reflectedType.StaticFields
                .Select(x => x.GetValue()).Cast<PropertyDefinitionBase>();
		}

        public virtual Item CreateNew()
        {
            // T must have a public constructor that takes an ExchangeService; otherwise
            // InvalidOperationException is thrown.
            var constructor = typeof(T).GetConstructor(new[] { typeof(ExchangeService) });
            if (constructor != null)
            {
                return (Item)constructor.Invoke(new object[] { _service });
            }
            throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.MissingItemConstructorErrorMessage, typeof(T)));
        }

        protected virtual IEnumerable<ExchangePropertyDefinition> GetVirtualProperties()
        {
            return new ExchangePropertyDefinition[] { };
        }

        public virtual void SetPropertyValue(ExchangeItem item, string name, object value)
        {
            // The definition is looked up by name on every call. Writes made through it are
            // tracked as dirty until the next Save.
            PropertyManager[name].SetValue(item, value);
        }

        public virtual object GetPropertyValue(ExchangeItem item, string name)
        {
            return PropertyManager[name].GetValue(item);
        }

        public bool IsPropertyDirty(ExchangeItem item, string name)
        {
            return PropertyManager[name].IsDirty(item);
        }

        public IEnumerable<ExchangePropertyDefinition> GetProperties(IEnumerable<string> propertyNames)
        {
            return PropertyManager.GetProperties(propertyNames);
        }

        public bool IsOfType(Item item)
        {
            return item is T;
        }

        public virtual void Save(FolderId folderId, Item item)
        {
            item.Save(folderId);
        }

        public virtual void Update(Item item)
        {
            // AutoResolve lets the server settle conflicting changes instead of failing the
            // update.
            item.Update(ConflictResolutionMode.AutoResolve);
        }

        #region Overrides of Object

        public override string ToString()
        {
            return typeof(T).Name;
        }

        #endregion
    }
}
