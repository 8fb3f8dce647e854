using System;

using System.Windows.Forms;

using System.Security;


using EvdeFen.Sql;
using EvdeFen.Sql.Storage;

namespace djo250e
{
  internal partial class ynD : ICloneable
  {
    public ynD (yEC method, string url) : this (method, url, null, ynD.Ij.none, -1, -1, null)
    {
    }

    public ynD (yEC method, string url, bool text) : this (method, url, null, (text ? ynD.Ij.text : ynD.Ij.binary), -1, -1, null)
    {
    }

    public ynD (yEC method, string url, string name, bool text) : this (method, url, name, (text ? ynD.Ij.text : ynD.Ij.binary), -1, -1, null)
    {
    }

    public ynD (yEC method, string url, string name, bool text, long maxSize) : this (method, url, name, (text ? ynD.Ij.text : ynD.Ij.binary), maxSize, -1, null)
    {
    }



    public ynD (yEC method, string url, string name, bool text, long maxSize, long range) : this (method, url, name, (text ? ynD.Ij.text : ynD.Ij.binary), maxSize, range, null)
    {
    }

    private readonly QzL requestHeaders = new QzL();
    public ynD (yEC method, string url, string name, ynD.Ij type, long maxSize, long range, QzL headers)
    {
      this.method = method;
      this.url = url;
      this.usesLocalSeparator = (this.method == yMC.o);

      if (wI.jY(name))
      {
        string[] a = wI.O(url, true, this.y(), true);
        this.name = ((a.Length == 0) ? "" : a[a.Length - 1]);
      }
      else
      {
        this.name = name;
      }

      this.contentType = type;

      this.maxSize = maxSize;

      this.range = range;

      if (headers != null)
      {
        QzQ keys = wI.ro(headers);
        while (keys.Uh())
        {
          string key = (string)keys.UG();
          string value = (string)headers.x(key);
          y(key, value);
        }
      }
    }

    public string F()
    {
      return name;
    }

    public string N()
    {
      return url;
    }

    public string y()
    {
      return this.usesLocalSeparator ? QME.v() : "/";
    }

    public long v()
    {
      return this.maxSize;
    }

    public long d()
    {
      return this.range;
    }

    public void y (string key, string value)
    {
      this.H(key, value, true);
    }

    public void H (string key, string value, bool normalize)
    {
      requestHeaders.e(normalize ? wI.jW(key) : key, value);
    }

    public string P (string key)
    {
      return (string) (requestHeaders.x (key.ToLower ()));
    }

    public QzL i()
    {
      return requestHeaders;
    }

    public bool B()
    {
      return (this.contentType == (ynD.Ij.text));
    }

    public bool P()
    {
      return (this.contentType == (ynD.Ij.binary));
    }

    public void R(ynD.Ij value)
    {
      this.contentType = value;
    }

    public void i(string value)
    {
      this.url = value;
    }

    public yEC c()
    {
      return this.method;
    }

    public object Clone()
    {
      return this.MemberwiseClone();
    }

    public override bool Equals(object obj)
    {
      return this.N().Equals(((ynD)obj).N()) && this.F().Equals(((ynD)obj).F()) && this.contentType == ((ynD)obj).contentType;
    }

    private readonly yEC method;
    private string url;
    private readonly string name;
    private readonly long maxSize;
    private readonly long range;
    private ynD.Ij contentType;
    private readonly bool usesLocalSeparator;
  }
}
