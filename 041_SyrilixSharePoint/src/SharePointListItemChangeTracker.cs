/*
 * Buffers field changes to a CSOM list item until Update writes them. Assignments through the
 * indexer go into a pending dictionary that reads consult first. Update copies the pending values
 * onto the item, runs the registered update actions on it, queues ListItem.Update and empties the
 * pending values. Nothing is sent until the context executes, except in Move, which moves the file
 * and reloads the item in its own request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using Syrilix.Common;
using Logger = Syrilix.Diagnostics.Logger;
using LogSource = Syrilix.Diagnostics.LoggingLevel;


namespace Syrilix.SharePoint
{
    public class SharePointListItemChangeTracker
    {
        private readonly ListItem _listItem;
        /// <summary>
        /// Pending values by field name, not yet written to the list item.
        /// </summary>
        private readonly Dictionary<string, object> _fieldValues;
        private List<Action<ListItem>> _updateActions = new List<Action<ListItem>>();
        private readonly PathUtility _pathUtility = PathUtility.Url;


        public SharePointListItemChangeTracker(ListItem listItem)
        {
            _listItem = listItem;
            _fieldValues = new Dictionary<string, object>();
        }

        public Dictionary<string, object> FieldValues
        {
            get
            {
                // Pending values override loaded values, and text values fill only the keys
                // missing from both.
                var mergedValues = _listItem.FieldValues;

                foreach (var key in _fieldValues.Keys)
                    mergedValues[key] = _fieldValues[key];

                foreach (var unloadedKey in _listItem.FieldValuesAsText.FieldValues.Keys.Where(key => !mergedValues.ContainsKey(key)))
                    mergedValues.Add(unloadedKey, _listItem.FieldValuesAsText.FieldValues[unloadedKey]);

                return mergedValues;
            }
        }

        public int Id => _listItem.Id;

        public File File => _listItem.File;

        public ClientRuntimeContext Context => _listItem.Context;

        public void DeleteObject()
        {
            _listItem.DeleteObject();
        }

        public void RegisterUpdate(Action<ListItem> updateAction)
        {
            _updateActions.Add(updateAction);
        }

        public void Update()
        {
            foreach (var key in _fieldValues.Keys)
                _listItem[key] = _fieldValues[key];

            // Actions run after the pending values are set, so they see them on the item and can
            // override them.
            foreach (var action in _updateActions)
                action(_listItem);
            
            _listItem.Update();
            // Clearing only after queuing the update lets later reads fall back to the item, which
            // now holds the same values.
            _fieldValues.Clear();
        }

        public object this[string key] {
            get {
                // Reads the pending value if there is one, else the loaded value of the list item.
                return _fieldValues.ContainsKey(key) ? _fieldValues[key] : _listItem[key];
            }
            set
            {
                if (!_fieldValues.ContainsKey(key))
                    _fieldValues.Add(key, value);
                else
                    _fieldValues[key] = value;
            }
        }

        public void Move(string targetPath)
        {
            var context = (ClientContext) (_listItem.Context);
            // Returns without moving when Id is -1, when no FileRef is known, or when the target
            // path equals the current one by PathUtility.Url comparison.
            if (Id == -1)
                return;
            if (!FieldValues.ContainsKey("FileRef"))
                return;

            // FileRef is read through the indexer, so a pending FileRef change is taken as the old
            // path.
            var oldPath = (this["FileRef"] as string) ?? String.Empty;

            if (_pathUtility.AreEqual(targetPath, oldPath))
                return;

            Logger.Write(LogSource.Verbose, "The file path of item '{0}' has changed from '{1}' to '{2}'. Moving item...", Id, oldPath, targetPath);
            try
            {
                var fileToMove = File;
                // Outside document libraries, the item's File is not used; the file is looked up
                // by its FileRef instead.
                if (!_listItem.ParentList.IsDocumentLibrary())
                    fileToMove = VersionDependentSharePointApi.GetFile((ClientContext)_listItem.Context, this["FileRef"] as string);
                VersionDependentSharePointApi.MoveTo(fileToMove, targetPath);

                // The move is sent at once together with a reload of the item, so the item's
                // fields reflect the new location afterwards.
                context.Load(_listItem);
                context.ExecuteQuery();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as InvalidOperationException naming the item, both paths
                // and the original message, with the original as the inner exception.
                throw new InvalidOperationException(
                    string.Format("Error while moving item '{0}' from '{1}' to '{2}': {3}",
                        Id, oldPath, targetPath, ex.Message), ex);
            }
        }
    }
}
