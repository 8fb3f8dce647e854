/*
 * Wraps fourteen provider-specific storage clients behind one remote-file component, and the
 * numeric serviceProvider code picks which client, created on first use, gets each request.
 * Setters and the text-based Ax handler store shared state such as the remote path and file, the
 * local file or streams, encryption values, overwrite flags and timeout. Perform marks the
 * component busy, copies all of that state into the chosen client through ConfigureProvider, and
 * dispatches to one operation method. Each operation method resolves paths against the current
 * remote directory and calls the client. Client callbacks return through short forwarding methods,
 * which filter listing entries and relay events to the owning listener when one exists.
 */
namespace rxo240o {
using System;
using rxo237o;
using iWo232o;
using iWo234o;
using iWo196o;
using iWo195o;
using iWo163o;
using iWo349o;
using rxo209o;
using rxo231o;
using rxo238o;

/// <summary>
/// Holds one lazily created client per provider code, and all of them share the firewall,
/// connection settings and option objects. Only the client for the current serviceProvider is
/// configured and called during an operation. The other clients keep whatever was last applied to
/// them until Reset drops them.
/// </summary>
sealed class Nxe : NUC, NxY, i {
    /// <summary>
    /// Holds the RecursiveDirList setting exposed through Ax. ListDirectory passes it to providers
    /// 6, 9, 12, 13 and 14. For providers 0, 7 and 8 it controls whether '/' is passed to d before
    /// listing.
    /// </summary>
    protected internal bool fcl;
    /// <summary>
    /// Set under the AllowTransferEventOnly name in Ax. When true, Download accepts having no local
    /// file and no stream, and the transfer callback L calls DF on the active client before
    /// relaying each event.
    /// </summary>
    bool allowTransferEventOnly;
    /// <summary>
    /// Copied to the active client's F in ConfigureProvider before every operation. It is set by d
    /// and is zero after Reset.
    /// </summary>
    int timeout;
    /// <summary>
    /// Case flag passed to MatchesMask when F filters listed names by the remoteFile mask. It is
    /// true after Reset and can be read or changed under IgnoreFileMaskCasing in Ax.
    /// </summary>
    bool ignoreFileMaskCasing;
    /// <summary>
    /// Read only by Upload for provider 1. When the target exists and overwrite is true, this flag
    /// chooses the F call on the existing path instead of removing the item and uploading anew.
    /// </summary>
    bool newVersionOnOverwrite;
    /// <summary>
    /// Guards both directions. While it is false, Download refuses an existing local file and
    /// Upload refuses an existing remote item. ConfigureProvider also hands it to every client.
    /// </summary>
    bool overwrite;
    /// <summary>
    /// Provider code tested in every switch in this class. Fourteen codes have cases: 0 to 4 and 6
    /// to 14. ConfigureProvider throws 601 for any other value, Ax passes such requests to the base
    /// class, and RB and the transfer callback skip the client step.
    /// </summary>
    int serviceProvider;
    /// <summary>
    /// Offset for downloads. When it is positive, Download requires the local file to exist unless
    /// an encryption value, key or IV is set. ConfigureProvider gives it to the client, but Upload
    /// sets the client's value back to 0, so uploads never use it.
    /// </summary>
    long startByte;
    /// <summary>
    /// Per-provider clients, one field per code. Each is created on first use by Ax or
    /// ConfigureProvider together with an events adapter bound to this instance. Reset sets all of
    /// them back to null.
    /// </summary>
    NAU azureBlobClient;
    NAR azureFileClient;
    NAA backblazeB2Client;
    NAx serviceClient1;
    NAT serviceClient2;
    NAZ googleDriveClient;
    Nxi serviceClient10;
    NxP serviceClient4;
    /// <summary>
    /// Code of the operation Perform is running: 1 make directory, 2 remove directory, 3 upload, 4
    /// download, 5 rename, 6 delete, 7 list, 8 copy. The value 0 means idle, which CheckIdle
    /// requires before a new operation or a directory change.
    /// </summary>
    int currentAction = 0;
    /// <summary>
    /// Source of provider-specific values that ConfigureProvider reads. Which of its members a
    /// provider uses depends on that provider's case there.
    /// </summary>
    NxD providerSettings = new NxD();
    /// <summary>
    /// Entries that F collects while a list operation runs. ListDirectory clears it first, and Ax
    /// reads it by index for NormalizedFileName.
    /// </summary>
    SfU listing = new SfU();
    /// <summary>
    /// Set by X and passed to providers 1, 2, 3, 4, 9 and 10 in ConfigureProvider. Provider 10
    /// receives it through H; the others receive it through OP.
    /// </summary>
    TextBuffer accessValue = new TextBuffer();
    /// <summary>
    /// Output pattern that FormatDate applies to listing dates. Reset restores the default pattern,
    /// and Ax reads or replaces it under the DateFormat name.
    /// </summary>
    TextBuffer dateFormat = new TextBuffer();
    /// <summary>
    /// Passed to every client in ConfigureProvider. In Download, a set value, key or IV also lets a
    /// positive startByte proceed when the local file does not exist.
    /// </summary>
    TextBuffer encryptionValue = new TextBuffer();
    TextBuffer encryptionIV = new TextBuffer();
    TextBuffer encryptionKey = new TextBuffer();
    /// <summary>
    /// Local file set through E or m and passed to the client. Download and Upload require it
    /// unless a stream is given, and Download also consults LocalFileExists for it.
    /// </summary>
    hZi localFile = new hZi();
    /// <summary>
    /// Compared with each client's W by ApplyLocalHost before every operation.
    /// </summary>
    TextBuffer localHost = new TextBuffer();
    /// <summary>
    /// Source or target for upload, download, rename and copy, and the name mask during listing. It
    /// may be relative to remotePath. MakeDirectory replaces it with the resolved directory path.
    /// </summary>
    TextBuffer remoteFile = new TextBuffer();
    /// <summary>
    /// Segments of the current remote directory. G edits them, and remotePath is rebuilt from them
    /// each time G changes them.
    /// </summary>
    TextList remotePathParts = new TextList();
    TextBuffer remotePath = new TextBuffer();
    /// <summary>
    /// Streams handed to the client by Download and Upload. A non-null stream takes the place of
    /// localFile in their checks; Reset sets both back to null.
    /// </summary>
    SfZ downloadStream = null;
    SfZ uploadStream = null;
    /// <summary>
    /// Shared firewall settings, created once in the constructor. ApplyFirewall pushes them into
    /// the active client before each operation.
    /// </summary>
    SYO firewall;
    SvT connectionSettings;
    /// <summary>
    /// configuredOptions is stored by q. ConfigureProvider hands baseOptions and then
    /// configuredOptions to the client before providerOption, and afterwards keeps in activeOptions
    /// what the client's mq returns.
    /// </summary>
    SPi configuredOptions;
    SPi baseOptions;
    SPi activeOptions;
    int providerOption;
    /// <summary>
    /// Receives every relayed event. It is null when the constructor's owner does not implement
    /// NxY, and then each forwarding method drops its event.
    /// </summary>
    NxY listener;

    /// <summary>
    /// Keeps the owner as listener only when it implements NxY. Creates the firewall and
    /// connection-settings objects that all clients share, then runs Reset so every field starts
    /// from its default.
    /// </summary>
    public Nxe(object owner, object context):base(context) {
        if(owner is NxY)
            listener = (NxY)owner;
        firewall = new SYO();
        connectionSettings = new SvT();
        this.Reset();
    }

    /// <summary>
    /// Returns the component to its defaults: idle, no streams, no clients, empty texts and
    /// listing, an empty current directory, ignoreFileMaskCasing true and the default date pattern.
    /// Because all client references are dropped, the next operation builds a fresh client for the
    /// selected provider.
    /// </summary>
    void Reset() {
        allowTransferEventOnly = false;
        currentAction = 0;
        downloadStream = null;
        timeout = 0;
        ignoreFileMaskCasing = true;
        newVersionOnOverwrite = false;
        overwrite = false;
        fcl = false;
        remotePathParts.o();
        serviceProvider = 0;
        startByte = 0L;
        uploadStream = null;
        providerOption = 0;
        W = null;
        azureBlobClient = null;
        azureFileClient = null;
        serviceClient1 = null;
        backblazeB2Client = null;
        fct = null;
        serviceClient2 = null;
        googleDriveClient = null;
        fcw = null;
        serviceClient10 = null;
        J = null;
        fcy = null;
        serviceClient4 = null;
        fcz = null;
        providerSettings.j();
        accessValue.G();
        // FormatDate applies this default pattern to listing dates until DateFormat is changed
        // through Ax.
        dateFormat.p("yyyy-MM-dd'T'HH:mm:ss");
        listing.Clear();
        encryptionValue.G();
        encryptionIV.G();
        encryptionKey.G();
        localFile.t();
        localHost.G();
        remoteFile.G();
        remotePath.G();
    }

    /// <summary>
    /// Stores the value that ConfigureProvider passes on to providers 1, 2, 3, 4, 9 and 10.
    /// </summary>
    public void X(string value) {
        accessValue.p(value);
    }

    /// <summary>
    /// Stores the timeout that ConfigureProvider copies into the client before each operation. No
    /// range check is made here.
    /// </summary>
    public void d(int value) {
        timeout = value;
    }

    /// <summary>
    /// Returns the stored IV text. The EncryptionIV read in Ax uses this method.
    /// </summary>
    public string xT() {
        string iv = encryptionIV.m();
        return iv;
    }

    /// <summary>
    /// Stores the IV text. The EncryptionIV store in Ax goes through this method.
    /// </summary>
    public void o(string value) {
        encryptionIV.p(value);
    }

    /// <summary>
    /// Returns the stored key text. The EncryptionKey read in Ax uses this method.
    /// </summary>
    public string xB() {
        string key = encryptionKey.m();
        return key;
    }

    /// <summary>
    /// Stores the key text. The EncryptionKey store in Ax goes through this method.
    /// </summary>
    public void n(string value) {
        encryptionKey.p(value);
    }

    /// <summary>
    /// Takes the local file by name. m below takes another hZi instead; both act on the same
    /// localFile that Download and Upload check.
    /// </summary>
    public void E(string value) {
        localFile.j(value);
    }

    public void m(hZi value) {
        localFile.y(value);
    }

    /// <summary>
    /// Sets the flag that Download, Upload and every client consult before replacing existing data.
    /// </summary>
    public void y(bool value) {
        overwrite = value;
    }

    /// <summary>
    /// Sets the remote file. Like G, it applies the k call with backslash and '/' to the stored
    /// text on every assignment.
    /// </summary>
    public void a(string value) {
        remoteFile.p(value);
        remoteFile.k("\\", "/");
    }

    /// <summary>
    /// Changes the current remote directory without contacting any provider. An absolute path
    /// replaces all parts, and a relative one is applied segment by segment. For example, with
    /// parts docs and reports, G("../img") leaves docs and img, so remotePath becomes /docs/img.
    /// </summary>
    public void G(string path) {
        TextBuffer newPath = new TextBuffer();
        TextList parts;
        bool isAbsolute;
        int index;
        // The directory cannot change mid-operation, because every operation resolves its paths
        // against remotePath.
        this.CheckIdle();
        newPath.p(path);
        newPath.k("\\", "/");
        // An empty path, or one that Rq matches against '/', makes the root current by clearing
        // both the text and the parts.
        if(newPath.d() <= 0 || newPath.Rq("/")) {
            remotePath.p("");
            remotePathParts.o();
        }
        else {
            parts = new TextList();
            // isAbsolute is decided before SplitPath runs, because SplitPath drops empty pieces,
            // including the one before a leading '/'.
            isAbsolute = newPath.RH("/");
            SplitPath(newPath.m(), "/", parts);
            if(isAbsolute) {
                remotePathParts.o();
                for(index = 0; index < parts.w(); index++)
                    remotePathParts.p(parts.w(index));
            }
            else
                for(index = 0; index < parts.w(); index++) {
                    // A '.' segment leaves the directory unchanged.
                    if(y(".", parts.w(index)) == 0) {
                        continue;
                    }
                    // A '..' segment removes the last part. With no parts left, the directory is
                    // already the root, so error 604 is thrown instead.
                    if(y("..", parts.w(index)) == 0) {
                        if(remotePathParts.w() > 0) {
                            remotePathParts.n(remotePathParts.w() - 1);
                        }
                        else
                            throw new ComponentException(604, "Cannot change to parent directory. The current directory is the root.");
                    }
                    else
                        remotePathParts.p(parts.w(index));
                }
            // The text is rebuilt with '/' before each part, so the parts a and b give /a/b.
            remotePath.G();
            for(index = 0; index < remotePathParts.w(); index++) {
                remotePath.y("/");
                remotePath.y(remotePathParts.w(index));
            }
        }
    }

    /// <summary>
    /// Stores the options object that ConfigureProvider hands to the client after baseOptions.
    /// </summary>
    public void q(SPi options) {
        configuredOptions = options;
    }

    /// <summary>
    /// Stores the value that ConfigureProvider passes to the client's yX on every operation.
    /// </summary>
    public void V(int value) {
        providerOption = value;
    }

    protected internal override string Ax(hBR request) {
        int index;
        string result;
        bool skip = !request.E("AllowTransferEventOnly");
        if(!skip) {
            skip = !request.p();
            if(!skip) {
                result = allowTransferEventOnly.ToString();
            }
            else {
                allowTransferEventOnly = request.I();
                result = "";
            }
        }
        else {
            skip = !request.E("DateFormat");
            if(!skip) {
                skip = !request.p();
                if(!skip) {
                    result = dateFormat.m();
                }
                else {
                    dateFormat.p(request.H());
                    result = "";
                }
            }
            else {
                skip = !request.E("EncryptionIV");
                if(!skip) {
                    skip = !request.p();
                    if(!skip) {
                        result = this.xT();
                    }
                    else {
                        o(request.H());
                        result = "";
                    }
                }
                else {
                    skip = !request.E("EncryptionKey");
                    if(!skip) {
                        skip = !request.p();
                        if(!skip) {
                            result = this.xB();
                        }
                        else {
                            n(request.H());
                            result = "";
                        }
                    }
                    else {
                        skip = !request.E("IgnoreFileMaskCasing");
                        if(!skip) {
                            skip = !request.p();
                            if(!skip) {
                                result = ignoreFileMaskCasing.ToString();
                            }
                            else {
                                ignoreFileMaskCasing = request.I();
                                result = "";
                            }
                        }
                        else {
                            skip = !request.E("NewVersionOnOverwrite");
                            if(!skip) {
                                skip = !request.p();
                                if(!skip) {
                                    // Gives the same True or False text that bool.ToString
                                    // produces for the other flags.
                                    result = newVersionOnOverwrite ? "True" : "False";
                                }
                                else {
                                    newVersionOnOverwrite = request.I();
                                    result = "";
                                }
                            }
                            else {
                                // Only the read form is handled. In the store form the name falls
                                // through to the later checks and reaches the provider client.
                                skip = !request.E("NormalizedFileName") || !request.p();
                                if(!skip) {
                                    // Any provider fills listing, but only provider 3 may read
                                    // this value; the others get error 601.
                                    if(serviceProvider != 3) {
                                        throw new ComponentException(601, "NormalizedFileName can only be used with the GoogleDrive provider.");
                                    }
                                    index = request.w();
                                    // An index outside 0 to listing.Count - 1 returns an empty
                                    // string rather than an error. With three entries, index 3
                                    // returns an empty string.
                                    skip = index < 0 || !(index < listing.Count);
                                    if(!skip) {
                                        // Returns the L text of the stored NRv entry, the object F
                                        // built for that listed item.
                                        result = ((NRv)listing[index]).L();
                                    }
                                    else {
                                        result = "";
                                    }
                                }
                                else {
                                    skip = !request.E("RecursiveDirList");
                                    if(!skip) {
                                        skip = !request.p();
                                        if(!skip) {
                                            result = fcl.ToString();
                                        }
                                        else {
                                            fcl = request.I();
                                            result = "";
                                        }
                                    }
                                    else {
                                        // Unlike the other names, CopyFile acts only when p() is
                                        // false. The value from H becomes the copy destination,
                                        // and the whole copy runs inside this call through k and
                                        // Perform.
                                        skip = !request.E("CopyFile") || request.p();
                                        if(!skip) {
                                            k(request.H());
                                            result = "";
                                        }
                                        else {
                                            // Client creation here matches ConfigureProvider: the
                                            // events adapter is built around this instance, the
                                            // client around the adapter, and then the adapter is
                                            // bound to the client. Each needs a reference to the
                                            // other, so this order lets them point at each other.
                                            switch(serviceProvider) {
                                            case 0:
                                                if(W == null) {
                                                    NRx events = new NRx(this);
                                                    W = new NUg(events, base.x);
                                                    events.s(W);
                                                }
                                                result = W.Ax(request);
                                                break;
                                            case 6:
                                                if(azureBlobClient == null) {
                                                    NRO events = new NRO(this);
                                                    azureBlobClient = new NAU(events, base.x);
                                                    events.a(azureBlobClient);
                                                }
                                                result = azureBlobClient.Ax(request);
                                                break;
                                            case 11:
                                                if(azureFileClient == null) {
                                                    NRT events = new NRT(this);
                                                    azureFileClient = new NAR(events, base.x);
                                                    events.j(azureFileClient);
                                                }
                                                result = azureFileClient.Ax(request);
                                                break;
                                            case 12:
                                                if(backblazeB2Client == null) {
                                                    NRB events = new NRB(this);
                                                    backblazeB2Client = new NAA(events, base.x);
                                                    events.F(backblazeB2Client);
                                                }
                                                result = backblazeB2Client.Ax(request);
                                                break;
                                            case 1:
                                                if(serviceClient1 == null) {
                                                    NRZ events = new NRZ(this);
                                                    serviceClient1 = new NAx(events, base.x);
                                                    events.F(serviceClient1);
                                                }
                                                result = serviceClient1.Ax(request);
                                                break;
                                            case 8:
                                                if(fct == null) {
                                                    NAM events = new NAM(this);
                                                    fct = new NxW(events, base.x);
                                                    events.s(fct);
                                                }
                                                result = fct.Ax(request);
                                                break;
                                            case 2:
                                                if(serviceClient2 == null) {
                                                    NAi events = new NAi(this);
                                                    // Providers 2, 3, 4, 9, 10, 13 and 14 also receive
                                                    // this instance as a third constructor argument.
                                                    serviceClient2 = new NAT(events, base.x, this);
                                                    events.m(serviceClient2);
                                                }
                                                result = serviceClient2.Ax(request);
                                                break;
                                            case 3:
                                                if(googleDriveClient == null) {
                                                    NAS events = new NAS(this);
                                                    googleDriveClient = new NAZ(events, base.x, this);
                                                    events.F(googleDriveClient);
                                                }
                                                result = googleDriveClient.Ax(request);
                                                break;
                                            case 9:
                                                if(fcw == null) {
                                                    NAC events = new NAC(this);
                                                    fcw = new NxM(events, base.x, this);
                                                    events.s(fcw);
                                                }
                                                result = fcw.Ax(request);
                                                break;
                                            case 10:
                                                if(serviceClient10 == null) {
                                                    NAP events = new NAP(this);
                                                    serviceClient10 = new Nxi(events, base.x, this);
                                                    events.V(serviceClient10);
                                                }
                                                result = serviceClient10.Ax(request);
                                                break;
                                            case 13:
                                                if(J == null) {
                                                    NAe events = new NAe(this);
                                                    J = new NxS(events, base.x, this);
                                                    events.s(J);
                                                }
                                                result = J.Ax(request);
                                                break;
                                            case 14:
                                                if(fcy == null) {
                                                    NAl events = new NAl(this);
                                                    fcy = new NxC(events, base.x, this);
                                                    events.s(fcy);
                                                }
                                                result = fcy.Ax(request);
                                                break;
                                            case 4:
                                                if(serviceClient4 == null) {
                                                    NAW events = new NAW(this);
                                                    serviceClient4 = new NxP(events, base.x, this);
                                                    events.OW(serviceClient4);
                                                }
                                                result = serviceClient4.Ax(request);
                                                break;
                                            case 7:
                                                if(fcz == null) {
                                                    NAg events = new NAg(this);
                                                    fcz = new NOi(events, base.x);
                                                    events.s(fcz);
                                                }
                                                result = fcz.Ax(request);
                                                break;
                                            default:
                                                // An unsupported provider code gives the request to
                                                // the base class instead of throwing.
                                                result = base.Ax(request);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Passes RB to the current provider's client only when that client exists; no client is
    /// created here. An unsupported provider code does nothing.
    /// </summary>
    public override void RB() {
        switch(serviceProvider) {
        case 0:
            if(W != null) {
                W.RB();
            }
            break;
        case 6:
            if(azureBlobClient != null) {
                azureBlobClient.RB();
            }
            break;
        case 11:
            if(azureFileClient != null) {
                azureFileClient.RB();
            }
            break;
        case 12:
            if(backblazeB2Client != null) {
                backblazeB2Client.RB();
            }
            break;
        case 1:
            if(serviceClient1 != null) {
                serviceClient1.RB();
            }
            break;
        case 8:
            if(fct != null) {
                fct.RB();
            }
            break;
        case 2:
            if(serviceClient2 != null) {
                serviceClient2.RB();
            }
            break;
        case 3:
            if(googleDriveClient != null) {
                googleDriveClient.RB();
            }
            break;
        case 9:
            if(fcw != null) {
                fcw.RB();
            }
            break;
        case 10:
            if(serviceClient10 != null) {
                serviceClient10.RB();
            }
            break;
        case 13:
            if(J != null) {
                J.RB();
            }
            break;
        case 14:
            if(fcy != null) {
                fcy.RB();
            }
            break;
        case 4:
            if(serviceClient4 != null) {
                serviceClient4.RB();
            }
            break;
        case 7:
            if(fcz != null) {
                fcz.RB();
            }
            break;
        }
    }

    /// <summary>
    /// Copies remoteFile, resolved against remotePath, to target by running Perform with operation
    /// 8.
    /// </summary>
    public void k(string target) {
        Perform(8, target);
    }

    /// <summary>
    /// Single entry point for all operations. It refuses to start while busy, records the operation
    /// code so that callbacks such as F know what is running, configures the client, and then
    /// dispatches.
    /// </summary>
    void Perform(int action, string argument) {
        this.CheckIdle();
        currentAction = action;
        this.ConfigureProvider();
        try {
            // Dispatch uses currentAction, just set from action. A code with no case does nothing
            // after ConfigureProvider has run.
            switch(currentAction) {
            case 6:
                DeleteFile(argument);
                break;
            case 4:
                this.Download();
                break;
            case 7:
                this.ListDirectory();
                break;
            case 1:
                MakeDirectory(argument);
                break;
            case 2:
                RemoveDirectory(argument);
                break;
            case 5:
                RenameFile(argument);
                break;
            case 3:
                this.Upload();
                break;
            case 8:
                CopyFile(argument);
                break;
            }
        }
        finally {
            // Puts the component back to idle after the dispatched method returns or throws, so
            // the next operation or G call passes CheckIdle.
            currentAction = 0;
        }
    }

    /// <summary>
    /// Creates the selected client if needed and copies all shared state into it before every
    /// operation, so setter changes between operations take effect on the next one. The common
    /// order is firewall, connection settings, baseOptions, configuredOptions and providerOption,
    /// then provider settings, timeout, encryption values, overwrite, local host, local file,
    /// startByte and RO(). A few cases order the last steps differently.
    /// </summary>
    void ConfigureProvider() {
        switch(serviceProvider) {
        case 0:
            if(W == null) {
                NRx events = new NRx(this);
                W = new NUg(events, base.x);
                events.s(W);
            }
            ApplyFirewall(W);
            W.FF(connectionSettings);
            W.yR(baseOptions);
            W.xi(configuredOptions);
            W.yX(providerOption);
            // activeOptions is read back only after baseOptions, configuredOptions and
            // providerOption have all been applied.
            activeOptions = W.mq();
            W.c(providerSettings.y());
            W.LI(providerSettings.lj());
            W.F(timeout);
            ((NUe)W).w(encryptionValue.m());
            ((NUe)W).L(encryptionIV.m());
            W.a(encryptionKey.m());
            W.s(overwrite);
            ApplyLocalHost(W);
            // The client gets localFile itself, so the value E or m set is what the transfer uses.
            W.t(localFile);
            W.d(startByte);
            W.AB(this.RO());
            break;
        case 6:
            if(azureBlobClient == null) {
                NRO events = new NRO(this);
                azureBlobClient = new NAU(events, base.x);
                events.a(azureBlobClient);
            }
            ApplyFirewall(azureBlobClient);
            azureBlobClient.FF(connectionSettings);
            azureBlobClient.yR(baseOptions);
            azureBlobClient.xi(configuredOptions);
            azureBlobClient.yX(providerOption);
            activeOptions = azureBlobClient.mq();
            ((BlobRestClient)azureBlobClient).k(providerSettings.y());
            azureBlobClient.t(providerSettings.w());
            azureBlobClient.F(timeout);
            ((NUe)azureBlobClient).w(encryptionValue.m());
            ((NUe)azureBlobClient).L(encryptionIV.m());
            ((NUe)azureBlobClient).a(encryptionKey.m());
            ((NUe)azureBlobClient).s(overwrite);
            ApplyLocalHost(azureBlobClient);
            azureBlobClient.t(localFile);
            // Provider 6 is the only case that also receives an empty string through H at this
            // point.
            azureBlobClient.H("");
            azureBlobClient.d(startByte);
            azureBlobClient.AB(this.RO());
            break;
        case 11:
            if(azureFileClient == null) {
                NRT events = new NRT(this);
                azureFileClient = new NAR(events, base.x);
                events.j(azureFileClient);
            }
            ApplyFirewall(azureFileClient);
            azureFileClient.FF(connectionSettings);
            azureFileClient.yR(baseOptions);
            azureFileClient.xi(configuredOptions);
            azureFileClient.yX(providerOption);
            activeOptions = azureFileClient.mq();
            azureFileClient.w(providerSettings.y());
            azureFileClient.m(providerSettings.w());
            azureFileClient.F(timeout);
            ((NUe)azureFileClient).w(encryptionValue.m());
            ((NUe)azureFileClient).L(encryptionIV.m());
            azureFileClient.a(encryptionKey.m());
            azureFileClient.s(overwrite);
            ApplyLocalHost(azureFileClient);
            azureFileClient.t(localFile);
            azureFileClient.d(startByte);
            azureFileClient.AB(this.RO());
            break;
        case 12:
            if(backblazeB2Client == null) {
                NRB events = new NRB(this);
                backblazeB2Client = new NAA(events, base.x);
                events.F(backblazeB2Client);
            }
            ApplyFirewall(backblazeB2Client);
            backblazeB2Client.FF(connectionSettings);
            backblazeB2Client.yR(baseOptions);
            backblazeB2Client.xi(configuredOptions);
            backblazeB2Client.yX(providerOption);
            activeOptions = backblazeB2Client.mq();
            // Provider 12 takes its provider settings from G and k rather than from y and lj.
            backblazeB2Client.OK(providerSettings.G());
            backblazeB2Client.OW(providerSettings.k());
            ((NUe)backblazeB2Client).F(timeout);
            ((NUe)backblazeB2Client).w(encryptionValue.m());
            ((NUe)backblazeB2Client).L(encryptionIV.m());
            ((NUe)backblazeB2Client).a(encryptionKey.m());
            backblazeB2Client.s(overwrite);
            backblazeB2Client.t(localFile);
            ApplyLocalHost(backblazeB2Client);
            backblazeB2Client.d(startByte);
            backblazeB2Client.AB(this.RO());
            break;
        case 1:
            if(serviceClient1 == null) {
                NRZ events = new NRZ(this);
                serviceClient1 = new NAx(events, base.x);
                events.F(serviceClient1);
            }
            ApplyFirewall(serviceClient1);
            serviceClient1.FF(connectionSettings);
            serviceClient1.yR(baseOptions);
            serviceClient1.xi(configuredOptions);
            serviceClient1.yX(providerOption);
            activeOptions = serviceClient1.mq();
            // Providers 1, 2, 3 and 4 take accessValue instead of providerSettings values.
            serviceClient1.OP(accessValue.m());
            serviceClient1.F(timeout);
            serviceClient1.w(encryptionValue.m());
            ((NUe)serviceClient1).L(encryptionIV.m());
            serviceClient1.a(encryptionKey.m());
            ((NUe)serviceClient1).s(overwrite);
            serviceClient1.t(localFile);
            ApplyLocalHost(serviceClient1);
            serviceClient1.d(startByte);
            serviceClient1.AB(this.RO());
            break;
        case 8:
            if(fct == null) {
                NAM events = new NAM(this);
                fct = new NxW(events, base.x);
                events.s(fct);
            }
            ApplyFirewall(fct);
            fct.FF(connectionSettings);
            fct.yR(baseOptions);
            fct.xi(configuredOptions);
            fct.yX(providerOption);
            activeOptions = fct.mq();
            fct.c(providerSettings.y());
            fct.LI(providerSettings.lj());
            fct.F(timeout);
            ((NUe)fct).w(encryptionValue.m());
            ((NUe)fct).L(encryptionIV.m());
            fct.a(encryptionKey.m());
            fct.s(overwrite);
            ApplyLocalHost(fct);
            fct.t(localFile);
            fct.d(startByte);
            fct.AB(this.RO());
            break;
        case 2:
            if(serviceClient2 == null) {
                NAi events = new NAi(this);
                serviceClient2 = new NAT(events, base.x, this);
                events.m(serviceClient2);
            }
            ApplyFirewall(serviceClient2);
            serviceClient2.FF(connectionSettings);
            serviceClient2.yR(baseOptions);
            serviceClient2.xi(configuredOptions);
            serviceClient2.yX(providerOption);
            activeOptions = serviceClient2.mq();
            serviceClient2.OP(accessValue.m());
            serviceClient2.F(timeout);
            serviceClient2.w(encryptionValue.m());
            serviceClient2.L(encryptionIV.m());
            ((NUe)serviceClient2).a(encryptionKey.m());
            serviceClient2.t(localFile);
            ApplyLocalHost(serviceClient2);
            serviceClient2.s(overwrite);
            ((NUe)serviceClient2).d(startByte);
            serviceClient2.AB(this.RO());
            break;
        case 3:
            if(googleDriveClient == null) {
                NAS events = new NAS(this);
                googleDriveClient = new NAZ(events, base.x, this);
                events.F(googleDriveClient);
            }
            ApplyFirewall(googleDriveClient);
            googleDriveClient.FF(connectionSettings);
            googleDriveClient.yR(baseOptions);
            googleDriveClient.xi(configuredOptions);
            googleDriveClient.yX(providerOption);
            activeOptions = googleDriveClient.mq();
            googleDriveClient.OP(accessValue.m());
            ((NUe)googleDriveClient).F(timeout);
            googleDriveClient.w(encryptionValue.m());
            ((NUe)googleDriveClient).L(encryptionIV.m());
            googleDriveClient.a(encryptionKey.m());
            googleDriveClient.t(localFile);
            ApplyLocalHost(googleDriveClient);
            ((NUe)googleDriveClient).s(overwrite);
            googleDriveClient.d(startByte);
            googleDriveClient.AB(this.RO());
            break;
        case 9:
            if(fcw == null) {
                NAC events = new NAC(this);
                fcw = new NxM(events, base.x, this);
                events.s(fcw);
            }
            ApplyFirewall(fcw);
            fcw.FF(connectionSettings);
            fcw.yR(baseOptions);
            fcw.xi(configuredOptions);
            fcw.yX(providerOption);
            activeOptions = fcw.mq();
            // Provider 9 receives both providerSettings.y and accessValue, and later
            // providerSettings.z through Lc.
            fcw.c(providerSettings.y());
            fcw.OP(accessValue.m());
            fcw.LI(providerSettings.lj());
            fcw.F(timeout);
            ((NUe)fcw).w(encryptionValue.m());
            ((NUe)fcw).L(encryptionIV.m());
            fcw.a(encryptionKey.m());
            fcw.s(overwrite);
            ApplyLocalHost(fcw);
            fcw.t(localFile);
            fcw.Lc(providerSettings.z());
            fcw.d(startByte);
            fcw.AB(this.RO());
            break;
        case 10:
            if(serviceClient10 == null) {
                NAP events = new NAP(this);
                serviceClient10 = new Nxi(events, base.x, this);
                events.V(serviceClient10);
            }
            ApplyFirewall(serviceClient10);
            serviceClient10.FF(connectionSettings);
            serviceClient10.yR(baseOptions);
            serviceClient10.xi(configuredOptions);
            serviceClient10.yX(providerOption);
            activeOptions = serviceClient10.mq();
            // Provider 10 takes the extra providerSettings values X, n, V and ly, and receives
            // accessValue through H rather than OP.
            serviceClient10.j(providerSettings.X());
            serviceClient10.H(accessValue.m());
            serviceClient10.F(timeout);
            serviceClient10.w(encryptionValue.m());
            ((NUe)serviceClient10).L(encryptionIV.m());
            ((NUe)serviceClient10).a(encryptionKey.m());
            serviceClient10.s(overwrite);
            ApplyLocalHost(serviceClient10);
            serviceClient10.t(localFile);
            serviceClient10.X(providerSettings.n());
            serviceClient10.d(startByte);
            serviceClient10.E(providerSettings.V());
            serviceClient10.I(providerSettings.ly());
            serviceClient10.AB(this.RO());
            break;
        case 13:
            if(J == null) {
                NAe events = new NAe(this);
                J = new NxS(events, base.x, this);
                events.s(J);
            }
            ApplyFirewall(J);
            J.FF(connectionSettings);
            J.yR(baseOptions);
            J.xi(configuredOptions);
            J.yX(providerOption);
            activeOptions = J.mq();
            J.c(providerSettings.y());
            J.LI(providerSettings.lj());
            J.F(timeout);
            ((NUe)J).w(encryptionValue.m());
            ((NUe)J).L(encryptionIV.m());
            J.a(encryptionKey.m());
            J.s(overwrite);
            ApplyLocalHost(J);
            J.t(localFile);
            J.d(startByte);
            J.AB(this.RO());
            break;
        case 14:
            if(fcy == null) {
                NAl events = new NAl(this);
                fcy = new NxC(events, base.x, this);
                events.s(fcy);
            }
            ApplyFirewall(fcy);
            fcy.FF(connectionSettings);
            fcy.yR(baseOptions);
            fcy.xi(configuredOptions);
            fcy.yX(providerOption);
            activeOptions = fcy.mq();
            ((NUl<Sgg, SgR, SgA>)fcy).c(providerSettings.y());
            fcy.LI(providerSettings.lj());
            fcy.F(timeout);
            ((NUe)fcy).w(encryptionValue.m());
            ((NUe)fcy).L(encryptionIV.m());
            fcy.a(encryptionKey.m());
            fcy.s(overwrite);
            ApplyLocalHost(fcy);
            fcy.t(localFile);
            fcy.d(startByte);
            fcy.AB(this.RO());
            break;
        case 4:
            if(serviceClient4 == null) {
                NAW events = new NAW(this);
                serviceClient4 = new NxP(events, base.x, this);
                events.OW(serviceClient4);
            }
            ApplyFirewall(serviceClient4);
            serviceClient4.FF(connectionSettings);
            serviceClient4.yR(baseOptions);
            serviceClient4.xi(configuredOptions);
            serviceClient4.yX(providerOption);
            activeOptions = serviceClient4.mq();
            serviceClient4.OP(accessValue.m());
            serviceClient4.F(timeout);
            ((NUe)serviceClient4).w(encryptionValue.m());
            serviceClient4.L(encryptionIV.m());
            ((NUe)serviceClient4).a(encryptionKey.m());
            serviceClient4.t(localFile);
            ApplyLocalHost(serviceClient4);
            serviceClient4.s(overwrite);
            serviceClient4.d(startByte);
            serviceClient4.AB(this.RO());
            break;
        case 7:
            if(fcz == null) {
                NAg events = new NAg(this);
                fcz = new NOi(events, base.x);
                events.s(fcz);
            }
            ApplyFirewall(fcz);
            fcz.FF(connectionSettings);
            fcz.yR(baseOptions);
            fcz.xi(configuredOptions);
            fcz.yX(providerOption);
            activeOptions = fcz.mq();
            fcz.c(providerSettings.y());
            fcz.LI(providerSettings.lj());
            fcz.F(timeout);
            ((NUe)fcz).w(encryptionValue.m());
            ((NUe)fcz).L(encryptionIV.m());
            fcz.a(encryptionKey.m());
            fcz.s(overwrite);
            ApplyLocalHost(fcz);
            fcz.t(localFile);
            fcz.d(startByte);
            fcz.AB(this.RO());
            break;
        // A code without a case stops the operation here with 601, before any provider call.
        default:
            throw new ComponentException(601, "The specified ServiceProvider is not supported.");
        }
    }

    /// <summary>
    /// Brings the client's firewall in line with the shared one. The result of firewall.k() is
    /// first passed to r on the client's current settings, and the two are then compared; yn is
    /// called only if they still differ. Error 211 from yn is handled by logging at level 1,
    /// calling Al and applying the settings again. The retry is not wrapped, so an error from it
    /// propagates.
    /// </summary>
    void ApplyFirewall(NUY client) {
        client.mU().r(firewall.k());
        bool changed = !client.mU().Equals(firewall);
        if(changed) {
            try {
                client.yn(firewall);
            }
            catch(ComponentException error) {
                if(error.q() == 211) {
                    this.SY(1, "Firewall changed, disconnect the current connection", "Info");
                    client.Al();
                    client.yn(firewall);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as ApplyFirewall for the local host text. Nothing happens when the
    /// client's W already equals it, and error 211 leads to a logged Al call and one retry.
    /// </summary>
    void ApplyLocalHost(NUY client) {
        bool changed = !client.W.Equals(localHost.m());
        if(changed) {
            try {
                client.xf(localHost.m());
            }
            catch(ComponentException error) {
                if(error.q() == 211) {
                    this.SY(1, "LocalHost changed, disconnect the current connection", "Info");
                    client.Al();
                    client.xf(localHost.m());
                }
            }
        }
    }

    void DeleteFile(string fileName) {
        TextBuffer target = new TextBuffer();
        ResolvePath(fileName, remotePath.m(), target);
        switch(serviceProvider) {
        case 0:
            TextBuffer amazonBucket = new TextBuffer();
            TextBuffer amazonKey = new TextBuffer();
            NUe.j(target.m(), amazonBucket, amazonKey, true);
            CheckRemotePath(amazonBucket);
            W.I(amazonBucket.m());
            W.Lt(amazonKey.m());
            break;
        case 6:
            azureBlobClient.a(target.m());
            break;
        case 11:
            azureFileClient.s(target.m());
            break;
        case 12:
            backblazeB2Client.w(target.m());
            break;
        case 1:
            serviceClient1.y(target.m());
            break;
        case 8:
            TextBuffer oceanBucket = new TextBuffer();
            TextBuffer oceanKey = new TextBuffer();
            NUe.j(target.m(), oceanBucket, oceanKey, true);
            CheckRemotePath(oceanBucket);
            fct.I(oceanBucket.m());
            fct.Lt(oceanKey.m());
            break;
        case 2:
            serviceClient2.y(target.m());
            break;
        case 3:
            googleDriveClient.y(target.m());
            break;
        case 9:
            fcw.G(target.m());
            break;
        case 10:
            serviceClient10.t(target.m());
            break;
        case 13:
            J.s(target.m());
            break;
        case 14:
            fcy.L(target.m());
            break;
        case 4:
            serviceClient4.I(target.m());
            break;
        case 7:
            TextBuffer bucket = new TextBuffer();
            TextBuffer key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            fcz.I(bucket.m());
            fcz.Lt(key.m());
            break;
        }
    }

    /// <summary>
    /// Checks run in order and the first failure throws. After the checks, remoteFile is resolved
    /// against remotePath, and the client receives downloadStream and then the path.
    /// </summary>
    void Download() {
        TextBuffer target = new TextBuffer();
        TextBuffer bucket, key;
        // Error 604 is thrown when no remote file is set.
        bool valid = !(remoteFile.d() == 0);
        if(!valid) {
            throw new ComponentException(604, "Please specify a remote file for download.");
        }
        // A destination is required: a local file, a download stream, or allowTransferEventOnly
        // set. Without any of them, error 611 is thrown.
        valid = allowTransferEventOnly || localFile.c() != 0 || this.downloadStream != null;
        if(!valid) {
            throw new ComponentException(611, "Please specify a local file for download");
        }
        // With startByte 0, an existing local file is refused with 608 unless overwrite is true. A
        // nonzero startByte skips this check, and the next check requires the file instead.
        valid = startByte != 0L || localFile.c() <= 0 || !LocalFileExists(localFile) || overwrite;
        if(!valid) {
            throw new ComponentException(608, "LocalFile already exists and Overwrite is False.");
        }
        // With a positive startByte the local file must exist, unless an encryption value, key or
        // IV is set. For example, startByte 100 with no encryption values and no existing file
        // throws 611.
        valid = startByte <= 0L ||
            encryptionValue.d() != 0 ||
            encryptionKey.d() != 0 ||
            encryptionIV.d() != 0 ||
            LocalFileExists(localFile);
        if(!valid) {
            throw new ComponentException(611, "Local file does not exist and StartByte > 0.");
        }
        ResolvePath(remoteFile.m(), remotePath.m(), target);
        switch(serviceProvider) {
        case 0:
            bucket = new TextBuffer();
            key = new TextBuffer();
            // The stream is handed over before the bucket is selected. Providers 0, 7 and 8
            // download the key with Ln, while the rest take the full path.
            W.p(this.downloadStream);
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            W.I(bucket.m());
            W.Ln(key.m());
            break;
        case 6:
            azureBlobClient.p(this.downloadStream);
            azureBlobClient.I(target.m());
            break;
        case 11:
            azureFileClient.p(this.downloadStream);
            azureFileClient.V(target.m());
            break;
        case 12:
            backblazeB2Client.p(this.downloadStream);
            backblazeB2Client.V(target.m());
            break;
        case 1:
            serviceClient1.p(this.downloadStream);
            serviceClient1.E(target.m());
            break;
        case 8:
            bucket = new TextBuffer();
            key = new TextBuffer();
            fct.p(this.downloadStream);
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            fct.I(bucket.m());
            fct.Ln(key.m());
            break;
        case 2:
            serviceClient2.p(this.downloadStream);
            serviceClient2.E(target.m());
            break;
        case 3:
            googleDriveClient.p(this.downloadStream);
            googleDriveClient.E(target.m());
            break;
        case 9:
            fcw.p(this.downloadStream);
            fcw.I(target.m());
            break;
        case 10:
            serviceClient10.p(this.downloadStream);
            serviceClient10.j(target.m());
            break;
        case 13:
            J.p(this.downloadStream);
            J.V(target.m());
            break;
        case 14:
            fcy.p(this.downloadStream);
            fcy.I(target.m());
            break;
        case 4:
            serviceClient4.p(this.downloadStream);
            serviceClient4.F(target.m());
            break;
        case 7:
            bucket = new TextBuffer();
            key = new TextBuffer();
            fcz.p(this.downloadStream);
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            fcz.I(bucket.m());
            fcz.Ln(key.m());
            break;
        }
    }

    /// <summary>
    /// Lists remotePath through the active client. Entries arrive through the F callback, which
    /// appends to listing only while currentAction is 7, so listing is cleared first. Providers 6,
    /// 9, 12, 13 and 14 also receive fcl; providers 1, 2, 3, 4, 10 and 11 get only the path.
    /// </summary>
    void ListDirectory() {
        TextBuffer directory = new TextBuffer();
        listing.Clear();
        directory.y(remotePath.m());
        TextBuffer bucket, prefix;
        switch(serviceProvider) {
        case 0:
            bucket = new TextBuffer();
            prefix = new TextBuffer();
            NUe.j(directory.m(), bucket, prefix, true);
            // An empty bucket part leads to EC rather than a listing inside a bucket.
            if(bucket.d() == 0) {
                W.EC();
            }
            else {
                W.I(bucket.m());
                // When fcl is false, '/' is passed to d; a recursive listing leaves d unset.
                if(!fcl) {
                    W.d("/");
                }
                if(prefix.d() > 0) {
                    // A prefix gets a trailing '/' before use, so directory docs is passed as
                    // docs/ to G, together with Lj(true).
                    if(!prefix.Rd("/")) {
                        prefix.y("/");
                    }
                    W.G(prefix.m());
                    W.Lj(true);
                }
                // EG repeats for as long as ComponentBase's X, applied to the client's I(),
                // returns a positive value.
                try {
                    do {
                        W.EG();
                    } while (((ComponentBase)this).X(W.I()) > 0);
                }
                finally {
                    // The values set above are cleared even if listing fails, because the same
                    // client object is reused for later operations.
                    W.G("");
                    W.Lj(false);
                    W.d("");
                }
            }
            break;
        case 6:
            azureBlobClient.j(directory.m(), fcl);
            break;
        case 11:
            azureFileClient.r(directory.m());
            break;
        case 12:
            backblazeB2Client.I(directory.m(), fcl);
            break;
        case 1:
            serviceClient1.I(directory.m());
            break;
        case 8:
            bucket = new TextBuffer();
            prefix = new TextBuffer();
            NUe.j(directory.m(), bucket, prefix, true);
            if(bucket.d() == 0) {
                fct.EC();
            }
            else {
                fct.I(bucket.m());
                if(!fcl) {
                    fct.d("/");
                }
                if(prefix.d() > 0) {
                    if(!prefix.Rd("/")) {
                        prefix.y("/");
                    }
                    fct.G(prefix.m());
                    fct.Lj(true);
                }
                try {
                    do {
                        fct.EG();
                    } while (((ComponentBase)this).X(fct.I()) > 0);
                }
                finally {
                    fct.G("");
                    fct.Lj(false);
                    fct.d("");
                }
            }
            break;
        case 2:
            serviceClient2.I(directory.m());
            break;
        case 3:
            googleDriveClient.I(directory.m());
            break;
        case 9:
            fcw.y(directory.m(), fcl);
            break;
        case 10:
            serviceClient10.L(directory.m());
            break;
        case 13:
            J.H(directory.m(), fcl);
            break;
        case 14:
            fcy.y(directory.m(), fcl);
            break;
        case 4:
            serviceClient4.q(directory.m());
            break;
        case 7:
            bucket = new TextBuffer();
            prefix = new TextBuffer();
            NUe.j(directory.m(), bucket, prefix, true);
            if(bucket.d() == 0) {
                fcz.EC();
            }
            else {
                fcz.I(bucket.m());
                if(!fcl) {
                    fcz.d("/");
                }
                if(prefix.d() > 0) {
                    if(!prefix.Rd("/")) {
                        prefix.y("/");
                    }
                    fcz.G(prefix.m());
                    fcz.Lj(true);
                }
                try {
                    do {
                        fcz.EG();
                    } while (((ComponentBase)this).X(fcz.I()) > 0);
                }
                finally {
                    fcz.G("");
                    fcz.Lj(false);
                    fcz.d("");
                }
            }
            break;
        }
    }

    /// <summary>
    /// Creates directoryName resolved against remotePath. Providers 0, 7 and 8 call EL when the key
    /// is empty and otherwise LK with a key ending in '/'. Providers 1, 3 and 4 split the path into
    /// parent and name with the false form of NUe.j, and the rest take the full path.
    /// </summary>
    void MakeDirectory(string directoryName) {
        TextBuffer target = new TextBuffer();
        ResolvePath(directoryName, remotePath.m(), target);
        TextBuffer bucket, key, parent, name;
        switch(serviceProvider) {
        case 0:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            W.I(bucket.m());
            if(key.d() == 0) {
                W.EL();
            }
            else {
                // A directory key always reaches LK with a trailing '/': logs becomes logs/.
                if(!key.Rd("/")) {
                    key.y("/");
                }
                W.LK(key.m());
            }
            break;
        case 6:
            azureBlobClient.k(target.m());
            break;
        case 11:
            azureFileClient.L(target.m());
            break;
        case 12:
            backblazeB2Client.b(target.m());
            break;
        case 1:
            parent = new TextBuffer();
            name = new TextBuffer();
            // The false flag asks NUe.j for a parent and a name rather than a bucket and a key;
            // these providers create the name inside the parent.
            NUe.j(target.m(), parent, name, false);
            serviceClient1.w(parent.m(), name.m());
            break;
        case 8:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            fct.I(bucket.m());
            if(key.d() == 0) {
                fct.EL();
            }
            else {
                if(!key.Rd("/")) {
                    key.y("/");
                }
                fct.LK(key.m());
            }
            break;
        case 2:
            serviceClient2.H(target.m());
            break;
        case 3:
            parent = new TextBuffer();
            name = new TextBuffer();
            NUe.j(target.m(), parent, name, false);
            googleDriveClient.m(parent.m(), name.m());
            break;
        case 9:
            fcw.H(target.m());
            break;
        case 10:
            serviceClient10.b(target.m());
            break;
        case 13:
            J.r(target.m());
            break;
        case 14:
            fcy.s(target.m());
            break;
        case 4:
            parent = new TextBuffer();
            name = new TextBuffer();
            NUe.j(target.m(), parent, name, false);
            serviceClient4.I(parent.m(), name.m());
            break;
        case 7:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            fcz.I(bucket.m());
            if(key.d() == 0) {
                fcz.EL();
            }
            else {
                if(!key.Rd("/")) {
                    key.y("/");
                }
                fcz.LK(key.m());
            }
            break;
        }
        // remoteFile is replaced with the resolved directory path, so the next operation that
        // reads remoteFile refers to the new directory.
        remoteFile.p(target.m());
    }

    /// <summary>
    /// Removes directoryName resolved against remotePath. For providers 0 and 8 an empty key stands
    /// for the bucket itself: EG runs, each entry's p() from k() is passed to Lt, and then EB is
    /// called. A non-empty key gets a trailing '/' and goes to Lt. Provider 7 calls EB directly for
    /// an empty key.
    /// </summary>
    void RemoveDirectory(string directoryName) {
        TextBuffer target = new TextBuffer();
        ResolvePath(directoryName, remotePath.m(), target);
        TextBuffer bucket, key;
        int index;
        switch(serviceProvider) {
        case 0:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            W.I(bucket.m());
            if(key.d() == 0) {
                W.EG();
                // Each entry that EG produced in k() is removed by its p() value before EB is
                // called for the bucket.
                for(index = 0; index < W.k().Count; index++) {
                    W.Lt(((SgR)W.k()[index]).p());
                }
                W.EB();
            }
            else {
                if(!key.Rd("/")) {
                    key.y("/");
                }
                W.Lt(key.m());
            }
            break;
        case 6:
            azureBlobClient.w(target.m());
            break;
        case 11:
            azureFileClient.G(target.m());
            break;
        case 12:
            backblazeB2Client.t(target.m());
            break;
        case 1:
            serviceClient1.H(target.m());
            break;
        case 8:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            fct.I(bucket.m());
            if(key.d() == 0) {
                fct.EG();
                for(index = 0; index < fct.k().Count; index++) {
                    fct.Lt(((SgR)fct.k()[index]).p());
                }
                fct.EB();
            }
            else {
                if(!key.Rd("/")) {
                    key.y("/");
                }
                fct.Lt(key.m());
            }
            break;
        case 2:
            serviceClient2.F(target.m());
            break;
        case 3:
            googleDriveClient.H(target.m());
            break;
        case 9:
            fcw.F(target.m());
            break;
        case 10:
            serviceClient10.s(target.m());
            break;
        case 13:
            J.L(target.m());
            break;
        case 14:
            fcy.c(target.m());
            break;
        case 4:
            serviceClient4.p(target.m());
            break;
        case 7:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            fcz.I(bucket.m());
            if(key.d() == 0) {
                fcz.EB();
            }
            else {
                if(!key.Rd("/")) {
                    key.y("/");
                }
                fcz.Lt(key.m());
            }
            break;
        }
    }

    /// <summary>
    /// Renames remoteFile, resolved against remotePath, to newName within the same directory.
    /// Providers 0, 6, 8, 11 and 12 throw 601. Provider 7 splits bucket and key and passes the key
    /// with newName to a; the others take the resolved path and newName.
    /// </summary>
    void RenameFile(string newName) {
        TextBuffer target = new TextBuffer();
        target.p(newName);
        TextBuffer bucket, key;
        bool valid = !(remoteFile.d() == 0);
        if(!valid) {
            throw new ComponentException(604, "Please specify a remote file for rename.");
        }
        // newName is tested against '/', and a match is rejected with 601, as the message states.
        valid = !target.qy("/");
        if(!valid) {
            throw new ComponentException(601, "Renaming a file to a different path is not supported.");
        }
        // The buffer held newName only for that test; from here it holds the resolved source path.
        target.G();
        ResolvePath(remoteFile.m(), remotePath.m(), target);
        switch(serviceProvider) {
        case 0:
            throw new ComponentException(601, "RenameFile is not supported for AmazonS3.");
        case 6:
            throw new ComponentException(601, "RenameFile is not supported for AzureBlob.");
        case 11:
            throw new ComponentException(601, "RenameFile is not supported for AzureFile.");
        case 12:
            throw new ComponentException(601, "RenameFile is not supported for BackblazeB2.");
        case 1:
            ((NUe)serviceClient1).I().t();
            // Providers 1, 2, 3, 4 and 10 call I().t() on the client before renaming, and CopyFile
            // makes the same call before their copies.
            serviceClient1.V(target.m(), newName);
            break;
        case 8:
            throw new ComponentException(601, "RenameFile is not supported for DigitalOcean.");
        case 2:
            ((NUe)serviceClient2).I().t();
            serviceClient2.u(target.m(), newName);
            break;
        case 3:
            googleDriveClient.I().t();
            googleDriveClient.I(target.m(), newName);
            break;
        case 9:
            fcw.E(target.m(), newName);
            break;
        case 10:
            serviceClient10.I().t();
            serviceClient10.m(target.m(), newName);
            break;
        case 13:
            J.a(target.m(), newName);
            break;
        case 14:
            fcy.E(target.m(), newName);
            break;
        case 4:
            serviceClient4.I().t();
            serviceClient4.c(target.m(), newName);
            break;
        case 7:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            fcz.I(bucket.m());
            fcz.a(key.m(), newName);
            break;
        }
    }

    /// <summary>
    /// Uploads localFile or uploadStream to remoteFile resolved against remotePath. Providers 0, 7
    /// and 8 probe the key, providers 1, 2, 3, 4 and 10 ask the client whether the path exists, and
    /// providers 9, 12, 13 and 14 receive overwrite in the upload call. Providers 6 and 11 get
    /// overwrite only from ConfigureProvider. Every case sets the client's d to 0L.
    /// </summary>
    void Upload() {
        TextBuffer target = new TextBuffer();
        TextBuffer bucket, key;
        bool exists;
        TextBuffer parent, name;
        bool newVersion;
        bool valid = !(remoteFile.d() == 0);
        if(!valid) {
            throw new ComponentException(604, "Please specify a remote file for upload.");
        }
        // Error 611 is thrown when neither a local file nor an upload stream is set.
        valid = localFile.c() != 0 || uploadStream != null;
        if(!valid) {
            throw new ComponentException(611, "Please specify a local file for upload.");
        }
        ResolvePath(remoteFile.m(), remotePath.m(), target);
        switch(serviceProvider) {
        case 0:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            W.d(0L);
            W.I(bucket.m());
            // The probe counts any ComponentException from LU as absent, so only a successful LU
            // makes the upload fail with 608 while overwrite is false.
            if(!overwrite) {
                exists = false;
                try {
                    W.LU(key.m());
                    exists = true;
                }
                catch(ComponentException) {
                }
                if(exists) {
                    throw new ComponentException(608, "Item with the same name already exists.");
                }
            }
            W.y(uploadStream);
            W.LK(key.m());
            break;
        case 6:
            this.azureBlobClient.y(uploadStream);
            this.azureBlobClient.d(0L);
            this.azureBlobClient.V(target.m());
            break;
        case 11:
            azureFileClient.y(uploadStream);
            azureFileClient.d(0L);
            azureFileClient.q(target.m());
            break;
        case 12:
            backblazeB2Client.y(uploadStream);
            backblazeB2Client.d(0L);
            backblazeB2Client.H(target.m(), overwrite);
            break;
        case 1:
            parent = new TextBuffer();
            name = new TextBuffer();
            newVersion = false;
            // For provider 1, an existing item either blocks the upload when overwrite is false,
            // or is sent through F when newVersionOnOverwrite is true. Otherwise it is removed
            // first with the same y call that DeleteFile uses.
            if(serviceClient1.G(target.m())) {
                if(!overwrite) {
                    throw new ComponentException(608, "Item with the same name already exists.");
                }
                if(newVersionOnOverwrite) {
                    newVersion = true;
                }
                else {
                    serviceClient1.y(target.m());
                }
            }
            serviceClient1.y(uploadStream);
            serviceClient1.d(0L);
            // A new upload goes into the parent under the name; an upload through F uses the
            // existing item's full path instead.
            if(newVersion) {
                serviceClient1.F(target.m());
            }
            else {
                NUe.j(target.m(), parent, name, false);
                serviceClient1.b(parent.m(), name.m());
            }
            break;
        case 8:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            fct.d(0L);
            fct.I(bucket.m());
            if(!overwrite) {
                exists = false;
                try {
                    fct.LU(key.m());
                    exists = true;
                }
                catch(ComponentException) {
                }
                if(exists) {
                    throw new ComponentException(608, "Item with the same name already exists.");
                }
            }
            fct.y(uploadStream);
            fct.LK(key.m());
            break;
        case 2:
            // Providers 2, 10 and 4 query existence only while overwrite is false, because the or
            // stops at overwrite.
            valid = overwrite || !serviceClient2.G(target.m());
            if(!valid) {
                throw new ComponentException(608, "Item with the same name already exists.");
            }
            serviceClient2.y(uploadStream);
            ((NUe)serviceClient2).d(0L);
            serviceClient2.s(target.m());
            break;
        case 3:
            parent = new TextBuffer();
            name = new TextBuffer();
            // When overwrite is true, provider 3 removes an existing item with the same y call
            // that DeleteFile uses, then uploads into the parent under the name.
            if(googleDriveClient.G(target.m())) {
                if(overwrite) {
                    googleDriveClient.y(target.m());
                }
                else {
                    throw new ComponentException(608, "Item with the same name already exists.");
                }
            }
            googleDriveClient.y(uploadStream);
            googleDriveClient.d(0L);
            NUe.j(target.m(), parent, name, false);
            googleDriveClient.w(parent.m(), name.m());
            break;
        case 9:
            fcw.y(uploadStream);
            fcw.d(0L);
            fcw.G(target.m(), overwrite);
            break;
        case 10:
            valid = overwrite || !serviceClient10.m(target.m());
            if(!valid) {
                throw new ComponentException(608, "Item with the same name already exists.");
            }
            serviceClient10.y(uploadStream);
            serviceClient10.d(0L);
            serviceClient10.d(target.m());
            break;
        case 13:
            J.y(uploadStream);
            J.d(0L);
            J.p(target.m(), overwrite);
            break;
        case 14:
            fcy.y(uploadStream);
            fcy.d(0L);
            fcy.G(target.m(), overwrite);
            break;
        case 4:
            parent = new TextBuffer();
            name = new TextBuffer();
            valid = overwrite || !serviceClient4.s(target.m());
            if(!valid) {
                throw new ComponentException(608, "Item with the same name already exists.");
            }
            serviceClient4.y(uploadStream);
            serviceClient4.d(0L);
            NUe.j(target.m(), parent, name, false);
            serviceClient4.H(parent.m(), name.m());
            break;
        case 7:
            bucket = new TextBuffer();
            key = new TextBuffer();
            NUe.j(target.m(), bucket, key, true);
            CheckRemotePath(bucket);
            fcz.d(0L);
            fcz.I(bucket.m());
            if(!overwrite) {
                exists = false;
                try {
                    fcz.LU(key.m());
                    exists = true;
                }
                catch(ComponentException) {
                }
                if(exists) {
                    throw new ComponentException(608, "Item with the same name already exists.");
                }
            }
            fcz.y(uploadStream);
            fcz.LK(key.m());
            break;
        }
    }

    /// <summary>
    /// Copies remoteFile, resolved against remotePath, to destination. destination is not resolved,
    /// so providers get it exactly as given, and providers 0, 7 and 8 split it directly into bucket
    /// and key. Both the source and destination buckets must be non-empty for those three.
    /// </summary>
    void CopyFile(string destination) {
        TextBuffer source = new TextBuffer();
        source.p(destination);
        TextBuffer sourceBucket, sourceKey, targetBucket, targetKey;
        bool valid = !(remoteFile.d() == 0);
        if(!valid) {
            throw new ComponentException(604, "Please specify a remote file for copy.");
        }
        // source held destination only briefly; it is cleared and then filled with the resolved
        // remoteFile path.
        source.G();
        ResolvePath(remoteFile.m(), remotePath.m(), source);
        switch(serviceProvider) {
        case 0:
            sourceBucket = new TextBuffer();
            sourceKey = new TextBuffer();
            targetBucket = new TextBuffer();
            targetKey = new TextBuffer();
            NUe.j(source.m(), sourceBucket, sourceKey, true);
            NUe.j(destination, targetBucket, targetKey, true);
            CheckRemotePath(targetBucket);
            CheckRemotePath(sourceBucket);
            W.I(sourceBucket.m());
            // The source bucket is selected with I, and m receives the source key with the
            // destination bucket and key.
            W.m(sourceKey.m(), targetBucket.m(), targetKey.m());
            break;
        case 6:
            azureBlobClient.p(source.m(), destination);
            break;
        case 11:
            azureFileClient.H(source.m(), destination);
            break;
        case 12:
            backblazeB2Client.F(source.m(), destination);
            break;
        case 1:
            ((NUe)serviceClient1).I().t();
            serviceClient1.t(source.m(), destination);
            break;
        case 8:
            sourceBucket = new TextBuffer();
            sourceKey = new TextBuffer();
            targetBucket = new TextBuffer();
            targetKey = new TextBuffer();
            NUe.j(source.m(), sourceBucket, sourceKey, true);
            NUe.j(destination, targetBucket, targetKey, true);
            CheckRemotePath(targetBucket);
            CheckRemotePath(sourceBucket);
            fct.I(sourceBucket.m());
            fct.m(sourceKey.m(), targetBucket.m(), targetKey.m());
            break;
        case 2:
            ((NUe)serviceClient2).I().t();
            serviceClient2.j(source.m(), destination);
            break;
        case 3:
            googleDriveClient.I().t();
            googleDriveClient.d(source.m(), destination);
            break;
        case 9:
            fcw.I(source.m(), destination);
            break;
        case 10:
            serviceClient10.I().t();
            serviceClient10.r(source.m(), destination);
            break;
        case 13:
            J.n(source.m(), destination);
            break;
        case 14:
            fcy.I(source.m(), destination);
            break;
        case 4:
            serviceClient4.I().t();
            serviceClient4.V(source.m(), destination);
            break;
        case 7:
            sourceBucket = new TextBuffer();
            sourceKey = new TextBuffer();
            targetBucket = new TextBuffer();
            targetKey = new TextBuffer();
            NUe.j(source.m(), sourceBucket, sourceKey, true);
            NUe.j(destination, targetBucket, targetKey, true);
            CheckRemotePath(sourceBucket);
            CheckRemotePath(targetBucket);
            fcz.I(sourceBucket.m());
            fcz.m(sourceKey.m(), targetBucket.m(), targetKey.m());
            break;
        }
    }

    /// <summary>
    /// Guards Perform and G with error 143 while currentAction is nonzero.
    /// </summary>
    void CheckIdle() {
        if(currentAction != 0) {
            throw new ComponentException(143, "Busy performing current action");
        }
    }

    /// <summary>
    /// A bucket split from a path must be non-empty; otherwise error 604 is thrown.
    /// </summary>
    void CheckRemotePath(TextBuffer path) {
        bool valid = !(path.d() == 0);
        if(!valid) {
            throw new ComponentException(604, "RemotePath must be specified.");
        }
    }

    /// <summary>
    /// An empty path, or one starting with '/', is used as is. A relative path is joined to
    /// currentDirectory with '/', and a directory lacking a leading '/' gets one. So a.txt in docs
    /// becomes /docs/a.txt, and a.txt with an empty directory becomes /a.txt.
    /// </summary>
    void ResolvePath(string path, string currentDirectory, TextBuffer result) {
        result.p(path);
        if(result.d() > 0 && !result.RH("/")) {
            result.p(currentDirectory);
            if(result.d() > 0 && !result.RH("/")) {
                result.p("/");
                result.y(currentDirectory);
            }
            result.y("/");
            result.y(path);
        }
    }

    /// <summary>
    /// Reports whether hZP built from file.j() answers true to V.
    /// </summary>
    bool LocalFileExists(hZi file) {
        bool exists = false;
        if(new hZP(file.j()).V()) {
            exists = true;
        }
        return exists;
    }

    /// <summary>
    /// Rewrites a listing date in dateFormat. The text is parsed by SfO.F against the candidate
    /// patterns in x. For every provider except 1, a text ending in Z has the parsed value's r()
    /// passed back through t before formatting. An empty date or pattern leaves the text unchanged.
    /// </summary>
    void FormatDate(TextBuffer date) {
        TextBuffer format = new TextBuffer();
        format.p(dateFormat.m());
        SfO parsed;
        int offset;
        bool skip = date.d() <= 0 || !(format.d() > 0);
        if(!skip) {
            parsed = new SfO(SfO.F(date.m(), x, true));
            if(serviceProvider != 1) {
                if(date.Rd("Z")) {
                    offset = parsed.r();
                    parsed.t(offset);
                }
            }
            date.p(parsed.V(dateFormat.m()));
        }
    }

    /// <summary>
    /// Passes the name, the mask and the case flag to hZN.r and returns its answer.
    /// </summary>
    bool MatchesMask(TextBuffer name, TextBuffer mask, bool ignoreCase) {
        bool matches = hZN.r(name.m(), mask.m(), ignoreCase);
        return matches;
    }

    /// <summary>
    /// Clears parts, then keeps only the non-empty pieces of path split on separator, so /a//b/
    /// gives a and b.
    /// </summary>
    void SplitPath(string path, string separator, TextList parts) {
        parts.o();
        string[] pieces = hBA.dV(path, separator);
        for(int index = 0; index < pieces.Length; index++) {
            if(pieces[index].Length > 0) {
                parts.p(pieces[index]);
            }
        }
    }

    /// <summary>
    /// Callback for each listed item, ignored unless a list operation is running. When remoteFile
    /// is set it acts as a name mask. Matching items get their date reformatted, are stored in
    /// listing with the extra text, and are reported through ie. A null name is matched as empty
    /// text but stored as null.
    /// </summary>
    public void F(string name, bool isDirectory, long size, string modified, string extra) {
        TextBuffer fileName = new TextBuffer();
        TextBuffer date;
        NRv entry;
        if(name != null) {
            fileName.p(name);
        }
        if(currentAction == 7) {
            bool skip = remoteFile.d() != 0 && !MatchesMask(fileName, remoteFile, ignoreFileMaskCasing);
            if(!skip) {
                date = new TextBuffer();
                date.p(modified);
                FormatDate(date);
                modified = date.m();
                entry = new NRv(name, modified, isDirectory, size, extra);
                listing.Add(entry);
                this.ie(name, isDirectory, size, modified);
            }
        }
    }

    /// <summary>
    /// The following methods receive client events through the adapters and pass each one to the
    /// matching listener-forwarding method below.
    /// </summary>
    public void XE(int code) {
        this.OW(code);
    }

    public void s(int code, string message) {
        this.N(code, message);
    }

    public void n(int level, string message, string logType) {
        this.SY(level, message, logType);
    }

    public void k(int direction, long bytesTransferred, long percent, int state) {
        this.iD(direction, bytesTransferred, percent, state);
    }

    /// <summary>
    /// Certificate events go to Q, where the listener can fill the accept array that the client
    /// passed in.
    /// </summary>
    public void L(byte[] certificate, string subject, string issuer, string status, bool[] accept) {
        Q(certificate, subject, issuer, status, accept);
    }

    public void Xm(string text) {
        Q(text);
    }

    public void Xy(int code) {
        this.OK(code);
    }

    /// <summary>
    /// Transfer callback. When allowTransferEventOnly is set it calls DF on the active client, then
    /// relays the data through il in every case.
    /// </summary>
    public void L(int direction, long bytesTransferred, int percent, byte[] text) {
        if(allowTransferEventOnly) {
            switch(serviceProvider) {
            case 0:
                W.DF();
                break;
            case 6:
                azureBlobClient.DF();
                break;
            case 11:
                azureFileClient.DF();
                break;
            case 12:
                backblazeB2Client.DF();
                break;
            case 1:
                serviceClient1.DF();
                break;
            case 8:
                fct.DF();
                break;
            case 2:
                serviceClient2.DF();
                break;
            case 3:
                googleDriveClient.DF();
                break;
            case 9:
                fcw.DF();
                break;
            case 10:
                serviceClient10.DF();
                break;
            case 13:
                J.DF();
                break;
            case 14:
                fcy.DF();
                break;
            case 4:
                serviceClient4.DF();
                break;
            case 7:
                fcz.DF();
                break;
            }
        }
        this.il(direction, bytesTransferred, percent, text);
    }

    /// <summary>
    /// Each forwarding method calls the listener only when one exists, so without a listener these
    /// events are discarded.
    /// </summary>
    public void ie(string name, bool isDirectory, long size, string modified) {
        if(listener != null) {
            listener.ie(name, isDirectory, size, modified);
        }
    }

    public void OW(int code) {
        if(listener != null) {
            listener.OW(code);
        }
    }

    public override void N(int code, string message) {
        if(listener != null) {
            listener.N(code, message);
        }
    }

    public void SY(int level, string message, string logType) {
        if(listener != null) {
            listener.SY(level, message, logType);
        }
    }

    public void iD(int direction, long bytesTransferred, long percent, int state) {
        if(listener != null) {
            listener.iD(direction, bytesTransferred, percent, state);
        }
    }

    /// <summary>
    /// Both Q overloads cast the listener to i before the call, so a listener used here must also
    /// implement i.
    /// </summary>
    public void Q(byte[] certificate, string subject, string issuer, string status, bool[] accept) {
        if(listener != null) {
            ((i)listener).Q(certificate, subject, issuer, status, accept);
        }
    }

    public void Q(string text) {
        if(listener != null) {
            ((i)listener).Q(text);
        }
    }

    public void OK(int code) {
        if(listener != null) {
            listener.OK(code);
        }
    }

    public void il(int direction, long bytesTransferred, int percent, byte[] text) {
        if(listener != null) {
            listener.il(direction, bytesTransferred, percent, text);
        }
    }

    /// <summary>
    /// Candidate date patterns that FormatDate passes to SfO.F when parsing listing dates.
    /// </summary>
    public static string[] x = new string[]{"yyyy-MM-dd'T'HH:mm:ss.SSS'Z'","yyyy-MM-dd'T'HH:mm:ss.fff'Z'","yyyy-MM-dd'T'HH:mm:ss.SS'Z'","yyyy-MM-dd'T'HH:mm:ss.ff'Z'","yyyy-MM-dd'T'HH:mm:ss.S'Z'","yyyy-MM-dd'T'HH:mm:ss.f'Z'","yyyy-MM-dd'T'HH:mm:ss'Z'","yyyy-MM-dd'T'HH:mm:sszzzz","yyyy-MM-dd HH:mm:ss","yyyyMMdd HH:mm:ss","E, dd MMM yyyy HH:mm:ss z","ddd, dd MMM yyyy HH':'mm':'ss 'GMT'"};
}

}
