// Stand-in for the property definitions, property sets and schemas of Microsoft.Exchange.WebServices.Data.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public abstract class PropertyDefinitionBase
    {
        private readonly string _name;

        protected PropertyDefinitionBase(string name, ExchangeVersion version)
        {
            _name = name;
            Version = version;
        }

        /// <summary>The first server version that knows the property.</summary>
        public ExchangeVersion Version { get; }

        public override string ToString() => _name;
    }

    public class PropertyDefinition : PropertyDefinitionBase
    {
        internal PropertyDefinition(string name, ExchangeVersion version = ExchangeVersion.Exchange2007_SP1) : base(name, version)
        {
        }
    }

    /// <summary>One entry of an indexed property, e.g. "PhoneNumber" with index "BusinessPhone".</summary>
    public class IndexedPropertyDefinition : PropertyDefinitionBase
    {
        public IndexedPropertyDefinition(string name, string index) : base(name + ":" + index, ExchangeVersion.Exchange2007_SP1)
        {
            Index = index;
        }

        public string Index { get; }
    }

    public enum BasePropertySet
    {
        IdOnly,
        FirstClassProperties
    }

    /// <summary>A base set plus additional properties; enumerating it yields the additional ones.</summary>
    public class PropertySet : IEnumerable<PropertyDefinitionBase>
    {
        /// <summary>
        /// The additional properties are fixed when the set is built, whereas the library's
        /// property set also accepts more through Add.
        /// </summary>
        private readonly List<PropertyDefinitionBase> _additionalProperties;

        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinitionBase[] additionalProperties)
        {
            BasePropertySet = basePropertySet;
            _additionalProperties = additionalProperties.ToList();
        }

        public PropertySet(params PropertyDefinitionBase[] additionalProperties) : this(BasePropertySet.IdOnly, additionalProperties)
        {
        }

        public static PropertySet IdOnly => new PropertySet(BasePropertySet.IdOnly);

        public static PropertySet FirstClassProperties => new PropertySet(BasePropertySet.FirstClassProperties);

        public BasePropertySet BasePropertySet { get; }

        public int Count => _additionalProperties.Count;

        public IEnumerator<PropertyDefinitionBase> GetEnumerator() => _additionalProperties.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A schema's public static fields are all property definitions.</summary>
    public abstract class ServiceObjectSchema
    {
    }

    public class FolderSchema : ServiceObjectSchema
    {
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName");
        public static readonly PropertyDefinition FolderClass = new PropertyDefinition("FolderClass");
        public static readonly PropertyDefinition WellKnownFolderName = new PropertyDefinition("WellKnownFolderName", ExchangeVersion.Exchange2013);
    }

    public class ItemSchema : ServiceObjectSchema
    {
        public static readonly PropertyDefinition Id = new PropertyDefinition("Id");
        public static readonly PropertyDefinition Subject = new PropertyDefinition("Subject");
        public static readonly PropertyDefinition Body = new PropertyDefinition("Body");
        public static readonly PropertyDefinition TextBody = new PropertyDefinition("TextBody", ExchangeVersion.Exchange2013);
        public static readonly PropertyDefinition ItemClass = new PropertyDefinition("ItemClass");
        public static readonly PropertyDefinition Categories = new PropertyDefinition("Categories");
        public static readonly PropertyDefinition Importance = new PropertyDefinition("Importance");
        public static readonly PropertyDefinition DateTimeCreated = new PropertyDefinition("DateTimeCreated");
        public static readonly PropertyDefinition LastModifiedTime = new PropertyDefinition("LastModifiedTime", ExchangeVersion.Exchange2010);
    }

    public class EmailMessageSchema : ItemSchema
    {
        public static readonly PropertyDefinition IsRead = new PropertyDefinition("IsRead");
    }

    public class TaskSchema : ItemSchema
    {
        public static readonly PropertyDefinition DueDate = new PropertyDefinition("DueDate");
        public static readonly PropertyDefinition PercentComplete = new PropertyDefinition("PercentComplete");
        public static readonly PropertyDefinition Status = new PropertyDefinition("Status");
    }

    public class ContactSchema : ItemSchema
    {
        public static readonly PropertyDefinition GivenName = new PropertyDefinition("GivenName");
        public static readonly PropertyDefinition Surname = new PropertyDefinition("Surname");
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName");
        public static readonly PropertyDefinition CompanyName = new PropertyDefinition("CompanyName");
        public static readonly PropertyDefinition JobTitle = new PropertyDefinition("JobTitle");
        public static readonly PropertyDefinition BusinessHomePage = new PropertyDefinition("BusinessHomePage");
        public static readonly PropertyDefinition EmailAddresses = new PropertyDefinition("EmailAddresses");
    }

    public class AppointmentSchema : ItemSchema
    {
        public static readonly PropertyDefinition Start = new PropertyDefinition("Start");
        public static readonly PropertyDefinition End = new PropertyDefinition("End");
        public static readonly PropertyDefinition Duration = new PropertyDefinition("Duration");
        public static readonly PropertyDefinition IsAllDayEvent = new PropertyDefinition("IsAllDayEvent");
        public static readonly PropertyDefinition Location = new PropertyDefinition("Location");
        public static readonly PropertyDefinition Recurrence = new PropertyDefinition("Recurrence");
        public static readonly PropertyDefinition IsRecurring = new PropertyDefinition("IsRecurring");
        public static readonly PropertyDefinition TimeZone = new PropertyDefinition("TimeZone");
        public static readonly PropertyDefinition StartTimeZone = new PropertyDefinition("StartTimeZone");
        public static readonly PropertyDefinition IsReminderSet = new PropertyDefinition("IsReminderSet");
        public static readonly PropertyDefinition ConferenceType = new PropertyDefinition("ConferenceType");
        public static readonly PropertyDefinition IsResponseRequested = new PropertyDefinition("IsResponseRequested");
    }
}
