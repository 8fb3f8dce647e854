using System;

using System.Windows.Forms;

using System.Security;


using EvdeFen.Sql;
using EvdeFen.Sql.Storage;

namespace djo250e
{
  internal partial class StorageEntry : ICloneable
  {
    public StorageEntry (StorageSource method, string url) : this (method, url, null, StorageEntry.ContentKind.none, -1, -1, null)
    {
    }

    public StorageEntry (StorageSource method, string url, bool text) : this (method, url, null, (text ? StorageEntry.ContentKind.text : StorageEntry.ContentKind.binary), -1, -1, null)
    {
    }

    public StorageEntry (StorageSource method, string url, string name, bool text) : this (method, url, name, (text ? StorageEntry.ContentKind.text : StorageEntry.ContentKind.binary), -1, -1, null)
    {
    }

    public StorageEntry (StorageSource method, string url, string name, bool text, long maxSize) : this (method, url, name, (text ? StorageEntry.ContentKind.text : StorageEntry.ContentKind.binary), maxSize, -1, null)
    {
    }



    public StorageEntry (StorageSource method, string url, string name, bool text, long maxSize, long range) : this (method, url, name, (text ? StorageEntry.ContentKind.text : StorageEntry.ContentKind.binary), maxSize, range, null)
    {
    }

    private readonly QzL requestHeaders = new QzL();
    public StorageEntry (StorageSource method, string url, string name, StorageEntry.ContentKind type, long maxSize, long range, QzL headers)
    {
      this.method = method;
      this.url = url;
      this.usesLocalSeparator = (this.method == StorageSourceRegistry.o);

      if (TextUtil.jY(name))
      {
        string[] a = TextUtil.O(url, true, this.y(), true);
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
        QzQ keys = TextUtil.ro(headers);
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
      requestHeaders.e(normalize ? TextUtil.jW(key) : key, value);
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
      return (this.contentType == (StorageEntry.ContentKind.text));
    }

    public bool P()
    {
      return (this.contentType == (StorageEntry.ContentKind.binary));
    }

    public void R(StorageEntry.ContentKind value)
    {
      this.contentType = value;
    }

    public void i(string value)
    {
      this.url = value;
    }

    public StorageSource c()
    {
      return this.method;
    }

    public object Clone()
    {
      return this.MemberwiseClone();
    }

    public override bool Equals(object obj)
    {
      return this.N().Equals(((StorageEntry)obj).N()) && this.F().Equals(((StorageEntry)obj).F()) && this.contentType == ((StorageEntry)obj).contentType;
    }

    private readonly StorageSource method;
    private string url;
    private readonly string name;
    private readonly long maxSize;
    private readonly long range;
    private StorageEntry.ContentKind contentType;
    private readonly bool usesLocalSeparator;
  }
}
