using System;
using EvdeFen.Sql;
using System.Data.Common;

namespace rxo240o
{
    /// <summary>
    /// Reads worksheet rows into the result set, applying header, skip, paging and null or empty
    /// value rules per connection and query settings.
    /// </summary>
    internal class FastGetOperation : WorkbookOperationBase, IOperation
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
                throw new hU("FastGet", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
            }
            IFastWorkbookFile excel = null;
            try
            {
                excel = manager.H(aFile);
            }
            catch (System.Exception e)
            {
                throw new hU("FastGet", PY.gs(e));
            }
            NMg.k("sheet", file);
            String sheet = file.vh("sheet");

            String[] nullValues = PY.Ja(file.vh("nullvalues"), ',');
            bool header = PY.Eb(connection.GetConnectionProperty("Header"), true);
            bool emptyAsNull = PY.Er(connection.GetConnectionProperty("emptyvaluemode"), "readasnull");
            bool nullAsEmpty = PY.Er(connection.GetConnectionProperty("nullvaluemode"), "readasempty");
            bool showEmptyRows = PY.Eb(connection.GetConnectionProperty("ShowEmptyRows"), false);
            bool ignoreCalcError = PY.Eb(connection.GetConnectionProperty("ignorecalcerror"), false);
            bool includeCustomNames = PY.Eb(file.vh("includecustomnames"), true);
            String dimension = PY.EN(connection.GetConnectionProperty("Dimension"), excel.w(sheet));
            bool ignoreDimension = PY.Eb(connection.GetConnectionProperty("IgnoreDimension"), false);
            bool includeResourceColumns = PY.Eb(connection.GetConnectionProperty("IncludeResourceColumns"), false);
            bool stringDecode = PY.Eb(connection.GetConnectionProperty("StringDecode"), false);
            bool oleDbCompat = PY.Eb(connection.GetConnectionProperty("EnableOleDbCompatibility"), false);
            int skipTop = PY.EO(connection.GetConnectionProperty("skipTop"), 0);


            // A row limit is honoured only when the query has no criteria; with criteria, -1 keeps
            // every row so filtering happens on the full set.
            int limit = -1;
            EvdeFen.Sql.SqlParser query = (EvdeFen.Sql.SqlParser)file.vD("query");
            if (query.GetSelect().GetCriteria() == null)
            {
                limit = query.GetSelect().GetLimit();
            }

            // A query offset is added to skipTop, so offset rows are skipped the same way as
            // skipTop rows, after the header.
            if (query.GetSelect().GetOffset() != -1)
            {
                skipTop += query.GetSelect().GetOffset();
            }

            String queryId = (String)file.vD("queryid");
            SheetRowEnumerator enumerator = null;
            try
            {
                StreamingReaderOptions info = new StreamingReaderOptions();
                info.B = true;
                info.E = ignoreCalcError;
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
                enumerator = excel.b(queryId, sheet, info);
            }
            catch (System.Exception e)
            {
                throw new hU("FastGet", PY.gs(e));
            }
            try
            {
                enumerator.Ug();
            }
            catch (System.Exception e)
            {
                throw new hU("FastGet", PY.gs(e));
            }

            // When the manager aggregates several files, row ids continue from the token saved by
            // the previous file instead of restarting at zero.
            int aggregateToken = 0;
            if (manager.E())
            {
                aggregateToken = PY.EO(file.vh("AggregateFilesToken"), 0);
            }

            int startRow = 0;
            CellPosition rangeInfo = enumerator.Uv();
            if (rangeInfo != null)
            {
                startRow = rangeInfo.m;
            }

            String[] internalCols = PY.Jb(file.vh("internalcolumns"), ";");
            int[] columnIndexes = new int[internalCols.Length];

            for (int i = 0; i < columnIndexes.Length; i++)
            {
                columnIndexes[i] = CellReferences.y(internalCols[i]);
            }
            OperationRecord rows = file.vW();
            rows.vB(true);

            // Slot 0 holds rowid, so worksheet columns start at index 1; for three internal
            // columns the map is rowid=0 and the columns at 1, 2, 3.
            SettingsMap columnMap = new SettingsMap();
            int offset = 1;
            for (int i = 0; i < internalCols.Length; i++)
            {
                String key = internalCols[i];
                columnMap.j(key, (i + offset));
            }

            columnMap.j("rowid", 0);
            rows.vZ(columnMap);

            int count = 0;
            int rowId = aggregateToken;
            try
            {
                bool hasMore = true;
                while (hasMore && enumerator.UU())
                {
                    object[] values = enumerator.UK();
                    // The first value of each enumerated row is its row index; the aggregate token
                    // shifts it so ids stay unique across files.
                    rowId = (int)values[0] + aggregateToken;

                    // Rows before the detected range start are skipped before the header check, so
                    // the header is taken from the first row inside the range.
                    if ((int)values[0] < startRow)
                    {
                        continue;
                    }
                    // The first row in range is treated as the header and dropped; the token is
                    // reduced by one so the next row id is not shifted past the skipped header.
                    if (header)
                    {
                        header = false;
                        if (aggregateToken > 0)
                        {
                            aggregateToken--;
                        }
                        continue;
                    }
                    // Only rows that would be shown count toward skipTop, so with ShowEmptyRows
                    // off, empty rows do not use up the skip count.
                    if (skipTop > 0)
                    {
                        if (showEmptyRows || !enumerator.UW())
                        {
                            skipTop--;
                        }
                        continue;
                    }
                    if (showEmptyRows || !enumerator.UW())
                    {
                        ObjectList row = new ObjectList(columnMap.d());
                        row.F(columnMap.d());
                        row.F(0, (object)PY.Ft(rowId));

                        for (int i = 0; i < internalCols.Length && i < values.Length - 1; i++)
                        {
                            object value = values[columnIndexes[i]];
                            // A null cell or one matching a nullvalues entry stays null unless
                            // nullvaluemode is readasempty, in which case it becomes an empty
                            // string.
                            if (value == null || PY.EU(nullValues, value + ""))
                            {
                                if (nullAsEmpty)
                                {
                                    row.F(i + offset, (object)"");
                                }
                            }
                            else if ("".Equals(value))
                            {
                                // An empty string stays empty unless emptyvaluemode is readasnull,
                                // in which case the slot is left null.
                                if (!emptyAsNull)
                                {
                                    row.F(i + offset, (object)"");
                                }
                            }
                            else
                            {
                                row.F(i + offset, (object)(value + ""));
                            }
                        }

                        if (includeResourceColumns)
                        {
                            row.F(internalCols.Length - 1 + offset, (object)aFile.F);
                        }
                        rows.WQ(row);
                        file.vU();

                        count++;
                        // Paging stops the loop once count reaches the limit; -1 means no limit.
                        hasMore = (limit == -1) || (count < limit);
                    }
                }
                // The last row id is stored so the next file in the aggregate continues numbering
                // from it.
                if (manager.E())
                {
                    file.Cx("AggregateFilesToken", PY.Ft(rowId));
                    file.vU();
                }
                enumerator.UR();
            }
            catch (System.Exception e)
            {
                throw new hU("FastGet", PY.gs(e));
            }
        }
    }
}
