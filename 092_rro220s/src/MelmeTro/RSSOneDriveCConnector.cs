/*
 * Finds connector types in loaded assemblies by reflection, serves them by service numbers 1 to 5,
 * and provides a stream location for HTTP URIs. RSSOneDriveCMachine.EnssureConnectorFinder creates
 * one RSSOneDriveCConnector per assembly and scans that assembly's exported concrete types. Each
 * type that implements one of five interfaces is recorded twice: in a per-service TypeIndex on the
 * machine, and in the connector's service list. Lookups then go either through the machine's
 * shared indexes, which return the first match, or through the connector's own cached reflection
 * lookup. RSSHttpLocation either returns an HTTP GET response for reading or wraps a POST request
 * stream for writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Configuration;
using System.IO;
using System.Net;
using System.Linq;

namespace MelmeTro
{
  /// <summary>
  /// Holds the services registered for one assembly and answers type lookups against that assembly;
  /// instances are created and filled by RSSOneDriveCMachine.EnssureConnectorFinder.
  /// </summary>
  internal sealed class RSSOneDriveCConnector : RSSAssemblyConnector, RSSConnectorFinder
  {
    public IList<RSSServiceInfo> Services
    {
      get
      {
        return m_services;
      }
    }
    /// <summary>
    /// Entries are appended in registration order with no duplicate check, so a type implementing
    /// several interfaces appears once per matching service number.
    /// </summary>
    IList<RSSServiceInfo> m_services = new List<RSSServiceInfo>();

    /// <summary>
    /// Cache for GetTypeInfo, keyed by the service number followed by the type name; failed lookups
    /// are stored as null values so they are not retried.
    /// </summary>
    Hashtable m_connectorinfos = new Hashtable();

    private Assembly m_assembly;
    public RSSOneDriveCConnector(Assembly assembly)
    {
      this.m_assembly = assembly;
    }
    /// <summary>
    /// Rebuilds the description from the assembly's attributes on every call; throws RSSException
    /// when the connector was built with a null assembly.
    /// </summary>
    public RSSConnectorDescription ConnectorDescription()
    {
      if (m_assembly != null)
        return GetConnectorDescription(m_assembly);
      else
        throw new RSSException("mirorel:internal_error", "The MelmeTro type finder failed to locate the connector.");
    }
    public void RegisterService(Type type, int service)
    {
      RSSServiceInfo si = new RSSServiceInfo();

      si.Key = RSSUtils.GetServiceKey(type.FullName, service);
      si.Name = type.FullName;
      si.AssemblyQualifiedName = type.AssemblyQualifiedName;
      si.Service = service;
      si.Type = type;
      m_services.Add(si);
    }
    /// <summary>
    /// Deferred: the filter runs only when the result is enumerated, over the service list as it
    /// stands at that moment.
    /// </summary>
    public IEnumerable<RSSServiceInfo> GetServices(int service)
    {
      foreach (RSSServiceInfo si in Services)
      {
        if (si.Service == service)
          yield return si;
      }
    }
    public RSSConnectorFinder GetProvider(string name)
    {
      RSSConnectorFinder provider = null;

      return provider;
    }

    /// <summary>
    /// Resolves the name with the assembly's own GetType, then checks that the type implements the
    /// interface for the requested service, matched by full interface name. For example, service 3
    /// with name "A.B" uses the cache key "3A.B".
    /// </summary>
    public RSSTypeInfo GetTypeInfo(string name, int service)
    {
      string key = service + name;
      // ContainsKey is used instead of a null check so that cached null results also count as
      // hits.
      if (m_connectorinfos.ContainsKey(key))
      {
        return m_connectorinfos[key] as RSSTypeInfo;
      }
      RSSTypeInfo ci = null;

      if (m_assembly != null)
      {
        // Assembly.GetType returns null for an unknown name instead of throwing, so a missing type
        // ends in a cached null.
        Type type = m_assembly.GetType(name);

        // Only services 1 to 5 are checked here; any other number always yields a null result,
        // which is then cached.
        if (type != null &&
          ((service == 1 && type.GetInterface(typeof(RSSStreamable).FullName) != null) ||
          (service == 2 && type.GetInterface(typeof(RSSCommandable).FullName) != null) ||
          (service == 3 && type.GetInterface(typeof(RSSConfigurable).FullName) != null) ||
          (service == 4 && type.GetInterface(typeof(RSSControllable).FullName) != null) ||
          (service == 5 && type.GetInterface(typeof(RSSMonitorable).FullName) != null)))
        {
          ci = new RSSTypeInfo();
          ci.Type = type;
        }
      }
      m_connectorinfos[key] = ci;
      return ci;
    }

    /// <summary>
    /// Attributes are identified by their ToString result, which for these attribute classes is the
    /// full type name. The connector attribute's properties are read by reflection, so that
    /// attribute type is never referenced directly.
    /// </summary>
    private RSSConnectorDescription GetConnectorDescription(Assembly assembly)
    {
      object[] attributes = assembly.GetCustomAttributes(true);
      RSSConnectorDescription cd = new RSSConnectorDescription();

      cd.Version = assembly.GetName().Version.ToString();
      for (int i = 0; i < attributes.Length; i++)
      {
        Object attribute = (Object)attributes[i];
        if (attribute.ToString().Equals("System.Reflection.AssemblyCompanyAttribute"))
          cd.Company = ((AssemblyCompanyAttribute)attribute).Company;
        else if (attribute.ToString().Equals("System.Reflection.AssemblyConfigurationAttribute"))
          cd.Configuration = ((AssemblyConfigurationAttribute)attribute).Configuration;
        else if (attribute.ToString().Equals("System.Reflection.AssemblyTitleAttribute"))
          cd.Title = ((AssemblyTitleAttribute)attribute).Title;
        else if (attribute.ToString().Equals("System.Reflection.AssemblyDescriptionAttribute"))
          cd.Description = ((AssemblyDescriptionAttribute)attribute).Description;
        else if (attribute.ToString().Equals("System.Reflection.AssemblyProductAttribute"))
          cd.ProductName = ((AssemblyProductAttribute)attribute).Product;
        else if (attribute.ToString().Equals("System.Reflection.AssemblyCopyrightAttribute"))
          cd.Copyright = ((AssemblyCopyrightAttribute)attribute).Copyright;
        else if (attribute.ToString().Equals("MelmeTro.ConnectorAttribute"))
        {
          // If a property is missing, its value stays "" and the field is set to ""; if the
          // property exists but returns null, the field keeps its default. A property of a
          // non-string type makes the cast throw InvalidCastException.
          PropertyInfo piStringValue = attribute.GetType().GetProperty("Keywords");
          string val = "";
          if (piStringValue != null)
          {
            val = (string)piStringValue.GetValue(attribute, null);
          }
          if (val != null)
          {
            cd.Keywords = val;
          }
          piStringValue = attribute.GetType().GetProperty("URL");
          string val2 = "";
          if (piStringValue != null)
          {
            val2 = (string)piStringValue.GetValue(attribute, null);
          }
          if (val2 != null)
          {
            cd.Url = val2;
          }
          piStringValue = attribute.GetType().GetProperty("Platforms");
          string val3 = "";
          if (piStringValue != null)
          {
            val3 = (string)piStringValue.GetValue(attribute, null);
          }
          if (val3 != null)
          {
            cd.Platforms = val3;
          }
        }
      }

      // Assembly.Location can throw, for instance for dynamic assemblies; in that case both fields
      // fall back to the assembly's simple name.
      try
      {
        cd.FileName = assembly.Location;
        // File keeps only the lowercased file name, while FileName keeps the full path.
        cd.File = System.IO.Path.GetFileName(assembly.Location).ToLower();
      }
      catch (Exception)
      {
        cd.FileName = assembly.GetName().Name;
        cd.File = assembly.GetName().Name;
      }
      return cd;
    }
  }

  /// <summary>
  /// Keeps one connector finder per assembly, plus five type indexes, one per service number,
  /// shared by all scanned assemblies.
  /// </summary>
  internal sealed class RSSOneDriveCMachine
  {
    /// <summary>
    /// Keys are lowercased assembly full names, so names that differ only in case share one finder.
    /// </summary>
    private Hashtable m_assemblyConnectorFinders = new Hashtable();
    /// <summary>
    /// Guards only the finder table; each TypeIndex is locked through its own SyncRoot.
    /// </summary>
    private object m_lock = new object();

    /// <summary>
    /// The number passed to each index is used when building that index's service keys.
    /// </summary>
    TypeIndex m_type_index1 = new TypeIndex(1);
    TypeIndex m_type_index2 = new TypeIndex(2);
    TypeIndex m_type_index3 = new TypeIndex(3);
    TypeIndex m_type_index4 = new TypeIndex(4);
    TypeIndex m_type_index5 = new TypeIndex(5);
    RSSConnectorAssembly m_connector_asm = null;

    public RSSOneDriveCMachine(RSSConnectorAssembly asm)
    {
      this.m_connector_asm = asm;
    }

    /// <summary>
    /// Returns the existing finder for the assembly, or creates one and scans the assembly; each
    /// assembly name is scanned only once.
    /// </summary>
    public RSSOneDriveCConnector EnssureConnectorFinder(Assembly asm)
    {
      RSSOneDriveCConnector rssConnectorFinder;
      lock (this.m_lock)
      {
        rssConnectorFinder = (RSSOneDriveCConnector)this.m_assemblyConnectorFinders[asm.FullName.ToLowerInvariant()];
        if (rssConnectorFinder != null)
          return rssConnectorFinder;

        rssConnectorFinder = new RSSOneDriveCConnector(asm);
        // The finder is published before its types are scanned, but the scan stays inside the
        // lock, so a concurrent caller waits until its service list is filled.
        this.m_assemblyConnectorFinders[asm.FullName.ToLowerInvariant()] = rssConnectorFinder;
      Type type1 = typeof(RSSStreamable);
      Type type2 = typeof(RSSCommandable);
      Type type3 = typeof(RSSConfigurable);
      Type type4 = typeof(RSSControllable);
      Type type5 = typeof(RSSMonitorable);
      Type[] types = new Type[0];
      try
      {
        // Only public types are returned. On a partial load failure, ex.Types holds null entries
        // for the types that failed, which is why the loop skips nulls.
        types = asm.GetExportedTypes();
      }
      catch (ReflectionTypeLoadException ex)
      {
        types = ex.Types;
      }
      foreach (Type type6 in types)
      {
        // Abstract types and interfaces are skipped, so only concrete classes and structs are
        // registered.
        if (!(type6 == null) &&
          !type6.IsAbstract &&
          !type6.IsInterface)
        {
          // The five checks do not exclude each other. For example, a type implementing both
          // RSSStreamable and RSSMonitorable goes into indexes 1 and 5 and gets two service
          // entries.
          if (type1.IsAssignableFrom(type6))
          {
            this.RegisterType(type6, this.m_type_index1);
            rssConnectorFinder.RegisterService(type6, 1);
          }
          if (type2.IsAssignableFrom(type6))
          {
            this.RegisterType(type6, this.m_type_index2);
            rssConnectorFinder.RegisterService(type6, 2);
          }
          if (type3.IsAssignableFrom(type6))
          {
            this.RegisterType(type6, this.m_type_index3);
            rssConnectorFinder.RegisterService(type6, 3);
          }
          if (type4.IsAssignableFrom(type6))
          {
            this.RegisterType(type6, this.m_type_index4);
            rssConnectorFinder.RegisterService(type6, 4);
          }
          if (type5.IsAssignableFrom(type6))
          {
            this.RegisterType(type6, this.m_type_index5);
            rssConnectorFinder.RegisterService(type6, 5);
          }
        }
      }
      }
      return rssConnectorFinder;
    }

    /// <summary>
    /// Only reads the table and never scans; it returns null for a null name or for an assembly
    /// never passed to EnssureConnectorFinder.
    /// </summary>
    public RSSOneDriveCConnector GetConnectorFinder(AssemblyName asn)
    {
      if (asn == null)
        return null;
      lock (this.m_lock)
      {
        return (RSSOneDriveCConnector)this.m_assemblyConnectorFinders[asn.FullName.ToLowerInvariant()];
      }
    }

    /// <summary>
    /// Service numbers outside 1 to 5 return null without touching any index.
    /// </summary>
    public RSSTypeInfo GetTypeInfo(string name, int service)
    {
      switch (service)
      {
        case 1:
          return this.FindTypeInfo(name, this.m_type_index1);
        case 2:
          return this.FindTypeInfo(name, this.m_type_index2);
        case 3:
          return this.FindTypeInfo(name, this.m_type_index3);
        case 4:
          return this.FindTypeInfo(name, this.m_type_index4);
        case 5:
          return this.FindTypeInfo(name, this.m_type_index5);
        default:
          return null;
      }
    }

    /// <summary>
    /// The first entry registered under the key wins. Because the indexes are shared across
    /// assemblies, when two assemblies export the same name, the one scanned first is returned.
    /// </summary>
    private RSSTypeInfo FindTypeInfo(string name, TypeIndex index)
    {
      lock (index.SyncRoot)
      {
        IList<RSSTypeInfo> rssTypeInfoList = index.GetTypeInfos(name);
        if (rssTypeInfoList == null || rssTypeInfoList.Count == 0)
          return null;
        return rssTypeInfoList[0];
      }
    }

    /// <summary>
    /// Any exception raised while indexing is discarded, so the scan continues with the next type.
    /// </summary>
    private void RegisterType(Type type, TypeIndex index)
    {
      lock (index.SyncRoot)
      {
        try
        {
          RSSTypeInfo ti = new RSSTypeInfo();
          ti.Type = type;
          index.Index(ti);
        }
        catch { }
      }
    }

    /// <summary>
    /// Maps name keys to lists of type infos; it does no locking of its own, so callers hold
    /// SyncRoot.
    /// </summary>
    private sealed class TypeIndex
    {
      private int m_service;
      public object SyncRoot
      {
        get
        {
          return m_sync;
        }
      }
      private Hashtable m_infos = new Hashtable();
      private object m_sync = new object();

      public TypeIndex(int service)
      {
        m_service = service;
      }

      /// <summary>
      /// Stores a type under its FullName and under a service key built from Namespace + "." +
      /// Name. These differ for nested types: Inner nested in Outer in namespace N gives
      /// "N.Outer+Inner" and "N.Inner".
      /// </summary>
      public void Index(RSSTypeInfo ti)
      {
        if (ti.Type != null)
        {
          Add(ti.Type.FullName, ti);
          Add(RSSUtils.GetServiceKey(ti.Type.Namespace + "." + ti.Type.Name, m_service), ti);
        }
        // Adds two further keys only when the type info reports both a name and a namespace.
        if (ti.Name != null && ti.Namespace != null)
        {
          string fullName = RSSUtils.GetFullName(ti.Namespace, ti.Name);
          Add(fullName, ti);
          Add(RSSUtils.GetServiceKey(fullName, m_service), ti);
        }
      }

      public IList<RSSTypeInfo> GetTypeInfos(string name)
      {
        return Lookup(name);
      }

      /// <summary>
      /// Appends without checking whether the same info is already listed under the key.
      /// </summary>
      private void Add(string key, RSSTypeInfo ti)
      {
        IList<RSSTypeInfo> list = Lookup(key);
        if (list == null)
        {
          list = new List<RSSTypeInfo>();
          m_infos[key] = list;
        }
        list.Add(ti);
      }

      /// <summary>
      /// The Hashtable indexer returns null for a missing key, which Add and FindTypeInfo rely on.
      /// </summary>
      private IList<RSSTypeInfo> Lookup(string key)
      {
        return (IList<RSSTypeInfo>)m_infos[key];
      }
    }
  }


  /// <summary>
  /// Only Open, OpenNew and GetName do any work; every other member throws NotSupportedException.
  /// </summary>
  internal sealed class RSSHttpLocation : RSSLocation
  {
    /// <summary>
    /// The mode is searched only for 'w', 'r' and '+': "r" or "rb" gives a GET response stream, "w"
    /// gives a POST stream, and "rw" or "+" throw. createPath is not used. Requests carry the
    /// process's default credentials.
    /// </summary>
    public Stream Open(string uri, string mode, bool createPath)
    {
      if (mode.IndexOf('w') >= 0 && mode.IndexOf('r') >= 0)
        throw new NotSupportedException("Can't read and write to HTTP files at the same time");
      if (mode.IndexOf('+') >= 0)
        throw new NotSupportedException("Appending to HTTP files not supported at this time");

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
      request.UseDefaultCredentials = true;
      if (mode.IndexOf('w') >= 0)
        return new HttpPostStream(request);

      // GetResponse throws WebException for error status codes, so a failed GET never yields a
      // stream.
      HttpWebResponse response = (HttpWebResponse)request.GetResponse();
      return response.GetResponseStream();
    }
    public void Move(string oldName, string newName)
    {
      throw new NotSupportedException("Move() not supported for HTTP access");
    }
    public void Delete(string name)
    {
      throw new NotSupportedException("Delete() not supported for HTTP access");
    }
    public void CreateDir(string name)
    {
      throw new NotSupportedException("CreateDir() not supported for HTTP access");
    }
    /// <summary>
    /// AbsolutePath excludes the query string and fragment, so only the last path segment is
    /// returned; a relative URI makes the Uri constructor throw.
    /// </summary>
    public string GetName(string uri)
    {
      Uri u = new Uri(uri);
      return System.IO.Path.GetFileName(u.AbsolutePath);
    }
    public long GetLastModified(string uri)
    {
      throw new NotSupportedException("GetLastModified() not supported for HTTP access");
    }
    /// <summary>
    /// Appending 'w' always selects the POST path; a mode that already contains 'r' becomes, for
    /// example, "rw" and throws in Open.
    /// </summary>
    public Stream OpenNew(string uri, string mode, bool createPath)
    {
      return Open(uri, mode + "w", createPath);
    }

    /// <summary>
    /// The request stream is opened in the constructor, but the request is only completed when the
    /// stream is disposed.
    /// </summary>
    private sealed class HttpPostStream : Stream
    {
      private HttpWebRequest m_request;
      private Stream m_stream;

      public HttpPostStream(HttpWebRequest request)
      {
        m_request = request;
        m_request.Method = "POST";
        m_stream = request.GetRequestStream();
      }

      /// <summary>
      /// The request stream must be closed before GetResponse, which finishes the POST and waits
      /// for the reply; the reply is closed unread. Setting m_stream to null makes a repeated
      /// Dispose do nothing.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        if (disposing && m_stream != null)
        {
          m_stream.Dispose();
          m_request.GetResponse().Close();
          m_stream = null;
        }
      }

      public override int EndRead(IAsyncResult asyncResult)
      {
        return m_stream.EndRead(asyncResult);
      }

      public override void EndWrite(IAsyncResult asyncResult)
      {
        m_stream.EndWrite(asyncResult);
      }

      public override void Flush()
      {
        m_stream.Flush();
      }

      public override int Read(byte[] buffer, int offset, int count)
      {
        return m_stream.Read(buffer, offset, count);
      }

      public override int ReadByte()
      {
        return m_stream.ReadByte();
      }

      public override long Seek(long offset, SeekOrigin origin)
      {
        return m_stream.Seek(offset, origin);
      }

      public override void SetLength(long value)
      {
        m_stream.SetLength(value);
      }

      public override void Write(byte[] buffer, int offset, int count)
      {
        m_stream.Write(buffer, offset, count);
      }

      public override void WriteByte(byte value)
      {
        m_stream.WriteByte(value);
      }

      /// <summary>
      /// All members forward to the request stream, so its capability flags decide which reads,
      /// seeks and length calls are valid.
      /// </summary>
      public override bool CanRead
      {
        get
        {
          return m_stream.CanRead;
        }
      }

      public override bool CanSeek
      {
        get
        {
          return m_stream.CanSeek;
        }
      }

      public override bool CanWrite
      {
        get
        {
          return m_stream.CanWrite;
        }
      }

      public override long Length
      {
        get
        {
          return m_stream.Length;
        }
      }

      public override long Position
      {
        get
        {
          return m_stream.Position;
        }
        set
        {
          m_stream.Position = value;
        }
      }
    }
  }
}
