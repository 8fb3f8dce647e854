/*
 * Opens, writes, appends to, deletes from and extracts from an archive whose entries are kept as
 * hRQ records in base.U. MNh reads an archive from S, from the path in jqe or from archiveData
 * into the hBM in O. LoadEntries then rebuilds base.U so that entry i matches archive item i, and
 * Mhg, MhU, EE and t rely on that match. MNS and z write entries through an hBS writer built
 * around the compressor that cx() picks from compressionMethod, and a() turns each entry into an
 * hBQ header followed by streamed data. Settings come either from the setters or by name through
 * Ax, and hDC.U is set to 1 after a load, to 2 during write and delete passes, and back to 0
 * afterwards.
 */
using System;
using System.IO;

namespace rxo240o {
    /// <summary>
    /// Besides deriving from hDf, the class implements hDP, and MNS hands this instance to the hBD
    /// writer as its hDP argument when jqb is set.
    /// </summary>
    internal class hRN : hDf, hDP {
        /// <summary>
        /// Reader for the currently loaded archive. MNh replaces it with an hBM and z replaces it
        /// with an hBh, while cd() calls its n(). Mhg, EE, MhU, MNC and MNf all call it directly,
        /// so one of these loaders must have run first.
        /// </summary>
        protected internal hBM O;
        /// <summary>
        /// In-memory archive bytes. MNh reads from them only when S is null and they are non-empty,
        /// z and t call q with errors 121 and 122 when they are non-empty, and MhK sets the field
        /// back to null.
        /// </summary>
        private byte[] archiveData = null;

        /// <summary>
        /// Text handed to the writer through MPM in MNS and z. LoadEntries replaces it with the
        /// loaded archive's J, and a(string) stores null as empty.
        /// </summary>
        protected internal string ksv = "";
        /// <summary>
        /// Read back through n() and copied into every written header by d.fc(n()) in a(); Ax
        /// exposes it as "markastext".
        /// </summary>
        internal bool ksw = false;
        /// <summary>
        /// Exposed as "enablestreamingencryption". MNS calls q(106, ...) when a password is
        /// combined with streamed output only while this is false.
        /// </summary>
        internal bool ksx = false;
        /// <summary>
        /// Archive-wide unique-key flag. w(bool) copies it to every entry, and a() uses it in place
        /// of the entry's own flag whenever the archive-wide password is not empty.
        /// </summary>
        internal bool Q = false;
        /// <summary>
        /// Passed to every hBM constructor in MNh.
        /// </summary>
        private bool ignoreVersion = false;
        /// <summary>
        /// When true, entries written with encryption algorithm 0 get d.w(true) instead of a
        /// precomputed checksum, which spares getChecksum's extra full read of the input.
        /// </summary>
        private bool useFileModifiedByte = false;
        /// <summary>
        /// Copied to the temporary appender in z through E(d()).
        /// </summary>
        private bool inheritPermissions = false;
        /// <summary>
        /// Archive-wide password; null is stored as empty. When it is not empty, a() uses it
        /// together with Q and encryptionAlgorithm instead of the per-file password, key flag and
        /// algorithm.
        /// </summary>
        private string password = "";
        /// <summary>
        /// Used by a() only when the archive-wide password is set; otherwise the per-entry
        /// algorithm applies.
        /// </summary>
        private int encryptionAlgorithm = 0;
        /// <summary>
        /// Handed to a new writer through MPJ(c()) in MNS.
        /// </summary>
        private long startingOffset = 0L;
        /// <summary>
        /// Selects the compressor in cx() and the method code set in a(). The values 0, 1 and 2 are
        /// handled explicitly; any other value gets the same compressor as 0 in cx() but no method
        /// code in a().
        /// </summary>
        private int compressionMethod = 0;
        /// <summary>
        /// Passed to hAP as its second argument when compressionMethod is 1.
        /// </summary>
        private int subAllocSize = 64;
        /// <summary>
        /// Passed to hAP as its first argument when compressionMethod is 1.
        /// </summary>
        private int maxModelOrder = 16;
        /// <summary>
        /// Passed to hAh when compressionMethod is 2.
        /// </summary>
        private int blockSize = 9;
        /// <summary>
        /// When false, MNS keeps the writer in ktl and switches writeStep to kPostWrite, so the
        /// next MNS call adds entries to the same output instead of starting a new one.
        /// </summary>
        private bool closeArchiveAfterCompress = true;

        private static int kPreWrite = 0;
        private static int kPostWrite = 1;
        /// <summary>
        /// kPreWrite makes the next MNS build a new writer, and kPostWrite makes it reuse ktl and
        /// call b() instead. It goes back to kPreWrite when a write finishes with I() true, after
        /// any exception in MNS, and in MNe.
        /// </summary>
        private int writeStep = kPreWrite;

        /// <summary>
        /// Forces d.m(true) on every header written by a() and MfB(true) on a writer built by MNS,
        /// whatever the data size.
        /// </summary>
        private bool forceZip64Format = false;
        /// <summary>
        /// Consulted by ResolveEncoding only when hBA.RX(jpm) is true.
        /// </summary>
        private bool useIBM437AsDefaultEncoding = true;
        /// <summary>
        /// Set by LoadEntries and cleared by MNe. EE calls MNh first while it is false, so that O
        /// and base.U are filled.
        /// </summary>
        private bool archiveRead = false;
        /// <summary>
        /// Only stored, reset and reported here, through s() and Ax.
        /// </summary>
        private bool enableDeleteFileEvents = false;
        /// <summary>
        /// Handed to O through O.E right after MNh creates the reader.
        /// </summary>
        private bool usePlatformCompressionApi = false;
        /// <summary>
        /// Writer for the current MNS sequence. It stays set between calls while
        /// closeArchiveAfterCompress is false and is cleared once the write completes with I()
        /// true.
        /// </summary>
        internal hBS ktl = null;

        /// <summary>
        /// The second argument goes to the base constructor. The first is stored in hDC.x only when
        /// it is an iOe, which is the case s(int, string[]) needs in order to call YQ on it;
        /// otherwise x is left as the base set it.
        /// </summary>
        public hRN(Object streamToCloseOnDispose, Object dataStreamer) : base(dataStreamer) {
            if (streamToCloseOnDispose is iOe) {
                ((hDC)this).x = (iOe) streamToCloseOnDispose;
            }
        }

        /// <summary>
        /// Passes only count on to L, together with jqe and jqc. The copy loop in a() makes the
        /// same kind of call, with null and zero, when shouldReportProgress is set.
        /// </summary>
        public void PD(byte[] data, int offset, int count)
        {
            L(data, count, jqe, jqc);
        }
        public void y(long i) {
            startingOffset = i;
        }
        public long c() {
            long ret__ = startingOffset;
            return ret__;
        }
        public bool d() {
            bool ret__ = inheritPermissions;
            return ret__;
        }
        public void E(bool b) {
            inheritPermissions = b;
        }
        /// <summary>
        /// Null becomes empty, which a() treats as having no archive-wide password. The value is
        /// also pushed through Ky into each entry already in base.U, so MNe's G("") clears the
        /// per-entry passwords of the current entries too.
        /// </summary>
        public virtual void G(string s) {
            password = s == null ? "" : s;
            for (int i = 0; i < base.U.Count; ++i) {
                ((hRQ)base.U[i]).Ky(password);
            }
        }
        public bool s() {
        	bool ret__ = enableDeleteFileEvents;
        	return ret__;
        }
        public bool I() {
            bool ret__ = closeArchiveAfterCompress;
            return ret__;
        }
        public void I(bool b) {
            closeArchiveAfterCompress = b;
        }
        public int E() {
            int ret__ = compressionMethod;
            return ret__;
        }
        /// <summary>
        /// Takes effect the next time cx() runs, which happens when MNS builds a writer and when z
        /// reopens O.
        /// </summary>
        public void H(int i) {
            compressionMethod = i;
        }
        public int F() {
            int ret__ = subAllocSize;
            return ret__;
        }
        public void F(int i) {
            subAllocSize = i;
        }
        public int m() {
            int ret__ = maxModelOrder;
            return ret__;
        }
        public void s(int i) {
            maxModelOrder = i;
        }
        public void b(int i) {
            encryptionAlgorithm = i;
        }
        public String V() {
            String ret__ = ksv;
            return ret__;
        }
        /// <summary>
        /// Null is stored as empty so that MPM and V() never see null.
        /// </summary>
        public void a(String s) {
            if (s == null) { s = ""; }
            ksv = s;
        }
        /// <summary>
        /// Returns the live entry list itself, so changes made by the caller show up in every later
        /// operation.
        /// </summary>
        public override SfU MNN()
        {
            SfU _return = base.U;
            return _return;
        }
        /// <summary>
        /// Appends one new hRT. LoadEntries calls it once per archive item after clearing base.U,
        /// so the new entry lands at the same index as the item it describes.
        /// </summary>
        protected internal override void MNY() {
            base.U.Add(new hRT());
        }
        /// <summary>
        /// An empty password gives a zero-length array. Otherwise the password is encoded by hBA.dI
        /// when jpm is empty, or by hBA.dU using jpm as the second argument. MhU only calls this
        /// for non-empty passwords.
        /// </summary>
        private byte[] ToPasswordBytes(String pass)
        {
            byte[] byArray;
            if (pass.Equals(""))
            {
                byArray = new byte[0];
            } else
            {
                if (jpm.Equals(""))
                {
                    byArray = hBA.dI(pass);
                }
                else
                    byArray = hBA.dU(pass, jpm);
            }
            return byArray;
        }
        public void L(bool b) {
            ksw = b;
        }
        public bool n() {
            bool ret__ = ksw;
            return ret__;
        }
        public void k(bool b) {
            ksx = b;
        }
        public bool r() {
            bool ret__ = ksx;
            return ret__;
        }
        /// <summary>
        /// Stores the flag and pushes it through r(b) into every current entry, the same way G
        /// pushes the password.
        /// </summary>
        public void w(bool b) {
            this.Q = b;
            for (int i = 0; i < base.U.Count; ++i) {
                ((hRQ)base.U[i])
                        .r(b);
            }
        }
        public bool H() {
            bool ret__ = this.Q;
            return ret__;
        }
        /// <summary>
        /// Clearing archiveData after the base call means a later MNh reads from jqe when S is
        /// null, instead of reusing old bytes.
        /// </summary>
        public override void MhK(string s) {
            base.MhK(s);
            archiveData = null;
        }

        /// <summary>
        /// Resolves a setting by its name through e.E(name). When e.p() is true the current value
        /// is returned as text; otherwise a value taken from e (e.E(), e.I() or e.n()) is stored
        /// and an empty string is returned. Per-file keys take their entry index from e.w(). Names
        /// that match no branch go to base.Ax. For example, "CompressionMethod" with e.p() false
        /// stores e.n() through H, so the next cx() builds the matching compressor.
        /// </summary>
        protected internal override string Ax(hBR e) {
            string _return = "";
            int index;
            byte[] saltData;
            if (e.E("StartingOffset")) {
                if (e.p()) {
                    _return = String.Empty + c();
                } else {
                    y(e.E());
                }
            } else if (e.E("markastext")) {
                if (e.p()) {
                    _return = String.Empty + n();
                } else {
                    L(e.I());
                }
            } else if (e.E("writetoprogressevent")) {
                if (e.p()) {
                    _return = String.Empty + p();
                } else {
                    base.F(e.I());
                }
            } else if (e.E("enablestreamingencryption")) {
                if (e.p()) {
                    _return = String.Empty + r();
                } else {
                    k(e.I());
                }
            } else if (e.E("aesgenerateuniquekeys")) {
                if (e.p()) {
                    _return = String.Empty + H();
                } else {
                    w(e.I());
                }
            } else if (e.E("ignoreversion")) {
                if (e.p()) {
                    _return = String.Empty + ignoreVersion;
                } else {
                    ignoreVersion = e.I();
                }
            } else if (e.E("Files.CompressionLevel")) {
                // Reading returns the entry's z() as text, but only when e.w() is below
                // base.U.Count.
                if (e.p() && e.w() < base.U.Count) {
                    _return = "" + ((hRT)base.U[e.w()]).z();
                } else {
                    ((hRT)base.U[e.w()]).a(e.n());
                }
            } else if (e.E("Files.Salt")) {
                // Salt travels as text. Reading passes the entry's jD() bytes through hBA.b(8,
                // ...) and then hBA.dc. Writing passes e.b() through hBA.dM and then hBA.y(8, ...)
                // before Ka stores it, and a() later hands the stored salt to the header through
                // d.E.
                if (e.p() && e.w() < base.U.Count) {
                    saltData = ((hRT)base.U[e.w()]).jD();
                    _return = hBA.dc(hBA.b(8, saltData));
                } else {
                    saltData = hBA.y(8, hBA.dM(e.b()));
                    ((hRT)base.U[e.w()]).Ka(saltData);
                }
            } else if (e.E("UseFileModifiedByte")) {
                if (e.p()) {
                    _return = String.Empty + useFileModifiedByte;
                } else {
                    useFileModifiedByte = e.I();
                }
            } else if (e.E("InheritPermissions")) {
                if (e.p()) {
                    _return = String.Empty + inheritPermissions;
                } else {
                    inheritPermissions = e.I();
                }
            } else if (e.E("CompressionMethod")) {
                if (e.p()) {
                    _return = String.Empty + E();
                } else {
                    H(e.n());
                }
            } else if (e.E("SubAllocSize")) {
                if (e.p()) {
                    _return = String.Empty + F();
                } else {
                    F(e.n());
                }
            } else if (e.E("MaximumModelOrder")) {
                if (e.p()) {
                    _return = String.Empty + m();
                } else {
                    s(e.n());
                }
            } else if (e.E("BlockSize")) {
                if (e.p()) {
                    _return = String.Empty + blockSize;
                } else {
                    blockSize = e.n();
                }
            } else if (e.E("CloseArchiveAfterCompress")) {
                if (e.p()) {
                    _return = String.Empty + I();
                } else {
                    I(e.I());
                }
            } else if (e.E("Files.FileHash"))
            {
                if (e.p() && e.w() < base.U.Count)
                {
                    _return = ((hRT)base.U[e.w()]).jj();
                }
            } else if (e.E("forceZip64Format")) {
                if (e.p()) {
                    _return = String.Empty + forceZip64Format;
                } else {
                    forceZip64Format = e.I();
                }
            } else if (e.E("usePlatformCompressionApi")) {
                if (e.p()) {
                    _return = String.Empty + this.usePlatformCompressionApi;
                } else {
                    this.usePlatformCompressionApi = e.I();
                }
            } else if (e.E("EnableDeleteFileEvents")) {
                if (e.p()) {
                    _return = String.Empty + enableDeleteFileEvents;
                } else {
                    enableDeleteFileEvents = e.I();
                }
            } else if (e.E("VerifyPassword")) {
                if (e.p()) {
                    index = e.w();
                    _return = String.Empty + EE(index);
                }
            } else if (e.E("UseIBM437AsDefaultEncoding")) {
                if (e.p()) {
                    _return = String.Empty + this.useIBM437AsDefaultEncoding;
                } else {
                    this.useIBM437AsDefaultEncoding = e.I();
                }
            } else {
                _return = base.Ax(e);
            }
            return _return;
        }
        /// <summary>
        /// Computes an Sgh checksum over the entire input, which a() needs before writing when
        /// encryption algorithm 0 is used without useFileModifiedByte. Without a stream, the file
        /// at filePath is opened through hZZ, read in hDC.jpv-byte chunks until Sg returns -1, and
        /// closed with Tx. With a stream, the bytes read are counted and TB is called with the
        /// negated count; error 106 follows when TU() is false afterwards.
        /// </summary>
        private long getChecksum(string filePath, SfZ inStream) {
            long val = 0;
            if (inStream == null) {
                hZZ fis = new hZZ(filePath);
                byte[] buffer = new byte[hDC.jpv];
                int count;
                Sgh checksum = new Sgh();
                while ((count = fis.Sg(buffer, 0, hDC.jpv)) != -1) {
                    checksum.hC(buffer, 0, count);
                }
                fis.Tx();
                val = checksum.ZC();
            } else {
                long charsread = 0;
                byte[] buffer = new byte[hDC.jpv];
                int count;
                Sgh checksum = new Sgh();
                while ((count = inStream.Sg(buffer, 0, hDC.jpv)) != -1) {
                    charsread += count;
                    checksum.hC(buffer, 0, count);
                }
                inStream.TB(-charsread);
                if (!inStream.TU()) {
                    throw new ComponentException(106,
                            "The input stream does not support seeking. Please use a stream that supports seeking.");
                }
                val = checksum.ZC();
            }
            return val;
        }
        /// <summary>
        /// Builds the hBQ header for one entry, registers it with the writer through MfZ, copies
        /// the data into ooc with SU and ends the entry with MhC. Data comes from inStream when it
        /// is given, from a new hZZ on filePath when readFromFile is true, and otherwise no data is
        /// copied. A null result means jpn was set during the copy, and both callers check jpn
        /// right afterwards. For example, level -1 with compressionMethod 1 takes jqa as the level,
        /// and when jqa is non-zero the header gets r(98) without a MfT call.
        /// </summary>
        public hBQ a(String fileName, String filePath, int attrs, String comment, SfZ inStream, long time,
                        hBS ooc, int fileEncryption, String filePassword, bool fileUniqueKeys, int compressionLevel,
                        bool readFromFile, byte[] salt) {
            // Only the hBY and hBh writers cause L calls from the copy loop; entries written
            // through the hBD writers in MNS produce none.
            bool shouldReportProgress = ooc is hBY || ooc is hBh;
            hBQ d = new hBQ(fileName);
            // The timestamp is read from the file itself when the data will be read from filePath;
            // otherwise the time argument is used.
            if (inStream == null && readFromFile) {
                d.mx(new hZP(filePath).s());
            } else {
                d.mx(time);
            }
            d.fV(attrs);
            d.fq(comment);
            d.fc(n());
            // Entries with z(filePath) true or attribute bit 16 set get r(0), fj(10) and zero for
            // both c and V. They are registered and returned at once, with no data, no hash and no
            // MhC call. z() sets bit 16 on names that end in a slash, so those entries take this
            // branch.
            if (z(filePath) || (attrs & 16) == 16) {
                d.r(0);
                d.fj(10);
                d.c(0L);
                d.V(0L);
                ooc.MfZ(d);
            } else {
                // A negative level falls back to jqa. Level 0 then gets the same r(0) and fj(10)
                // as the empty-entry branch and skips the method switch.
                if (compressionLevel < 0) {
                    compressionLevel = jqa;
                }
                d.a(compressionLevel);
                if (compressionLevel == 0) {
                    d.r(0);
                    d.fj(10);
                } else {
                    // Only method 0 passes the level on to the writer through MfT; methods 1 and 2
                    // only set the header code.
                    switch(this.compressionMethod) {
                        case 0:
                            d.r(8);
                            ooc.MfT(compressionLevel);
                            break;
                        case 1:
                            d.r(98);
                            break;
                        case 2:
                            d.r(12);
                            break;
                        default:
                            break;
                    }
                }
                // Either password turns encryption on, and the archive-wide one wins. With
                // password "a" and filePassword "b", the header gets "a", Q and
                // encryptionAlgorithm. With password empty, it gets "b", fileUniqueKeys and
                // fileEncryption. The jpm value reaches the header through fm only on this path.
                if (!password.Equals("") || !filePassword.Equals("")) {
                    d.fm(jpm);
                    d.fr(password.Equals("") ? filePassword : password);
                    d.q(true);
                    d.o(password.Equals("") ? fileUniqueKeys : Q);
                    d.E(salt);
                    fileEncryption = password.Equals("") ? fileEncryption : this.encryptionAlgorithm;
                    // With algorithm 0 the checksum has to be known before the data is written, so
                    // getChecksum reads the whole input once before the copy. Any other algorithm
                    // is recorded through s instead.
                    if (fileEncryption == 0) {
                        if (!useFileModifiedByte) {
                            d.k(getChecksum(filePath, inStream));
                        } else {
                            d.w(true);
                        }
                    } else {
                        d.s(fileEncryption);
                    }
                }
                // A stream length or file size above 4,200,000,000 bytes sets d.m(true), and
                // forceZip64Format sets it regardless of size. All of this happens before MfZ, so
                // the flag is in place when the header is registered.
                if (inStream != null) {
                    if (inStream.U.Length > 4200000000L) {
                        d.m(true);
                    }
                } else if (new hZP(filePath).t() > 4200000000L) {
                    d.m(true);
                }
                if (forceZip64Format) {
                    d.m(true);
                }
                ooc.MfZ(d);
                // The file is opened only after the header is registered, and the finally block
                // below closes the input, including a stream the caller supplied.
                if (inStream == null && readFromFile) {
                    inStream = new hZZ(filePath);
                }
                if (inStream != null) {
                    // A hash is computed only when hBA.RX(hDC.V()) is false. NTW.d builds the
                    // HashAlgorithm, and a CryptographicException from it becomes error 300 naming
                    // the algorithm.
                    System.Security.Cryptography.HashAlgorithm objDigest = null;
                    if (!hBA.RX(((hDC)this).V())) {
                        try {
                            objDigest = NTW.d(((hDC)this).V());
                        } catch (System.Security.Cryptography.CryptographicException) {
                            throw new ComponentException(300,
                                    "Not supported hash algorithm:" + ((hDC)this).V());
                        }
                    }
                    byte[] data = new byte[hDC.jpv];
                    int count;
                    try {
                        byte[] data2 = new byte[hDC.jpv];
                        // Reads hDC.jpv-byte chunks until Sg returns -1 or jpn is set. jqc is
                        // never reset here, so it keeps adding up across entries; z sets it to
                        // zero once before its loop.
                        while ((count = inStream.Sg(data, 0, hDC.jpv)) != -1 && !jpn) {
                            jqc += count;
                            if (shouldReportProgress) {
                                L(null, 0, jqe, jqc);
                            }
                            // Every chunk with data goes through TransformBlock before it is
                            // written. TransformFinalBlock with zero bytes then closes the hash,
                            // so Hash can be stored in the header through d.I.
                            if (count > 0 && objDigest != null) {
                                try {
                                    objDigest.TransformBlock(data, 0, count, data2, 0);
                                } catch (System.Security.Cryptography.CryptographicException e) {
                                    throw new ComponentException(301,
                                            "Error computing hash:" + ComponentException.F(e));
                                }
                            }
                            ooc.SU(data, 0, count);
                            this.xQ(0);
                        }
                        if (objDigest != null) {
                            try {
                                objDigest.TransformFinalBlock(ComponentBase.egu, 0, 0);
                            } catch (System.Security.Cryptography.CryptographicException e) {
                                throw new ComponentException(301,
                                        "Error computing hash:" + ComponentException.F(e));
                            }
                            d.I(objDigest.Hash);
                        }
                    } finally {
                        inStream.Tx();
                    }
                }
                // When jpn is set, the method returns before MhC, so the partly copied entry is
                // never ended through the writer.
                if (jpn) {
                    return null;
                }
                ooc.MhC();
            }
            return d;
        }
        /// <summary>
        /// Writes entry fileIndex into zc during MNS and copies the resulting header values back
        /// into the entry. skipFile starts as m(ly(), fileIndex), is forced true when X(fileIndex)
        /// is false (reporting error 136), and V(fileIndex, skipFile) may change it through the
        /// one-element array.
        /// </summary>
        protected internal virtual void RY(int fileIndex, hBS zc) {
            bool[] skipFile = new bool[] { m(((hRQ)base.U[fileIndex]).ly(), fileIndex) };
            if (!X(fileIndex)) {
                skipFile[0] = true;
                y("File has relative path outside the root folder.", 136, fileIndex, ((hRQ)base.U[fileIndex]).V(), true);
            }
            V(fileIndex, skipFile);
            if (skipFile[0]) {
                return;
            }
            // An entry with no stream and z(ly()) true takes its time from E(hZP, true) before a()
            // reads it through X().
            if (((hRQ)base.U[fileIndex]).jy() == null && z(((hRQ)base.U[fileIndex]).ly())) {
                int fileTime = E(new hZP(((hRQ)base.U[fileIndex]).ly()), true);
                ((hRQ)base.U[fileIndex]).V(fileTime);
            }
            int attributes = ((hRQ)base.U[fileIndex]).k();
            string filePassword = ((hRQ)base.U[fileIndex]).lV();
            if (filePassword == null) {
                filePassword = "";
            }
            // The one-element array lets s(int, string[]) swap in a password through iOe.YQ. The
            // swapped value is used only for this a() call and is not stored back in the entry.
            string[] s1 = new string[] { filePassword };
            s(fileIndex, s1);
            if (!filePassword.Equals(s1[0])) {
                filePassword = s1[0];
            }
            hBQ d = this.a(((hRQ)base.U[fileIndex]).V(), ((hRQ)base.U[fileIndex]).ly(), attributes,
                    ((hRQ)base.U[fileIndex]).G(),
                    ((hRQ)base.U[fileIndex]).jy(), hZf.c(((hRQ)base.U.BM(fileIndex)).X()), zc,
                    ((hRQ)base.U[fileIndex]).lk(), filePassword,
                    ((hRQ)base.U[fileIndex]).w(), ((hRQ)base.U[fileIndex]).z(),
                    ((hRQ)base.U[fileIndex]).j(), ((hRQ)base.U[fileIndex]).jD());
            // On cancellation the entry keeps its old values and r(fileIndex) is not called.
            if (jpn) {
                return;
            }
            ((hRQ)base.U[fileIndex]).Kb(d.d());
            ((hRQ)base.U[fileIndex]).c(d.E());
            ((hRQ)base.U[fileIndex]).KF(d.H());
            ((hRQ)base.U[fileIndex]).F(true);
            ((hRQ)base.U[fileIndex]).MF(d.X());
            r(fileIndex);
        }
        /// <summary>
        /// Exact, case-sensitive linear search by name. z calls it on the appender to find names
        /// that already exist in the archive.
        /// </summary>
        public bool m(String fileName) {
            for (int i = 0; i < base.U.Count; i++) {
                if (((hRQ)base.U[i]).V().Equals(fileName))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Appends the entries of base.U to the archive at jqe. A second hRN, appender, loads the
        /// existing items, so their names can be compared while base.U still holds the entries to
        /// add. Each candidate is either new, renamed through j(...), or set to overwrite; for
        /// overwrites the matching item is marked in del and O.r runs before any writing. The added
        /// data then goes through a() into the hBh in O, which is ended with Mhf, or with r() when
        /// jpn is set.
        /// </summary>
        public void z() {
            // In-memory bytes, a stream source in S and an empty jqe each lead to error 121, and a
            // path for which hZP.V() is false leads to error 119.
            if (((hDC)this).F()) {
                q(125, "Component is busy.");
            }
            if (archiveData != null && archiveData.Length != 0) {
                q(121, "Append not supported for in-memory archives.");
            } else if (this.S != null) {
                q(121, "Append not supported for streamed archives.");
            } else if (jqe.Length == 0) {
                q(121, "Append not supported for in-memory archives.");
            } else if (!new hZP(jqe).V()) {
                q(119, "A valid archive filename must be specified.");
            }

            bool okdone = false;
            try {
                // The appender shares hDC.x and copies d() and w() from this instance before
                // MhK(y()).
                hRN appender = new hRN(((hDC)this).x, new object());
                appender.E(d());
                ((hDf)appender).b(w());
                appender.MhK(y());

                if (((hDC)this).F()) {
                    q(125, "Component is busy.");
                }

                // Both branches build the same hBh on jqe with cx()'s compressor and jpm, and let
                // appender load its items; the else branch also sets U to 1 first.
                if (((hDC)this).U == 1 && !O.m()) {
                    O = new hBh(jqe, cx(), jpm, ((hDC)this).x);
                    appender.LoadEntries(O);
                } else {
                    ((hDC)this).U = 1;
                    O = new hBh(jqe, cx(), jpm, ((hDC)this).x);
                    appender.LoadEntries(O);
                }

                // idx marks which entries of base.U to write, del marks which existing archive
                // items to remove (sized by O.Q), and jqd adds up the bytes about to be written.
                bool[] idx = new bool[base.U.Count];
                bool[] del = new bool[O.Q];
                bool hasDeletes = false;
                int fileidx_count = 0;
                jqd = 0L;
                jqc = 0L;
                for (int i = 0; i < base.U.Count; ++i) {
                    idx[i] = false;
                    if (!base.s(i)) {
                        hRQ currentfile = (hRQ) base.U[i];
                        // Entries with no stream, with y() false and with hBA.RX(ly()) true get
                        // w(false). A name ending in / or \ also gets bit 16, which sends it down
                        // a()'s empty-entry branch, and a zero X() gets the current time through
                        // hZC.V and hZf.a. All other entries get w(true).
                        if (!currentfile.y() && hBA.RX(currentfile.ly()) && currentfile.jy() == null) {
                            currentfile.w(false);
                            if (currentfile.V().EndsWith("/", StringComparison.Ordinal) || currentfile.V().EndsWith("\\", StringComparison.Ordinal)) {
                                currentfile.V(currentfile.k() | 16);
                            }
                            if (currentfile.X() == 0L) {
                                long ft = hZC.V();
                                ft = hZf.a(ft);
                                currentfile.X(ft);
                            }
                        } else {
                            currentfile.w(true);
                        }

                        // When y() is false and m(ly(), i) is false, a name not yet in the archive
                        // is always added. On a clash, j(...) can rename the entry (added under
                        // the new name) or set the overwrite flag (added, with the first archive
                        // item of that name marked in del). If neither happens, addFile keeps its
                        // starting value !j(), and a false value reports error 133 through F.
                        bool addFile = !currentfile.j();
                        if (!currentfile.y() && !m(currentfile.ly(), i)) {
                            if (!appender.m(currentfile.V())) {
                                addFile = true;
                            } else {
                                string originalName = currentfile.V();
                                string[] realFileName = new string[] { originalName };
                                bool[] flags = new bool[] { jpx };
                                j(realFileName, flags);
                                bool nameChanged = !originalName.Equals(realFileName[0]);
                                bool overwrite = flags[0];
                                if (overwrite || nameChanged) {
                                    if (nameChanged) {
                                        addFile = true;
                                        currentfile.q(realFileName[0]);
                                    } else if (overwrite) {
                                        addFile = true;
                                        for (int itemno = 0; itemno < O.Q; itemno++) {
                                            if (originalName.Equals(O.b(itemno).m())) {
                                                del[itemno] = true;
                                                break;
                                            }
                                        }
                                        hasDeletes = true;
                                    }
                                }
                            }
                            if (!addFile) {
                                F("File already exists in the archive.", 133,
                                        i, currentfile.V());
                            }
                        }
                        // Stream length is used when a stream exists, otherwise lw(); the sum is
                        // later compared against the size limit.
                        if (addFile) {
                            idx[i] = true;
                            if (currentfile.jy() != null) {
                                jqd += currentfile.jy().U.Length;
                            } else {
                                jqd += currentfile.lw();
                            }
                            fileidx_count++;
                        }
                    }
                }

                // The delete pass runs with U at 2. cd() then lets go of the old reader, and O is
                // rebuilt on the rewritten file, so later O.Q and item indexes refer to the new
                // content.
                if (hasDeletes) {
                    ((hDC)this).U = 2;
                    O.r(del, appender);
                    cd();
                    O = new hBh(jqe, cx(), jpm, ((hDC)this).x);
                    ((hDC)this).U = 1;
                }

                // The writer is switched with MfB(true) when the file size plus jqd exceeds
                // 4,200,000,000 bytes, or when existing plus new items exceed 65534. For example,
                // 65000 existing items plus 600 new ones gives 65600.
                if (fileidx_count > 0) {
                    ((hBh)O).MPM(V());
                    if (new hZP(jqe).t() + jqd > 4200000000L) {
                        ((hBh)O).MfB(true);
                    }
                    if (O.Q + base.U.Count > 65534) {
                        ((hBh)O).MfB(true);
                    }
                    ((hDC)this).U = 2;

                    for (int i = 0; i < base.U.Count; ++i) {
                        if (!idx[i]) {
                            continue;
                        }
                        // The same skip rules as RY apply here, minus RY's initial m(...) check.
                        bool[] skipFile = new bool[1];
                        if (!X(i)) {
                            skipFile[0] = true;
                            y("File has relative path outside the root folder.",
                                    136, i, ((hRQ)base.U[i]).V(), true);
                        }
                        V(i, skipFile);
                        if (skipFile[0]) {
                            continue;
                        }
                        hRQ currentfile = (hRQ) base.U[i];
                        int attributes = currentfile.k();
                        // Unlike RY, the header returned by a() is not copied back into the entry;
                        // only F(true) and r(i) follow, and only when jpn is not set.
                        this.a(currentfile.V(),
                                currentfile.ly(), attributes, "",
                                currentfile.jy(),
                                hZf.c(currentfile.X()), (hBh)O,
                                currentfile.lk(), currentfile.lV(),
                                currentfile.w(), currentfile.z(),
                                currentfile.j(), currentfile.jD());
                        if (!jpn) {
                            currentfile.F(true);
                            r(i);
                        }
                    }
                    if (jpn) {
                        ((hBh)O).r();
                    } else {
                        ((hBh)O).Mhf();
                    }
                }
                // After writing, O is released and okdone is set, so the finally block skips a
                // second cd(). MNh then reloads the result unless the operation was cancelled, and
                // jpn is cleared in either case.
                cd();
                okdone = true;
                ((hDC)this).U = 0;

                if (!jpn) {
                    this.MNh();
                }
                jpn = false;
            } catch (IOException ie) {
                y(ie);
            } finally {
                // U is kept at 1 only when it is already 1; any other value goes back to 0.
                if (((hDC)this).U != 1) {
                    ((hDC)this).U = 0;
                }
                if (!okdone) {
                    try {
                        cd();
                    } catch (IOException ie) {
                        y(ie);
                    }
                }
            }
        }
        /// <summary>
        /// Removes the entries whose names match str. MNh reloads first so that base.U indexes line
        /// up with O's items. The mask marks entry i when m(name, str, false) is true and m(name,
        /// base.x, false) is false, and O.r receives it along with this instance. U is 2 during O.r
        /// and 1 afterwards, and the archive is reloaded unless jpn is set.
        /// </summary>
        public void t(String str) {
            if (((hDC)this).F()) {
                q(125, "Component is busy.");
            }
            if(archiveData != null && archiveData.Length != 0) {
                q(122, "Delete not supported for in-memory archives.");
            }
            try {
                this.MNh();
                O.F();

                ((hDC)this).U = 2;
                bool[] b = new bool[base.U.Count];
                for (int i = 0; i < base.U.Count; ++i) {
                    b[i] = m(((hRQ)base.U[i]).V(), str, false)
                            && !m(((hRQ)base.U[i]).V(), base.x, false);

                }
                O.r(b, this);
                ((hDC)this).U = 1;
                if (!jpn) {
                    this.MNh();
                }
                jpn = false;
            } catch (IOException ie) {
                y(ie);
            } finally {
                if (((hDC)this).U != 1) {
                    ((hDC)this).U = 0;
                }
            }
        }
        /// <summary>
        /// Each call creates a new compressor: 0 gives hxJ, 1 gives hAP with maxModelOrder and
        /// subAllocSize, 2 gives hAh with blockSize, and any other value gives hxJ.
        /// </summary>
        public hAN cx() {
            hAN _return;
            if (compressionMethod == 0) {
                _return = new hxJ();
            } else if (compressionMethod == 1) {
                _return = new hAP(m(), F());
            } else if (compressionMethod == 2) {
                _return = new hAh(blockSize);
            } else {
                _return = new hxJ();
            }
            return _return;
        }
        /// <summary>
        /// Writes each entry whose jqf flag is set. On kPreWrite it returns early when MNJ() is
        /// false, sets U to 2 and builds ktl; on kPostWrite it calls b() and reuses ktl. The writer
        /// is ended with Mhf and Tx and then dropped only when I() is true; otherwise later calls
        /// keep adding to it.
        /// </summary>
        public override void MNS()
        {
            try {
                if (writeStep == kPreWrite) {
                    if (!this.MNJ()) {
                        return;
                    }

                    ((hDC)this).U = 2;
                    hZP fl = jqe.Equals("") ? null : new hZP(jqe);

                    hAN objComp = cx();

                    // The hBD writers wrap jps when it is set, wrap nothing when jqb is set and
                    // jqe is empty, and wrap a CQQ on the file when only jqb is set; all other
                    // cases get an hBY over SZN(file, "rw"). This instance is passed as hDP only
                    // when jqb is set.
                    if (jqb && jps != null) {
                        ktl = new hBD(jps, objComp, jpm, this);
                    } else if (jps != null) {
                        ktl = new hBD(jps, objComp, jpm, (hDP) null);
                    } else if (jqb && fl == null) {
                        ktl = new hBD((SfZ) null, objComp, jpm, this);
                    } else if (jqb) {
                        ktl = new hBD(new CQQ(fl), objComp, jpm, this);
                    } else {
                        ktl = new hBY(new SZN(fl, "rw"), objComp, jpm);
                    }

                    ktl.MPJ(c());
                    ktl.MPQ(true);
                    ktl.MPM(ksv);
                    // The size test uses jqd as it stands at this point. The count test triggers
                    // at 65534 entries or more.
                    if (jqd > 4200000000L || forceZip64Format) {
                        ktl.MfB(true);
                    }

                    if (base.U.Count >= 65534) {
                        ktl.MfB(true);
                    }

                    // A non-empty password combined with streamed output (jqb set or jps present)
                    // reaches q(106, ...) unless ksx is true.
                    if (!password.Equals("") && (jqb || jps != null)) {
                        if (!this.ksx) {
                            q(106, "Streaming not supported while encrypting zip files.");
                        }
                    }

                    if (!I()) {
                        writeStep = kPostWrite;
                    }
                } else {
                    b();
                }

                // Entries are written in index order, and the loop skips the rest as soon as jpn
                // is set.
                for (int i = 0; i < base.U.Count; ++i) {
                    if (jqf[i] && !jpn) {
                        this.RY(i, ktl);
                    }
                }
                if (I()) {
                    if (!jpn) {
                        ktl.Mhf();
                    }
                    // Tx runs only when jps is null or hDC.J is true, so a caller's stream stays
                    // open otherwise.
                    if (jps == null || ((hDC)this).J) {
                        ktl.Tx();
                    }

                    ktl = null;
                    writeStep = kPreWrite;
                }
            } catch (Exception e) {
                writeStep = kPreWrite;
                try {
                    if ((jps == null || ((hDC)this).J) && ktl != null) {
                        ktl.Tx();
                    }
                } catch (Exception) {
                }
                ((hDC)this).U = 0;

                if (e is IOException) {
                    y(e);
                } else if (e is ComponentException) {
                    throw (ComponentException) e;
                } else {
                    String class_name = e.GetType().Name;
                    String exception_name = "Unknown exception type (" + class_name
                            + "): " + ComponentException.F(e);
                    throw new ComponentException(700, exception_name);
                }
            }

            ((hDC)this).U = 0;
            // After a cancelled write, b() is called on the target path with failures ignored, and
            // then MNe resets the settings.
            if (jpn) {
                try {
                    hZP check = new hZP(jqe);
                    check.b();
                } catch (Exception) {
                }
                this.MNe();
            }
        }
        /// <summary>
        /// Returns jpm whenever hBA.RX(jpm) is false. Otherwise it returns "IBM437" when
        /// useIBM437AsDefaultEncoding is set, or jpm when it is not.
        /// </summary>
        private string ResolveEncoding() {
            string ret__;
            if (!hBA.RX(jpm)) {
                ret__ = jpm;
            } else if (useIBM437AsDefaultEncoding) {
                ret__ = "IBM437";
            } else {
                ret__ = jpm;
            }
            return ret__;
        }
        /// <summary>
        /// Rebuilds base.U from newZip with one entry per item, in order, which keeps index i
        /// matching item i. Names from k(...) and L(...) have U+00A0 replaced by 'á', and every
        /// entry gets the archive-wide password and F(true). Kr receives wm() only when wO() is
        /// true, and 0 otherwise.
        /// </summary>
        private void LoadEntries(hBM newZip) {
            base.U.Clear();
            for (int i = 0; i < newZip.Q; ++i) {
                hBQ fileEntry = newZip.b(i);
                this.MNY();
                ((hRQ)base.U.BM(i)).X(hZf.a(fileEntry.wI()));
                ((hRQ)base.U[i]).q(k(fileEntry.m()).Replace('\u00A0', 'á'));
                ((hRQ)base.U[i]).Kw(L(fileEntry.m()).Replace('\u00A0', 'á'));
                ((hRQ)base.U[i]).c(fileEntry.E());
                ((hRQ)base.U[i]).KF(fileEntry.H());
                ((hRQ)base.U[i]).V(fileEntry.wr());
                ((hRQ)base.U[i]).y(fileEntry.wX());
                ((hRQ)base.U[i]).Ky(password);
                ((hRQ)base.U[i]).KX(fileEntry.j());
                ((hRQ)base.U[i]).Kb(fileEntry.d());
                ((hRQ)base.U[i]).Kr(fileEntry.wO() ? fileEntry.wm() : 0);
                ((hRQ)base.U[i]).F(true);
            }
            ksv = newZip.J;
            this.archiveRead = true;
        }

        /// <summary>
        /// Opens the source in this order of priority: S, then jqe when archiveData is null or
        /// empty, then archiveData. Any earlier O goes through cd() first. On failure, base.U is
        /// cleared, s() is called and the exception goes to y, with U left at 1.
        /// </summary>
        public override void MNh() {
            if (((hDC)this).F()) {
                q(125, "Component is busy.");
            }
            ((hDC)this).U = 1;
            try {
                if (O != null) {
                    cd();
                }
                if (this.S != null) {
                    O = new hBM(this.S, ResolveEncoding(), ((hDC)this).x, this.ignoreVersion);
                } else if (archiveData == null || archiveData.Length == 0) {
                    if (jqe.Equals("")) {
                        q(119, "A valid archive filename must be specified.");
                    }
                    O = new hBM(jqe, ResolveEncoding(), ((hDC)this).x, this.ignoreVersion);
                } else {
                    O = new hBM(archiveData, ResolveEncoding(), ((hDC)this).x, this.ignoreVersion);
                }
                O.E(usePlatformCompressionApi);
                LoadEntries(O);
                O.w();
            } catch (Exception exp) {
                base.U.Clear();
                ((hDC)this).s();
                y(exp);
            }
        }

        /// <summary>
        /// Hands a non-empty per-entry password to O as bytes, while an empty one leaves O
        /// unchanged. EE calls it before checking each item, and Mhg calls it after a new password
        /// has been obtained.
        /// </summary>
        protected internal override void MhU(int i)
        {
            string filePassword = ((hRQ)base.U[i]).lV();
            if (!filePassword.Equals("")) {
                O.y(ToPasswordBytes(filePassword));
            }
        }

        /// <summary>
        /// Calls O.F(), as EE and t do directly before they work through O's items.
        /// </summary>
        protected internal override void MNC()
        {
            O.F();
        }

        /// <summary>
        /// Calls O.w(), as MNh does after loading and EE does in its finally block.
        /// </summary>
        protected internal override void MNf()
        {
            O.w();
        }

        /// <summary>
        /// Returns without doing anything when no archive has been loaded.
        /// </summary>
        protected internal void cd() {
            if (O != null) {
                O.n();
            }
        }

        /// <summary>
        /// Extracts item i. When header bit 16 is set, the path q + ly() is created through Js if
        /// hZP.V() is false, but only when ly() is non-empty, jpq is set and jf() is null; a
        /// failure gives error 113. Other items go through m(...) with O.a(i) and wI(), and a true
        /// result, together with the same path conditions and jpn not set, applies s(hZP, k()).
        /// </summary>
        protected internal override void Mhg(int i)
        {
            try {
                hBQ binfo = O.b(i);
                if ((binfo.wr() & 16) != 0) {
                    if (((hRQ)base.U[i]).ly().Length > 0 && jpq && ((hRQ)base.U[i]).jf() == null) {
                        string dirCommand = q
                                + ((hRQ)base.U[i]).ly();
                        if (!new hZP(dirCommand).V()) {
                            bool made = new hZP(dirCommand).Js();
                            if (!made) {
                                q(113, "Failed to create necessary directories.");
                            }
                        }
                    }
                } else {
                    bool sfp = m(((hRQ)base.U[i]).ly(), ((hRQ)base.U[i]).V(), O.a(i), O.b(i).wI(), i,
                        ((hRQ)base.U[i]).jf());

                    if (((hRQ)base.U[i]).jf() == null && sfp
                            && !jpn && jpq
                            && !((hRQ)base.U[i]).ly().Equals("")) {

                        s(new hZP(q
                                + ((hRQ)base.U[i]).ly()), ((hRQ)base.U[i]).k());
                    }
                }
            } catch (IOException ie) {
                y(ie);
            } catch (ComponentException e1) {
                // Error 105 asks s(i, pw) for a password. An empty reply rethrows the error;
                // otherwise the password is stored on the entry, handed to O by MhU, and Mhg
                // retries itself recursively for as long as replies keep coming and 105 keeps
                // recurring.
                if (e1.q() == 105) {
                    string[] pw = new string[] { "" };
                    s(i, pw);
                    if (pw[0].Length == 0) {
                        throw e1;
                    } else {
                        ((hRQ)base.U[i]).Ky(pw[0]);
                        this.MhU(i);
                        this.Mhg(i);
                    }
                } else {
                    throw e1;
                }
            }
        }

        /// <summary>
        /// Releases O when an archive is loaded.
        /// </summary>
        protected internal override void MNQ() {
            if (O != null) {
                cd();
            }
        }

        /// <summary>
        /// After the base reset, it clears the password (and, through G, the per-entry passwords),
        /// ksv, ksw, the offset and several flags. writeStep goes back to kPreWrite so the next MNS
        /// builds a new writer. Compression settings, ignoreVersion, inheritPermissions,
        /// closeArchiveAfterCompress and the encoding flag keep their values.
        /// </summary>
        public override void MNe() {
            base.MNe();
            G("");
            a("");
            L(false);
            startingOffset = 0L;
            archiveRead = false;
            usePlatformCompressionApi = false;
            forceZip64Format = false;
            enableDeleteFileEvents = false;
            this.writeStep = kPreWrite;
        }

        /// <summary>
        /// Loads the archive when archiveRead is false, then opens the data stream of each item
        /// whose j() is true, as a test. A negative index checks all items. A failed open sets the
        /// result to false and stops the loop, while exceptions elsewhere are swallowed and keep
        /// the current result. Items with j() false count as passing. For example, index 2 in a
        /// five-item archive checks only item 2.
        /// </summary>
        public bool EE(int index) {
            bool verified = true;
            if (!this.archiveRead) {
                this.MNh();
            }
            try {
                O.F();
                for (int i = 0; i < O.kzh.Length; i++) {
                    if (index >= 0 && index != i) {
                        continue;
                    }
                    hBQ shared = O.kzh[i];
                    this.MhU(i);
                    if (shared.j()) {
                        SfZ entryStream = null;
                        try {
                            entryStream = O.a(i);
                        } catch (Exception) {
                            verified = false;
                            break;
                        } finally {
                            if (entryStream != null) {
                                try {
                                    entryStream.Tx();
                                } catch (Exception) {
                                }
                            }
                        }
                    }
                }
            } catch (Exception) {
            } finally {
                try {
                    O.w();
                } catch (Exception) {
                }
            }
            return verified;
        }

        /// <summary>
        /// Forwards to YQ only when hDC.x is an iOe; otherwise the array is left as it is. Mhg
        /// treats an unchanged empty value as no password, and RY keeps the entry's own password in
        /// that case.
        /// </summary>
        public void s(int i,
                string[] pstrPassword)
        {
            if (!(((hDC)this).x == null)
                    && ((hDC)this).x is iOe) {
                ((iOe)((hDC)this).x).YQ(i, pstrPassword);
            }
        }
    }
}
