using System;
using System.Collections.Generic;
namespace rxo240o
{
	internal sealed partial class StreamingWorkbookReader : IWorksheetListener
	{
		public StreamingWorkbookReader(string path, StreamingReaderOptions options) : this(path, null, options)
		{
		}
		public StreamingWorkbookReader(string path, ParsedWorkbookParts parts, StreamingReaderOptions options)
		{
			this.package = new LeafHandlerFactory(this.syncRoot);
			this.package.m(path);
			this.options = options;
			bool flag = options.O;
			if (flag)
			{
				this.LoadTables(options.dtr);
			}
			else
			{
				this.LoadParts(parts);
			}
		}
		public StreamingWorkbookReader(WrappedStream source) : this(source, new StreamingReaderOptions())
		{
		}
		public StreamingWorkbookReader(WrappedStream source, StreamingReaderOptions options)
		{
			this.package = new LeafHandlerFactory(this.syncRoot);
			this.package.a(source);
			this.options = options;
			this.LoadParts(null);
		}
		public ParsedWorkbookParts y()
		{
			ParsedWorkbookParts result = new ParsedWorkbookParts
			{
				H = this.workbook,
				W = this.workbookRels,
				g = this.sharedStrings,
				t = this.styles,
				s = this.tables
			};
			return result;
		}
		/// <summary>
		/// Returns the sheet's alternate name when it has no direct entry, otherwise the input
		/// unchanged.
		/// </summary>
		public string F(string sheet)
		{
			string result = sheet;
			bool flag = this.workbook != null;
			if (flag)
			{
				flag = PY.FM(this.workbook.j(sheet));
				if (flag)
				{
					string text = this.workbook.y(sheet);
					flag = !PY.FM(text);
					if (flag)
					{
						result = text;
					}
				}
			}
			return result;
		}
		public NJv[] L()
		{
			bool flag = this.workbook != null;
			NJv[] result;
			if (flag)
			{
				MJO<WorkbookPartReader.CF> sheets = this.workbook.j();
				flag = (sheets != null);
				if (flag)
				{
					NJv[] array = new NJv[sheets.hD()];
					for (int i = 0; i < sheets.hD(); i++)
					{
						WorkbookPartReader.CF sheetInfo = sheets.hf(i);
						array[i] = new NJv
						{
							H = sheetInfo.A,
							i = sheetInfo.U
						};
					}
					result = array;
					return result;
				}
			}
			result = new NJv[0];
			return result;
		}
		public Jfg<string, string> j()
		{
			return (this.workbook != null) ? this.workbook.y() : new Jfg<string, string>();
		}
		public Jfg<string, string> s()
		{
			Jfg<string, string> jfg = new Jfg<string, string>();
			bool flag = this.tables != null;
			if (flag)
			{
				for (int i = 0; i < this.tables.Length; i++)
				{
					Jfg<string, string> tableMap = this.tables[i].E();
					foreach (string key in this.tables[i].E().o())
					{
						jfg.y(key, tableMap.y(key));
					}
				}
			}
			return jfg;
		}
		/// <summary>
		/// Starts reading a sheet and closes any earlier reader first. A sheet name that maps to no
		/// part throws.
		/// </summary>
		public void t(string sheet, IRowReceiver handler)
		{
			bool flag = this.sheetReader != null;
			if (flag)
			{
				this.sheetReader.UY();
			}
			string text = this.workbook.j(sheet);
			flag = PY.FM(text);
			if (flag)
			{
				throw LocalizedMessageTable.m("", "Sheet is invalid: {0}", new object[]
				{
					sheet
				});
			}
			string sheetPath = this.workbookRels.F(text);
			this.sheetReader = this.package.p(sheetPath, this);
			flag = this.options.X;
			if (flag)
			{
				this.sheetReader.q(true);
			}
			this.sheetReader.E(this.workbook.E());
			this.sheetReader.s(this.options.j);
			this.rowHandler = handler;
			this.lastRow = 0;
			flag = (this.range != null);
			if (flag)
			{
				this.ApplyRange(this.range);
			}
			flag = (this.sheetReader != null);
			if (flag)
			{
				this.sheetReader.I();
			}
		}
		public void c()
		{
			bool flag = this.package != null;
			if (flag)
			{
				this.package.c();
			}
			flag = (this.workbook != null);
			if (flag)
			{
				this.workbook.UY();
			}
			flag = (this.workbookRels != null);
			if (flag)
			{
				this.workbookRels.UY();
			}
			flag = (this.sharedStrings != null);
			if (flag)
			{
				this.sharedStrings.UY();
			}
			flag = (this.styles != null);
			if (flag)
			{
				this.styles.UY();
			}
			flag = (this.sheetReader != null);
			if (flag)
			{
				this.sheetReader.UY();
			}
			this.rowMode = StreamingWorkbookReader.RowMode.Unset;
		}
		public bool F()
		{
			bool flag = this.sheetReader != null && this.sheetReader.I();
			return flag;
		}
		/// <summary>
		/// A range is taken only once, and never when the option chooses list mode.
		/// </summary>
		public void JZ(int b, int d, int e, int h)
		{
			bool flag = this.range != null || this.options.H;
			if (!flag)
			{
				this.range = new CellPosition(b, d, e, h);
				this.ApplyRange(this.range);
			}
		}
		/// <summary>
		/// Called at the start of each row. Skipped row numbers are reported to the handler as
		/// empty, so it sees every row from the last one in sequence.
		/// </summary>
		public void RK(int row)
		{
			this.rowEmpty = true;
			this.DetermineMode();
			int num = row - this.lastRow;
			bool flag = num > 1;
			if (flag)
			{
				for (int i = 0; i < num - 1; i++)
				{
					this.rowHandler.eQ(this.lastRow + 1 + i, true);
				}
			}
			flag = this.fixedRow;
			if (flag)
			{
				// Slot 0 holds the row number, so a range of w columns needs w + 1 slots.
				this.rowValues = new object[this.range.w + 1];
				this.rowValues[0] = row;
			}
			else
			{
				this.rowList = new MJO<object>();
				this.rowList.Add(row);
			}
		}
		/// <summary>
		/// Flushes the row built since RK. An empty row is reported without values, and lastRow
		/// moves forward so the next RK fills only real gaps.
		/// </summary>
		public void Rg(int row)
		{
			bool flag = this.rowMode == StreamingWorkbookReader.RowMode.List && this.rowList != null;
			if (flag)
			{
				this.rowValues = this.rowList.r();
			}
			flag = (this.rowValues != null);
			if (flag)
			{
				flag = this.rowEmpty;
				if (flag)
				{
					this.rowHandler.eQ(row, true);
				}
				else
				{
					this.rowHandler.eQ(row, false);
					this.rowHandler.RU(this.rowValues);
				}
				this.lastRow = row;
				this.rowList = null;
				this.rowValues = null;
			}
		}
		/// <summary>
		/// Turns one raw cell into a typed value. The order matters: the cell type (s, str,
		/// inlineStr, b) wins over the style, and the style wins over the generic number parse at
		/// the end.
		/// </summary>
		public void Mv(int row, int column, object value, string style, string type)
		{
			if (value == null)
			{
				return;
			}
			// In fixed mode, cells beyond the configured width are dropped instead of overflowing
			// rowValues.
			if (this.rowMode == StreamingWorkbookReader.RowMode.Fixed && column >= this.rowValues.Length)
			{
				return;
			}
			if (this.options.E && value is string && ((string)value).StartsWith("#") && CellReferences.H("FORMULA", (string)value))
			{
				return;
			}
			this.rowEmpty = false;
			if ("s".Equals(type))
			{
				// For shared-string cells the value is an index into the shared string table.
				int index = int.Parse((string)value);
				object text = this.sharedStrings.Rv(index);
				this.SetValue(column, text);
				return;
			}
			if ("str".Equals(type) || "inlineStr".Equals(type))
			{
				this.SetValue(column, value);
				return;
			}
			if ("b".Equals(type))
			{
				object flagValue;
				if ("1".Equals(value))
				{
					flagValue = true;
				}
				else
				{
					flagValue = false;
				}
				this.SetValue(column, flagValue);
				return;
			}
			if (style != null)
			{
				int num;
				// Each style's value kind is worked out once and cached by style id, because many
				// cells share a few styles.
				if (this.styleTypeCache.ContainsKey(style))
				{
					num = this.styleTypeCache.y(style);
				}
				else
				{
					int styleIndex = int.Parse(style);
					if (this.options.g)
					{
						num = this.styles.L(styleIndex);
						// -99 from the style table means it gave no kind, so the kind is taken
						// from the format string instead.
						if (num == -99)
						{
							num = CellReferences.k(this.styles.c(styleIndex));
						}
					}
					else
					{
						num = CellReferences.w(this.styles.c(styleIndex));
					}
					this.styleTypeCache.y(style, num);
				}
				switch (num)
				{
				case 5:
				{
					DateTime date = StreamingWorkbookReader.OaDate.ToDateTime(double.Parse((string)value, System.Globalization.NumberFormatInfo.InvariantInfo), this.date1904);
					this.SetValue(column, CellDate.u(date));
					return;
				}
				case 6:
				{
					DateTime date = StreamingWorkbookReader.OaDate.ToDateTime(double.Parse((string)value, System.Globalization.NumberFormatInfo.InvariantInfo), this.date1904);
					this.SetValue(column, new CellDateTime(date));
					return;
				}
				case 8:
					if (this.options.B)
					{
						this.SetValue(column, value);
					}
					else
					{
						try
						{
							object number = double.Parse((string)value, System.Globalization.NumberFormatInfo.InvariantInfo);
							this.SetValue(column, number);
						}
						catch (Exception)
						{
							this.SetValue(column, value);
						}
					}
					return;
				case 11:
					if (this.options.B)
					{
						this.SetValue(column, value);
					}
					else
					{
						try
						{
							object number = int.Parse((string)value);
							this.SetValue(column, number);
						}
						catch (Exception)
						{
							this.SetValue(column, value);
						}
					}
					return;
				case 16:
					this.SetValue(column, value);
					return;
				case 17:
				{
					TimeSpan time = StreamingWorkbookReader.OaDate.ToTimeSpan(double.Parse((string)value, System.Globalization.NumberFormatInfo.InvariantInfo), this.date1904);
					this.SetValue(column, CellTime.F(time));
					return;
				}
				}
			}
			if (this.options.B)
			{
				this.SetValue(column, value);
				return;
			}
			object result;
			try
			{
				double parsed = double.Parse((string)value, System.Globalization.NumberFormatInfo.InvariantInfo);
				// With this option, whole numbers come back as int. int.Parse is used on the
				// original text, so a whole value written like 1.0, or one too large for int,
				// throws and the text is kept as it stands.
				if (this.options.g && parsed % 1.0 == 0.0)
				{
					result = int.Parse((string)value);
				}
				else
				{
					result = parsed;
				}
			}
			catch (Exception)
			{
				this.SetValue(column, value);
				return;
			}
			this.SetValue(column, result);
		}
		/// <summary>
		/// Tells the handler a column's value kind. A cell with no style counts as kind 16, the
		/// same kind that Mv passes through unchanged.
		/// </summary>
		public void YT(int column, string style)
		{
			this.DetermineMode();
			int num;
			bool flag = style != null;
			if (flag)
			{
				int i = int.Parse(style);
				bool g = this.options.g;
				if (g)
				{
					num = this.styles.L(i);
					flag = (num == -99);
					if (flag)
					{
						num = CellReferences.k(this.styles.c(i));
					}
				}
				else
				{
					num = CellReferences.w(this.styles.c(i));
				}
			}
			else
			{
				num = 16;
			}
			this.rowHandler.eM(column, num);
		}
		private void LoadParts(ParsedWorkbookParts parts)
		{
			bool flag = parts != null;
			if (flag)
			{
				this.workbook = parts.H;
				this.workbookRels = parts.W;
				this.sharedStrings = parts.g;
				this.styles = parts.t;
			}
			flag = (this.workbook == null);
			if (flag)
			{
				this.workbook = this.package.L();
				this.workbook.UP();
			}
			flag = (this.tables == null);
			if (flag)
			{
				this.tables = new SheetTablesReader[this.workbook.j().hD()];
				for (int i = 0; i < this.tables.Length; i++)
				{
					// Sheet relationship parts are looked up by 1-based position, which assumes
					// sheet n uses part n.
					RelationshipsPartReader sheetRels = this.package.r((i + 1).ToString());
					sheetRels.UP();
					MJO<string> relIds = sheetRels.F();
					MJO<string> tablePaths = new MJO<string>();
					for (int j = 0; j < relIds.hD(); j++)
					{
						string relId = relIds.hf(j);
						string text = sheetRels.F(relId);
						// Only relationship targets that point into the tables folder are kept,
						// with "../" removed so the paths are package-relative.
						flag = (text.StartsWith("xl/../tables/") || text.StartsWith("../tables/"));
						if (flag)
						{
							tablePaths.Add(text.Replace("../", ""));
						}
					}
					this.tables[i] = this.package.j(this.workbook.j().hf(i).A, tablePaths);
					this.tables[i].UP();
				}
			}
			flag = (this.workbookRels == null);
			if (flag)
			{
				this.workbookRels = this.package.q();
				this.workbookRels.UP();
			}
			flag = (this.sharedStrings == null);
			if (flag)
			{
				this.sharedStrings = this.package.H();
				this.sharedStrings.RW(this.options.X);
				this.sharedStrings.RK(this.options.j);
				this.sharedStrings.UP();
			}
			flag = (this.styles == null);
			if (flag)
			{
				this.styles = this.package.I();
				this.styles.UP();
			}
			flag = (this.workbook != null);
			if (flag)
			{
				this.date1904 = this.workbook.w();
			}
			this.styleTypeCache = new Jfg<string, int>();
		}
		private void LoadTables(bool loadTables)
		{
			bool flag = this.workbook == null;
			if (flag)
			{
				this.workbook = this.package.L();
				this.workbook.UP();
			}
			flag = loadTables;
			if (flag)
			{
				this.tables = new SheetTablesReader[this.workbook.j().hD()];
				for (int i = 0; i < this.tables.Length; i++)
				{
					WorkbookPartReader.CF sheetInfo = this.workbook.j().hf(i);
					RelationshipsPartReader sheetRels = this.package.r((i + 1).ToString());
					sheetRels.UP();
					MJO<string> relIds = sheetRels.F();
					MJO<string> tablePaths = new MJO<string>();
					for (int j = 0; j < relIds.hD(); j++)
					{
						string relId = relIds.hf(j);
						string text = sheetRels.F(relId);
						flag = (text.StartsWith("xl/../tables/") || text.StartsWith("../tables/"));
						if (flag)
						{
							tablePaths.Add(text.Replace("../", ""));
						}
					}
					this.tables[i] = this.package.j(sheetInfo.A, tablePaths);
					this.tables[i].UP();
				}
			}
		}
		private void ApplyRange(CellPosition range)
		{
			bool flag = range != null;
			if (flag)
			{
				this.rowHandler.iQ(range.O, range.w, range.m, range.f);
				// Rows before the range start are not reported as gaps.
				this.lastRow = range.m;
			}
		}
		/// <summary>
		/// In list mode a cell past the current end is padded with nulls, so list index always
		/// equals the column index; for example column 4 on a 2-item list adds two nulls, then the
		/// value.
		/// </summary>
		private void SetValue(int index, object value)
		{
			bool flag = this.fixedRow;
			if (flag)
			{
				this.rowValues[index] = value;
			}
			else
			{
				flag = (index == this.rowList.hD());
				if (flag)
				{
					this.rowList.Add(value);
				}
				else
				{
					flag = (index < this.rowList.hD());
					if (flag)
					{
						this.rowList.t(index, value);
					}
					else
					{
						int missing = index - this.rowList.hD();
						for (int i = 0; i < missing; i++)
						{
							this.rowList.Add(null);
						}
						this.rowList.Add(value);
					}
				}
			}
		}
		/// <summary>
		/// The mode is fixed once, on first use: list mode when the option is set or the range test
		/// fails, fixed-array mode otherwise. The handler is told which one.
		/// </summary>
		private void DetermineMode()
		{
			bool flag = this.rowMode == StreamingWorkbookReader.RowMode.Unset;
			if (flag)
			{
				flag = (this.options.H || !CellReferences.z(this.range));
				if (flag)
				{
					this.rowMode = StreamingWorkbookReader.RowMode.List;
					this.fixedRow = false;
				}
				else
				{
					this.rowMode = StreamingWorkbookReader.RowMode.Fixed;
					this.fixedRow = true;
				}
				this.rowHandler.RR(this.fixedRow);
			}
		}
		private LeafHandlerFactory package;
		private WorkbookPartReader workbook;
		private SheetTablesReader[] tables;
		private RelationshipsPartReader workbookRels;
		private SharedStringsPartReader sharedStrings;
		private WorksheetXmlReader sheetReader;
		private StylesPartReader styles;
		private StreamingReaderOptions options;
		private IRowReceiver rowHandler;
		private object[] rowValues;
		private CellPosition range;
		private Jfg<string, int> styleTypeCache;
		private int lastRow;
		private MJO<object> rowList;
		private bool date1904 = false;
		private object syncRoot = new object();
		private StreamingWorkbookReader.RowMode rowMode = StreamingWorkbookReader.RowMode.Unset;
		private bool fixedRow;
		private bool rowEmpty;
		private static class OaDate
		{
			/// <summary>
			/// Numbers above 2958465.99 lie past the last day a DateTime can hold, so they clamp to
			/// DateTime.MaxValue instead of throwing.
			/// </summary>
			public static DateTime ToDateTime(double value, bool date1904)
			{
				bool flag = value > 2958465.99;
				DateTime result;
				if (flag)
				{
					result = DateTime.MaxValue;
				}
				else
				{
					flag = date1904;
					if (flag)
					{
						// In the 1904 date system serial 0 is 1462 days later than in the 1900
						// system, so shifting by 1462 lets one conversion serve both.
						value += 1462.0;
					}
					// Serials below 60 fall before the fictitious 29 February 1900 that the 1900
					// system counts, so they move up one day to line up with the 30 December 1899
					// epoch used below.
					flag = (value < 60.0);
					if (flag)
					{
						value += 1.0;
					}
					result = StreamingWorkbookReader.OaDate.ToDateTime(value);
				}
				return result;
			}
			public static TimeSpan ToTimeSpan(double value, bool date1904)
			{
				bool flag = value > 2958465.99;
				TimeSpan result;
				if (flag)
				{
					result = TimeSpan.MaxValue;
				}
				else
				{
					flag = date1904;
					if (flag)
					{
						value += 1462.0;
					}
					flag = (value < 60.0);
					if (flag)
					{
						value += 1.0;
					}
					result = StreamingWorkbookReader.OaDate.ToTimeSpan(value);
				}
				return result;
			}
			public static DateTime ToDateTime(double value)
			{
				int millisPerDay = 86400000;
				long ticksPerMillisecond = 10000L;
				long ticksPerDay = 864000000000L;
				int daysTo1899 = 693593;
				long epochTicks = daysTo1899 * ticksPerDay;
				// Serial days become whole milliseconds, rounding half away from zero; for example
				// 1.5 gives 129600000 ms, one and a half days.
				long millis = (long)(value * millisPerDay + ((value >= 0.0) ? 0.5 : -0.5));
				// For negative serials the fraction counts forward from the day's start, so the
				// remainder is mirrored; -1.25 gives -108000000 ms, which becomes -64800000, six
				// hours after the start of the day before the epoch.
				bool flag = millis < 0L;
				if (flag)
				{
					millis -= millis % millisPerDay * 2L;
				}
				// 693593 days is the span from DateTime.MinValue to 30 December 1899, so adding it
				// in milliseconds makes the offset absolute before it is scaled to ticks.
				millis += epochTicks / ticksPerMillisecond;
				millis *= ticksPerMillisecond;
				return new DateTime(millis);
			}
			/// <summary>
			/// Same arithmetic as ToDateTime, so the TimeSpan measures from DateTime.MinValue, not
			/// from midnight.
			/// </summary>
			public static TimeSpan ToTimeSpan(double value)
			{
				int millisPerDay = 86400000;
				long ticksPerMillisecond = 10000L;
				long ticksPerDay = 864000000000L;
				int daysTo1899 = 693593;
				long epochTicks = daysTo1899 * ticksPerDay;
				long millis = (long)(value * millisPerDay + ((value >= 0.0) ? 0.5 : -0.5));
				bool flag = millis < 0L;
				if (flag)
				{
					millis -= millis % millisPerDay * 2L;
				}
				millis += epochTicks / ticksPerMillisecond;
				millis *= ticksPerMillisecond;
				return new TimeSpan(millis);
			}
		}
	}
}
