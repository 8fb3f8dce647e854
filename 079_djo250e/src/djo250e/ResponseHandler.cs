using System;
using System.IO;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


using EvdeFen.Sql;
using EvdeFen.Sql.Storage;

namespace djo250e
{
  internal class ResponseHandler : yFD, yV
  {
    public ResponseHandler(ynO config)
    {
      this.config = config;
      this.verbosity = TextUtil.aS(config.H("Verbosity"), 0);
      this.outputStream = config.vt();
      this.encoding = config.S();
      this.forceEncoding = config.x();
      this.settingsList = yVr.M(config);
      this.authScheme = this.ParseAuthScheme(config.H("AuthScheme"));
      try
      {
        this.sslServerCert = TextUtil.aT(config.H("SSLServerCert"), config.H("SSLCert"));
      }
      catch (LO w)
      {
        this.sslServerCert = "";
      }
      this.textWriter = config.vv();
      this.binaryWriter = config.vh();
      this.logger = config.vp();
      this.abortCheck = config.vr();
    }

    public virtual void P()
    {
      this.Abort(false);
    }

    public virtual void B()
    {
      this.Abort(true);
    }

    private void Abort(bool abortTimeout)
    {
      if (this.dqx || this.outputStream != null)
      {
        return;
      }
      this.dqx = true;
      try
      {
        if (this.decoder != null)
        {
          this.decoder.i(abortTimeout);
        }
      }
      catch (Exception exception) { }
      try
      {
        if (this.textWriter != null)
        {
          this.textWriter.b();
        }
      }
      catch (Exception exception2) { }
      try
      {
        if (this.binaryWriter != null)
        {
          this.binaryWriter.i();
        }
      }
      catch (Exception exception3) { }
    }

    public override void IW(int type, string name, string value)
    {
      this.w();
    }

    public override void n(int type, string name, string value, long threadId, int count, byte[] bytes, bool[] flags)
    {
      this.B(type, threadId, count, bytes, 0, bytes.Length);
    }

    public virtual void B(int type, long threadId, int count, byte[] bytes, int offset, int length)
    {
      if (!this.acceptData)
      {
        return;
      }
      if (this.dqx)
      {
        return;
      }
      if (this.abortCheck != null && this.abortCheck.t())
      {
        this.abortHandler.ro();
        return;
      }
      if (type == 1)
      {
        StorageSource qp = this.config.O();
        if (qp.J())
        {
          this.LogBuffer(bytes, offset, length);
        }
        if (this.dqy != null)
        {
          return;
        }
        if (this.outputStream != null)
        {
          this.currentBytes = threadId;
          this.S(bytes, offset, length);
          return;
        }
        if (this.textWriter != null || this.binaryWriter != null)
        {
          this.currentBytes = threadId;
          if (!this.useQueue)
          {
            this.x(bytes, offset, length);
            return;
          }
          this.WriteQueued(bytes, offset, length);
        }
      }
    }

    public override void Im(int type, string name, string value)
    {
      this.w();
      bool x = this.acceptData;
      if (x)
      {
        bool xx = this.checkOnEnd;
        if (xx)
        {
          bool xxx = type == 1;
          if (xxx)
          {
            this.P();
          }
        }
      }
    }

    public override void r(string _b, int _m, string _p)
    {
      if (_m == 401)
      {
        this.authAttempts += 1;
        if (this.authScheme == (ResponseHandler.IX.Digest))
        {
          this.acceptData = (this.authAttempts > 1);
          return;
        }
        if (this.authScheme == (ResponseHandler.IX.NTLM) || this.authScheme == (ResponseHandler.IX.Negotiate))
        {
          this.acceptData = (this.authAttempts > 2);
          return;
        }
        this.acceptData = true;
        return;
      }
      LO exception = ynI.P(_m, _p, this.errorBuilder, this.config.vY());
      this.errorBuilder = null;
      if (exception != null)
      {
        this.dqy = exception;
      }
      this.acceptData = true;
    }

    public override void lT(string _b, string _c)
    {
      try
      {
        if (TextUtil.au(_b, "Content-Type") && !this.forceEncoding)
        {
          this.contentType = _c;
          int num = _c.IndexOf("charset=");
          if (num >= 0)
          {
            num += 8;
            int num2 = _c.IndexOf(';', num);
            int num3 = _c.IndexOf(' ', num);
            string encoding;
            if (num2 > 0 && (num3 < 0 || num2 < num3))
            {
              encoding = QzS.v(_c, num, num2);
            }
            else if (num3 > 0)
            {
              encoding = QzS.v(_c, num, num3);
            }
            else
            {
              encoding = QzS.i(_c, num).Trim();
            }
            this.decoder = new wC(encoding, this);
          }
        }
      }
      catch (Exception unused)
      {
        this.decoder = null;
      }
    }

    public override void W(byte[] _L, string _b, string _c, string _y, bool[] _p)
    {
      bool accepted = _p[0];
      if (!accepted)
      {
        try
        {
          _p[0] = yh.P(this.sslServerCert, this.logger, _y, _L, false);
        }
        catch (LO ex)
        {
          return;
        }
      }
    }

    public override void os(int type, string name)
    {
      yVr.L(this.logger, type, name);
    }

    public override void K(int type, string name, string value)
    {
      yVr.o(this.config, this.settingsList, this.logger, type, name, value);
    }

    public void lA(char[] buffer, int offset, int length)
    {
      if (!this.acceptData || this.dqx)
      {
        return;
      }
      this.textWriter.lE(buffer, offset, length);
      this.q(buffer);
    }

    public void q(char[] bytes)
    {
      if (this.responseBuffer.q() >= 1024)
      {
        return;
      }
      try
      {
        byte[] bytes2 = TextUtil.rv(new string(bytes));
        this.responseBuffer.d(bytes2, 0, bytes2.Length);
      }
      catch (LO ex)
      {
      }
    }

    public override void XZ(byte[] bytes)
    {
      this.x(bytes, 0, bytes.Length);
    }

    public void x(byte[] bytes, int offset, int length)
    {
      if (this.binaryWriter != null)
      {
        try
        {
          this.binaryWriter.K(bytes, offset, length);
        }
        catch (Exception ex)
        {
          this.d(ex);
        }
      }
      if (this.textWriter != null)
      {
        this.DecodeBytes(bytes, offset, length);
      }
    }

    public void S(byte[] bytes, int offset, int length)
    {
      try
      {
        if (this.outputStream != null)
        {
          this.outputStream.Ir(bytes, offset, length);
        }
      }
      catch (IOException ex)
      {
        this.dqy = ex;
      }
    }

    private void LogBuffer(byte[] bytes, int offset, int length)
    {
      if (this.loggedBytes >= 2097152)
      {
        return;
      }
      if ((this.logger != null) && (this.verbosity >= 3))
      {
        this.logger.Log(3, xz.Qx, "Current buffer data:");
        this.logger.Log(3, xz.Qx, bytes, offset, length);
        this.loggedBytes += bytes.Length;
      }
    }

    private void WriteQueued(byte[] bytes, int offset, int length)
    {
      if (this.queue == null)
      {
        this.queue = new xQD(this);
        this.queue.EWs(2);
      }
      this.queue.P(bytes, offset, length);
      this.queue.v();
    }

    private void DecodeBytes(byte[] bytes, int offset, int length)
    {
      int len = length;
      if (this.decoder == null)
      {
        int[] arr = this.CreateDecoder(bytes, offset, len);
        offset = arr[0];
        len = arr[1];
      }
      try
      {
        this.decoder.y(bytes, offset, len);
      }
      catch (Exception ex)
      {
        this.d(ex);
      }
    }

    private int[] CreateDecoder(byte[] bytes, int offset, int length)
    {
      if (this.forceEncoding)
      {
        this.decoder = new wC(this.encoding, this);
      }
      else
      {
        bool[] array = new bool[1];
        int[] array2 = new int[1];
        string b = this.B(bytes, this.encoding, array, array2);
        if (array[0])
        {
          length -= array2[0];
          offset = array2[0];
        }
        this.decoder = new wC(b, this);
      }

      return new int[]
      {
        offset,
        length
      };
    }

    protected internal virtual string B(byte[] bytes, string encodingName, bool[] hasBOM, int[] byteOrderMark)
    {
      string b = TextUtil.HG(bytes, hasBOM, byteOrderMark);
      string result;
      if (hasBOM[0])
      {
        result = b;
      }
      else
      {
        result = encodingName;
      }
      return result;
    }

    public long t()
    {
      return this.currentBytes;
    }

    public string u()
    {
      return this.contentType;
    }

    public TS S()
    {
      return this.responseBuffer;
    }

    public yVx H()
    {
      return this.outputStream;
    }

    public void R(yVx value)
    {
      this.outputStream = value;
    }

    public void M(IFileStore value)
    {
      this.abortHandler = value;
    }

    public void F(bool value)
    {
      this.useQueue = value;
    }

    public void L(bool value)
    {
      this.checkOnEnd = value;
    }

    public void d(Exception value)
    {
      bool x = this.dqy == null;
      if (x)
      {
        this.dqy = value;
      }
    }

    public long w()
    {
      this.totalBytes += this.currentBytes;
      this.currentBytes = 0L;
      return this.totalBytes;
    }

    public void S(EvdeFen.Sql.ErrorRecord.Builder value)
    {
      this.errorBuilder = value;
    }

    public bool i()
    {
      return (this.textWriter != null || this.binaryWriter != null) && this.outputStream == null;
    }

    private ResponseHandler.IX ParseAuthScheme(string _B)
    {
      if (!TextUtil.jY(_B))
      {
        if (TextUtil.au(_B, "None"))
        {
          return ResponseHandler.IX.None;
        }
        if (TextUtil.au(_B, "Basic"))
        {
          return ResponseHandler.IX.Basic;
        }
        if (TextUtil.au(_B, "Digest"))
        {
          return ResponseHandler.IX.Digest;
        }
        if (TextUtil.au(_B, "NTLM"))
        {
          return ResponseHandler.IX.NTLM;
        }
        if (TextUtil.au(_B, "Negotiate"))
        {
          return ResponseHandler.IX.Negotiate;
        }
      }
      return ResponseHandler.IX.Unknown;
    }

    private xQD queue;

    private readonly ITextSink textWriter;

    private EvdeFen.Sql.ErrorRecord.Builder errorBuilder;

    private readonly ResponseHandler.IX authScheme;

    private enum IX
    {
      None,
      Basic,
      Digest,
      NTLM,
      Negotiate,
      Unknown
    }

    private readonly xD binaryWriter;

    private yVx outputStream;

    private readonly xyh abortCheck;

    private bool useQueue;

    private IFileStore abortHandler;

    private readonly EvdeFen.Sql.ILogger logger;

    private readonly int verbosity;

    private readonly string encoding;

    private readonly bool forceEncoding;

    private string sslServerCert;

    private readonly jjh<string> settingsList;

    private wC decoder;

    private string contentType;

    private long currentBytes;

    private readonly ynO config;
    protected internal bool dqx;

    private int loggedBytes = 0;

    public System.Exception dqy;

    private bool acceptData = true;

    private int authAttempts = 0;

    private long totalBytes = 0L;

    private readonly TS responseBuffer = new TS();

    private bool checkOnEnd = true;
  }
}
