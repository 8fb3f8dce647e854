/*
 * Flattens streamed JSON into table rows by reacting to parser events: a key starts, a value
 * opens, a value closes, and a collection ends. BaseJsonHandler keeps PathBuffer and AltPathBuffer
 * alongside CurrentPath so that element-map keys with index or wildcard segments can be matched to
 * columns. It also writes row counters and commits finished rows. FlatJsonHandler builds on it to
 * capture whole mapped arrays or objects as JSON text, while IndexedJsonHandler rejects element
 * maps and emits nested containers and scalars under indexed paths up to IndexLimit. Most event
 * methods store a thrown exception in PendingError and then ignore further events.
 * InitializeFlatten must run before parsing so that the map-derived flags are set.
 * PropertyComparer orders property bags by Category and then Name.
 */
using System;

#pragma warning disable 1591

namespace ActiveDirectoryProvider.Settings
{
	internal partial class FlatJsonHandler : BaseJsonHandler
	{
		/// <summary>
		/// Turns every element-map key into an entry of RemainingElements, a to-do set that
		/// ProcessCollectionEnd shrinks as paths are seen. Capturing stays on only while a map
		/// exists.
		/// </summary>
		public override void InitializeFlatten(JsonObject elementMap)
		{
			base.InitializeFlatten(elementMap);
			if (HasElementMap)
			{
				RemainingElements = new JsonObject(ElementMap.Count());
				JsonIterator keys = ElementMap.GetKeys();
				while (keys.MoveNext())
				{
					RemainingElements.Put((string)keys.Current(), "");
				}
				Capturing = true;
				return;
			}
			Capturing = false;
		}
		/// <summary>
		/// While a capture is open, the key is held in PendingKey so the next ProcessValueEnd can
		/// store the value under it. That method's finally block clears it.
		/// </summary>
		public override void ReadStartKey(string key)
		{
			if (PendingError != null)
			{
				return;
			}
			base.ReadStartKey(key);
			try
			{
				if (!ElementCapture.IsIdle())
				{
					PendingKey = key;
					return;
				}
			}
			catch (Exception ex)
			{
				PendingError = ex;
			}
		}
		/// <summary>
		/// base.ProcessValueStart runs first, so PathBuffer and AltPathBuffer already include the
		/// segment for this token before the map lookups below.
		/// </summary>
		public override void ProcessValueStart(string token)
		{
			if (PendingError != null)
			{
				return;
			}
			base.ProcessValueStart(token);
			token = Unquote(token);
			string path = CurrentPath.ToString();
			bool outerValueStarted = false;
			// An outer value is captured at most once: it starts only when an array or object
			// opens at a path matching OuterValuePaths. It bypasses the row-path checks that
			// follow.
			if (!OuterValueCaptured)
			{
				if (OuterValuePaths.GetCount() > 0)
				{
					if (IsArray || IsObject)
					{
						if (PathUtil.Matches(OuterValuePaths, path))
						{
							ElementCapture.Begin(path);
							Capturing = true;
							CapturingOuterValue = true;
							outerValueStarted = true;
						}
					}
				}
			}
			if (!outerValueStarted)
			{
				if (!Table.HasRowPath())
				{
					if (!IncludeAllValues)
					{
						return;
					}
				}
				// An array opening exactly at row-path depth is skipped unless
				// PathHelper.IsArrayLevel accepts the top stack level.
				if (IsArray && CurrentPath.Length() == Table.GetRowPath().Length)
				{
					if (!PathHelper.IsArrayLevel(TokenStack, TokenStack.Depth() - 1))
					{
						return;
					}
				}
			}
			try
			{
				if (Capturing)
				{
					if (IsArray || IsObject)
					{
						string capturePath = CurrentPath.ToString();
						// underRowPath is only true with TrackTypes on. It forces a new capture at
						// a mapped path even when an active capture already covers it.
						bool underRowPath = TrackTypes && CurrentPath.IsUnder(Table.GetRowPath());
						if (ElementMap.ContainsKey((object)capturePath))
						{
							if ((ElementCapture.IsIdle()) || (!capturePath.StartsWith(ElementCapture.GetPath())) | underRowPath)
							{
								// A capture already open above this nested mapped path is dropped
								// so the inner, more specific element replaces it.
								if ((underRowPath && !ElementCapture.IsIdle()) && CurrentPath.IsUnder(ElementCapture.GetPath()))
								{
									ElementCapture.Reset();
								}
								ElementCapture.Begin(capturePath);
								// Nulling RemainingElements stops ProcessCollectionEnd from
								// switching Capturing off once a mapped container is being
								// captured.
								RemainingElements = null;
							}
						}
						else if (underRowPath || ElementCapture.IsIdle())
						{
							if (IsObject || PathHelper.IsArrayLevel(TokenStack, TokenStack.Depth() - 1))
							{
								// Containers that are not mapped themselves are tried once more
								// with PathHelper.ItemName appended as an extra segment.
								if (ElementMap.ContainsKey((object)(capturePath + "/" + PathHelper.ItemName)))
								{
									capturePath = capturePath + "/" + PathHelper.ItemName;
									if ((underRowPath && !ElementCapture.IsIdle()) && PathUtil.IsPrefix(capturePath, ElementCapture.GetPath()))
										ElementCapture.Reset();
									ElementCapture.Begin(capturePath);
									RemainingElements = null;
								}
							}
						}
						// Array-style keys can only match the index or wildcard forms kept in
						// PathBuffer and AltPathBuffer. Each buffer may start a capture unless the
						// active capture already lies under it.
						if (HasArrayKeys)
						{
							string bufferPath = PathBuffer.ToString();
							if (ElementMap.ContainsKey((object)bufferPath))
							{
								if ((ElementCapture.IsIdle() || !PathUtil.IsPrefix(ElementCapture.GetPath(), bufferPath)))
								{
									ElementCapture.Begin(bufferPath);
									RemainingElements = null;
								}
							}
							string altPath = AltPathBuffer.ToString();
							if (ElementMap.ContainsKey((object)altPath))
							{
								if ((ElementCapture.IsIdle()) || !PathUtil.IsPrefix(ElementCapture.GetPath(), altPath))
								{
									ElementCapture.Begin(altPath);
									RemainingElements = null;
								}
							}
						}
					}
					if (!ElementCapture.IsIdle())
					{
						if (IsArray)
						{
							// The opener is written with the name of the token two levels below
							// the top of the stack, which is the entry that holds this container.
							ElementCapture.AppendArray(GetTokenName(TokenStack.Depth() - 2, null));
						}
						else if (IsObject)
						{
							ElementCapture.AppendObject(GetTokenName(TokenStack.Depth() - 2, null));
						}
					}
				}
			}
			catch (Exception ex)
			{
				PendingError = ex;
			}
		}
		public override void ProcessValueEnd(string token)
		{
			if (PendingError != null)
			{
				return;
			}
			string value = Unquote(token);
			try
			{
				// A closing bracket that completes the capture either becomes OuterValue or is
				// stored as the mapped column for the captured path. In both cases the capture is
				// reset for the next element.
				if (!ElementCapture.IsIdle())
				{
					if (value.Equals("]"))
					{
						ElementCapture.EndArray();
						if (ElementCapture.IsComplete())
						{
							if ((CapturingOuterValue && PathUtil.Matches(OuterValuePaths, ElementCapture.GetPath())))
							{
								OuterValue = ElementCapture.ToJson();
								CapturingOuterValue = false;
							}
							else
							{
								Table.SetColumn(ElementCapture.GetPath(), (string)ElementMap.Get(ElementCapture.GetPath()), ElementCapture.ToJson());
							}
							ElementCapture.Reset();
							InArray = false;
						}
					}
					else if (value.Equals("}"))
					{
						ElementCapture.EndObject();
						if (ElementCapture.IsComplete())
						{
							if ((CapturingOuterValue && PathUtil.Matches(OuterValuePaths, ElementCapture.GetPath())))
							{
								OuterValue = ElementCapture.ToJson();
								CapturingOuterValue = false;
							}
							else
							{
								Table.SetColumn(ElementCapture.GetPath(), (string)ElementMap.Get(ElementCapture.GetPath()), ElementCapture.ToJson());
							}
							ElementCapture.Reset();
						}
					}
					else if ((StringUtilities.IsEmpty(value) || (TokenStack.GetValueType() != 0 && TokenStack.GetValueType() != 1)))
					{
						if (!ElementCapture.IsComplete())
						{
							ElementCapture.AddValue(value, PendingKey);
							ValueAdded = true;
						}
					}
				}
				// ValueAdded is true only from AddValue until the finally block, so
				// ProcessCollectionEnd sees it only when reached during this base call.
				base.ProcessValueEnd(token);
				return;
			}
			catch (Exception ex)
			{
				PendingError = ex;
				return;
			}
			finally
			{
				PendingKey = null;
				ValueAdded = false;
			}
		}
		/// <summary>
		/// When a captured scalar ends and indexed keys exist, it also fills the columns keyed by
		/// PathBuffer or AltPathBuffer plus the current element index. It then returns without
		/// running base mapping.
		/// </summary>
		protected internal override void ProcessCollectionEnd(string token)
		{
			if (ValueAdded)
			{
				if (StringUtilities.IsEmpty(token))
				{
					if (HasIndexedKeys)
					{
						int depth = TokenStack.Depth() - 1;
						PathBuffer.AppendIndex(TokenStack.GetIndex(depth));
						string indexedPath = PathBuffer.ToString();
						PathBuffer.RemoveLast();
						if (ElementMap.ContainsKey((object)indexedPath))
						{
							Table.SetColumn(indexedPath, (string)ElementMap.Get(indexedPath), CurrentValue);
						}
						depth = TokenStack.Depth() - 1;
						AltPathBuffer.AppendIndex(TokenStack.GetIndex(depth));
						string altIndexedPath = AltPathBuffer.ToString();
						AltPathBuffer.RemoveLast();
						if (ElementMap.ContainsKey((object)altIndexedPath))
						{
							Table.SetColumn(altIndexedPath, (string)ElementMap.Get(altIndexedPath), CurrentValue);
						}
					}
					return;
				}
			}
			// Each completed path is crossed off RemainingElements. When the set becomes empty,
			// every mapped element has been seen and capturing stops for the rest of the stream.
			if (!HasArrayKeys)
			{
				if (Capturing)
				{
					if (RemainingElements != null)
					{
						if (RemainingElements.Count() > 0)
						{
							string path = CurrentPath.ToString();
							if (RemainingElements.ContainsKey((object)path))
							{
								RemainingElements.Remove(path);
							}
							if (HasArrayKeys)
							{
								string bufferPath = PathBuffer.ToString();
								if (RemainingElements.ContainsKey((object)bufferPath))
								{
									RemainingElements.Remove(bufferPath);
								}
								string altPath = AltPathBuffer.ToString();
								if (RemainingElements.ContainsKey((object)altPath))
								{
									RemainingElements.Remove(altPath);
								}
							}
							if (RemainingElements.Count() == 0)
							{
								RemainingElements = null;
								Capturing = false;
							}
						}
					}
				}
			}
			base.ProcessCollectionEnd(token);
		}
	}

	internal partial class IndexedJsonHandler : JsonHandlerBase
	{
		/// <summary>
		/// Reads the element map from the table rather than from InitializeFlatten, which this
		/// handler refuses.
		/// </summary>
		public override KeyValueMap<string, string> GetElementMap()
		{
			return Table.GetElementMap();
		}
		public override void InitializeFlatten(JsonObject elementMap)
		{
			throw new ConnectorException("JsonStreamFlatten", "ElementMap is not available here.  Please use JsonStream, JsonStreamIndexed or JsonStreamAggregates");
		}
		/// <summary>
		/// Keeps IndexPath's flag in step with the base handler's setting.
		/// </summary>
		public override void OnBoolFlag(bool enabled)
		{
			base.OnBoolFlag(enabled);
			IndexPath.SetFlag(enabled);
		}
		/// <summary>
		/// While a capture is open, keys accumulate in KeyBuffer and are used as the name of the
		/// next captured value. ProcessValueEnd empties the buffer in its finally block.
		/// </summary>
		public override void ReadStartKey(string key)
		{
			base.ReadStartKey(key);
			try
			{
				if (!Capture.IsIdle())
				{
					KeyBuffer.Append(key);
					return;
				}
			}
			catch (Exception ex)
			{
				PendingError = ex;
			}
		}
		public override void ProcessValueStart(string token)
		{
			if (PendingError != null)
			{
				return;
			}
			base.ProcessValueStart(token);
			token = Unquote(token);
			if (!Table.HasRowPath())
			{
				return;
			}
			// With several row paths, an array opening exactly at row-path depth is the row
			// container itself and is not captured.
			if (MultipleRowPaths && IsArray)
			{
				if (CurrentPath.Length() == Table.GetRowPath().Length)
				{
					return;
				}
			}
			try
			{
				// With no capture open, only containers deeper than the row path start one. Their
				// kind is recorded in TypeMap when TrackTypes is on.
				if (Capture.IsIdle())
				{
					if (IsObject && !SkipNestedObjects)
					{
						if (CurrentPath.Length() > Table.GetRowPath().Length)
						{
							string objectPath = CurrentPath.ToString();
							Capture.Begin(objectPath);
							if (TrackTypes)
							{
								TypeMap.Add(objectPath, "object");
							}
						}
					}
					else
					{
						if (IsArray)
						{
							if (CurrentPath.Length() > Table.GetRowPath().Length)
							{
								string arrayPath = CurrentPath.ToString();
								Capture.Begin(arrayPath);
								if (TrackTypes)
								{
									TypeMap.Add(arrayPath, "array");
								}
								// With an index limit, IndexPath starts at the array's path, or is
								// extended by the holder's name if it already has content. It is
								// then used to emit elements one by one.
								if (HasIndexLimit())
								{
									if (IndexPath.Length() > 0)
									{
										IndexPath.Append(GetTokenName(TokenStack.Depth() - 2, null));
									}
									else
									{
										IndexPath.SetPath(arrayPath);
									}
								}
							}
						}
					}
				}
				else if (IndexPath.Length() > 0)
				{
					if (IsArray || IsObject)
					{
						// Walks down from the holder's level while PathHelper.IsArrayLevel accepts
						// it. The first level it rejects supplies the index that is checked
						// against the limit.
						int level = TokenStack.Depth() - 2;
						for (; PathHelper.IsArrayLevel(TokenStack, level); level--)
						{
						}
						if (IsWithinLimit(TokenStack.GetIndex(level)))
						{
							if (TokenStack.GetToken(level).Equals("["))
							{
								IndexPath.AppendIndex(TokenStack.GetIndex(level));
							}
							else
							{
								IndexPath.AppendWildcard();
							}
							// Nested containers within the first two capture levels start their
							// own capture under the indexed path. Arrays do so only when a limit
							// is set.
							if (Capture.GetDepth() < 2)
							{
								if (IsObject && !SkipNestedObjects)
								{
									string objectPath = IndexPath.ToString();
									Capture.Begin(objectPath);
									if (TrackTypes)
									{
										TypeMap.Add(objectPath, "object");
									}
								}
								else if (IsArray && HasIndexLimit())
								{
									string arrayPath = IndexPath.ToString();
									Capture.Begin(arrayPath);
									if (TrackTypes)
									{
										TypeMap.Add(arrayPath, "array");
									}
								}
							}
						}
						else
						{
							// Past the limit, IndexPath is cleared, so the following values of
							// this capture are no longer emitted by index.
							IndexPath.Clear();
						}
					}
					else
					{
						IndexPath.Append(token);
					}
				}
				if (!Capture.IsIdle())
				{
					if (IsArray)
					{
						Capture.AppendArray(GetTokenName(TokenStack.Depth() - 2, null));
					}
					else if (IsObject)
					{
						Capture.AppendObject(GetTokenName(TokenStack.Depth() - 2, null));
					}
				}
			}
			catch (Exception ex)
			{
				PendingError = ex;
			}
		}
		public override void ProcessValueEnd(string token)
		{
			try
			{
				string value = Unquote(token);
				bool isEmpty = StringUtilities.IsEmpty(value);
				if (!Capture.IsIdle())
				{
					if (value.Equals("]"))
					{
						Capture.EndArray();
						if (Capture.IsComplete())
						{
							EmitEntry(Capture.GetPath(), Capture.ToJson());
							Capture.Reset();
							InArray = false;
						}
					}
					else if (value.Equals("}"))
					{
						Capture.EndObject();
						if (Capture.IsComplete())
						{
							EmitEntry(Capture.GetPath(), Capture.ToJson());
							Capture.Reset();
						}
					}
					else
					{
						if (isEmpty || (TokenStack.GetValueType() != 0 && TokenStack.GetValueType() != 1))
						{
							// Shallow scalars are emitted under IndexPath. An empty value gets the
							// current element index appended for the emit and then removed again,
							// so IndexPath is left unchanged.
							if (Capture.GetDepth() < 2 && IndexPath.Length() > 0)
							{
								if (isEmpty)
								{
									int index = TokenStack.GetIndex(TokenStack.Depth() - 1);
									if (IsWithinLimit(index))
									{
										IndexPath.AppendIndex(index);
										EmitEntry(IndexPath.ToString(), CurrentValue);
										IndexPath.RemoveLast();
									}
								}
								else
								{
									EmitEntry(IndexPath.ToString(), CurrentValue);
								}
							}
							if (!Capture.IsComplete())
							{
								Capture.AddValue(value, KeyBuffer.ToString());
							}
						}
					}
				}
				else if (isEmpty)
				{
					// Outside a capture, a scalar ending at row-path depth is emitted with its
					// element index appended to CurrentPath. Example: limit 3 emits indexes 0, 1
					// and 2 and skips 3.
					if (CurrentPath.Length() == Table.GetRowPath().Length)
					{
						int index = TokenStack.GetIndex(TokenStack.Depth() - 1);
						if (IsWithinLimit(index))
						{
							CurrentPath.AppendIndex(index);
							EmitEntry(CurrentPath.ToString(), CurrentValue);
							CurrentPath.RemoveLast();
						}
					}
				}
				// A non-empty value drops the last segment of IndexPath.
				if (!isEmpty)
				{
					IndexPath.RemoveLast();
				}
				base.ProcessValueEnd(token);
				return;
			}
			catch (Exception ex)
			{
				PendingError = ex;
				return;
			}
			finally
			{
				KeyBuffer.SetLength(0);
			}
		}
		/// <summary>
		/// Does not call the base method. The value is stored as OuterValue when the path matches,
		/// and added to the table only when a row path exists and no capture is open.
		/// </summary>
		protected internal override void ProcessCollectionEnd(string token)
		{
			string path = CurrentPath.ToString();
			if (!OuterValueCaptured)
			{
				if (OuterValuePaths.GetCount() > 0)
				{
					if (PathUtil.Matches(OuterValuePaths, path))
					{
						OuterValue = CurrentValue;
					}
				}
			}
			if ((Table.HasRowPath()))
			{
				if (Capture.IsIdle())
				{
					Table.AddValue(path, CurrentValue);
				}
			}
		}

		/// <summary>
		/// Single point through which this handler writes entries, so a subclass can redirect them.
		/// </summary>
		protected internal virtual void EmitEntry(string path, string value)
		{
			Table.AddValue(path, value);
		}
		/// <summary>
		/// Zero means no index limit, and IsWithinLimit then rejects every index. A negative limit
		/// accepts every index.
		/// </summary>
		private bool HasIndexLimit()
		{
			return IndexLimit != 0;
		}
		private bool IsWithinLimit(int index)
		{
			return IndexLimit < 0 || index < IndexLimit;
		}
	}

	internal partial class BaseJsonHandler : JsonHandlerBase
	{
		/// <summary>
		/// Scans the map once. A key ending in "]" sets HasIndexedKeys, and a key with "[" after
		/// its first character sets HasArrayKeys. Example: "/a[0]" sets both, while a key starting
		/// with "[" does not set HasArrayKeys.
		/// </summary>
		public override void InitializeFlatten(JsonObject elementMap)
		{
			base.InitializeFlatten(elementMap);
			if (HasElementMap)
			{
				JsonIterator keys = ElementMap.GetKeys();
				while (keys.MoveNext())
				{
					string key = (string)keys.Current();
					if (!HasIndexedKeys)
					{
						if (key.EndsWith("]"))
						{
							HasIndexedKeys = true;
						}
					}
					if (!HasArrayKeys)
					{
						if (key.IndexOf('[') > 0)
						{
							HasArrayKeys = true;
						}
					}
				}
			}
		}
		/// <summary>
		/// Both path buffers get the same flag as the base handler.
		/// </summary>
		public override void OnBoolFlag(bool enabled)
		{
			base.OnBoolFlag(enabled);
			PathBuffer.SetFlag(enabled);
			AltPathBuffer.SetFlag(enabled);
		}
		public override void ProcessValueStart(string token)
		{
			if (PendingError != null)
			{
				return;
			}
			base.ProcessValueStart(token);
			token = Unquote(token);
			// AltPathBuffer is updated even when no row path exists. PathBuffer is only kept up to
			// date under a row path.
			if (TrackAltPath)
			{
				try
				{
					UpdateAltPathBuffer(token, IsArray, IsObject);
				}
				catch (Exception ex)
				{
					PendingError = ex;
					return;
				}
			}
			if (!Table.HasRowPath())
			{
				return;
			}
			try
			{
				UpdatePathBuffer(token, IsArray, IsObject);
				// An opening object triggers a counter flush so count columns are written before
				// the object's values.
				if (CountingEnabled && IsObject)
				{
					FlushPending();
				}
			}
			catch (Exception ex)
			{
				PendingError = ex;
			}
		}
		public override void ProcessValueEnd(string token)
		{
			if (PendingError != null)
			{
				return;
			}
			string value = Unquote(token);
			try
			{
				// A scalar ending at or above row-path depth resynchronises PathBuffer with
				// CurrentPath. A non-empty value drops the last segment from both buffers after
				// base handling.
				if (StringUtilities.IsEmpty(value) && PathBuffer.Length() <= Table.GetRowPath().Length)
				{
					UpdatePathBuffer(value, false, false);
				}
				base.ProcessValueEnd(token);
				if (!StringUtilities.IsEmpty(value))
				{
					PathBuffer.RemoveLast();
					if (TrackAltPath)
					{
						AltPathBuffer.RemoveLast();
					}
				}
			}
			catch (Exception ex)
			{
				PendingError = ex;
			}
		}
		protected internal override void ProcessCollectionEnd(string token)
		{
			// On a scalar end, keys with an explicit element index are matched by appending the
			// current index to each buffer.
			if (HasIndexedKeys)
			{
				if (StringUtilities.IsEmpty(token))
				{
					int depth = TokenStack.Depth() - 1;
					PathBuffer.AppendIndex(TokenStack.GetIndex(depth));
					string indexedPath = PathBuffer.ToString();
					PathBuffer.RemoveLast();
					if (ElementMap.ContainsKey((object)indexedPath))
					{
						Table.SetColumn(indexedPath, (string)ElementMap.Get(indexedPath), CurrentValue);
					}
					if (TrackAltPath)
					{
						AltPathBuffer.AppendIndex(TokenStack.GetIndex(depth));
						string altIndexedPath = AltPathBuffer.ToString();
						AltPathBuffer.RemoveLast();
						if (ElementMap.ContainsKey((object)altIndexedPath))
						{
							Table.SetColumn(altIndexedPath, (string)ElementMap.Get(altIndexedPath), CurrentValue);
						}
					}
				}
			}
			// A PathBuffer or AltPathBuffer match sets the column and returns, which skips the
			// unmapped handling. An indexed buffer whose length differs from CurrentPath's also
			// emits the entry.
			if (HasArrayKeys)
			{
				string path = PathBuffer.ToString();
				if (ElementMap.ContainsKey((object)path))
				{
					Table.SetColumn(path, (string)ElementMap.Get(path), CurrentValue);
					if (PathBuffer.HasIndex() && path.Length != CurrentPath.Length())
					{
						base.EmitEntry(token, true);
					}
					return;
				}
				if (TrackAltPath)
				{
					string altPath = AltPathBuffer.ToString();
					if (ElementMap.ContainsKey((object)altPath))
					{
						Table.SetColumn(altPath, (string)ElementMap.Get(altPath), CurrentValue);
						if (AltPathBuffer.HasIndex() && altPath.Length != CurrentPath.Length())
						{
							base.EmitEntry(token, true);
						}
						return;
					}
				}
			}
			// With IncludeUnmapped, values whose path is not a map key are added under PathBuffer.
			// Row paths listed in RowPaths are left to the base handler.
			if (IncludeUnmapped && Table.HasRowPath())
			{
				if (MultipleRowPaths && RowPaths.Contains((object)Table.GetRowPath()))
				{
					base.ProcessCollectionEnd(token);
					return;
				}
				string unmappedPath = PathBuffer.ToString();
				if (!HasElementMap || !ElementMap.ContainsKey((object)unmappedPath))
				{
					Table.AddValue(unmappedPath, CurrentValue);
				}
			}
			base.EmitEntry(token, true);
		}
		/// <summary>
		/// Emits one PropertyBag per table row through RowConsumer, or commits it directly when
		/// there is none. In count mode 2 with an OuterPrefix, rows lacking a key column value are
		/// withheld, and the last one is kept as the outer values.
		/// </summary>
		protected internal override void EmitRows()
		{
			bool emitted = false;
			ScratchBuffer outerValues = null;
			while (Table.NextRow())
			{
				PrepareRow();
				PropertyBag row = RowWriter.NewRow();
				row.SetComplete(true);
				row.SetValues(Table.GetValues());
				row.SetColumnIndex(Table.GetColumnIndex());
				if (CountMode == 2)
				{
					if (!StringUtilities.IsEmpty(OuterPrefix))
					{
						if (KeyColumn < 0 || StringUtilities.IsEmpty(row.GetValue(KeyColumn)))
						{
							outerValues = row.GetValues() as ScratchBuffer;
							continue;
						}
					}
				}
				emitted = true;
				if (RowConsumer == null)
				{
					RowWriter.CommitRow();
				}
				else
				{
					RowConsumer.Accept(RowWriter);
				}
			}
			// If no row was emitted, one row flagged "@isoutervalue" may be written. It reuses the
			// withheld values when available, and otherwise commits a fresh table row carrying the
			// flag.
			if (!emitted)
			{
				if (EmitOuterValue)
				{
					if (HasOuterValue)
					{
						PropertyBag outerRow = RowWriter.NewRow();
						outerRow.SetComplete(true);
						if (outerValues != null)
						{
							JsonObject columnIndex = Table.GetColumnIndex();
							// The flag column goes at the existing index or is appended at the
							// current count. Example: four columns without the flag give position
							// 4, and the values are padded with nulls to five entries before slot
							// 4 is set to "true".
							int position;
							if (columnIndex.ContainsKey((object)"@isoutervalue"))
							{
								position = (int)columnIndex.Get("@isoutervalue");
							}
							else
							{
								position = columnIndex.Count();
								columnIndex.Put("@isoutervalue", columnIndex.Count());
							}
							while (outerValues.Count() <= position)
							{
								outerValues.Add(null);
							}
							outerValues.Set(position, "true");
							outerRow.SetValues(outerValues);
						}
						else
						{
							Table.SetColumn("/json/@isoutervalue", "@isoutervalue", "true");
							Table.Commit();
							outerRow.SetValues(Table.GetValues());
						}
						outerRow.SetColumnIndex(Table.GetColumnIndex());
						if (RowConsumer == null)
						{
							RowWriter.CommitRow();
						}
						else
						{
							RowConsumer.Accept(RowWriter);
						}
					}
				}
			}
		}
		/// <summary>
		/// Below the row path, containers append their holder's index, or a wildcard when the
		/// holder is not "[", and scalars append the token. At or above it, only a nested array
		/// start appends a segment, and anything else resets the buffer to CurrentPath.
		/// </summary>
		private void UpdatePathBuffer(string token, bool isArray, bool isObject)
		{
			if (PathBuffer.Length() > Table.GetRowPath().Length)
			{
				if (isArray || isObject)
				{
					int level = TokenStack.Depth() - 2;
					if (TokenStack.GetToken(level).Equals("["))
					{
						PathBuffer.AppendIndex(TokenStack.GetIndex(level));
						return;
					}
					else
						PathBuffer.AppendWildcard();
					return;
				}
				PathBuffer.Append(token);
				return;
			}
			if (isArray)
			{
				if (PathHelper.IsNestedArrayStart(TokenStack, TokenStack.Depth() - 1))
				{
					int level = TokenStack.Depth() - 2;
					if (TokenStack.GetToken(level).Equals("["))
					{
						PathBuffer.AppendIndex(TokenStack.GetIndex(level));
						return;
					}
					else
						PathBuffer.AppendWildcard();
					return;
				}
			}
			PathBuffer.Clear();
			PathBuffer.SetPath(CurrentPath.ToString());
		}
		/// <summary>
		/// Unlike PathBuffer, the alternate buffer appends an index or wildcard segment at every
		/// depth and never resets to CurrentPath.
		/// </summary>
		private void UpdateAltPathBuffer(string token, bool isArray, bool isObject)
		{
			if (isArray)
			{
				if (PathHelper.IsNestedArrayStart(TokenStack, TokenStack.Depth() - 1))
				{
					int level = TokenStack.Depth() - 2;
					if (TokenStack.GetToken(level).Equals("["))
					{
						AltPathBuffer.AppendIndex(TokenStack.GetIndex(level));
						return;
					}
					else
						AltPathBuffer.AppendWildcard();
					return;
				}
			}
			if (isArray || isObject)
			{
				int level = TokenStack.Depth() - 2;
				if (TokenStack.GetToken(level).Equals("["))
				{
					AltPathBuffer.AppendIndex(TokenStack.GetIndex(level));
					return;
				}
				else
					AltPathBuffer.AppendWildcard();
				return;
			}
			AltPathBuffer.Append(token);
		}
		protected internal override void FlushPending()
		{
			FlushRow(false);
		}
		/// <summary>
		/// Counting only runs with a non-zero CountMode and only when PathBuffer sits exactly at
		/// row-path depth or the row path is one of the listed RowPaths.
		/// </summary>
		protected internal void FlushRow(bool closing)
		{
			if (!CountingEnabled || CountMode == 0)
			{
				return;
			}
			if (PathBuffer.Length() == Table.GetRowPath().Length || MultipleRowPaths && RowPaths.Contains(Table.GetRowPath()))
			{
				if (CountMode == 2)
				{
					// Mode 2 keeps two counters. Counts[0] rises at BaseLength and is written
					// under OuterPrefix plus CountSuffix. Counts[1] counts rows and is written
					// under CountSuffix. KeyColumn is taken from the first count column found in
					// the column index.
					PathUtil path = PathBuffer.Length() == 0 && MultipleRowPaths ? CurrentPath : PathBuffer;
					string text = path.ToString();
					int length = text.Length;
					if (length >= BaseLength)
					{
						if (length == BaseLength)
						{
							Counts[0]++;
							return;
						}
						else
						if (text.Length + (closing ? 2 : 0) == Table.GetRowPath().Length)
						{
							if (!StringUtilities.IsEmpty(OuterPrefix))
							{
								path.Append(OuterPrefix + CountSuffix);
								string outerPath = path.ToString();
								path.RemoveLast();
								if (ElementMap.ContainsKey((object)outerPath))
								{
									Table.SetColumn(outerPath, (string)ElementMap.Get(outerPath), StringUtilities.FromInt(Counts[0]));
								}
								else
								{
									Table.SetColumn(outerPath, OuterPrefix + CountSuffix, StringUtilities.FromInt(Counts[0]));
								}
							}
							Counts[1]++;
							path.Append(CountSuffix);
							string countPath = path.ToString();
							path.RemoveLast();
							if (ElementMap.ContainsKey((object)countPath))
							{
								string columnName = (string)ElementMap.Get(countPath);
								Table.SetColumn(countPath, columnName, StringUtilities.FromInt(Counts[1]));
								if (KeyColumn < 0 && Table.GetColumnIndex().ContainsKey((object)columnName))
								{
									KeyColumn = (int)Table.GetColumnIndex().Get(columnName);
									return;
								}
							}
							else
							{
								Table.SetColumn(countPath, CountSuffix, StringUtilities.FromInt(Counts[1]));
								if (KeyColumn < 0 && Table.GetColumnIndex().ContainsKey((object)CountSuffix))
								{
									KeyColumn = (int)Table.GetColumnIndex().Get(CountSuffix);
									return;
								}
							}
						}
						else
						{
							// Deeper paths count against their parent when the row path is a
							// prefix of it. The count column names are escaped for PathMode.
							string parent = PathUtil.GetParent(text, PathMode);
							if (PathUtil.IsPrefix(Table.GetRowPath(), parent))
							{
								if (!StringUtilities.IsEmpty(OuterPrefix))
								{
									string outerPath = Table.GetRowPath() + "/" + PathUtil.Escape(OuterPrefix + CountSuffix, PathMode);
									if (ElementMap.ContainsKey((object)outerPath))
									{
										Table.SetColumn(outerPath, (string)ElementMap.Get(outerPath), StringUtilities.FromInt(Counts[0]));
									}
									else
									{
										Table.SetColumn(outerPath, OuterPrefix + CountSuffix, StringUtilities.FromInt(Counts[0]));
									}
								}
								Counts[1]++;
								string countPath = parent + "/" + PathUtil.Escape(CountSuffix, PathMode);
								if (ElementMap.ContainsKey((object)countPath))
								{
									string columnName = (string)ElementMap.Get(countPath);
									Table.SetColumn(countPath, columnName, StringUtilities.FromInt(Counts[1]));
									if (KeyColumn < 0 && Table.GetColumnIndex().ContainsKey((object)columnName))
									{
										KeyColumn = (int)Table.GetColumnIndex().Get(columnName);
										return;
									}
								}
								else
								{
									Table.SetColumn(countPath, CountSuffix, StringUtilities.FromInt(Counts[1]));
									if (KeyColumn < 0 && Table.GetColumnIndex().ContainsKey((object)CountSuffix))
									{
										KeyColumn = (int)Table.GetColumnIndex().Get(CountSuffix);
										return;
									}
								}
							}
						}
					}
				}
				else if (CountMode == 1)
				{
					// Mode 1 gives each row path its own slot, growing the arrays when they are
					// full. A column name that clashes with an earlier slot's name is rebuilt with
					// NameBuilder's extra true argument.
					int slot;
					if (!CountIndexes.ContainsKey((object)Table.GetRowPath()))
					{
						slot = CountIndexes.Count();
						if (slot >= Counts.Length)
						{
							GrowCounts();
						}
						CountIndexes.Put(Table.GetRowPath(), slot);
						Counts[slot] = 0;
						CountColumns[slot] = NameBuilder.Build(Table.GetRowPath(), NameSeparator, MultipleRowPaths) + NameSeparator + CountSuffix;
						if (MultipleRowPaths)
						{
							for (int other = slot - 1; other >= 0; other--)
							{
								if (CountColumns[slot].Equals(CountColumns[other]))
								{
									CountColumns[slot] = NameBuilder.Build(Table.GetRowPath(), NameSeparator, MultipleRowPaths, true) + NameSeparator + CountSuffix;
									break;
								}
							}
						}
					}
					else
					{
						slot = CountIndexes.Get(Table.GetRowPath());
					}
					Counts[slot]++;
					string countPath;
					if (MultipleRowPaths && RowPaths.Contains(Table.GetRowPath()))
					{
						countPath = Table.GetRowPath() + "/" + CountSuffix;
					}
					else
					{
						PathBuffer.Append(CountSuffix);
						countPath = PathBuffer.ToString();
						PathBuffer.RemoveLast();
					}
					// A mapped column name takes precedence over the generated one.
					if (ElementMap.ContainsKey((object)countPath))
					{
						Table.SetColumn(countPath, (string)ElementMap.Get(countPath), StringUtilities.FromInt(Counts[slot]));
					}
					else
					{
						Table.SetColumn(countPath, CountColumns[slot], StringUtilities.FromInt(Counts[slot]));
					}
				}
			}
		}
		/// <summary>
		/// Doubles both arrays together and copies the slots in use. Example: four slots become
		/// eight.
		/// </summary>
		private void GrowCounts()
		{
			int size = Counts.Length * 2;
			int[] counts = new int[size];
			string[] columns = new string[size];
			for (int i = 0; i < CountIndexes.Count(); i++)
			{
				counts[i] = Counts[i];
				columns[i] = CountColumns[i];
			}
			Counts = counts;
			CountColumns = columns;
		}
	}

	internal class PropertyComparer : ComparerBase<PropertyBag>
	{
		/// <summary>
		/// Compares the values of Category, then Name, stopping at the first difference. A null bag
		/// gives 0. A ConnectorException from a lookup ends the comparison with the last result
		/// computed.
		/// </summary>
		public override int CompareProperties(PropertyBag first, PropertyBag second)
		{
			if (first != null)
			{
				if (second != null)
				{
					string[] keys = new string[]{"Category", "Name"};
					int result = 0;
					try
					{
						for (int i = 0; i < keys.Length; i++)
						{
							string left = first.GetValue(keys[i]);
							string right = second.GetValue(keys[i]);
							result = left.CompareTo(right);
							if (result != 0)
							{
								break;
							}
						}
					}
					catch (ConnectorException)
					{
					}
					return result;
				}
			}
			return 0;
		}
		/// <summary>
		/// A name lookup that throws ConnectorException yields an empty string instead.
		/// </summary>
		protected internal override string GetPropertyName(PropertyBag property)
		{
			try
			{
				return property.GetValue("Name");
			}
			catch (ConnectorException)
			{
			}
			return "";
		}
		protected internal override void ThrowInvalidIndex(int index)
		{
			throw new ConnectorException("SqlException", ErrorMessages.Format("Invalid porperty index [{0}].", new object[]{index}));
		}
		protected internal override void ThrowInvalidName(string name)
		{
			throw new ConnectorException("SqlException", ErrorMessages.Format("Invalid property name '{0}'.", new object[]{name}));
		}
		/// <summary>
		/// Sets the fixed list of property names that PropertyBag instances compared here are
		/// expected to use.
		/// </summary>
		static PropertyComparer()
		{
			PropertyNames = new string[]{"Name", "ShortDescription", "Type", "Values", "Default", "Category", "Required", "Value", "IsSessionProperty", "Sensitivity", "PropertyName", "Ordinal", "CatOrdinal", "Hierarchy", "alias", "display", "placeholder", "usercredential"};
		}
	}
}
