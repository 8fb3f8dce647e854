/*
 * Reads a delimited or fixed-width text file, fetched directly or taken from an archive, and
 * pushes one output item per accepted record to the MIRORELContext. Exec takes the connection from
 * the context and hands control to Yn, which runs Initialize, then X to fetch and feed the data,
 * then PushEmptyRow. The parser calls back AA with each cell value and IY when a record ends. IY
 * skips lines, applies the limit, builds the column map from the first surviving line and pushes
 * rows. Errors raised during parsing are kept in dbl and rethrown only after the whole input has
 * been read.
 */
using System;
using MelmeTro;
using EvdeFen.Sql;

namespace dwo220E
{
	internal class DelimitedFileReader : MelmeTro.MIRORELOperation, IParserCallbacks, SP, FTg, yE
	{
		protected internal MelmeTro.MIRORELContext dbk;
		protected internal rg n;
		protected internal ITextParser s;
		/// <summary>
		/// Set by N once input is finished, and by IY when the row limit is passed.
		/// </summary>
		protected internal bool h;
		/// <summary>
		/// Holds the last exception caught in IY; Yn rethrows it with code 300 after parsing ends.
		/// </summary>
		protected internal System.Exception dbl;
		protected internal FileFormatSettings x;
		private TextRow row;
		/// <summary>
		/// Maps each column name to its slot in the pushed row; it is also handed to the output
		/// item as its key index.
		/// </summary>
		private EnO columnIndexes;
		/// <summary>
		/// True until ReadHeader has handled the first line that survives the skipTop and blank-row
		/// checks.
		/// </summary>
		private bool atHeader;
		/// <summary>
		/// Indexed by column position; its length is the number of "colname" inputs, so schema
		/// columns beyond that count are never flagged.
		/// </summary>
		private bool[] numericColumns;
		private CharsetDecoder decoder;
		private string defaultCharset;
		private bool rowHasValues;
		private FileStore transport;
		private int loggedBytes = 0;
		private int cellIndex = 0;
		private int rowCount = 0;
		private int pushedCount = 0;
		private int lineCount = 0;
		private string[] inputColumnNames = null;
		/// <summary>
		/// The slots at 30, 31 and 33 stay -1 until the matching extra column is added to
		/// columnIndexes.
		/// </summary>
		private int rowsNextIndex = -1;
		private int rowNumberIndex = -1;
		/// <summary>
		/// Set when HDR is on but column names come from elsewhere, so the next record reaching IY
		/// is the header line and gets dropped.
		/// </summary>
		private bool skipNextRow = false;
		private int resourceUriIndex = -1;
		/// <summary>
		/// Cell count of the header line; with IgnoreIncompleteRows only records with exactly this
		/// many cells are pushed.
		/// </summary>
		private int headerColumnCount = -1;
		private int cellsInRow = 0;
		private bool firstChunk = true;

		public void Exec(MelmeTro.MIRORELContext context)
		{
			dbk = context;
			n = (rg)dbk.GetObject("connection");
			try
			{
				new OVw(n, this).Yn();
			}
			catch (MelmeTro.MIRORELException ex)
			{
				// Errors already of the context's exception type pass through unchanged; any other
				// exception is wrapped with code 500.
				throw ex;
			}
			catch (System.Exception ex)
			{
				throw new MelmeTro.MIRORELException("500", Vn.yI(ex));
			}
		}

		public void Yn()
		{
			Initialize();
			X();
			PushEmptyRow();
			// Done after PushEmptyRow so that a parse failure still lets the whole input be read
			// first.
			if (dbl != null)
			{
				throw new MelmeTro.MIRORELException("300", Vn.yI(dbl));
			}
		}

		public Ogr<MelmeTro.MIRORELItem> Yr()
		{
			return null;
		}

		protected internal void X()
		{
			bool isArchive = ArchiveKinds.b(x.l) != 0;
			bool isTempFile = false;
			string path = x.l;
			ByteWriter stream = null;
			FileSystemRequest request = new FileSystemRequest(dbk, dbk.GetInputItem());
			// For an archive, the bytes may be written to a local file first so that the extractor
			// can read them from that path.
			if (isArchive)
			{
				if (FuF.R(request.W()))
				{
					isTempFile = true;
					path = Vn.U() + Vn.y(x.l);
					stream = new LocalFileWriter(path, false);
					request.G(stream);
				}
			}
			else
			{
				request.C(s);
			}
			transport = FileStoreFactory.o().a(request);
			FileEntry target = new FileEntry(request.W(), request.C());
			// The stream and the transport are closed in finally, so a failed transfer still
			// releases both. Errors from closing the local stream are swallowed.
			try
			{
				transport.qt(target);
			}
			finally
			{
				if (stream != null)
				{
					try
					{
						stream.cx();
					}
					catch (System.Exception)
					{
					}
				}
				transport.cx();
			}
			if (isArchive)
			{
				try
				{
					// The extractor gets this instance as its callback, so each entry's bytes
					// arrive in MO. The IncludeFiles list and a comma are also passed in.
					ArchiveExtractor extractor = new ArchiveExtractor((Egr)Vn.E(dbk, path), this, ArchiveKinds.b(path), Vn.EI(x.S, ","));
					extractor.P();
				}
				finally
				{
					// Cleanup of the temporary copy sits in finally so that it also runs when
					// extraction throws.
					if (isTempFile)
					{
						Vn.dK(path);
					}
				}
			}
			N();
		}

		/// <summary>
		/// Called at the end of X, from F, and before each new archive entry in MO. It flushes the
		/// decoder and then the parser, ignoring their errors.
		/// </summary>
		protected internal virtual void N()
		{
			if (s != null)
			{
				try
				{
					FlushDecoder();
					s.g();
				}
				catch (System.Exception)
				{
				}
			}
			h = true;
		}

		/// <summary>
		/// Three separate settings can make a cell null: PushEmptyValuesAsNull for empty text,
		/// PushNullTextAsNull for text matching "null", and otherwise the comma-separated
		/// NullValues list.
		/// </summary>
		public void AA(string value)
		{
			cellsInRow++;
			rowHasValues = true;
			bool isNull;
			if (x.dbe && value.Length == 0)
			{
				isNull = true;
			}
			else if (x.dbf && Vn.OQ(value, "null"))
			{
				isNull = true;
			}
			else
			{
				isNull = !Vn.cm(x.dbg) && Vn.OL(Vn.EI(x.dbg, ","), value);
			}
			if (atHeader)
			{
				// Header cells turn into null only when HDR is off. With HDR on, a header name
				// that matches a null rule is kept as text.
				if (!x.f && isNull)
				{
					value = null;
				}
				row.Add(value);
			}
			else
			{
				if (isNull)
				{
					value = null;
				}
				// Data cells fill fixed slots in order; cells past the row's width are dropped
				// without error.
				if (cellIndex < row.C())
				{
					row.xA(CleanNumeric(value), cellIndex);
					cellIndex++;
				}
			}
		}

		public void IY()
		{
			// True unless both HDR and IgnoreIncompleteRows are on. With a 3-column header, a
			// 2-cell record is counted in rowCount and pushedCount but is not pushed.
			bool isComplete = !x.f || !x.H || cellsInRow == headerColumnCount;
			cellsInRow = 0;
			// Returns before lineCount is incremented, so ignored blank rows do not count toward
			// skipTop.
			if (x.g && !rowHasValues)
			{
				return;
			}
			rowHasValues = false;
			cellIndex = 0;
			lineCount++;
			// Once rowCount passes limit plus skipTop, reading stops through the transport. Rows
			// past the limit but below this bound are only counted (see the check before
			// pushedCount).
			if (x.V != -1 && rowCount > x.V + x.j)
			{
				h = true;
				transport.eV();
				return;
			}
			// The first skipTop lines are discarded before the header is looked for.
			if (x.j != 0 && lineCount <= x.j)
			{
				row.Clear();
				return;
			}
			try
			{
				if (ReadHeader())
				{
					return;
				}
			}
			catch (MelmeTro.MIRORELException ex)
			{
				dbl = ex;
				return;
			}
			// The discarded header line still gets a fresh row of the full column width.
			if (skipNextRow)
			{
				skipNextRow = false;
				row = new TextRow(columnIndexes.Q());
				row.D(columnIndexes.Q());
				return;
			}
			rowCount++;
			if (x.V != -1 && rowCount > x.V)
			{
				return;
			}
			pushedCount++;
			try
			{
				if (isComplete)
				{
					PushRow();
				}
			}
			catch (System.Exception ex)
			{
				dbl = ex;
			}
			// A fresh row sized to the column map is made after every record, including one whose
			// push failed.
			row = new TextRow(columnIndexes.Q());
			row.D(columnIndexes.Q());
		}

		public string Info()
		{
			return null;
		}

		public virtual void F()
		{
			N();
		}

		/// <summary>
		/// Called for each archive entry. Nested archives are skipped, and a new file finishes the
		/// previous one and resets parser, columns and BOM handling.
		/// </summary>
		public void MO(byte[] data, string name, bool isNewFile)
		{
			if (ArchiveKinds.b(name) != 0)
			{
				return;
			}
			if (isNewFile)
			{
				N();
				Initialize();
			}
			firstChunk = FeedBytes(data, firstChunk, data.Length);
		}

		public void u(char[] buffer, int offset, int count)
		{
			s.t(buffer, offset, count);
			LogBuffer(buffer, offset, count);
		}

		/// <summary>
		/// hasBom and bomLength are one-element arrays that Vn.Cg fills for the caller. The charset
		/// check runs only on a file's first chunk, because the method returns false after that.
		/// </summary>
		private bool FeedBytes(byte[] data, bool isFirst, int count)
		{
			bool[] hasBom = new bool[1];
			int[] bomLength = new int[1];
			if (isFirst)
			{
				string charset = Vn.Cg(data, hasBom, bomLength);
				if (hasBom[0])
				{
					x.t = new Px(charset);
					decoder = new CharsetDecoder(charset, (SP)this);
					// The BOM bytes are skipped by offset and removed from count. With a 3-byte
					// BOM in a 100-byte chunk, the decoder gets offset 3 and count 97.
					count -= bomLength[0];
				}
				else
				{
					// Without a BOM, the decoder uses the connection's Charset property, or utf-8
					// if that is not set.
					decoder = new CharsetDecoder(defaultCharset, (SP)this);
				}
				isFirst = false;
			}
			decoder.J(data, hasBom[0] ? bomLength[0] : 0, count);
			return isFirst;
		}

		private void Initialize()
		{
			x = FileFormatSettings.F(dbk, dbk.GetInputItem(), n.rn());
			defaultCharset = Vn.Or(n.GetConnectionProperty("Charset"), "utf-8");
			// N marks a fixed-width layout from the schema; each column's width comes from its
			// columnsize attribute, which defaults to 0.
			if (x.N)
			{
				Ogr<MelmeTro.MIRORELItem> columns = x.e.b();
				int[] sizes = new int[columns.xt()];
				for (int index = 0; index < columns.xt(); index++)
				{
					sizes[index] = Vn.OJ(columns.fe(index).GetAttr("columnsize"), 0);
				}
				s = new FixedWidthParser(this, sizes, x.O);
			}
			else
			{
				s = new DelimitedTextParser((IParserCallbacks)this, x.W, x.O, x.m);
				((DelimitedTextParser)s).k(x.Q);
				((DelimitedTextParser)s).Q(x.dbd);
				((DelimitedTextParser)s).D(x.x);
				((DelimitedTextParser)s).b(x.dbj);
			}
			loggedBytes = 0;
			columnIndexes = new EnO();
			row = new TextRow();
			atHeader = true;
			firstChunk = true;
			rowHasValues = false;
			// Column names and types come from the "colname" and "datatype" inputs. A "decimal"
			// type marks the column for CleanNumeric.
			int count = dbk.GetInputCount("colname");
			inputColumnNames = new string[count];
			numericColumns = new bool[count];
			for (int index = 0; index < count; index++)
			{
				inputColumnNames[index] = dbk.GetInput("colname", index);
				string dataType = dbk.GetInput("datatype", index);
				if (!Vn.cm(dataType) && Vn.OQ(dataType, "decimal"))
				{
					numericColumns[index] = true;
				}
			}
		}

		private void PushEmptyRow()
		{
			// Emits a single row of empty strings when no data row was counted, columns are known
			// and the "pushempty" input is true.
			if (rowCount == 0 && columnIndexes.Q() > 0 && Vn.Oc(dbk.GetInput("pushempty"), false))
			{
				dbk.GetOutputItem().UseVectorItem(true);
				EcB<string> values = new EcB<string>();
				values.F(columnIndexes.Q());
				for (int index = 0; index < columnIndexes.Q(); index++)
				{
					values.Add("");
				}
				dbk.GetOutputItem().SetKeyIndex(columnIndexes);
				dbk.GetOutputItem().SetValues(values);
				dbk.PushItem();
			}
		}

		/// <summary>
		/// Schema columns set the names and positions in their own order, and a "currency" type
		/// also marks a column numeric. The method always returns true.
		/// </summary>
		private bool LoadSchemaColumns()
		{
			Ogr<MelmeTro.MIRORELItem> columns = x.e.b();
			int position = 0;
			foreach (MelmeTro.MIRORELItem column in columns.y())
			{
				if (position < numericColumns.Length && Vn.OQ(column.GetAttr("DataTypeName"), "currency"))
				{
					numericColumns[position] = true;
				}
				columnIndexes.h(column.GetAttr("ColumnName"), position++);
			}
			if (x.f)
			{
				PrepareRow(true);
			}
			return true;
		}

		private void PrepareRow(bool resetRow)
		{
			// rows@next is appended once as a trailing column; the ContainsKey check keeps
			// repeated calls from adding it again.
			if (x.dbb && !columnIndexes.ContainsKey("rows@next"))
			{
				rowsNextIndex = columnIndexes.Q();
				columnIndexes.h("rows@next", rowsNextIndex);
			}
			if (resetRow)
			{
				row = new TextRow(columnIndexes.Q());
				row.D(columnIndexes.Q());
			}
		}

		/// <summary>
		/// Makes names unique, ignoring case, by appending a counter. For example, Id, id and ID
		/// become Id, id1 and ID2.
		/// </summary>
		private void NormalizeHeaders(TextRow headers, bool includeEmpty)
		{
			OzO<string, string> seen = new OzO<string, string>();
			for (int index = 0; index < headers.C(); index++)
			{
				string name = "";
				if (includeEmpty)
				{
					name = "Col" + index;
				}
				if (!Vn.cm((string)headers.N(index)))
				{
					name = (string)headers.N(index);
				}
				string unique = name;
				int suffix = 0;
				while (!Vn.cm(unique) && seen.ContainsKey(unique.ToLower()))
				{
					suffix++;
					unique = name + suffix;
				}
				seen.cl(unique.ToLower(), "");
				headers.xI(index, unique);
			}
		}

		/// <summary>
		/// Runs once, on the first surviving line. A true result means the line was used as the
		/// header and is not data.
		/// </summary>
		private bool ReadHeader()
		{
			if (!atHeader)
			{
				return false;
			}
			atHeader = false;
			if (x.f)
			{
				headerColumnCount = row.C();
			}
			if (x.e != null && x.e.b().xt() > 0)
			{
				if (LoadSchemaColumns())
				{
					PrepareRow(false);
					// With schema columns, the line is consumed when HDR is on or when the
					// schema's J reports it.
					return x.f || x.e.J();
				}
			}
			else
			{
				// With HDR on and no ColumnsFromRSD, the names come from this line, followed by
				// optional _ResourceURI and RowNumber columns.
				if (x.f && !x.b)
				{
					headerColumnCount = row.C();
					NormalizeHeaders(row, x.k);
					for (int index = 0; index < row.C(); index++)
					{
						columnIndexes.h(row.N(index), index);
					}
					if (x.d)
					{
						resourceUriIndex = columnIndexes.Q();
						columnIndexes.h("_ResourceURI", resourceUriIndex);
					}
					if (x.U)
					{
						rowNumberIndex = columnIndexes.Q();
						columnIndexes.h("RowNumber", rowNumberIndex);
					}
					PrepareRow(true);
					return true;
				}
				// Here the line is not used for names, so HDR makes IY drop it through skipNextRow
				// right after this method returns false.
				if (x.f)
				{
					skipNextRow = true;
				}
				TableColumnList table = new TableColumnList();
				if (x.b)
				{
					rg connection = (rg)dbk.GetObject("connection");
					SqlParser query = (SqlParser)dbk.GetObject("query");
					table = connection.i(null, null, query.GetStatement().GetTableName());
				}
				Ogr<string> names = Vn.yq(inputColumnNames);
				Ogr<string> defaultNames = new Ogr<string>();
				for (int index = 0; index < row.C(); index++)
				{
					defaultNames.Add("Col" + index);
				}
				// With no "colname" inputs, the columns are named Col0 to ColN-1 after the width
				// of this first line.
				if (names.xt() == 0)
				{
					names = defaultNames;
				}
				for (int index = 0; index < names.xt(); index++)
				{
					string name = names.fe(index);
					int position = index;
					if (x.b)
					{
						string internalName = table.P(name) != null ? table.P(name).GetExtraInfo("other:internalname") : "";
						if (!Vn.cm(internalName))
						{
							// With ColumnsFromRSD, a column with an internal name is placed where
							// that name sits in the header line (HDR on) or among the Col names
							// (HDR off).
							position = x.f ? row.IndexOf(internalName) : defaultNames.IndexOf(internalName);
						}
					}
					columnIndexes.h(name, position);
					if (x.U && Vn.OQ(name, "RowNumber"))
					{
						rowNumberIndex = position;
					}
				}
				PrepareRow(false);
				return false;
			}
			PrepareRow(true);
			return true;
		}

		/// <summary>
		/// The same output item is reused for every row, so its attributes are cleared before the
		/// key index and values are set.
		/// </summary>
		private void PushRow()
		{
			MelmeTro.MIRORELItem output = dbk.GetOutputItem();
			output.ClearAttrs(null);
			output.UseVectorItem(true);
			output.SetKeyIndex(columnIndexes);
			if (x.dbb)
			{
				if (columnIndexes.Q() > row.C())
				{
					row.D(columnIndexes.Q());
				}
				// rows@next receives the running rowCount, and RowNumber below receives
				// pushedCount. The row is widened first if it is shorter than the column map.
				row[rowsNextIndex] = Vn.cd(rowCount);
			}
			if (x.d && resourceUriIndex != -1)
			{
				row[resourceUriIndex] = x.l;
			}
			if (x.U && rowNumberIndex != -1)
			{
				row[rowNumberIndex] = Vn.cd(pushedCount);
			}
			output.SetValues(row);
			dbk.PushItem();
		}

		private string CleanNumeric(string value)
		{
			// Applies only to columns flagged from a "decimal" input type or a "currency" schema
			// type. cellIndex is the position of the cell being written.
			if (value != null && numericColumns.Length > cellIndex && numericColumns[cellIndex])
			{
				value = Vn.Ki(value, "[^\\d-.,]+", "");
			}
			return value;
		}

		private void Log(string message)
		{
			if (!Vn.cm(x.B))
			{
				OperationLog.m(x.B).W(3, "\r\n" + message);
			}
		}

		private void LogBuffer(char[] buffer, int offset, int count)
		{
			// Logging needs a verbosity of at least 3 and stops after about 2 MB. The counter
			// grows by the whole buffer length, not by count.
			if (loggedBytes < 2097152 && x.dba >= 3)
			{
				Log("Current buffer data:");
				Log(new string(buffer, offset, count));
				loggedBytes += buffer.Length;
			}
		}

		private void FlushDecoder()
		{
			if (decoder != null)
			{
				decoder.W();
			}
		}
	}
}
