/*
 * Shared helpers for the XML streams: path normalization and filtering, the pending-error channel
 * that callbacks fill and ThrowPendingError reads, and a markup check that runs once per value.
 * ElementStack tracks element names and, at each depth, how many same-named siblings have
 * appeared. RepeatRegistry keeps the "[@name=value]" filters of open elements so that their
 * filtered column variants can be written when the element ends.
 */
namespace ActiveDirectoryProvider.Settings
{
    using System;
    internal class XmlStreamBase
    {
        protected internal string Markup;
        /// <summary>
        /// A ConnectorException is rethrown unchanged, and any other error is wrapped with the "XML
        /// parsing error." message. PendingError is not cleared here, so later calls throw again.
        /// </summary>
        public void ThrowPendingError()
        {
            if (PendingError != null)
            {
                if (PendingError is ConnectorException)
                {
                    throw (ConnectorException)PendingError;
                }
                throw new ConnectorException("XML parsing error.", StringUtilities.eL(PendingError));
            }
        }

        /// <summary>
        /// Builds the key form used by every path lookup: backslashes become "/", "*" becomes
        /// WildcardChar, a leading "/" is added, a trailing one dropped and "[0]" optionally
        /// removed, so "items\\*" reaches the segment step as "/items/%". Each non-empty segment
        /// then loses everything up to its first colon. Null or empty input gives "".
        /// </summary>
        public static string NormalizePath(string path, bool removeZeroIndex)
        {
            if (StringUtilities.og(path))
            {
                return "";
            }
            path = path.Replace("\\", "/");
            path = path.Replace("*", WildcardChar);
            if (!path.StartsWith("/"))
            {
                path = "/" + path;
            }
            if (path.EndsWith("/"))
            {
                // A lone "/" returns at once so the root path is never shortened to empty.
                if (path.Length == 1)
                {
                    return path;
                }
                path = SubstringUtil.P(path, 0, path.Length - 1);
            }
            if (removeZeroIndex)
            {
                path = path.Replace("[0]", "");
            }
            string[] parts = StringUtilities.NN(path, "/");
            path = "";
            for (int index = 0; index < parts.Length; index++)
            {
                if (!StringUtilities.og(parts[index]))
                {
                    // With no colon IndexOf gives -1, so colon + 1 starts the segment at 0 and it
                    // is kept whole.
                    int colon = parts[index].IndexOf(':');
                    string part = parts[index];
                    // Only the last segment may keep a filter. Whitespace and &quot; are stripped
                    // from the filter so keys match the "[@name=value]" built from parsed
                    // attributes.
                    if (index == parts.Length - 1 && parts[index].IndexOf('[') > 0)
                    {
                        int bracket = parts[index].IndexOf('[');
                        // For a filtered last segment the colon is searched only before the "[",
                        // so a colon inside the filter value is not taken as a prefix.
                        colon = part.IndexOf(':', 0, bracket);
                        path = path + "/" + SubstringUtil.P(part, colon + 1, bracket);
                        string filter = StringUtilities.fX(SubstringUtil.V(part, bracket), "\\s+|&quot;", "");
                        path += filter;
                    }
                    else
                    {
                        path = path + "/" + SubstringUtil.P(part, colon + 1, part.Length);
                    }
                }
            }
            return path;
        }

        public JsonObject GetFilteredPaths(JsonObject paths)
        {
            return FilterPaths(paths, LowercaseValues, true);
        }

        public JsonObject FilterPaths(JsonObject paths, bool lowercase, bool removeZeroIndex)
        {
            if (paths == null)
            {
                // A null map gives an empty one, so callers never receive null.
                return new JsonObject(1);
            }
            // The capacity is the first listed prime above twice the key count: 10 keys give 20
            // and then 23. Above 200 keys no listed prime is larger, so the doubled count is used
            // as it is.
            int size = paths.N() * 2;
            for (int index = 0; index < PrimeSizes.Length; index++)
            {
                if (PrimeSizes[index] > size)
                {
                    size = PrimeSizes[index];
                    break;
                }
            }
            // to avoid rehashing
            JsonObject result = new JsonObject(size);
            JsonIterator keys = paths.X();
            while (keys.DB())
            {
                string key = (string)keys.Di();
                string value = (string)paths.O(key);
                string normalized = NormalizePath(key, removeZeroIndex);
                result.P(normalized, lowercase ? value.ToLower() : value);
            }
            return result;
        }

        /// <summary>
        /// Throws when Markup is set and lacks the text StringUtilities.UH builds from
        /// NamespacePrefix and "xml". Markup is cleared once checked, so each value is tested only
        /// once.
        /// </summary>
        protected internal void ValidateMarkup()
        {
            if (Markup != null && !Markup.Contains(StringUtilities.UH(NamespacePrefix, "xml")))
            {
                throw StreamErrors.d("500", "Invalid XML markup. Expected xml, but instead found [{0}].", new object[]
                {
                    Markup
                });
            }
            if (Markup != null)
            {
                Markup = null;
            }
        }

        protected internal string Charset = "utf-8";

        protected internal bool LowercaseValues = true;
        protected internal string NamespacePrefix = "";
        /// <summary>
        /// Parallel arrays indexed by depth hold each open element's name and its sibling index;
        /// per depth, siblingNames and siblingCounts record how often each name has occurred under
        /// the current parent.
        /// </summary>
        public sealed class ElementStack
        {
            private int depth;
            /// <summary>
            /// Gives the element its zero-based index among same-named siblings. Under a, a first b
            /// gets 0; after that b is popped, a second b finds "b" at this depth and gets 1.
            /// </summary>
            public void Push(string name)
            {
                int count, index;
                // At full capacity all four arrays double, 16 to 32, copying the first depth
                // entries; the new slots are null and are filled at the next step.
                if (depth == capacity)
                {
                    capacity *= 2;
                    String[] newNames = new string[capacity];
                    ArrayCopier.R(names, 0, newNames, 0, depth);
                    names = newNames;
                    var newCounts = new int[capacity];
                    ArrayCopier.R(counts, 0, newCounts, 0, depth);
                    counts = newCounts;
                    var newSiblingNames = new SiblingNameCounts[capacity];
                    ArrayCopier.R(siblingNames, 0, newSiblingNames, 0, depth);
                    siblingNames = newSiblingNames;
                    var newSiblingCounts = new SiblingNameCounts[capacity];
                    ArrayCopier.R(siblingCounts, 0, newSiblingCounts, 0, depth);
                    siblingCounts = newSiblingCounts;
                }
                if (siblingNames[depth] == null)
                {
                    siblingNames[depth] = new SiblingNameCounts();
                    siblingCounts[depth] = new SiblingNameCounts();
                }
                count = 0;
                index = siblingNames[depth].IndexOf(name);
                if (index >= 0)
                {
                    count = (int)siblingCounts[depth].H(index);
                    count++;
                    siblingCounts[depth][index] = count;
                }
                else
                {
                    siblingNames[depth].Add(name);
                    siblingCounts[depth].Add(count);
                }
                names[depth] = name;
                counts[depth] = count;
                depth++;
            }

            /// <summary>
            /// Clears the sibling tables one level below the popped element, so its children's
            /// counts restart under the next parent; popping a lets a later a count its b children
            /// from 0 again. An empty stack is left as it is.
            /// </summary>
            public void Pop()
            {
                if (depth <= 0)
                {
                    return;
                }
                if (depth < siblingNames.Length)
                { // clear repeated path
                    siblingNames[depth] = null;
                    siblingCounts[depth] = null;
                }
                depth--;
            }

            public string NameAt(int index)
            {
                return names[index];
            }

            /// <summary>
            /// Returns the top element's sibling index, or -1 when the stack is empty.
            /// </summary>
            public int CurrentCount()
            {
                if (depth == 0)
                {
                    return -1;
                }
                return counts[depth - 1];
            }

            public int CountAt(int index)
            {
                return counts[index];
            }

            public int Depth()
            {
                return depth;
            }

            private string[] names = new String[16];
            private int[] counts = new int[16];
            private SiblingNameCounts[] siblingNames = new SiblingNameCounts[16];
            private SiblingNameCounts[] siblingCounts = new SiblingNameCounts[16];
            private int capacity = 16;
        }

        public sealed class RepeatRegistry
        {
            // Key is the table path, values are repeat paths
            private KeyValueMap<string, string[]> repeats = new KeyValueMap<string, string[]>();
            public void Register(string path, ArchiveReader parser)
            {
                int count = parser.GetFolderCount();
                if (count == 0)
                {
                    return;
                }
                string[] filters = new string[count];
                for (int index = 0; index < count; index++)
                {
                    filters[index] = "[@" + parser.GetFolderName(index) + "=" + parser.GetFolderOwner(index) + "]";
                }
                repeats.A(path, filters);
            }

            public void Unregister(string path)
            {
               repeats.C(path);
            }

            public string[] GetRepeatPaths(string path)
            {
                if (!repeats.ContainsKey(path))
                {
                    return null;
                }
                string[] filters = repeats.I(path);
                string[] result = new string[filters.Length];
                for (int index = 0; index < filters.Length; index++)
                {
                    result[index] = path + filters[index];
                }
                return result;
            }
        }

        /// <summary>
        /// Filled by the stream callbacks instead of throwing; while it is set, every callback
        /// returns at once.
        /// </summary>
        public System.Exception PendingError;
        /// <summary>
        /// NormalizePath turns every "*" in a requested path into this character, and all wildcard
        /// tests look for it.
        /// </summary>
        public static string WildcardChar = "%";

        // Prime number increments to reduce collisions
        internal static int[] PrimeSizes = new int[] { 11, 23, 31, 43, 61, 83, 101, 127, 149, 163, 181, 211, 233,
            251, 271, 293, 313, 347, 373, 401 };
    }
}
