using System;
using System.Linq;

namespace rxo240o
{
    /// <summary>
    /// Streams a worksheet's XML and reports its dimension, column styles, rows and cells to the
    /// sheet handler; mEvenLocationStatus tracks where the parser is: 0 dimension, 1 cols, 2 row, 3
    /// cell, 4 value or inline text, 5 formula.
    /// </summary>
    internal sealed class WorksheetXmlReader : PartReaderBase, IXmlTokenizerReceiver, IPartCharReader
    {
        public WorksheetXmlReader(StreamLeafHandler leafHandler, object owner, IWorksheetListener sgHandler) : base(leafHandler, owner)
        {
            this.sgHandler = sgHandler;
            textScanner = new XmlTokenizer(this, owner);
            tsBuilder = new TokenNameTable();
        }

        /// <summary>
        /// Set a name space.
        /// </summary>
        /// <param name="nameSpace">Value of the name space.</param>
        public void E(string nameSpace)
        {
            this.nameSpace = nameSpace;
        }

        /// <summary>
        /// The method to do the scaning.
        /// </summary>
        /// <returns>True if there is more data to extract.</returns>
        public bool I()
        {
            bool result = dsh.UD();
            return result;
        }

        public override void NB(char[] array, int offset, int length)
        {
            textScanner.a(array, offset, length);
        }

        public override void Mx(string value)
        {
            // Text only counts inside a v or t element, so formula text under state 5 never
            // reaches the cell value.
            if (mEvenLocationStatus == 4)
            {
                cellInfo.Append(value);
            }
        }

        public void s(bool b)
        {
            textScanner.F(b);
        }

        /// <summary>
        /// This overidden method is called at the starting of an XML element.
        /// </summary>
        /// <param name="nameSpaceUri">NameSpace of the XML element.</param>
        /// <param name="localName">Local name of the XML element.</param>
        /// <param name="qualifiedName">Qualified name of the XML element.</param>
        /// <param name="isEmpty">Flag indicating whether this element is a empty one.</param>
        public override void f(string nameSpaceUri, string localName, string qualifiedName, bool isEmpty)
        {
            // to convert to local name when having prefix in the name
            if (this.nameSpace != null)
            {
                // Strips the prefix so the length switch below sees bare names such as "c" or
                // "row".
                localName = StringUtil.o(localName, this.nameSpace.Length);
            }

            int resultOffset = localName.Length;

            // Dispatches on name length first so most elements are ruled out without a string
            // comparison.
            switch (resultOffset)
            {
                case 1:
                    switch (localName[0])
                    {
                        case 'c':
                            // Cell attributes are read in state 3 by Rl.
                            mEvenLocationStatus = 3;
                            break;
                        case 't':
                        case 'v':
                            // Both the stored value and inline string text are gathered into the
                            // same cell buffer.
                            mEvenLocationStatus = 4;
                            break;
                        case 'f':
                            // State 5 keeps formula text out of the value; the closing f element
                            // returns to state 3.
                            mEvenLocationStatus = 5;
                            break;
                        case 'u':
                            break;
                    }
                    break;

                case 3:
                    if (localName.Equals("row"))
                    {
                        mEvenLocationStatus = 2;
                    }
                    else
                    {
                        // A col element only counts inside cols; its range and style are cleared
                        // so values from the previous col do not carry over.
                        if (mEvenLocationStatus == 1 && localName.Equals("col"))
                        {
                            rowInfo.MinColIndex = -1;
                            rowInfo.MaxColIndex = -1;
                            rowInfo.StyleValue = null;
                        }
                    }

                    break;
                case 4:
                    if (localName.Equals("cols"))
                    {
                        mEvenLocationStatus = 1;
                    }
                    break;
                default:
                    if (localName.Equals("dimension"))
                    {
                        mEvenLocationStatus = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// This overidden method is called at the ending of an XML element.
        /// </summary>
        /// <param name="nameSpaceUri">NameSpace of the XML element.</param>
        /// <param name="localName">Local name of the XML element.</param>
        /// <param name="qualifiedName">Qualified name of the XML element.</param>
        /// <param name="isEmpty">Flag indicating whether this element is a empty one.</param>
        public override void C(string nameSpaceUri, string localName, string qualifiedName, bool isEmpty)
        {
            // to convert to local name when having prefix in the name
            if (this.nameSpace != null)
            {
                localName = StringUtil.o(localName, this.nameSpace.Length);
            }

            // A finished cell is reported once, then its fields are cleared so the next cell
            // starts empty.
            if (mEvenLocationStatus == 3 && localName.Equals("c"))
            {

                // A cell with no column of its own is placed after the previous cell; the first
                // such cell in a row goes to column 1.
                if (cellInfo.ColIndex == -1 || cellInfo.ColIndex == 0)
                {
                    if (isFirstLoop == true)
                    {
                        // Without a usable row index the cell belongs to the row after the last one
                        if (cellInfo.RowIndex == 0 || cellInfo.RowIndex == lastRowIndex)
                        {
                            cellInfo.RowIndex = lastRowIndex + 1;
                        }

                        sgHandler.RK(cellInfo.RowIndex);
                        cellInfo.ColIndex = 1;
                        isFirstLoop = false;
                    }
                    else
                    {
                        // For example, after a cell in column 4, a cell with no reference lands in
                        // column 5.
                        cellInfo.ColIndex = lastColIndex + 1;
                    }
                }
                sgHandler.Mv(cellInfo.RowIndex, cellInfo.ColIndex, cellInfo.GetText(), cellInfo.Style, cellInfo.Type);
                lastColIndex = cellInfo.ColIndex;
                cellInfo.Reset();
                cellInfo.ColIndex = -1;
                cellInfo.Style = null;
                cellInfo.Type = null;
                // Back to row state, so further cells in the same row are picked up.
                mEvenLocationStatus = 2;
            }
            else
            {
                if (mEvenLocationStatus == 4 && ((localName.Equals("v")) || (localName.Equals("t"))))
                {
                    mEvenLocationStatus = 3;
                }
                else
                {
                    if (mEvenLocationStatus == 2 && localName.Equals("row"))
                    {
                        // The row end is reported, and isFirstLoop is reset so the next row's
                        // first unreferenced cell starts again at column 1.
                        sgHandler.Rg(cellInfo.RowIndex);
                        lastRowIndex = cellInfo.RowIndex;
                        isFirstLoop = true;
                    }
                    else
                    {
                        if (mEvenLocationStatus == 1 && localName.Equals("col"))
                        {
                            // Clamps the range to the sheet's 16384 columns; a min of 1 and max of
                            // 20000 becomes columns 1 to 16384.
                            int lastCol = Math.Min(rowInfo.MaxColIndex, MaxColumnCount);
                            int firstCol = Math.Max(rowInfo.MinColIndex, lastCol - MaxColumnCount);
                            for (int i = firstCol; i <= lastCol; i++)
                            {
                                sgHandler.YT(i, rowInfo.StyleValue);
                            }
                        }
                        else
                        {
                            if (mEvenLocationStatus == 5 && localName.Equals("f"))
                            {
                                mEvenLocationStatus = 3;
                            }
                        }
                    }
                }
            }
        }


        public override void UY()
        {
            base.UY();
            textScanner.c();
        }

        /// <summary>
        /// Handles one attribute name, with the value read from the text scanner according to the
        /// current element state.
        /// </summary>
        public void Rl(string value)
        {
            int charsLength = 0;
            int[] indexs = null;
            switch (mEvenLocationStatus)
            {
                case 3:
                    if (value.Length == 1)
                    {
                        switch (value[0])
                        {
                            case 'r':
                                charsLength = textScanner.d(readBufferChar, 0, readBufferChar.Length);
                                // Splits a reference such as "B3" into its row and column indexes.
                                indexs = CellReferences.c(readBufferChar, 0, charsLength);
                                // The row index only moves forward, and the handler is told only
                                // when it does.
                                if (cellInfo.RowIndex < indexs[0])
                                {
                                    cellInfo.RowIndex = indexs[0];
                                    sgHandler.RK(cellInfo.RowIndex);
                                }
                                cellInfo.ColIndex = indexs[1];
                                break;
                            case 's':
                                cellInfo.Style = textScanner.c(tsBuilder);
                                break;
                            case 't':
                                cellInfo.Type = textScanner.c(tsBuilder);
                                break;
                        }
                    }
                    break;
                case 1:

                    // The min and max attributes must be decimal integers, since int.Parse throws
                    // on anything else.
                    if (PY.Ek("min", value))
                    {
                        rowInfo.MinColIndex = int.Parse(textScanner.V());
                    }
                    else
                    {
                        if (PY.Ek("max", value))
                        {
                            rowInfo.MaxColIndex = int.Parse(textScanner.V());
                        }
                        else
                        {
                            if (PY.Ek("style", value))
                            {
                                rowInfo.StyleValue = textScanner.V();
                            }
                        }
                    }
                    break;
                case 2:
                    if (a(value, 'r'))
                    {
                        int rowIndex = ReadRowIndex();
                        cellInfo.RowIndex = rowIndex;
                        sgHandler.RK(rowIndex);
                    }
                    break;
                case 0:
                    if (PY.Ek("ref", value))
                    {
                        // Turns the dimension range into its four corner indexes, which are passed
                        // on in the same order.
                        int[] indexes = CellReferences.X(textScanner.V());
                        sgHandler.JZ(indexes[0], indexes[1], indexes[2], indexes[3]);
                    }
                    break;
                default:
                    break;
            }

        }

        public void MB(string value)
        {
            if (mEvenLocationStatus == 4)
            {
                // The scanner flag decides whether CRLF line breaks in the value are cut down to
                // LF.
                if (textScanner.d())
                {
                    value = PY.pX(value, "\r\n", "\n");
                }
                cellInfo.Append(value);
            }
        }


        public void q(bool b)
        {
            textScanner.k(b);
        }

        /// <summary>
        /// Judges if a string is a character.
        /// </summary>
        /// <param name="content">A string</param>
        /// <param name="character">A character</param>
        /// <returns>True or False</returns>
        private bool a(string content, char character)
        {
            return content.Length == 1 && content[0] == character;
        }

        /// <summary>
        /// Reads the cell's row index.
        /// </summary>
        /// <returns>The row index read from the digits of the value.</returns>
        private int ReadRowIndex()
        {
            int i;
            int length = textScanner.d(readBufferChar, 0, readBufferChar.Length);
            int value = 0;

            for (i = 0; i < length; i++)
            {
                int n = readBufferChar[i] - '0';
                value = value * 10 + n;
            }
            return value;
        }

        /// <summary>
        /// Number of columns a worksheet can hold.
        /// </summary>
        private const int MaxColumnCount = 16384;

        private IWorksheetListener sgHandler;

        private XmlTokenizer textScanner = null;

        private TokenNameTable tsBuilder = null;

        private CellInfo cellInfo = new CellInfo();

        private RowInfo rowInfo = new RowInfo();

        private bool isFirstLoop = true;

        private int mEvenLocationStatus = -1;

        /// <summary>
        /// Last column index.
        /// </summary>
        private int lastColIndex = 0;

        /// <summary>
        /// Last row index.
        /// </summary>
        private int lastRowIndex = 0;

        /// <summary>
        /// Read buffer.
        /// </summary>
        private char[] readBufferChar = new char[256];

        /// <summary>
        /// Name space.
        /// </summary>
        private string nameSpace = null;

        /// <summary>
        /// Holds the cell being read; text stays a single string until a second piece arrives, so
        /// the common one-piece value never makes a builder.
        /// </summary>
        private sealed class CellInfo
        {
            /// <summary>
            /// Row index.
            /// </summary>
            public int RowIndex;
            /// <summary>
            /// Column index.
            /// </summary>
            public int ColIndex;
            public string Type;
            public string Style;

            private JZB sb;

            private string value;

            /// <summary>
            /// Get the collected text.
            /// </summary>
            /// <returns>The collected text, or null if there is none.</returns>
            public string GetText()
            {
                if (sb != null)
                {
                    if (value != null)
                    {
                        sb.We(value);
                        value = null;
                    }
                    // Both branches give null for empty text, so callers never get an empty
                    // string.
                    return sb.F() == 0 ? null : sb.ToString();
                }
                else
                {
                    return value == null || value.Length == 0 ? null : value;
                }
            }

            public void Append(string v)
            {
                if (sb != null)
                {
                    sb.We(v);
                }
                else
                {
                    if (value == null)
                    {
                        value = v;
                    }
                    else
                    {
                        sb = new JZB(value.Length + v.Length);
                        sb.We(value).We(v);
                        value = null;
                    }
                }
            }

            /// <summary>
            /// Reset Method.
            /// </summary>
            public void Reset()
            {
                sb = null;
                value = null;
            }
        }

        /// <summary>
        /// Holds the col element being read: its inclusive min and max columns and its style.
        /// </summary>
        private sealed class RowInfo
        {
            /// <summary>
            /// Min Column index.
            /// </summary>
            public int MinColIndex;
            /// <summary>
            /// Max Column index.
            /// </summary>
            public int MaxColIndex;
            public string StyleValue;
        }
    }
}
