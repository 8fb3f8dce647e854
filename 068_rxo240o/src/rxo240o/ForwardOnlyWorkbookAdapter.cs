namespace rxo240o {
    /// <summary>Represents an Excel xlsx file and provides forward-only read access to its sheets.</summary>
    internal class ForwardOnlyWorkbookAdapter : IWorkbook, IForwardOnlyEngineListener {
        /// <summary>The Excel file the reader is open against.</summary>
        ForwardOnlyWorkbookEngine reader;
        /// <summary>Connection properties for the Excel file.</summary>
        WorkbookOptions properties;
        /// <summary>Whether no row limit was set in the connection properties.</summary>
        bool rowLimitUnset;
        /// <summary>The name of the sheet that is the focus for column, row and cell read APIs.</summary>
        string currentSheet;
        /// <summary>When true, date values use the 1904 date system.</summary>
        bool use1904;
        /// <summary>The current row index.</summary>
        int row;
        /// <summary>The current column index.</summary>
        int column;
        /// <summary>Whether the end of the current sheet has already been passed.</summary>
        bool pastEnd;
        /// <summary>Creates a new reader instance for the given Excel document.</summary>
        public ForwardOnlyWorkbookAdapter(ForwardOnlyWorkbookEngine workbook, WorkbookOptions connectionProperties) {
            reader = workbook;
            properties = connectionProperties;
            // A row limit of -1 marks the limit as unset; this flag later chooses how the cell
            // type is read in the type lookup.
            this.rowLimitUnset = connectionProperties.g == -1;
            // Row and column start at -1 so no cell matches until a sheet is focused, which resets
            // both to 0.
            this.row = -1;
            this.column = -1;
            this.pastEnd = false;
        }
        /// <summary>Opens the Excel document.</summary>
        public void gR() {
            if (properties.F) {
                reader.V((System.IO.Stream)properties.drx);
            }
            else {
                reader.H(properties.S);
            }

            // The date system must be read after the workbook is open, since it comes from the
            // open file.
            use1904 = F();
        }
        /// <summary>Closes the Excel document.</summary>
        public void gA() {
            reader.V();
        }
        /// <summary>Saves the Excel document.</summary>
        public void UU(bool overwrite) {
            // Saving is not supported by this reader, so this call throws and saves nothing.
            throw new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.save");
        }
        /// <summary>Creates a blank sheet in a workbook and writes it to a file.</summary>
        public void UR(string sheet) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.create");
        }
        /// <summary>Deletes the sheet with the specified name in a workbook.</summary>
        public void UA(string sheet) {
            throw new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.delete");
        }
        /// <summary>Retrieves all the sheets in the workbook; not available for this reader.</summary>
        public NJv[] gx() {
            return null;
        }
        /// <summary>Retrieves all the named cell ranges; not available for this reader.</summary>
        public Jfg<string, string> gO() {
            return null;
        }
        /// <summary>Returns the content of the given named cell range.</summary>
        public string Ux(string name) {
            return reader.o("NamedRange=" + name);
        }
        /// <summary>Returns the value of the sheet's 'dimension' attribute.</summary>
        public string gT() {
            return reader.o("Dimension");
        }
        /// <summary>Set the focus for column, row and cell read functions.</summary>
        public void UO(string sheet) {
            // Re-selecting the same sheet keeps the streaming position; only a different sheet
            // restarts the reader there.
            if (!PY.Er(currentSheet, sheet)) {
                reader.y(sheet);
                // A sheet with no first entry is marked as already past its end, so every cell
                // read returns null.
                pastEnd = !reader.t();
                currentSheet = sheet;
            }

            // Both indices reset even when the sheet is unchanged, so a caller can rescan from the
            // start only if the reader has not yet moved beyond the cells it needs.
            row = 0;
            column = 0;
        }
        /// <summary>Gets the logical index of the current column.</summary>
        public int gB() {
            return column;
        }
        /// <summary>Gets the logical index of the current row.</summary>
        public int gZ() {
            return row;
        }
        /// <summary>Gets the textual value of the current cell, formatted for the given type.</summary>
        public string UT(string type) {
            if (pastEnd) {
                return null;
            }

            string value = null;
            // The reader only moves forward: asking for a cell before the current position yields
            // BeyondCell and no value.
            int position = Locate(row, column);
            if (position == PastEndOfSheet) {
                // Once past the end, this and every later read on the sheet return null at once
                // without touching the reader.
                pastEnd = true;
            }
            else if (position == AtCell) {
                value = reader.L();
            }

            if (value == null) {
                // A missing cell becomes "" only when that option is set; otherwise it stays null.
                if (properties.a) {
                    value = "";
                }
            }
            else if (value.Equals("")) {
                // An empty stored value is turned into null only when that option is set, so the
                // two options can map missing and empty cells either way.
                if (properties.dry) {
                    value = null;
                }
            }
            else {
                // Values are parsed with the invariant culture because stored numbers always use
                // '.' as the decimal separator.
                value = NMg.b(value, type, use1904, System.Globalization.CultureInfo.InvariantCulture);
            }

            return value;
        }
        /// <summary>Gets the raw value of the current cell as a string.</summary>
        public string UQ() {
            if (pastEnd) {
                return null;
            }

            string value = null;
            int position = Locate(row, column);
            if (position == PastEndOfSheet) {
                pastEnd = true;
            }
            else if (position == AtCell) {
                value = reader.b();
            }

            if (value == null) {
                if (properties.a) {
                    value = "";
                }
            }
            else if (value.Equals("")) {
                if (properties.dry) {
                    value = null;
                }
            }
            else {
                // Raw values still go through the "string" path so _xHHHH_ escapes are decoded.
                value = NMg.b(value, "string", use1904, System.Globalization.CultureInfo.InvariantCulture);
            }

            return value;
        }
        /// <summary>Gets the type of the current cell as a string.</summary>
        public string UM() {
            if (pastEnd) {
                // Cells past the end and cells with no stored content report "string", matching
                // the null or empty value they return.
                return "string";
            }

            int position = Locate(row, column);
            if (position == PastEndOfSheet) {
                pastEnd = true;
                return "string";
            }

            if (position == AtCell) {
                // The type lookup used depends on whether a row limit was set in the connection
                // properties.
                string cellType = this.rowLimitUnset ? reader.w(reader.a()) : reader.F();
                return NMg.t(cellType);
            }

            return "string";
        }
        /// <summary>Set the row index of the Excel cell pointer for the next getCell* operation.</summary>
        public void UB(int index) {
            if (index != row) {
                this.row = index;
            }
        }
        /// <summary>Set the column index of the Excel cell pointer for the next getCell* operation.</summary>
        public void UZ(int index) {
            if (index != column) {
                this.column = index;
            }
        }
        /// <summary>Sets the value of the current cell.</summary>
        public void RQ(string value) {
            throw new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.setCellValue");
        }
        /// <summary>Sets the type of the current cell as a string.</summary>
        public void RM(string type) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.setCellType");
        }
        /// <summary>Set a formula at the current cell position.</summary>
        public void RJ(string formula) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.setCellFormula");
        }
        /// <summary>Set the format of the current column.</summary>
        public void Ri(string format) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.setColFormat");
        }
        /// <summary>Force a recalculation of all formulas.</summary>
        public void UJ() {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.recalculate");
        }
        /// <summary>Inserts the specified number of rows in the current sheet.</summary>
        public void Yh(int position, int count) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.insertRows");
        }
        /// <summary>Inserts the specified number of columns in the current sheet.</summary>
        public void YC(int position, int count) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.insertColumns");
        }
        /// <summary>Deletes the specified number of rows from the current sheet.</summary>
        public void Yf(int position, int count) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.deleteRows");
        }
        /// <summary>Deletes the specified number of columns from the current sheet.</summary>
        public void YP(int position, int count) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.deleteColumns");
        }
        /// <summary>Freezes the active sheet at the given position.</summary>
        public void YY(int rowCount, int columnCount) {
            new hU("ExcelException", "The \"{0}\" method is not supported.", "ExcelDocReader.freeze");
        }
        /// <summary>Determines which epoch to use to interpret date-type cell values.</summary>
        public bool F() {
            // A missing or unreadable Use1904 value falls back to false, the 1900 date system.
            return PY.Eb(reader.o("Use1904"), false);
        }
        /// <summary>Logs the given error message.</summary>
        public void YD(int level, string message) {
            if (properties.D != null) {
                EvdeFen.Sql.ILogger logger = properties.D;
                // The level argument is ignored; every message is logged at level 1.
                logger.Log(1, (EvdeFen.Sql.ILogModule)ExcelLogModule.wf, "Error: {0}", new object[] { message });
            }
        }
        /// <summary>Advances the streaming reader until it reaches the given cell or passes it.</summary>
        private int Locate(int targetRow, int targetColumn) {
            // The current entry is checked before advancing, so a reader already on the target
            // cell is not moved.
            do {
                int currentRow = reader.w();
                int currentColumn = reader.a();
                // Cells are assumed to arrive in row-major order; anything after the target means
                // the target has no stored content.
                if (currentRow > targetRow || (currentRow == targetRow && currentColumn > targetColumn)) {
                    return BeyondCell;
                }

                if (currentRow == targetRow && currentColumn == targetColumn) {
                    return AtCell;
                }
            } while (reader.t());

            // The reader is exhausted; the caller records this so it never advances again on this
            // sheet.
            return PastEndOfSheet;
        }
        /// <summary>The reader is positioned at the requested cell.</summary>
        private static int AtCell = 1;
        /// <summary>The reader ran past the end of the current sheet.</summary>
        private static int PastEndOfSheet = 2;
        /// <summary>The reader is already beyond the requested cell, which has no stored content.</summary>
        private static int BeyondCell = 3;
    }
}
