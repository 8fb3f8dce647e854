/*
 * Runs one SCP transfer over a command channel: xx downloads when base.g is 1, xB uploads when it
 * is 2, and Vmh resumes whichever is active. The setters and d(bool) prepare options and build
 * commandLine, which Vjh logs and passes to the client with "exec". Both transfer methods are
 * state machines driven by the inherited field r. They share receiveBuffer, which Vjk fills with
 * incoming bytes that are not file data, and ReadLine and CheckResponse take acknowledgements,
 * error records and text lines from it. When base.C is false each method loops until it finishes
 * and throws any stored error; when it is true each call makes one pass and the final result goes
 * to s.
 */
using System;
using System.IO;

namespace sr240k {
/// <summary>
/// This class represents the scp client and is a command class for the scp.
/// </summary>
internal sealed class ScpClient : XJI {
    private bool overwrite = false; //true if always overwrite if a local file exists
    private bool recursive = false; //true if copy all files in subdirectories recursively
    private bool throwErrors = true; //true if throw exception when encountering an error for this command alone
    private bool preserveTime = false; //true if the file time and date is preserved
    private bool localFileCreated = false; //true if LocalFile has been created
    private bool downloading = false; //true if still in the middle of one file download
    /// <summary>
    /// Only readWindowSize / 20 is used: xB calls s.lA() that many times before sending file data,
    /// so the default 20 gives one call and any value below 20 gives none.
    /// </summary>
    private int readWindowSize = 20;
    private int mtime = 0; //mtime of file
    private int atime = 0; //atime of file
    /// <summary>
    /// Size of the file in transfer, taken from the C line or the upload entry; -1 means no
    /// download file is in progress and is restored after each one.
    /// </summary>
    private long fileSize = -1;
    private long bytesTransferred = 0;
    private string commandLine = ""; //the scp command line; used for logging
    private string remoteDirPath = ""; //RemoteDir
    private string remoteFilePattern = ""; //RemoteFile (may contain "*", "?", "<")
    private string localFilePattern = ""; //LocalFile (may contain "*", "?", "<")
    private string filePermissions = "0600"; //permissions of the file being copied
    private string dirPermissions = "0700"; //permissions of the directory being copied
    private string currentLocalPath = "";
    private string currentFileName = "";
    private string currentRemotePath = "";
    private string serverLine = "";
    private ASZ downloadStream = null; //a stream that receives the downloaded file
    private ASZ uploadStream = null; //a stream to be written into the remote file
    /// <summary>
    /// The stream written during a download, either downloadStream or a file created for the
    /// current entry; Vjk and the cleanup step of xx both touch it under lock (base.m).
    /// </summary>
    private ASZ outputStream = null;
    /// <summary>
    /// Holds incoming bytes that are not counted as file data; ReadLine and CheckResponse consume
    /// them from the front.
    /// </summary>
    private Xnq receiveBuffer = new Xnq();
    /// <summary>
    /// Names from the server's D lines that are still open, pushed on D and removed on E, so
    /// BuildPath can place each entry under the right nested directory.
    /// </summary>
    private ASr dirStack = new ASr();
    //list of XcL objects, order significant, each representing a file or dir to be copied
    private ASr uploadQueue = null;

    public ScpClient(string name) : base(name) {}

    public void x(bool value) {
        recursive = value;
    }
    public void J(bool value) {
        throwErrors = value;
    }
    public void e(bool value) {
        preserveTime = value;
    }
    /// <summary>
    /// Sets readWindowSize; see that field for how the value is scaled.
    /// </summary>
    public void P(int value) {
        readWindowSize = value;
    }
    public void R(string value) {
        dirPermissions = value;
    }
    public bool u() {
        bool isRecursive = recursive;
        return isRecursive;
    }
    public bool x() {
        bool throwOnError = throwErrors;
        return throwOnError;
    }
    public bool d() {
        bool preserve = preserveTime;
        return preserve;
    }
    public int L() {
        int windowSize = readWindowSize;
        return windowSize;
    }
    public string O() {
        string command = commandLine;
        return command;
    }
    /// <summary>
    /// Passes mtime to FormatTime, which treats it as seconds; M() does the same for atime.
    /// </summary>
    public string e() {
        string datetime = FormatTime(mtime);
        return datetime;
    }
    public string M() {
        string datetime = FormatTime(atime);
        return datetime;
    }
    public string t() {
        string remoteDir = remoteDirPath;
        return remoteDir;
    }
    public string S() {
        string remoteFile = remoteFilePattern;
        return remoteFile;
    }
    public string C() {
        string localFile = localFilePattern;
        return localFile;
    }
    public string n() {
        string permissions = dirPermissions;
        return permissions;
    }
    /// <summary>
    /// Returns the caller's downloadStream, not outputStream.
    /// </summary>
    public ASZ z() {
        ASZ streamIn = downloadStream;
        return streamIn;
    }
    public ASZ xu() {
        ASZ streamOut = uploadStream;
        return streamOut;
    }
    /// <summary>
    /// Builds commandLine from RemoteDir and RemoteFile joined with '/', with flags chosen by
    /// direction and options; call it after the options and LocalFile are set, because Vjh only
    /// sends what is stored here.
    /// </summary>
    public void d(bool download) {
        string s = AppendSeparator(remoteDirPath, '/') + remoteFilePattern;
        // Despite its name this holds flags: "-f" for a download or "-t" for an upload, then "p"
        // and "r" as set, always ending in a space, so a recursive download with preserved times
        // gives "-fpr ".
        string permission = (download ? "-f" : "-t") + (preserveTime ? "p" : "") + (recursive ? "r " : " ");
        // The full remote path is kept for downloads, for uploads from uploadStream, and for a
        // single local file without wildcards for which Oq() is false; otherwise only GetDirectory
        // of it plus '/' is sent, since several entries will go into that remote directory.
        bool type = download || uploadStream != null || (!HasWildcard(localFilePattern) && !new XnP(localFilePattern).Oq());
        if (!type) {
            s = AppendSeparator(GetDirectory(s), '/');
        }
        commandLine = "scp " + permission + Quote(s);
    }
    /// <summary>
    /// Restores each field listed here to its declared initial value so the instance can run
    /// another command.
    /// </summary>
    public override void Vmo() {  
        //reset all locally defined variables
        overwrite = false;
        recursive = false;
        throwErrors = true;
        preserveTime = false;
        localFileCreated = false;
        downloading = false;
        readWindowSize = 20;
        mtime = 0;
        atime = 0;
        fileSize = -1;
        bytesTransferred = 0;
        commandLine = "";
        remoteDirPath = "";
        remoteFilePattern = "";
        localFilePattern = "";
        currentLocalPath = "";
        currentFileName = "";
        currentRemotePath = "";
        serverLine = "";
        filePermissions = "0600";
        dirPermissions = "0700";
        downloadStream = null;
        uploadStream = null; //do not close
        outputStream = null;
        // New instances, so no buffered bytes or open directory names carry over from an earlier
        // run.
        receiveBuffer = new Xnq();
        dirStack = new ASr();
    }
    /// <summary>
    /// Copies options, patterns, permissions, the command line and streams from other, which must
    /// be a ScpClient or the cast throws; per-file progress, receiveBuffer and dirStack are left as
    /// they are.
    /// </summary>
    public override void yX(XJI other) {
        //copy all the locally defined variables from another ScpClient
        overwrite = ((ScpClient)other).overwrite;
        recursive = ((ScpClient)other).recursive;
        throwErrors = ((ScpClient)other).throwErrors;
        preserveTime = ((ScpClient)other).preserveTime;
        readWindowSize = ((ScpClient)other).readWindowSize;
        commandLine = ((ScpClient)other).commandLine;
        remoteDirPath = ((ScpClient)other).remoteDirPath;
        remoteFilePattern = ((ScpClient)other).remoteFilePattern;
        localFilePattern = ((ScpClient)other).localFilePattern;
        dirPermissions = ((ScpClient)other).dirPermissions;
        filePermissions = ((ScpClient)other).filePermissions;
        downloadStream = ((ScpClient)other).downloadStream;
        uploadStream = ((ScpClient)other).uploadStream; //do not close
        outputStream = ((ScpClient)other).outputStream;
    }
    /// <summary>
    /// Does nothing unless base.C is true; then it advances whichever transfer set base.g, 1 for xx
    /// and 2 for xB.
    /// </summary>
    public override void Vmh() {
        bool busy = base.C;
        if (busy) {
            if (base.g == 1) {
                xx();
            } else if (base.g == 2) {
                xB();
            }
        }
    }
    /// <summary>
    /// Logs commandLine and hands it to the client with "exec", so d(bool) must have run before
    /// this.
    /// </summary>
    public override void Vjh(XcJ client) {
        base.Vjh(client);
        s.VjF("SCP command: " + O());
        client.O((XJF)this, "exec", O());
    }
    /// <summary>
    /// Downloads by reading the server's T, D, E and C lines, handling local directories and files,
    /// and closing each file after Vjk has written its data. r moves through 1 read, 2 parse, 3
    /// open, 4 receive, 5 close and 0 reset. Returns jez and throws the stored error only when
    /// base.C is false.
    /// </summary>
    public string xx() {
        string remotePath = AppendSeparator(remoteDirPath, '/') + remoteFilePattern;
        // When more than one file is possible, per-file failures are reported and skipped instead
        // of thrown, and each local path is built from LocalFile plus dirStack.
        bool multiple = recursive || HasWildcard(remotePath);
        // A base.g of 0 marks the first call; setting it to 1 lets Vmh and Vjk recognise a
        // download in progress.
        if (base.g == 0) {
            dirStack.Clear();
            base.g = 1;
            base.J = null;
            if (base.C) {
                jez = s.VmN();
            }
            // The SCP source waits for a single zero byte from the receiver before it sends its
            // first line.
            qe(Acknowledge);
        }
        do {
            // The loop stops when s.lq() fails on a non-null s, or when Ae() or s.H() holds.
            bool active = (s == null || s.lq()) && !Ae() && !s.H();
            if (!active) {
                break;
            }
            // Once an error is stored, AR() is called and s.lA() is pumped until Ae() holds, then
            // the loop ends so the error can be reported below.
            if (base.J != null) {
                AR();
                while (!Ae()) {
                    s.lA();
                }
                break;
            }
            try {
                // State 1 waits for one line from the server; ReadLine consumes a lone zero byte
                // as an empty line and throws error records.
                if (r == 1) {
                    try {
                        serverLine = ReadLine(false);
                    } catch (AnX ex) {
                        // Only code 1104, with throwErrors set and several files possible, is
                        // reported and passed over; every other failure is rethrown as a new AnX
                        // with the same code and message, which the outer catch stores.
                        if (throwErrors && multiple && ex.S() == 1104) {
                            if (s != null) {
                                s.O(jez, ex.S(), ex.x());
                            }
                        } else {
                            throw new AnX(ex.S(), ex.x());
                        }
                    }
                    // A line for which XII.sM is false goes to parsing in state 2, unless Ae()
                    // already holds, in which case ReadLine(true) makes one more pass over the
                    // buffered bytes instead.
                    if (!XII.sM(serverLine)) {
                        if (Ae()) {
                            try {
                                ReadLine(true);
                            } catch (AnX ex) {
                                if (throwErrors && multiple && ex.S() == 1104) {
                                    s.O(jez, ex.S(), ex.x());
                                } else {
                                    throw new AnX(ex.S(), ex.x());
                                }
                            }
                        } else {
                            r = 2;
                        }
                    }
                }
                if (r == 2) {
                    if (serverLine.StartsWith("T", StringComparison.Ordinal)) {
                        // The tokens after the leading T fill mtime and then atime; blank tokens
                        // are skipped and tokens that do not parse as int are ignored.
                        XnJ tokens = new XnJ(XII.VH(serverLine, 1), " ", false);
                        mtime = 0;
                        atime = 0;
                        while (tokens.J()) {
                            string token = tokens.e();
                            if (token.Trim().Length == 0) {
                                continue;
                            }
                            try {
                                // The test is against 0, so zero fields also pass through: tokens
                                // 100, 0, 200, 0 give mtime 100, then atime 0, then atime 200,
                                // then break.
                                if (mtime == 0) {
                                    mtime = int.Parse(token);
                                } else if (atime == 0) {
                                    atime = int.Parse(token);
                                } else {
                                    break;
                                }
                            } catch (Exception) {
                            }
                        }
                        // A T line is acknowledged and returns to state 0; its times stay in mtime
                        // and atime for the file that follows.
                        qe(Acknowledge);
                        r = 0;
                    } else if (serverLine.StartsWith("E", StringComparison.Ordinal)) {
                        // The paths are built before the pop, so the end report names the
                        // directory being closed, including its own name.
                        currentRemotePath = BuildPath(GetDirectory(remotePath), dirStack, '/');
                        currentLocalPath = BuildPath(localFilePattern, dirStack, separatorChar);
                        s.Dl(
                            jez,
                            1,
                            currentLocalPath,
                            "",
                            currentRemotePath);
                        // An E with an empty dirStack makes RemoveAt throw, and the outer catch
                        // stores that as the error.
                        dirStack.RemoveAt(dirStack.Count - 1);
                        qe(Acknowledge);
                        r = 0;
                    } else {
                        // Each IndexOf finds the first space in what is left, so only two spaces
                        // split the line and the name after them may contain spaces; the first
                        // field begins after the type character.
                        string line = serverLine.Trim();
                        int space1 = line.IndexOf(' ');
                        string permission = XII.dE(line, 1, space1);
                        line = XII.VH(line, space1 + 1);
                        space1 = line.IndexOf(' ');
                        long size = XII.VC(XII.dE(line, 0, space1), 10);
                        string pathname = XII.VH(line, space1 + 1);
                        if (serverLine.StartsWith("D", StringComparison.Ordinal)) {
                            // Server-supplied names must be single components, so each can add
                            // only one level under the local target and cannot name a parent
                            // directory.
                            if (!IsPlainName(pathname)) {
                                throw new AnX(
                                    1103,
                                    "SCP protocol error. Invalid directory name: " + pathname);
                            }
                            dirStack.Add(pathname);
                            currentRemotePath = BuildPath(GetDirectory(remotePath), dirStack, '/');
                            currentLocalPath = BuildPath(localFilePattern, dirStack, separatorChar);
                            dirPermissions = permission;
                            s.VI(
                                jez,
                                1,
                                currentLocalPath,
                                "",
                                currentRemotePath,
                                new string[] { permission });
                            // OS() runs on the local path before the acknowledgement lets the
                            // server go on to the directory's contents.
                            XnP directory = new XnP(currentLocalPath);
                            directory.OS();
                            qe(Acknowledge);
                            r = 0;
                        } else if (serverLine.StartsWith("C", StringComparison.Ordinal)) {
                            if (!IsPlainName(pathname)) {
                                throw new AnX(
                                    1103,
                                    "SCP protocol error. Invalid file name: " + pathname);
                            }
                            currentRemotePath = BuildPath(GetDirectory(remotePath), dirStack, '/');
                            currentFileName = pathname;
                            bool localIsDirectory = false;
                            // A single-file download writes to LocalFile itself unless Oq() is
                            // true for it; then, as with several files, the name is appended:
                            // LocalFile "dl", dirStack ["a"], name "f.txt" and separator '/' give
                            // "dl/a/f.txt".
                            if (!multiple) {
                                currentLocalPath = localFilePattern;
                                localIsDirectory = new XnP(currentLocalPath).Oq();
                            }
                            if (multiple || localIsDirectory) {
                                currentLocalPath = BuildPath(localFilePattern, dirStack, separatorChar) + currentFileName;
                            }
                            s.VI(
                                jez,
                                1,
                                currentLocalPath,
                                currentFileName,
                                currentRemotePath,
                                new string[] { permission });
                            fileSize = size;
                            filePermissions = permission;
                            // State 3 is entered only while s.H() is false; otherwise r stays 2,
                            // and the same line is parsed and reported again on the next pass.
                            if (!s.H()) {
                                r = 3;
                            }
                        } else {
                            throw new AnX(
                                1103,
                                "SCP protocol error. " + XII.VH(serverLine, 1));
                        }
                    }
                }
                // State 3 picks the output: downloadStream if it is set, otherwise a new local
                // file.
                if (r == 3) {
                    bool opened = true;
                    outputStream = downloadStream;
                    if (outputStream == null) {
                        XnP target = new XnP(currentLocalPath);
                        // An existing file blocks the download unless overwrite is set. For a
                        // single file the exception skips SendError, so only when several files
                        // are possible is the server told and the loop moved on to the next line.
                        if (!overwrite && target.t()) {
                            string message = "Cannot download file: LocalFile exists and Overwrite is set to false.";
                            if (multiple) {
                                s.O(jez, 1102, message);
                            } else {
                                throw new AnX(1102, message);
                            }
                            SendError(message);
                            r = 0;
                            opened = false;
                        } else {
                            try {
                                outputStream = new XZV(currentLocalPath, !overwrite);
                            } catch (IOException ex) {
                                string message = "Cannot create file: " + AnX.Y(ex);
                                if (multiple) {
                                    s.O(jez, 306, message);
                                } else {
                                    throw new AnX(306, message);
                                }
                                SendError(message);
                                r = 0;
                                opened = false;
                            }
                            if (opened) {
                                // localFileCreated records that this step made the output, so
                                // cleanup calls rD() on it; a caller's downloadStream gets only
                                // rm() there.
                                localFileCreated = true;
                            }
                        }
                    }
                    if (opened) {
                        downloading = true;
                        // This acknowledgement tells the source to start sending the file bytes,
                        // which Vjk consumes while downloading is true.
                        qe(Acknowledge);
                        r = 4;
                    }
                }
                // State 4 pumps s.lA() so Vjk can receive data; it ends when Vjk has counted
                // fileSize bytes and cleared downloading, or when an error is stored.
                if (r == 4) {
                    s.lA();
                    if (!s.lq()) {
                        throw new AnX(
                            1001,
                            "Encountered error while waiting for packet: " +
                            "server disconnected.");
                    }
                    // After the data the receiver acknowledges, reports the file as done and moves
                    // to state 5 to close the output.
                    if (!downloading || base.J != null) {
                        qe(Acknowledge);
                        s.Dl(
                                jez,
                                1,
                                currentLocalPath,
                                currentFileName,
                                currentRemotePath);
                        r = 5;
                    }
                }
                // Checked last, so a state set to 0 earlier in this pass is reset at once, while
                // the 0 set by state 5 after the try is reset on the next pass; mtime and atime
                // are kept.
                if (r == 0) {
                    localFileCreated = false;
                    downloading = false;
                    fileSize = -1;
                    bytesTransferred = 0;
                    currentLocalPath = "";
                    currentFileName = "";
                    currentRemotePath = "";
                    serverLine = "";
                    r = 1;
                }
            } catch (Exception ex) {
                // Any failure is stored in base.J as an AnX and reported, and state 5 still closes
                // the current output.
                base.J = ex is AnX ? (AnX)ex : new AnX(ex);
                s.O(jez, base.J.S(), base.J.x());
                r = 5;
            }
            if (r == 5) {
                // This is the lock Vjk holds while writing, so the stream is not closed in the
                // middle of a write.
                lock (base.m) {
                    if (outputStream != null) {
                        try {
                            outputStream.rm();
                        } catch (IOException) {
                        }
                        if (localFileCreated) {
                            try {
                                outputStream.rD();
                            } catch (IOException) {
                            }
                        }
                        outputStream = null;
                    }
                }
                // When preserveTime is set this applies mtime to the finished file; a failure
                // there is reported, not thrown.
                SetFileTime(currentLocalPath, false);
                r = 0;
            }
        } while (!base.C);
        bool async = base.C;
        AnX error = base.J;
        if (Ae()) {
            // A caller's downloadStream gets rD() at the end only when s.lX() holds.
            if (downloadStream != null && s != null && s.lX()) {
                try {
                    downloadStream.rD();
                } catch (IOException) {
                }
            }
            // Resetting base.g to 0 lets the next call start a new transfer.
            base.g = 0;
            if (async) {
                int code = (error != null) ? error.S() : 0;
                string text = (error != null) ? error.x() : "";
                s.Vs(
                    jez,
                    code,
                    text,
                    localFilePattern,
                    remoteFilePattern,
                    remoteDirPath);
            }
            w();
        }
        // When base.C is false the caller gets the stored error as an exception; otherwise it was
        // passed to s.Vs.
        if (!async && error != null) {
            throw error;
        }
        return jez;
    }
    /// <summary>
    /// Uploads: the first call builds uploadQueue from uploadStream or from LocalFile, then each
    /// entry is sent in order with r as 0 prepare, 1 header, 4 data and 5 finish and remove.
    /// Returns jez and throws the stored error only when base.C is false.
    /// </summary>
    public string xB() {
        // uploadQueue is null only before the first step of an upload, and it is set back to null
        // when the upload finishes.
        if (uploadQueue == null) {
            string remotePath = AppendSeparator(remoteDirPath, '/') + remoteFilePattern;
            bool isDirectory = false;
            base.g = 2;
            base.J = null;
            if (base.C) {
                jez = s.VmN();
            }
            uploadQueue = new ASr();
            // A caller's stream is uploaded as one entry named after RemoteFile; entry.U, taken
            // from s.lX(), decides whether the stream gets rD() after sending.
            if (uploadStream != null) {
                XcL entry = new XcL();
                entry.B = uploadStream;
                try {
                    entry.X = uploadStream.rT();
                } catch (IOException) {
                }
                SetFileTime("", true);
                entry.A = "";
                entry.w = GetFileName(remotePath);
                entry.p = GetDirectory(remotePath);
                entry.U = s.lX();
                uploadQueue.Add(entry);
            } else {
                string localDir = "";
                string fileType = "*";
                // A wildcard splits LocalFile into a directory and a name pattern, a LocalFile for
                // which Oq() is true is sent whole with pattern "*", and anything else is a single
                // file.
                if (HasWildcard(localFilePattern)) {
                    isDirectory = true;
                    localDir = GetDirectory(localFilePattern);
                    fileType = GetFileName(localFilePattern);
                } else {
                    XnP localFile = new XnP(localFilePattern);
                    if (localFile.Oq()) {
                        isDirectory = true;
                        localDir = localFilePattern;
                    }
                }
                if (isDirectory) {
                    // For several entries the remote target is the directory part of the joined
                    // path, the same directory d(bool) put in commandLine.
                    remotePath = GetDirectory(remotePath);
                    AddDirectory(fileType, localDir, remotePath);
                } else {
                    AddFile(localFilePattern, remotePath);
                }
            }
        }
        do {
            // The loop stops when every entry has been removed or when s.H() holds.
            bool active = uploadQueue.Count != 0 && !s.H();
            if (!active) {
                break;
            }
            XcL item = (XcL)uploadQueue[0];
            try {
                // A stored error, whether set by Vjk or by an earlier pass, is thrown so this
                // entry goes straight to cleanup and removal; later entries are drained the same
                // way, one per pass.
                if (base.J != null) {
                    throw base.J;
                }
                // State 0 only loads the entry's size; the header goes out on the next pass.
                if (r == 0) {
                    fileSize = item.X;
                    bytesTransferred = 0;
                    r = 1;
                } else {
                    if (r == 1) {
                        // A non-empty v marks a directory entry from AddDirectory: t true sends a
                        // D line that opens the directory, t false an E line that closes it, and
                        // neither waits for a reply.
                        if (item.v.Length > 0) {
                            string line = "";
                            if (item.t) {
                                string[] permission = new string[] { dirPermissions };
                                s.VI(jez,
                                    0,
                                    item.A,
                                    "",
                                    item.w,
                                    permission);
                                line = "D" + permission[0] + " 0 " +
                                    Quote(item.v) + VGE.q;
                                qe(XII.Nb(line));
                            } else {
                                line = "E" + VGE.q;
                                qe(XII.Nb(line));
                                s.Dl(jez, 0, item.A, "", item.w);
                            }
                            r = 5;
                        } else {
                            // A file entry reads its local time first so the optional T line can
                            // carry it.
                            SetFileTime(item.A, true);
                            string[] permission = new string[] { filePermissions };
                            s.VI(jez,
                                0,
                                item.A,
                                item.w,
                                item.p,
                                permission);
                            string reply;
                            // With preserveTime a T line of seconds with zero fractions goes first
                            // and must be answered before the C line. ReadLine returns an empty
                            // string for a zero byte, and any reply for which XII.sM is false is a
                            // protocol error 1103.
                            if (preserveTime) {
                                string timeLine = "T" + mtime + " 0 " + atime + " 0" + '\n';
                                qe(XII.Nb(timeLine));
                                reply = ReadLine(false);
                                if (!XII.sM(reply)) {
                                    throw new AnX(
                                        1103,
                                        "SCP protocol error. " + reply + ".");
                                }
                            }
                            // The C line carries filePermissions, the entry size and the quoted
                            // name; that size also decides when the data loop below stops.
                            string fileLine = "C" + permission[0] + " " + item.X + " " + Quote(item.w) + VGE.q;
                            qe(XII.Nb(fileLine));
                            reply = ReadLine(false);
                            if (!XII.sM(reply)) {
                                throw new AnX(
                                    1103,
                                    "SCP protocol error. " + reply + ".");
                            }
                            for (int wait = 0; wait < readWindowSize / 20; wait++) {
                                s.lA();
                            }
                            s.pc(0);
                            bytesTransferred = 0;
                            r = 4;
                        }
                    }
                    if (r == 4) {
                        if (!s.lq()) {
                            string message = "Encountered error while waiting for packet: " +
                            "server disconnected.";
                            throw new AnX(1001, message);
                        }
                        try {
                            // Before each chunk any reply already buffered is taken: an
                            // acknowledgement is dropped and an error record becomes an exception
                            // that ends this entry.
                            CheckResponse();
                        } catch (AnX ex) {
                            throw new AnX(ex.S(), ex.x());
                        }
                        if (!s.H()) {
                            byte[] buffer = new byte[1024];
                            int count = 0;
                            try {
                                // Up to 1024 bytes are read per pass, so each pass sends at most
                                // one chunk.
                                count = item.B.FA(buffer, 0, buffer.Length);
                            } catch (Exception) {
                                throw;
                            }
                            if (count >= 0) {
                                v(buffer, 0, count);
                                s.pc(0);
                                bytesTransferred += count;
                                // When the running total is an exact multiple of 262144, Vmh is
                                // called, which advances the transfer again only while base.C is
                                // true.
                                if ((bytesTransferred % 262144L) == 0) {
                                    Vmh();
                                }
                                byte[] data = XII.d(buffer,
                                    0,
                                    count);
                                // Percent is truncated, so 1024 of 4096 bytes gives 25; a
                                // zero-size file reports -1.
                                int percent = fileSize != 0 ? (int)((((double)bytesTransferred) / fileSize) * 100.0) : -1;
                                s.I(jez,
                                    0,
                                    item.A,
                                    item.w,
                                    item.p,
                                    bytesTransferred,
                                    percent,
                                    data);
                                // Once fileSize bytes are sent, the sender's zero byte ends the
                                // file and the server's reply is read before the entry finishes.
                                if (bytesTransferred >= fileSize) {
                                    s.Dl(jez,
                                            0,
                                            item.A,
                                            item.w,
                                            item.p);
                                    qe(Acknowledge);
                                    ReadLine(false);
                                    r = 5;
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                base.J = ex is AnX ? (AnX)ex : new AnX(ex);
                s.O(jez, base.J.S(), base.J.x());
                r = 5;
            }
            if (r == 5) {
                // Only entries with U set get rD() on their stream.
                if (item.U) {
                    try {
                        item.B.rD();
                    } catch (IOException) {
                    }
                }
                uploadQueue.RemoveAt(0);
                // After the last entry AR() is called and s.lA() is pumped until Ae() holds, which
                // lets the end block below run.
                if (uploadQueue.Count == 0) {
                    AR();
                    while (!Ae()) {
                        s.lA();
                    }
                }
                r = 0;
            }
        } while (!base.C);
        bool async = base.C;
        AnX error = base.J;
        if (Ae()) {
            base.g = 0;
            // Clearing the queue makes the next call build a new one.
            uploadQueue = null;
            if (async) {
                int code = (error != null) ? error.S() : 0;
                string text = (error != null) ? error.x() : "";
                s.Vp(
                    jez,
                    code,
                    text,
                    localFilePattern,
                    remoteFilePattern,
                    remoteDirPath);
            }
            w();
        }
        if (!async && error != null) {
            throw error;
        }
        return jez;
    }
    /// <summary>
    /// Queues the contents of localFile: matching files through AddFile and, only when recursive is
    /// set, each subdirectory as a D entry, then its contents, then an E entry, so the remote side
    /// enters and leaves it in that order.
    /// </summary>
    private void AddDirectory(string fileType, string localFile, string remoteDir) {
        // An empty directory part, such as a bare pattern like "*.txt" gives, means the current
        // directory.
        if (localFile.Equals("")) {
            localFile = ".";
        }
        XnP directory = null;
        try {
            directory = new XnP(localFile).OU();
        } catch (IOException ex) {
            string message = "Cannot open LocalFile: " + AnX.Y(ex);
            s.O(jez, 303, message);
            // If the directory cannot be opened it is reported as 303, nothing from it is queued,
            // and the upload goes on with what is already queued.
            return;
        }
        string[] files = directory.Ot();
        if (files != null) {
            for (int index = 0; index < files.Length; index++) {
                string fileName = files[index];
                // Local paths are joined with separatorChar and remote ones with '/', whatever the
                // platform.
                string localFile2 = AppendSeparator(localFile, separatorChar) + fileName;
                string remoteDir2 = AppendSeparator(remoteDir, '/') + fileName;
                try {
                    XnP file = new XnP(localFile2);
                    if (file.Oq()) {
                        if (recursive) {
                            XcL entry = new XcL();
                            entry.A = localFile2;
                            entry.w = remoteDir2;
                            entry.v = fileName;
                            entry.t = true;
                            uploadQueue.Add(entry);
                            AddDirectory(fileType, localFile2, remoteDir2);
                            entry = new XcL();
                            entry.A = localFile2;
                            entry.w = remoteDir2;
                            entry.v = fileName;
                            entry.t = false;
                            uploadQueue.Add(entry);
                        }
                    } else {
                        // Only entries for which Oq() is false and whose name passes XnS.S against
                        // the pattern are queued; the third argument is true when separatorChar is
                        // not '/'.
                        if (XnS.S(fileName, fileType, separatorChar != '/')) {
                            AddFile(localFile2, remoteDir2);
                        }
                    }
                } catch (AnX ex) {
                    // Code 1001 aborts the whole scan; any other AnX is reported and the next name
                    // is tried.
                    if (ex.S() == 1001) {
                        throw ex;
                    }
                    s.O(jez, ex.S(), ex.x());
                }
            }
        }
    }
    /// <summary>
    /// Queues one local file with its own open stream, its size from J(), and the remote name and
    /// directory split from remoteFile; a file failing t() is reported as 305, one that fails to
    /// open as 303, and neither is queued.
    /// </summary>
    private void AddFile(string localFile, string remoteFile) {
        XnP file = new XnP(localFile);
        if (!file.t()) {
            s.O(jez,
                305,
                "Could not open file \"" + localFile + "\".");
        } else {
            ASZ stream = null;
            try {
                stream = new XZq(localFile);
            } catch (IOException ex) {
                string message = "Cannot open LocalFile: " + AnX.Y(ex);
                s.O(
                    jez,
                    303,
                    message);
                return;
            }
            XcL entry = new XcL();
            entry.B = stream;
            entry.A = localFile;
            entry.w = GetFileName(remoteFile);
            entry.p = GetDirectory(remoteFile);
            entry.X = file.J();
            // U is set because this stream was opened here, so xB calls rD() on it once the entry
            // is done.
            entry.U = true;
            uploadQueue.Add(entry);
        }
    }
    /// <summary>
    /// Sends a 1 byte, the message and VGE.T, the framing ReadLine decodes as a 1104 error record
    /// when the server sends it.
    /// </summary>
    private void SendError(string message) {
        //sends an SCP error to the server
        Xnq packet = new Xnq();
        packet.K((byte)1);
        packet.e(message);
        packet.Y(VGE.T);
        qe(packet.C());
    }
    /// <summary>
    /// Takes one record from the front of receiveBuffer, pumping s.lA() until one is complete: a
    /// zero byte gives an empty string, a 1 or 2 byte starts an error record thrown as 1104 or
    /// 1103, and anything else is a text line returned without its VGE.T terminator. With once set
    /// it makes a single pass and returns an empty string if nothing is complete.
    /// </summary>
    private string ReadLine(bool once) {
        string line = "";
        while (!Ae() || once) {
            lock (base.m) {
                s.lA();
                if (receiveBuffer.K() > 0) {
                    int end;
                    // A zero byte is the SCP acknowledgement, and only that one byte is consumed.
                    if (receiveBuffer.nC(0) == 0) {
                        receiveBuffer.e(0, 1);
                        return line;
                    }
                    if (receiveBuffer.nC(0) == 1 || receiveBuffer.nC(0) == 2) {
                        end = receiveBuffer.nh(VGE.T);
                        // Until the terminator arrives nothing is consumed, so a partial record
                        // stays buffered for the next pass.
                        if (end > 0) {
                            string message = XII.cQ(receiveBuffer.t(1, end));
                            int type = (receiveBuffer.nC(0) == 1) ? 1104 : 1103;
                            receiveBuffer.e(0, end + 1);
                            throw new AnX(type, message);
                        }
                    } else {
                        end = receiveBuffer.nh(VGE.T);
                        if (end > 0) {
                            line = XII.cQ(receiveBuffer.t(0, end));
                            // The terminator is consumed together with the line but is not
                            // returned.
                            receiveBuffer.e(0, end + 1);
                            return line;
                        }
                    }
                }
            }
            if (once) {
                return line;
            }
            // While waiting, a lost connection ends the wait with error 1001.
            if (!(s == null || s.lq())) {
                throw new AnX(
                    1001,
                    "Encountered error while waiting for packet: server disconnected.");
            }
        }
        return line;
    }
    /// <summary>
    /// Makes one pass over receiveBuffer without waiting, between upload chunks: it consumes an
    /// acknowledgement, throws an error record as 1104 or 1103, drops a complete text line, and
    /// leaves a partial record in place.
    /// </summary>
    private void CheckResponse() {
        if (receiveBuffer.K() > 0) {
            int end;
            if (receiveBuffer.nC(0) == 0) {
                receiveBuffer.e(0, 1);
                return;
            }
            if (receiveBuffer.nC(0) == 1 || receiveBuffer.nC(0) == 2) {
                end = receiveBuffer.nh(VGE.T);
                if (end > 0) {
                    string message = XII.cQ(receiveBuffer.t(1, end));
                    int type = (receiveBuffer.nC(0) == 1) ? 1104 : 1103;
                    receiveBuffer.e(0, end + 1);
                    throw new AnX(type, message);
                }
            } else {
                end = receiveBuffer.nh(VGE.T);
                if (end > 0) {
                    receiveBuffer.e(0, end + 1);
                }
            }
        }
    }
    /// <summary>
    /// With readTime it loads mtime and atime for an upload, both set to the same seconds, from d()
    /// / 1000 of the file or, when t() fails for the path, from new ASF().u(); without preserveTime
    /// both stay 0. Otherwise it applies mtime to the downloaded file and reports a failure as
    /// 1105.
    /// </summary>
    private void SetFileTime(string localFile, bool readTime) {
        if (readTime) {
            mtime = atime = 0;
            if (preserveTime) {
                if (new XnP(localFile).t()) {
                    XnP file = new XnP(localFile);
                    mtime = (int)(file.d() / 1000);
                    atime = mtime;
                } else {
                    mtime = (int)(new ASF().u() / 1000);
                    atime = mtime;
                }
            }
        } else {
            try {
                if (preserveTime) {
                    // 1000L makes the product long, so converting seconds to milliseconds cannot
                    // overflow an int.
                    long time = mtime * 1000L;
                    new XnP(localFile).J(time);
                }
            } catch (Exception) {
                s.O(
                    jez,
                    1105,
                    "Failed to set the file time.(file:" + localFile + ")");
            }
        }
    }
    /// <summary>
    /// Receives channel data: while a download is receiving a file, bytes up to fileSize are
    /// written to outputStream and reported as progress; all other data is appended to
    /// receiveBuffer for ReadLine and CheckResponse.
    /// </summary>
    public override void Vjk(AHD packet) {
        byte[] data = packet.Sg();
        if (base.g == 1 && downloading) {
            try {
                // Caps the write at the bytes still expected: with fileSize 1000, 900 already
                // received and a 300-byte packet, only 100 are written and counted.
                int count = (int)Math.Min(
                        fileSize -
                        bytesTransferred,
                        data.Length);
                bytesTransferred += count;
                lock (base.m) {
                    if (outputStream != null) {
                        outputStream.Fg(data, 0, count);
                    }
                }
                data = XII.d(data, 0, count);
                int percent = fileSize != 0 ? (int)((((double)bytesTransferred) / fileSize) * 100.0) : -1;
                s.I(jez,
                    1,
                    currentLocalPath,
                    currentFileName,
                    currentRemotePath,
                    bytesTransferred,
                    percent,
                    data);
                // Clearing downloading is what lets state 4 in xx acknowledge and close the file.
                if (bytesTransferred >= fileSize) {
                    downloading = false;
                }
            } catch (IOException ex) {
                string message = "Cannot write LocalFile: " + AnX.Y(ex);
                s.O(jez, 304, message);
                // A write failure is stored in base.J and stops counting, so xx sees the error in
                // state 4 and closes the output.
                base.J = new AnX(304, message);
                downloading = false;
            }
        } else {
            // Empty packets add nothing to the buffer.
            if (data.Length > 0) {
                receiveBuffer.Y(data);
            }
        }
    }
    /// <summary>
    /// Multiplies by 1000L before building the ASF value, so the product is a long and does not
    /// overflow.
    /// </summary>
    private string FormatTime(int seconds) {
        string dateTime = new ASF(seconds * 1000L).L("MM/dd/yyyy HH:mm:ss");
        return dateTime;
    }
    /// <summary>
    /// Joins path and each dirStack name, each followed by separator: "dl", ["a", "b"] and '/' give
    /// "dl/a/b/".
    /// </summary>
    private static string BuildPath(string path,
                                    ASr parts,
                                    char separator) {
        path = AppendSeparator(path, separator);
        for (int index = 0; index < parts.Count; index++) {
            path = path + (string)parts[index] + separator;
        }
        return path;
    }
    /// <summary>
    /// Adds separator unless the path already ends with '/' or separatorChar, so a trailing
    /// separator of either kind is kept: "up" gives "up/", and "up/" stays as it is.
    /// </summary>
    private static string AppendSeparator(string path, char separator) {
        string result;
        if (XII.sM(path)) {
            result = "";
        } else {
            char c = path[path.Length - 1];
            if (c == separatorChar || c == '/') {
                result = path;
            } else {
                result = path + separator;
            }
        }
        return result;
    }
    /// <summary>
    /// Wraps a path in double quotes when it contains a space or a backslash and is not already
    /// quoted at both ends, so my file becomes "my file".
    /// </summary>
    private static string Quote(string path) {
        string result;
        if (XII.sM(path)) {
            result = path;
        } else if (path[0] == '"' && path[path.Length - 1] == '"') {
            result = path;
        } else if (path.IndexOf(' ') >= 0 || path.IndexOf('\\') >= 0) {
            result = "\"" + path + "\"";
        } else {
            result = path;
        }
        return result;
    }
    /// <summary>
    /// Rejects null, empty, ".", ".." and any name that contains '/', '\\' or separatorChar.
    /// </summary>
    private static bool IsPlainName(string name) {
        if (string.IsNullOrEmpty(name) || name == "." || name == "..") {
            return false;
        }
        return name.IndexOf('/') < 0 && name.IndexOf('\\') < 0 && name.IndexOf(separatorChar) < 0;
    }
    /// <summary>
    /// '?', '*' and '&lt;' count as wildcards, the same characters the pattern fields allow.
    /// </summary>
    private static bool HasWildcard(string path) {
        for (int i = 0; i < path.Length; i++) {
            char c = path[i];
            if (c == '?' || c == '*' || c == '<') {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the later of the last '\\' and the last '/', or -1 when the path has neither.
    /// </summary>
    private static int LastSeparator(string path) {
        int backslash = path.LastIndexOf('\\');
        int slash = path.LastIndexOf('/');
        int end = (backslash > slash) ? backslash : slash;
        return end;
    }
    /// <summary>
    /// The end of the directory part depends on where the last separator is: at index 0 the end
    /// passed is 1, with no separator the result is empty, after a colon it is index + 1 so the
    /// separator stays, and otherwise it is index.
    /// </summary>
    private static string GetDirectory(string path) {
        int index = LastSeparator(path);
        string directory;
        if (index == 0) {
            directory = XII.dE(path, 0, 1);
        } else if (index == -1) {
            directory = "";
        } else if (index > 1 && path[index - 1] == ':') {
            directory = XII.dE(path, 0, index + 1);
        } else {
            directory = XII.dE(path, 0, index);
        }
        return directory;
    }
    /// <summary>
    /// Returns the whole path when it has no separator, otherwise what follows the last one.
    /// </summary>
    private static string GetFileName(string path) {
        int index = LastSeparator(path);
        string name;
        if (index == -1) {
            name = path;
        } else {
            name = XII.VH(path, index + 1);
        }
        return name;
    }
    /// <summary>
    /// A single zero byte, the SCP acknowledgement passed to qe at each handshake step.
    /// </summary>
    private static byte[] Acknowledge = new byte[1];
    /// <summary>
    /// Separator for local paths in BuildPath, AddDirectory and IsPlainName.
    /// </summary>
    private static char separatorChar = XnP.Ov();
}
}
