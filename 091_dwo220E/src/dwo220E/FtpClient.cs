/*
 * Implements an FTP client on top of POE. Public calls queue a numbered action through DoAction,
 * which connects and logs in on demand, sends the matching FTP commands over the control
 * connection and drives a separate PVS data connection for transfers and listings. SendCommand
 * writes each command and ReadReply reads the reply, collecting multiline text and turning 4xx,
 * 5xx and unknown codes into Pru errors unless the code is listed as ignorable. OpenDataConnection
 * prepares the data connection in passive (PASV/EPSV) or active (PORT/EPRT) mode before each
 * transfer or listing. Listing lines come back through U, which parses them and reports entries
 * through N, and events reach the owner either directly or through FtpEventQueue when data events
 * are synchronized.
 */
using System;
using System.IO;

namespace dwo220E
{
    /// <summary>
    /// Most state lives in instance fields, and the object lock dmy guards the action switch, the
    /// timeout setters and the event wait. Initialize and ResetSettings together restore the field
    /// defaults shown in the declarations.
    /// </summary>
    internal sealed class FtpClient : POE
    {
        /// <summary>
        /// When true, action 2 sends CCC after login and then calls CV(). Setting it to true
        /// through P also writes GracefullyShutDownSSL=true.
        /// </summary>
        private bool useClearCommandChannel = false;

        /// <summary>
        /// When true, action 2 sends PBSZ 0 and PROT C, Negotiate skips PROT P, and
        /// OpenDataConnection gives the data channel JS(3) instead of copying the control
        /// connection's security settings.
        /// </summary>
        private bool useClearDataChannel = false;

        /// <summary>
        /// Chooses AUTH SSL over AUTH TLS in Negotiate. With AUTH SSL, HOST handling moves to the
        /// end of Negotiate and login is left to action 2.
        /// </summary>
        private bool useAuthSsl = false;

        /// <summary>
        /// Lets action 2 send PBSZ 0 and PROT P when CO() is 1, or when CO() is 0 on a port other
        /// than 21. It has no effect while useClearDataChannel is true, because that branch is
        /// checked first.
        /// </summary>
        private bool useProtWhenImplicit = true;

        /// <summary>
        /// Checked in action 3 after QUIT. When it is set and dpo equals 3, CV() runs before the
        /// connection is closed with dc(false).
        /// </summary>
        private bool stopSslBeforeDisconnecting = false;

        private bool disconnectDataWhenSslComplete = false;

        private bool reuseSslSessionInData = true;

        /// <summary>
        /// Checked in passive setup. When the data channel's Cp() is true and the passive host
        /// equals CR() while CQ() differs, the data channel gets Xk(CQ()).
        /// </summary>
        private bool reuseControlSslSessionInData = true;

        /// <summary>
        /// Sent by action 17, with singleLineCommandResponse deciding whether a 1xx reply ends the
        /// wait. When it is empty, action 17 only reads a reply.
        /// </summary>
        private string customCommand = "";

        /// <summary>
        /// Second connection used for transfers and listings. Initialize replaces it, and the
        /// timeout setters pd, df and dx forward their value to it as well as to the base.
        /// </summary>
        private PVS dataChannel = null;

        /// <summary>
        /// Action code in progress, 0 when idle. DoAction sets it before its switch and clears it
        /// in its final cleanup. While it is non-zero, only actions 0 and 1 are accepted and rg
        /// throws 143.
        /// </summary>
        private int currentAction = 0;

        /// <summary>
        /// Transfer type. A value of 1 sends TYPE A and 2 sends TYPE I, either at login or through
        /// actions 14 and 15; any other value sends no TYPE command.
        /// </summary>
        internal int ebt = 0;

        /// <summary>
        /// Parsed as a long offset for the data channel and for uploads. Any value other than empty
        /// or "0" also sends REST before RETR, STOR, APPE or STOU.
        /// </summary>
        private string startByte = "0";

        private string[] ignoreEntries = new string[0];

        /// <summary>
        /// Three-digit reply codes that ReadReply accepts without throwing. DoAction clears this
        /// list after every action, so a value applies only to the next action.
        /// </summary>
        private string[] ignorableErrors = new string[0];

        /// <summary>
        /// When true, Login keeps reading after USER until a line begins with a digit, passing over
        /// banner text.
        /// </summary>
        private bool multilineBanner = false;

        private bool passiveMode = false;

        private string user = "";

        private string proxyUser = "";

        private string proxyPassword = "";

        /// <summary>
        /// Only the value 1 is acted on. Login then sends a second USER with proxyUser and, if one
        /// is set, a PASS with proxyPassword.
        /// </summary>
        private int proxyType = 0;

        private string password = "";

        private string account = "";

        /// <summary>
        /// Set at the end of Login. Action 2 clears it before connecting, so Login runs there only
        /// when Negotiate did not already log in.
        /// </summary>
        private bool loggedIn = false;

        private string remotePath = "";

        private string remoteFile = "";

        private string renameTarget = "";

        /// <summary>
        /// Passed as acceptPreliminary for action 17, so when true a 1xx reply ends the wait.
        /// </summary>
        private bool singleLineCommandResponse = false;

        /// <summary>
        /// False from the moment a command is written until ReadReply finishes. DoAction reads one
        /// more reply at its end when this is still false and TK() is true.
        /// </summary>
        private bool replyComplete = false;

        /// <summary>
        /// When false, a download to an existing local file throws 148 unless appendToLocalFile is
        /// set.
        /// </summary>
        private bool overwrite = true;

        private bool appendToLocalFile = false;

        private bool useEpsv = false;

        private bool useEprt = false;

        /// <summary>
        /// When true, passive setup keeps calling sP() until the data channel's TK() is true,
        /// before the transfer command is sent.
        /// </summary>
        private bool blockConnectOnPasv = false;

        private bool useRemoteHostForPassive = false;

        /// <summary>
        /// Takes precedence over useRemoteHostForPassive for PASV replies. SelectPassiveHost then
        /// picks either the control host or the reported one.
        /// </summary>
        private bool autoSelectDataIp = true;

        /// <summary>
        /// When non-empty, this is sent unchanged as the PORT or EPRT argument instead of one built
        /// from the data channel's port and host.
        /// </summary>
        private string activeModePortAddress = "";

        /// <summary>
        /// A value of -1 keeps every listing entry, a positive value caps dirEntries at that count,
        /// and 0 keeps none. Owner events still fire for each entry.
        /// </summary>
        private int maxDirEntries = -1;

        private string fileTimeFormat = "M/d/yyyy hh:mm:ss tt";

        /// <summary>
        /// When non-empty, used as the host in PORT or EPRT in place of the data channel's dM().
        /// </summary>
        private string activeModeIp = "";

        private PVV dirEntryFormat = null;

        /// <summary>
        /// Compiled from dirEntryPattern by rj. The four group indexes below stay -1 when no
        /// pattern is set, and U skips any group whose index is -1.
        /// </summary>
        private Pdm dirEntryRegex = null;

        private string dirEntryPattern = "";

        private int sizeGroup = -1;

        private int timeGroup = -1;

        private int nameGroup = -1;

        private int typeGroup = -1;

        /// <summary>
        /// Text the type group must equal exactly for an entry to count as a directory.
        /// </summary>
        private string dirTypeValue = "";

        /// <summary>
        /// U reads group 1 as the type character, 2 as the size, 3 as the time and 4 as the name.
        /// </summary>
        private Pdm unixListingRegex = new Pdm("([dl\\-])(?:(?:[r\\-][w\\-][xst\\-]){3})\\s+\\d*\\s+(?:\\S+\\s+){0,2}\\S+\\s+(\\d+)\\s+((?:(?:[ \\d]\\d\\s+[A-Z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff])|(?:[A-Z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff]\\s+[ \\d]\\d)|(?:\\d?\\d\\w\\s+[ \\d]\\d\\w))\\s+(?:(?:\\d\\d\\d\\d\\w?)|(?:\\d{1,2}:\\d\\d(?:\\s+(?:AM|PM))?)))\\s+(.*)", 5); // Match directory listing line formatted according to Unix conventions

        /// <summary>
        /// U reads group 1 as the time, 2 as either &lt;DIR&gt; or the size, and 3 as the name.
        /// </summary>
        private Pdm windowsListingRegex = new Pdm("(\\d\\d-\\d\\d-\\d\\d(?:\\d\\d)?\\s+\\d\\d:\\d\\d(?:AM|PM)?)\\s+(<DIR>|\\d+)\\s+(.*)", 5); // Match directory listing line formatted according to Windows conventions

        /// <summary>
        /// U reads group 1 as the size, 2 as the time and 3 as the name. Entries matched here are
        /// never marked as directories.
        /// </summary>
        private Pdm zosListingRegex = new Pdm("[I-][AC-][R-][T-][E-][M-][U-][N-][P-]-(?:TCP|FTP)\\s+[A]\\s+[^\\s]+\\s+\\d+\\s+(\\d+)\\s+([A-Z][a-z][a-z]\\s?\\d\\d\\s+\\d\\d:\\d\\d)\\s+(.*)", 5); // Match directory listing line formatted according to z/OS conventions

        private FtpOwnerEvents owner = null;

        /// <summary>
        /// Used when an event arrives while Pdd.b() differs from dnf. pt runs the queue on the dnf
        /// side while WaitForDispatchedEvent holds the sender.
        /// </summary>
        private FtpEventQueue eventDispatcher = null;

        private bool synchronizeDataEvents = true;

        /// <summary>
        /// Entries collected by N. Cleared at the start of each listing and after every CWD or
        /// CDUP.
        /// </summary>
        private PPa dirEntries = new PPa();

        private bool calculatePercentDone = true;

        private bool preserveFileTime = false;

        private bool useModeZ = false;

        private int modeZLevel = 7;

        private bool useMlsd = false;

        private bool useMlst = false;

        private bool checkTotalEntry = true;

        /// <summary>
        /// Inner lines of the last multiline reply, each ending with CRLF. Actions 8 and 9 in MLST
        /// mode parse this text as a single entry.
        /// </summary>
        private string multilineReplyText = "";

        private string virtualHostName = "";

        /// <summary>
        /// When true, listings are requested without an argument and U drops names that PmE.E does
        /// not match against remoteFile.
        /// </summary>
        private bool applyFileMaskLocally = false;

        private int dataLocalPort = 0;

        /// <summary>
        /// Returned by the RawDirListData query after passing through Pdx.aY.
        /// </summary>
        public byte[] edf = PKy.o;

        public FtpClient(object ab, object ae)
            : base(ab, ae)
        {
            // dw stores the owner when ab implements FtpOwnerEvents. Initialize then builds the
            // event queue and the data channel, both of which are given this object and dmy.
            dw(ab);
            Initialize();
        }

        public override void dw(object ab)
        {
            // Any other object type leaves owner null, so the owner callbacks in Aq, ql, cc, qu,
            // xq, Ke and N are skipped.
            if (ab is FtpOwnerEvents)
            {
                this.owner = (FtpOwnerEvents)ab;
            }
            base.dw(ab);
        }

        /// <summary>
        /// Rebuilds the event queue and data channel, resets the port to 21 and the connection
        /// flags, then lets ResetSettings clear the rest. Action 24 calls it again, which is why an
        /// existing data channel is first released through pg(true).
        /// </summary>
        private void Initialize()
        {
            this.eventDispatcher = new FtpEventQueue(this, this.dmy);
            if (this.dataChannel != null)
            {
                this.dataChannel.pg(true);
                this.dataChannel = null;
            }
            this.dataChannel = new PVS(this, this.dmy);
            XU(21);
            Xo(PKy.dmf);
            JB(true);
            this.currentAction = 0;
            this.ebt = 0;
            this.passiveMode = false;
            this.overwrite = true;
            this.useAuthSsl = false;
            this.useProtWhenImplicit = true;
            this.useEpsv = useEprt = false;
            this.blockConnectOnPasv = false;
            this.autoSelectDataIp = true;
            this.useRemoteHostForPassive = false;
            this.loggedIn = false;
            this.singleLineCommandResponse = false;
            ResetSettings();
            // Passing an empty value makes ParseUrl return false at once, so no URL-derived
            // setting changes here.
            dM("");
        }

        /// <summary>
        /// The data channel is disposed before the base class, and only when it exists.
        /// </summary>
        public override void pg(bool ab)
        {
            if (this.dataChannel != null)
            {
                this.dataChannel.Dispose();
            }
            base.pg(ab);
        }

        /// <summary>
        /// Input that Pdx.gE reports as empty returns "" without creating a decoder. Otherwise PIK
        /// is given the value and its result is returned.
        /// </summary>
        private string UrlDecode(string value)
        {
            string decoded;
            if (Pdx.gE(value))
            {
                decoded = "";
            }
            else
            {
                PIK decoder = new PIK();
                decoder.R(value);
                decoder.L();
                decoded = decoder.U();
            }
            return decoded;
        }

        private bool ParseUrl(string url)
        {
            bool implicitSsl = false;
            bool bracketedHost = false;
            string urlUser = "";
            string urlPassword = "";
            string host = "";
            int port = 21;
            string directory = "";
            string fileName = "";
            string transferType = "";
            int index = 0;
            int bracketIndex = 0;
            try
            {
                url = url.Trim();
                if (url.StartsWith("ftp://", StringComparison.Ordinal))
                {
                    url = Pdx.nb(url, "ftp://".Length);
                    port = 21;
                }
                else if (url.StartsWith("ftps://", StringComparison.Ordinal))
                {
                    url = Pdx.nb(url, "ftps://".Length);
                    implicitSsl = true;
                    port = 990;
                }
                else
                {
                    return false;
                }
                // Only the first '@' separates credentials from host. The URL is rejected unless
                // splitting the credentials on ':' gives exactly one or two pieces.
                if (url.Contains("@"))
                {
                    index = url.IndexOf("@", StringComparison.Ordinal);
                    string credentials = Pdx.i(url, 0, index);
                    url = Pdx.nb(url, index + 1).Trim();
                    string[] credentialParts = Pdx.nv(credentials, ":");
                    if (!(credentialParts.Length == 2 || credentialParts.Length == 1))
                    {
                        return false;
                    }
                    urlUser = credentialParts[0];
                    urlPassword = ((credentialParts.Length > 1) ? credentialParts[1] : "");
                }
                if (url.Contains("/"))
                {
                    index = url.IndexOf("/", StringComparison.Ordinal);
                    string hostPart = Pdx.i(url, 0, index);
                    url = Pdx.nb(url, index);
                    // The port colon must come after any ']', so the colons inside a bracketed
                    // IPv6 address are not taken as a port separator. The index > 0 test also
                    // ignores a leading colon.
                    index = hostPart.LastIndexOf(":", StringComparison.Ordinal);
                    bracketIndex = hostPart.LastIndexOf("]", StringComparison.Ordinal);
                    if (index > 0 && index > bracketIndex)
                    {
                        string portPart = Pdx.nb(hostPart, index + 1);
                        hostPart = Pdx.i(hostPart, 0, index);
                        port = int.Parse(portPart);
                    }
                    hostPart = hostPart.Trim();
                    if (hostPart.StartsWith("[", StringComparison.Ordinal) && hostPart.EndsWith("]", StringComparison.Ordinal))
                    {
                        host = Pdx.i(hostPart, 1, hostPart.Length - 1);
                        bracketedHost = true;
                    }
                    else
                    {
                        host = hostPart;
                    }
                }
                // Only a trailing ;type=X suffix is accepted; any other text after the last ';'
                // rejects the URL. Anything from a '+' onward is dropped before the type is
                // lowercased.
                if (url.Contains(";"))
                {
                    index = url.LastIndexOf(";", StringComparison.Ordinal);
                    transferType = Pdx.nb(url, index + 1).Trim();
                    url = Pdx.i(url, 0, index).Trim();
                    if (transferType.StartsWith("type", StringComparison.Ordinal))
                    {
                        transferType = Pdx.nb(transferType, 4).Trim();
                    }
                    else
                    {
                        return false;
                    }
                    if (transferType.StartsWith("=", StringComparison.Ordinal))
                    {
                        transferType = Pdx.nb(transferType, 1).Trim();
                    }
                    else
                    {
                        return false;
                    }
                    index = transferType.IndexOf("+", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        transferType = Pdx.i(transferType, 0, index);
                    }
                    transferType = transferType.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                }
                // A path of just "/name" yields directory "/" rather than an empty directory.
                index = url.LastIndexOf("/", StringComparison.Ordinal);
                if (index == 0)
                {
                    directory = "/";
                    fileName = Pdx.nb(url, 1);
                }
                else
                {
                    directory = Pdx.i(url, 0, index);
                    fileName = Pdx.nb(url, index + 1);
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Setters run only after parsing succeeds, so a rejected URL leaves earlier settings
            // intact. rg sends CWD at once if TK() is true, and only type i changes the transfer
            // type.
            JX(bracketedHost);
            Jp(implicitSsl);
            rn(UrlDecode(urlUser));
            rP(UrlDecode(urlPassword));
            base.dM(UrlDecode(host));
            XU(port);
            rg(UrlDecode(directory));
            rO(UrlDecode(fileName));
            if (transferType.Equals("i"))
            {
                rL(2);
            }
            return true;
        }

        public override void dM(string ab)
        {
            base.dM(ab);
            ParseUrl(ab);
        }

        /// <summary>
        /// Turning the clear command channel on also writes GracefullyShutDownSSL=true through h.
        /// Turning it off leaves that setting as it was.
        /// </summary>
        public void P(bool ab)
        {
            this.useClearCommandChannel = ab;
            if (ab)
            {
                h("GracefullyShutDownSSL=true");
            }
        }

        public bool G()
        {
            return this.useClearCommandChannel;
        }

        public void L(bool ab)
        {
            this.useClearDataChannel = ab;
        }

        public bool R()
        {
            return this.useClearDataChannel;
        }

        public void F(bool ab)
        {
            this.useAuthSsl = ab;
        }

        public bool b()
        {
            return this.useAuthSsl;
        }

        public bool k()
        {
            return this.disconnectDataWhenSslComplete;
        }

        public void m(bool ab)
        {
            this.disconnectDataWhenSslComplete = ab;
        }

        public bool S()
        {
            return this.reuseSslSessionInData;
        }

        public void a(bool ab)
        {
            this.reuseSslSessionInData = ab;
        }

        public bool W()
        {
            return this.reuseControlSslSessionInData;
        }

        public void h(bool ab)
        {
            this.reuseControlSslSessionInData = ab;
        }

        /// <summary>
        /// Action 24 rebuilds the client through Initialize and throws 143 when TK() is true.
        /// </summary>
        public override void pz()
        {
            DoAction(24);
        }

        /// <summary>
        /// Stores the name in remoteFile, which later actions also use, then sends DELE through
        /// action 6.
        /// </summary>
        public void Q(string ab)
        {
            rO(ab);
            DoAction(6);
        }

        /// <summary>
        /// Action 4 downloads remoteFile with RETR into the local file or the download stream.
        /// </summary>
        public void Q()
        {
            DoAction(4);
        }

        public override void pe()
        {
            pj();
        }

        /// <summary>
        /// Action 8 lists names with NLST, uses MLSD instead when useMlsd is set, or uses MLST when
        /// only useMlst is set.
        /// </summary>
        public void y()
        {
            DoAction(8);
        }

        /// <summary>
        /// Action 9 is the detailed listing: LIST, or MLSD/MLST under the same flags as action 8.
        /// </summary>
        public void m()
        {
            DoAction(9);
        }

        /// <summary>
        /// Sends MKD for the given name, which also replaces remoteFile.
        /// </summary>
        public void T(string ab)
        {
            rO(ab);
            DoAction(10);
        }

        /// <summary>
        /// Sends RMD for the given name, which also replaces remoteFile.
        /// </summary>
        public void C(string ab)
        {
            rO(ab);
            DoAction(11);
        }

        /// <summary>
        /// Action 5 uploads with STOR to remoteFile from the local file or the upload stream.
        /// </summary>
        public void D()
        {
            DoAction(5);
        }

        /// <summary>
        /// Setting a non-null stream clears dqu, the local file path that DoAction checks, so the
        /// transfer uses the stream instead. A null stream leaves dqu as it is.
        /// </summary>
        public void X(PPT ab)
        {
            i(ab);
            if (ab != null)
            {
                dqu = "";
            }
        }

        public void W(PPT ab)
        {
            P(ab);
            if (ab != null)
            {
                dqu = "";
            }
        }

        /// <summary>
        /// Reads or writes a named setting. When setting.T() is true the current value is returned
        /// as text; otherwise the new value is stored and "" is returned. Names not listed fall
        /// through to the base class. Aliases share a branch, for example BlockConnectOnPASV with
        /// ConnectDIFirst, and UseClearChannel with UseClearCommandChannel. Entries such as
        /// PortRange, DILinger and MaxTransferRate are kept on the data channel rather than here.
        /// </summary>
        protected internal override string pe(PdT setting)
        {
            if (setting.L("BlockConnectOnPASV") || setting.L("ConnectDIFirst"))
            {
                if (setting.T())
                {
                    return "" + IsBlockConnectOnPasv();
                }
                SetBlockConnectOnPasv(setting.W());
            }
            else if (setting.L("MultilineBanner"))
            {
                if (setting.T())
                {
                    return "" + this.multilineBanner;
                }
                this.multilineBanner = setting.W();
            }
            else if (setting.L("FTPProxyType"))
            {
                if (setting.T())
                {
                    return "" + this.proxyType;
                }
                this.proxyType = setting.y();
            }
            else if (setting.L("FTPProxyUser"))
            {
                if (setting.T())
                {
                    return this.proxyUser;
                }
                this.proxyUser = setting.J();
            }
            else if (setting.L("FTPProxyPassword"))
            {
                if (setting.T())
                {
                    return this.proxyPassword;
                }
                this.proxyPassword = setting.J();
            }
            else if (setting.L("PortRange"))
            {
                if (setting.T())
                {
                    return (this.dataChannel.E() ?? "");
                }
                this.dataChannel.b(setting.J());
            }
            else if (setting.L("PortRangeLastPort"))
            {
                // A write goes through a cast of the data channel to PVP.
                if (setting.T())
                {
                    return "" + this.dataChannel.L();
                }
                ((PVP)this.dataChannel).F(setting.y());
            }
            else if (setting.L("UseRemoteHostAddressForPassive"))
            {
                if (setting.T())
                {
                    return "" + this.useRemoteHostForPassive;
                }
                this.useRemoteHostForPassive = setting.W();
            }
            else if (setting.L("ActiveModePORTAddress"))
            {
                if (setting.T())
                {
                    return (this.activeModePortAddress ?? "");
                }
                this.activeModePortAddress = setting.P();
            }
            else if (setting.L("MaxDirEntries"))
            {
                if (setting.T())
                {
                    return "" + this.maxDirEntries;
                }
                this.maxDirEntries = setting.y();
            }
            else if (setting.L("UseClearChannel") || setting.L("UseClearCommandChannel"))
            {
                if (setting.T())
                {
                    return "" + this.G();
                }
                P(setting.W());
            }
            else if (setting.L("UseClearDataChannel"))
            {
                if (setting.T())
                {
                    return "" + R();
                }
                L(setting.W());
            }
            else if (setting.L("IgnorableErrors"))
            {
                // The list is joined and split on commas. Because DoAction clears it after every
                // action, a value set here covers only the next action.
                if (setting.T())
                {
                    return Pdx.nl(this.ignorableErrors, ",");
                }
                this.ignorableErrors = Pdx.nv(setting.P(), ",");
            }
            else if (setting.L("IgnoreDISSLHandshakeErrors"))
            {
                // A query always reports False, and a write stores nothing.
                if (setting.T())
                {
                    return "" + false;
                }
            }
            else if (setting.L("StopSSLBeforeDisconnecting"))
            {
                if (setting.T())
                {
                    return "" + this.stopSslBeforeDisconnecting;
                }
                this.stopSslBeforeDisconnecting = setting.W();
            }
            else if (setting.L(""))
            {
                if (setting.T())
                {
                    return "" + b();
                }
                F(setting.W());
            }
            else if (setting.L("DisconnectDIWhenSSLComplete"))
            {
                if (setting.T())
                {
                    return "" + k();
                }
                m(setting.W());
            }
            else if (setting.L("ReuseSSLSessionInDI"))
            {
                if (setting.T())
                {
                    return "" + S();
                }
                a(setting.W());
            }
            else if (setting.L("ReusePISSLSessionInDI"))
            {
                if (setting.T())
                {
                    return "" + W();
                }
                h(setting.W());
            }
            else if (setting.L("UseProtWhenImplicit"))
            {
                if (setting.T())
                {
                    return "" + this.useProtWhenImplicit;
                }
                this.useProtWhenImplicit = setting.W();
            }
            else if (setting.L("UseEPSV"))
            {
                if (setting.T())
                {
                    return "" + this.useEpsv;
                }
                this.useEpsv = setting.W();
            }
            else if (setting.L("UseEPRT"))
            {
                if (setting.T())
                {
                    return "" + this.useEprt;
                }
                this.useEprt = setting.W();
            }
            else if (setting.L("SingleLineCommandResponse"))
            {
                if (setting.T())
                {
                    return "" + this.singleLineCommandResponse;
                }
                this.singleLineCommandResponse = setting.W();
            }
            else if (setting.L("DirEntryFormat"))
            {
                if (setting.T())
                {
                    return (this.dirEntryFormat != null) ? this.dirEntryFormat.X() : "";
                }
                this.dirEntryFormat = new PVV(setting.P());
            }
            else if (setting.L("DirEntryPattern"))
            {
                if (setting.T())
                {
                    return Z();
                }
                // See rj for the format; the raw text is kept for the query.
                this.rj(setting.P());
            }
            else if (setting.L("IgnoreEntries"))
            {
                if (setting.T())
                {
                    return Pdx.nl(this.ignoreEntries, ",");
                }
                // Entries are kept as prefixes that U compares case-insensitively against the
                // start of each listing line.
                this.ignoreEntries = Pdx.a(setting.P(), ",", true, false);
            }
            else if (setting.L("CheckTotalEntry"))
            {
                if (setting.T())
                {
                    return (this.checkTotalEntry ? "True" : "False");
                }
                this.checkTotalEntry = setting.W();
            }
            else if (setting.L("SynchronizeDIEvents"))
            {
                if (setting.T())
                {
                    return "" + this.synchronizeDataEvents;
                }
                this.synchronizeDataEvents = setting.W();
            }
            else if (setting.L("CalculatePercentDone"))
            {
                if (setting.T())
                {
                    return "" + this.L();
                }
                this.Z(setting.W());
            }
            else if (setting.L("PreserveFileTime"))
            {
                if (setting.T())
                {
                    return "" + o();
                }
                rU(setting.W());
            }
            else if (setting.L("FileTimeFormat"))
            {
                if (setting.T())
                {
                    return this.fileTimeFormat;
                }
                this.fileTimeFormat = setting.P();
            }
            else if (setting.L("UseModeZ"))
            {
                if (setting.T())
                {
                    return "" + Ha();
                }
                this.rV(setting.W());
            }
            else if (setting.L("ModeZCompressionLevel"))
            {
                if (setting.T())
                {
                    return "" + HH();
                }
                this.rF(setting.y());
            }
            else if (setting.L("DILinger"))
            {
                if (setting.T())
                {
                    return "" + this.dataChannel.TL();
                }
                this.dataChannel.Xa(setting.W());
            }
            else if (setting.L("DILingerTime"))
            {
                if (setting.T())
                {
                    return "" + this.dataChannel.TV();
                }
                this.dataChannel.Xh(setting.y());
            }
            else if (setting.L("DIMaxLineLength"))
            {
                if (setting.T())
                {
                    return "" + this.dataChannel.Tp();
                }
                this.dataChannel.XW(setting.y());
            }
            else if (setting.L("RealTimeUpload"))
            {
                if (setting.T())
                {
                    return "" + this.dataChannel.P();
                }
                this.dataChannel.R(setting.W());
            }
            else if (setting.L("RealTimeUploadAgeLimit"))
            {
                if (setting.T())
                {
                    return "" + this.dataChannel.F();
                }
                this.dataChannel.G(setting.y());
            }
            else if (setting.L("MaxTransferRate"))
            {
                if (setting.T())
                {
                    return "" + this.dataChannel.Tm();
                }
                this.dataChannel.Xn(setting.Q());
            }
            else if (setting.L("AppendToLocalFile"))
            {
                if (setting.T())
                {
                    return (this.appendToLocalFile ? "True" : "False");
                }
                this.appendToLocalFile = setting.W();
            }
            else if (setting.L("UseMLSD"))
            {
                if (setting.T())
                {
                    return (this.useMlsd ? "True" : "False");
                }
                this.useMlsd = setting.W();
            }
            else if (setting.L("UseMLST"))
            {
                if (setting.T())
                {
                    return (this.useMlst ? "True" : "False");
                }
                this.useMlst = setting.W();
            }
            else if (setting.L("ActiveModeIP"))
            {
                if (setting.T())
                {
                    return (this.activeModeIp ?? "");
                }
                this.activeModeIp = setting.P();
            }
            else if (setting.L("DILocalPort"))
            {
                if (setting.T())
                {
                    return "" + this.dataLocalPort;
                }
                this.dataLocalPort = setting.y();
            }
            else if (setting.L("VirtualHostName"))
            {
                if (setting.T())
                {
                    return this.virtualHostName;
                }
                this.virtualHostName = setting.P();
            }
            else if (setting.L("AutoSelectDataIP"))
            {
                if (setting.T())
                {
                    return (this.autoSelectDataIp ? "True" : "False");
                }
                this.autoSelectDataIp = setting.W();
            }
            else if (setting.L("RawDirListData") && setting.T())
            {
                // Reached only on a query. A write to RawDirListData fails this branch test and,
                // since it does not match ApplyFileMaskLocally, falls through to base.pe.
                return Pdx.aY(this.edf);
            }
            else if (setting.L("ApplyFileMaskLocally"))
            {
                if (setting.T())
                {
                    return (this.applyFileMaskLocally ? "True" : "False");
                }
                this.applyFileMaskLocally = setting.W();
            }
            else
            {
                return base.pe(setting);
            }
            return "";
        }

        /// <summary>
        /// After the base stores the local file path, a non-empty dqu drops base.j, so uploads read
        /// the file rather than a previously set stream.
        /// </summary>
        public override void dg(string ab)
        {
            base.dg(ab);
            if (this.dqu.Length != 0)
            {
                base.j = null;
            }
        }

        public bool L()
        {
            return this.calculatePercentDone;
        }

        public void Z(bool ab)
        {
            this.calculatePercentDone = ab;
        }

        public bool o()
        {
            return this.preserveFileTime;
        }

        public void rU(bool ab)
        {
            this.preserveFileTime = ab;
        }

        private bool IsBlockConnectOnPasv()
        {
            return this.blockConnectOnPasv;
        }

        private void SetBlockConnectOnPasv(bool value)
        {
            this.blockConnectOnPasv = value;
        }

        /// <summary>
        /// The value goes to both the data channel and the base under dmy, so the control and data
        /// connections share the same setting.
        /// </summary>
        public override void pd(int ab)
        {
            lock (this.dmy)
            {
                if (this.dataChannel != null)
                {
                    this.dataChannel.pd(ab);
                }
                base.pd(ab);
            }
        }

        public override void df(int ab)
        {
            lock (this.dmy)
            {
                base.df(ab);
                this.dataChannel.df(ab);
            }
        }

        public override void dx(int ab)
        {
            lock (this.dmy)
            {
                base.dx(ab);
                this.dataChannel.dx(ab);
            }
        }

        /// <summary>
        /// Clears credentials, paths, listing patterns, proxy values and per-transfer options, and
        /// rebuilds the three built-in listing regexes and dirEntries. It does not touch passive
        /// mode, overwrite, AUTH, EPSV/EPRT or ebt; Initialize sets those itself.
        /// </summary>
        private void ResetSettings()
        {
            user = password = account = dqu = remotePath = remoteFile = "";
            calculatePercentDone = true;
            preserveFileTime = false;
            useClearCommandChannel = false;
            useClearDataChannel = false;
            stopSslBeforeDisconnecting = false;
            disconnectDataWhenSslComplete = false;
            reuseSslSessionInData = true;
            reuseControlSslSessionInData = true;
            this.customCommand = "";
            this.startByte = "0";
            this.ignoreEntries = new string[0];
            this.ignorableErrors = new string[0];
            this.multilineBanner = false;
            this.proxyUser = "";
            this.proxyPassword = "";
            this.proxyType = 0;
            this.renameTarget = "";
            this.replyComplete = false;
            this.appendToLocalFile = false;
            this.activeModePortAddress = "";
            this.maxDirEntries = -1;
            this.fileTimeFormat = "M/d/yyyy hh:mm:ss tt";
            this.activeModeIp = "";
            this.dirEntryFormat = null;
            this.dirEntryRegex = null;
            this.dirEntryPattern = "";
            this.sizeGroup = -1;
            this.timeGroup = -1;
            this.nameGroup = -1;
            this.typeGroup = -1;
            this.dirTypeValue = "";
            this.unixListingRegex = new Pdm("([dl\\-])(?:(?:[r\\-][w\\-][xst\\-]){3})\\s+\\d*\\s+(?:\\S+\\s+){0,2}\\S+\\s+(\\d+)\\s+((?:(?:[ \\d]\\d\\s+[A-Z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff])|(?:[A-Z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff][a-z\\u00C0-\\u00ff]\\s+[ \\d]\\d)|(?:\\d?\\d\\w\\s+[ \\d]\\d\\w))\\s+(?:(?:\\d\\d\\d\\d\\w?)|(?:\\d{1,2}:\\d\\d(?:\\s+(?:AM|PM))?)))\\s+(.*)", 5);
            this.windowsListingRegex = new Pdm("(\\d\\d-\\d\\d-\\d\\d(?:\\d\\d)?\\s+\\d\\d:\\d\\d(?:AM|PM)?)\\s+(<DIR>|\\d+)\\s+(.*)", 5);
            this.zosListingRegex = new Pdm("[I-][AC-][R-][T-][E-][M-][U-][N-][P-]-(?:TCP|FTP)\\s+[A]\\s+[^\\s]+\\s+\\d+\\s+(\\d+)\\s+([A-Z][a-z][a-z]\\s?\\d\\d\\s+\\d\\d:\\d\\d)\\s+(.*)", 5);
            this.synchronizeDataEvents = true;
            this.dirEntries = new PPa();
            this.useModeZ = false;
            this.modeZLevel = 7;
            this.useMlsd = false;
            this.useMlst = false;
            this.checkTotalEntry = true;
            this.multilineReplyText = "";
            this.virtualHostName = "";
            this.dataLocalPort = 0;
            this.applyFileMaskLocally = false;
        }

        public void rB(bool ab)
        {
            this.overwrite = ab;
        }

        public string Z()
        {
            return this.dirEntryPattern;
        }

        /// <summary>
        /// Parses a pattern of the form name,size,time,type[=dirValue]|regex. For
        /// "4,2,3,1=d|&lt;regex&gt;", nameGroup is 4, sizeGroup 2, timeGroup 3, typeGroup 1 and
        /// dirTypeValue "d", and the text after the first '|' becomes dirEntryRegex. Without "=",
        /// dirTypeValue is "", so an empty type group marks a directory. A null or empty value
        /// clears the regex, so U falls back to dirEntryFormat and the built-in formats.
        /// </summary>
        public void rj(string ab)
        {
            if (ab != null && ab.Length != 0)
            {
                int separator = ab.IndexOf("|", StringComparison.Ordinal);
                string[] groups = Pdx.T(Pdx.i(ab, 0, separator), ",", true);
                this.nameGroup = int.Parse(groups[0]);
                this.sizeGroup = int.Parse(groups[1]);
                this.timeGroup = int.Parse(groups[2]);
                string[] typeSpec = Pdx.T(groups[3], "=", true);
                this.typeGroup = int.Parse(typeSpec[0]);
                this.dirTypeValue = "";
                if (typeSpec.Length > 1)
                {
                    this.dirTypeValue = typeSpec[1];
                }
                this.dirEntryRegex = new Pdm(Pdx.nb(ab, separator + 1), 5);
            }
            else
            {
                this.dirEntryRegex = null;
            }
            this.dirEntryPattern = ab;
        }

        private void SendCommand(string command)
        {
            // Defaults: no argument, a 1xx reply does not end the wait, and the reply is read.
            SendCommand(command, null, false, true);
        }

        private void SendCommand(string command, string argument)
        {
            SendCommand(command, argument, false, true);
        }

        private void SendCommand(string command, string argument, bool acceptPreliminary)
        {
            SendCommand(command, argument, acceptPreliminary, true);
        }

        /// <summary>
        /// Writes the command and optional argument followed by CRLF, logging through Ke(0, ...). A
        /// PASS argument is logged as one '*' per character, so "PASS abc" appears as "PASS ***".
        /// replyComplete is cleared before writing. With readReply false the caller must read the
        /// reply itself, as Login and the ABOR path in DoAction do.
        /// </summary>
        private void SendCommand(string command, string argument, bool acceptPreliminary, bool readReply)
        {
            string line = command;
            if (argument != null && argument.Length > 0)
            {
                line = line + " " + argument;
            }
            string logged = line;
            if (command.Equals("PASS"))
            {
                logged = command + " " + new string('*', (argument != null) ? argument.Length : 0);
            }
            Ke(0, logged);
            this.replyComplete = false;
            m(line + "\r\n");
            if (readReply)
            {
                ReadReply(acceptPreliminary);
            }
        }

        protected internal override string cM(byte[] ab, int ae, int ai)
        {
            return this.dms.E(ab, ae, ai);
        }

        private void ReadReply(bool acceptPreliminary)
        {
            ReadReply(acceptPreliminary, true);
        }

        /// <summary>
        /// Reads lines until a final reply arrives, skipping empty lines. A line whose fourth
        /// character is '-' opens a multiline reply; its inner lines collect in multilineReplyText
        /// until a line repeats the same code followed by a space. For "250-Start", "  data", "250
        /// End", the text becomes "  data\r\n" and "250 End" is classified. 2xx and 3xx end the
        /// wait, 4xx and 5xx become error 141 unless ignorable, and any other first digit is an
        /// unexpected reply.
        /// </summary>
        private void ReadReply(bool acceptPreliminary, bool throwOnError)
        {
            char[] multilineCode = new char[5];
            bool done = false;
            Pru error = null;
            while (!done)
            {
                base.G();
                Ke(1, this.dqs);
                if (this.dqs.Length == 0)
                {
                    continue;
                }
                if (multilineCode[0] == '\0')
                {
                    if (this.dqs.Length > 3 && this.dqs[3] == '-')
                    {
                        multilineCode[0] = this.dqs[0];
                        multilineCode[1] = this.dqs[1];
                        multilineCode[2] = this.dqs[2];
                        multilineCode[3] = ' ';
                        multilineCode[4] = '\0';
                        this.multilineReplyText = "";
                        continue;
                    }
                }
                else
                {
                    // A line also ends the reply when its fourth character is '\0', in addition to
                    // the usual space after the repeated code.
                    bool lastLine = (multilineCode[0] == this.dqs[0] && multilineCode[1] == this.dqs[1] && multilineCode[2] == this.dqs[2] && (this.dqs[3] == 0 || multilineCode[3] == this.dqs[3]));
                    if (!lastLine)
                    {
                        this.multilineReplyText = this.multilineReplyText + this.dqs + "\r\n";
                        continue;
                    }
                    multilineCode[0] = '\0';
                }
                switch (this.dqs[0])
                {
                    // The data channel's v() runs for every preliminary reply, even when the loop
                    // keeps waiting for the final one.
                    case '1':
                        this.dataChannel.v();
                        if (acceptPreliminary)
                        {
                            done = true;
                        }
                        break;
                    case '2':
                    case '3':
                        done = true;
                        break;
                    case '4':
                    case '5':
                        // Before the error is raised, sP() runs while the data channel's Td() is
                        // true, then G(false, false) runs, and F(0) follows only when the
                        // channel's TK() is false.
                        while (this.dataChannel.Td())
                        {
                            this.dataChannel.sP();
                        }
                        this.dataChannel.G(false, false);
                        if (!this.dataChannel.TK())
                        {
                            this.dataChannel.F(0);
                        }
                        string code = Pdx.i(this.dqs, 0, 3);
                        // A matching code suppresses the error for this reply and for the rest of
                        // this call, because throwOnError itself is cleared.
                        if (Pdx.np(this.ignorableErrors, code))
                        {
                            throwOnError = false;
                        }
                        if (throwOnError)
                        {
                            error = new Pru(141, "FTP protocol error: " + this.dqs);
                        }
                        done = true;
                        break;
                    default:
                        if (throwOnError)
                        {
                            error = new Pru(141, "Unexpected server response: " + this.dqs);
                        }
                        done = true;
                        break;
                }
            }
            // The error is thrown only after replyComplete is set, so DoAction's final cleanup
            // does not read the same reply again.
            this.replyComplete = true;
            if (throwOnError && error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// Null is stored as "", so Login's Length checks never see null.
        /// </summary>
        public void rn(string ab)
        {
            this.user = ((ab != null) ? ab : "");
        }

        public void rP(string ab)
        {
            this.password = ((ab != null) ? ab : "");
        }

        public void rI(string ab)
        {
            this.account = ((ab != null) ? ab : "");
        }

        /// <summary>
        /// Rejects changes while an action runs. When TK() is true, the CWD or CDUP is sent at once
        /// through action 16; otherwise action 2 applies the path after login.
        /// </summary>
        public void rg(string ab)
        {
            if (this.currentAction != 0)
            {
                throw new Pru(143, "Busy performing current action.");
            }
            if (ab == null)
            {
                ab = "";
            }
            this.remotePath = ab;
            if (this.TK())
            {
                DoAction(16);
            }
        }

        public void rO(string ab)
        {
            this.remoteFile = ((ab != null) ? ab : "");
        }

        public void rd(bool ab)
        {
            this.passiveMode = ab;
        }

        public void rL(int ab)
        {
            if (this.TK())
            {
                if (ab == 1)
                {
                    DoAction(14);
                }
                else if (ab == 2)
                {
                    DoAction(15);
                }
            }
            this.ebt = ab;
        }

        /// <summary>
        /// When TK() is true, MODE Z or MODE S is sent first. The flag also decides whether action
        /// 2 sends MODE Z and what OpenDataConnection passes to the data channel together with
        /// modeZLevel.
        /// </summary>
        public void rV(bool ab)
        {
            if (this.TK())
            {
                DoAction(ab ? 20 : 21);
            }
            this.useModeZ = ab;
        }

        public bool Ha()
        {
            return this.useModeZ;
        }

        /// <summary>
        /// The level is stored first, so action 22 sends the new value in OPTS MODE Z LEVEL.
        /// </summary>
        public void rF(int ab)
        {
            this.modeZLevel = ab;
            if (this.TK())
            {
                DoAction(22);
            }
        }

        public int HH()
        {
            return this.modeZLevel;
        }

        private void SetDataLogFile(int port, string address, bool extended)
        {
            if (((PKz)this).a().Length > 0)
            {
                if (!Pdx.gE(address))
                {
                    if (extended)
                    {
                        string[] parts = Pdx.a(address, "|", true, true);
                        if (parts.Length < 4)
                        {
                            return;
                        }
                        try
                        {
                            port = int.Parse(parts[3]);
                        }
                        catch (FormatException)
                        {
                            return;
                        }
                    }
                    else
                    {
                        string[] parts = Pdx.T(address, ",", true);
                        if (parts.Length < 6)
                        {
                            return;
                        }
                        try
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                port *= 256;
                                port += int.Parse(parts[4 + i]);
                            }
                        }
                        catch (FormatException)
                        {
                            return;
                        }
                    }
                }
                // The port and PmS.U() are inserted before the last '.', so the extension stays at
                // the end. A name with no dot, or with its only dot first, gets them appended
                // instead.
                int dotIndex = ((PKz)this).a().LastIndexOf(".", StringComparison.Ordinal);
                if (dotIndex > 0)
                {
                    this.dataChannel.v(Pdx.i(((PKz)this).a(), 0, dotIndex) + "_" + port + "_" + PmS.U() + Pdx.nb(((PKz)this).a(), dotIndex));
                }
                else
                {
                    this.dataChannel.v(((PKz)this).a() + "_" + port + "_" + PmS.U());
                }
            }
        }

        /// <summary>
        /// Prepares the data channel for one transfer, then either asks the server for a passive
        /// address or sends it the local one. It calls sP() and pt(20) until the channel's Cz() is
        /// true, copies security settings from the control connection unless CO() is 3 or the data
        /// channel is clear, and applies Ka(), EPSV/EPRT and mode Z. Callers set the channel mode
        /// with F before the call and send the transfer command afterwards.
        /// </summary>
        private void OpenDataConnection()
        {
            this.dataChannel.Xk("");
            this.dataChannel.G(false, false);
            while (!this.dataChannel.Cz())
            {
                sP();
                this.dataChannel.pt(20);
            }
            this.dataChannel.pq();
            if (CO() != 3 && !useClearDataChannel)
            {
                this.dataChannel.JS(2);
                this.dataChannel.JV(CY());
                this.dataChannel.pr(pH());
                this.dataChannel.pu(pt());
                this.dataChannel.JT(Cx());
                this.dataChannel.Ji(CS());
                this.dataChannel.pz(pO());
                this.dataChannel.JM(this);
                ((PKy)this.dataChannel).h("SSLSecurityFlags=" + ((PKy)this).h("SSLSecurityFlags"));
                ((PKy)this.dataChannel).h("SSLAlgorithmList=" + ((PKy)this).h("SSLAlgorithmList"));
                this.dataChannel.S(base.Q());
                this.dataChannel.W(base.R());
                this.dataChannel.i(KL());
                this.dataChannel.Z(Ki());
                this.dataChannel.JQ(KS());
                this.dataChannel.X(base.L());
            }
            else
            {
                this.dataChannel.JS(3);
            }
            this.dataChannel.JW(true);
            this.dataChannel.U(((POO)this).m());
            bool extendedPassive = useEpsv;
            bool extendedActive = useEprt;
            // When Ka() is true, both passive and active mode use the extended commands regardless
            // of UseEPSV and UseEPRT, and the data channel gets JX(true).
            if (Ka())
            {
                extendedPassive = (extendedActive = true);
                this.dataChannel.JX(true);
            }
            if (!Pdx.gE(((POO)this).j))
            {
                this.dataChannel.dI(dM());
            }
            this.dataChannel.U(useModeZ, this.modeZLevel);
            this.dataChannel.dA(this.dataLocalPort);
            this.dataChannel.pd(((PKz)this).m());
            try
            {
                if (this.passiveMode)
                {
                    if (extendedPassive)
                    {
                        SendCommand("EPSV");
                    }
                    else
                    {
                        SendCommand("PASV");
                    }
                    // Only a 22x reply is parsed. Any other reply only raises warning 141 through
                    // xq, and the data channel is not connected.
                    if (this.dqs[0] == '2' && this.dqs[1] == '2')
                    {
                        // B is cloned for the data channel. A failed clone leaves XX uncalled and
                        // is otherwise ignored.
                        if (this.B == null)
                        {
                            this.dataChannel.XX(null);
                        }
                        else
                        {
                            try
                            {
                                this.dataChannel.XX((PVO)this.B.Clone());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // For PASV, the numbers are found even without parentheses: start defaults
                        // to index 4, then both ends move inward to the first and last digits. For
                        // "227 Entering Passive Mode (192,168,1,5,19,137)", the address becomes
                        // "192,168,1,5,19,137".
                        int start = this.dqs.IndexOf("(", StringComparison.Ordinal) + 1;
                        int end = this.dqs.IndexOf(")", start, StringComparison.Ordinal);
                        if (!extendedPassive)
                        {
                            if (start == 0)
                            {
                                start = 4;
                            }
                            if (end == -1)
                            {
                                end = this.dqs.Length;
                            }
                            while (start < this.dqs.Length && !char.IsDigit(this.dqs[start]))
                            {
                                start++;
                            }
                            while (end > start && !char.IsDigit(this.dqs[end - 1]))
                            {
                                end--;
                            }
                        }
                        string address = Pdx.i(this.dqs, start, end);
                        int port = 0;
                        string host = "";
                        if (extendedPassive)
                        {
                            // A reply like "229 Entering Extended Passive Mode (|||6446|)" splits
                            // into pieces whose second one is empty, so the control host CQ() is
                            // used, and whose fourth one gives port 6446. Fewer than four pieces,
                            // or a non-numeric port, throws 141.
                            string[] parts = Pdx.a(address, "|", true, true);
                            if (parts.Length < 4)
                            {
                                throw new Pru(141, "FTP protocol error: invalid server response to EPSV command.");
                            }
                            if (parts[1].Length > 0)
                            {
                                host = parts[2];
                            }
                            else
                            {
                                host = CQ();
                            }
                            try
                            {
                                port = int.Parse(parts[3]);
                            }
                            catch (FormatException ex)
                            {
                                throw new Pru(141, "FTP protocol error: cannot parse port (" + Pru.o(ex) + ").");
                            }
                        }
                        else
                        {
                            string[] parts = Pdx.T(address, ",", true);
                            if (parts.Length < 6)
                            {
                                throw new Pru(141, "FTP protocol error: invalid server response to PASV command.");
                            }
                            try
                            {
                                // The port is the high byte times 256 plus the low byte, so 19 and
                                // 137 give 5001. The first four pieces joined with '.' give the
                                // reported host 192.168.1.5.
                                for (int i = 0; i < 2; i++)
                                {
                                    port *= 256;
                                    port += int.Parse(parts[4 + i]);
                                }
                            }
                            catch (FormatException ex)
                            {
                                throw new Pru(141, "FTP protocol error: cannot parse port (" + Pru.o(ex) + ").");
                            }
                            // autoSelectDataIp wins over useRemoteHostForPassive. With both off,
                            // the reported host is used as it is.
                            if (autoSelectDataIp)
                            {
                                host = SelectPassiveHost(CQ(), Pdx.m(".", parts, 0, 4));
                            }
                            else if (useRemoteHostForPassive)
                            {
                                host = CQ();
                            }
                            else
                            {
                                host = Pdx.m(".", parts, 0, 4);
                            }
                        }
                        if (this.dataChannel.Cp() && W())
                        {
                            if (host.Equals(CR()) && !CQ().Equals(CR()))
                            {
                                this.dataChannel.Xk(CQ());
                            }
                        }
                        this.dataChannel.dM(host);
                        this.dataChannel.XU(port);
                        SetDataLogFile(port, null, false);
                        // If J() throws a Pru, a warning is raised with the exception's code and
                        // the connect is retried once after dI(""). A second failure goes to the
                        // outer catch.
                        try
                        {
                            this.dataChannel.J();
                        }
                        catch (Pru ex)
                        {
                            xq(ex.F(), "Could not open a connection bound to a specific interface, trying INADDR_ANY.");
                            this.dataChannel.dI("");
                            this.dataChannel.J();
                        }
                        if (this.blockConnectOnPasv)
                        {
                            while (!this.dataChannel.TK())
                            {
                                sP();
                            }
                        }
                    }
                    else
                    {
                        xq(141, "Unexpected server reply.");
                    }
                }
                else
                {
                    this.dataChannel.dr(true);
                    string address = this.activeModePortAddress;
                    if (address == null || address.Length == 0)
                    {
                        int port = this.dataChannel.dc();
                        string host = (Pdx.gE(this.activeModeIp)) ? this.dataChannel.dM() : this.activeModeIp;
                        if (extendedActive)
                        {
                            int family = 1;
                            if (Ka())
                            {
                                family = 2;
                                int zoneIndex = host.IndexOf("%", StringComparison.Ordinal);
                                if (zoneIndex > -1)
                                {
                                    host = Pdx.i(host, 0, zoneIndex);
                                }
                            }
                            address = "|" + family + "|" + host + "|" + port + "|";
                        }
                        else
                        {
                            string[] octets = Pdx.T(host, ".", true);
                            address = Pdx.nw(",", octets) + "," + port / 256 + "," + port % 256;
                        }
                    }
                    SetDataLogFile(0, address, extendedActive);
                    if (extendedActive)
                    {
                        SendCommand("EPRT", address);
                    }
                    else
                    {
                        SendCommand("PORT", address);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure resets the data channel mode with F(0) and is rethrown wrapped in a
                // Pru, including the 141 errors raised above.
                this.dataChannel.F(0);
                throw new Pru(ex);
            }
        }

        /// <summary>
        /// After the base's pt returns or throws, a call where Pdd.b() equals dnf and
        /// eventDispatcher.W() is false runs N() on the queue. WaitForDispatchedEvent on the other
        /// side depends on this.
        /// </summary>
        internal override void pt(int ab)
        {
            try
            {
                base.pt(ab);
            }
            finally
            {
                if (!(Pdd.b() != this.dnf || this.eventDispatcher.W()))
                {
                    this.eventDispatcher.N();
                }
            }
        }

        /// <summary>
        /// Holds the sender under dmy, polling in steps of Pdd.k(dmy, 20) until eventDispatcher.W()
        /// is true.
        /// </summary>
        private void WaitForDispatchedEvent()
        {
            lock (this.dmy)
            {
                Pdd.h(this.dmy);
                while (!this.eventDispatcher.W())
                {
                    Pdd.k(this.dmy, 20);
                }
                Pdd.h(this.dmy);
            }
        }

        private string SelectPassiveHost(string controlHost, string reportedHost)
        {
            if (controlHost.Equals(reportedHost))
            {
                return controlHost;
            }
            string[] octets = Pdx.T(reportedHost, ".", true);
            int first = Pdx.ag(octets[0]);
            int second = Pdx.ag(octets[1]);
            bool isPublic;
            if (first != 10 && (first != 172 || second <= 15 || second >= 32))
            {
                isPublic = (first != 192 || second != 168);
            }
            else
            {
                isPublic = false;
            }
            if (!isPublic)
            {
                return controlHost;
            }
            return reportedHost;
        }

        internal override void dA()
        {
            dpq = 3;
        }

        /// <summary>
        /// Runs the control connection setup right after connecting. With CO() 0 on port 21, or
        /// CO() 2, the banner is read, AUTH TLS or AUTH SSL is sent and CH() runs; for AUTH TLS,
        /// HOST, Login and PBSZ 0/PROT P follow here. CO() 0 on another port, and CO() 1, call CH()
        /// before the banner is read, while CO() 3 reads it without CH(). HOST is sent last when
        /// VirtualHostName is set and HOST was not already sent.
        /// </summary>
        private void Negotiate()
        {
            base.D();
            bool authSent = false;
            bool hostSent = false;
            int securityMode = CO();
            switch (securityMode)
            {
                case 0:
                case 2:
                    if (securityMode == 0 && CE() != 21)
                    {
                        CH();
                        break;
                    }
                    ReadReply(false);
                    authSent = true;
                    SendCommand("AUTH", useAuthSsl ? "SSL" : "TLS");
                    CH();
                    if (!useAuthSsl)
                    {
                        if (!Pdx.gE(this.virtualHostName))
                        {
                            SendCommand("HOST", this.virtualHostName);
                            hostSent = true;
                        }
                        Login();
                        // PBSZ 0 comes before PROT P. Because loggedIn is now true, action 2 does
                        // not log in again.
                        if (!useClearDataChannel)
                        {
                            SendCommand("PBSZ 0");
                            SendCommand("PROT P");
                        }
                    }
                    break;
                case 1:
                    CH();
                    break;
                case 3:
                    break;
            }
            if (!authSent)
            {
                ReadReply(false);
            }
            if (!(hostSent || Pdx.gE(this.virtualHostName)))
            {
                SendCommand("HOST", this.virtualHostName);
            }
        }

        /// <summary>
        /// USER is written without reading its reply, so the first non-empty line can be inspected
        /// here. A line starting "220-" makes USER go out again with proxyUser, or with the user
        /// name up to its '@', so "name@host" becomes "name". Otherwise a multiline reply is read
        /// to its end, or the single line is marked complete. PASS follows, then proxy USER/PASS
        /// for proxyType 1, then ACCT.
        /// </summary>
        private void Login()
        {
            if (this.user.Length > 0)
            {
                SendCommand("USER", this.user, false, false);
                do
                {
                    base.G();
                    XY(false);
                    Ke(1, this.dqs);
                }
                while (this.dqs.Length == 0 || (this.multilineBanner && !char.IsDigit(this.dqs[0])));
                if (dqs.StartsWith("220-", StringComparison.Ordinal))
                {
                    string loginUser = proxyUser;
                    if (loginUser.Length == 0)
                    {
                        int atIndex = user.IndexOf("@", StringComparison.Ordinal);
                        if (atIndex > -1)
                        {
                            loginUser = Pdx.i(user, 0, atIndex);
                        }
                        else
                        {
                            loginUser = user;
                        }
                    }
                    SendCommand("USER", loginUser, false, true);
                }
                else
                {
                    if (dqs[3] == '-')
                    {
                        ReadReply(false);
                    }
                    else
                    {
                        replyComplete = true;
                    }
                }
            }
            // A 331 reply forces PASS even when the password is empty.
            if (password.Length > 0 || this.dqs.StartsWith("331", StringComparison.Ordinal))
            {
                SendCommand("PASS", password);
            }
            if (this.proxyType == 1 && proxyUser.Length > 0)
            {
                SendCommand("USER", this.proxyUser, false, true);
                if (this.proxyPassword.Length > 0)
                {
                    SendCommand("PASS", this.proxyPassword);
                }
            }
            if (account.Length > 0)
            {
                SendCommand("ACCT", account);
            }
            loggedIn = true;
        }

        /// <summary>
        /// dc(true) connects and negotiates only when TK() is false. dc(false) lets the base close
        /// the connection and resets the data channel with G(false, false).
        /// </summary>
        public override void dc(bool ab)
        {
            if (ab)
            {
                if (!TK())
                {
                    Ke(2, "Connecting to FTP server at " + CQ() + ":" + CE() + ".");
                    dY(true);
                    Negotiate();
                }
            }
            else
            {
                base.dc(ab);
                this.dataChannel.G(false, false);
            }
        }

        /// <summary>
        /// Action 0 cancels. While another action runs it calls base.pj and resets the data
        /// channel; when idle it does nothing.
        /// </summary>
        internal override void pj()
        {
            DoAction(0);
        }

        /// <summary>
        /// Runs one numbered action: 2 connect, 3 QUIT, 4 RETR, 5/12/13 STOR/APPE/STOU, 6 DELE, 7
        /// RNFR/RNTO, 8 and 9 listings, 10 MKD, 11 RMD, 14/15 TYPE, 16 CWD, 17 custom command, 18
        /// SIZE, 19 MDTM, 20-22 mode Z, and 0, 1 and 24 for cancel, abort and reinitialise. Only
        /// one action runs at a time. Every outcome passes through the same cleanup before the
        /// error, possibly null, goes to pq.
        /// </summary>
        private void DoAction(int action)
        {
            lock (this.dmy)
            {
                // While busy, only cancel (0) and abort (1) are accepted. Action 1 writes the
                // four-byte sequence through XS, then ABOR without reading its reply; if sending
                // fails, the abort turns into a plain cancel.
                if (currentAction != 0)
                {
                    if (!(action == 1 || action == 0))
                    {
                        throw new Pru(143, "Busy performing current action.");
                    }
                    bool isAbort = action == 1;
                    bool abortSent = false;
                    if (action == 1)
                    {
                        try
                        {
                            byte[] interruptSequence = new byte[]
                            {
                                255,
                                244,
                                255,
                                242
                            };
                            Xe(true);
                            XS(interruptSequence);
                            SendCommand("ABOR", null, false, false);
                            abortSent = true;
                        }
                        catch (Pru ex)
                        {
                            xq(141, "Failed to send ABOR command: " + Pru.o(ex));
                            action = 0;
                        }
                    }
                    if (action == 0)
                    {
                        base.pj();
                        this.dataChannel.G(false, false);
                    }
                    if (isAbort)
                    {
                        Pdd.h(this.dmy);
                        // The abort waits for the running action to clear currentAction, with a
                        // deadline of V*Y when V is positive and 10000 otherwise, and throws 201
                        // when the deadline passes. The ABOR reply is read only after that.
                        PPL deadline = new PPL().du((base.V > 0) ? (base.V * base.Y) : 10000);
                        while (currentAction != 0)
                        {
                            if (deadline.dz(PPL.T()) < 0)
                            {
                                throw new Pru(201, "Timeout.");
                            }
                            Pdd.k(this.dmy, 20);
                        }
                    }
                    if (abortSent)
                    {
                        ReadReply(false);
                    }
                    return;
                }
                // When idle, cancel and abort have nothing to stop.
                if (action == 0 || action == 1)
                {
                    return;
                }
                if (action == 24)
                {
                    if (TK())
                    {
                        throw new Pru(143, "Busy performing current action.");
                    }
                    Initialize();
                    return;
                }
                pq();
            }
            // Any action other than connect and QUIT connects first when TK() is false. A download
            // on a fresh client thus runs action 2 (connect, login, PROT, TYPE, CWD) and then
            // RETR.
            if (!TK())
            {
                if (action != 2 && action != 3)
                {
                    DoAction(2);
                }
            }
            // From here on, rg and any other DoAction call other than 0 or 1 are rejected as busy.
            currentAction = action;
            PPT uploadStream = null;
            PPT downloadStream = null;
            Pmg localFile = null;
            // A non-empty dqu means a local file path; otherwise transfers use the streams base.R
            // or base.j.
            if (dqu.Length > 0)
            {
                localFile = new Pmg(dqu);
            }
            // ownsStream starts from dom and becomes true when this method opens the local file
            // itself. Only owned streams are closed at the end.
            bool ownsStream = dom;
            long startOffset = 0L;
            try
            {
                // A non-numeric StartByte fails with 202 before anything is sent. An empty value
                // means offset 0.
                if (startByte != null && startByte.Length > 0)
                {
                    startOffset = long.Parse(startByte);
                }
            }
            catch (FormatException ex)
            {
                throw new Pru(202, "Invalid StartByte: " + Pru.o(ex));
            }
            this.dataChannel.N(startOffset);
            Pru error = null;
            try
            {
                lock (this.dmy)
                {
                    switch (action)
                    {
                        case 2:
                        case 16:
                        {
                            // Action 2 connects, negotiates, logs in if Negotiate did not, then
                            // applies PROT, CCC, TYPE and MODE Z in that order. Action 16 only
                            // changes directory.
                            if (action == 2)
                            {
                                this.loggedIn = false;
                                dc(true);
                                if (!loggedIn)
                                {
                                    Login();
                                }
                                if (useClearDataChannel)
                                {
                                    SendCommand("PBSZ 0");
                                    SendCommand("PROT C");
                                }
                                else if (useProtWhenImplicit && (CO() == 1 || (CO() == 0 && CE() != 21)))
                                {
                                    SendCommand("PBSZ 0");
                                    SendCommand("PROT P");
                                }
                                if (useClearCommandChannel)
                                {
                                    SendCommand("CCC");
                                    CV();
                                }
                                if (ebt == 1)
                                {
                                    SendCommand("TYPE", "A");
                                }
                                else if (ebt == 2)
                                {
                                    SendCommand("TYPE", "I");
                                }
                                if (useModeZ)
                                {
                                    SendCommand("MODE", "Z");
                                    SendCommand("OPTS MODE Z LEVEL", "" + modeZLevel);
                                }
                            }
                            // A CWD also runs on connect when a remote path was set beforehand.
                            // ".." maps to CDUP, and any directory change clears the cached
                            // entries.
                            if (action == 16 || remotePath.Length != 0)
                            {
                                if (remotePath.Equals(".."))
                                {
                                    SendCommand("CDUP");
                                }
                                else
                                {
                                    SendCommand("CWD", remotePath);
                                }
                                this.dirEntries.Clear();
                            }
                            break;
                        }
                        case 3:
                        {
                            // A QUIT failure with code 301 is logged as a forced disconnect, and
                            // any failure is passed to pq. Either way the finally block closes the
                            // connection, first calling CV() when stopSslBeforeDisconnecting is
                            // set and dpo is 3.
                            if (TK())
                            {
                                try
                                {
                                    SendCommand("QUIT");
                                }
                                catch (Pru ex)
                                {
                                    if (ex.F() == 301)
                                    {
                                        Ke(2, "Forcing disconnection from FTP server.");
                                    }
                                    pq(ex);
                                }
                                finally
                                {
                                    if (stopSslBeforeDisconnecting && dpo == 3)
                                    {
                                        CV();
                                    }
                                    this.dc(false);
                                }
                            }
                            break;
                        }
                        case 4:
                        {
                            // Refuses to replace an existing local file unless overwrite or
                            // appendToLocalFile is set. Downloads to a stream never reach this
                            // check.
                            if (!(overwrite || localFile == null || !localFile.k() || appendToLocalFile))
                            {
                                throw new Pru(148, "LocalFile already exists and Overwrite is False.");
                            }
                            if (remoteFile == null || remoteFile.Length == 0)
                            {
                                throw new Pru(146, "Please specify a remote file for download.");
                            }
                            if (localFile != null)
                            {
                                // A resume offset or append needs an existing file. The flag
                                // passed to Pmh is true in either of those cases.
                                if (!(startOffset <= 0L || localFile.k()))
                                {
                                    throw new Pru(145, "Local file does not exist and StartByte > 0");
                                }
                                if (!(!appendToLocalFile || localFile.k()))
                                {
                                    throw new Pru(145, "Local file does not exist and AppendToLocalFile=True");
                                }
                                downloadStream = new Pma(new Pmh(localFile, startOffset > 0L || appendToLocalFile));
                                ownsStream = true;
                            }
                            else
                            {
                                downloadStream = base.R;
                            }
                            // drb[1].E holds the expected download size. SIZE's reply is parsed
                            // after its first four characters, so "213 1048576" gives 1048576, and
                            // a Pru from SIZE leaves it at 0.
                            this.drb[1].E = 0L;
                            if (calculatePercentDone)
                            {
                                try
                                {
                                    SendCommand("SIZE", this.remoteFile);
                                    this.drb[1].E = long.Parse(Pdx.nb(this.dqs, 4));
                                }
                                catch (Pru)
                                {
                                }
                            }
                            // F gets 3 when a destination stream exists and 1 otherwise. The mode
                            // is set before OpenDataConnection, and the stream is attached before
                            // RETR.
                            this.dataChannel.F((downloadStream != null) ? 3 : 1);
                            OpenDataConnection();
                            this.dataChannel.y(downloadStream);
                            if (startByte.Length > 0 && !startByte.Equals("0"))
                            {
                                SendCommand("REST", startByte);
                            }
                            // RETR's reply is read with acceptPreliminary false. The loop then
                            // keeps calling sP() while the data channel's W() is 0.
                            SendCommand("RETR", remoteFile);
                            while (this.dataChannel.W() == 0)
                            {
                                sP();
                            }
                            break;
                        }
                        case 5:
                        case 12:
                        case 13:
                        {
                            // STOU (action 13) may be sent without a remote name. A local file or
                            // a base.j stream is always required.
                            if (action != 13 && (remoteFile == null || remoteFile.Length == 0))
                            {
                                throw new Pru(146, "Please specify a remote file for upload.");
                            }
                            if (!(localFile != null || base.j != null))
                            {
                                throw new Pru(145, "Please specify a local file for upload.");
                            }
                            // A set stream wins over the local file. drb[0].E gets the upload size
                            // from localFile.Q() or base.j.de(); an IOException from de() leaves
                            // it unchanged.
                            uploadStream = base.j;
                            this.drb[1].E = 0L;
                            if (uploadStream == null)
                            {
                                uploadStream = new Pmr(new Pmm(localFile));
                                ownsStream = true;
                                if (calculatePercentDone)
                                {
                                    this.drb[0].E = localFile.Q();
                                }
                            }
                            else
                            {
                                if (calculatePercentDone)
                                {
                                    try
                                    {
                                        this.drb[0].E = base.j.de();
                                    }
                                    catch (IOException)
                                    {
                                    }
                                }
                            }
                            // A non-zero StartByte moves the upload stream with dH and is also
                            // sent to the server with REST.
                            if (startOffset != 0L)
                            {
                                uploadStream.dH(startOffset);
                            }
                            this.dataChannel.F(2);
                            OpenDataConnection();
                            this.dataChannel.J(uploadStream);
                            if (startByte.Length > 0 && !startByte.Equals("0"))
                            {
                                SendCommand("REST", startByte);
                            }
                            switch (action)
                            {
                                case 5:
                                {
                                    SendCommand("STOR", remoteFile);
                                    break;
                                }
                                case 12:
                                {
                                    SendCommand("APPE", remoteFile);
                                    break;
                                }
                                case 13:
                                {
                                    SendCommand("STOU", remoteFile);
                                    break;
                                }
                            }
                            while (this.dataChannel.W() == 0)
                            {
                                sP();
                            }
                            break;
                        }
                        case 6:
                        {
                            SendCommand("DELE", remoteFile);
                            break;
                        }
                        case 7:
                        {
                            SendCommand("RNFR", remoteFile);
                            SendCommand("RNTO", renameTarget);
                            break;
                        }
                        case 8:
                        {
                            this.dirEntries.Clear();
                            // MLST is used only when useMlst is set and useMlsd is not. It needs
                            // no data connection, because the entry arrives inside the multiline
                            // control reply. Otherwise F gets 6 for MLSD and 4 for NLST.
                            if (!useMlst || useMlsd)
                            {
                                this.dataChannel.F((useMlsd) ? 6 : 4);
                                OpenDataConnection();
                                SendCommand((useMlsd) ? "MLSD" : "NLST", (this.applyFileMaskLocally) ? "" : remoteFile);
                                while (this.dataChannel.W() == 0)
                                {
                                    sP();
                                }
                                break;
                            }
                            SendCommand("MLST", (this.applyFileMaskLocally) ? "" : remoteFile);
                            // The fact line inside the reply starts with a space. For "
                            // type=file;size=10; a.txt\r\n", the leading space and the trailing
                            // CRLF are cut off and U parses the rest with listType 6.
                            if (this.multilineReplyText.Length > 3 && this.multilineReplyText[0] == ' ')
                            {
                                U(Pdx.i(this.multilineReplyText, 1, this.multilineReplyText.Length - "\r\n".Length), 6);
                            }
                            break;
                        }
                        case 9:
                        {
                            this.dirEntries.Clear();
                            if (!useMlst || useMlsd)
                            {
                                this.dataChannel.F((useMlsd) ? 6 : 5);
                                OpenDataConnection();
                                SendCommand((useMlsd) ? "MLSD" : "LIST", (this.applyFileMaskLocally) ? "" : remoteFile);
                                while (this.dataChannel.W() == 0)
                                {
                                    sP();
                                }
                                break;
                            }
                            SendCommand("MLST", (this.applyFileMaskLocally) ? "" : remoteFile);
                            if (this.multilineReplyText.Length > 3 && this.multilineReplyText[0] == ' ')
                            {
                                U(Pdx.i(this.multilineReplyText, 1, this.multilineReplyText.Length - "\r\n".Length), 6);
                            }
                            break;
                        }
                        case 10:
                        {
                            SendCommand("MKD", remoteFile);
                            break;
                        }
                        case 11:
                        {
                            SendCommand("RMD", remoteFile);
                            break;
                        }
                        case 14:
                        {
                            SendCommand("TYPE", "A");
                            this.ebt = 1;
                            break;
                        }
                        case 15:
                        {
                            SendCommand("TYPE", "I");
                            this.ebt = 2;
                            break;
                        }
                        case 18:
                        {
                            SendCommand("SIZE", remoteFile);
                            break;
                        }
                        case 19:
                        {
                            SendCommand("MDTM", remoteFile);
                            break;
                        }
                        case 20:
                        {
                            SendCommand("MODE", "Z");
                            break;
                        }
                        case 21:
                        {
                            SendCommand("MODE", "S");
                            break;
                        }
                        case 22:
                        {
                            SendCommand("OPTS MODE Z LEVEL", "" + modeZLevel);
                            break;
                        }
                        case 17:
                        {
                            if (customCommand != null && customCommand.Length > 0)
                            {
                                // With no command set, one reply is read, and
                                // singleLineCommandResponse again decides whether a 1xx reply ends
                                // it.
                                SendCommand(customCommand, null, singleLineCommandResponse);
                            }
                            else
                            {
                                ReadReply(singleLineCommandResponse);
                            }
                            break;
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                // An IOException while opening the local file becomes 303. Pru errors are
                // rewrapped, and anything else becomes code 0 with an "Unknown error" message.
                error = new Pru(303, "Could not open LocalFile: " + Pru.o(ex));
            }
            catch (Pru ex)
            {
                error = new Pru((Exception)ex);
            }
            catch (Exception ex)
            {
                error = new Pru(ex, 0, "Unknown error: " + Pru.o(ex));
            }
            // When nothing was thrown, the error is taken from v(), which may be null.
            if (error == null)
            {
                error = ((PKy)this).v();
            }
            pq(null);
            try
            {
                try
                {
                    // Cleanup waits while Td() is true, resets the data channel, calls Yk(), then
                    // waits until W() is back to 0. An exception here is kept only when no earlier
                    // error exists.
                    lock (this.dmy)
                    {
                        while (this.dataChannel.Td())
                        {
                            sP();
                        }
                        this.dataChannel.G(false, false);
                        this.dataChannel.Yk();
                        while (this.dataChannel.W() != 0)
                        {
                            sP();
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (error == null)
                    {
                        error = new Pru(ex);
                    }
                }
            }
            finally
            {
                // Only streams this method opened are closed; a caller's stream stays open.
                if (downloadStream != null && ownsStream)
                {
                    try
                    {
                        downloadStream.dp();
                    }
                    catch (IOException)
                    {
                    }
                    downloadStream = null;
                }
                try
                {
                    if (uploadStream != null && ownsStream)
                    {
                        uploadStream.dp();
                    }
                    uploadStream = null;
                }
                catch (Exception)
                {
                }
                try
                {
                    // With PreserveFileTime after a download, the MDTM reply after its code is
                    // read as yyyyMMddHHmmss plus optional digits after a '.', which are added as
                    // milliseconds. The resulting time since the Unix epoch is passed to the
                    // file's o(). A reply that is not 14 digits long leaves the file time alone.
                    if (action == 4 && localFile != null && preserveFileTime)
                    {
                        SendCommand("MDTM", remoteFile);
                        string timestamp = Pdx.nb(this.dqs, 4);
                        int dotIndex = timestamp.IndexOf(".", StringComparison.Ordinal);
                        int milliseconds = 0;
                        if (dotIndex > 0)
                        {
                            milliseconds = int.Parse(Pdx.nb(timestamp, dotIndex + 1));
                            timestamp = Pdx.i(timestamp, 0, dotIndex);
                        }
                        if (timestamp.Length == 14)
                        {
                            DateTime modified = DateTime.ParseExact(timestamp, "yyyyMMddHHmmss", null);
                            localFile.o((long)(modified.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds + milliseconds));
                        }
                    }
                    // After an upload, the local file's L() value is formatted through PPL.dr("")
                    // and sent with MFMT, with a 1xx reply accepted. Failures in either direction
                    // only raise warning 142.
                    if (action == 5 && localFile != null && preserveFileTime)
                    {
                        long lastModified = localFile.L();
                        PPL modifiedTime = new PPL(lastModified);
                        string formatted = modifiedTime.dr("");
                        SendCommand("MFMT", formatted + " " + remoteFile, true, true);
                    }
                }
                catch (Exception ex)
                {
                    xq(142, "Failed to preserve file time. Error: " + Pru.o(ex));
                }
            }
            if (error != null)
            {
                // On error, a downloaded local file whose Q() is 0 gets y() called. A 301 error is
                // renamed "Interrupted." while TK() is still true, and "Timeout." otherwise.
                if (action == 4 && localFile != null && localFile.Q() == 0L)
                {
                    localFile.y();
                }
                if (error.F() == 301)
                {
                    string message = ((!TK()) ? "Timeout." : "Interrupted.");
                    error = new Pru((Exception)error, error.F(), message);
                }
            }
            if (error == null)
            {
                error = ((PKy)this).v();
            }
            pq(null);
            try
            {
                try
                {
                    // A command whose reply has not been read yet is read now. It throws only when
                    // no error is already pending.
                    if (!replyComplete && TK())
                    {
                        ReadReply(false, error == null);
                    }
                }
                catch (Exception ex)
                {
                    if (error == null)
                    {
                        error = new Pru(ex);
                    }
                }
            }
            finally
            {
                // ignorableErrors is cleared and the data channel mode reset to 0 even if reading
                // the reply threw. currentAction returns to 0, so the next action is accepted.
                pV();
                this.ignorableErrors = new string[0];
                this.dataChannel.F(0);
                currentAction = 0;
            }
            // A failed connect action closes the connection if TK() is still true. The error, or
            // null, then goes to pq.
            if (error != null && action == 2 && TK())
            {
                dc(false);
            }
            pq(error);
            ((PKy)this).P();
        }

        public PPa Hk()
        {
            return this.dirEntries;
        }

        /// <summary>
        /// Turns one listing line into an entry. Lines starting with an IgnoreEntries prefix, or
        /// with "total" when checkTotalEntry is set, are dropped. listType 4 takes the whole line
        /// as a name and 6 reads MLSD facts; otherwise a custom pattern, then dirEntryFormat, then
        /// the Unix, Windows and z/OS regexes are tried in that order. A line no parser matches is
        /// reported with an empty name, and a parse exception reports the whole line as the name
        /// with size 0.
        /// </summary>
        public void U(string line, int listType)
        {
            for (int i = 0; i < ignoreEntries.Length; i++)
            {
                if (line.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith(ignoreEntries[i].ToLower(System.Globalization.CultureInfo.InvariantCulture), StringComparison.Ordinal))
                {
                    return;
                }
            }
            try
            {
                if (line.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith("total", StringComparison.Ordinal) && checkTotalEntry)
                {
                    return;
                }
                string fileName = "";
                string fileTime = "";
                long fileSize = 0L;
                bool isDirectory = false;
                Pdh match = null;
                if (listType == 4)
                {
                    fileName = line;
                }
                else if (listType == 6)
                {
                    // Facts are split at each ';' and lowercased together with their values. The
                    // loop stops at the first piece that starts with a space or has no ';' left,
                    // and takes its text after the first character as the name. "type=dir;size=0;
                    // docs" gives a directory named "docs" with size 0.
                    string remaining = line;
                    int separator = -1;
                    do
                    {
                        separator = remaining.IndexOf(";", StringComparison.Ordinal);
                        if (separator < 0 || remaining[0] == ' ')
                        {
                            fileName = Pdx.nb(remaining, 1);
                            break;
                        }
                        string fact = Pdx.i(remaining, 0, separator);
                        remaining = Pdx.nb(remaining, separator + 1);
                        int equalsIndex = fact.IndexOf("=", StringComparison.Ordinal);
                        if (equalsIndex > 0)
                        {
                            string factName = Pdx.i(fact, 0, equalsIndex);
                            string factValue = Pdx.nb(fact, equalsIndex + 1);
                            factName = factName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                            factValue = factValue.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                            if (factName.Equals("type"))
                            {
                                isDirectory = factValue.Equals("dir");
                            }
                            else if (factName.Equals("modify"))
                            {
                                fileTime = factValue;
                            }
                            else if (factName.Equals("size"))
                            {
                                fileSize = long.Parse(factValue);
                            }
                        }
                    }
                    while (separator >= 0);
                }
                else if (dirEntryRegex != null && (match = dirEntryRegex.F(line)).m())
                {
                    // Each group is read only when its index is set. Size text that is present
                    // passes through Pdm.k before long.Parse.
                    if (typeGroup != -1)
                    {
                        isDirectory = match.U(typeGroup).Equals(dirTypeValue);
                    }
                    if (sizeGroup != -1)
                    {
                        string sizeText = match.U(sizeGroup);
                        if (sizeText != null && sizeText.Length > 0)
                        {
                            fileSize = long.Parse(Pdm.k(sizeText, ",", ""));
                        }
                    }
                    if (timeGroup != -1)
                    {
                        fileTime = match.U(timeGroup);
                    }
                    if (nameGroup != -1)
                    {
                        fileName = match.U(nameGroup);
                    }
                }
                else if (this.dirEntryFormat != null)
                {
                    this.dirEntryFormat.y(line);
                    isDirectory = this.dirEntryFormat.N();
                    fileSize = this.dirEntryFormat.F();
                    fileTime = this.dirEntryFormat.o();
                    fileName = this.dirEntryFormat.J();
                }
                else if ((match = this.unixListingRegex.F(line)).m())
                {
                    // isDirectory comes from comparing group 1 with "d".
                    isDirectory = Pdx.nF(match.U(1), "d");
                    fileSize = long.Parse(match.U(2));
                    fileTime = match.U(3);
                    fileName = match.U(4);
                }
                else if ((match = this.windowsListingRegex.F(line)).m())
                {
                    fileTime = match.U(1);
                    // <DIR> in group 2 marks a directory and leaves the size at 0; otherwise group
                    // 2 is parsed as the size.
                    isDirectory = Pdx.nF(match.U(2), "<DIR>");
                    if (!isDirectory)
                    {
                        fileSize = long.Parse(Pdm.k(match.U(2), ",", ""));
                    }
                    fileName = match.U(3);
                }
                else if ((match = this.zosListingRegex.F(line)).m())
                {
                    fileName = match.U(3);
                    string sizeText = match.U(1);
                    if (sizeText != null && sizeText.Length > 0)
                    {
                        fileSize = long.Parse(Pdm.k(sizeText, ",", ""));
                    }
                    fileTime = match.U(2);
                    isDirectory = false;
                }
                // The file mask is applied after parsing, so listings fetched without an argument
                // are filtered by remoteFile here.
                if (this.applyFileMaskLocally && !PmE.E(fileName, remoteFile, true))
                {
                    return;
                }
                N(line, fileName, isDirectory, fileSize, fileTime);
            }
            catch (Exception)
            {
                N(line, line, false, 0L, "");
            }
        }

        public override void Aq(string ab, int ae, string ai, string al)
        {
            if (owner != null)
            {
                owner.Mj(ab, ae, ai);
            }
        }

        /// <summary>
        /// When synchronizeDataEvents is set, dnf is not null and Pdd.b() differs from dnf, the
        /// event is queued and the caller waits until it has been dispatched. Otherwise it goes
        /// straight to the owner. cc, qu and N use the same test.
        /// </summary>
        public override void ql(int ab)
        {
            if (!(!this.synchronizeDataEvents || dnf == null || Pdd.b() == dnf))
            {
                this.eventDispatcher.y(ab);
                WaitForDispatchedEvent();
            }
            else if (owner != null)
            {
                owner.en(ab);
            }
        }

        public override void cc(int ab, long ae, byte[] ai)
        {
            if (!(!this.synchronizeDataEvents || dnf == null || Pdd.b() == dnf))
            {
                this.eventDispatcher.F(ab, ae, ai);
                WaitForDispatchedEvent();
            }
            else if (owner != null)
            {
                // drb[ab].E was filled by DoAction before the transfer. When percent calculation
                // is off, 0 is passed instead of drb[ab].y(ae).
                owner.Iz(ab, ae, this.calculatePercentDone ? this.drb[ab].y(ae) : 0L, ai);
            }
        }

        public override void qu(int ab)
        {
            if (!(!this.synchronizeDataEvents || dnf == null || Pdd.b() == dnf))
            {
                this.eventDispatcher.h(ab);
                WaitForDispatchedEvent();
            }
            else if (owner != null)
            {
                owner.er(ab);
            }
        }

        /// <summary>
        /// Warnings such as failed retries, file-time failures and unexpected PASV replies go to
        /// owner.xd and do not stop the action.
        /// </summary>
        public override void xq(int ab, string ae)
        {
            if (owner != null)
            {
                owner.xd(ab, ae);
            }
        }

        /// <summary>
        /// Log sink: SendCommand passes level 0 for commands sent, ReadReply and Login pass 1 for
        /// reply lines, and connect and QUIT pass 2 for status text.
        /// </summary>
        public override void Ke(int ab, string ae)
        {
            if (owner != null)
            {
                owner.xp(ab, ae);
            }
        }

        /// <summary>
        /// Entries are stored and reported only on the direct path; a queued call stores nothing
        /// here.
        /// </summary>
        public void N(string ab, string ae, bool ai, long al, string aq)
        {
            if (!(!this.synchronizeDataEvents || dnf == null || Pdd.b() == dnf))
            {
                this.eventDispatcher.C(ab, ae, ai, al, aq);
                WaitForDispatchedEvent();
            }
            else
            {
                // A maxDirEntries of -1 keeps all entries, 100 stops storing after 100, and 0
                // stores none. owner.d is still called for every entry.
                if (this.maxDirEntries == -1 || (this.maxDirEntries > 0 && this.dirEntries.k() < this.maxDirEntries))
                {
                    PSm entry = new PSm(ab, ae, ai, false, al, aq);
                    this.dirEntries.G(entry);
                }
                if (owner != null)
                {
                    owner.d(ab, ae, ai, al, aq);
                }
            }
        }
    }
}
