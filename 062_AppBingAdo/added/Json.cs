namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;

	using Newtonsoft.Json;

	/// <summary>The start of an element of an answer: a property, an item of an array (named as its array) or the root ("json").</summary>
	internal interface IPathHandler {
		void OnStart(string name);
	}

	/// <summary>The end of an element of an answer, with its value (null for an object or a JSON null).</summary>
	internal interface IJsonEventHandler {
		void OnValue(string value);
	}

	/// <summary>Takes the rows of a reader: CheckLimit for each row (the row is the context's current item), OnBatchLoaded for all rows of a reader that does not stream.</summary>
	internal interface IRowHandler {
		void CheckLimit(ScriptContext context);

		void OnBatchLoaded(TypedList<PropStore> rows);
	}

	/// <summary>What a reader has read: RowCount gives its rows so far.</summary>
	internal sealed class ParserStats {
		internal long Rows;

		public long RowCount() {
			return Rows;
		}
	}

	/// <summary>
	/// Reads a JSON answer as rows. The answer is seen as elements: the root is "json", a property is an element of its
	/// name and each item of an array an element of the array's name, so "/json/value" is each item of the root's
	/// "value" array. An element at one of the row paths (Initialize) is a row: its values are the row's columns, by
	/// their paths below it ("name", "image/thumbnail/contentUrl"; a column with several values holds them all,
	/// joined by ","). The values at the total paths (Initialize) and aggregate paths (SetAggregates) are kept under
	/// their names and, when asked, put into each row after them. Each row becomes the context's current item and goes
	/// to the row listener (CheckLimit), or, when not streaming, all go to OnBatchLoaded at the end; the rows of a reader
	/// share one attribute map. rowBuffer holds the text of the value being read (a stored value clears it). The text is
	/// fed in parts (Feed) and read at Finish; an empty answer gives no rows unless the reader is strict.
	/// </summary>
	internal class JsonResultsParser : IJsonEventHandler, IPathHandler {
		protected internal readonly ScriptContext context;
		protected internal StringBuilder currentPath = new StringBuilder();
		protected internal MessageList currentRow = new MessageList();
		protected internal ItemMap columnIndexes = new ItemMap();
		protected internal TextBuilder rowBuffer = new TextBuilder();
		protected internal bool rowReady;

		private readonly ParserStats stats = new ParserStats();
		private readonly StringBuilder text = new StringBuilder();
		private readonly Stack<int> pathLengths = new Stack<int>();
		private readonly ItemMap values = new ItemMap();
		private readonly ItemMap attributes = new ItemMap();
		private readonly TypedList<PropStore> batch = new TypedList<PropStore>();
		private ItemMap totals = new ItemMap();
		private ItemMap aggregates = new ItemMap();
		private TypedList<string> rowPaths = new TypedList<string>();
		private bool valuesInRows;
		private bool streaming;
		private bool strict;
		private string format = "json";
		private string contentType;
		private IRowHandler rowListener;
		private string rowPath;

		public JsonResultsParser(ScriptContext context) {
			this.context = context;
		}

		public void SetStreaming(bool value) {
			streaming = value;
		}

		public void SetStrict(bool value) {
			strict = value;
		}

		public void SetRowListener(IRowHandler listener) {
			rowListener = listener;
		}

		/// <summary>Whether rows carry their raw text: they never do here (the part asks for none).</summary>
		public void SetIncludeRaw(bool value) {
		}

		public void SetFormat(string value) {
			format = value;
		}

		/// <summary>The answer's content type (kept; the answer is read in the format SetFormat gives).</summary>
		public void SetContentType(string value) {
			contentType = value;
		}

		/// <summary>Values kept under a name: path to name (any case).</summary>
		public void SetAggregates(ItemMap paths) {
			aggregates = paths;
		}

		/// <summary>The totals (path to name), the row paths, and whether the kept values go into each row.</summary>
		public void Initialize(ItemMap totalPaths, TypedList<string> paths, bool putValuesInRows) {
			totals = totalPaths;
			rowPaths = paths;
			valuesInRows = putValuesInRows;
		}

		public ParserStats GetStats() {
			return stats;
		}

		public void Feed(string part) {
			text.Append(part);
		}

		public void Finish() {
			if (!KeywordParser.EqualsIgnoreCase(format, "json")) {
				throw new MirorelException("", "Answers in the format " + format + " are not read.");
			}
			string json = text.ToString();
			text.Length = 0;
			if (json.Trim().Length == 0) {
				if (strict) {
					throw new MirorelException("", "The answer is empty.");
				}
				return;
			}
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				reader.Read();
				ReadElement(reader, "json");
			}
			if (!streaming && rowListener != null) {
				rowListener.OnBatchLoaded(batch);
			}
		}

		private void ReadElement(JsonTextReader reader, string name) {
			switch (reader.TokenType) {
				case JsonToken.StartObject:
					((IPathHandler)this).OnStart(name);
					while (reader.Read() && reader.TokenType == JsonToken.PropertyName) {
						string property = (string)reader.Value;
						reader.Read();
						ReadElement(reader, property);
					}
					((IJsonEventHandler)this).OnValue(null);
					break;
				case JsonToken.StartArray:
					while (reader.Read() && reader.TokenType != JsonToken.EndArray) {
						ReadElement(reader, name);
					}
					break;
				default:
					((IPathHandler)this).OnStart(name);
					string value = reader.Value == null ? null
						: reader.Value is bool ? ((bool)reader.Value ? "true" : "false")
						: Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
					rowBuffer.jH(value ?? "");
					((IJsonEventHandler)this).OnValue(value);
					break;
			}
		}

		public void OnStart(string name) {
			pathLengths.Push(currentPath.Length);
			currentPath.Append('/').Append(name);
			if (rowPath == null && rowPaths.Contains(currentPath.ToString())) {
				rowPath = currentPath.ToString();
				currentRow = new MessageList();
				rowReady = false;
			}
		}

		public void OnValue(string value) {
			string path = currentPath.ToString();
			if (value != null) {
				object name = totals.Get(path) ?? aggregates.Get(path);
				if (name != null) {
					values.Put((string)name, value);
				}
				if (rowPath != null && path.StartsWith(rowPath + "/", StringComparison.Ordinal)) {
					AddCell(path.Substring(rowPath.Length + 1), value);
				}
			}
			if (path == rowPath) {
				if (rowReady) {
					EmitRow();
				}
				rowPath = null;
			}
			rowBuffer.SetLength(0);
			currentPath.Length = pathLengths.Pop();
		}

		/// <summary>Puts a value into the current row's column (a second value makes the cell a list).</summary>
		private void AddCell(string column, string value) {
			object existing = columnIndexes.Get(column);
			int index;
			if (existing == null) {
				index = columnIndexes.Count;
				columnIndexes.Set(column, index);
			} else {
				index = (int)existing;
			}
			currentRow.EnsureSize(index + 1);
			object cell = currentRow.Get(index);
			if (cell is MessageList) {
				((MessageList)cell).Add(value);
			} else if (cell != null) {
				MessageList list = new MessageList();
				list.Add(cell);
				list.Add(value);
				currentRow.Set(list, index);
			} else {
				currentRow.Set(value, index);
			}
			rowBuffer.SetLength(0);
			rowReady = true;
		}

		private void EmitRow() {
			stats.Rows++;
			context.StartItem(new PropStore(attributes));
			PropStore item = context.CurrentItem();
			foreach (KeyValuePair<string, object> column in columnIndexes) {
				int index = (int)column.Value;
				object cell = index < currentRow.Count() ? currentRow.Get(index) : null;
				if (cell is MessageList) {
					List<string> parts = new List<string>();
					foreach (object part in (MessageList)cell) {
						parts.Add(Convert.ToString(part, CultureInfo.InvariantCulture));
					}
					item.Set(column.Key, string.Join(",", parts.ToArray()));
				} else if (cell != null) {
					item.Set(column.Key, (string)cell);
				}
			}
			if (valuesInRows) {
				foreach (KeyValuePair<string, object> value in values) {
					item.Set(value.Key, (string)value.Value);
				}
			}
			currentRow = new MessageList();
			rowReady = false;
			if (!streaming) {
				batch.Add(item);
			} else if (rowListener != null) {
				rowListener.CheckLimit(context);
			} else {
				context.Advance();
			}
		}
	}
}
