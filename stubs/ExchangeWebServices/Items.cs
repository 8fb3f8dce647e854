// Stand-in for the items of Microsoft.Exchange.WebServices.Data (Item, Appointment, Contact, EmailMessage, Task) and their value types: Save, Update, Delete and Bind work on the ExchangeMailbox of the item's service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum BodyType
    {
        HTML,
        Text
    }

    public enum Importance
    {
        Low,
        Normal,
        High
    }

    public enum DeleteMode
    {
        HardDelete
    }

    public enum ConflictResolutionMode
    {
        NeverOverwrite,
        AutoResolve,
        AlwaysOverwrite
    }

    public enum SendInvitationsMode
    {
        SendToNone,
        SendOnlyToAll,
        SendToAllAndSaveCopy
    }

    public enum SendInvitationsOrCancellationsMode
    {
        SendToNone,
        SendOnlyToAll,
        SendOnlyToChanged,
        SendToAllAndSaveCopy,
        SendToChangedAndSaveCopy
    }

    public enum EmailAddressKey
    {
        EmailAddress1,
        EmailAddress2,
        EmailAddress3
    }

    public enum MailboxType
    {
        Unknown,
        OneOff,
        Mailbox,
        PublicFolder,
        PublicGroup,
        ContactGroup,
        Contact
    }

    public enum TaskStatus
    {
        NotStarted,
        InProgress,
        Completed,
        WaitingOnOthers,
        Deferred
    }

    public class ItemId : ServiceId
    {
        public ItemId(string uniqueId) : base(uniqueId)
        {
        }

        public static implicit operator ItemId(string uniqueId) => new ItemId(uniqueId);
    }

    public class MessageBody
    {
        public MessageBody()
        {
        }

        public MessageBody(BodyType bodyType, string text)
        {
            BodyType = bodyType;
            Text = text;
        }

        public BodyType BodyType { get; set; }

        public string Text { get; set; }

        public override string ToString() => Text;
    }

    public class StringList : IEnumerable<string>
    {
        private readonly List<string> _items = new List<string>();

        public StringList()
        {
        }

        public StringList(IEnumerable<string> strings)
        {
            _items.AddRange(strings);
        }

        public int Count => _items.Count;

        public void Add(string s) => _items.Add(s);

        public IEnumerator<string> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class EmailAddress
    {
        public EmailAddress()
        {
        }

        public EmailAddress(string address)
        {
            Address = address;
        }

        public string Name { get; set; }

        public string Address { get; set; }

        public MailboxType? MailboxType { get; set; }

        public override string ToString() => Address;
    }

    public class EmailAddressDictionary : IEnumerable<EmailAddress>
    {
        private readonly SortedDictionary<EmailAddressKey, EmailAddress> _entries = new SortedDictionary<EmailAddressKey, EmailAddress>();

        public EmailAddress this[EmailAddressKey key]
        {
            get => _entries[key];
            set => _entries[key] = value;
        }

        public bool TryGetValue(EmailAddressKey key, out EmailAddress emailAddress) => _entries.TryGetValue(key, out emailAddress);

        internal EmailAddressDictionary Copy()
        {
            var copy = new EmailAddressDictionary();
            foreach (var entry in _entries)
            {
                copy._entries.Add(entry.Key, new EmailAddress(entry.Value.Address) { Name = entry.Value.Name, MailboxType = entry.Value.MailboxType });
            }
            return copy;
        }

        public IEnumerator<EmailAddress> GetEnumerator() => _entries.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ServiceObject
    {
        private ExchangeService _service;

        protected ServiceObject(ExchangeService service)
        {
            _service = service;
        }

        public ExchangeService Service => _service;

        /// <summary>The schema whose static fields name the properties of this kind of object.</summary>
        public abstract ServiceObjectSchema Schema { get; }

        internal void SetService(ExchangeService service) => _service = service;
    }

    public class Item : ServiceObject
    {
        private static readonly FieldInfo ServiceField = typeof(ServiceObject).GetField("_service", BindingFlags.Instance | BindingFlags.NonPublic);

        public Item(ExchangeService service) : base(service)
        {
        }

        public ItemId Id { get; private set; }

        public string Subject { get; set; }

        public MessageBody Body { get; set; } = new MessageBody();

        /// <summary>The body as plain text: an HTML body loses its tags.</summary>
        public MessageBody TextBody => new MessageBody(BodyType.Text,
            Body?.BodyType == BodyType.HTML && Body.Text != null ? Regex.Replace(Body.Text, "<[^>]*>", string.Empty) : Body?.Text);

        public string ItemClass { get; set; }

        public StringList Categories { get; set; } = new StringList();

        public Importance Importance { get; set; } = Importance.Normal;

        public DateTime DateTimeCreated { get; private set; }

        public DateTime LastModifiedTime { get; private set; }

        public override ServiceObjectSchema Schema => new ItemSchema();

        /// <summary>
        /// The property set is ignored. The returned copy carries every property of the stored
        /// item, whereas the library fetches only the requested properties and throws
        /// ServiceObjectPropertyException when a property that was not loaded is read.
        /// </summary>
        public static Item Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            var record = service.Mailbox.FindItem(id.UniqueId)
                         ?? throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
            return record.Snapshot(service);
        }

        /// <summary>Stores a new item in the folder and gives it its id.</summary>
        public void Save(FolderId parentFolderId)
        {
            if (Id != null)
            {
                throw new InvalidOperationException("This operation can't be performed because this service object already has an ID. To update this service object, use the Update() method instead.");
            }
            var mailbox = RequireService().Mailbox;
            DateTimeCreated = LastModifiedTime = DateTime.UtcNow;
            OnSaving();
            var record = Snapshot(null);
            record.Id = new ItemId(Guid.NewGuid().ToString("N"));
            mailbox.AddItem(parentFolderId, record);
            Id = record.Id;
        }

        /// <summary>
        /// The conflict resolution mode is ignored and the whole stored item is replaced by a copy
        /// of this one. The library sends only the changed properties, and with NeverOverwrite the
        /// server rejects a change to an item that was modified in the meantime.
        /// </summary>
        public void Update(ConflictResolutionMode conflictResolutionMode)
        {
            var mailbox = RequireService().Mailbox;
            if (Id == null)
            {
                throw new ServiceObjectPropertyException("This operation can't be performed because this service object doesn't have an Id.");
            }
            LastModifiedTime = DateTime.UtcNow;
            OnSaving();
            mailbox.ReplaceItem(Snapshot(null));
        }

        public void Delete(DeleteMode deleteMode)
        {
            if (Id == null)
            {
                throw new ServiceObjectPropertyException("This operation can't be performed because this service object doesn't have an Id.");
            }
            RequireService().Mailbox.RemoveItem(Id.UniqueId);
        }

        /// <summary>Values the server fills in when an item is written.</summary>
        protected virtual void OnSaving()
        {
        }

        /// <summary>Makes the copies of reference values that a snapshot must not share.</summary>
        protected virtual void CopyMutableParts()
        {
            Body = Body == null ? null : new MessageBody(Body.BodyType, Body.Text);
            Categories = Categories == null ? null : new StringList(Categories);
        }

        internal Item Snapshot(ExchangeService service)
        {
            var copy = (Item)MemberwiseClone();
            copy.SetService(service);
            copy.CopyMutableParts();
            return copy;
        }

        /// <summary>Overwrites the data of the target (of this or a base type) with a copy of this item's data.</summary>
        internal void CopyDataTo(Item target)
        {
            var copy = Snapshot(target.Service);
            for (var type = target.GetType(); type != typeof(object); type = type.BaseType)
            {
                if (!type.IsInstanceOfType(copy))
                {
                    continue;
                }
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field != ServiceField)
                    {
                        field.SetValue(target, field.GetValue(copy));
                    }
                }
            }
        }

        private ExchangeService RequireService()
        {
            return Service ?? throw new ServiceLocalException("The item is not bound to a service.");
        }
    }

    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service) : base(service)
        {
        }

        public bool IsRead { get; set; }

        public override ServiceObjectSchema Schema => new EmailMessageSchema();
    }

    public class Task : Item
    {
        public Task(ExchangeService service) : base(service)
        {
        }

        public DateTime? DueDate { get; set; }

        public double PercentComplete { get; set; }

        public TaskStatus Status { get; set; }

        public override ServiceObjectSchema Schema => new TaskSchema();
    }

    public class Contact : Item
    {
        public Contact(ExchangeService service) : base(service)
        {
        }

        public string GivenName { get; set; }

        public string Surname { get; set; }

        public string DisplayName { get; set; }

        public string CompanyName { get; set; }

        public string JobTitle { get; set; }

        public string BusinessHomePage { get; set; }

        public EmailAddressDictionary EmailAddresses { get; private set; } = new EmailAddressDictionary();

        public override ServiceObjectSchema Schema => new ContactSchema();

        protected override void CopyMutableParts()
        {
            base.CopyMutableParts();
            EmailAddresses = EmailAddresses.Copy();
        }
    }

    public class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service)
        {
        }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public TimeSpan Duration => End - Start;

        public bool IsAllDayEvent { get; set; }

        public string Location { get; set; }

        public Recurrence Recurrence { get; set; }

        public bool IsRecurring => Recurrence != null;

        public TimeZoneInfo StartTimeZone { get; set; }

        /// <summary>Id of the start time zone; the server's zone (UTC) when none was given.</summary>
        public string TimeZone => (StartTimeZone ?? TimeZoneInfo.Utc).Id;

        public bool IsReminderSet { get; set; }

        public int ConferenceType { get; set; }

        public bool IsResponseRequested { get; set; }

        public override ServiceObjectSchema Schema => new AppointmentSchema();

        /// <summary>
        /// No invitations are sent because the mode is dropped, whereas the library passes it to
        /// the server.
        /// </summary>
        public void Save(FolderId destinationFolderId, SendInvitationsMode sendInvitationsMode)
        {
            Save(destinationFolderId);
        }

        /// <summary>
        /// No invitations or cancellations are sent because the mode is dropped, whereas the
        /// library passes it to the server.
        /// </summary>
        public void Update(ConflictResolutionMode conflictResolutionMode, SendInvitationsOrCancellationsMode sendInvitationsOrCancellationsMode)
        {
            Update(conflictResolutionMode);
        }

        protected override void OnSaving()
        {
            if (End < Start)
            {
                throw new ServiceResponseException(ServiceError.ErrorInvalidOperation, "The end date occurs before the start date.");
            }
            if (Recurrence != null)
            {
                Recurrence.StartDate = Recurrence.StartDate == default(DateTime) ? Start.Date : Recurrence.StartDate;
            }
        }

        protected override void CopyMutableParts()
        {
            base.CopyMutableParts();
            Recurrence = Recurrence?.Copy();
        }
    }
}
