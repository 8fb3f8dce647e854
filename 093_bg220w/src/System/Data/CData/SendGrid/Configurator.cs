/*
 * Provides the event argument types that the data adapter creates for row updates, and a license
 * context that finds, loads and caches license keys. On the first GetSavedLicenseKey call, while
 * the cache is null, it builds a URI for the license file from the app domain setup. If that
 * fails, it looks for a "<assembly file name>.licenses" manifest resource in the entry assembly
 * or, when there is none, in the first loaded non-dynamic assembly that has one. LoadLicenses
 * deserializes the stream through LicenseBinder and stores the key table only when the stream's
 * name tag matches. Later lookups go by the type's assembly-qualified name.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.Net;

namespace System.Data.CData.SendGrid {
  /// <summary>
  /// Passed unchanged to the base class; SendGridDataAdapter.CreateRowUpdatingEvent returns it.
  /// </summary>
  internal sealed class TemplateRowUpdatingEventArgs : System.Data.Common.RowUpdatingEventArgs {
    public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, System.Data.Common.DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) { }
  }

  /// <summary>
  /// Passed unchanged to the base class; SendGridDataAdapter.CreateRowUpdatedEvent returns it.
  /// </summary>
  internal sealed class TemplateRowUpdatedEventArgs : System.Data.Common.RowUpdatedEventArgs {
    public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, System.Data.Common.DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) { }
  }
}
namespace ProviderCore {
  sealed class ProviderLicenseContext : LicenseContext {
    /// <summary>
    /// Maps assembly-qualified type names to license key strings. It is null until the first
    /// lookup, which either fills it or stores an empty table.
    /// </summary>
    internal Hashtable savedLicenseKeys;

    public override string GetSavedLicenseKey(Type type, System.Reflection.Assembly resourceAssembly) {
      Uri licPath = null;
      // Searches only while the cache is null. A non-null resourceAssembly skips every source, so
      // an empty table is cached.
      if (savedLicenseKeys == null) {
        if (resourceAssembly == (Assembly)null) {
          string licenseLocation = System.AppDomain.CurrentDomain.SetupInformation.LicenseFile;
          System.Security.Permissions.FileIOPermission fiop = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted);
          // Read access is asserted only while ApplicationBase is read, and the finally block
          // reverts it.
          fiop.Assert();
          string baseUriString;
          try {
            baseUriString = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
          }
          finally {
            System.Security.CodeAccessPermission.RevertAssert();
          }
          if (licenseLocation != null && baseUriString != null) {
            Uri appBaseUri = new Uri(baseUriString);
            licPath = new Uri(appBaseUri, licenseLocation);
          }
          if (licPath == (Uri)null && resourceAssembly == (Assembly)null) {
            resourceAssembly = System.Reflection.Assembly.GetEntryAssembly();

            Stream stream = null;
            // Without an entry assembly, every loaded assembly except AssemblyBuilder instances is
            // tried in order, and the first stream found is loaded.
            if (resourceAssembly == (Assembly)null) {
              Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
              foreach (Assembly a in assemblies) {
                if (a is System.Reflection.Emit.AssemblyBuilder) {
                  continue;
                }
                // Example: a code base ending in "Foo.dll" gives the resource "Foo.dll.licenses"
                // and the expected tag "FOO.DLL".
                String assemFile = (new Uri(a.EscapedCodeBase, true)).LocalPath;
                assemFile = (new FileInfo(assemFile)).Name;
                stream = a.GetManifestResourceStream(assemFile + ".licenses");
                if (stream == null) {
                  stream = FindManifestResource(a, assemFile + ".licenses");
                }
                if (stream != null) {
                  this.LoadLicenses(stream, assemFile.ToUpper(CultureInfo.InvariantCulture), this);
                  break;
                }
              }
            } else {
              String assemFile = (new Uri(resourceAssembly.EscapedCodeBase, true)).LocalPath;
              assemFile = (new FileInfo(assemFile)).Name;
              string resource = assemFile + ".licenses";

              stream = resourceAssembly.GetManifestResourceStream(resource);
              // When the exact resource name is missing, a case-insensitive invariant-culture
              // match is tried.
              if (stream == null) {
                string match = null;
                CompareInfo ci = CultureInfo.InvariantCulture.CompareInfo;

                foreach (string a in resourceAssembly.GetManifestResourceNames()) {
                  if (ci.Compare(a, resource, CompareOptions.IgnoreCase) == 0) {
                    match = a;
                    break;
                  }
                }

                if (match != null) {
                  stream = resourceAssembly.GetManifestResourceStream(match);
                }
              }

              if (stream != null) {
                this.LoadLicenses(stream, assemFile.ToUpper(CultureInfo.InvariantCulture), this);
              }
            }
          }
        }
        if (licPath != (Uri)null && savedLicenseKeys == null) {
          Stream licenses = OpenLicenseStream(licPath);
          if (licenses != null) {
            string[] segments = licPath.Segments;
            string path = segments[segments.Length - 1];
            // Example: segment "app.lic" becomes "app", and the expected tag is "APP". A segment
            // without a dot makes LastIndexOf return -1, and Substring then throws.
            string findName = path.Substring(0, path.LastIndexOf("."));

            this.LoadLicenses(licenses, findName.ToUpper(CultureInfo.InvariantCulture), this);
          }
        }
        // Caching an empty table stops later calls from searching again, and every type then gets
        // null.
        if (savedLicenseKeys == null) {
          savedLicenseKeys = new Hashtable();
        }
      }

      // A type with no entry gets null from the Hashtable indexer.
      string token = (string)savedLicenseKeys[type.AssemblyQualifiedName];

      return token;
    }

    /// <summary>
    /// If no resource name matches case-insensitively, the original name is looked up, and the call
    /// returns null when that resource is absent.
    /// </summary>
    private Stream FindManifestResource(System.Reflection.Assembly a, string assemFile) {
      CompareInfo ci = CultureInfo.InvariantCulture.CompareInfo;

      foreach (string b in a.GetManifestResourceNames()) {
        if (ci.Compare(b, assemFile, CompareOptions.IgnoreCase) == 0) {
          assemFile = b;
          break;
        }
      }

      Stream s = a.GetManifestResourceStream(assemFile);
      return s;
    }
    /// <summary>
    /// header changes only when the payload is an object[] whose first element equals type exactly,
    /// case-sensitively. Element 1 is then cast to Hashtable.
    /// </summary>
    internal void LoadLicenses(Stream uri, string type, ProviderLicenseContext header) {
      IFormatter formatter = new BinaryFormatter();
      formatter.Binder = new LicenseBinder();
      // During Deserialize, PermitOnly narrows the stack to the serialization formatter permission
      // and Assert grants it. Both are reverted in finally, even when Deserialize throws.
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).Assert();
      object next;

      try {
        next = formatter.Deserialize(uri);
      }
      finally {
        System.Security.CodeAccessPermission.RevertAssert();
        System.Security.CodeAccessPermission.RevertPermitOnly();
      }

      if (next is object[]) {
        object[] nextPack = (object[])next;
        if ((nextPack[0] is string) && type != null && type.Equals((string)nextPack[0])) {
          header.savedLicenseKeys = (Hashtable)nextPack[1];
        }
      }
    }
    /// <summary>
    /// WebClient opens both file and web URIs. Any exception is swallowed, and null is returned.
    /// </summary>
    private static Stream OpenLicenseStream(Uri licPath) {
      Stream uri = null;
      System.Security.PermissionSet perms = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
      perms.Assert();
      try {
        try {
          uri = new System.Net.WebClient().OpenRead(licPath.ToString());
        }
        catch (System.Exception) {
        }
      }
      finally {
        System.Security.CodeAccessPermission.RevertAssert();
      }
      return uri;
    }

    /// <summary>
    /// Deserialization can resolve only Hashtable, object[] and string. Any other type name throws
    /// SerializationException, which comes out of LoadLicenses.
    /// </summary>
    private sealed class LicenseBinder : SerializationBinder {
      public override Type BindToType(string assemblyName, string typeName) {
        if (typeName == typeof(Hashtable).FullName) {
          return typeof(Hashtable);
        }
        if (typeName == typeof(object[]).FullName) {
          return typeof(object[]);
        }
        if (typeName == typeof(string).FullName) {
          return typeof(string);
        }
        throw new SerializationException(typeName);
      }
    }
  }
}
