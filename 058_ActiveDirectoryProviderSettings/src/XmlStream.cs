/*
 * Turns a stream of XML characters into rows and column values. Configure builds an ArchiveReader
 * with this object as its listener, sorts the requested paths into plain element paths and
 * wildcard paths, and resets Writer and PathBuilder. WriteChars then feeds characters to that
 * reader, while StartElement, AppendText and EndElement keep the element stack, the current path
 * and the text buffer in step. Configured element paths are passed to Writer.d, configured column
 * paths receive text or attribute values, and FlushPending hands finished rows to Handler or to
 * Context. Exceptions raised inside the callbacks are parked in PendingError and rethrown by the
 * next WriteChars call or by EndDocument.
 */
using System;

namespace ActiveDirectoryProvider.Settings
{
    internal class XmlStream : XmlStreamBase, oiR, IArchiveListener
    {
        /// <summary>
        /// When true, text and attribute values at paths with no configured column are still
        /// written to Writer under their own path, but only while Writer.N() is true; see
        /// WriteCurrentElement and WriteAttributeValue.
        /// </summary>
        protected internal bool StoreValues;
        /// <summary>
        /// Normalized paths that StartElement passes to Writer.d when an element reaches them;
        /// Configure adds "/" alone when it gets no paths.
        /// </summary>
        protected internal SiblingNameCounts ElementPaths;
        /// <summary>
        /// Normalized paths containing WildcardChar; FindWildcardPath matches concrete element
        /// paths against them in list order.
        /// </summary>
        protected internal SiblingNameCounts WildcardPaths;
        /// <summary>
        /// Paths whose element text is captured as MarkerText in WriteCurrentElement until the page
        /// provider has been set.
        /// </summary>
        protected internal SiblingNameCounts MarkerPaths;
        /// <summary>
        /// When true, StartElement writes every attribute of each element through EmitAttributes.
        /// </summary>
        protected internal bool AttributeRepeat;

        private bool preserveWhitespace;

        private bool addRepeatPathColumns;

        protected internal string PagePrefix;

        protected internal bool HasOuterValue;

        protected internal XmlStreamBase.ElementStack Elements;

        protected internal onn Writer;

        protected internal TextBuilder TextBuffer;

        /// <summary>
        /// Text an element collected before its first child started; it is set aside in
        /// StartElement and put back into TextBuffer when that child ends, so a parent's leading
        /// text survives its children.
        /// </summary>
        protected internal string PendingText;

        /// <summary>
        /// Set from isEmpty in StartElement; while true, configured columns receive null instead of
        /// the buffered text.
        /// </summary>
        protected internal bool SkipText;

        // keep track of the path
        protected internal PathUtil PathBuilder;

        // Keep track of repeat path
        protected internal XmlStreamBase.RepeatRegistry RepeatIndex;

        protected internal bool HasColumnPaths;

        protected internal bool HasWildcards;

        protected internal bool HasAttributePaths;
        protected internal JsonObject NormalizedPaths;
        protected internal JsonObject AttributePaths;
        protected internal JsonObject WildcardCache;
        /// <summary>
        /// Parent paths recorded when a child element starts; EndElement treats a path found here
        /// as a container and unwinds it without writing its text unless it also has text.
        /// </summary>
        protected internal JsonObject EmittedPaths;

        // Id has a value of "/", so only rows can show up
        protected internal bool HasRootPath;
        /// <summary>
        /// Text of the first marker-path element, turned into the page provider value by
        /// ApplyPageProvider.
        /// </summary>
        protected internal string MarkerText;
        protected internal bool PageProviderSet;

        /// <summary>
        /// Guards the outer-value row so EndDocument generates it at most once.
        /// </summary>
        protected internal bool OuterValueWritten;

        protected internal ICommandContext Context;
        protected internal ArchiveReader XmlParser;
        protected internal ots Handler;
        protected internal string CurrentPath;
        /// <summary>
        /// Name of the element that last matched a wildcard path; StartElement joins it to the
        /// parent path to record the concrete path as a container.
        /// </summary>
        protected internal string LastElementName;
        protected internal string ElementName;
        /// <summary>
        /// Must run before any characters are written, since it creates XmlParser and fills the
        /// path sets that StartElement reads.
        /// </summary>
        public virtual void Configure(ItemList<string> paths)
        {
            XmlParser = new ArchiveReader(this);
            XmlParser.SetCompressed(false);
            XmlParser.SetEncrypted(false);
            // The reader options are built as strings at this point, so Charset and
            // preserveWhitespace changed after Configure do not reach this reader.
            XmlParser.ResolvePath("CacheContent=False");
            XmlParser.ResolvePath("Charset=" + Charset);
            XmlParser.ResolvePath("StringProcessingOptions=1");
            XmlParser.ResolvePath("DisableEvalEntityEvent=True");
            XmlParser.ResolvePath("PreserveWhitespace=" + preserveWhitespace);

            // When paths.pE() is 0 the root "/" becomes the only element path and HasRootPath is
            // set.
            if (paths.pE() == 0)
            {
                ElementPaths.Add("/");
                HasRootPath = true;
            }
            else
            {
                using (ItemEnumerator<string> enumerator = paths.P())
                {
                    while (enumerator.MoveNext())
                    {
                        string path = NormalizePath(enumerator.get_Current(), true);
                        // A non-empty normalized path always starts with "/", so a wildcard can
                        // only sit at an index above 0; "/items/%" goes to WildcardPaths and
                        // "/items/item" to ElementPaths.
                        if (path.IndexOf(WildcardChar) > 0)
                        {
                            WildcardPaths.Add(path);
                        }
                        else
                        {
                            ElementPaths.Add(path);
                            // Non-empty normalized paths start with "/", so a length of 1 means
                            // the root path itself.
                            if (path.Length == 1)
                            {
                                // '/' char specified for Id column 
                                HasRootPath = true;
                            }
                        }
                    }
                }
            }
            Writer.I();
            PathBuilder.P();
            // Both flags are recomputed from the stored sets, so paths given to SetPaths before
            // Configure still count.
            HasColumnPaths = NormalizedPaths != null && NormalizedPaths.N() > 0;
            HasWildcards = WildcardPaths != null && WildcardPaths.I() > 0;
        }

        /// <summary>
        /// Flushes the reader; Close routes here.
        /// </summary>
        public void Finish()
        {
            XmlParser.Flush();
        }

        public void WriteChars(char[] buffer, int offset, int length)
        {
            // A callback error stored during earlier data stops the feed here, before more
            // characters reach the reader.
            ThrowPendingError();
            // ValidateMarkup runs on every call but clears Markup after its first check, so the
            // markup test applies once for each value set.
            ValidateMarkup();
            try
            {
                XmlParser.WriteChars(buffer, offset, length);
            }
            catch (Exception ex)
            {

                // Failures whose text, as given by StringUtilities.eL, contains "Invalid XML" are
                // reported with the "Expected xml" message; every other failure becomes a
                // ConnectorException with code "500" and the same text.
                if (StringUtilities.eL(ex).Contains("Invalid XML"))
                {
                    throw StreamErrors.d("500", "{0} Expected xml, but could not parse the response.", new object[]
                    {
            StringUtilities.eL(ex),
                    });
                }
                throw new ConnectorException("500", StringUtilities.eL(ex));
            }
        }

        public virtual void EndDocument()
        {
            // If Writer.N() or Writer.T() is true, Writer.U() is called and the remaining rows are
            // flushed; otherwise, with HasOuterValue set, a single outer-value row is produced.
            if (Writer.N() || Writer.T())
            {
                Writer.U();
                FlushPending();
            }
            else if (HasOuterValue && !OuterValueWritten)
            {
                // No Content found. Generate empty element.
                OuterValueWritten = true;
                Writer.s();
                FlushPending();
            }
            // The writer is reset before the stored error is thrown, so Writer.I() runs even when
            // a callback failed.
            Writer.I();
            ThrowPendingError();
        }

        /// <summary>
        /// These three flattening calls always throw on this class.
        /// </summary>
        public virtual KeyValueMap<string, string> GetFlattenedMap()
        {
            throw new ConnectorException("XmlStream", "Use XmlStreamFlatten for flattening functionality.");
        }

        public virtual KeyValueMap<string, string> GetFlattenedPairs()
        {
            throw new ConnectorException("XmlStream", "Use XmlStreamFlatten for flattening functionality.");
        }

        public virtual KeyValueMap<string, string> GetFlattenedEntries()
        {
            throw new ConnectorException("XmlStream", "Use XmlStreamFlatten for flattening functionality.");
        }

        /// <summary>
        /// Lookups built here keep "[0]" out of the keys; the subclass passes removeZeroIndex false
        /// for its aggregate paths instead.
        /// </summary>
        public virtual void SetPaths(JsonObject paths)
        {
            ApplyPaths(paths, true);
        }

        protected internal void ApplyPaths(JsonObject paths, bool removeZeroIndex)
        {
            NormalizedPaths = FilterPaths(paths, LowercaseValues, removeZeroIndex);
            // HasColumnPaths follows the count of the input map, not the filtered one.
            HasColumnPaths = paths != null && paths.N() > 0;
            if (HasColumnPaths)
            {
                JsonIterator keys = NormalizedPaths.X();
                while (keys.DB())
                {
                    string key = (string)keys.Di();
                    if (key.Contains("[@"))
                    {
                        int slash = key.LastIndexOf('/');
                        // The search starts at the last "/", so a "[@" that occurs only in an
                        // earlier segment gives -1 and the key is skipped.
                        int filter = SubstringUtil.V(key, slash).IndexOf("[@");
                        if (filter > 0)
                        {
                            HasAttributePaths = true;
                            if (AttributePaths == null)
                            {
                                AttributePaths = (new JsonObject());
                            }
                            AttributePaths.P(SubstringUtil.P(key, 0, slash + filter), "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// XmlStreamAggregate overrides this and SetAggregatePaths; on this class both calls raise
        /// a ConnectorException.
        /// </summary>
        public virtual void SetAggregate(bool aggregate)
        {
            throw new ConnectorException("XmlStream", "Use XmlStreamAggregate for aggregate functionality.");
        }

        public virtual void SetAggregatePaths(JsonObject paths)
        {
            throw new ConnectorException("XmlStream", "Use XmlStreamAggregate for aggregate functionality.");
        }

        public virtual void AppendText(string text)
        {
            // Once an error is stored every callback returns at once, so the rest of the document
            // is ignored until ThrowPendingError reports it.
            if (PendingError != null)
            {
                return;
            }

            try
            {
                TextBuffer.nh(text);
            }
            catch (Exception ex)
            {
                // The error is stored rather than thrown because it arises inside a reader
                // callback; the next WriteChars or EndDocument throws it.
                PendingError = ex;
                return;
            }
        }

        /// <summary>
        /// Sets aside any parent text, strips a namespace prefix, pushes the name and records the
        /// parent as a container. When the new path is configured, earlier rows are flushed and the
        /// path is passed to Writer.d.
        /// </summary>
        public virtual void StartElement(string namespaceUri, string name, string qualifiedName, bool isEmpty)
        {
            if (PendingError != null)
            {
                return;
            }

            // Text read before this child belongs to the parent, so it is parked in PendingText
            // and the buffer emptied; the child starts with no text.
            if (TextBuffer.e() > 0)
            {
                PendingText = TextBuffer.ToString();
                TextBuffer.V(0);
                SkipText = false;
            }

            // isEmpty decides SkipText for this element, overriding the reset just above.
            SkipText = isEmpty;
            try
            {
                // The prefix is dropped only when the colon is past index 0: "ns:item" becomes
                // "item", while a name starting with ":" stays whole.
                int colon = name.IndexOf(':');
                if (colon > 0)
                {
                    ElementName = SubstringUtil.V(name, colon + 1);
                }
                else
                {
                    ElementName = name;
                }
                Elements.Push(ElementName);
                string path = null;
                // The parent's path is recorded as a container only when the parent had no text of
                // its own.
                if (PendingText == null)
                {
                    CurrentPath = PathBuilder.ToString();
                    if (!EmittedPaths.Contains(CurrentPath))
                    {
                        EmittedPaths.P(CurrentPath, "");
                    }
                    // For wildcard rows the concrete path is recorded as well: the last character
                    // of CurrentPath is replaced by LastElementName, so "/a/%" with "item" gives
                    // "/a/item".
                    if (HasWildcards && PathUtil.C(Writer.A(), CurrentPath) && PathUtil.V(CurrentPath, false))
                    {
                        path = SubstringUtil.P(CurrentPath, 0, CurrentPath.Length - 1) + LastElementName;
                        EmittedPaths.P(path, "");
                    }
                }
                else if (isEmpty)
                {
                    if (EmittedPaths.ContainsKey(PathBuilder.ToString()))
                    {
                        EmittedPaths.Remove(PathBuilder.ToString());
                    }
                }
                if (HasRootPath && !Writer.N() && PathBuilder.W() == 0)
                {
                    Writer.d("/");
                }

                // From here on path is the builder's text for the new element, and every lookup
                // below uses it.
                PathBuilder.Y(ElementName);
                path = PathBuilder.ToString();
                // Attributes are registered only for paths that have filtered column keys;
                // EndElement unregisters the same path.
                if (HasAttributePaths && AttributePaths.ContainsKey(path))
                {

                    RepeatIndex.Register(path, XmlParser);
                }

                if (HasWildcards)
                {
                    // A matched wildcard path is passed to Writer.d only when PathUtil.C does not
                    // match it against Writer.A(); earlier rows are flushed first so they leave
                    // before the new path starts.
                    string wildcardPath = FindWildcardPath(path);
                    if (!StringUtilities.og(wildcardPath) && !PathUtil.C(Writer.A(), wildcardPath))
                    {
                        FlushPending();
                        Writer.d(wildcardPath);
                        if (addRepeatPathColumns)
                        {
                            // _repeatpath holds the element stack joined with "/", for example
                            // "/root/items/item" for root, items and item; _wildcardrepeatpath is
                            // derived from the matched pattern.
                            TextBuilder repeatPath = new TextBuilder();
                            for (int index = 0; index < Elements.Depth(); index++)
                            {
                                repeatPath.nh("/").nh(Elements.NameAt(index));
                            }
                            Writer.H(wildcardPath + "[_repeatpath]", "_repeatpath", repeatPath.ToString());
                            Writer.H(wildcardPath + "[_wildcardrepeatpath]", "_wildcardrepeatpath", StringUtilities.fH(wildcardPath, "%", "*"));
                        }
                        // PathBuilder takes the wildcard path, and LastElementName keeps the
                        // element name for the concrete-path step above.
                        PathBuilder.T(wildcardPath);
                        LastElementName = ElementName;
                    }
                }

                // A plain configured path flushes earlier rows before it is passed to Writer.d.
                if (ElementPaths.Contains(path))
                {
                    FlushPending();
                    if (addRepeatPathColumns && !PathUtil.C(Writer.A(), path))
                    {
                        Writer.d(path);
                        Writer.H(path + "[_repeatpath]", "_repeatpath", path);
                    }
                    else
                    {
                        Writer.d(path);
                    }
                }
                if (AttributeRepeat)
                {
                    EmitAttributes();
                }
            }
            catch (Exception ex)
            {
                PendingError = ex;
                return;
            }
        }

        /// <summary>
        /// Writes the buffered text to the matching column, closes the row when the path matches
        /// Writer.A(), and unwinds in the order StartElement built up: Elements.Pop,
        /// RepeatIndex.Unregister, then PathBuilder.d. Wildcard elements under a known container,
        /// and containers with no text, are unwound early without writing.
        /// </summary>
        public virtual void EndElement(string namespaceUri, string name, string qualifiedName, bool isEmpty)
        {
            if (PendingError != null)
            {
                return;
            }
            if (name.IndexOf(':') > 0)
            {
                ElementName = SubstringUtil.V(name, name.IndexOf(':') + 1);
            }
            else
            {
                ElementName = name;
            }
            string path = PathBuilder.ToString();
            bool rowClosed = false;
            // When this path matches the open row, the element's own value is written only if it
            // had no child elements; then Writer.U() is called, and rowClosed stops the shared
            // tail from writing the value twice.
            if (Writer.N() && PathUtil.C(path, Writer.A()))
            {
                try
                {
                    if (!EmittedPaths.ContainsKey(path))
                    {
                        WriteElement(ElementName);
                        WriteRepeatColumns(path);
                    }
                    Writer.U();
                    rowClosed = true;
                }
                catch (Exception ex)
                {
                    PendingError = ex;
                }
            }
            // When PathBuilder.X() is 1, the root value is written if HasRootPath applies and
            // Writer.N() is true; otherwise the outer value is marked written and pending rows are
            // flushed. The buffer and stacks are then reset and the method returns.
            if (PathBuilder.X() == 1)
            {
                bool failed = false;
                try
                {
                    if (HasRootPath && Writer.N())
                    {
                        WriteElement(ElementName);
                        WriteRepeatColumns(path);
                    }
                    else
                    {
                        OuterValueWritten = true;
                        FlushPending();
                    }

                    SkipText = false;
                    TextBuffer.V(0);
                    Elements.Pop();
                    if (HasAttributePaths && AttributePaths.ContainsKey(path))
                    {
                        RepeatIndex.Unregister(path);
                    }
                    PathBuilder.d();
                }
                catch (Exception ex)
                {
                    PendingError = ex;
                    failed = true;
                }
                // On failure control falls through to the shared tail below instead of returning.
                if (!failed)
                {
                    return;
                }
            }
            else if (HasWildcards && PathUtil.V(path, false))
            {
                // Under a wildcard, an element whose parent path from PathUtil.O is a known
                // container is unwound without writing its text.
                string parentPath = PathUtil.O(path, ElementName, false);
                if (EmittedPaths.ContainsKey(parentPath))
                {
                    Elements.Pop();
                    if (HasAttributePaths && AttributePaths.ContainsKey(path))
                    {
                        RepeatIndex.Unregister(path);
                    }
                    PathBuilder.d();
                    return;
                }
            }
            else if (EmittedPaths.ContainsKey(path))
            {
                // A container with no text is unwound without writing; one that has text is
                // dropped from EmittedPaths and written by the shared tail.
                if (TextBuffer.e() != 0)
                {
                    // Xml element is not a row
                    EmittedPaths.Remove(path);
                }
                else
                {
                    Elements.Pop();
                    if (HasAttributePaths && AttributePaths.ContainsKey(path))
                    {
                        RepeatIndex.Unregister(path);
                    }
                    PathBuilder.d();
                    return;
                }
            }
            try
            {
                if (!rowClosed)
                {
                    WriteElement(ElementName);
                    WriteRepeatColumns(path);
                }
            }
            catch (Exception ex)
            {
                PendingError = ex;
            }
            SkipText = false;
            TextBuffer.V(0);
            // The parent's text, parked when this element started, goes back into the buffer so
            // the parent's value still includes it when the parent ends.
            if (PendingText != null)
            {
                TextBuffer.nh(PendingText);
                PendingText = null;
            }
            Elements.Pop();
            if (HasAttributePaths && AttributePaths.ContainsKey(path))
            {
                RepeatIndex.Unregister(path);
            }
            PathBuilder.d();
        }

        /// <summary>
        /// Processing-instruction data joins the element text, so it becomes part of the next value
        /// written.
        /// </summary>
        public void WriteInstruction(string target, string data)
        {
            if (PendingError != null)
            {
                return;
            }
            TextBuffer.nh(data);
        }

        /// <summary>
        /// The listener events from here to OnSkipped carry nothing this stream uses, so their
        /// handlers are empty.
        /// </summary>
        public void OnDtd(string text)
        {
        }

        public void OnError(int code, string message)
        {
        }

        public void OnAttributeList(string name, string[] values)
        {
        }

        public void OnStartDocument(string text)
        {
        }

        public void OnEndDocument(string text)
        {
        }

        public void OnIgnorable(string text)
        {
        }

        public void OnPrefixMapping(string prefix, string uri)
        {
        }

        public void OnSkipped(string text)
        {
        }

        /// <summary>
        /// For each attribute, PathBuilder is extended by its name only long enough to read the
        /// attribute path and is then restored with d(), so the element path is unchanged
        /// afterwards. Filtered variants are written before the plain attribute value.
        /// </summary>
        protected internal virtual void EmitAttributes()
        {
            for (int index = 0; index < XmlParser.GetFolderCount(); index++)
            {
                PathBuilder.P(XmlParser.GetFolderName(index));
                string attributePath = PathBuilder.ToString();
                PathBuilder.d();
                EmitRepeatedAttributes(attributePath, index);
                WriteAttribute(attributePath, XmlParser.GetFolderName(index), XmlParser.GetFolderOwner(index));
            }
        }

        protected internal virtual void EmitRepeatedAttributes(string path, int attributeIndex)
        {
            if (HasAttributePaths && AttributePaths.ContainsKey(path))
            {
                for (int index = 0; index < XmlParser.GetFolderCount(); index++)
                {
                    if (attributeIndex != index)
                    {
                        string filter = "[@" + XmlParser.GetFolderName(index) + "=" + XmlParser.GetFolderOwner(index) + "]";
                        string filteredPath = path + filter;
                        if (NormalizedPaths.ContainsKey(filteredPath))
                        {
                            WriteAttributeValue(filteredPath, XmlParser.GetFolderName(attributeIndex), XmlParser.GetFolderOwner(attributeIndex), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The plain end-of-element write; the subclass calls WriteCurrentElement with skipRowValue
        /// true for aggregate rows instead.
        /// </summary>
        protected internal virtual void WriteElement(string name)
        {
            WriteCurrentElement(name, false);
        }

        protected internal virtual void WriteCurrentElement(string name, bool skipRowValue)
        {
            string path = PathBuilder.ToString();
            // Marker text is captured only until the page provider is set, so a later marker
            // element cannot replace the value already used.
            if (!PageProviderSet && MarkerPaths.I() > 0 && PathUtil.I(MarkerPaths, path))
            {
                MarkerText = TextBuffer.ToString();
            }
            // A configured path gets its column name from NormalizedPaths and the buffered text,
            // or null for an empty element.
            if (HasColumnPaths && NormalizedPaths.ContainsKey(path))
            {
                Writer.H(path, (string)(NormalizedPaths.O(path)), SkipText ? null : TextBuffer.ToString());
            }
            else if (StoreValues && !skipRowValue && Writer.N())
            {
                if (HasWildcards && WildcardPaths.Contains(path) && PathUtil.V(path, false))
                {
                    path = PathUtil.O(path, name, false);
                }
                Writer.U(path, TextBuffer.ToString());
            }
        }

        protected internal virtual void WriteAttribute(string path, string name, string value)
        {
            WriteAttributeValue(path, name, value, false);
        }

        /// <summary>
        /// A configured path always wins; the StoreValues fallback applies only to non-repeated
        /// writes while Writer.N() is true.
        /// </summary>
        protected internal virtual void WriteAttributeValue(string path, string name, string value, bool repeated)
        {
            string columnName = null;
            if (HasColumnPaths && NormalizedPaths.ContainsKey(path))
            {
                Object column = NormalizedPaths.O(path);
                Writer.H(path, (string)column, value);
            }
            else if (StoreValues && !repeated && Writer.N())
            {
                // For a wildcard path, the attribute name becomes the column name only when the
                // path starts with Writer.A() followed by "@".
                if (HasWildcards && path.Contains(WildcardChar))
                {
                    if (path.StartsWith(Writer.A() + "@"))
                    {
                        columnName = name;
                    }
                    path = StringUtilities.fH(path, WildcardChar, "");
                }
                Writer.H(path, columnName, value);
            }
        }

        /// <summary>
        /// Sends every row for which Writer.T() is true: each pass sets the page provider once a
        /// marker is known, fills the bag from Context.xu() with Writer.l() and Writer.P(), and
        /// hands Context to Handler, or to Context.xE() when Handler is null.
        /// </summary>
        protected internal virtual void FlushPending()
        {
            bool flushed = false;
            while (Writer.T())
            {
                ApplyPageProvider();
                PropertyBag row = Context.xu();
                row.Eu(true);
                row.Er(Writer.l());
                row.EJ(Writer.P());
                flushed = true;
                if (Handler == null)
                {
                    Context.xE();
                }
                else
                {
                    Handler.Y(Context);
                }
            }
            // If this call sent no rows but the outer value was flagged, one row carrying
            // "/@isoutervalue" = "true" is sent instead.
            if (!flushed && OuterValueWritten && HasOuterValue)
            {
                PropertyBag row = Context.xu();
                Writer.H("/@isoutervalue", "@isoutervalue", "true");
                Writer.s();
                row.Eu(true);
                row.EJ(Writer.P());
                row.Er(Writer.l());
                if (Handler == null)
                {
                    Context.xE();
                }
                else
                {
                    Handler.Y(Context);
                }
            }
        }

        /// <summary>
        /// Runs at most once: after the marker text and PagePrefix go to the PAGEPROVIDER entry,
        /// PageProviderSet stops both this call and marker capture in WriteCurrentElement.
        /// </summary>
        protected internal void ApplyPageProvider()
        {
            if (!PageProviderSet && !StringUtilities.og(MarkerText))
            {
                ((oiL)Context.Ea("PAGEPROVIDER")).xy(StringUtilities.Np(PagePrefix, MarkerText));
                PageProviderSet = true;
            }
        }

        /// <summary>
        /// Returns the first wildcard path, in list order, that StringUtilities.NZ accepts for the
        /// path and that either doesn't end in WildcardChar or has the same depth; "/a/%" ending in
        /// "%" fails for "/a/b/c" because the depths are 1 and 2. Hits are cached, while misses
        /// return null and are scanned again.
        /// </summary>
        private string FindWildcardPath(string path)
        {
            if (WildcardCache.ContainsKey(path))
            {
                return (string)WildcardCache.O(path);
            }
            for (int index = 0; index < WildcardPaths.I(); index++)
            {
                if (StringUtilities.NZ((string)WildcardPaths.H(index), path))
                {
                    if (!((string)WildcardPaths.H(index)).EndsWith(WildcardChar) || HasSameDepth(path, (string)WildcardPaths.H(index)))
                    {
                        WildcardCache.P(path, (Object)WildcardPaths.H(index));
                        return (string)WildcardPaths.H(index);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth is the slash count minus one, so "/a/b" and "/x/%" both give 1 and match; a string
        /// with no slash gives -1.
        /// </summary>
        private bool HasSameDepth(string first, string second)
        {
            int firstDepth = -1;
            int secondDepth = -1;
            for (int index = 0; index < first.Length; index++)
            {
                if (first[index] == '/')
                {
                    firstDepth++;
                }
            }
            for (int index = 0; index < second.Length; index++)
            {
                if (second[index] == '/')
                {
                    secondDepth++;
                }
            }
            return firstDepth == secondDepth;
        }

        private void WriteRepeatColumns(string path)
        {
            if (!HasColumnPaths || !HasAttributePaths || !AttributePaths.ContainsKey(path))
            {
                return;
            }
            string[] repeatPaths = RepeatIndex.GetRepeatPaths(path);
            if (repeatPaths == null)
            {
                return;
            }
            int count = repeatPaths.Length;
            for (int index = 0; index < count; index++)
            {
                string repeatPath = repeatPaths[index];
                if (NormalizedPaths.ContainsKey(repeatPath))
                {
                    Writer.H(repeatPath, (string)NormalizedPaths.O(repeatPath), SkipText ? null : TextBuffer.ToString());
                }
            }
        }

        /// <summary>
        /// WriteBuffer and WriteSegment feed WriteChars; Close flushes the reader through Finish.
        /// </summary>
        public void WriteBuffer(char[] buffer)
        {
            WriteChars(buffer, 0, buffer.Length);
        }

        public void WriteSegment(char[] buffer, int offset, int length)
        {
            WriteChars(buffer, offset, length);
        }

        public void Close()
        {
            Finish();
        }

        /// <summary>
        /// Flush runs EndDocument, so it ends the document and sends the remaining rows rather than
        /// only pushing buffered data.
        /// </summary>
        public void Flush()
        {
            EndDocument();
        }

        public static int DefaultWriterDepth = onn.dfd;

        public static int DefaultWriterMode = onn.K;
    }
}
