/*
 * Receives the raw bytes of a cursor reply, keeps the parsed documents and turns the cursor's
 * firstBatch or nextBatch into rows for a ReadRequest. WriteData feeds bytes to a
 * DocumentListReader that takes this object as its options. CaptureCursor(null) records the last
 * parsed document as the cursor reply; GetCursorId, GetNamespace and ProcessDocuments read that
 * document, so it must be captured first. ProcessDocuments projects each batch document into one
 * row or, given an array path, expands its arrays into one row per element with synthetic counter
 * columns. The Set methods carry the counters into a new sink.
 */
namespace MongoSqlBridge
{
	using System;

	internal class CursorBatchSink : RowCursor2, DocumentListOptions
	{
		private static ColumnSelector firstBatchSelector;
		private static ColumnSelector nextBatchSelector;
		/// <summary>
		/// Fixed order: 0 ok, 1 code, 2 errmsg, 3 cursor.ns, 4 cursor.id, 5 $err; the methods below
		/// index into it by these positions.
		/// </summary>
		private static ColumnSelector[] replySelectors;
		private readonly DocumentListReader documentReader;
		/// <summary>
		/// Null until CaptureCursor is called with a null name; the accessors assert that it is
		/// set.
		/// </summary>
		private ResponseElement cursorDocument;
		/// <summary>
		/// Counts elements within one document's array; created only in ProcessDocuments and reset
		/// to 0 for each document.
		/// </summary>
		private ResponseElement arrayIndexElement = null;
		/// <summary>
		/// Counter named by ParentIndexColumn, raised once per expanded top-level array; it lives
		/// across documents and, through SetCursorState, across batches.
		/// </summary>
		private ResponseElement cursorStateElement = null;
		/// <summary>
		/// Counter named by RowIndexColumn, raised once per emitted element; SetPostBatch carries
		/// it across batches.
		/// </summary>
		private ResponseElement postBatchElement = null;
		public CursorBatchSink(CommandContext settings) : base(settings, null)
		{
			documentReader = new DocumentListReader((DocumentListOptions)this);
			// When index columns are disabled, both counters stay null and ExpandArray skips them.
			if (!context.DisableIndexColumns && cursorStateElement == null)
			{
				cursorStateElement = new ResponseElement();
				// Type 16 is BSON int32, so each counter holds an int that starts at 0.
				cursorStateElement.Type = 16;
				cursorStateElement.Name = context.ParentIndexColumn;
				cursorStateElement.Value = 0;
			}
			if (!context.DisableIndexColumns && postBatchElement == null)
			{
				postBatchElement = new ResponseElement();
				postBatchElement.Type = 16;
				postBatchElement.Name = context.RowIndexColumn;
				postBatchElement.Value = 0;
			}
		}
		public void SetPostBatch(ResponseElement element)
		{
			postBatchElement = element;
		}
		public ResponseElement GetPostBatch()
		{
			ResponseElement element = postBatchElement;
			return element;
		}
		public void SetCursorState(ResponseElement element)
		{
			cursorStateElement = element;
		}
		public ResponseElement GetCursorState()
		{
			ResponseElement element = cursorStateElement;
			return element;
		}
		public long GetCursorId()
		{
			ColumnBinder.AssertNotNull<ResponseElement>(cursorDocument, "cursor");
			// The id must be present and hold a boxed long for this unboxing cast; CursorReader
			// treats 0 as no more batches.
			long cursorId = (long)ColumnBinder.AssertNotNull<ResponseElement>(RowHelpers.Find(cursorDocument, replySelectors[4]), "cursor.id").Value;
			return cursorId;
		}
		public string GetNamespace()
		{
			ColumnBinder.AssertNotNull<ResponseElement>(cursorDocument, "cursor");
			string ns = (string)ColumnBinder.AssertNotNull<ResponseElement>(RowHelpers.Find(cursorDocument, replySelectors[3]), "cursor.ns").Value;
			return ns;
		}
		private void CheckOk(ResponseElement document)
		{
			ResponseElement ok = ColumnBinder.AssertNotNull<ResponseElement>(RowHelpers.Find(document, replySelectors[0]), "cursor.ok");
			object code;
			ResponseElement message;
			string text;
			object[] args;
			try
			{
				object value = ok.Value;
				string name = "cursor.ok";
				args = new object[2];
				args[0] = 1;
				args[1] = 1d;
				ColumnBinder.AssertOneOf<object>(value, name, args);
			}
			catch (ArgumentException)
			{
				// code is required; the message text comes from errmsg, else from $err, else is
				// empty.
				code = ColumnBinder.AssertNotNull<object>(RowHelpers.Find(document, replySelectors[1]).Value, "cursor.code");
				message = RowHelpers.Find(document, replySelectors[2]);
				if (message == null)
				{
					message = RowHelpers.Find(document, replySelectors[5]);
				}
				text = message != null ? (string)message.Value : "";
				string format = "Error code: [{0}] - \"{1}\".";
				args = new object[2];
				args[0] = code;
				args[1] = text;
				throw ExceptionFactory.Create((string)null, format, args);
			}
		}
		public override void WriteData(byte[] data, int offset, int count)
		{
			documentReader.Write(data, offset, count);
		}
		public void OnStringStart(string value)
		{
		}
		public void CaptureCursor(string name)
		{
			// Only a null name records a document; other names are ignored.
			if (name == null)
			{
				int count = documentReader.GetDocuments().Size();
				// Takes the most recently parsed document, so when there are several, the last one
				// wins.
				ResponseElement document = documentReader.GetDocuments().Get(count - 1);
				cursorDocument = document;
			}
		}
		public void ProcessBatches(ColumnSelector[] columns, ReadRequest rows)
		{
			ProcessDocuments(null, null, columns, rows);
		}
		public void ProcessDocuments(ColumnSelector[] parentColumns, ColumnSelector arrayPath, ColumnSelector[] columns, ReadRequest rows)
		{
			CheckOk(cursorDocument);
			// An initial reply carries firstBatch and a getMore reply nextBatch; one of them must
			// be present.
			ResponseElement batch = RowHelpers.Find(cursorDocument, firstBatchSelector);
			if (batch == null)
			{
				batch = RowHelpers.Find(cursorDocument, nextBatchSelector);
			}
			ColumnBinder.AssertNotNull<ResponseElement>(batch, "cursor.nextBatch");
			// The array index counter is created only when columns are given and the first column
			// is not $ROOT.
			if (!(columns == null || columns.Length <= 0 || "$ROOT".Equals(columns[0].Path)))
			{
				arrayIndexElement = new ResponseElement();
				arrayIndexElement.Type = 16;
				arrayIndexElement.Name = context.ArrayIndexColumn;
				arrayIndexElement.Value = 0;
			}
			for (int index = 0; index < batch.ChildCount(); index++)
			{
				ResponseElement document = batch.GetChild(index);
				if (arrayPath == null)
				{
					ProcessBatch(document, index, rows, columns);
				}
				else
				{
					ColumnBinder.AssertNotNull<ColumnSelector>(arrayPath, "arrayPath");
					if (arrayIndexElement != null)
					{
						// Each document restarts element numbering, so for {tags: ["a","b"]} the
						// two rows get array index 1 and 2.
						arrayIndexElement.Value = 0;
					}
					this.ProcessNestedBatches(document, index, rows, arrayPath, parentColumns, columns);
				}
			}
		}
		public virtual void ProcessBatch(ResponseElement document, int index, ReadRequest rows, ColumnSelector[] columns)
		{
			// One row per document with one slot per column; FillValue places each value.
			object[] row = new object[columns.Length];
			for (int column = 0; column < columns.Length; column++)
			{
				RowHelpers.FillValue(row, document, columns[column], context.TypeDetectionScheme, context.FlattenArrays, context.FlattenObjects);
			}
			rows.AddRow(row);
		}
		public void ProcessNestedBatches(ResponseElement document, int index, ReadRequest rows, ColumnSelector arrayPath, ColumnSelector[] parentColumns, ColumnSelector[] columns)
		{
			// Sized for parent and element columns; the parent values are filled once and this
			// prefix is copied into every element row.
			object[] row = new object[parentColumns.Length + columns.Length];
			foreach (ColumnSelector column in parentColumns)
			{
				RowHelpers.FillValue(row, document, column, context.TypeDetectionScheme, context.FlattenArrays, context.FlattenObjects);
			}
			for (int child = 0; child < document.ChildCount(); child++)
			{
				ResponseElement element = document.GetChild(child);
				// Only the first child selector of the array path is followed.
				ExpandArray(element, index, rows, arrayPath.Children.Get(0), columns, row);
			}
		}
		private void ExpandArray(ResponseElement element, int index, ReadRequest rows, ColumnSelector path, ColumnSelector[] columns, object[] parentRow)
		{
			// Descends only into the element named by the path step or into items of an array,
			// whose names are their indexes.
			if (!(path.Path.Equals(element.Name) || element.Parent != null && element.Parent.Type == 4))
			{
				return;
			}
			if (path.IsTerminal)
			{
				ResponseElement array = element;
				// Arrays nested in an array do not raise the parent counter, so only the top array
				// of each match is counted.
				if (!(cursorStateElement == null || element.Parent != null && element.Parent.Type == 4))
				{
					cursorStateElement.Value = (int)cursorStateElement.Value + 1;
				}
				for (int position = 0; position < array.ChildCount(); position++)
				{
					ResponseElement item = array.GetChild(position);
					// Arrays inside the array recurse with the same path, so their elements join
					// the same run of rows.
					if (item.Type == 4)
					{
						ExpandArray(item, position, rows, path, columns, parentRow);
					}
					else
					{
						object[] row = new object[parentRow.Length];
						ArrayUtil.Copy(parentRow, 0, row, 0, parentRow.Length);
						if (arrayIndexElement != null)
						{
							arrayIndexElement.Value = (int)arrayIndexElement.Value + 1;
							// The same counter objects are attached to each item, so FillValue
							// reads their current values as if they were fields of that item.
							item.AddChild(arrayIndexElement);
						}
						if (cursorStateElement != null)
						{
							item.AddChild(cursorStateElement);
						}
						if (postBatchElement != null)
						{
							postBatchElement.Value = (int)postBatchElement.Value + 1;
							item.AddChild(postBatchElement);
						}
						// A type 3 document is projected by path. A scalar gives its own value to
						// every column except the counter columns, which are matched on each
						// column's first child selector.
						if (item.Type == 3)
						{
							for (int column = 0; column < columns.Length; column++)
							{
								RowHelpers.FillValue(row, item, columns[column], context.TypeDetectionScheme, context.FlattenArrays, context.FlattenObjects);
							}
						}
						else
						{
							foreach (ColumnSelector column in columns)
							{
								ColumnSelector leaf = column.Children.Get(0);
								if (leaf.Path.Equals(context.ArrayIndexColumn))
								{
									row[column.Index] = arrayIndexElement.Value;
								}
								else if (leaf.Path.Equals(context.ParentIndexColumn))
								{
									row[column.Index] = cursorStateElement.Value;
								}
								else if (leaf.Path.Equals(context.RowIndexColumn))
								{
									row[column.Index] = postBatchElement.Value;
								}
								else
								{
									row[column.Index] = item.Value;
								}
							}
						}
						rows.AddRow(row);
					}
				}
			}
			else
			{
				// Not yet at the array: follow the next path step through a document's fields or
				// through the fields of each array item.
				ColumnSelector childPath = path.Children.Get(0);
				if (element.Type == 3)
				{
					for (int child = 0; child < element.ChildCount(); child++)
					{
						ExpandArray(element.GetChild(child), index, rows, childPath, columns, parentRow);
					}
				}
				else if (element.Type == 4)
				{
					for (int child = 0; child < element.ChildCount(); child++)
					{
						ResponseElement item = element.GetChild(child);
						for (int nested = 0; nested < item.ChildCount(); nested++)
						{
							ExpandArray(item.GetChild(nested), index, rows, childPath, columns, parentRow);
						}
					}
				}
			}
		}
		public void OnIntAndString(int number, string value)
		{
		}
		public void OnStringAndInt(string value, int number)
		{
		}
		public void OnInt64(long value)
		{
		}
		public void OnInt32(int value)
		{
		}
		public void OnDecimal(decimal? value)
		{
		}
		public void OnDouble(double? value)
		{
		}
		public void OnBoolean(bool value)
		{
		}
		static CursorBatchSink()
		{
			firstBatchSelector = ColumnSelector.Create(ColumnInfoProviderBase.FirstBatchField, ColumnInfoProviderBase.FirstBatchField);
			nextBatchSelector = ColumnSelector.Create(ColumnInfoProviderBase.NextBatchField, ColumnInfoProviderBase.NextBatchField);
			string[] paths = new string[6];
			paths[0] = "ok";
			paths[1] = "code";
			paths[2] = "errmsg";
			paths[3] = "cursor.ns";
			paths[4] = "cursor.id";
			paths[5] = "$err";
			string[] aliases = new string[6];
			aliases[0] = "ok";
			aliases[1] = "code";
			aliases[2] = "errmsg";
			aliases[3] = "cursor.ns";
			aliases[4] = "cursor.id";
			aliases[5] = "$err";
			replySelectors = ColumnSelector.CreateMany(paths, aliases);
		}
	}
}
