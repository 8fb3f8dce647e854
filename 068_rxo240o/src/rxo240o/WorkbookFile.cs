namespace rxo240o {
    /// <summary>A file handle.</summary>
    internal class WorkbookFile {
        /// <summary>An identifier for the handle.</summary>
        public string U = null;
        /// <summary>The canonical name of the file this handle represents.</summary>
        public string J = null;
        /// <summary>The original name of the file this handle represents.</summary>
        public string F = null;
        /// <summary>A reader that provides access to the file.</summary>
        public ExcelWorkbook y = null;
        /// <summary>A cursor that allows writes to the file.</summary>
        public IFastWorkbookFile drr = null;
        /// <summary>The storage type where this handle is located.</summary>
        public StorageLocation drs;
        public WorkbookFile(string id, string originalName, string canonicalName, StorageLocation storage) {
            this.U = id;
            F = originalName;
            if (PY.m(canonicalName, "File://", true)) {
                J = StringUtil.o(canonicalName, 7);
            }
            else {
                J = canonicalName;
            }

            this.drs = storage;
        }
    }
}
