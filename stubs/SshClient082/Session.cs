// Stand-in for the SSH session and channel classes of part 082's SSH client library (no SSH server can be reached here).
using System;
using System.Collections.Generic;

namespace sr240k {
  /// <summary>A channel of an SSH session (an exec channel that a command runs in).</summary>
  public interface XJF {
  }

  /// <summary>A packet of data that came in on a channel: Sg gives its bytes.</summary>
  public sealed class AHD {
    private readonly byte[] data;

    public AHD(byte[] data) {
      this.data = data ?? new byte[0];
    }

    public byte[] Sg() {
      return data;
    }
  }

  /// <summary>
  /// The SSH session a command runs in. It reports what the commands do (log lines, errors,
  /// transfers started, progressing and ended, downloads and uploads completed) to its handlers.
  /// No SSH server can be reached in this build: the session is never connected (lq is false),
  /// and opening a channel, sending on one or waiting for its packets is refused with an error;
  /// nothing is sent anywhere.
  /// </summary>
  public class XcJ {
    public const string NotAvailable = "SSH is not available in this build: no SSH session can be opened, so the channel cannot be used and nothing is sent.";

    private int nextOperation;

    /// <summary>A log line (VjF).</summary>
    public event Action<string> Log;

    /// <summary>An error of an operation: its id, code and text (O).</summary>
    public event Action<string, int, string> Error;

    /// <summary>A transfer started: operation id, direction (1 down, 0 up), local path, file name, remote path (VI).</summary>
    public event Action<string, int, string, string, string> TransferStarted;

    /// <summary>A transfer ended: operation id, direction, local path, file name, remote path (Dl).</summary>
    public event Action<string, int, string, string, string> TransferEnded;

    /// <summary>A transfer went on: operation id, direction, local path, file name, remote path, bytes, percent (I).</summary>
    public event Action<string, int, string, string, string, long, int> TransferProgress;

    /// <summary>A download (Vs) or upload (Vp) completed: operation id, code, text.</summary>
    public event Action<string, int, string> Completed;

    /// <summary>Whether the streams a command is given are closed when it is done (they are).</summary>
    public bool CloseStreams = true;

    /// <summary>Whether the caller asked to stop the running operation.</summary>
    public bool Cancelled;

    public void VjF(string line) {
      if (Log != null) Log(line);
    }

    /// <summary>A new operation id.</summary>
    public string VmN() {
      nextOperation++;
      return "op" + nextOperation;
    }

    /// <summary>Whether the session is connected: never, in this build.</summary>
    public bool lq() {
      return false;
    }

    /// <summary>Whether the running operation is to stop.</summary>
    public bool H() {
      return Cancelled;
    }

    public bool lX() {
      return CloseStreams;
    }

    /// <summary>Waits for the next packet from the server: refused, there is no server.</summary>
    public void lA() {
      throw new AnX(1001, NotAvailable);
    }

    /// <summary>Lets the queued data go out: refused, there is no server.</summary>
    public void pc(int channel) {
      throw new AnX(1001, NotAvailable);
    }

    /// <summary>Opens a channel of the given type ("exec") running the command: refused.</summary>
    public void O(XJF channel, string type, string command) {
      throw new AnX(1001, NotAvailable);
    }

    /// <summary>Sends data on a channel: refused.</summary>
    internal void Send(XJF channel, byte[] data, int offset, int count) {
      throw new AnX(1001, NotAvailable);
    }

    public void O(string operation, int code, string text) {
      if (Error != null) Error(operation, code, text);
    }

    public void VI(string operation, int direction, string localPath, string fileName, string remotePath, string[] permissions) {
      if (TransferStarted != null) TransferStarted(operation, direction, localPath, fileName, remotePath);
    }

    public void Dl(string operation, int direction, string localPath, string fileName, string remotePath) {
      if (TransferEnded != null) TransferEnded(operation, direction, localPath, fileName, remotePath);
    }

    public void I(string operation, int direction, string localPath, string fileName, string remotePath, long bytes, int percent, byte[] data) {
      if (TransferProgress != null) TransferProgress(operation, direction, localPath, fileName, remotePath, bytes, percent);
    }

    public void Vs(string operation, int code, string text, string localFile, string remoteFile, string remoteDir) {
      if (Completed != null) Completed(operation, code, text);
    }

    public void Vp(string operation, int code, string text, string localFile, string remoteFile, string remoteDir) {
      if (Completed != null) Completed(operation, code, text);
    }
  }

  /// <summary>
  /// The base of a command that runs in an exec channel of a session (s): C whether it runs
  /// asynchronously (reporting through the session's events), g what it does (0 nothing, 1
  /// download, 2 upload), r its step, J the error met, m the lock of its data, jez the
  /// operation id. Ae tells whether the channel is closed, AR closes it, w ends the command, qe
  /// and v send data on the channel. A command only runs once the session opened its channel
  /// (Vjh), which this build's session refuses.
  /// </summary>
  public abstract class XJI : VGF, XJF {
    protected internal bool C;
    protected internal int g;
    protected internal AnX J;
    protected internal readonly object m = new object();
    protected internal XcJ s;
    protected internal int r;
    protected internal string jez = "";
    private readonly string name;

    protected XJI(string name) {
      this.name = name;
    }

    /// <summary>The command's name.</summary>
    public string Name {
      get { return name; }
    }

    /// <summary>Back to the start: the base's state (step, error, operation).</summary>
    public virtual void Vmo() {
      g = 0;
      r = 0;
      J = null;
      jez = "";
    }

    /// <summary>Takes over another command's settings: the base's is whether it runs asynchronously.</summary>
    public virtual void yX(XJI other) {
      C = other.C;
    }

    /// <summary>Lets a running asynchronous command go on; the base has nothing running.</summary>
    public virtual void Vmh() {
    }

    /// <summary>The command is given its session, which it then asks for its channel.</summary>
    public virtual void Vjh(XcJ client) {
      s = client;
    }

    /// <summary>Data came in on the channel; the base keeps none.</summary>
    public virtual void Vjk(AHD packet) {
    }

    /// <summary>
    /// Whether the channel is closed: always, since this build's session opens none (XcJ.O
    /// refuses).
    /// </summary>
    protected bool Ae() {
      return true;
    }

    /// <summary>Closes the channel (sends its end); no channel is open in this build.</summary>
    protected void AR() {
    }

    /// <summary>Ends the command: back to no step.</summary>
    protected void w() {
      r = 0;
    }

    protected void qe(byte[] data) {
      v(data, 0, data.Length);
    }

    protected void v(byte[] data, int offset, int count) {
      if (s == null) throw new AnX(1001, XcJ.NotAvailable);
      s.Send(this, data, offset, count);
    }
  }

  /// <summary>
  /// One entry of an upload: B the stream, X its length, A the local path, w the remote name, p
  /// the remote folder, U whether to close the stream after; v and t mark a folder's start (t) or
  /// end, by its name v.
  /// </summary>
  public sealed class XcL {
    public ASZ B;
    public long X;
    public string A = "";
    public string w = "";
    public string p = "";
    public bool U;
    public string v = "";
    public bool t;
  }
}
