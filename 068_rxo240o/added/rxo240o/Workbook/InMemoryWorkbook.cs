using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace rxo240o {
	/// <summary>
	/// The read/write workbook engine under ReadWriteWorkbookEngine: an .xlsx package held in memory. y(path) or L(stream)
	/// opens one (a path that does not exist gives a new workbook with one sheet), X(path) saves it.
	/// Sheets: t() counts them, k(index) selects one, c()/q(name) read and rename it, H() tells whether
	/// it is visible, q() gives its id, u(index) inserts a new one, X() drops the selected one. Cells,
	/// 0-based: b(row, column, rows, columns) selects one, o()/n() read its value, d(value) writes it,
	/// s()/s(type) read and set its type (0 text, 1 number, 2 bool, 4 error, 6 date), F()/p(formula)
	/// its formula, c(column) a column's type by its number format; a(start, count)
	/// and s(start, count) insert and delete rows, X(start, count) and k(start, count) columns,
	/// y(rows, columns) freezes the panes, m(column, format) gives a column a number format (saved as its
	/// column style; new cells take their column's style), u()
	/// recalculates (formulas are calculated when the workbook is next opened). a(setting) answers the
	/// settings and queries of NWD (RefDimension, ListNamedRanges, NamedRange=, numberFormatCategory,
	/// Use1904Dates, LoadSelectedSheet, ResetWorkbook, and Name=value options it keeps). E(on) allows a
	/// save to overwrite an existing file other than the one opened. Unsaved(path) gives the content of an
	/// open workbook of that file that has changes not yet saved, for the streaming reader.
	/// </summary>
	internal class InMemoryWorkbook {
		private static readonly XNamespace Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		private static readonly XNamespace Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		private static readonly XNamespace PackageRel = "http://schemas.openxmlformats.org/package/2006/relationships";
		private static readonly XNamespace ContentTypes = "http://schemas.openxmlformats.org/package/2006/content-types";
		private const string WorksheetType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
		private const string WorksheetContent = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";

		private sealed class Cell {
			public string Value;
			public int Type;
			public string Formula;
			public string Style;
			/// <summary>The formula element as read (shared and array formulas keep their attributes), until the formula is changed.</summary>
			public XElement FormulaElement;
		}

		private sealed class Sheet {
			public string Name;
			public string Id;
			public string RelationId;
			public string Part;
			public bool Hidden;
			public XDocument Document;
			public SortedDictionary<int, SortedDictionary<int, Cell>> Rows;
			public Dictionary<int, XElement> RowElements = new Dictionary<int, XElement>();
			public Dictionary<int, string> ColumnFormats = new Dictionary<int, string>();
			public int FreezeRows = -1;
			public int FreezeColumns = -1;
		}

		/// <summary>The open workbooks with changes not yet saved, by the full path of their file.</summary>
		private static readonly Dictionary<string, InMemoryWorkbook> unsaved = new Dictionary<string, InMemoryWorkbook>(StringComparer.OrdinalIgnoreCase);

		private readonly object syncRoot;
		private readonly Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, byte[]> parts;
		private XDocument workbook;
		private XDocument workbookRels;
		private XDocument contentTypes;
		private string workbookPart;
		private List<Sheet> sheets;
		private List<string> sharedStrings;
		private List<string> styleFormats;
		private Dictionary<string, string> numberFormats;
		private XDocument stylesDocument;
		private string stylesPart;
		private string fileName = "";
		private bool overwrite;
		private bool recalculate;
		private int sheetIndex = -1;
		private int row = -1;
		private int column = -1;
		private int pendingType = -1;

		public InMemoryWorkbook(IInMemoryWorkbookOwner listener, object lockObject) {
			syncRoot = lockObject ?? new object();
		}

		/// <summary>The name of the workbook file (set when one is opened or saved).</summary>
		public void j(string name) {
			fileName = name ?? "";
		}

		public void y(string path) {
			lock (syncRoot) {
				Settled();
				fileName = path ?? "";
				if (!PY.FM(path) && File.Exists(path)) {
					using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
						Load(stream);
					}
				}
				else {
					CreateNew();
				}
			}
		}

		public void L(WrappedStream stream) {
			lock (syncRoot) {
				Load(stream);
			}
		}

		public void E(bool value) {
			overwrite = value;
		}

		public void X(string path) {
			lock (syncRoot) {
				if (PY.FM(path)) {
					throw new ComponentException(101, "No file name to save the workbook to.");
				}
				if (File.Exists(path) && !overwrite && !string.Equals(Path.GetFullPath(path), PY.FM(fileName) ? "" : Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase)) {
					throw new ComponentException(102, "The file [" + path + "] exists already.");
				}
				EnsureOpen();
				byte[] content = Save();
				File.WriteAllBytes(path, content);
				Settled();
				fileName = path;
			}
		}

		public void a() {
			Settled();
			parts = null;
			sheets = null;
		}

		public int t() {
			EnsureOpen();
			return sheets.Count;
		}

		public void k(int index) {
			EnsureOpen();
			if (index < 0 || index >= sheets.Count) {
				throw new ComponentException(103, "Sheet index out of range: " + index);
			}
			sheetIndex = index;
			row = -1;
			column = -1;
		}

		public string c() {
			return Current().Name;
		}

		public void q(string name) {
			Changed();
			Sheet sheet = Current();
			foreach (Sheet other in sheets) {
				if (other != sheet && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase)) {
					throw new ComponentException(104, "A sheet named [" + name + "] exists already.");
				}
			}
			sheet.Name = name;
		}

		public bool H() {
			return !Current().Hidden;
		}

		public int q() {
			return int.Parse(Current().Id, CultureInfo.InvariantCulture);
		}

		/// <summary>Inserts a new empty sheet at the index (the end when the index is past it).</summary>
		public void u(int index) {
			Changed();
			EnsureOpen();
			int id = 1;
			foreach (Sheet existing in sheets) {
				id = Math.Max(id, int.Parse(existing.Id, CultureInfo.InvariantCulture) + 1);
			}
			string name = "Sheet" + id;
			while (sheets.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))) {
				name = name + "_";
			}
			Sheet sheet = NewSheet(name, id);
			sheets.Insert(Math.Max(0, Math.Min(index, sheets.Count)), sheet);
		}

		public void X() {
			Changed();
			Sheet sheet = Current();
			if (sheets.Count == 1) {
				throw new ComponentException(105, "A workbook must keep at least one sheet.");
			}
			sheets.Remove(sheet);
			parts.Remove(sheet.Part);
			sheetIndex = -1;
		}

		public void b(int firstRow, int firstColumn, int rows, int columns) {
			row = firstRow;
			column = firstColumn;
			pendingType = -1;
		}

		public string o() {
			Cell cell = CurrentCell(false);
			return cell == null ? null : cell.Value;
		}

		public string n() {
			return o();
		}

		/// <summary>
		/// Writes the value of the selected cell (as the type set before, else as text). A number cell given
		/// a date text stores the date's serial number with a date format: the one of the nearest cell
		/// above that has one, else a date and time format added to the workbook's styles.
		/// </summary>
		public void d(string value) {
			Changed();
			Cell cell = CurrentCell(true);
			cell.Value = value;
			// A value written over a formula replaces it.
			cell.Formula = null;
			cell.FormulaElement = null;
			if (pendingType >= 0) {
				cell.Type = pendingType;
			}
			else {
				cell.Type = 0;
			}
			double number;
			DateTime date;
			if ((cell.Type == 1 || cell.Type == 6) && !PY.FM(value) && !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
				&& DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
				cell.Value = date.ToOADate().ToString("R", CultureInfo.InvariantCulture);
				if (!IsDateFormat(FormatOf(cell.Style))) {
					cell.Style = DateStyle();
				}
			}
			if (PY.FM(value)) {
				RemoveCell();
			}
		}

		public int s() {
			Cell cell = CurrentCell(false);
			return cell == null ? 0 : cell.Type;
		}

		public void s(int type) {
			if (sheets == null || row < 0 || column < 0) {
				pendingType = -1;
				return;
			}
			Cell cell = CurrentCell(false);
			if (cell != null) {
				cell.Type = type;
				Changed();
			}
			pendingType = type;
		}

		public string F() {
			Cell cell = CurrentCell(false);
			return cell == null ? null : cell.Formula;
		}

		public void p(string formula) {
			Changed();
			if (PY.FM(formula)) {
				Cell existing = CurrentCell(false);
				if (existing != null) {
					existing.Formula = null;
					existing.FormulaElement = null;
				}
				return;
			}
			Cell cell = CurrentCell(true);
			cell.Formula = formula.StartsWith("=") ? formula.Substring(1) : formula;
			cell.FormulaElement = null;
			recalculate = true;
		}

		/// <summary>
		/// The value type of a column by its number format (the format m gave it, else its column style): 6 a
		/// date or time format, 1 a number format, 0 text, General or none.
		/// </summary>
		public int c(int otherColumn) {
			if (sheets == null || sheetIndex < 0) {
				return 0;
			}
			Sheet sheet = Current();
			Rows();
			string format;
			if (!sheet.ColumnFormats.TryGetValue(otherColumn, out format)) {
				format = FormatOf(ColumnStyle(sheet, otherColumn));
			}
			switch (CellReferences.w(format)) {
				case 5:
				case 6:
				case 17:
					return 6;
				case 8:
				case 11:
					return 1;
				default:
					return 0;
			}
		}

		public void a(int start, int count) {
			Changed();
			ShiftRows(start, count);
		}

		public void s(int start, int count) {
			Changed();
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			for (int r = start; r < start + count; r++) {
				rows.Remove(r);
				Current().RowElements.Remove(r);
			}
			ShiftRows(start + count, -count);
		}

		public void X(int start, int count) {
			Changed();
			ShiftColumns(start, count);
		}

		public void k(int start, int count) {
			Changed();
			foreach (SortedDictionary<int, Cell> cells in Rows().Values) {
				for (int c = start; c < start + count; c++) {
					cells.Remove(c);
				}
			}
			ShiftColumns(start + count, -count);
		}

		public void y(int rows, int columns) {
			Changed();
			Sheet sheet = Current();
			sheet.FreezeRows = rows;
			sheet.FreezeColumns = columns;
		}

		public void m(int otherColumn, string format) {
			Changed();
			Rows();
			Current().ColumnFormats[otherColumn] = format;
		}

		public void u() {
			Changed();
			recalculate = true;
		}

		public string a(string setting) {
			int equals = setting.IndexOf('=');
			string name = equals < 0 ? setting : setting.Substring(0, equals);
			string value = equals < 0 ? null : setting.Substring(equals + 1);
			switch (name.ToLowerInvariant()) {
				case "resetworkbook":
					Settled();
					parts = null;
					sheets = null;
					sheetIndex = -1;
					return null;
				case "refdimension":
					return Dimension(Current());
				case "listnamedranges":
					return string.Join(";", DefinedNames().Select(p => p.Key + "=" + p.Value).ToArray());
				case "namedrange":
					foreach (KeyValuePair<string, string> entry in DefinedNames()) {
						if (string.Equals(entry.Key, value, StringComparison.OrdinalIgnoreCase)) {
							return entry.Value;
						}
					}
					return null;
				case "numberformatcategory":
					return IsDateFormat(CurrentFormat()) ? "Date&Time" : "General";
				case "use1904dates":
					EnsureOpen();
					XElement properties = workbook.Root.Element(Main + "workbookPr");
					return (properties != null && ((string)properties.Attribute("date1904") == "1" || (string)properties.Attribute("date1904") == "true")) ? "true" : "false";
				case "loadselectedsheet":
					Rows();
					return null;
				default:
					if (value == null) {
						string kept;
						return options.TryGetValue(name, out kept) ? kept : null;
					}
					options[name] = value;
					return null;
			}
		}

		/// <summary>
		/// The file content of the open workbook of that path that has changes not yet saved (as it would be
		/// saved now), or null when there is none; the streaming reader reads it instead of the file, so reads
		/// see changes that are held in memory until the connection closes.
		/// </summary>
		public static byte[] Unsaved(string path) {
			if (PY.FM(path)) {
				return null;
			}
			InMemoryWorkbook workbook;
			lock (unsaved) {
				if (!unsaved.TryGetValue(Path.GetFullPath(path), out workbook)) {
					return null;
				}
			}
			lock (workbook.syncRoot) {
				return workbook.sheets == null ? null : workbook.Save();
			}
		}

		/// <summary>Notes a change, which makes the workbook one with unsaved changes.</summary>
		private void Changed() {
			if (!PY.FM(fileName)) {
				lock (unsaved) {
					unsaved[Path.GetFullPath(fileName)] = this;
				}
			}
		}

		/// <summary>Forgets the workbook's unsaved changes (it was saved, reset or closed).</summary>
		private void Settled() {
			if (!PY.FM(fileName)) {
				lock (unsaved) {
					InMemoryWorkbook registered;
					if (unsaved.TryGetValue(Path.GetFullPath(fileName), out registered) && registered == this) {
						unsaved.Remove(Path.GetFullPath(fileName));
					}
				}
			}
		}

		private Sheet Current() {
			EnsureOpen();
			if (sheetIndex < 0 || sheetIndex >= sheets.Count) {
				throw new ComponentException(106, "No sheet is selected.");
			}
			return sheets[sheetIndex];
		}

		private void EnsureOpen() {
			if (sheets == null) {
				CreateNew();
			}
		}

		private SortedDictionary<int, SortedDictionary<int, Cell>> Rows() {
			Sheet sheet = Current();
			if (sheet.Rows == null) {
				LoadCells(sheet);
			}
			return sheet.Rows;
		}

		private Cell CurrentCell(bool create) {
			if (row < 0 || column < 0) {
				if (create) {
					throw new ComponentException(107, "No cell is selected.");
				}
				return null;
			}
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			SortedDictionary<int, Cell> cells;
			if (!rows.TryGetValue(row, out cells)) {
				if (!create) {
					return null;
				}
				cells = new SortedDictionary<int, Cell>();
				rows[row] = cells;
			}
			Cell cell;
			if (!cells.TryGetValue(column, out cell) && create) {
				cell = new Cell();
				// A new cell takes its column's style, as in the application.
				Sheet sheet = Current();
				string format;
				cell.Style = sheet.ColumnFormats.TryGetValue(column, out format) ? StyleFor(format) : ColumnStyle(sheet, column);
				cells[column] = cell;
			}
			return cell;
		}

		private void RemoveCell() {
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			SortedDictionary<int, Cell> cells;
			if (rows.TryGetValue(row, out cells)) {
				cells.Remove(column);
				if (cells.Count == 0) {
					rows.Remove(row);
				}
			}
		}

		private void ShiftRows(int from, int by) {
			Sheet sheet = Current();
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			SortedDictionary<int, SortedDictionary<int, Cell>> moved = new SortedDictionary<int, SortedDictionary<int, Cell>>();
			Dictionary<int, XElement> elements = new Dictionary<int, XElement>();
			foreach (KeyValuePair<int, SortedDictionary<int, Cell>> entry in rows) {
				moved[entry.Key >= from ? entry.Key + by : entry.Key] = entry.Value;
			}
			foreach (KeyValuePair<int, XElement> entry in sheet.RowElements) {
				elements[entry.Key >= from ? entry.Key + by : entry.Key] = entry.Value;
			}
			sheet.Rows = moved;
			sheet.RowElements = elements;
		}

		private void ShiftColumns(int from, int by) {
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			foreach (int key in rows.Keys.ToList()) {
				SortedDictionary<int, Cell> moved = new SortedDictionary<int, Cell>();
				foreach (KeyValuePair<int, Cell> entry in rows[key]) {
					moved[entry.Key >= from ? entry.Key + by : entry.Key] = entry.Value;
				}
				rows[key] = moved;
			}
		}

		private string CurrentFormat() {
			Cell cell = CurrentCell(false);
			return cell == null ? null : FormatOf(cell.Style);
		}

		private string FormatOf(string style) {
			if (PY.FM(style) || styleFormats == null) {
				return null;
			}
			int index = int.Parse(style, CultureInfo.InvariantCulture);
			if (index < 0 || index >= styleFormats.Count) {
				return null;
			}
			string id = styleFormats[index];
			string format;
			if (id != null && numberFormats.TryGetValue(id, out format)) {
				return format;
			}
			return id == null ? null : BuiltInNumberFormats.y(id);
		}

		/// <summary>
		/// The style for a date written into the selected cell: that of the nearest cell above in the column
		/// that shows a date, else a date and time style (added to the styles when there is none).
		/// </summary>
		private string DateStyle() {
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			foreach (int r in rows.Keys.Where(k => k < row).OrderByDescending(k => k)) {
				Cell above;
				if (rows[r].TryGetValue(column, out above) && IsDateFormat(FormatOf(above.Style))) {
					return above.Style;
				}
			}
			return StyleFor("yyyy-mm-dd hh:mm:ss");
		}

		/// <summary>The style of a column's &lt;col&gt; entry in the sheet, or null.</summary>
		private static string ColumnStyle(Sheet sheet, int otherColumn) {
			XElement cols = sheet.Document == null ? null : sheet.Document.Root.Element(Main + "cols");
			if (cols == null) {
				return null;
			}
			foreach (XElement col in cols.Elements(Main + "col")) {
				int min = (int?)col.Attribute("min") ?? 0;
				int max = (int?)col.Attribute("max") ?? min;
				if (otherColumn + 1 >= min && otherColumn + 1 <= max) {
					return (string)col.Attribute("style");
				}
			}
			return null;
		}

		/// <summary>
		/// The index of a cell style with the number format: an existing one, else one added (with the format
		/// added when the workbook lacks it), the styles part made when there is none.
		/// </summary>
		private string StyleFor(string format) {
			EnsureStyles();
			XElement root = stylesDocument.Root;
			string formatId = null;
			foreach (KeyValuePair<string, string> custom in numberFormats) {
				if (custom.Value == format) {
					formatId = custom.Key;
				}
			}
			for (int i = 0; i < styleFormats.Count; i++) {
				string id = styleFormats[i];
				if (id != null && (id == formatId || !numberFormats.ContainsKey(id) && BuiltInNumberFormats.y(id) == format)) {
					return i.ToString(CultureInfo.InvariantCulture);
				}
			}
			if (formatId == null) {
				int next = 164;
				foreach (string id in numberFormats.Keys) {
					int used;
					if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out used)) {
						next = Math.Max(next, used + 1);
					}
				}
				formatId = next.ToString(CultureInfo.InvariantCulture);
				XElement formats = root.Element(Main + "numFmts");
				if (formats == null) {
					formats = new XElement(Main + "numFmts");
					root.AddFirst(formats);
				}
				formats.Add(new XElement(Main + "numFmt", new XAttribute("numFmtId", formatId), new XAttribute("formatCode", format)));
				formats.SetAttributeValue("count", formats.Elements(Main + "numFmt").Count().ToString(CultureInfo.InvariantCulture));
				numberFormats[formatId] = format;
			}
			XElement xfs = root.Element(Main + "cellXfs");
			xfs.Add(new XElement(Main + "xf", new XAttribute("numFmtId", formatId), new XAttribute("fontId", "0"), new XAttribute("fillId", "0"),
				new XAttribute("borderId", "0"), new XAttribute("xfId", "0"), new XAttribute("applyNumberFormat", "1")));
			styleFormats = xfs.Elements(Main + "xf").Select(x => (string)x.Attribute("numFmtId")).ToList();
			xfs.SetAttributeValue("count", styleFormats.Count.ToString(CultureInfo.InvariantCulture));
			parts[stylesPart] = Bytes(stylesDocument);
			return (styleFormats.Count - 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>Makes the workbook's styles part (one font, the two required fills, one border, one style) when it has none.</summary>
		private void EnsureStyles() {
			if (stylesDocument != null && stylesDocument.Root.Element(Main + "cellXfs") != null) {
				return;
			}
			stylesDocument = new XDocument(new XElement(Main + "styleSheet",
				new XElement(Main + "fonts", new XAttribute("count", "1"), new XElement(Main + "font", new XElement(Main + "sz", new XAttribute("val", "11")), new XElement(Main + "name", new XAttribute("val", "Calibri")))),
				new XElement(Main + "fills", new XAttribute("count", "2"), new XElement(Main + "fill", new XElement(Main + "patternFill", new XAttribute("patternType", "none"))),
					new XElement(Main + "fill", new XElement(Main + "patternFill", new XAttribute("patternType", "gray125")))),
				new XElement(Main + "borders", new XAttribute("count", "1"), new XElement(Main + "border", new XElement(Main + "left"), new XElement(Main + "right"), new XElement(Main + "top"), new XElement(Main + "bottom"), new XElement(Main + "diagonal"))),
				new XElement(Main + "cellStyleXfs", new XAttribute("count", "1"), new XElement(Main + "xf", new XAttribute("numFmtId", "0"), new XAttribute("fontId", "0"), new XAttribute("fillId", "0"), new XAttribute("borderId", "0"))),
				new XElement(Main + "cellXfs", new XAttribute("count", "1"), new XElement(Main + "xf", new XAttribute("numFmtId", "0"), new XAttribute("fontId", "0"), new XAttribute("fillId", "0"), new XAttribute("borderId", "0"), new XAttribute("xfId", "0"))),
				new XElement(Main + "cellStyles", new XAttribute("count", "1"), new XElement(Main + "cellStyle", new XAttribute("name", "Normal"), new XAttribute("xfId", "0"), new XAttribute("builtinId", "0")))));
			numberFormats = new Dictionary<string, string>();
			styleFormats = new List<string> { "0" };
			if (stylesPart == null) {
				stylesPart = Resolve(workbookPart, "styles.xml");
				int next = 1;
				while (workbookRels.Root.Elements(PackageRel + "Relationship").Any(r => (string)r.Attribute("Id") == "rId" + next)) {
					next++;
				}
				workbookRels.Root.Add(new XElement(PackageRel + "Relationship", new XAttribute("Id", "rId" + next),
					new XAttribute("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles"), new XAttribute("Target", Relative(workbookPart, stylesPart))));
				if (contentTypes != null) {
					contentTypes.Root.Add(new XElement(ContentTypes + "Override", new XAttribute("PartName", "/" + stylesPart),
						new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml")));
				}
			}
			parts[stylesPart] = Bytes(stylesDocument);
		}

		private static bool IsDateFormat(string format) {
			int kind = CellReferences.w(format);
			return kind == 5 || kind == 6 || kind == 17;
		}

		private List<KeyValuePair<string, string>> DefinedNames() {
			EnsureOpen();
			List<KeyValuePair<string, string>> names = new List<KeyValuePair<string, string>>();
			XElement defined = workbook.Root.Element(Main + "definedNames");
			if (defined != null) {
				foreach (XElement name in defined.Elements(Main + "definedName")) {
					string text = (string)name.Attribute("name");
					string localSheet = (string)name.Attribute("localSheetId");
					if (!PY.FM(localSheet)) {
						int local = int.Parse(localSheet, CultureInfo.InvariantCulture);
						if (local >= 0 && local < sheets.Count) {
							text = CellReferences.n(sheets[local].Name) + "!" + text;
						}
					}
					names.Add(new KeyValuePair<string, string>(text, name.Value));
				}
			}
			return names;
		}

		private string Dimension(Sheet sheet) {
			SortedDictionary<int, SortedDictionary<int, Cell>> rows = Rows();
			int firstRow = int.MaxValue, lastRow = -1, firstColumn = int.MaxValue, lastColumn = -1;
			foreach (KeyValuePair<int, SortedDictionary<int, Cell>> entry in rows) {
				if (entry.Value.Count == 0) {
					continue;
				}
				firstRow = Math.Min(firstRow, entry.Key);
				lastRow = Math.Max(lastRow, entry.Key);
				firstColumn = Math.Min(firstColumn, entry.Value.Keys.First());
				lastColumn = Math.Max(lastColumn, entry.Value.Keys.Last());
			}
			if (lastRow < 0) {
				return "A1";
			}
			string first = CellReferences.G(firstColumn + 1) + (firstRow + 1);
			string last = CellReferences.G(lastColumn + 1) + (lastRow + 1);
			return first == last ? first : first + ":" + last;
		}

		private void CreateNew() {
			parts = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
			workbookPart = "xl/workbook.xml";
			workbook = new XDocument(new XElement(Main + "workbook", new XAttribute(XNamespace.Xmlns + "r", Rel.NamespaceName), new XElement(Main + "sheets")));
			workbookRels = new XDocument(new XElement(PackageRel + "Relationships"));
			contentTypes = new XDocument(new XElement(ContentTypes + "Types",
				new XElement(ContentTypes + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
				new XElement(ContentTypes + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
				new XElement(ContentTypes + "Override", new XAttribute("PartName", "/xl/workbook.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"))));
			parts["_rels/.rels"] = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
			sharedStrings = new List<string>();
			styleFormats = null;
			numberFormats = new Dictionary<string, string>();
			stylesDocument = null;
			stylesPart = null;
			sheets = new List<Sheet>();
			sheets.Add(NewSheet("Sheet1", 1));
			sheetIndex = -1;
		}

		private Sheet NewSheet(string name, int id) {
			Sheet sheet = new Sheet();
			sheet.Name = name;
			sheet.Id = id.ToString(CultureInfo.InvariantCulture);
			sheet.Part = "xl/worksheets/sheet" + id + ".xml";
			while (parts.ContainsKey(sheet.Part) || sheets != null && sheets.Any(s => string.Equals(s.Part, sheet.Part, StringComparison.OrdinalIgnoreCase))) {
				sheet.Part = sheet.Part.Replace(".xml", "_.xml");
			}
			sheet.Document = new XDocument(new XElement(Main + "worksheet", new XAttribute(XNamespace.Xmlns + "r", Rel.NamespaceName),
				new XElement(Main + "dimension", new XAttribute("ref", "A1")), new XElement(Main + "sheetData")));
			sheet.Rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();
			return sheet;
		}

		private void Load(Stream stream) {
			parts = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
			using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read, true)) {
				foreach (ZipArchiveEntry entry in archive.Entries) {
					using (Stream input = entry.Open()) {
						MemoryStream copy = new MemoryStream();
						input.CopyTo(copy);
						parts[entry.FullName.TrimStart('/')] = copy.ToArray();
					}
				}
			}
			XDocument rootRels = Part("_rels/.rels");
			workbookPart = "xl/workbook.xml";
			if (rootRels != null) {
				foreach (XElement relation in rootRels.Root.Elements(PackageRel + "Relationship")) {
					if (((string)relation.Attribute("Type")).EndsWith("/officeDocument")) {
						workbookPart = ((string)relation.Attribute("Target")).TrimStart('/');
					}
				}
			}
			workbook = Part(workbookPart);
			if (workbook == null) {
				throw new ComponentException(108, "The file is not an Excel workbook: it has no workbook part.");
			}
			workbookRels = Part(RelsOf(workbookPart)) ?? new XDocument(new XElement(PackageRel + "Relationships"));
			contentTypes = Part("[Content_Types].xml");
			Dictionary<string, string> targets = new Dictionary<string, string>();
			string sharedPart = null;
			stylesPart = null;
			stylesDocument = null;
			foreach (XElement relation in workbookRels.Root.Elements(PackageRel + "Relationship")) {
				string target = Resolve(workbookPart, (string)relation.Attribute("Target"));
				targets[(string)relation.Attribute("Id")] = target;
				string type = (string)relation.Attribute("Type");
				if (type.EndsWith("/sharedStrings")) {
					sharedPart = target;
				}
				else if (type.EndsWith("/styles")) {
					stylesPart = target;
				}
			}
			sharedStrings = new List<string>();
			XDocument shared = sharedPart == null ? null : Part(sharedPart);
			if (shared != null) {
				foreach (XElement item in shared.Root.Elements(Main + "si")) {
					sharedStrings.Add(string.Concat(item.Descendants(Main + "t").Where(t => t.Parent.Name != Main + "rPh").Select(t => t.Value)));
				}
			}
			styleFormats = null;
			numberFormats = new Dictionary<string, string>();
			XDocument styles = stylesPart == null ? null : Part(stylesPart);
			stylesDocument = styles;
			if (styles != null) {
				XElement formats = styles.Root.Element(Main + "numFmts");
				if (formats != null) {
					foreach (XElement format in formats.Elements(Main + "numFmt")) {
						numberFormats[(string)format.Attribute("numFmtId")] = (string)format.Attribute("formatCode");
					}
				}
				XElement xfs = styles.Root.Element(Main + "cellXfs");
				if (xfs != null) {
					styleFormats = xfs.Elements(Main + "xf").Select(x => (string)x.Attribute("numFmtId")).ToList();
				}
			}
			sheets = new List<Sheet>();
			XElement list = workbook.Root.Element(Main + "sheets");
			if (list != null) {
				foreach (XElement element in list.Elements(Main + "sheet")) {
					Sheet sheet = new Sheet();
					sheet.Name = (string)element.Attribute("name");
					sheet.Id = (string)element.Attribute("sheetId");
					sheet.RelationId = (string)element.Attribute(Rel + "id");
					string state = (string)element.Attribute("state");
					sheet.Hidden = state == "hidden" || state == "veryHidden";
					string target;
					sheet.Part = sheet.RelationId != null && targets.TryGetValue(sheet.RelationId, out target) ? target : null;
					sheets.Add(sheet);
				}
			}
			sheetIndex = -1;
			row = -1;
			column = -1;
		}

		private void LoadCells(Sheet sheet) {
			sheet.Rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();
			sheet.Document = sheet.Part == null ? null : Part(sheet.Part);
			if (sheet.Document == null) {
				sheet.Document = new XDocument(new XElement(Main + "worksheet", new XElement(Main + "sheetData")));
				return;
			}
			XElement data = sheet.Document.Root.Element(Main + "sheetData");
			if (data == null) {
				return;
			}
			int nextRow = 0;
			foreach (XElement rowElement in data.Elements(Main + "row")) {
				string rowNumber = (string)rowElement.Attribute("r");
				int r = PY.FM(rowNumber) ? nextRow : int.Parse(rowNumber, CultureInfo.InvariantCulture) - 1;
				nextRow = r + 1;
				sheet.RowElements[r] = rowElement;
				SortedDictionary<int, Cell> cells = new SortedDictionary<int, Cell>();
				int nextColumn = 0;
				foreach (XElement cellElement in rowElement.Elements(Main + "c")) {
					string reference = (string)cellElement.Attribute("r");
					int c = PY.FM(reference) ? nextColumn : CellReferences.e(reference)[1] - 1;
					nextColumn = c + 1;
					Cell cell = new Cell();
					cell.Style = (string)cellElement.Attribute("s");
					XElement formula = cellElement.Element(Main + "f");
					cell.Formula = formula == null || PY.FM(formula.Value) ? null : formula.Value;
					cell.FormulaElement = formula;
					XElement value = cellElement.Element(Main + "v");
					string type = (string)cellElement.Attribute("t");
					switch (type) {
						case "s":
							cell.Value = value == null ? null : sharedStrings[int.Parse(value.Value, CultureInfo.InvariantCulture)];
							cell.Type = 0;
							break;
						case "inlineStr":
							XElement inline = cellElement.Element(Main + "is");
							cell.Value = inline == null ? "" : string.Concat(inline.Descendants(Main + "t").Where(t => t.Parent.Name != Main + "rPh").Select(t => t.Value));
							cell.Type = 0;
							break;
						case "str":
							cell.Value = value == null ? "" : value.Value;
							cell.Type = 0;
							break;
						case "b":
							cell.Value = value == null ? null : value.Value;
							cell.Type = 2;
							break;
						case "e":
							cell.Value = value == null ? null : value.Value;
							cell.Type = 4;
							break;
						case "d":
							DateTime date;
							cell.Value = value != null && DateTime.TryParse(value.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date.ToOADate().ToString("R", CultureInfo.InvariantCulture) : (value == null ? null : value.Value);
							cell.Type = 6;
							break;
						default:
							cell.Value = value == null ? null : value.Value;
							cell.Type = 1;
							break;
					}
					if (cell.Value != null || cell.FormulaElement != null) {
						cells[c] = cell;
					}
				}
				if (cells.Count > 0) {
					sheet.Rows[r] = cells;
				}
			}
		}

		private byte[] Save() {
			XElement list = workbook.Root.Element(Main + "sheets");
			if (list == null) {
				list = new XElement(Main + "sheets");
				workbook.Root.Add(list);
			}
			list.RemoveNodes();
			List<XElement> relations = workbookRels.Root.Elements(PackageRel + "Relationship").ToList();
			foreach (XElement relation in relations) {
				if ((string)relation.Attribute("Type") == WorksheetType && !sheets.Any(s => s.RelationId == (string)relation.Attribute("Id"))) {
					relation.Remove();
				}
				else if (((string)relation.Attribute("Type")).EndsWith("/calcChain")) {
					parts.Remove(Resolve(workbookPart, (string)relation.Attribute("Target")));
					relation.Remove();
				}
			}
			foreach (Sheet sheet in sheets) {
				if (sheet.RelationId == null) {
					int next = 1;
					while (workbookRels.Root.Elements(PackageRel + "Relationship").Any(r => (string)r.Attribute("Id") == "rId" + next)) {
						next++;
					}
					sheet.RelationId = "rId" + next;
					workbookRels.Root.Add(new XElement(PackageRel + "Relationship", new XAttribute("Id", sheet.RelationId), new XAttribute("Type", WorksheetType), new XAttribute("Target", Relative(workbookPart, sheet.Part))));
				}
				XElement entry = new XElement(Main + "sheet", new XAttribute("name", sheet.Name), new XAttribute("sheetId", sheet.Id));
				if (sheet.Hidden) {
					entry.Add(new XAttribute("state", "hidden"));
				}
				entry.Add(new XAttribute(Rel + "id", sheet.RelationId));
				list.Add(entry);
				if (sheet.Rows != null) {
					WriteSheet(sheet);
					parts[sheet.Part] = Bytes(sheet.Document);
				}
				EnsureContentType(sheet.Part);
			}
			XElement definedNames = workbook.Root.Element(Main + "definedNames");
			if (definedNames != null) {
				foreach (XElement name in definedNames.Elements(Main + "definedName").ToList()) {
					string local = (string)name.Attribute("localSheetId");
					if (!PY.FM(local) && int.Parse(local, CultureInfo.InvariantCulture) >= sheets.Count) {
						name.Remove();
					}
				}
			}
			XElement views = workbook.Root.Element(Main + "bookViews");
			if (views != null) {
				foreach (XElement view in views.Elements()) {
					XAttribute active = view.Attribute("activeTab");
					if (active != null && int.Parse(active.Value, CultureInfo.InvariantCulture) >= sheets.Count) {
						active.Value = "0";
					}
				}
			}
			if (recalculate) {
				XElement calc = workbook.Root.Element(Main + "calcPr");
				if (calc == null) {
					calc = new XElement(Main + "calcPr");
					workbook.Root.Add(calc);
				}
				calc.SetAttributeValue("fullCalcOnLoad", "1");
			}
			parts[workbookPart] = Bytes(workbook);
			parts[RelsOf(workbookPart)] = Bytes(workbookRels);
			if (contentTypes != null) {
				foreach (XElement item in contentTypes.Root.Elements(ContentTypes + "Override").ToList()) {
					string part = ((string)item.Attribute("PartName")).TrimStart('/');
					if (!parts.ContainsKey(part) && !sheets.Any(s => string.Equals(s.Part, part, StringComparison.OrdinalIgnoreCase))) {
						item.Remove();
					}
				}
				parts["[Content_Types].xml"] = Bytes(contentTypes);
			}
			MemoryStream output = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(output, ZipArchiveMode.Create, true)) {
				foreach (string name in new[] { "[Content_Types].xml" }.Concat(parts.Keys.Where(k => k != "[Content_Types].xml"))) {
					byte[] content;
					if (!parts.TryGetValue(name, out content)) {
						continue;
					}
					ZipArchiveEntry entry = archive.CreateEntry(name, CompressionLevel.Optimal);
					using (Stream stream = entry.Open()) {
						stream.Write(content, 0, content.Length);
					}
				}
			}
			return output.ToArray();
		}

		private void WriteSheet(Sheet sheet) {
			XElement root = sheet.Document.Root;
			XElement data = root.Element(Main + "sheetData");
			if (data == null) {
				data = new XElement(Main + "sheetData");
				root.Add(data);
			}
			data.RemoveNodes();
			foreach (KeyValuePair<int, SortedDictionary<int, Cell>> entry in sheet.Rows) {
				XElement rowElement;
				if (sheet.RowElements.TryGetValue(entry.Key, out rowElement)) {
					rowElement = new XElement(Main + "row", rowElement.Attributes().Where(a => a.Name.LocalName != "spans"));
				}
				else {
					rowElement = new XElement(Main + "row");
				}
				rowElement.SetAttributeValue("r", (entry.Key + 1).ToString(CultureInfo.InvariantCulture));
				foreach (KeyValuePair<int, Cell> item in entry.Value) {
					rowElement.Add(CellElement(CellReferences.G(item.Key + 1) + (entry.Key + 1), item.Value));
				}
				data.Add(rowElement);
			}
			XElement dimension = root.Element(Main + "dimension");
			if (dimension == null) {
				dimension = new XElement(Main + "dimension");
				root.AddFirst(dimension);
			}
			int current = sheetIndex;
			sheetIndex = sheets.IndexOf(sheet);
			dimension.SetAttributeValue("ref", Dimension(sheet));
			sheetIndex = current;
			if (sheet.FreezeRows >= 0 || sheet.FreezeColumns >= 0) {
				WriteFreeze(root, sheet.FreezeRows, sheet.FreezeColumns);
			}
			if (sheet.ColumnFormats.Count > 0) {
				WriteColumnStyles(sheet, root, data);
			}
		}

		private static XElement CellElement(string reference, Cell cell) {
			XElement element = new XElement(Main + "c", new XAttribute("r", reference));
			if (!PY.FM(cell.Style)) {
				element.Add(new XAttribute("s", cell.Style));
			}
			string value = cell.Value;
			int type = cell.Type;
			double number;
			DateTime date;
			if ((type == 1 || type == 6) && value != null && !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
				if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
					value = date.ToOADate().ToString("R", CultureInfo.InvariantCulture);
				}
				else {
					type = 0;
				}
			}
			if (type == 2) {
				element.Add(new XAttribute("t", "b"));
				value = value == null ? null : (value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ? "1" : "0");
			}
			else if (type == 4) {
				element.Add(new XAttribute("t", "e"));
			}
			else if (type != 1 && type != 6) {
				if (cell.Formula != null || cell.FormulaElement != null) {
					element.Add(new XAttribute("t", "str"));
				}
				else {
					element.Add(new XAttribute("t", "inlineStr"));
					element.Add(new XElement(Main + "is", new XElement(Main + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), value ?? "")));
					return element;
				}
			}
			if (cell.FormulaElement != null) {
				element.Add(new XElement(cell.FormulaElement));
			}
			else if (cell.Formula != null) {
				element.Add(new XElement(Main + "f", cell.Formula));
			}
			if (value != null) {
				element.Add(new XElement(Main + "v", value));
			}
			return element;
		}

		/// <summary>Gives each column that m formatted a &lt;col&gt; entry with a style of that number format.</summary>
		private void WriteColumnStyles(Sheet sheet, XElement root, XElement data) {
			XElement cols = root.Element(Main + "cols");
			if (cols == null) {
				cols = new XElement(Main + "cols");
				data.AddBeforeSelf(cols);
			}
			foreach (KeyValuePair<int, string> entry in sheet.ColumnFormats) {
				string number = (entry.Key + 1).ToString(CultureInfo.InvariantCulture);
				foreach (XElement old in cols.Elements(Main + "col").Where(c => (string)c.Attribute("min") == number && (string)c.Attribute("max") == number).ToList()) {
					old.Remove();
				}
				cols.Add(new XElement(Main + "col", new XAttribute("min", number), new XAttribute("max", number), new XAttribute("width", "12"),
					new XAttribute("style", StyleFor(entry.Value)), new XAttribute("customWidth", "1")));
			}
			List<XElement> ordered = cols.Elements(Main + "col").OrderBy(c => (int?)c.Attribute("min") ?? 0).ToList();
			cols.RemoveNodes();
			cols.Add(ordered);
		}

		private static void WriteFreeze(XElement root, int rows, int columns) {
			XElement views = root.Element(Main + "sheetViews");
			if (views == null) {
				views = new XElement(Main + "sheetViews", new XElement(Main + "sheetView", new XAttribute("workbookViewId", "0")));
				XElement data = root.Element(Main + "sheetData");
				XElement before = root.Element(Main + "sheetFormatPr") ?? root.Element(Main + "cols") ?? data;
				before.AddBeforeSelf(views);
			}
			XElement view = views.Element(Main + "sheetView");
			foreach (XElement old in view.Elements(Main + "pane").ToList()) {
				old.Remove();
			}
			if (rows <= 0 && columns <= 0) {
				return;
			}
			XElement pane = new XElement(Main + "pane");
			if (columns > 0) {
				pane.Add(new XAttribute("xSplit", columns.ToString(CultureInfo.InvariantCulture)));
			}
			if (rows > 0) {
				pane.Add(new XAttribute("ySplit", rows.ToString(CultureInfo.InvariantCulture)));
			}
			pane.Add(new XAttribute("topLeftCell", CellReferences.G(Math.Max(columns, 0) + 1) + (Math.Max(rows, 0) + 1)));
			pane.Add(new XAttribute("activePane", rows > 0 && columns > 0 ? "bottomRight" : rows > 0 ? "bottomLeft" : "topRight"));
			pane.Add(new XAttribute("state", "frozen"));
			view.AddFirst(pane);
		}

		private void EnsureContentType(string part) {
			if (contentTypes == null) {
				return;
			}
			string name = "/" + part;
			if (!contentTypes.Root.Elements(ContentTypes + "Override").Any(o => string.Equals((string)o.Attribute("PartName"), name, StringComparison.OrdinalIgnoreCase))) {
				contentTypes.Root.Add(new XElement(ContentTypes + "Override", new XAttribute("PartName", name), new XAttribute("ContentType", WorksheetContent)));
			}
		}

		private XDocument Part(string name) {
			byte[] content;
			if (name == null || !parts.TryGetValue(name, out content)) {
				return null;
			}
			using (MemoryStream stream = new MemoryStream(content)) {
				return XDocument.Load(stream);
			}
		}

		private static byte[] Bytes(XDocument document) {
			MemoryStream stream = new MemoryStream();
			if (document.Declaration == null) {
				document.Declaration = new XDeclaration("1.0", "UTF-8", "yes");
			}
			using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, new System.Xml.XmlWriterSettings { Encoding = new UTF8Encoding(false) })) {
				document.Save(writer);
			}
			return stream.ToArray();
		}

		private static string RelsOf(string part) {
			int slash = part.LastIndexOf('/');
			return (slash < 0 ? "" : part.Substring(0, slash + 1)) + "_rels/" + part.Substring(slash + 1) + ".rels";
		}

		private static string Resolve(string from, string target) {
			if (target.StartsWith("/")) {
				return target.TrimStart('/');
			}
			int slash = from.LastIndexOf('/');
			List<string> path = (slash < 0 ? "" : from.Substring(0, slash)).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			foreach (string piece in target.Split('/')) {
				if (piece == "..") {
					if (path.Count > 0) {
						path.RemoveAt(path.Count - 1);
					}
				}
				else if (piece != "." && piece.Length > 0) {
					path.Add(piece);
				}
			}
			return string.Join("/", path.ToArray());
		}

		private static string Relative(string from, string part) {
			int slash = from.LastIndexOf('/');
			string folder = slash < 0 ? "" : from.Substring(0, slash + 1);
			return part.StartsWith(folder) ? part.Substring(folder.Length) : "/" + part;
		}
	}
}
