using System;
using System.Collections.Generic;

namespace HubSpotConnector {
    internal sealed class MirorelItem {
        /// <summary>
        /// Holds the (name, values) pairs of this item.
        /// </summary>
        private ConnectionProperties attributes = new ConnectionProperties();

        /// <summary>
        /// Holds the meta prefixes under which a name without a prefix is also looked up.
        /// </summary>
        private ValueList metaNames = null;

        /// <summary>
        /// Determines whether attribute names of this item are case-sensitive.
        /// </summary>
        private bool caseSensitive = false;

        public MirorelItem(bool sensitive) {
            caseSensitive = sensitive;
        }

        public static MirorelItem Clone(MirorelItem? source) {
            MirorelItem copy;

            if (source == null) {
                return null;
            } else {
                copy = new MirorelItem(source.IsCaseSensitive());

                MapEntryEnumerator keys = EnumeratorFactory.yU(source.attributes);
                while (keys.SU()) {
                    string name = (string)keys.Sf();
                    ValueList values = new ValueList((System.Collections.ICollection)(ValueList)source.attributes.k((object)name));
                    copy.SetValueList(name, values);
                }

                return copy;
            }
        }

        public void MergeFrom(MirorelItem? source) {
            if (source == null) {
                return;
            }

            MapEntryEnumerator keys = EnumeratorFactory.yU(source.attributes);
            while (keys.SU()) {
                string name = (string)keys.Sf();
                ValueList values = new ValueList((System.Collections.ICollection)(ValueList)source.attributes.k((object)name));

                if (source.IsCaseSensitive() == IsCaseSensitive()) {
                    SetValueList(name, values);
                } else {
                    // The source and target items have different notions of case, so we need
                    // to copy the values individually. For each value in the list,
                    // set an attribute name of the form name#<index>
                    for (int i = 0; i < values.C(); i++) {
                        SetAttribute(name + "#" + (i + 1), (string)values.g(i), true);
                    }
                }
            }
        }

        public bool IsCaseSensitive() {
            return caseSensitive;
        }

        public void SetCaseSensitive(bool sensitive) {
            if (!sensitive && attributes.e() > 0) {
                throw new ApiException(
                    "MIRORELItem",
                    "An item that already has attributes cannot be changed from case-sensitive to case-insensitive.");
            }

            caseSensitive = sensitive;
        }

        public ConnectionProperties GetAttributes() {
            return attributes;
        }

        public void SetAttributes(ConnectionProperties map) {
            attributes = map;
        }

        public ValueList GetExtraKeys() {
            if (metaNames == null) {
                metaNames = new ValueList();
            }

            return metaNames;
        }

        public void SetExtraKeys(ValueList keys) {
            metaNames = keys;
        }

        // Adds the names of all attributes that match the definition to the target map.
        public void AddMatchingAttributes(AttributeDefinition definition, ConnectionProperties target, bool unset) {
            MapEntryEnumerator keys = EnumeratorFactory.yU(attributes);

            while (keys.SU()) {
                // Extract the attribute qualifier and the source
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
                    ValueList values = (ValueList)attributes.k((object)name);

                    if (definition.m && (definition.C == -1)) {
                        for (int i = 0; i < values.C(); i++) {
                            target.o(name + "#" + (i + 1), "");
                        }
                    } else {
                        target.o(name, "");
                    }
                }
            }
        }

        ///<summary>
        ///Gets the list of values for a given attribute.
        ///The name should not contain a numeric index.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<returns>The possibly null list of corresponding values</returns>
        public ValueList FindValues(string name) {
            ValueList values = (ValueList)attributes.k((object)name);
            // Look the name up under each meta prefix
            if (values == null && metaNames != null && name.IndexOf(':') == -1) {
                for (int i = 0; i < metaNames.C(); i++) {
                    string prefix = (string)metaNames.g(i);

                    values = (ValueList)attributes.k((object)(prefix + ":" + name));
                    if (values != null) {
                        break;
                    }
                }
            }
            ValueList result = values;
            return result;
        }

        ///<summary>
        ///Gets the value at the given position for a given attribute.
        ///The name should not contain a numeric index.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<param name="index">The position of the value, or a negative number for the only value</param>
        ///<returns>The corresponding value, or null</returns>
        public object GetValue(string name, int index) {
            ValueList values = FindValues(name);
            if (values == null) {
                return null;
            }

            if (values.C() > 1 && index < 0) {
                throw new ApiException(
                    "mirorel:item",
                    "More than one value is available for the attribute '" +
                    name + "'. Please be explicit by using a name of the form attrname#1.");
            }

            if (index < 0) {
                index = 0;
            }

            return index < values.C() ? values.H(index) : null;
        }

        ///<summary>
        ///Tries to set a given attribute to a value.
        ///If an error occurs or if the name is invalid, an exception is thrown unless silent is true.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<param name="value">The value to be set</param>
        ///<param name="silent">If true, returns false instead of throwing an exception.</param>
        ///<returns>True if successful, else false.</returns>
        public bool SetAttribute(string name, string value, bool silent) {
            AttributeDefinition definition = EnumeratorFactory.ii(name, caseSensitive);

            if (definition == null) {
                if (silent) {
                    return false;
                } else {
                    throw new ApiException(
                        "mirorel:item",
                        "Invalid attribute name: '" + name + "'.");
                }
            }

            if (definition.n) {
                if (silent) {
                    return false;
                } else {
                    throw new ApiException(
                        "mirorel:item",
                        "Attribute '" + name + "' is a meta attribute used to find the number of values available. It cannot be set.");
                }
            }

            name = definition.q;

            if (definition.m) {
                ValueList values = (ValueList)attributes.k((object)name);
                if (values == null) {
                    if (value == null) {
                        return false;
                    } else {
                        values = new ValueList();
                    }
                }

                if (value != null) {
                    if (definition.C == -1) {
                        values.Add(value);
                    } else {
                        if (definition.C > 32768) {
                            if (silent) {
                                return false;
                            }

                            throw new ApiException("mirorel:item", "An attribute cannot hold more than 32768 values.");
                        }

                        for (int i = values.C(); i < definition.C; i++) {
                            values.C("", values.C());
                        }
                        values.r(value, definition.C - 1);
                    }
                    attributes.o(name, values);
                } else {
                    if (values.C() >= definition.C && definition.C > 0) {
                        values.d(definition.C - 1);
                        if (values.C() == 0) {
                            attributes.Remove(name);
                        }
                    }
                }
            } else {
                SetSingleValue(name, value);
            }

            return true;
        }

        ///<summary>
        ///Sets a given attribute to a single value.
        ///The name must not contain a numeric index.
        ///If value is null, then the name is removed.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<param name="value">The value to be set</param>
        public void SetSingleValue(string name, string value) {
            if (value != null) {
                ValueList values = new ValueList();
                values.C(value, 0);
                attributes.o(name, values);
            } else {
                attributes.Remove(name);
            }
        }

        ///<summary>
        ///Sets a given attribute to a list of values.
        ///The name must not contain a numeric index.
        ///If values is null, then the name is removed.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<param name="values">The values to be set</param>
        public void SetValueList(string name, ValueList values) {
            if (values != null) {
                attributes.o(name, values);
            } else {
                attributes.Remove(name);
            }
        }

        ///<summary>
        /// Adds the value to the attribute after validating the attribute name.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<param name="value">The value to be added</param>
        public void AddValidatedValue(string name, string value) {
            if (value == null) {
                return;
            }

            AttributeDefinition definition = EnumeratorFactory.ii(name, caseSensitive);
            if (definition == null) {
                throw new ApiException("mirorel:item", "Invalid attribute name: '" + name + "'.");
            }

            if (definition.n || definition.m) {
                throw new ApiException(
                    "mirorel:item",
                    "Attribute '" + name + "' is a meta attribute used to find the number of values available. It cannot be set.");
            }

            name = definition.q;

            ValueList values = (ValueList)attributes.k((object)name);
            if (values == null) {
                values = new ValueList();
            }
            values.Add(value);

            attributes.o(name, values);
        }

        ///<summary>
        /// Appends the value to the list of values of the attribute.
        ///</summary>
        ///<param name="name">The attribute name to use</param>
        ///<param name="value">The value to be added</param>
        public void AppendValue(string name, string value) {
            if (value != null) {
                ValueList values = (ValueList)attributes.k((object)name);
                if (values == null) {
                    values = new ValueList();
                }
                values.Add(value);
                attributes.o(name, values);
            }
        }

        ///<summary>
        ///Erases the attributes corresponding to the specified list, or all attributes if the list is null.
        ///</summary>
        public void ResetAttributes(ValueList names) {
            if (names == null) {
                attributes = new ConnectionProperties();
            } else {
                for (int i = 0; i < names.C(); i++) {
                    attributes.Remove(names.g(i));
                }
            }
        }

        ///<summary>
        ///Gets the object's string representation.
        ///</summary>
        public override string ToString() {
            var strbuff = new JoinBuilder();
            var iter = EnumeratorFactory.yU(attributes);

            while (iter.SU()) {
                string name = (string)iter.Sf();
                strbuff.Tf(name).Tf("=");

                ValueList values = this.FindValues(name);
                for (int i = 0; i < values.C(); i++) {
                    string value = (string)values.H(i);

                    strbuff.Tf(value);
                    if (i != values.C() - 1) {
                        strbuff.Tf(", ");
                    }
                }

                strbuff.Tf(" \r\n");
            }
            return strbuff.ToString();
        }
    }
}
