using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace rro220s
{
    /// <summary>A text buffer of the script engine.</summary>
    internal sealed class TextBuffer
    {
        private StringBuilder text = new StringBuilder();

        public TextBuffer()
        {
        }

        public TextBuffer(string text)
        {
            this.Ps(text);
        }

        /// <summary>Appends text (null appends nothing).</summary>
        public void Ps(string text)
        {
            if (text != null)
                this.text.Append(text);
        }

        /// <summary>The length of the text.</summary>
        public int p()
        {
            return this.text.Length;
        }

        public override string ToString()
        {
            return this.text.ToString();
        }
    }

    /// <summary>A list of the script engine (of items, names, values, elements).</summary>
    internal class ScriptList : List<object>
    {
        /// <summary>How many elements the list holds.</summary>
        public int PN()
        {
            return this.Count;
        }

        /// <summary>An iterator over the elements as they are now.</summary>
        public ListIterator Po()
        {
            return new ListIterator(this.ToArray());
        }

        /// <summary>The element at index.</summary>
        public object T(int index)
        {
            return this[index];
        }

        /// <summary>The element at index.</summary>
        public object f(int index)
        {
            return this[index];
        }

        /// <summary>Adds an element at the end.</summary>
        public void B(object value)
        {
            this.Add(value);
        }

        /// <summary>Inserts an element at index.</summary>
        public void C(int index, object value)
        {
            this.Insert(index, value);
        }
    }

    /// <summary>The names of an item's attributes, in their order.</summary>
    internal sealed class AttributeNameList : ScriptList
    {
    }

    /// <summary>Iterates over the elements of a list.</summary>
    internal sealed class ListIterator
    {
        private object[] elements;
        private int next;

        public ListIterator(object[] elements)
        {
            this.elements = elements;
        }

        /// <summary>True while an element is left.</summary>
        public bool PF()
        {
            return this.next < this.elements.Length;
        }

        /// <summary>The next element.</summary>
        public object PN()
        {
            return this.elements[this.next++];
        }
    }

    /// <summary>The attributes of an item: names in the order they were first set, each with its list of values.</summary>
    internal sealed class ItemAttributes
    {
        private List<string> names = new List<string>();
        private Dictionary<string, ScriptList> values;
        private bool caseSensitive;

        public ItemAttributes() : this(false)
        {
        }

        public ItemAttributes(bool caseSensitive)
        {
            this.caseSensitive = caseSensitive;
            this.values = new Dictionary<string, ScriptList>(caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The names (as first set).</summary>
        public List<string> Names
        {
            get { return this.names; }
        }

        /// <summary>The values of name; null when the item has no such attribute.</summary>
        public ScriptList Get(string name)
        {
            ScriptList list;
            return this.values.TryGetValue(name, out list) ? list : null;
        }

        /// <summary>Sets the values of name (the list is kept as given).</summary>
        public void Set(string name, ScriptList list)
        {
            if (!this.values.ContainsKey(name))
                this.names.Add(name);
            this.values[name] = list;
        }

        public void Remove(string name)
        {
            if (this.values.Remove(name))
                this.names.RemoveAll(n => string.Equals(n, name, this.caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The name as first set; null when the item has no such attribute.</summary>
        public string StoredName(string name)
        {
            if (!this.values.ContainsKey(name))
                return null;
            return this.names.Find(n => string.Equals(n, name, this.caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        }

        public void Clear()
        {
            this.names.Clear();
            this.values.Clear();
        }

        /// <summary>A copy whose value lists are copies too.</summary>
        public ItemAttributes Copy()
        {
            ItemAttributes copy = new ItemAttributes(this.caseSensitive);
            foreach (string name in this.names)
            {
                ScriptList list = new ScriptList();
                list.AddRange(this.values[name]);
                copy.Set(name, list);
            }
            return copy;
        }
    }

    /// <summary>
    /// An item of a script: named attributes (names compare ignoring letter case), each with a list of text values.
    /// "name#" in tY adds a value instead of replacing them; names may end in "*" where a pattern is allowed.
    /// </summary>
    internal class ScriptItem
    {
        /// <summary>The item's name.</summary>
        public string coz;

        private ItemAttributes attributes;
        private bool sorted;
        private ScriptList ignoredPrefixes;

        public ScriptItem() : this(null)
        {
        }

        public ScriptItem(string name) : this(name, false, false)
        {
        }

        /// <summary>An item; caseSensitive: names compare with their letter case; sorted: FV and th list names alphabetically.</summary>
        public ScriptItem(string name, bool caseSensitive, bool sorted)
        {
            this.coz = name;
            this.attributes = new ItemAttributes(caseSensitive);
            this.sorted = sorted;
        }

        /// <summary>A copy of item (named as it); deep: its value lists are copied, else shared.</summary>
        public static ScriptItem W(ScriptItem item, bool deep)
        {
            ScriptItem copy = new ScriptItem(item.coz);
            copy.sorted = item.sorted;
            ItemAttributes source = item.FI();
            foreach (string name in source.Names)
            {
                ScriptList list = source.Get(name);
                if (deep)
                {
                    ScriptList values = new ScriptList();
                    values.AddRange(list);
                    list = values;
                }
                copy.attributes.Set(name, list);
            }
            return copy;
        }

        /// <summary>The item itself when share is true, else a copy of its attributes as they are now.</summary>
        public static ScriptItem d(ScriptItem item, bool share)
        {
            return share ? item : W(item, true);
        }

        /// <summary>Prefixes cut from the names of attributes set from now on (e.g. "rss:" makes "rss:title" "title").</summary>
        public void K(ScriptList prefixes)
        {
            this.ignoredPrefixes = prefixes;
        }

        private string Name(string name)
        {
            if (this.ignoredPrefixes != null)
            {
                foreach (object prefix in this.ignoredPrefixes)
                {
                    string text = (string)prefix;
                    if (text.Length > 0 && name.Length > text.Length && name.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                        return name.Substring(text.Length);
                }
            }
            return name;
        }

        private static bool Matches(string name, string pattern)
        {
            if (pattern.EndsWith("*"))
                return name.StartsWith(pattern.Substring(0, pattern.Length - 1), StringComparison.OrdinalIgnoreCase);
            return string.Equals(name, pattern, StringComparison.OrdinalIgnoreCase);
        }

        private List<string> NamesMatching(string pattern)
        {
            List<string> names = new List<string>();
            foreach (string name in this.attributes.Names)
            {
                if (Matches(name, pattern))
                    names.Add(name);
            }
            return names;
        }

        private ScriptList Values(string name)
        {
            return this.attributes.Get(name);
        }

        /// <summary>Sets name to a value (ts), or adds it (tw) when name ends with "#".</summary>
        public virtual void tY(string name, string value)
        {
            if (name.EndsWith("#"))
                this.tw(name.Substring(0, name.Length - 1), value);
            else
                this.ts(name, value);
        }

        /// <summary>Sets name to one value; null removes the attribute.</summary>
        public virtual void ts(string name, string value)
        {
            if (value == null)
            {
                this.Ft(name);
                return;
            }
            ScriptList list = new ScriptList();
            list.Add(value);
            this.attributes.Set(this.Name(name), list);
        }

        /// <summary>Sets name to a copy of values; null removes the attribute.</summary>
        public virtual void ts(string name, ScriptList values)
        {
            if (values == null)
            {
                this.Ft(name);
                return;
            }
            ScriptList list = new ScriptList();
            list.AddRange(values);
            this.attributes.Set(this.Name(name), list);
        }

        /// <summary>Adds a value to name.</summary>
        public virtual void tw(string name, string value)
        {
            name = this.Name(name);
            ScriptList list = this.Values(name);
            if (list == null)
            {
                list = new ScriptList();
                this.attributes.Set(name, list);
            }
            list.Add(value);
        }

        /// <summary>Sets name to value only when it has no value yet.</summary>
        public virtual void tm(string name, string value)
        {
            if (this.wb(name, false) == 0)
                this.ts(name, value);
        }

        /// <summary>Adds value to name when it is not among its values yet; true when it was added.</summary>
        public virtual bool tD(string name, string value)
        {
            ScriptList list = this.Values(this.Name(name));
            if (list != null && list.Contains(value))
                return false;
            this.tw(name, value);
            return true;
        }

        /// <summary>Removes value from the values of name; the attribute goes when no value is left.</summary>
        public virtual void wV(string name, string value)
        {
            ScriptList list = this.Values(this.Name(name));
            if (list == null)
                return;
            list.Remove(value);
            if (list.Count == 0)
                this.attributes.Remove(this.Name(name));
        }

        /// <summary>Removes the attribute name; a name ending with "*" removes every attribute it matches ("*" all).</summary>
        public virtual void Ft(string name)
        {
            foreach (string match in this.NamesMatching(name))
                this.attributes.Remove(match);
        }

        /// <summary>Empties the values of every attribute; the names stay, in their order.</summary>
        public virtual void Fa()
        {
            foreach (string name in this.attributes.Names)
                this.attributes.Get(name).Clear();
        }

        /// <summary>Takes each attribute of other that this item has no value for.</summary>
        public virtual void Fw(ScriptItem other)
        {
            ItemAttributes source = other.FI();
            foreach (string name in source.Names)
            {
                if (this.wb(name, false) == 0)
                    this.ts(name, source.Get(name));
            }
        }

        /// <summary>Copies every attribute of other onto this item: its values replace this item's, or are added to them when append is true.</summary>
        public virtual void wj(ScriptItem other, bool append)
        {
            ItemAttributes source = other.FI();
            foreach (string name in source.Names)
            {
                if (append)
                {
                    foreach (object value in source.Get(name))
                        this.tw(name, (string)value);
                }
                else
                {
                    this.ts(name, source.Get(name));
                }
            }
        }

        /// <summary>A new item holding the attributes named "name:..." (prefix cut unless keepPrefix).</summary>
        public virtual ScriptItem wI(string name, bool keepPrefix)
        {
            ScriptItem part = new ScriptItem(name);
            string prefix = name + ":";
            foreach (string attribute in this.attributes.Names)
            {
                if (attribute.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    part.ts(keepPrefix ? attribute : attribute.Substring(prefix.Length), this.Values(attribute));
            }
            return part;
        }

        /// <summary>The values of name joined by ","; when it has none, null if nullIfMissing, else "".</summary>
        public virtual string we(string name, bool nullIfMissing)
        {
            ScriptList list = this.Values(name);
            if (list == null || list.Count == 0)
                return nullIfMissing ? null : "";
            List<string> texts = new List<string>();
            foreach (object value in list)
                texts.Add((string)value);
            return string.Join(",", texts.ToArray());
        }

        /// <summary>The first value of name; when it has none, null if nullIfMissing, else "".</summary>
        public virtual string wz(string name, bool nullIfMissing)
        {
            return this.Yr(name, nullIfMissing, 0);
        }

        /// <summary>The value of name at index; when there is none, null if nullIfMissing, else "".</summary>
        public virtual string Yr(string name, bool nullIfMissing, int index)
        {
            ScriptList list = this.Values(name);
            if (list == null || index < 0 || index >= list.Count)
                return nullIfMissing ? null : "";
            return (string)list[index];
        }

        /// <summary>How many values name has (with pattern, summed over the attributes the name matches).</summary>
        public virtual int wb(string name, bool pattern)
        {
            if (!pattern)
            {
                ScriptList list = this.Values(name);
                return list == null ? 0 : list.Count;
            }
            int count = 0;
            foreach (string match in this.NamesMatching(name))
                count += this.Values(match).Count;
            return count;
        }

        /// <summary>A copy of the values of name; when it has none, null if nullIfMissing, else an empty list.</summary>
        public virtual ScriptList tq(string name, bool nullIfMissing)
        {
            ScriptList list = this.Values(name);
            if (list == null)
                return nullIfMissing ? null : new ScriptList();
            ScriptList copy = new ScriptList();
            copy.AddRange(list);
            return copy;
        }

        /// <summary>The names of the attributes that name matches (a pattern ending with "*" when pattern is true).</summary>
        public virtual ScriptList th(string name, bool pattern)
        {
            ScriptList names = new ScriptList();
            if (pattern)
            {
                foreach (string match in this.NamesMatching(name))
                    names.Add(match);
            }
            else if (this.attributes.StoredName(name) != null)
            {
                names.Add(this.attributes.StoredName(name));
            }
            if (this.sorted)
                names.Sort((a, b) => string.Compare((string)a, (string)b, StringComparison.OrdinalIgnoreCase));
            return names;
        }

        /// <summary>The name of the attribute as first set (its letter case); null when the item has none.</summary>
        public virtual string Fr(string name)
        {
            return this.attributes.StoredName(name);
        }

        /// <summary>A copy of the attributes.</summary>
        public virtual ItemAttributes FI()
        {
            return this.attributes.Copy();
        }

        /// <summary>Replaces the attributes by a copy of values.</summary>
        public virtual void Fu(ItemAttributes values)
        {
            this.attributes = values.Copy();
        }

        /// <summary>The names of the attributes.</summary>
        public virtual AttributeNameList FV()
        {
            AttributeNameList names = new AttributeNameList();
            names.AddRange(this.attributes.Names);
            if (this.sorted)
                names.Sort((a, b) => string.Compare((string)a, (string)b, StringComparison.OrdinalIgnoreCase));
            return names;
        }
    }

    /// <summary>An item as a formatter sees it: its attributes, the ones whose names begin with "_" only when shown.</summary>
    internal sealed class FormatterItemView
    {
        private ScriptItem item;
        private bool showHidden = true;

        public FormatterItemView(ScriptItem item)
        {
            this.item = item;
        }

        /// <summary>Whether attributes whose names begin with "_" are listed.</summary>
        public void FV(bool showHidden)
        {
            this.showHidden = showHidden;
        }

        /// <summary>The item.</summary>
        public ScriptItem Item
        {
            get { return this.item; }
        }

        /// <summary>The names of the attributes the formatter sees.</summary>
        public List<string> Names()
        {
            List<string> names = new List<string>();
            foreach (object name in this.item.FV())
            {
                if (this.showHidden || !((string)name).StartsWith("_"))
                    names.Add((string)name);
            }
            return names;
        }

        /// <summary>The first value of name; null when it has none.</summary>
        public string Value(string name)
        {
            return this.item.wz(name, true);
        }
    }

    /// <summary>Named values of a script context (its items, or the cache of saved feeds); names ignore letter case.</summary>
    internal sealed class ScriptItems : Hashtable
    {
        public ScriptItems() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>The value named name; null when none.</summary>
        public object p(string name)
        {
            return this[name];
        }

        /// <summary>Sets the value named name.</summary>
        public void G(string name, object value)
        {
            this[name] = value;
        }
    }
}
