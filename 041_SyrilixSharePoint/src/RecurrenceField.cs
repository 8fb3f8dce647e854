/*
 * Exposes an item's recurrence data as a field definition: reads and writes go through one static
 * RecurrenceInfoManager, built by RecurrenceInfoManagerFactory with five recurrence converters.
 * For each call the manager is handed a fresh SharePointRecurrenceItem that wraps the list item,
 * together with this field's name. The wrapper itself always reads and writes the item's
 * RecurrenceData field. The field is never reported as required.
 */
using Syrilix.Common;
using Syrilix.Common.Appointments;
using System;

namespace Syrilix.SharePoint
{
    internal class RecurrenceField : FieldDefinition
    {
        /// <summary>
        /// Created once, when the type is first used, and shared by every RecurrenceField instance.
        /// </summary>
        private static readonly RecurrenceInfoManager _recurrenceInfoProperties = RecurrenceInfoManagerFactory.Create();

        private readonly SharePointClientContext _context;
        private readonly string _fieldName;

        public RecurrenceField(SharePointClientContext context, string fieldName, Type dataType)
        {
            ErrorHandling.CheckForNull(nameof(fieldName), fieldName);
            ErrorHandling.CheckForNull(nameof(dataType), dataType);

            _context = context;
            _fieldName = fieldName;
            DataType = dataType;
        }

        public override Type DataType { get; }

        public override string Name => _fieldName;

        public override bool IsRequired => false;

        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            ErrorHandling.CheckForNull(nameof(listItem), listItem);

            SetValue(listItem, _fieldName, value);
        }

        private void SetValue(SharePointListItemChangeTracker listItem, string fieldName, object value)
        {
            // Each call creates a new wrapper, and each wrapper subscribes to the context's
            // BeforeExecuteQuery event, so its BeforeSave event fires when the context next
            // executes a query.
            _recurrenceInfoProperties.SetValue(new SharePointRecurrenceItem(_context, listItem), fieldName, value);
        }

        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            ErrorHandling.CheckForNull(nameof(listItem), listItem);

            return GetValue(listItem, _fieldName);
        }

        private object GetValue(SharePointListItemChangeTracker listItem, string fieldName)
        {
            return _recurrenceInfoProperties.GetValue(new SharePointRecurrenceItem(_context, listItem), fieldName);
        }
    }

    internal static class RecurrenceInfoManagerFactory
    {
        public static RecurrenceInfoManager Create()
        {
            return new RecurrenceInfoManager(new IRecurrenceConverter[]
            {
                new NoPatternConverter(),
                new MonthlyConverter(),
                new DailyConverter(),
                new WeeklyConverter(),
                new YearlyConverter()
            });
        }
    }
}
