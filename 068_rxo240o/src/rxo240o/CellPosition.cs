using System.Linq;

namespace rxo240o
{
    /// <summary>
    /// Position of a cell in a workbook.
    /// </summary>
    internal sealed class CellPosition
    {
        /// <summary>
        ///  Original sheet index.
        /// </summary>
        public readonly int O;

        /// <summary>
        /// WorkSheet index, which starts from 1 to default sheet.
        /// </summary>
        public readonly int w;

        /// <summary>
        /// Row index.
        /// </summary>
        public readonly int m;

        /// <summary>
        /// Column index starting from 0.
        /// </summary>
        public readonly int f;

        public CellPosition(int originalIndex, int sheetIndex, int rowIndex, int columnIndex)
        {
            O = originalIndex;
            w = sheetIndex;
            m = rowIndex;
            f = columnIndex;
        }

        /// <summary>
        /// The default value for CellPosition.
        /// </summary>
        public static CellPosition c = new CellPosition(1, 255, 1, 0);
    }
}
