namespace rxo240o
{
    /// <summary>
    /// This class creates the leaf handlers that read the parts of an XLSX file.
    /// </summary>
    internal sealed class LeafHandlerFactory : IArchiveListener
    {
        /// <summary>
        /// Holds reference to the ExtractorEngine object.
        /// </summary>
        private ArchiveExtractor myExtractor;
        private object owner;
        public LeafHandlerFactory(object owner)
        {
            this.owner = owner;

            // Create the IExtractorEngine object
            this.myExtractor = new ArchiveExtractor(this, owner);
        }

        /// <summary>
        /// This method adds a file set to the underlying extractor.
        /// </summary>
        /// <param name="entryName">Entryname of XLSX InputStreamSet.</param>
        public void m(string entryName)
        {
            myExtractor.UY(entryName);
            myExtractor.gW();
        }

        /// <summary>
        /// This method cleans up ExtractorEngine and protocol objects.
        /// </summary>
        public void c()
        {
            if (myExtractor != null)
            {
                myExtractor.o();
                myExtractor.Dispose();
                myExtractor = null;
            }
        }

        public WorkbookPartReader L()
        {
            StreamLeafHandler selfHandler = new Nih(myExtractor);
            WorkbookPartReader workBookLeafHandler = new WorkbookPartReader(selfHandler, owner);
            return workBookLeafHandler;
        }

        public SheetTablesReader j(string name, MJO<string> relationships)
        {
            StreamLeafHandler selfHandler = new Nih(myExtractor);
            SheetTablesReader tableLeafHandler = new SheetTablesReader(selfHandler, owner, name, relationships);
            return tableLeafHandler;
        }

        public RelationshipsPartReader r(string sID)
        {
            StreamLeafHandler selfHandler = new Nih(myExtractor);
            // The sheet's relationships part is found by its sheet id, so id 2 gives
            // xl/worksheets/_rels/sheet2.xml.rels.
            RelationshipsPartReader sheetRelLeafHandler = new RelationshipsPartReader(selfHandler, owner, "xl/worksheets/_rels/sheet" + sID + ".xml.rels");
            return sheetRelLeafHandler;
        }

        public WorksheetXmlReader p(string sheetName, IWorksheetListener sgHandler)
        {
            // Worksheets get the buffered NiC reader and are read piece by piece; every other part
            // uses Nih, which reads its file at once.
            StreamLeafHandler selfExtractor = new NiC(myExtractor);
            selfExtractor.RW(sheetName);
            WorksheetXmlReader spreadLeafHandler = new WorksheetXmlReader(selfExtractor, owner, sgHandler);
            return spreadLeafHandler;
        }

        public SharedStringsPartReader H()
        {
            StreamLeafHandler selfHandler = new Nih(myExtractor);
            SharedStringsPartReader sharedTableLeafHandler = new SharedStringsPartReader(selfHandler, owner);
            return sharedTableLeafHandler;
        }

        public RelationshipsPartReader q()
        {
            StreamLeafHandler selfHandler = new Nih(myExtractor);
            RelationshipsPartReader workbookRelLeafHandler = new RelationshipsPartReader(selfHandler, owner);
            return workbookRelLeafHandler;
        }

        public StylesPartReader I()
        {
            StreamLeafHandler selfHandler = new Nih(myExtractor);
            StylesPartReader stylesLeafHandler = new StylesPartReader(selfHandler, owner);
            return stylesLeafHandler;
        }

        public void a(WrappedStream b)
        {
            myExtractor.q(b);
            myExtractor.gW();
        }

        public ArchiveExtractor w() { return myExtractor; }
        public void YO(int namespacei, string[] qnames) { }
        public void JB(byte[] buffer, string name, long entityCode, int entityAddress) { }
        public void Yx(string[] content, bool[] isEscape) { }
        public void Ml(string startElement, int namespacei, int qnamei, string content, bool[] isEmpty) { }
        public void YA(int endElement, bool[] isClosing) { }
        public void Rv(int newIndex) { }

    }
}
