// Stand-in for the Exchange server's mailbox store: an in-memory folder tree with items, one per service Url, that a test or a run fills.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// The mailbox a service reaches through its Url (compared without case). A new mailbox holds the
    /// usual well-known folders under Root\Top of Information Store; items are kept as copies, so only
    /// Save, Update and Delete change them.
    /// </summary>
    public sealed class ExchangeMailbox
    {
        private static readonly Dictionary<string, ExchangeMailbox> _mailboxes = new Dictionary<string, ExchangeMailbox>(StringComparer.OrdinalIgnoreCase);
        private readonly object _sync = new object();
        private readonly StoredFolder _root;
        private readonly Dictionary<string, StoredFolder> _folders = new Dictionary<string, StoredFolder>();

        private ExchangeMailbox(Uri url)
        {
            Url = url;
            _root = NewFolder(null, "Root", null, WellKnownFolderName.Root);
            var top = NewFolder(_root, "Top of Information Store", null, WellKnownFolderName.MsgFolderRoot);
            NewFolder(top, "Calendar", "IPF.Appointment", WellKnownFolderName.Calendar);
            NewFolder(top, "Contacts", "IPF.Contact", WellKnownFolderName.Contacts);
            NewFolder(top, "Deleted Items", "IPF.Note", WellKnownFolderName.DeletedItems);
            NewFolder(top, "Drafts", "IPF.Note", WellKnownFolderName.Drafts);
            NewFolder(top, "Inbox", "IPF.Note", WellKnownFolderName.Inbox);
            NewFolder(top, "Journal", "IPF.Journal", WellKnownFolderName.Journal);
            NewFolder(top, "Notes", "IPF.StickyNote", WellKnownFolderName.Notes);
            NewFolder(top, "Outbox", "IPF.Note", WellKnownFolderName.Outbox);
            NewFolder(top, "Sent Items", "IPF.Note", WellKnownFolderName.SentItems);
            NewFolder(top, "Tasks", "IPF.Task", WellKnownFolderName.Tasks);
        }

        public Uri Url { get; }

        /// <summary>The address autodiscovery resolves to this mailbox.</summary>
        public string Owner { get; set; }

        /// <summary>The build number the server reports (ExchangeService.ServerInfo).</summary>
        public string ServerVersion { get; set; } = "15.0.847.32";

        public static ExchangeMailbox For(string url) => For(new Uri(url));

        /// <summary>
        /// One mailbox per Url, whatever the credentials: every service pointed at the same Url
        /// shares it, where a real server picks the mailbox from the signed-in account.
        /// </summary>
        public static ExchangeMailbox For(Uri url)
        {
            lock (_mailboxes)
            {
                if (!_mailboxes.TryGetValue(url.ToString(), out var mailbox))
                {
                    mailbox = new ExchangeMailbox(url);
                    _mailboxes.Add(url.ToString(), mailbox);
                }
                return mailbox;
            }
        }

        /// <summary>Forgets the mailbox behind the Url; the next request starts with an empty one.</summary>
        public static void Remove(string url)
        {
            lock (_mailboxes)
            {
                _mailboxes.Remove(new Uri(url).ToString());
            }
        }

        /// <summary>Adds a folder below the given one and returns its id.</summary>
        public string AddFolder(FolderId parent, string displayName, string folderClass)
        {
            lock (_sync)
            {
                // Sibling folders with the same display name are allowed here; the server refuses
                // a duplicate with ErrorFolderExists.
                return NewFolder(GetFolder(parent), displayName, folderClass, null).Id;
            }
        }

        /// <summary>Copies of the items in the folder, in the order they were saved.</summary>
        public IList<Item> GetItems(FolderId folder)
        {
            lock (_sync)
            {
                return GetFolder(folder).Items.Select(x => x.Snapshot(null)).ToList();
            }
        }

        internal static Uri FindUrlOfOwner(string address)
        {
            lock (_mailboxes)
            {
                return _mailboxes.Values.FirstOrDefault(x => string.Equals(x.Owner, address, StringComparison.OrdinalIgnoreCase))?.Url;
            }
        }

        /// <summary>
        /// An empty query matches all; "name:value" matches items whose property of that name contains the
        /// value; any other text is looked for in subject and body. Comparisons ignore case.
        /// </summary>
        internal static bool Matches(Item item, string query)
        {
            if (string.IsNullOrWhiteSpace(query))
            {
                return true;
            }
            var separator = query.IndexOf(':');
            if (separator > 0)
            {
                var property = item.GetType().GetProperty(query.Substring(0, separator).Trim(),
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                if (property != null)
                {
                    return Contains(property.GetValue(item)?.ToString(), query.Substring(separator + 1).Trim().Trim('"'));
                }
            }
            return Contains(item.Subject, query) || Contains(item.Body?.Text, query);
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal StoredFolder GetFolder(FolderId id)
        {
            lock (_sync)
            {
                StoredFolder folder;
                if (id.FolderName.HasValue)
                {
                    folder = _folders.Values.FirstOrDefault(x => x.WellKnownName == id.FolderName);
                }
                else
                {
                    _folders.TryGetValue(id.UniqueId ?? string.Empty, out folder);
                }
                // Only the well-known folders built in the constructor exist, so asking for
                // another one, such as Junk Email, ends here with ErrorFolderNotFound, though a
                // real mailbox has it.
                return folder ?? throw new ServiceResponseException(ServiceError.ErrorFolderNotFound, "The specified folder could not be found in the store.");
            }
        }

        internal Item FindItem(string uniqueId)
        {
            lock (_sync)
            {
                return _folders.Values.SelectMany(x => x.Items).FirstOrDefault(x => x.Id.UniqueId == uniqueId);
            }
        }

        internal void AddItem(FolderId folderId, Item record)
        {
            lock (_sync)
            {
                GetFolder(folderId).Items.Add(record);
            }
        }

        internal void ReplaceItem(Item record)
        {
            lock (_sync)
            {
                var folder = FolderOf(record.Id.UniqueId);
                folder.Items[folder.Items.FindIndex(x => x.Id.UniqueId == record.Id.UniqueId)] = record;
            }
        }

        internal void RemoveItem(string uniqueId)
        {
            lock (_sync)
            {
                FolderOf(uniqueId).Items.RemoveAll(x => x.Id.UniqueId == uniqueId);
            }
        }

        private StoredFolder FolderOf(string uniqueId)
        {
            return _folders.Values.FirstOrDefault(x => x.Items.Any(i => i.Id.UniqueId == uniqueId))
                   ?? throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
        }

        private StoredFolder NewFolder(StoredFolder parent, string displayName, string folderClass, WellKnownFolderName? wellKnownName)
        {
            // Ids are plain 32-digit hex GUID strings, not the long base64 ids a server issues.
            var folder = new StoredFolder(Guid.NewGuid().ToString("N"), displayName, folderClass, wellKnownName);
            _folders.Add(folder.Id, folder);
            parent?.Children.Add(folder);
            return folder;
        }

        internal sealed class StoredFolder
        {
            public StoredFolder(string id, string displayName, string folderClass, WellKnownFolderName? wellKnownName)
            {
                Id = id;
                DisplayName = displayName;
                FolderClass = folderClass;
                WellKnownName = wellKnownName;
            }

            public string Id { get; }
            public string DisplayName { get; }
            public string FolderClass { get; }
            public WellKnownFolderName? WellKnownName { get; }
            public List<StoredFolder> Children { get; } = new List<StoredFolder>();
            public List<Item> Items { get; } = new List<Item>();
        }
    }
}
