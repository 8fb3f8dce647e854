using System;

namespace rxo240o
{
    /// <summary>
    /// Leaf handler that collects the tables of a sheet.
    /// </summary>
    internal sealed class SheetTablesReader : PartReaderBase
    {
        private Jfg<string, string> sheetHashMap;

        private MJO<string> relationships;

        private string fileName;

        /// <summary>
        /// Initializes a new instance of the table leaf handler.
        /// </summary>
        /// <param name="leafHandler">Stream extractor handler.</param>
        /// <param name="owner">Handle begin read the excel file.</param>
        /// <param name="fileName">Name of the sheet the tables belong to.</param>
        /// <param name="relationships">Files holding the tables.</param>
        public SheetTablesReader(StreamLeafHandler leafHandler, object owner, string fileName, MJO<string> relationships) : base(leafHandler, owner)
        {
            this.relationships = relationships;
            this.fileName = fileName;
            sheetHashMap = new Jfg<string, string>();
        }


        /// <summary>
        /// Gets a HashMap of table name and its range.
        /// </summary>
        /// <returns>The table name and range.</returns>
        public Jfg<string, string> E()
        {
            return sheetHashMap;
        }

        /// <summary>
        /// Parses each related table part in turn through the same extractor, adding every table to
        /// the map.
        /// </summary>
        public override void UP()
        {
            using (JZl<string> entryEnumerator = relationships.E())
            {
                while (entryEnumerator.MoveNext())
                {
                    string fileTemp = entryEnumerator.Current;

                    dsh.RW(fileTemp);
                    dsh.UD();
                }
            }
        }

        /// <summary>
        /// This overidden method is called at the starting of an XML element.
        /// </summary>
        /// <param name="localName">Local name of the XML element.</param>
        /// <param name="isEmpty">Flag indicating whether this element is a empty one.</param>
        public override void YU(string localName, bool isEmpty)
        {
            if (localName.Equals("table"))
            {
                // Keys by display name, so the value reads as sheet name, "!", then the table's
                // ref, such as Sheet1!A1:C5.
                sheetHashMap.y(dsi.L("displayName"), CellReferences.n(fileName) + "!" + dsi.L("ref"));
            }
        }
    }
}
