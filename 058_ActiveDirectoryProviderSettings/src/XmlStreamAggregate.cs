/*
 * Adds two ways of gathering several elements into one column value on top of the XML stream's row
 * and column mapping. Flattening, switched on when SetAggregatePaths receives paths, starts the
 * aggregator at matching paths in StartElement, and EndElement moves its output into
 * aggregatedValues keyed by path. Aggregate mode, switched on by SetAggregate before Configure,
 * keeps a currentAggregate for a repeated configured element, and CloseAggregate writes it out
 * once an element with a different path starts. Collected values are written to Writer before the
 * base class ends a row, in EndElement, FlushPending and EndDocument, and each write clears them.
 */
using System;

namespace ActiveDirectoryProvider.Settings
{
    internal class XmlStreamAggregate : oCo
    {
        /// <summary>
        /// Set by SetAggregate and read by Configure, so it must be set before Configure for path
        /// tracking to survive.
        /// </summary>
        private bool aggregate;
        private bool useIndex;
        private bool isFlattening;
        private JsonObject aggregatePaths;
        /// <summary>
        /// True once any aggregate path contains "[", which enables the indexed lookups in
        /// StartElement.
        /// </summary>
        protected internal bool hasIndexedPaths;
        /// <summary>
        /// True when an indexed aggregate path was paired with a plain form in djd.
        /// </summary>
        protected internal bool hasZeroIndexPaths;

        /// <summary>
        /// True when some aggregate path, with its attribute part removed, ends in "]";
        /// StartElement then also checks the parent's indexed path.
        /// </summary>
        protected internal bool hasTrailingIndex;
        private ong aggregator;
        /// <summary>
        /// Values collected per column path; each list is joined in order with no separator when
        /// written, and the map is cleared afterwards.
        /// </summary>
        private KeyValueMap<string, global::ItemList<string>> aggregatedValues;
        /// <summary>
        /// Configured column keys not yet written; UpdatePendingPaths removes keys as they are
        /// written, and once the map is empty tracking switches off.
        /// </summary>
        private JsonObject pendingPaths;
        private bool trackPaths;
        /// <summary>
        /// Aggregate paths already opened as rows, each mapped to the Writer.A() value at that
        /// moment.
        /// </summary>
        private KeyValueMap<string, string> aggregateRowPaths;
        private onm currentAggregate;
        /// <summary>
        /// Attributes of the element last recorded by TrackAggregate, kept in two parallel lists so
        /// that index i pairs a name with its value.
        /// </summary>
        private global::ItemList<string> attributeNames;
        private global::ItemList<string> attributeValues;

        public override void Configure(ItemList<string> paths)
        {
            base.Configure(paths);
            // Without aggregate mode, path tracking is switched off and pendingPaths dropped, even
            // if SetPaths filled them earlier.
            if (!aggregate)
            {
                trackPaths = false;
                if (pendingPaths != null)
                {
                    pendingPaths.Clear();
                }
                pendingPaths = null;
            }
        }

        public override void EndDocument()
        {
            // Values still collected are written before base.EndDocument closes the last row and
            // flushes it.
            if (isFlattening)
            { // isFlattening
                WriteAggregatedValues();
            }
            base.EndDocument();
        }

        public override void SetAggregate(bool value)
        {
            aggregate = value;
        }

        public override void SetPaths(JsonObject paths)
        {
            base.SetPaths(paths);
            if (HasColumnPaths)
            {
                // Every configured column key starts as pending; UpdatePendingPaths removes each
                // one as it is written.
                pendingPaths = new JsonObject(NormalizedPaths.N());
                JsonIterator keys = NormalizedPaths.X();
                while (keys.DB())
                {
                    pendingPaths.P((string)keys.Di(), "");
                }
                trackPaths = true;
            }
            else
            {
                trackPaths = false;
            }
        }

        public override void SetAggregatePaths(JsonObject paths)
        {
            // Unlike SetPaths, "[0]" is kept here (removeZeroIndex false), so indexed aggregate
            // paths stay distinct.
            aggregatePaths = FilterPaths(paths, LowercaseValues, false);
            isFlattening = aggregatePaths != null && aggregatePaths.N() > 0;
            if (isFlattening)
            {
                JsonIterator keys = aggregatePaths.X();
                while (keys.DB())
                {
                    string path = (string)keys.Di();
                    string attribute = "";
                    // An "@" past index 0 splits the key into an element path and an attribute
                    // suffix, and only the element part is checked for indexes; "/a/b@id" gives
                    // "/a/b" and "@id".
                    int at = path.IndexOf('@');
                    if (at > 0)
                    {
                        attribute = SubstringUtil.V(path, at);
                        path = SubstringUtil.P(path, 0, at);
                    }
                    if (!hasTrailingIndex && path.EndsWith("]"))
                    {
                        hasTrailingIndex = true;
                    }
                    if (path.IndexOf('[') > 0)
                    {
                        hasIndexedPaths = true;
                        // True when "[0]" is missing (-1) or sits before the end: "/a/b[0]/c" (4 <
                        // 6) and "/a/b[2]/c" enter, "/a/b[0]" (4 < 4) does not. Entering pairs the
                        // form without "[0]" with the indexed form in djd.
                        if (path.IndexOf("[0]") < path.Length - 3)
                        {
                            hasZeroIndexPaths = true;
                            String plainPath = StringUtilities.fH(path, "[0]", "");
                            if (path.EndsWith("[0]"))
                            {
                                path = SubstringUtil.P(path, 0, path.Length - 3);
                            }
                            djd.A(plainPath + attribute, path + attribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes a finished aggregate before the base class sees the element, runs the base
        /// handling, and then, only while Writer.N() is true, starts the aggregator at matching
        /// flattening paths and tracks aggregate mode.
        /// </summary>
        public override void StartElement(string namespaceUri, string name, string qualifiedName, bool isEmpty)
        {
            if (PendingError != null)
            {
                return;
            }

            // L's text is read before base.StartElement runs and is passed to TrackAggregate as
            // parentPath.
            String parentPath = L.ToString();

            try
            {
                if (aggregate)
                {
                    // This runs before the base call so a finished aggregate is written ahead of
                    // any row the base flushes or opens for this element.
                    CloseAggregate(namespaceUri, name, qualifiedName, isEmpty);
                }
            }
            catch (Exception ex)
            {
                PendingError = ex;
                return;
            }

            base.StartElement(namespaceUri, name, qualifiedName, isEmpty);

            // All flattening and aggregate bookkeeping below happens only while Writer.N() is
            // true.
            if (!Writer.N())
            {
                return;
            }

            try
            {
                if (isFlattening)
                { // isFlattening
                    String path = PathBuilder.ToString();
                    if (aggregatePaths.ContainsKey(path))
                    {
                        // Each candidate path is handed to aggregator.g only when aggregator.Y()
                        // is true or aggregator.T does not already hold that path, so the same
                        // path is not started twice.
                        if (aggregator.Y() || !aggregator.T(path))
                        {
                            aggregator.g(path);
                        }
                    }
                    if (hasIndexedPaths)
                    {
                        String indexedPath = L.ToString();
                        if (hasZeroIndexPaths && djd.ContainsKey(indexedPath))
                        {
                            indexedPath = djd.I(indexedPath);
                        }
                        if (aggregatePaths.ContainsKey(indexedPath))
                        {
                            if (aggregator.Y() || !aggregator.T(indexedPath))
                            {
                                aggregator.g(indexedPath);
                            }
                        }
                        if (hasTrailingIndex)
                        {
                            // Elements.CountAt(Depth() - 2) is the sibling index of the parent,
                            // since the new element sits at Depth() - 1; for the stack a, b (third
                            // b, count 2), c it gives 2. L.d() then undoes the index before the
                            // lookup.
                            L.H(Elements.CountAt(Elements.Depth() - 2));
                            String parentIndexedPath = base.c.ToString();
                            L.d();
                            if (aggregatePaths.ContainsKey(parentIndexedPath))
                            {
                                if (aggregator.Y() || !aggregator.T(parentIndexedPath))
                                {
                                    aggregator.g(parentIndexedPath);
                                }
                            }
                        }
                    }
                    // While aggregator.Y() is false, every element inside a started aggregate
                    // passes its name, and with AttributeRepeat its attributes, to the aggregator.
                    if (!aggregator.Y())
                    {
                        aggregator.q(name);
                        if (AttributeRepeat)
                        {
                            for (int count = (int)XmlParser.GetFolderCount(), index = 0; index < count; index++)
                            {
                                aggregator.m(XmlParser.GetFolderName(index), XmlParser.GetFolderOwner(index));
                            }
                        }
                    }
                }
                // Aggregate mode runs after flattening, so the aggregator may already have been
                // started for this element.
                if (aggregate)
                {
                    TrackAggregate(parentPath, namespaceUri, name, qualifiedName, isEmpty);
                }
            }
            catch (Exception ex)
            {
                PendingError = ex;
                return;
            }

            return;
        }

        /// <summary>
        /// Moves the element's text into the aggregator and currentAggregate, collects their output
        /// in aggregatedValues, and writes those values before base.EndElement can close the row.
        /// </summary>
        public override void EndElement(string namespaceUri, string name, string qualifiedName, bool isEmpty)
        {
            if (PendingError != null)
            {
                return;
            }

            try
            {
                // The aggregator's output is drained into aggregatedValues: a value for a path
                // already present joins its list, any other path starts a new list.
                if (!aggregator.Y())
                {
                    aggregator.X(TextBuffer.ToString());
                    aggregator.O();
                    while (aggregator.R())
                    {
                        if (aggregatedValues.ContainsKey(aggregator.I()))
                        {
                            aggregatedValues.I(aggregator.I()).Add(aggregator.X());
                        }
                        else
                        {
                            global::ItemList<string> values = new global::ItemList<string>();
                            values.Add(aggregator.X());
                            aggregatedValues.A(aggregator.I(), values);
                        }
                        aggregator.j();
                    }
                }

                // A currentAggregate's text is kept only for paths already collected or opened in
                // aggregateRowPaths; otherwise it is dropped here.
                if (currentAggregate != null)
                {
                    currentAggregate.H(TextBuffer.ToString());
                    currentAggregate.m();
                    if (aggregatedValues.ContainsKey(currentAggregate.N()))
                    {
                        aggregatedValues.I(currentAggregate.N()).Add(currentAggregate.ToString());
                    }
                    else if (aggregateRowPaths.ContainsKey(currentAggregate.N()))
                    {
                        global::ItemList<string> values = new global::ItemList<string>();
                        values.Add(currentAggregate.ToString());
                        aggregatedValues.A(currentAggregate.N(), values);
                    }
                }
                
                // Collected values are written while the row is still open, since base.EndElement
                // may call Writer.U() next.
                if (Writer.N() && aggregatedValues.P() > 0 && PathBuilder.q(Writer.A()))
                {
                    WriteAggregatedValues();
                }
                base.EndElement(namespaceUri, name, qualifiedName, isEmpty);
            }
            catch (Exception ex)
            {
                PendingError = ex;
                return;
            }
        }

        /// <summary>
        /// Collected values go into the current row before base.FlushPending sends it.
        /// </summary>
        protected internal override void FlushPending()
        {
            if (Writer.N() && aggregatedValues.P() > 0)
            {
                WriteAggregatedValues();
            }
            base.FlushPending();
        }

        /// <summary>
        /// Pending paths are updated first. An element under an aggregate row path, after the djd
        /// mapping, is written with skipRowValue true, so only configured columns get its text and
        /// the StoreValues fallback is skipped.
        /// </summary>
        protected internal override void WriteElement(string name)
        {
            UpdatePendingPaths();
            if (trackPaths)
            {
                String path = L.ToString();
                if (djd.ContainsKey(path))
                {
                    path = djd.I(path);
                }
                if (aggregateRowPaths.ContainsKey(path))
                {
                    base.WriteCurrentElement(name, true);
                    return;
                }
            }
            base.WriteElement(name);
        }

        /// <summary>
        /// Joins each path's values in order with no separator, so "a" and "b" become "ab", and
        /// writes the result under the column name from NormalizedPaths. Clearing the map
        /// afterwards keeps each value from being written twice.
        /// </summary>
        private void WriteAggregatedValues()
        {
            JsonIterator keys = aggregatedValues.O();
            while (keys.DB())
            {
                String path = (String)keys.Di();
                global::ItemList<String> values = aggregatedValues.I(path);
                TextBuilder text = new TextBuilder();
                foreach (String value in values)
                {
                    text.nh(value);
                }

                Writer.H(path, (String)NormalizedPaths.O(path), text.ToString());
            }
            aggregatedValues.Clear();
        }

        /// <summary>
        /// Removes the current path, its L form (mapped through djd when HasRootPath is set) and,
        /// when M is true, that form with a "[n]" count suffix from the pending keys. Once
        /// pendingPaths.N() reaches 0, tracking is switched off.
        /// </summary>
        private void UpdatePendingPaths()
        {
            if (trackPaths && pendingPaths != null)
            {
                String path = PathBuilder.ToString();
                if (pendingPaths.ContainsKey(path))
                {
                    pendingPaths.Remove(path);
                }
                String indexedPath = L.ToString();
                if (HasRootPath && djd.ContainsKey(indexedPath))
                {
                    indexedPath = djd.I(indexedPath);
                }
                if (M)
                {
                    String countedPath = indexedPath + "[" + Elements.CurrentCount() + "]";
                    if (pendingPaths.ContainsKey(countedPath))
                    {
                        pendingPaths.Remove(countedPath);
                    }
                }
                if (HasAttributePaths && pendingPaths.ContainsKey(indexedPath))
                {
                    pendingPaths.Remove(indexedPath);
                }
                if (pendingPaths.N() == 0)
                {
                    pendingPaths = null;
                    trackPaths = false;
                }
            }
        }

        /// <summary>
        /// Runs before the new element is pushed. When a currentAggregate with collected values
        /// exists and its path does not match, under PathUtil.C, the path the new element will get,
        /// the collected values are joined, written to their column and removed, and
        /// currentAggregate is ended.
        /// </summary>
        private void CloseAggregate(string namespaceUri, string name, string qualifiedName, bool isEmpty)
        {
            if (trackPaths && aggregateRowPaths.P() > 0 && currentAggregate != null && aggregatedValues.ContainsKey(currentAggregate.N()))
            {
                String path;
                // The prospective path is built on L with the current sibling count when that
                // count is above 0, and both additions are undone afterwards, so L is unchanged
                // when the method returns.
                if (L.W() > 0)
                {
                    if (Elements.CurrentCount() > 0)
                    {
                        L.H(Elements.CurrentCount());
                    }
                    L.Y(name);
                    path = L.ToString();
                    L.d();
                    if (Elements.CurrentCount() > 0)
                    {
                        L.d();
                    }
                }
                else
                {
                    PathBuilder.Y(name);
                    path = PathBuilder.ToString();
                    PathBuilder.d();
                }
                if (!PathUtil.C(currentAggregate.N(), path) && aggregatedValues.ContainsKey(currentAggregate.N()))
                {
                    global::ItemList<string> values = aggregatedValues.I(currentAggregate.N());
                    TextBuilder text = new TextBuilder();
                    foreach (String value in values)
                    {
                        text.nh(value);
                    }
                    Writer.H(currentAggregate.N(), (string)NormalizedPaths.O(currentAggregate.N()), text.ToString());
                    aggregatedValues.C(currentAggregate.N());
                    currentAggregate.j();
                    currentAggregate = null;
                }
            }
        }

        /// <summary>
        /// In aggregate mode, tries to start the aggregator at dje, at the parent path, or at the
        /// parent path with its sibling index. If none of these starts, a new currentAggregate is
        /// opened for a configured aggregate path, and a repeated occurrence turns that path into a
        /// row through Writer.U.
        /// </summary>
        private void TrackAggregate(string parentPath, string namespaceUri, string name, string qualifiedName, bool isEmpty)
        {
            if (trackPaths)
            {
                bool started = false;
                // Only paths longer than Writer.A() are considered, and only when dje is a known
                // container.
                if (dje.Length > Writer.A().Length)
                {
                    if (EmittedPaths.ContainsKey(dje))
                    {
                        if (NormalizedPaths.ContainsKey(dje))
                        {
                            if (aggregator.Y() || !aggregator.T(dje))
                            {
                                aggregator.g(dje);
                                aggregator.W(SubstringUtil.V(dje, dje.LastIndexOf('/') + 1), aggregator.A() - 1);
                                // attributeNames and attributeValues still hold the attributes
                                // recorded for an earlier element at this point; they are replaced
                                // further down.
                                if (attributeNames.k() > 0)
                                {
                                    for (int index = 0; index < attributeNames.k(); index++)
                                    {
                                        aggregator.U(attributeNames.T(index), attributeValues.T(index), aggregator.A() - 1);
                                    }
                                }
                                // Starting the aggregator drops pendingPaths; started then ends
                                // any open currentAggregate below.
                                pendingPaths = null;
                                started = true;
                            }
                        }
                        if (HasAttributePaths)
                        {
                            if (HasRootPath && djd.ContainsKey(parentPath))
                            {
                                parentPath = djd.I(parentPath);
                            }
                            if (NormalizedPaths.ContainsKey(parentPath))
                            {
                                if (aggregator.Y() || !aggregator.T(parentPath))
                                {
                                    aggregator.g(parentPath);
                                    aggregator.W(SubstringUtil.V(dje, dje.LastIndexOf('/') + 1), aggregator.A() - 1);
                                    if (attributeNames.k() > 0)
                                    {
                                        for (int index = 0; index < attributeNames.k(); index++)
                                        {
                                            aggregator.U(attributeNames.T(index), attributeValues.T(index), aggregator.A() - 1);
                                        }
                                    }
                                    pendingPaths = null;
                                    started = true;
                                }
                            }
                            if (M)
                            {
                                // The parent's sibling index forms the counted key, so "/a/b"
                                // whose b is the second sibling gives "/a/b[1]".
                                string countedPath = parentPath + "[" + Elements.CountAt(Elements.Depth() - 2) + "]";
                                if (NormalizedPaths.ContainsKey(countedPath))
                                {
                                    if (aggregator.Y() || !aggregator.T(countedPath))
                                    {
                                        aggregator.g(countedPath);
                                        aggregator.W(SubstringUtil.V(dje, dje.LastIndexOf('/') + 1), aggregator.A() - 1);
                                        if (attributeNames.k() > 0)
                                        {
                                            for (int index = 0; index < attributeNames.k(); index++)
                                            {
                                                aggregator.U(attributeNames.T(index), attributeValues.T(index), aggregator.A() - 1);
                                            }
                                        }
                                        pendingPaths = null;
                                        started = true;
                                    }
                                }
                            }
                        }
                    }
                    // With AttributeRepeat the current element's attributes replace the remembered
                    // ones here, for the next element.
                    if (AttributeRepeat)
                    {
                        attributeNames.Clear();
                        attributeValues.Clear();
                        for (int count = (int)XmlParser.GetFolderCount(), index = 0; index < count; index++)
                        {
                            attributeNames.Add(XmlParser.GetFolderName(index));
                            attributeValues.Add(XmlParser.GetFolderOwner(index));
                        }
                    }
                    if (started && currentAggregate != null)
                    {
                        currentAggregate.P();
                        currentAggregate = null;
                    }
                }
                if (!started)
                {
                    String aggregatePath = L.ToString();
                    if (djd.ContainsKey(aggregatePath))
                    {
                        aggregatePath = djd.I(aggregatePath);
                    }
                    if (NormalizedPaths.ContainsKey(aggregatePath) && !EmittedPaths.ContainsKey(PathBuilder.ToString()))
                    {
                        // Elements.CurrentCount() above 0 means this is a repeated sibling; the
                        // first repeat of a path records it in aggregateRowPaths, calls Writer.U
                        // with it, and moves the earlier aggregate's text into aggregatedValues as
                        // a new list.
                        if (Elements.CurrentCount() > 0 && !aggregateRowPaths.ContainsKey(aggregatePath))
                        {
                            aggregateRowPaths.A(aggregatePath, Writer.A());
                            Writer.U(aggregatePath);
                            if (currentAggregate != null)
                            {
                                global::ItemList<string> values = new global::ItemList<string>();
                                values.Add(currentAggregate.ToString());
                                aggregatedValues.A(currentAggregate.N(), values);
                                currentAggregate.P();
                            }
                            pendingPaths = null;
                        }
                        // Every configured aggregate path, whether first or repeated, gets a fresh
                        // currentAggregate seeded with the element name and, with AttributeRepeat,
                        // its attributes.
                        currentAggregate = new onm(aggregatePath, useIndex);
                        currentAggregate.X(name);
                        if (AttributeRepeat)
                        {
                            attributeNames.Clear();
                            attributeValues.Clear();
                            for (int count = (int)XmlParser.GetFolderCount(), index = 0; index < count; index++)
                            {
                                currentAggregate.X(XmlParser.GetFolderName(index), XmlParser.GetFolderOwner(index));
                                attributeNames.Add(XmlParser.GetFolderName(index));
                                attributeValues.Add(XmlParser.GetFolderOwner(index));
                            }
                        }
                    }
                    else if (NormalizedPaths.ContainsKey(PathBuilder.ToString()) && AttributeRepeat)
                    {
                        attributeNames.Clear();
                        attributeValues.Clear();
                        for (int count = (int)XmlParser.GetFolderCount(), index = 0; index < count; index++)
                        {
                            attributeNames.Add(XmlParser.GetFolderName(index));
                            attributeValues.Add(XmlParser.GetFolderOwner(index));
                        }
                    }
                }
                // While aggregator.Y() is false, the element's name and attributes feed the
                // running aggregator, as in StartElement.
                if (!aggregator.Y())
                {
                    aggregator.q(name);
                    if (AttributeRepeat)
                    {
                        for (int count = (int)XmlParser.GetFolderCount(), index = 0; index < count; index++)
                        {
                            aggregator.m(XmlParser.GetFolderName(index), XmlParser.GetFolderOwner(index));
                        }
                    }
                }
            }
        }
    }
}
