/*
 * Wraps one list item and tracks its change state. A new item starts as Inserted and a read one as
 * Unchanged. SetValue and Delete change the state and register the item with the client context
 * for update. The IUpdateable members then write the change (Update) and record its outcome
 * (OnUpdateCommitted or OnUpdateFailed), raising Committed in both cases. ILoadable.Load queues a
 * load only for items that still exist.
 */
using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// One item of a list as the provider sees it: values are read and written through the view's field
    /// definitions, and changes wait in the client context until the list commits them.
    /// </summary>
    public class SharePointListItem : IUpdateable, ILoadable
    {
        private readonly SharePointClientContext _context;
        private readonly ListItem _listItem;
        private readonly SharePointListItemChangeTracker _tracker;
        private readonly FieldDefinitionCollection _fields;
        /// <summary>
        /// Changed only through the State setter, apart from the constructor, so that every real
        /// transition raises StateChanged.
        /// </summary>
        private ItemState _state;

        internal SharePointListItem(SharePointClientContext context, ListItem listItem, FieldDefinitionCollection fields, string viewName, bool isNew)
        {
            _context = context;
            _listItem = listItem;
            _tracker = new SharePointListItemChangeTracker(listItem);
            _fields = fields;
            ViewName = viewName;
            _state = isNew ? ItemState.Inserted : ItemState.Unchanged;
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event Action<SharePointListItem> Committed;

        public string ViewName { get; }
        public Exception CommitError { get; private set; }
        /// <summary>
        /// An Inserted item reports -1 instead of reading _listItem.Id.
        /// </summary>
        public int Id => _state == ItemState.Inserted ? -1 : _listItem.Id;
        public bool IsFolder => _tracker.IsFolder();
        public DateTime Modified => Convert.ToDateTime(_tracker["Modified"]);
        public DateTime Created => Convert.ToDateTime(_tracker["Created"]);

        public ItemState State
        {
            get => _state;
            private set
            {
                // Setting the same state again raises no event.
                if (_state == value) return;
                var old = _state;
                _state = value;
                StateChanged?.Invoke(this, new StateChangedEventArgs(old, value));
            }
        }

        public object GetValue(string fieldName)
        {
            IFieldDefinition field;
            // Names without a field definition fall back to the tracker's raw value, as with
            // "FileRef".
            return _fields.TryFindField(fieldName, out field) ? field.GetValue(_tracker) : _tracker[fieldName];
        }

        public object GetValue(IFieldDefinition field) => field.GetValue(_tracker);

        public void SetValue(string fieldName, object value)
        {
            IFieldDefinition field;
            if (!_fields.TryFindField(fieldName, out field))
                throw new ArgumentException("The field '" + fieldName + "' does not exist in the list.", nameof(fieldName));
            // Read-only fields are skipped silently, and the state does not change.
            if (field.IsReadOnly)
                return;
            field.SetValue(_tracker, value);
            MarkChanged(ItemState.Modified);
        }

        public bool IsFieldLoaded(string fieldName)
        {
            IFieldDefinition field;
            // An unknown field name counts as not loaded.
            return _fields.TryFindField(fieldName, out field) && field.IsLoaded(_listItem);
        }

        public void Delete()
        {
            MarkChanged(ItemState.Deleted);
        }

        /// <summary>
        /// Runs at once on its own ExecuteQuery, not as part of a commit. Only a ServerException is
        /// swallowed, and only when suppressExceptionOnCheckout is true.
        /// </summary>
        public void CheckOut(bool suppressExceptionOnCheckout)
        {
            try
            {
                _listItem.File.CheckOut();
                _context.ExecuteQuery();
            }
            catch (ServerException) when (suppressExceptionOnCheckout)
            {
            }
        }

        public void CheckIn()
        {
            // Always a major check-in with an empty comment, run at once.
            _listItem.File.CheckIn(string.Empty, CheckinType.MajorCheckIn);
            _context.ExecuteQuery();
        }

        internal FileReference CreateFileReference()
        {
            var fileRef = _tracker["FileRef"] as string;
            // A missing size value counts as 0.
            var size = Convert.ToInt64(_tracker["File_x0020_Size"] ?? 0L);
            return new FileReference(_context, fileRef, Common.PathUtility.Url.GetLeafName(fileRef ?? string.Empty), IsFolder, size);
        }

        private void MarkChanged(ItemState state)
        {
            // An Inserted item that gets a value stays Inserted, so the commit still creates it.
            // Delete overrides this, giving Inserted → Deleted.
            if (_state == ItemState.Inserted && state == ItemState.Modified)
                return;
            State = state;
            _context.RegisterForUpdate(this);
        }

        void IUpdateable.Update()
        {
            // Deleted items are removed; Inserted and Modified items are both written with Update.
            if (_state == ItemState.Deleted)
                _tracker.DeleteObject();
            else
                _tracker.Update();
        }

        void IUpdateable.OnUpdateCommitted()
        {
            // A success clears any earlier error. Deleted becomes Detached, and every other state
            // becomes Unchanged.
            CommitError = null;
            State = _state == ItemState.Deleted ? ItemState.Detached : ItemState.Unchanged;
            Committed?.Invoke(this);
        }

        void IUpdateable.OnUpdateFailed(Exception ex)
        {
            // The state is kept as it was, so a failed item keeps its pending change.
            CommitError = ex;
            Committed?.Invoke(this);
        }

        void IUpdateable.Recover()
        {
        }

        void ILoadable.Load()
        {
            // Deleted and Detached items are not loaded.
            if (_state != ItemState.Detached && _state != ItemState.Deleted)
                _listItem.Context.Load(_listItem);
        }

        /// <summary>
        /// A new item shows as "Title #-1".
        /// </summary>
        public override string ToString() => _listItem.ParentList.Title + " #" + Id;
    }
}
