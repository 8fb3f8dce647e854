/*
 * Adapts a FileTransferClient to the yVr interfaces: callers set a path and file name, then run
 * listing or single-item operations against container-relative paths. Before each operation,
 * SplitPath takes the first path segment as the container, and for single-item calls it keeps the
 * rest as the folder path; the call then selects the container through oc. Listing results and
 * named settings are read and written through jW. Proxy and connection options are forwarded to
 * dnv, and the numeric proxy type and proxy SSL codes are turned into text first.
 */
using System;

using EvdeFen.Sql;

using EvdeFen.Core.Client;
using EvdeFen.Lan;
using EvdeFen.Sql.Command;
using EvdeFen.Sql.Diagnostics;
using EvdeFen.Sql.Storage;
using EvdeFen.Sql.TableValuedFunctions;

using djo250e;

namespace djo250e
{
  internal sealed class ynS : FileTransferClient, yVr.OO, yVr.OI, yVr.Ol, yVr.OY, yVr.Ok
  {
    /// <summary>
    /// The base is built with null and then configured from connectInfo. For the SSL certificate,
    /// TextUtil.aT gets SSLServerCert first, with SSLCert as the alternative.
    /// </summary>
    public ynS(ynO connectInfo) : base (null)
    {
      this.Ve(connectInfo.vj());
      this.Vt(this.z());
      this.connectInfo = connectInfo;
      this.settingsList = yVr.M(this.connectInfo);
      this.sslServerCert = TextUtil.aT(connectInfo.H("SSLServerCert"), connectInfo.H("SSLCert"));
      this.logger = connectInfo.vp();
    }

    public void jQ(object value)
    {
      // Values that are not yFC are ignored, leaving any earlier connection in place.
      bool flag = !(value is yFC);
      if (flag)
        return;
      this.connection = (yFC)value;
      k(this.connection);
    }

    public void rf()
    {
      // SplitPath runs without hasName, so path keeps the container segment. It is sent as
      // Subfolder only when it has more than one character and a slash, and Subfolder is cleared
      // after e() so later calls start without it.
      SplitPath(this, false);
      bool flag = this.path.Length > 1 && this.path.Contains("/");
      if (flag)
      {
        this.jW("Subfolder=" + this.path);
      }
      this.oc(this.container);
      this.e();
      this.jW("Subfolder=");
    }

    public int rQ()
    {
      // int.Parse throws FormatException when DocumentCount is not an integer, and
      // ArgumentNullException when it is null.
      return int.Parse(this.jW("DocumentCount"));
    }

    public bool jU(int index)
    {
      return bool.Parse(this.jW("DocumentIsFolder[" + index + "]"));
    }

    public string jK(int index)
    {
      return this.jW("DocumentFileName[" + index + "]");
    }

    public string jr(int index)
    {
      // Timestamps are the raw DocumentModified or DocumentCreated text with " GMT" appended.
      return this.jW("DocumentModified[" + index + "]") + " GMT";
    }

    public string jb(int index)
    {
      return this.jW("DocumentCreated[" + index + "]") + " GMT";
    }

    public void jp(string value)
    {
      // SplitPath rewrites this field in place, so the path must be set again before each
      // operation. Otherwise a second split takes the next segment as the container: "bucket/dir"
      // becomes path "dir", and then container "dir" with an empty path.
      this.path = value;
    }

    public void jm(string value)
    {
      this.fileName = value;
    }

    public void rG()
    {
      // With hasName, the remainder after the container becomes path. When path passes
      // TextUtil.jY, fileName is used alone; otherwise the target is path + "/" + fileName.
      SplitPath(this, true);
      this.oc(this.container);
      this.oP(TextUtil.jY(this.path) ? this.fileName : (this.path + "/" + this.fileName));
    }

    public void rh()
    {
      SplitPath(this, true);
      this.oc(this.container);
      base.H(TextUtil.jY(this.path) ? this.fileName : (this.path + "/" + this.fileName));
    }

    public void H(string val)
    {
      // Joins the path the same way as rG, but uses val in place of the stored fileName.
      SplitPath(this, true);
      this.oc(this.container);
      this.od(TextUtil.jY(this.path) ? val : (this.path + "/" + val));
    }

    public void jh(QVS value)
    {
      this.kP(value);
    }

    public void jf(QVS value)
    {
      this.Vx(value);
    }

    /// <summary>
    /// A path starting with '/' goes through QzS.i with offset 1. The container comes from QzS.v up
    /// to the first '/', or is the whole text when there is no slash; with hasName, path takes the
    /// part after that slash or becomes empty. For example, "report.csv" with hasName gives
    /// container "report.csv" and path "". A null path throws NullReferenceException at StartsWith.
    /// </summary>
    private static void SplitPath(ynS _this, bool hasName)
    {
      string text = _this.path;
      string text3 = _this.container;
      bool flag = text.StartsWith("/");
      if (flag)
      {
        text = QzS.i(text, 1);
      }
      text3 = text;
      flag = text.Contains("/");
      if (flag)
      {
        int num = text.IndexOf("/");
        flag = num != -1;
        if (flag)
        {
          text3 = QzS.v(text, 0, num);
        }
        flag = hasName;
        if (flag)
        {
          text = QzS.i(text, num + 1);
        }
      }
      else
      {
        flag = hasName;
        if (flag)
        {
          text = "";
        }
      }
      _this.path = text;
      _this.container = text3;
    }

    public void KC()
    {
    }

    public void WE(string value)
    {
      this.dnv.Vd(value);
    }

    public void WI(int value)
    {
      this.dnv.VC(value);
    }

    public void WT(string value)
    {
      this.dnv.EO(value);
    }

    public void WD(string value)
    {
      this.dnv.Vh(value);
    }

    /// <summary>
    /// Codes 0 to 3 map to none, tunnel, socks4 and socks5; any other value also falls back to
    /// none.
    /// </summary>
    public void Wl(int proxyType)
    {
      bool flag = 0 == proxyType;
      if (flag)
      {
        this.dnv.VZ("none");
        return;
      }
      flag = 1 == proxyType;
      if (flag)
      {
        this.dnv.VZ("tunnel");
        return;
      }
      flag = 2 == proxyType;
      if (flag)
      {
        this.dnv.VZ("socks4");
        return;
      }
      flag = 3 == proxyType;
      if (flag)
      {
        this.dnv.VZ("socks5");
        return;
      }
      this.dnv.VZ("none");
    }

    public void DD(int port, string host, string user, string password)
    {
      this.dnv.RU(port);
      this.dnv.Ry(host);
      this.dnv.Rp(user);
      this.dnv.Rw(password);
    }

    public void jV(byte[] value)
    {
      // Not supported by this client; the call always throws the StorageErrors.J error, as DC
      // does.
      throw StorageErrors.J("Operation not supported!");
    }

    public void WQ(string value)
    {
      this.dnv.Rb(value);
    }

    public void DC(int port, string host, string user, string password)
    {
      throw StorageErrors.J("Operation not supported!");
    }

    public void sm(string host, int port)
    {
      this.dnv.RV(host);
      this.dnv.Rn(port);
    }

    public void Wn(string value)
    {
      this.dnv.OC(value);
    }

    public void WG(string value)
    {
      this.dnv.RO(value);
    }

    public void Ws(string value)
    {
      this.dnv.OZ(value);
    }

    /// <summary>
    /// Codes 0 to 3 map to auto, always, never and tunnel. Unlike Wl, any other value makes no
    /// call, so an earlier setting stays.
    /// </summary>
    public void Wo(int proxySsl)
    {
      bool flag = 0 == proxySsl;
      if (flag)
      {
        this.dnv.RE("auto");
        return;
      }
      flag = 1 == proxySsl;
      if (flag)
      {
        this.dnv.RE("always");
        return;
      }
      flag = 2 == proxySsl;
      if (flag)
      {
        this.dnv.RE("never");
        return;
      }
      flag = 3 == proxySsl;
      if (flag)
      {
        this.dnv.RE("tunnel");
        return;
      }
    }

    public void WC(bool value)
    {
      // The flag is passed to dnv as the lowercase text "true" or "false".
      this.dnv.Oh(value ? "true" : "false");
    }

    /// <summary>
    /// Any exception from jB is rethrown after conversion through yw.P.
    /// </summary>
    public string jW(string name)
    {
      try
      {
        return this.jB(name);
      }
      catch (Exception ex)
      {
        throw yw.P(ex);
      }
    }

    private readonly string sslServerCert;

    private readonly EvdeFen.Sql.ILogger logger;

    private readonly ynO connectInfo;

    private readonly jjh<string> settingsList;

    /// <summary>
    /// SplitPath rewrites both path and container on every operation.
    /// </summary>
    private string path;

    private string fileName;

    private yFC connection;

    private string container;
  }
}
