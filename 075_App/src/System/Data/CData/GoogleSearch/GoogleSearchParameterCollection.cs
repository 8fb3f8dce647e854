/*
 * Stores a command's parameters in one keyed list, reachable by position and by ParameterName, and
 * implements the abstract members of ParameterCollectionBase over it. Every named Add overload
 * builds a GoogleSearchParameter and passes it to Add(object), which appends it and returns its
 * index. Name lookups either scan with IndexOf(string) or use the list's key dictionary. Items are
 * cast to GoogleSearchParameter on the way in, so any other parameter type throws
 * InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using App.Sorting;
using global::EvdeFen.Sql;

namespace System.Data.CData.GoogleSearch
{
    public class GoogleSearchParameterCollection : ParameterCollectionBase
    {
        public override int Count
        {
            get
            {
                return _parameters.Count;
            }
        }

        public override bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// No lock object is offered, and IsSynchronized is false, so callers sharing one
        /// collection across threads need their own lock.
        /// </summary>
        public override object SyncRoot
        {
            get
            {
                return null;
            }
        }

        public GoogleSearchParameter this[string name]
        {
            get
            {
                // The KeyedCollection key indexer throws KeyNotFoundException when no parameter
                // has this name.
                return (GoogleSearchParameter) GetParameter(name);
            }
            set
            {
                // Replaces a parameter of the same name at its current position, or appends the
                // value if the name is absent.
                SetParameter(name,value);
            }            
        }

        public GoogleSearchParameter this[int index]
        {
            get
            {
                return (GoogleSearchParameter) GetParameter(index);
            }
            set
            {
                SetParameter(index, value);
            }
        }

        /// <summary>
        /// KeyedCollection.Add throws ArgumentException when another item already has the same
        /// ParameterName. The returned index is the new last slot: adding a third parameter returns
        /// 2.
        /// </summary>
        public override int Add(object googlesearchParameter)
        {
            GoogleSearchParameter param = (GoogleSearchParameter) googlesearchParameter;
            _parameters.Add(param);
            return this.Count - 1;
        }

        public GoogleSearchParameter Add(string name)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name,null);
            Add(param);
            return param;
        }

        /// <summary>
        /// Overload resolution picks this method over Add(string, object) whenever the second
        /// argument is typed string. Add("q", "text") therefore sets a source column, not a value.
        /// </summary>
        public GoogleSearchParameter Add(string name, string sourceColumn)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name, DbType.Object, sourceColumn);
            Add(param);
            return param;
        }        

        public GoogleSearchParameter Add(string name, Object value)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name, value);
            Add(param);
            return param;
        }

        public GoogleSearchParameter AddWithValue(string name, Object value)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name, value);
            Add(param);
            return param;
        }

        public GoogleSearchParameter Add(string name, DbType dbType)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name, dbType);
            Add(param);
            return param;
        }

        public GoogleSearchParameter Add(string name, DbType dbType, int size)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name, dbType, size);
            Add(param);
            return param;
        }

        public GoogleSearchParameter Add(string name, DbType dbType, int size, string sourceColumn)
        {
            GoogleSearchParameter param = new GoogleSearchParameter(name, dbType, size, sourceColumn);
            Add(param);
            return param;
        }

        /// <summary>
        /// Items go straight into the list without passing through Add(object). If a later item
        /// fails its cast or duplicates a name, the items before it stay added.
        /// </summary>
        public override void AddRange(Array values)
        {
            foreach (var param in values)
            {
                _parameters.Add((GoogleSearchParameter) param);
            }
        }

        public override void Clear()
        {
            _parameters.Clear();
        }

        public override bool Contains(string value)
        {
            // Looks the name up in the key dictionary, whereas Contains(object) below matches by
            // reference.
            return _parameters.Contains(value);
        }

        public override bool Contains(object value)
        {
            foreach (object test in _parameters)
            {
                // Both operands are typed object, so == compares references. An equal but distinct
                // parameter is not found.
                if (value == test)
                {
                    return true;
                }
            }
            return false;
        }

        public override void CopyTo(Array array, int index)
        {
            // Item i goes to slot index + i. With Count 3 and index 2, slots 2, 3 and 4 are
            // filled.
            for (int i = 0; i < Count && i < (index + array.Length); i++)
            {
                array.SetValue(this[i], i + index);
            }
        }

        public override IEnumerator GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return _parameters[parameterName];
        }

        protected override DbParameter GetParameter(int index)
        {
            return _parameters[index];
        }

        public override int IndexOf(string parameterName)
        {
            for (int i = 0; i < Count; i++)
            {
                // string.Equals is ordinal and case-sensitive, so "@Q" does not match "@q". A null
                // name returns -1.
                if ((parameterName != null) && (parameterName.Equals(_parameters[i].ParameterName)))
                {
                    return i;
                }
            }
            return -1;
        }

        public override int IndexOf(object value)
        {
            return _parameters.IndexOf((GoogleSearchParameter) value);
        }

        public override void Insert(int index, object value)
        {
            _parameters.Insert(index, (GoogleSearchParameter) value);
        }

        public override void Remove(object value)
        {
            _parameters.Remove((GoogleSearchParameter) value);
        }

        public override void RemoveAt(string parameterName)
        {
            // When the name is absent, IndexOf yields -1, which RemoveAt rejects with
            // ArgumentOutOfRangeException.
            _parameters.RemoveAt(IndexOf(parameterName));
        }

        public override void RemoveAt(int index)
        {
            _parameters.RemoveAt(index);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            int index = IndexOf(parameterName);
            if (index >= 0)
            {
                // The old item is removed before the insert, so the name is free again when the
                // key dictionary checks for duplicates. The insert at the same index keeps the
                // parameter's position.
                _parameters.RemoveAt(index);
                Insert(index, value);
            }
            else
            {
                Add(value);
            }
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            // KeyedCollection's SetItem replaces the key entry too, so name lookups follow the new
            // parameter.
            _parameters[index] = (GoogleSearchParameter) value;
        }

        private KeyedCollection<string, GoogleSearchParameter> _parameters = new MyCollection();

        /// <summary>
        /// The key is read from ParameterName when an item is inserted. Renaming a parameter after
        /// it is added leaves it filed under its old name.
        /// </summary>
        private sealed class MyCollection : KeyedCollection<string, GoogleSearchParameter>
        {
            protected override string GetKeyForItem(GoogleSearchParameter item)
            {
                return item.ParameterName;
            }
        }
    }
}
