using System;
using System.Collections.Generic;

namespace App.Security.BlockCipher
{
    /// <summary>
    /// A bag of named values that the provider's operations read and write: the options of a request, an input row,
    /// a row of a response and an output row. Names ignore case. A name holds a list of values, so an array of the
    /// response (column_names) stays one name: xw gives its count, sb one of its values.
    /// </summary>
    internal class DataNode : KeyValueMap<string, ItemList<string>>
    {
        public DataNode() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>Sets the name to this one value.</summary>
        public void sN(string name, string value)
        {
            ItemList<string> values = new ItemList<string>();
            values.Add(value);
            Put(name, values);
        }

        /// <summary>Adds a value to the name's list.</summary>
        public void Append(string name, string value)
        {
            ItemList<string> values = Get(name);
            if (values == null)
            {
                values = new ItemList<string>();
                Put(name, values);
            }
            values.Add(value);
        }

        /// <summary>The name's first value, "" when it has none.</summary>
        public string xE(string name)
        {
            ItemList<string> values = Get(name);
            return values != null && values.Size() > 0 && values.Get(0) != null ? values.Get(0) : "";
        }

        /// <summary>How many values the name holds.</summary>
        public int xw(string name)
        {
            ItemList<string> values = Get(name);
            return values == null ? 0 : values.Size();
        }

        /// <summary>The name's value at index.</summary>
        public string sb(string name, int index)
        {
            return Get(name).Get(index);
        }
    }

    /// <summary>A value a connection keeps between commands; Reset runs when the connection drops its values.</summary>
    internal interface PropertyValue
    {
        void Reset();
    }

    /// <summary>The values a connection keeps between commands (dz reads one, gu stores one).</summary>
    internal sealed class PropertyStore
    {
        private readonly KeyValueMap<string, PropertyValue> values = new KeyValueMap<string, PropertyValue>(StringComparer.OrdinalIgnoreCase);

        public PropertyValue dz(string name)
        {
            lock (values)
            {
                return values.Get(name);
            }
        }

        public void gu(string name, PropertyValue value)
        {
            lock (values)
            {
                values.Put(name, value);
            }
        }

        public void Clear()
        {
            lock (values)
            {
                foreach (PropertyValue value in values.Values)
                {
                    value.Reset();
                }
                values.Clear();
            }
        }
    }
}
