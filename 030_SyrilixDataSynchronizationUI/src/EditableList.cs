/*
 * Lets a list UI show items and trigger add, edit and remove without knowing where the items live,
 * since each member just calls one of the four delegates given to the constructor.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.UI
{
	public class EditableList
	{
		private readonly Func<IEnumerable<string>> _getItems;
		private readonly Action _addItem;
		private readonly Action<string> _editItem;
		private readonly Action<string> _removeItem;

		public EditableList(Func<IEnumerable<string>> getItems, Action addItem, Action<string> editItem, Action<string> removeItem) {
			_getItems = getItems;
			_addItem = addItem;
			_editItem = editItem;
			_removeItem = removeItem;
		}

		/// <summary>
		/// The delegate is called on every read, so each enumeration reflects the current items
		/// rather than a snapshot.
		/// </summary>
		public IEnumerable<string> Items {
			get { return _getItems(); }
		}

		public void AddItem() {
			_addItem();
		}

		public void RemoveItem(string name) {
			_removeItem(name);
		}

		public void EditItem(string name) {
			_editItem(name);
		}
	}
}
