using System;
using System.ComponentModel;
using EvdeFen.Sql;

namespace rxo240o
{
    /// <summary>
    /// Describes the table columns: names from the header row, types detected by the chosen scheme,
    /// plus a RowId key and an optional URI column.
    /// </summary>
    internal class FastGetHeaderOperation : WorkbookOperationBase, IOperation
    {

        public String NO()
        {
            string result = "";
            return result;
        }

        public void Ng(OperationContext file)
        {
            IDataConnection connection = (IDataConnection)file.vD("connection");
            WorkbookFileManager manager = (WorkbookFileManager)file.vD("ExcelFileManager");
            WorkbookFile aFile = (WorkbookFile)file.vD("ExcelFile");

            if (manager == null || aFile == null)
            {
                throw new hU("FastGetHeader", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
            }
            IFastWorkbookFile excel = null;
            try
            {
                excel = manager.H(aFile);
            }
            catch (System.Exception e)
            {
                throw new hU("FastGetHeader", PY.gs(e));
            }

            bool header = PY.Eb(connection.GetConnectionProperty("Header"), true);
            bool ignoreCalcError = PY.Eb(connection.GetConnectionProperty("ignorecalcerror"), false);
            bool useSimpleNames = PY.Eb(connection.GetConnectionProperty("UseSimpleNames"), false);
            bool includeCustomNames = PY.Eb(file.vh("includecustomnames"), true);
            String dimension = connection.GetConnectionProperty("Dimension");
            bool ignoreDimension = PY.Eb(connection.GetConnectionProperty("IgnoreDimension"), false);
            bool stringDecode = PY.Eb(connection.GetConnectionProperty("StringDecode"), false);
            bool oleDbCompat = PY.Eb(connection.GetConnectionProperty("EnableOleDbCompatibility"), false);

            // scanDepth is how many rows are read to infer names and types; it is one more when
            // there is a header, since that row is not data.
            int scanDepth = 1;
            bool scanRows = false;

            bool noTypeDetection = false;
            bool columnStyle = false;

            String type = WorkbookOperationBase.a(file, "typedetectionscheme", "NONE");
            int skipTop = PY.EO(connection.GetConnectionProperty("skipTop"), 0);

            if (PY.Er(type, "rowscan"))
            {
                scanRows = true;
                scanDepth = PY.EO(file.vh("rowScandepth"), 1);
                if (header)
                {
                    scanDepth++;
                }
            }
            else if (PY.Er(type, "none"))
            {
                noTypeDetection = true;
            }
            else if (PY.Er(type, "columnstyle"))
            {
                scanRows = true;
                columnStyle = true;
                scanDepth = PY.EO(file.vh("rowScandepth"), 1);
                if (header)
                {
                    scanDepth++;
                }
            }

            NMg.k("sheet", file);
            String sheet = file.vh("sheet");
            int firstColumn = -1;
            int lastColumn = -1;
            int rangeStartRow = -1;
            int startRow = 0;
            bool hasRange = false;
            SheetRangeReference range = null;
            SheetRowEnumerator enumerator = null;
            try
            {
                StreamingReaderOptions info = new StreamingReaderOptions();
                info.P = skipTop;
                info.E = ignoreCalcError;
                info.g = columnStyle;
                info.W = dimension;
                info.H = ignoreDimension;
                info.j = stringDecode;
                info.X = oleDbCompat;
                if (includeCustomNames)
                {
                    String workSheetId = excel.YZ(sheet, info);
                    if (workSheetId != null)
                    {
                        sheet = workSheetId;
                    }
                }
                range = SheetRangeReference.X(sheet);
                if (range != null)
                {
                    firstColumn = range.dtq.U;
                    lastColumn = range.dtq.J;
                    rangeStartRow = range.dtq.F;
                }
                enumerator = excel.YB(sheet, info);
                enumerator.Ug();
                CellPosition rangeInfo = enumerator.Uv();
                // A range in the sheet name takes precedence; the used range from the enumerator
                // is applied only when no explicit range was given.
                if (firstColumn == -1 && lastColumn == -1 && rangeInfo != null)
                {
                    firstColumn = rangeInfo.O;
                    lastColumn = rangeInfo.w;
                    startRow = rangeInfo.m;
                }
                // With no usable range information, the used range is computed from the scanned
                // rows instead, and the scan depth is taken from the connection.
                if (!CellReferences.z(rangeInfo))
                {
                    hasRange = true;
                    scanDepth = PY.EO(connection.GetConnectionProperty("rowScandepth"), 1);
                    if (header)
                    {
                        scanDepth++;
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new hU("FastGetHeader", PY.gs(e));
            }

            try
            {
                int processedCount = 0;
                int idx = 0;
                TypedList<object[]> list = new TypedList<object[]>();
                bool noRows = true;
                while (enumerator.UU())
                {
                    noRows = false;
                    object[] values = enumerator.UK();
                    int rowIdx = (int)values[idx];
                    if (rowIdx < startRow)
                    {
                        continue;
                    }
                    // Rows above an explicit range start are ignored so names and types come from
                    // inside the range.
                    if (rangeStartRow != -1 && rangeStartRow > rowIdx)
                    {
                        continue;
                    }
                    if (values != null)
                    {
                        list.Add(values);
                    }
                    processedCount++;
                    if (processedCount >= scanDepth)
                    {
                        break;
                    }
                }


                if (hasRange)
                {
                    CellPosition usedRange = GetUsedRange(list);
                    excel.m(sheet, CellReferences.lj(usedRange));
                    if (range == null)
                    {
                        firstColumn = usedRange.O;
                        lastColumn = usedRange.w;
                    }
                }
                // An empty sheet with a known last column still gets one blank row, so column
                // names are produced for the full width.
                if (noRows && lastColumn != -1)
                {
                    list.Add(new object[lastColumn - firstColumn + 2]);
                }
                // The width is lastColumn - firstColumn + 2 to include slot 0 for the row id;
                // columns 2 to 4 give width 4.
                String[] names = GetColumnNames(list, header, lastColumn - firstColumn + 2, useSimpleNames);
                int[] types = GetColumnTypes(list, enumerator.Ul(), header, scanRows, noTypeDetection);
                String[] headerNames = new String[0];

                String connItemsName = file.vh("headernames");
                if (!PY.FM(connItemsName))
                {
                    headerNames = PY.Jb(connItemsName, ",");
                }

                // Without computed range info, a last column beyond the detected columns is an
                // error rather than producing empty columns.
                if (!hasRange && lastColumn != -1 && lastColumn >= names.Length)
                {
                    throw LocalizedMessageTable.m("ExcelException", "The selected range is out of the index.");
                }
                Jfg<String, int> hashtable = new Jfg<String, int>();
                for (int i = 0; i < names.Length; i++)
                {
                    // 0x10 is the fallback type code, used when detection gave nothing for a
                    // column.
                    int typeCode = 0x10;
                    if (types != null && i < types.Length && types[i] != 0)
                    {
                        typeCode = types[i];
                    }
                    if (i == 0)
                    {
                        file.Cx("IsKey", "true");
                        file.Cx("IsReadOnly", "true");
                        file.Cx("Description", "The auto generated primary key of the table");
                        file.Cx("DataTypeName", ValueKindNames.b(typeCode));
                        file.Cx("InternalColumnName", "RowId");
                        file.Cx("ColumnName", "RowId");
                        hashtable.y(PY.Fa("RowId"), 1);
                    }
                    else
                    {
                        // Columns outside the first and last column bounds are skipped; -1 on
                        // either side means that side is unbounded.
                        if (!((firstColumn == -1 || firstColumn <= i) && (lastColumn == -1 || lastColumn >= i)))
                        {
                            continue;
                        }
                        String internalName = CellReferences.G(i);
                        file.Cx("InternalColumnName", internalName);
                        file.Cx("IsKey", "false");
                        file.Cx("IsReadOnly", "false");
                        file.Cx("Description", "The column is auto generated and mapped to a column in the worksheet");
                        file.Cx("DataTypeName", ValueKindNames.b(typeCode));

                        String columnName;
                        // Names from the headernames property override header-row names by
                        // position; an empty header-row name falls back to the internal name.
                        if(i < headerNames.Length) {
                            columnName = headerNames[i];
                        } else {
                            columnName = PY.FM(names[i]) ? internalName : names[i];
                        }


                        String data = PY.Fa(columnName);
                        // Duplicate names, compared after PY.Fa, get a numeric suffix: a second
                        // "Name" becomes "Name1", a third "Name2".
                        if (hashtable.ContainsKey(data))
                        {
                            int suffix = hashtable.y(data);
                            columnName = columnName + suffix;
                            hashtable.y(data, ++suffix);
                        }
                        else
                        {
                            hashtable.y(data, 1);
                        }
                        file.Cx("ColumnName", columnName);
                    }
                    file.vU();
                }
                bool includeResourceColumns = PY.Eb(connection.GetConnectionProperty("IncludeResourceColumns"), false);
                if (includeResourceColumns)
                {
                    file.Cx("IsKey", "false");
                    file.Cx("IsReadOnly", "true");
                    file.Cx("Description", "The URI that the row of data pertains to");
                    file.Cx("DataTypeName", "string");
                    file.Cx("InternalColumnName", "URI");
                    file.Cx("ColumnName", "URI");
                    file.vU();
                }
            }
            catch (System.Exception e)
            {
                throw new hU("FastGetHeader", PY.gs(e));
            }
            finally
            {
                if (enumerator != null)
                {
                    try
                    {
                        enumerator.UR();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Maps a cell value to a type code; 0 means no value, so empty cells do not affect column
        /// type detection.
        /// </summary>
        private int DetectType(object obj)
        {
            if (obj == null)
            {
                return 0;
            }
            if (obj is double)
            {
                return 8;
            }
            if (obj is int)
            {
                return 11;
            }
            if (obj is CellDate)
            {
                return 5;
            }
            if (obj is CellTime)
            {
                return 17;
            }
            if (obj is CellDateTime)
            {
                return 6;
            }
            if (obj is bool)
            {
                return 3;
            }
            return 16;
        }

        private String[] GetColumnNames(TypedList<object[]> list, bool header, int index, bool useSimpleNames)
        {
            // With no scanned rows, a two-slot array is returned: the row id slot and one column.
            if (list.y() <= 0)
            {
                return new String[2];
            }
            object[] values = list.b(0);
            // The array is at least as wide as the requested width, so short first rows still give
            // a slot for every column.
            int length = (index > values.Length) ? index : values.Length;
            String[] namesArray = new String[length];
            if (header)
            {
                for (int i = 0; i < namesArray.Length && i < values.Length; i++)
                {
                    if (useSimpleNames)
                    {
                        String str = NMg.I(values[i]);
                        namesArray[i] = PY.Fp((str == null) ? "" : str);
                    }
                    else
                    {
                        namesArray[i] = NMg.I(values[i]);
                    }
                }
            }
            return namesArray;
        }
      

        private int[] GetColumnTypes(TypedList<object[]> list, SheetColumn[] columns, bool header, bool scanRows, bool noTypeDetection)
        {
            int[] numArray = null;
            if (scanRows)
            {
                numArray = ScanColumnTypes(list, header);
            }
            else if (columns != null)
            {
                numArray = new int[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                {
                    if (noTypeDetection && i != 0)
                    {
                        numArray[i] = 0x10;
                    }
                    else
                    {
                        numArray[i] = columns[i].q();
                    }
                }
            }
            else
            {
                numArray = new int[] { 11 };
            }
            return numArray;
        }
        /// <summary>
        /// Merges detected types down each column: the first non-empty type is kept, and a
        /// conflicting later type turns the column to 0x10.
        /// </summary>
        private int[] ScanColumnTypes(TypedList<object[]> list, bool header)
        {
            int[] retval = null;
            int length = 0;
            int rowCount = list.y();
            // The header row is skipped so its text does not make every column a string.
            int index = header ? 1 : 0;
            while (index < rowCount)
            {
                object[] values = list.b(index);
                if (retval == null)
                {
                    length = values.Length;
                    retval = new int[length];
                }
                for (int i = 0; i < retval.Length && i < values.Length; i++)
                {
                    int typeCode = DetectType(values[i]);
                    if (typeCode != 0)
                    {
                        if (retval[i] == 0)
                        {
                            retval[i] = typeCode;
                        }
                        else if (retval[i] != typeCode)
                        {
                            retval[i] = 0x10;
                        }
                    }
                }
                index++;
            }
            return retval;
        }

        /// <summary>
        /// Finds the first and last non-null columns over the scanned rows, skipping slot 0, which
        /// holds the row id.
        /// </summary>
        private CellPosition GetUsedRange(TypedList<object[]> list)
        {
            int[] array = new int[] { 0x7fffffff, -2147483648, 1, 0 };
            bool flag = true;
            for (int i = 0; i < list.y(); i++)
            {
                object[] objArray = list.b(i);
                for (int j = 1; j < objArray.Length; j++)
                {
                    if (objArray[j] != null)
                    {
                        flag = false;
                        array[0] = System.Math.Min(array[0], j);
                        array[1] = System.Math.Max(array[1], j);
                    }
                }
                // The flag is never reset, so this counts the leading rows before the first
                // non-null cell is found.
                if (flag)
                {
                    array[2]++;
                }
            }
            // With no non-null cells at all, the range falls back to the single column 1.
            if ((array[0] == 0x7fffffff) && (array[1] == -2147483648))
            {
                array[0] = array[1] = 1;
            }
            return new CellPosition(array[0], array[1], array[2], array[3]);
        }

    }
}
