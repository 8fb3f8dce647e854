namespace rxo240o {
    /// <summary>Manages Excel file access, routing requests to the handles for the given file URI.</summary>
    internal class WorkbookFileManager {
        /// <summary>The cached file handles.</summary>
        MJO<WorkbookFile> handles = new MJO<WorkbookFile>();
        /// <summary>The cached sheets from the DefineTables connection property.</summary>
        MJO<NMS> sheetDefinitions = new MJO<NMS>();
        /// <summary>The file manager for schema or data access.</summary>
        IFileStore fileManager = null;
        /// <summary>Whether files are being aggregated together, such that they look like a single, virtual file.</summary>
        bool aggregate = false;
        /// <summary>The handle of the file used for metadata discovery when files are aggregated.</summary>
        WorkbookFile metadataHandle = null;
        /// <summary>The storage type of the file or root URL of the Excel files.</summary>
        StorageLocation storageType = StorageLocation.None;
        /// <summary>The URI of the Excel file or folder on which the provider should operate.</summary>
        string uri = null;
        public WorkbookFileManager(DataConnectionBase connection, OperationContext settings) {
            uri = connection.GetConnectionProperty("URI");
            if (PY.FM(uri)) {
                uri = connection.GetConnectionProperty("ExcelFile");
            }

            // ExcelFile is read only when URI is empty; if both are empty the connection fails
            // here.
            if (PY.FM(uri)) {
                throw new hU("ExcelFileManager", "You must specify an Excel file or folder: Set the URI property to an .xlsx file or .xlsm file or a folder.");
            }

            storageType = StorageLocator.F(uri, (EvdeFen.Sql.IDataConnection)connection);
            if (storageType == StorageLocation.Local) {
                fileManager = new LocalFileStore();
            }
            else if (storageType != StorageLocation.None) {
                fileManager = new RemoteFileStore(connection, settings);
            }
            else {
                // A storage type of None means the path could not be resolved or reached.
                throw LocalizedMessageTable.m("ExcelFileManager", PY.GO("Excel file [{0}] does not exist or the driver does not have access to the specified path [{0}].", uri), new object[0]);
            }

            bool includeSubdirectories = connection.Jg("IncludeSubdirectories", false);
            int depth = connection.JU("DirectoryRetrievalDepth", -1);
            string pathSeparator = connection.GetConnectionProperty("PathSeparator");
            aggregate = connection.Jg("AggregateFiles", false);
            // All files found under the URI become handles up front; a depth of -1 is passed when
            // no retrieval depth is set.
            this.handles = fileManager.K(uri, storageType, includeSubdirectories, aggregate, depth, pathSeparator);
            if (aggregate) {
                string metadataUri = connection.GetConnectionProperty("MetadataDiscoveryURI");
                if (!PY.FM(metadataUri)) {
                    metadataHandle = GetOrAddHandle(PY.a(metadataUri));
                }
                else {
                    // With no metadata URI, the first handle found serves for metadata, so an
                    // empty folder leaves it null and fails below.
                    metadataHandle = handles.hf(0);
                }

                if (metadataHandle == null) {
                    throw new hU("ExcelFileManager", PY.GO("Metadata file [{0}] does not exist or the driver does not have access to the Metadata Discovery URI [{0}].", metadataUri));
                }
            }

            this.sheetDefinitions = ParseTableDefinitions(connection.GetConnectionProperty("DefineTables"));
        }
        /// <summary>Opens the cursor associated with the referenced file to allow writes.</summary>
        public IFastWorkbookFile H(WorkbookFile handle) {
            if (handle.drr == null) {
                fileManager.Re(handle);
            }

            return handle.drr;
        }
        /// <summary>Opens the reader associated with the referenced file to allow reads.</summary>
        public ExcelWorkbook a(WorkbookFile handle, WorkbookOptions properties) {
            if (handle.y == null) {
                fileManager.Yg(handle, properties);
            }

            return handle.y;
        }
        /// <summary>Returns a handle for the given canonical name.</summary>
        public WorkbookFile E(string name) {
            // An empty name picks the only file when exactly one handle exists; with more files it
            // returns null.
            if (PY.FM(name) && handles != null && handles.hD() == 1) {
                return handles.hf(0);
            }

            // Named lookups are refused when aggregating, since all files then act as one virtual
            // file.
            if (!PY.FM(name) && !aggregate) {
                return GetOrAddHandle(name);
            }

            return null;
        }
        /// <summary>Returns the underlying file handles.</summary>
        public MJO<WorkbookFile> a() {
            return handles;
        }
        /// <summary>Returns the file handles relevant to the given file name.</summary>
        public MJO<WorkbookFile> s(string name) {
            MJO<WorkbookFile> result = new MJO<WorkbookFile>();
            if (aggregate) {
                // When aggregating, callers see only the metadata file regardless of the name
                // asked for.
                result.Add(metadataHandle);
            }
            else if (PY.FM(name)) {
                result = handles;
            }
            else {
                result.Add(GetOrAddHandle(name));
            }

            return result;
        }
        /// <summary>Determines whether the connection looks like a single file, either aggregated or holding only one file.</summary>
        public bool X() {
            // && binds tighter than ||, so this is true when aggregating or when exactly one file
            // is present.
            return aggregate || handles != null && handles.hD() == 1;
        }
        /// <summary>Determines whether all Excel files are combined into a single virtual Excel file.</summary>
        public bool E() {
            return aggregate;
        }
        /// <summary>Determines whether files are aggregated or not stored locally.</summary>
        public bool n() {
            return aggregate || storageType != StorageLocation.Local;
        }
        /// <summary>Gets the root URL of the Excel file or folder.</summary>
        public string u() {
            return uri;
        }
        /// <summary>Returns the referenced sheet definition.</summary>
        public NMS X(string file, string table) {
            using (JZl<NMS> iterator = sheetDefinitions.E()) {
                while (iterator.MoveNext()) {
                    NMS definition = iterator.Current;
                    // When the connection looks like a single file, the file part of a definition
                    // is ignored and only the table name must match.
                    if ((PY.Er(file, definition.H) || X()) && PY.Er(table, definition.x)) {
                        return definition;
                    }
                }
            }

            return null;
        }
        /// <summary>Returns all sheet definitions that use a certain Excel file.</summary>
        public MJO<NMS> V(string file) {
            MJO<NMS> result = new MJO<NMS>();
            if (X() || PY.FM(file)) {
                // The shared list itself is returned, not a copy, so changes by the caller affect
                // the cached definitions.
                result = sheetDefinitions;
            }
            else {
                using (JZl<NMS> iterator = sheetDefinitions.E()) {
                    while (iterator.MoveNext()) {
                        NMS definition = iterator.Current;
                        if (PY.Er(file, definition.H)) {
                            result.Add(definition);
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>Adds the file under the given handle, making it part of the virtual file.</summary>
        public void r(WorkbookFile handle) {
            if (handle != null) {
                handles.Add(handle);
            }
        }
        /// <summary>Closes the file, deallocating the underlying references.</summary>
        public void L(WorkbookFile handle) {
            try {
                fileManager.RD(handle);
            } catch (System.Exception ex) {
                // Close failures are wrapped with their message so callers see a single exception
                // type.
                throw new hU("FileManager", PY.gs(ex), ex);
            }
        }
        /// <summary>Closes all Excel files, deallocating the underlying references.</summary>
        public void V() {
            if (handles != null) {
                using (JZl<WorkbookFile> iterator = handles.E()) {
                    while (iterator.MoveNext()) {
                        // Every handle is closed before the list is cleared; an exception here
                        // stops the loop and leaves the list intact.
                        fileManager.RD(iterator.Current);
                    }
                }

                handles.Clear();
            }

            metadataHandle = null;
        }
        /// <summary>Returns an existing file handle for the given file, or adds one for an existing local Excel file.</summary>
        private WorkbookFile GetOrAddHandle(string name) {
            WorkbookFile handle = null;
            using (JZl<WorkbookFile> iterator = handles.E()) {
                while (iterator.MoveNext()) {
                    WorkbookFile candidate = iterator.Current;
                    // A handle matches on either its original name or its identifier.
                    if (PY.Er(candidate.F, name) || PY.Er(candidate.U, name)) {
                        handle = candidate;
                        break;
                    }
                }
            }

            // A new handle is only made for an unlisted name with a supported extension that
            // exists as a local file; otherwise null is returned.
            if (handle == null && (PY.o(name, U[0], true) || PY.o(name, U[1], true)) && PY.E(name)) {
                try {
                    handle = new WorkbookFile(PY.F(name), name, name, StorageLocation.Local);
                    handles.Add(handle);
                } catch (System.Exception ex) {
                    throw new hU("ExcelFileManager", PY.gs(ex), ex);
                }
            }

            return handle;
        }
        /// <summary>Parses the sheets defined within the DefineTables property.</summary>
        private MJO<NMS> ParseTableDefinitions(string value) {
            MJO<NMS> result = new MJO<NMS>();
            if (!PY.FM(value)) {
                // Entries look like "Table=[file.xlsx]Sheet!A1:B2"; malformed or half-empty
                // entries are skipped silently.
                string[] entries = PY.V(value, true, ",", true);
                for (int i = 0; i < entries.Length; i++) {
                    string[] parts = PY.V(entries[i], false, "=", true);
                    if (parts.Length != 2 || PY.FM(parts[0]) || PY.FM(parts[1])) {
                        continue;
                    }

                    NMS definition = new NMS();
                    definition.x = parts[0];
                    // '!' is replaced with '#' before splitting out the file name and range.
                    parts[1] = PY.pX(parts[1], "!", "#");
                    // The check for ']' is made on the whole property value, not this entry, so an
                    // entry starting with '[' but lacking ']' in itself would fail at Substring.
                    if (parts[1].StartsWith("[") && value.Contains("]")) {
                        int end = parts[1].IndexOf("]");
                        definition.H = parts[1].Substring(1, end - 1);
                        // end + 2 skips the ']' and the separator that follows, so "[f.xlsx]#A1"
                        // leaves "A1".
                        string range = parts[1].Substring(end + 2);
                        if (range.StartsWith("[") && range.EndsWith("]")) {
                            // A range wrapped in brackets has them stripped.
                            definition.a = StringUtil.X(range, 1, range.Length - 1);
                        }
                        else {
                            definition.a = range;
                        }
                    }
                    else {
                        definition.a = parts[1];
                    }

                    result.Add(definition);
                }
            }

            return result;
        }
        /// <summary>Supported Excel file extensions.</summary>
        public static string[] U = new string[]{ ".xlsx", ".xlsm" };
    }
}
