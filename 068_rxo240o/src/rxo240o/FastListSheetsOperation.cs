using System;
using EvdeFen.Sql;
namespace rxo240o
{
    /// <summary>
    /// Lists each sheet with its hidden flag, the defined names, and, when requested, custom names,
    /// each as a TABLE row.
    /// </summary>
    internal class FastListSheetsOperation : WorkbookOperationBase, IOperation
    {
        private OperationContext context;

        public String NO()
        {
            string result = "";
            return result;
        }

        public void Ng(OperationContext file)
        {
            context = file;
            StreamingWorkbookReader excelFile = null;
            String fileName = null;

            try
            {
                bool includeCustomNames = PY.Eb(context.vh("includecustomnames"), false);
                WorkbookFileManager manager = (WorkbookFileManager)file.vD("ExcelFileManager");
                WorkbookFile aFile = (WorkbookFile)context.vD("ExcelFile");

                if (manager == null || aFile == null)
                {
                    throw new hU("FastListSheets", LocalizedMessageTable.t("The necessary object {0} is missing", new Object[] { "ExcelFileManager or ExcelFile" }));
                }
                fileName = aFile.F;
                if (PY.FM(aFile.J))
                {
                    manager.H(aFile);
                }
                StreamingReaderOptions info = new StreamingReaderOptions();
                info.O = true;
                info.dtr = includeCustomNames;
                excelFile = new StreamingWorkbookReader(aFile.J, info);

                foreach(NJv ecxsheet in excelFile.L()) {
                    context.Cx("sheet", ecxsheet.H);
                    context.Cx("ishidden", PY.Fb(ecxsheet.i));
                    context.Cx("TableType", "TABLE");
                    context.vU();
                }
                {
                    // The defined names are read and emitted once, after the sheet loop.
                    Jfg<String, String> names = excelFile.s();
                    JZh it = names.p();

                    while(it.WD()) {
                        String skey = (String) it.We();

                        context.Cx("sheet", skey);
                        context.Cx("value", names.y(skey));
                        context.Cx("TableType", "TABLE");
                        context.vU();
                    }
                }

                if(includeCustomNames) {
                    Jfg<String, String> customNames = excelFile.j();
                    JZh it = customNames.p();

                    while(it.WD()) {
                        String skey = (String) it.We();

                        context.Cx("sheet", skey);
                        context.Cx("value", customNames.y(skey));
                        context.Cx("TableType", "TABLE");
                        context.vU();
                    }

                }
            }
            catch (System.Exception e)
            {
                throw new hU("FastListSheets", LocalizedMessageTable.t("Failed to list sheets for file [{0}] . Error: {1}.", new Object[] { fileName, PY.gs(e) }), e);
            }
            finally
            {
                // The workbook is always closed here, whether listing succeeded or failed.
                if (excelFile != null)
                {
                    excelFile.c();
                }
            }
        }

        private Object syncLock = new Object();
    }
}
