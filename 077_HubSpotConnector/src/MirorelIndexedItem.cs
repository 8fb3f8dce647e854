using System;

namespace HubSpotConnector {
    ///<summary>
    ///This class stores a named "item" reference. It is analogous to a namedtuple.
    ///Attribute Name/Value pairs represent data about that instance.
    ///</summary>
    internal sealed class MirorelIndexedItem {
        /// <summary>
        /// Determines whether attribute names of this item are case-sensitive.
        /// If it is false, names are normalized before they are stored or looked up.
        /// </summary>
        private bool caseSensitive = false;
        /// <summary>
        /// Holds the (name, index) pairs of attributes where name is the attribute name and
        /// index is an integer from 0 to 4096, representing the attribute's index into the values list.
        /// </summary>
        private ConnectionProperties attributeIndex;
        /// <summary>
        /// Holds the list of values that belong to this item. Indexes (integers in the range 0 to 4096) point
        /// into this list. The list can be shared with other items.
        /// If an index holds more than one value, then the value stored
        /// at that index is a ValueList containing the actual values in order.
        /// If null appears as a member of a ValueList, then it indicates no value.
        /// </summary>
        private ValueList values;
        /// <summary>
        /// Holds the meta prefixes under which a name without a prefix is also looked up.
        /// </summary>
        private ValueList metaNames;

        public static MirorelIndexedItem ShallowCopy(MirorelIndexedItem source) {
            var copy = new MirorelIndexedItem(source.IsCaseSensitive(), source.attributeIndex, source.values, source.GetKeyOrder());
            return copy;
        }

        public static MirorelIndexedItem DeepCopy(MirorelIndexedItem? source) {
            MirorelIndexedItem copy;

            if (source == null) {
                return null!;
            } else {
                copy = new MirorelIndexedItem(source.IsCaseSensitive());

                ConnectionProperties index = copy.GetAttributeIndex();

                MapEntryEnumerator keys = EnumeratorFactory.yU(source.attributeIndex);
                while (keys.SU()) {
                    string name = (string)keys.Sf();
                    int position = (int)source.attributeIndex.k((object)name);
                    index.o(name, position);
                }

                ValueList list = copy.GetValueList();
                list.L(source.values.C());

                for (int i = 0; i < source.values.C(); i++) {
                    list.r(source.values.g(i), i);
                }

                return copy;
            }
        }

        public void MergeFrom(MirorelIndexedItem? other) {
            if (other == null) {
                return;
            }

            // Contents of other MIROREL item should be the same, no matter
            // whether the target item is case-sensitive or not
            if (other.attributeIndex != null && other.attributeIndex.e() > 0) {
                if (this.attributeIndex == null || this.attributeIndex.e() == 0) {
                    if (this.attributeIndex == null) {
                        attributeIndex = new ConnectionProperties();
                    } else {
                        attributeIndex.Clear();
                    }

                    MapEntryEnumerator keys = EnumeratorFactory.yU(other.attributeIndex);
                    while (keys.SU()) {
                        var key = keys.Sf();
                        var position = other.attributeIndex.k(key);
                        this.attributeIndex.o(key, position);
                    }

                    if (other.values != null) {
                        if (this.values == null) {
                            values = new ValueList();
                        } else {
                            values.Clear();
                        }

                        var enumerator = other.values.GetEnumerator();
                        try {
                            while (enumerator.MoveNext()) {
                                var item = enumerator.Current;
                                values.Add(item!);
                            }
                        } finally {
                            var disposable = enumerator as System.IDisposable;
                            if (disposable != null)
                                disposable.Dispose();
                        }
                    }

                    if (other.metaNames != null) {
                        if (metaNames == null) {
                            metaNames = new ValueList();
                        } else {
                            metaNames.Clear();
                        }

                        var enumerator = other.metaNames.GetEnumerator();
                        try {
                            while (enumerator.MoveNext()) {
                                var item = enumerator.Current;
                                metaNames.Add(item!);
                            }
                        } finally {
                            var disposable = enumerator as System.IDisposable;
                            if (disposable != null)
                                disposable.Dispose();
                        }
                    }
                } else {
                    int size = other.attributeIndex.e();
                    if (other.values != null && (other.values.C() > size)) {
                        size = other.values.C();
                    }
                    ValueList source = null!;
                    string[] array = new string[size];
                    MapEntryEnumerator keys = EnumeratorFactory.yU(other.attributeIndex);

                    while (keys.SU()) {
                        var name = (string)keys.Sf();

                        if (name == null) {
                            continue;
                        }

                        int position = (int)other.attributeIndex.k((object)name);
                        if (position < size) {
                            array[position] = (string)name;
                        } else {
                            if (source == null) {
                                source = new ValueList();
                            }

                            source.Add((object)name);
                        }
                    }

                    var count = (other.values == null) ? 0 : other.values.C();

                    for (int i = 0; i < size; i++) {
                        var entry = array[i];

                        if (entry == null) {
                            continue;
                        }

                        Put(entry, (i < count ? other.values.g(i) : null)!);
                    }

                    if (source != null) {
                        for (int i = 0; i < source.C(); i++) {
                            Put((string)source.H(i), null!);
                        }
                    }
                }
            }
        }

        internal RowCollection<int> PendingIndices = null;
        internal bool HasPending = false;

        public MirorelIndexedItem() {
            caseSensitive = false;
            metaNames = new ValueList();
            attributeIndex = new ConnectionProperties();
            values = new ValueList();
        }

        public MirorelIndexedItem(bool sensitive) {
            caseSensitive = sensitive;
            metaNames = new ValueList();
            attributeIndex = new ConnectionProperties();
            values = new ValueList();
        }

        public MirorelIndexedItem(bool sensitive, ConnectionProperties index, ValueList valueList, ValueList prefixes) {
            caseSensitive = sensitive;
            metaNames = prefixes;
            attributeIndex = index;
            values = valueList;
        }

        public bool IsCaseSensitive() {
            return caseSensitive;
        }

        public void SetCaseSensitive(bool sensitive) {
            if (!sensitive && attributeIndex.e() > 0) {
                throw new ApiException("MIRORELItem", "An item that already has attributes cannot be changed from case-sensitive to case-insensitive.");
            }

            caseSensitive = sensitive;
        }

        public ConnectionProperties GetAttributeIndex() {
            return attributeIndex;
        }

        public void SetAttributeIndex(ConnectionProperties index) {
            attributeIndex = index;
        }

        ///<summary>
        ///Returns the value index of the attribute name or -1 if not found
        ///</summary>
        public int IndexOfAttribute(string name) {
            int index;

            if (attributeIndex.ContainsKey(name)) {
                index = (int)attributeIndex.k(name)!;
            } else {
                index = -1;
            }

            return index;
        }

        public ValueList GetValueList() {
            return values;
        }

        ///<summary>
        ///Stores the value at the given index.
        ///</summary>
        public void SetAtIndex(string value, int index) {
            if (index < 0 || (index > 4096)) {
                throw new ApiException("mirorel:item", "Invalid index " + index);
            }

            StoreAt(value, index);
        }

        ///<summary>
        ///Adds the value to the values stored at the given index.
        ///<param name="value">The value</param>
        ///<param name="index">Index into the field values</param>
        ///<param name="count">The position the value should get in the list at that index.
        ///   If 0 and a single value is stored there, the value replaces it.
        ///</param>
        ///</summary>
        public void SetAtIndexWithCount(string value, int index, int count) {
            if (index < 0 || (index > 4096)) {
                throw new ApiException("mirorel:item", "Invalid index " + index);
            }

            object current = values.H(index);

            if (current is string) {
                if (count == 0) {
                    StoreAt(value, index);
                } else {
                    ValueList list = new ValueList();
                    list.Add((string)current);

                    for (int i = list.C(); i < count; i++) {
                        list.Add(null!);
                    }

                    list.Add(value!);
                    StoreAt(list, index);
                }
            } else if (current is ValueList) {
                ValueList list = (ValueList)current;

                for (int i = list.C(); i < count; i++) {
                    list.Add(null!);
                }

                list.Add(value!);
                StoreAt(list, index);
            } else {
                throw new ApiException("mirorel:item", "Unknown data type at index: " + index);
            }
        }

        public void StoreAt(object value, int index) {
            if (index < 0 || (index > 4096))
                return;

            if (this.values.C() < index + 1) {
                this.values.L(index + 1);
            }
            this.values.r(value, index);
        }

        ///<summary>
        ///Returns the value stored for the attribute with the given name, or null.
        ///</summary>
        public object GetValueByName(string name) {
            int index = IndexOf(name);
            object value = ValueAtIndex(index);

            return value;
        }

        ///<summary>
        ///Returns the value stored at the given index, or null if the index is out of range.
        ///</summary>
        public object ValueAtIndex(int index) {
            if (index < 0 || (index + 1 > this.values.C())) {
                return null!;
            } else {
                return this.values.H(index);
            }
        }

        ///<summary>
        ///Returns the string at the given position of the value stored at the given index,
        ///or null if there is none.
        ///</summary>
        public string GetStringAt(int index, int position) {
            string result = null;

            if (index < 0 || (index + 1 > this.values.C())) {
                return null!;
            } else {
                object value = this.values.H(index);

                if (value is string && (position == 0)) {
                    result = (string)value;
                } else if (value is ValueList) {
                    if (((ValueList)value).C() > position) {
                        result = (string)((ValueList)value).H(position);
                    }
                }
            }

            return result!;
        }

        ///<summary>
        ///Return the list of values associated with the attribute
        ///with the specified name.
        ///</summary>
        public ValueList GetValues(string name) {
            ValueList list = null!;

            object value = GetValueByName(name);
            if (value is string) {
                list = new ValueList();
                list.Add(value);
            } else if (value is ValueList) {
                list = (ValueList)value;
            }

            return list;
        }

        ///<summary>
        ///Return the index_th value of the attribute with the
        ///specified name, index can be -1 which means no index
        ///</summary>
        public object GetValueByNameAt(string name, int index) {
            object value = GetValueByName(name);

            if (value is ValueList) {
                ValueList list = (ValueList)value;

                if (list.C() > 1 && index < 0)
                    throw new ApiException(
                        "mirorel:item", "More than one value is available for the attribute '"
                        + name + "'. Please be explicit by using a name of the form attrname#1.");

                if (index < 0) {
                    index = 0;
                }

                if (index >= list.C())
                    value = null;
                else
                    value = list.H(index);
            } else {
                if (index > 0) {
                    value = null;
                }
            }

            return value!;
        }

        public void SetValueList(ValueList list) {
            values = list;
        }

        public ValueList? GetKeyOrder() {
            ValueList? result = metaNames;
            return result;
        }

        public void SetKeyOrder(ValueList list) {
            metaNames = list;
        }

        /**
        * Adds the names of all single-valued attributes that match the definition to the target map.
        */
        public void AddMatching(AttributeDefinition definition, ConnectionProperties target, bool unset) {
            MapEntryEnumerator keys = EnumeratorFactory.yU(attributeIndex);

            while (keys.SU()) {
                // Extract the attr qualifier and the source
                string name = (string)keys.Sf();
                bool prefixMatch = false;
                bool nameMatch = false;

                int colon = name.IndexOf(':');
                if (colon != -1) {
                    // Watch for a colon after the '@' sign
                    int at = name.IndexOf('@');
                    if (at >= 0 && (colon > at)) {
                        colon = -1;
                    }
                }

                string prefix = "";
                string localName = "";
                if (colon != -1) {
                    prefix = TextHelper.q(name, 0, colon);
                    localName = TextHelper.F(name, colon + 1);
                } else {
                    localName = (string)name;
                }

                if (definition.y != null) {
                    if (NameComparer2.r(prefix, definition.y)) {
                        prefixMatch = true;
                    }
                } else {
                    if (prefix.Equals("")) {
                        prefixMatch = true;
                    }
                    if (ValidationHelper.X(5) && definition.T.Equals("*")) {
                        prefixMatch = true;
                    }
                }

                if (definition.T != null) {
                    if (definition.n) {
                        if (NameComparer2.r(localName, definition.T)) {
                            nameMatch = true;
                        }
                    } else {
                        if (definition.T.Equals(localName)) {
                            nameMatch = true;
                        }
                    }
                }

                // We have a match.
                if (prefixMatch && nameMatch) {
                    if (!definition.m) {
                        target.o(name, "");
                    }
                }
            }
        }

        ///<summary>
        ///Returns the value index for the given attribute name or -1 if
        ///the name does not exist.
        ///If the item is not case-sensitive, the normalized name is tried as well.
        ///</summary>
        ///<param name="name">The attribute name to look up</param>
        public int IndexOf(string name) {
            int index = IndexOfName(name, false);
            return index;
        }

        ///<summary>
        ///Returns the value index for the given attribute name or -1 if
        ///the name does not exist.
        ///If the item is not case-sensitive and exact is false, the normalized name
        ///is tried as well.
        ///</summary>
        ///<param name="name">The attribute name to look up</param>
        ///<param name="exact">If true, only the name as given is looked up</param>
        public int IndexOfName(string name, bool exact) {
            int index = -1;

            if (this.attributeIndex.e() <= 0 || name == null || name.Length <= 0) {
                return index;
            }

            index = this.LookupIndex(name);

            if (index == -1 && !this.caseSensitive && !exact) {
                string normalized = EnumeratorFactory.o(name);
                if (!name.Equals(normalized)) {
                    index = this.LookupIndex(normalized);
                }
            }

            return index;
        }

        private int LookupIndex(string name) {
            object index = this.attributeIndex.k((object)name);

            if (index == null && (name.IndexOf(':') == -1) && metaNames != null) {
                for (int i = 0; i < metaNames.C(); i++) {
                    string prefix = (string)metaNames.g(i);

                    index = this.attributeIndex.k((object)(prefix + ":" + name));
                    if (index != null) {
                        break;
                    }
                }
            }

            if (index == null) {
                return -1;
            }

            return (int)index;
        }

        public bool AddIndexed(string name, string value, int position, bool unused) {
            AddAtIndex(name, value, position);
            return true;
        }

        public void Add2(string name, string value) {
            if (PendingIndices == null) {
                PendingIndices = new RowCollection<int>();
            }

            if (!this.caseSensitive) {
                name = EnumeratorFactory.o(name);
            }

            int index = IndexOfName(name, !this.caseSensitive);
            if (index == -1) {
                index = this.attributeIndex.e();
                this.attributeIndex.o(name, index);

                StoreAt(value, index);
                if (value == null) {
                    PendingIndices.Add(index);
                    HasPending = true;
                }
            } else {
                object current = null;
                if (this.values.C() > index) {
                    current = this.values.H(index);
                }

                if (current == null) {
                    int pending = HasPending ? PendingIndices.IndexOf(index) : -1;

                    if (pending >= 0) {
                        ValueList list = new ValueList();
                        list.Add(null!);
                        list.Add(value!);
                        StoreAt(list, index);

                        PendingIndices.B(pending);
                        if (PendingIndices.C() == 0) {
                            HasPending = false;
                        }
                    } else {
                        StoreAt(value, index);
                        if (value == null) {
                            PendingIndices.Add(index);
                            HasPending = true;
                        }
                    }
                } else {
                    if (current is string) {
                        ValueList list = new ValueList();
                        list.Add(current);
                        list.Add(value!);

                        StoreAt(list, index);
                    } else if (current is ValueList) {
                        ((ValueList)current).Add(value!);
                    }
                }
            }
        }

        // Sets the value at the given position of the attribute's value list
        public void AddAtIndex(string name, string value, int position) {
            if (position == -1) {
                Put(name, value);
            } else {
                object current = null;
                int index = IndexOf(name);

                if (index == -1 && position == 0) {
                    // target does not exist and value does not have a list
                    Put(name, value);
                } else {
                    // Target already exists
                    if (index != -1 && (this.values.C() > index)) {
                        current = this.values.H(index);
                    }
                }

                if (current is ValueList || position > 0) {
                    ValueList list = null;
                    if (current is ValueList) {
                        list = (ValueList)current;

                        // ensure that the position will be valid in the list
                        for (int i = list.C(); i <= position; i++) {
                            list.Add(null!);
                        }

                        list.B(position, value);
                    } else {
                        // Add a list to the target by moving the existing value
                        // (which happens to be a string) to the list head
                        list = new ValueList();
                        list.Add(current);

                        for (int i = list.C(); i < position; i++) {
                            list.Add(null!);
                        }

                        list.Add(value);

                        Put(name, list);
                    }
                } else {
                    Put(name, value);
                }
            }
        }

        public void Put(string name, object value) {
            if (!this.caseSensitive) {
                name = EnumeratorFactory.o(name);
            }

            int index = IndexOf(name);
            if (index == -1) {
                index = this.attributeIndex.e();
                this.attributeIndex.o(name, index);
            }

            StoreAt(value, index);
        }

        ///<summary>
        ///Clears the values of the attributes named in the specified list.
        ///If the list is null, all values are discarded.
        ///</summary>
        public void Reset(ValueList names) {
            if (names == null) {
                values = new ValueList();
            } else {
                for (int i = 0; i < names.C(); i++) {
                    string name = this.caseSensitive ? (string)names.g(i) : EnumeratorFactory.o((string)names.g(i));
                    int index = IndexOfName(name, !this.caseSensitive);

                    if (index != -1 && (this.values.C() > index))
                        values.r(null!, index);
                }
            }
        }

        ///<summary>
        ///Gets the object's string representation.
        ///</summary>
        public override string ToString() {
            var strbuff = new JoinBuilder();

            for (int i = 0; i < this.values.C(); i++) {
                object item = this.values.g(i);
                // An attribute with several values holds a ValueList; its values are shown separated by commas.
                string value = item is ValueList ? string.Join(", ", ((ValueList)item).ToArray()) : (string)item;

                strbuff.Tf("[").Tf(i).Tf("]").Tf("=");
                strbuff.Tf(value);
                strbuff.Tf("\r\n");
            }
            return strbuff.ToString();
        }
    }
}
