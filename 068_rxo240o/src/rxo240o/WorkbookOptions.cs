namespace rxo240o {
    /// <summary>Portable Excel read/write connection properties.</summary>
    internal class WorkbookOptions {
        /// <summary>
        /// Fields without a comment are set by callers; only F, L and a get explicit defaults.
        /// </summary>
        public bool U;
        public bool J;
        /// <summary>Whether the file input is read from a stream.</summary>
        public bool F;
        public bool L;
        /// <summary>
        /// A value of -1 marks the row limit as unset.
        /// </summary>
        public int g;
        public string o;
        /// <summary>The URI of the current Excel file.</summary>
        public string S;
        public string w;
        /// <summary>Provider-supplied logging interface.</summary>
        public EvdeFen.Sql.ILogger D;
        public System.Globalization.CultureInfo x;
        public Jfg<string, bool> drw;
        public Jfg<string, string> N;
        /// <summary>The Excel (XLSX) stream to read when the input is a stream.</summary>
        public object drx;
        public string B;
        /// <summary>Whether empty cell values are returned as null.</summary>
        public bool dry;
        /// <summary>Whether missing cells are returned as empty strings instead of null.</summary>
        public bool a;
        public bool drz;
        public bool R;
        public string[] dsa;
        public WorkbookOptions() {
            this.F = false;
            this.L = false;
            this.a = false;
        }
    }
}
