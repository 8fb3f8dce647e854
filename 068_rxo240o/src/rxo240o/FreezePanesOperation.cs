using System;
using EvdeFen.Sql;

namespace rxo240o
{
    /// <summary>
    /// Freezes or unfreezes panes on one sheet at a given position, then saves the workbook.
    /// </summary>
    internal class FreezePanesOperation : WorkbookOperationBase, IOperation
    {

        public String NO()
        {
            string result = "";
            return result;
        }

        public void Ng(OperationContext file)
        {
            WorkbookFileManager manager = (WorkbookFileManager)file.vD("ExcelFileManager");
            WorkbookFile aFile = (WorkbookFile)file.vD("ExcelFile");
            if (manager == null || aFile == null)
            {
                throw new hU("Freeze", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
            }
            String sheet = file.vh("sheet");
            if (PY.FM(sheet))
            {
                throw LocalizedMessageTable.m("QueryException", "You must specify a sheet");
            }
            int[] position = new int[2];
            String freezePosition = file.vh("freezeposition");
            try
            {
                if (PY.Er(freezePosition, "unfreeze"))
                {
                    // Unfreezing is requested as position 1,1, the top-left cell, so nothing is
                    // frozen above or left of it.
                    position = new int[] { 1, 1 };
                }
                else
                {
                    position = CellReferences.j(freezePosition);
                    // Positions are 1-based; zero or negative row or column is rejected, and any
                    // parse failure is reported as the same invalid-position error.
                    if (position[0] <= 0 || position[1] <= 0)
                    {
                        throw LocalizedMessageTable.m("FreezeException", "Position is invalid: {0}.", new Object[] { freezePosition });
                    }
                }
            }
            catch (System.Exception)
            {
                throw LocalizedMessageTable.m("FreezeException", "Position is invalid: {0}.", new Object[] { freezePosition });
            }
            WorkbookOptions options = WorkbookOperationBase.G(file);

            ExcelWorkbook excelSheet = null;
            try
            {
                excelSheet = manager.a(aFile, options);
                excelSheet.X();

                ExcelWorksheet range = WorkbookOperationBase.r(excelSheet, sheet);
                // The 1-based position is converted to 0-based by subtracting IndexBase, so 3,2
                // becomes 2,1.
                range.m(position[0] - IndexBase, position[1] - IndexBase);

                // CloseFile picks between the two save calls, one with close and one without, on
                // the workbook after the freeze.
                bool closeFile = PY.Eb(file.vh("CloseFile"), false);
                if (closeFile)
                {
                    excelSheet.b(true);
                }
                else
                {
                    excelSheet.F(true);
                }
                file.Cx("result", "success");
                file.vU();
            }
            catch (System.Exception e)
            {
                throw new hU("Freeze", PY.gs(e), e);
            }
        }
        private static int IndexBase = 1;
    }
}
