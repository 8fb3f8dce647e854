// Stand-in for the folders, folder ids, views and search results of Microsoft.Exchange.WebServices.Data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName
    {
        Calendar,
        Contacts,
        DeletedItems,
        Drafts,
        Inbox,
        Journal,
        Notes,
        Outbox,
        SentItems,
        Tasks,
        MsgFolderRoot,
        Root
    }

    public class Mailbox
    {
        public Mailbox(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    public abstract class ServiceId
    {
        protected ServiceId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; }

        public override string ToString() => UniqueId;
    }

    public class FolderId : ServiceId
    {
        public FolderId(string uniqueId) : base(uniqueId)
        {
        }

        public FolderId(WellKnownFolderName folderName) : base(null)
        {
            FolderName = folderName;
        }

        public FolderId(WellKnownFolderName folderName, Mailbox mailbox) : this(folderName)
        {
            Mailbox = mailbox;
        }

        public WellKnownFolderName? FolderName { get; }

        public Mailbox Mailbox { get; }

        public static implicit operator FolderId(WellKnownFolderName folderName) => new FolderId(folderName);

        public override string ToString() => FolderName?.ToString() ?? UniqueId;
    }

    public class Folder
    {
        private readonly ExchangeService _service;

        internal Folder(ExchangeService service, ExchangeMailbox.StoredFolder folder)
        {
            _service = service;
            Refresh(folder);
        }

        public FolderId Id { get; private set; }

        public string DisplayName { get; private set; }

        public string FolderClass { get; private set; }

        public WellKnownFolderName? WellKnownFolderName { get; private set; }

        public ExchangeService Service => _service;

        public static Folder Bind(ExchangeService service, FolderId id)
        {
            return new Folder(service, service.Mailbox.GetFolder(id));
        }

        public void Load()
        {
            Refresh(_service.Mailbox.GetFolder(Id));
        }

        public void Load(PropertySet propertySet)
        {
            // The property set is ignored and every field is refreshed from the mailbox, whereas
            // the library loads only the properties named in the set.
            Load();
        }

        private void Refresh(ExchangeMailbox.StoredFolder folder)
        {
            Id = new FolderId(folder.Id);
            DisplayName = folder.DisplayName;
            FolderClass = folder.FolderClass;
            WellKnownFolderName = folder.WellKnownName;
        }
    }

    public enum OffsetBasePoint
    {
        Beginning,
        End
    }

    public abstract class ViewBase
    {
        public PropertySet PropertySet { get; set; }
    }

    public abstract class PagedView : ViewBase
    {
        protected PagedView(int pageSize, int offset, OffsetBasePoint offsetBasePoint)
        {
            PageSize = pageSize;
            Offset = offset;
            OffsetBasePoint = offsetBasePoint;
        }

        /// <summary>
        /// Any value is stored here, whereas the library's setter throws ArgumentException for a
        /// page size of zero or less.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// A negative offset is stored too, whereas the library's setter throws ArgumentException
        /// for it.
        /// </summary>
        public int Offset { get; set; }

        public OffsetBasePoint OffsetBasePoint { get; set; }
    }

    public class FolderView : PagedView
    {
        public FolderView(int pageSize) : base(pageSize, 0, OffsetBasePoint.Beginning)
        {
        }
    }

    public class ItemView : PagedView
    {
        public ItemView(int pageSize, int offset, OffsetBasePoint offsetBasePoint) : base(pageSize, offset, offsetBasePoint)
        {
        }
    }

    public class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(IList<Folder> folders, int totalCount, bool moreAvailable)
        {
            Folders = new Collection<Folder>(folders);
            TotalCount = totalCount;
            MoreAvailable = moreAvailable;
        }

        public Collection<Folder> Folders { get; }

        public int TotalCount { get; }

        public bool MoreAvailable { get; }

        public IEnumerator<Folder> GetEnumerator() => Folders.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        internal FindItemsResults(IList<TItem> items, int totalCount, bool moreAvailable)
        {
            Items = new Collection<TItem>(items);
            TotalCount = totalCount;
            MoreAvailable = moreAvailable;
        }

        public Collection<TItem> Items { get; }

        public int TotalCount { get; }

        public bool MoreAvailable { get; }

        public IEnumerator<TItem> GetEnumerator() => Items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
