using System;
using EvdeFen.Sql;

namespace rxo240o
{
    /// <summary>
    /// Inserts one row, or a batch of rows, into a sheet and reports the generated row id back to
    /// the caller.
    /// </summary>
    internal class FastInsertOperation : WorkbookOperationBase, IOperation
    {
        private OperationContext context;
        private int rowId;

        public String NO()
        {
            string result = "";
            return result;
        }

        public void Ng(OperationContext file)
        {
            FastRowAppender writer = null;
            context = file;

            String sheet;
            try
            {
                NMg.k("sheet", context);
                sheet = context.vh("sheet");
                sheet = TrimSheetName(sheet);
                WorkbookFileManager mgr = (WorkbookFileManager)file.vD("ExcelFileManager");
                WorkbookFile aFile = (WorkbookFile)context.vD("ExcelFile");
                if (mgr == null || aFile == null)
                {
                    throw new hU("FastInsert", LocalizedMessageTable.t("The necessary object {0} is missing", new Object[] { "ExcelFileManager or ExcelFile" }));
                }
                // The file path is resolved by the manager first when it is still empty, since the
                // writer is opened on that path.
                if (PY.FM(aFile.J))
                {
                    mgr.H(aFile);
                }
                writer = new FastRowAppender(aFile.J);
                bool batchInsert = PY.Eb(context.vh("batchInsert"), false);
                if(batchInsert) {
                    int batchCount = context.vS("RowValueAttr");
                    ReadAttributes("dataType", dataTypes);
                    ReadAttributes("cell", cells);
                    writer.H(sheet, cells, batchCount);
                    writer.t();
                    for(int i = 0; i < batchCount; i++) {
                        ReadAttributes(context.CA("RowValueAttr", i), values);
                        // In batch mode every row's value count must equal the data type count;
                        // any mismatch aborts the whole insert.
                        if(values.y() == dataTypes.y()) {
                            writer.H(values, dataTypes);
                        } else {
                            throw new hU("FastInsert", "The cells and values must match.");
                        }
                        // Row ids in a batch follow the writer's base row: with base 10, three
                        // rows get ids 11, 12 and 13.
                        rowId = writer.k() + i + 1;
                        context.Cx("RowId#", PY.Ft(rowId));
                    }
                } else {
                    ReadAttributes("value", values);
                    ReadAttributes("dataType", dataTypes);
                    ReadAttributes("cell", cells);

                    writer.H(sheet, cells, 1);
                    writer.t();
                    // A single insert needs at least one cell, with values, types and cells all
                    // the same count.
                    if (values.y() == dataTypes.y() && (cells.y() != 0 && values.y() == cells.y()))
                    {
                        writer.H(values, dataTypes);
                    }
                    else
                    {
                        throw new hU("FastInsert", "The cells and values must match.");
                    }
                    rowId = writer.k() + 1;
                    context.Cx("RowId", PY.Ft(rowId));
                }
                // The writer is saved before the row is emitted; the finally block always closes
                // it, even on failure.
                writer.F();
                context.vU();
            }
            catch (System.Exception e)
            {
                throw new hU("FastInsert", PY.gs(e), e);
            }
            finally
            {
                if (writer != null)
                {
                    try
                    {
                        writer.n();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Loads every indexed value of an attribute into the list, replacing its contents; a
        /// missing value becomes an empty string.
        /// </summary>
        private void ReadAttributes(String name, TypedList<String> list)
        {
            int count = context.vS(name);
            list.Clear();
            for (int i = 0; i < count; i++)
            {
                list.I(i, PY.EN(context.CA(name, i), ""));
            }
        }

        private TypedList<String> values = new TypedList<String>();
        private TypedList<String> dataTypes = new TypedList<String>();
        private TypedList<String> cells = new TypedList<String>();


        /// <summary>
        /// Cuts the sheet name at the first '#', or failing that at the first '!', so range or name
        /// suffixes are dropped; "Sheet1!A1:B2" becomes "Sheet1".
        /// </summary>
        private String TrimSheetName(String str)
        {
            int index = str.IndexOf("#");
            if (index == -1)
            {
                index = str.IndexOf("!");
            }
            if (index != -1)
            {
                str = StringUtil.X(str, 0, index);
            }
            return str;
        }
    }
}
