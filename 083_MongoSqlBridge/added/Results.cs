using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>The rows read from a reply.</summary>
	internal abstract class ReadRequest {
		private readonly ItemList<object[]> rows = new ItemList<object[]>();

		public void AddRow(object[] row) {
			rows.Add(row);
		}

		public void uY(object[] row) {
			AddRow(row);
		}

		public int GetCount() {
			return rows.Size();
		}

		public object[] GetRow(int index) {
			return rows.Get(index);
		}

		public void Clear() {
			rows.Clear();
		}
	}

	/// <summary>The rows of one batch.</summary>
	internal sealed class RowBuffer : ReadRequest {
	}

	/// <summary>
	/// A reader of reply bytes into rows: the bytes go to WriteData (wp, WriteBytes, as each reader names it),
	/// the rows to the request (r); the BSON reader's callbacks answer nothing unless a reader answers them.
	/// </summary>
	internal abstract class RowCursor2 {
		protected internal readonly CommandContext context;
		protected internal readonly ReadRequest r;

		protected RowCursor2(CommandContext context, ReadRequest request) {
			this.context = context;
			r = request;
		}

		protected internal CommandContext a {
			get { return context; }
		}

		public virtual void WriteData(byte[] data, int offset, int count) {
			wp(data, offset, count);
		}

		public virtual void wp(byte[] data, int offset, int count) {
			WriteBytes(data, offset, count);
		}

		public virtual void WriteBytes(byte[] data, int offset, int count) {
		}

		public void OnStringStart(string value) { }
		public void CaptureCursor(string name) { }
		public void OnIntAndString(int number, string value) { }
		public void OnStringAndInt(string value, int number) { }
		public void OnInt64(long value) { }
		public void OnInt32(int value) { }
		public void OnDecimal(decimal? value) { }
		public void OnDouble(double? value) { }
		public void OnBoolean(bool value) { }
		public void Li(string name) { }
		public void LN(string name) { }
		public void AC(int a, string b) { }
		public void AM(string a, int b) { }
		public void LC(long a) { }
		public void LM(int a) { }
		public void LZ(decimal? d) { }
		public void uR(double? d) { }
		public void uo(bool b) { }
		public void OnString(string value) { }
		public void FlushFields(string name) { }
		public void OnIntegerString(int value, string name) { }
		public void OnStringInteger(string name, int value) { }
		public void OnNullableDecimal(decimal? value) { }
		public void OnNullableDouble(double? value) { }
	}

	/// <summary>What a scan has seen; the scan keeps no state the part reads back.</summary>
	internal sealed class ScanState {
	}

	/// <summary>Each document of the reply as a row of the selector's values.</summary>
	internal sealed class SingleScanCursor : RowCursor2, DocumentListOptions {
		private readonly DocumentListReader reader;
		private readonly ColumnSelector selector;

		public SingleScanCursor(CommandContext context, ReadRequest request, ColumnSelector selector, ScanState state) : base(context, request) {
			this.selector = selector;
			reader = new DocumentListReader(this);
		}

		public override void WriteData(byte[] data, int offset, int count) {
			reader.Write(data, offset, count);
		}

		public new void CaptureCursor(string name) {
			if (name != null) {
				return;
			}
			ResponseElement document = reader.GetDocuments().Get(reader.GetDocuments().Size() - 1);
			object[] row = new object[selector.Path == null ? selector.Children.Size() : selector.Index + 1];
			RowHelpers.FillValue(row, document, selector, context.TypeDetectionScheme, context.FlattenArrays, context.FlattenObjects);
			r.AddRow(row);
			reader.GetDocuments().Remove(document);
		}
	}

	/// <summary>Each document of the reply as a row of one value: the document's JSON.</summary>
	internal sealed class DefaultCursor : RowCursor2, DocumentListOptions {
		private readonly DocumentListReader reader;

		public DefaultCursor(CommandContext context, ReadRequest request) : base(context, request) {
			reader = new DocumentListReader(this);
		}

		public override void WriteData(byte[] data, int offset, int count) {
			reader.Write(data, offset, count);
		}

		public new void CaptureCursor(string name) {
			if (name != null) {
				return;
			}
			ResponseElement document = reader.GetDocuments().Get(reader.GetDocuments().Size() - 1);
			r.AddRow(new object[] { RowHelpers.ToJson(document, null) });
			reader.GetDocuments().Remove(document);
		}
	}

	/// <summary>A source of rows.</summary>
	internal interface DocumentSource {
		bool MoveNext();
		object GetValue(int ordinal);
		int GetRowCount();
		void Close();
	}

	internal static class DocumentSourceExtensions {
		/// <summary>The count of rows of the first batch.</summary>
		public static int uo(this DocumentSource source) {
			return source.GetRowCount();
		}
	}

	/// <summary>
	/// Sends a query message and reads its reply into rows through the cursor the factory makes, asking for
	/// more batches while the server keeps the cursor.
	/// </summary>
	internal sealed class DocumentReader : DocumentSource {
		private readonly Connection connection;
		private readonly QueryMessage message;
		private readonly CursorFactory factory;
		private readonly RowBuffer rows = new RowBuffer();
		private bool sent;
		private long cursorId;
		private int position = -1;

		public DocumentReader(Connection connection, QueryMessage message, CursorFactory factory) : this(connection, message, factory, false) {
		}

		public DocumentReader(Connection connection, QueryMessage message, CursorFactory factory, bool streamDocuments) {
			this.connection = connection;
			this.message = message;
			this.factory = factory;
		}

		private void Read(ReplyStream stream) {
			ReplyHeader header = ReplyHeader.r(stream);
			RowCursor2 cursor = factory.Create(rows);
			byte[] buffer = new byte[4096];
			int count;
			while ((count = stream.Read(buffer)) != -1) {
				if (count > 0) {
					cursor.WriteData(buffer, 0, count);
				}
			}
			connection.x().m(header.I().O());
			cursorId = header.uV();
		}

		private void Send() {
			sent = true;
			CommandFactory commands = new CommandFactory(connection);
			ReplyStream stream = message.Writer != null
				? commands.SendBuilderCommand(message.DatabaseName, message.CollectionName, message.Skip, message.Limit, message.Writer)
				: commands.SendRawCommand(message.DatabaseName, message.CollectionName, message.Skip, message.Limit, message.Buffer, message.Body);
			Read(stream);
		}

		/// <summary>Moves to the first row; false when there is none.</summary>
		public bool uR() {
			return MoveNext();
		}

		public bool MoveNext() {
			if (!sent) {
				Send();
			}
			if (position + 1 < rows.GetCount()) {
				position++;
				return true;
			}
			if (cursorId == 0) {
				return false;
			}
			rows.Clear();
			position = -1;
			Read(new CommandFactory(connection).OpenCursorGetMore(message.DatabaseName, message.CollectionName, 0, cursorId, connection.n()));
			return MoveNext();
		}

		/// <summary>The value of the column of the row.</summary>
		public object uE(int ordinal) {
			object[] row = rows.GetRow(position);
			return ordinal < row.Length ? row[ordinal] : null;
		}

		public object GetValue(int ordinal) {
			return uE(ordinal);
		}

		public int GetRowCount() {
			if (!sent) {
				Send();
			}
			return rows.GetCount();
		}

		/// <summary>Lets go of the rows.</summary>
		public void uX() {
			Close();
		}

		public void Close() {
			rows.Clear();
		}
	}

	/// <summary>The elements of a list, one after another.</summary>
	internal sealed class RowCursor {
		private readonly ItemList<ResponseElement> items;
		private int position = -1;

		public RowCursor(ItemList<ResponseElement> items) {
			this.items = items;
		}

		/// <summary>Moves to the next element.</summary>
		public bool G() {
			if (position + 1 < items.Size()) {
				position++;
				return true;
			}
			return false;
		}

		/// <summary>The element.</summary>
		public ResponseElement c() {
			return items.Get(position);
		}
	}

	/// <summary>A source of documents to read columns from.</summary>
	internal abstract class RowSourceBase {
		/// <summary>Moves to the next document.</summary>
		internal bool Next() {
			if (this is SqlQueryCursor) {
				return ((SqlQueryCursor)this).Advance();
			}
			if (this is LazyRowSource) {
				return ((LazyRowSource)this).uE();
			}
			return ((PagedRowSource)this).uE();
		}

		/// <summary>The document.</summary>
		internal ResponseElement Current() {
			if (this is SqlQueryCursor) {
				return ((SqlQueryCursor)this).GetCurrentBatch();
			}
			if (this is LazyRowSource) {
				return ((LazyRowSource)this).uA();
			}
			return ((PagedRowSource)this).uA();
		}
	}

	/// <summary>A row of named text values.</summary>
	internal sealed class Document {
		private readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public void AY(string name, string value) {
			values[StringHelper.fr(name)] = value;
		}

		public string gE(string key) {
			string value;
			return values.TryGetValue(StringHelper.fr(key), out value) ? value : null;
		}
	}

	internal static class ColumnMetadataFactory {
		/// <summary>A new, empty row.</summary>
		public static Document y() {
			return new Document();
		}
	}

	/// <summary>Values converted to a column's data type (a System.Data.DbType code).</summary>
	internal sealed class ValueConverter {
		public static readonly ValueConverter c = new ValueConverter();

		/// <summary>The value as the data type.</summary>
		public object n(object value, int dataType, int size) {
			if (value == null) {
				return null;
			}
			try {
				switch ((DbType)dataType) {
				case DbType.Boolean:
					return value is bool ? value : (object)StringHelper.lr(Convert.ToString(value, CultureInfo.InvariantCulture), false);
				case DbType.Int16:
					return Convert.ToInt16(value, CultureInfo.InvariantCulture);
				case DbType.Int32:
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				case DbType.Int64:
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				case DbType.Double:
					return Convert.ToDouble(value, CultureInfo.InvariantCulture);
				case DbType.Single:
					return Convert.ToSingle(value, CultureInfo.InvariantCulture);
				case DbType.Decimal:
				case DbType.Currency:
					return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.DateTime2:
					return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
				case DbType.Binary:
					return value;
				case DbType.String:
				case DbType.AnsiString:
					return value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
				default:
					return value;
				}
			} catch (FormatException) {
				return value;
			} catch (InvalidCastException) {
				return value;
			}
		}
	}

	/// <summary>The rows of a source as a result set, each value as its column's type.</summary>
	internal class CursorResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly DocumentSource source;
		private int count;

		public CursorResultSet(ColumnInfo[] columns, DocumentSource source, int options, CommandContext context) {
			this.columns = columns;
			this.source = source;
		}

		public bool Previous() {
			return false;
		}

		public bool Next() {
			bool next = source != null && source.MoveNext();
			if (next) {
				count++;
			}
			return next;
		}

		public bool Absolute(int row) {
			return false;
		}

		public void Close() {
			if (source != null) {
				source.Close();
			}
		}

		public ColumnInfo[] GetMetadata() {
			return columns;
		}

		public object GetValue(int colIndex) {
			return GetValue(colIndex, columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) {
			return ValueConverter.c.n(source.GetValue(colIndex), dataType, columns[colIndex].GetColumnSize());
		}

		public int GetColumnCount() {
			return columns.Length;
		}

		public int GetRowsAffected() {
			return count;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}

	/// <summary>The rows a document reader reads, as a result set.</summary>
	internal sealed class DocumentResultSet : CursorResultSet {
		public DocumentResultSet(ColumnInfo[] columns, DocumentSource source, CommandContext context) : base(columns, source, 0, context) {
		}
	}

	/// <summary>The rows a document reader reads, as a result set.</summary>
	internal sealed class ResultSetWrapper : CursorResultSet {
		public ResultSetWrapper(ColumnInfo[] columns, DocumentReader reader, CommandContext context) : base(columns, reader, 0, context) {
		}
	}

	/// <summary>A result with the columns and no rows.</summary>
	internal sealed class EmptyResultSet : CursorResultSet {
		public EmptyResultSet() : this(new ColumnInfo[0]) {
		}

		public EmptyResultSet(ColumnInfo[] columns) : base(columns, null, 0, null) {
		}
	}

	/// <summary>The columns of a statement, by name, from a result.</summary>
	internal sealed class ProjectedResultSet : IResultSet {
		private readonly IResultSet inner;
		private readonly ColumnInfo[] columns;
		private readonly int[] ordinals;

		public ProjectedResultSet(IResultSet inner, SqlCollection<SqlColumn> selected) {
			this.inner = inner;
			ColumnInfo[] all = inner.GetMetadata();
			List<ColumnInfo> picked = new List<ColumnInfo>();
			List<int> at = new List<int>();
			foreach (SqlColumn column in selected) {
				for (int i = 0; i < all.Length; i++) {
					if (column is SqlWildcardColumn || StringHelper.lH(all[i].GetColumnName(), column.GetColumnName())) {
						picked.Add(all[i]);
						at.Add(i);
						if (!(column is SqlWildcardColumn)) {
							break;
						}
					}
				}
			}
			columns = picked.ToArray();
			ordinals = at.ToArray();
		}

		public bool Previous() {
			return inner.Previous();
		}

		public bool Next() {
			return inner.Next();
		}

		public bool Absolute(int row) {
			return inner.Absolute(row);
		}

		public void Close() {
			inner.Close();
		}

		public ColumnInfo[] GetMetadata() {
			return columns;
		}

		public object GetValue(int colIndex) {
			return inner.GetValue(ordinals[colIndex]);
		}

		public object GetValue(int colIndex, int dataType) {
			return inner.GetValue(ordinals[colIndex], dataType);
		}

		public int GetColumnCount() {
			return columns.Length;
		}

		public int GetRowsAffected() {
			return inner.GetRowsAffected();
		}

		public void AddNextPageWatcher(INextPageWatcher watcher) {
			inner.AddNextPageWatcher(watcher);
		}
	}
}
