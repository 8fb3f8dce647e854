using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using System.Data.Common;

namespace  System.Data.CData.D365BusinessCentral {
	/// <summary>
	/// Represents a collection of <see cref="D365BusinessCentralParameter"/> objects.
	/// </summary>
	public class D365BusinessCentralParameterCollection : fbo220A.ParameterCollectionBase {
        private KeyedCollection<string, D365BusinessCentralParameter> _parameters = new MyCollection();

	    /// <summary>
	    /// Gets the number of items in the collection.
	    /// </summary>
	    /// <value></value>
	    /// <returns>The number of items in the collection.</returns>
	    public override int Count {
            get {
                return _parameters.Count;
            }
        }

	    /// <summary>
	    /// Gets value indicating whether this instance is fixed size.
	    /// </summary>
	    /// <value></value>
	    /// <returns>A value indicating whether the <see cref="T:System.Collections.IList"></see> has a fixed size.</returns>
	    public override bool IsFixedSize {
            get {
                return false;
            }
        }

	    /// <summary>
	    /// Gets a value indicating whether the <see cref="T:System.Collections.IList"></see> is read-only.
	    /// </summary>
	    /// <value></value>
	    /// <returns>true if the <see cref="T:System.Collections.IList"></see> is read-only; otherwise, false.</returns>
	    public override bool IsReadOnly {
            get {
                return false;
            }
        }

	    /// <summary>
	    /// Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection"></see> is synchronized (thread safe).
	    /// </summary>
	    /// <value></value>
	    /// <returns>true if access to the <see cref="T:System.Collections.ICollection"></see> is synchronized (thread safe); otherwise, false.</returns>
	    public override bool IsSynchronized {
            get {
                return false;
            }
        }

	    /// <summary>
	    /// Gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"></see>.
	    /// </summary>
	    /// <value></value>
	    /// <returns>An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"></see>.</returns>
	    public override object SyncRoot {
            // A null SyncRoot gives callers no object to lock on. IsSynchronized is false, so
            // callers must arrange their own locking.
            get {
                return null;
            }
        }

        internal static char[] ip;

	    /// <exclude/>
	    public D365BusinessCentralParameter this[string name] {
            get {
                return (D365BusinessCentralParameter) GetParameter(name);
            }
            set {
                SetParameter(name, value);
            }
        }

	    /// <exclude/>
	    public D365BusinessCentralParameter this[int index] {
            get {
                return (D365BusinessCentralParameter) GetParameter(index);
            }
            set {
                SetParameter(index, value);
            }
        }

		/// <summary>
		/// Adds the specified object to the <see cref="T:System.Collections.IList"></see>.
		/// </summary>
		/// <param name="d365businesscentralParameter">The <see cref="D365BusinessCentralParameter"/> to add to the collection.</param>
		/// <returns>
		/// The position into which the new element was inserted.
		/// </returns>
		public override int Add(object d365businesscentralParameter) {
		  // A value that is not a D365BusinessCentralParameter throws InvalidCastException here.
		  D365BusinessCentralParameter p = (D365BusinessCentralParameter) d365businesscentralParameter;
            _parameters.Add(p);
            // Items are always added at the end, so the new index is Count - 1. With 2 items
            // already present, the new one is at index 2.
            return Count - 1;
        }

		public D365BusinessCentralParameter Add(string name) {
			// The null value goes to the (string, object) constructor. That constructor calls
			// x(null), which is not the same as leaving the value untouched.
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, null);
			Add(p);
			return p;
		}

		public D365BusinessCentralParameter Add(string name, string sourceColumn) {
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, DbType.Object, sourceColumn);
			Add(p);
			return p;
		}

		public D365BusinessCentralParameter Add(String name, object value) {
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, value);
			Add(p);
			return p;
		}

		/// <summary>
		/// Does exactly the same as Add(string, object); it exists to match the usual AddWithValue
		/// name.
		/// </summary>
		public D365BusinessCentralParameter AddWithValue(String name, object value) {
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, value);
			Add(p);
			return p;
		}

		public D365BusinessCentralParameter Add(string name, DbType dbType) {
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, dbType);
			Add(p);
			return p;
		}

		public D365BusinessCentralParameter Add(string name, DbType dbType, int size) {
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, dbType, size);
			Add(p);
			return p;
		}

		public D365BusinessCentralParameter Add(string name, DbType dbType, int size, string sourceColumn) {
			D365BusinessCentralParameter p = new D365BusinessCentralParameter(name, dbType, size, sourceColumn);
			Add(p);
			return p;
		}

		/// <summary>
		/// Adds the specified objects to the <see cref="D365BusinessCentralParameterCollection"/>.
		/// </summary>
		/// <param name="values">An <see cref="T:System.Array"></see> of objects to add to the collection.</param>
		public override void AddRange(Array values) {
		  // Each element is cast as it goes. A wrong type or a duplicate name throws partway
		  // through, and the items added before it stay in the collection.
		  foreach (D365BusinessCentralParameter p in values) { 
		    _parameters.Add(p);
		  }
		}
		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public override void Clear() {
		  _parameters.Clear();
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="D365BusinessCentralParameterCollection"/> contains the specified value.
		/// </summary>
		/// <param name="value">The value (name).</param>
		/// <returns>
		/// true if the <see cref="D365BusinessCentralParameterCollection"/> contains the specified value; otherwise, false.
		/// </returns>
		public override bool Contains(string value) {
		  // This looks up the key, so the comparison follows ParameterName under the dictionary's
		  // default string comparer.
		  bool flag = this._parameters.Contains(value);
			return flag;
		}

		public override bool Contains(object value) {
		  // Compares by reference. A clone with the same name and value is not found.
		  foreach (object o in this._parameters) { 
		    if (value == o) { 
		      return true;
		    }
		  }
			return false;
		}

		/// <summary>
		/// Copies the elements of the <see cref="D365BusinessCentralParameterCollection"/> to an <see cref="Array"/>, starting at a particular index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"></see> that is the destination of the elements copied from <see cref="D365BusinessCentralParameterCollection" />. The <see cref="T:System.Array"></see> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public override void CopyTo(Array array, int index) {
		  // Copying stops at the end of the array without throwing, so items that do not fit are
		  // dropped silently.
		  for (int i = 0; i < this.Count && i + index < array.Length; i++) { 
			array.SetValue(this[i], i + index);
		  }
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
		/// </returns>
		public override IEnumerator GetEnumerator() {
		  IEnumerator e= _parameters.GetEnumerator();
			return e;
		}

		/// <summary>
		/// Gets the <see cref="System.Data.Common.DbParameter"/> with the specified name.
		/// </summary>
		/// <value></value>
		protected override DbParameter GetParameter(string parameterName) {
		  // An unknown name makes the KeyedCollection indexer throw KeyNotFoundException; it does
		  // not return null.
		  DbParameter p = this._parameters[parameterName];
			return p;
		}

		/// <summary>
		/// Gets the <see cref="System.Data.Common.DbParameter"/> at the specified index.
		/// </summary>
		/// <value></value>
		protected override DbParameter GetParameter(int index) {
		  DbParameter p= this._parameters[index];
			return p;
		}

		/// <summary>
		/// Gets the location of the specified object in the collection.
		/// </summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <returns>
		/// The zero-based location of the specified <see cref="D365BusinessCentralParameter"/> that is in the collection. Returns -1 when the object does not exist in the <see cref="D365BusinessCentralParameterCollection"/>.
		/// </returns>
		public override int IndexOf(string parameterName) {
		  int location = -1;
			for (int i = 0; i < Count; i++) {
			  // A plain linear scan using ordinal Equals. A null name always gives -1.
			  bool flag = (parameterName != null) && (parameterName.Equals(this._parameters[i].ParameterName));
			  if (flag) {
			    location = i;
			    break;
			  }
		  }
			return location;
		}

		/// <summary>
		/// Gets the location of the specified object in the collection.
		/// </summary>
		/// <param name="value">The <see cref="D365BusinessCentralParameter"/>.</param>
		/// <returns>
		/// The zero-based location of the specified that is in the collection. Returns -1 when the object does not exist in the <see cref="D365BusinessCentralParameterCollection"/>.
		/// </returns>
		public override int IndexOf(object value) {
		  int index = _parameters.IndexOf((D365BusinessCentralParameter) value);
		  return index;
		}

	    /// <summary>
	    /// Inserts the value into the specified index.
	    /// </summary>
	    /// <param name="index">The index.</param>
	    /// <param name="value">The value.</param>
	    public override void Insert(int index, object value) {
            this._parameters.Insert(index, (D365BusinessCentralParameter)value);
        }

	    /// <summary>
	    /// Removes the specified <see cref="D365BusinessCentralParameter"/> from the collection.
	    /// </summary>
	    /// <param name="value">The <see cref="D365BusinessCentralParameter"/>.</param>
	    public override void Remove(object value) {
            this._parameters.Remove((D365BusinessCentralParameter)value);
        }

	    /// <summary>
	    /// Removes the specified <see cref="D365BusinessCentralParameter"/> from the collection using its name.
	    /// </summary>
	    /// <param name="parameterName">Name of the parameter.</param>
	    public override void RemoveAt(String parameterName) {
            // An unknown name makes IndexOf return -1, and RemoveAt(-1) then throws
            // ArgumentOutOfRangeException.
            this._parameters.RemoveAt(this.IndexOf(parameterName));
        }

	    /// <summary>
	    /// Removes the specified <see cref="D365BusinessCentralParameter"/> from the collection at a particular index into the collection.
	    /// </summary>
	    /// <param name="index">The index into the collection of the parameter to delete.</param>
	    public override void RemoveAt(int index) {
            this._parameters.RemoveAt(index);
        }

	    /// <summary>
	    /// Sets the <see cref="D365BusinessCentralParameter"/> with the specified name with the value of the <see cref="D365BusinessCentralParameter"/>.
	    /// </summary>
	    /// <param name="parameterName">Name of the parameter.</param>
	    /// <param name="value">The value.</param>
	    protected override void SetParameter(string parameterName, DbParameter value) {
            // A replacement takes the old item's position, so the order of the parameters is kept.
            int num = this.IndexOf(parameterName);
            if (num >= 0) {
                this._parameters.RemoveAt(num);
            }
            // When the name is not found, num is -1 and Insert(-1, …) throws. This setter can only
            // replace an existing name.
            this.Insert(num, value);
        }

	    /// <summary>
	    /// Sets the <see cref="D365BusinessCentralParameter"/> at the specified index to the value of the <see cref="D365BusinessCentralParameter"/>.
	    /// </summary>
	    /// <param name="index">The index of the parameter.</param>
	    /// <param name="value">The value to be used.</param>
	    protected override void SetParameter(int index, DbParameter value) {
            // Replacing by index also updates the key lookup. It throws if the new name matches
            // another item's name.
            this._parameters[index] = (D365BusinessCentralParameter) value;
        }

        private sealed class MyCollection : KeyedCollection<string, D365BusinessCentralParameter> {
            /// <summary>
            /// The key is read when an item is added. If ParameterName is renamed later, the lookup
            /// still uses the old key.
            /// </summary>
            protected override string GetKeyForItem(D365BusinessCentralParameter item) {
                return item.ParameterName;
            }
        }
	}
}
