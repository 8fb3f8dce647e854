/*
 * Looks up saved license keys for component types in a Hashtable that is filled on the first
 * GetSavedLicenseKey call. On that call, and only when no assembly is passed, it first tries the
 * license file named in the AppDomain setup, resolved against the application base. If no license
 * file is set, it reads a ".licenses" manifest resource from the entry assembly, or from the first
 * loaded non-dynamic assembly that has one. LoadLicenseKeys deserializes the data with a binder
 * limited to three types. It keeps the table only when the table's header string equals the
 * expected upper-cased name.
 */
using System;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace SquareConnector {
	internal sealed class EmbeddedLicenseContext : System.ComponentModel.LicenseContext {
		/// <summary>
		/// Maps a type's assembly-qualified name to its key. It is null until the first lookup,
		/// then a table that may be empty.
		/// </summary>
		internal System.Collections.Hashtable LicenseKeys;

		public override string GetSavedLicenseKey(System.Type b, System.Reflection.Assembly c) {
			Uri d = null;

			// The search runs only while the table is null. If the first call passes a non-null
			// assembly, nothing is read and an empty table is cached, so later calls find no keys
			// either.
			if (LicenseKeys == null) {
				if (c == null)
				{
					string licenseFile = System.AppDomain.CurrentDomain.SetupInformation.LicenseFile;
					System.Security.Permissions.FileIOPermission permission = new FileIOPermission(PermissionState.Unrestricted);
					// The unrestricted file IO assert covers only the ApplicationBase read and is
					// reverted in finally.
					permission.Assert();
					string baseDir;
					try {
						baseDir = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
					} finally {
						System.Security.CodeAccessPermission.RevertAssert();
					}
					if (licenseFile != null && baseDir != null) {
						// A relative licenseFile is resolved against the base directory Uri; an
						// absolute one replaces it.
						d = new Uri(new Uri(baseDir), licenseFile);
					}
				}

				if (d == null && c == null) {
					Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
					
					if (entryAssembly == null) {
						Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
						for (int i = 0; i < assemblies.Length; i++)	{
							Assembly assem = assemblies[i];
							// Dynamic assemblies are skipped before EscapedCodeBase is read.
							if (assem is System.Reflection.Emit.AssemblyBuilder)
								continue;

							string fullName = new Uri(assem.EscapedCodeBase, true).LocalPath;
							// The resource name is the code base file name plus ".licenses", e.g.
							// C:\app\Tool.exe gives "Tool.exe.licenses".
							fullName = new System.IO.FileInfo(fullName).Name;
							Stream s = assem.GetManifestResourceStream(fullName + ".licenses");
							if (s == null)
								s = GetManifestStreamIgnoreCase(assem, fullName + ".licenses");

							if (s != null) {
								// "TOOL.EXE" is the header the table must carry. The loop stops at
								// the first assembly with a matching resource, even if its header
								// does not match.
								LoadLicenseKeys(s, fullName.ToUpper(System.Globalization.CultureInfo.InvariantCulture), this);
								break;
							}
						}
					}
					else {
						string fullName = new Uri(entryAssembly.EscapedCodeBase, true).LocalPath;
						fullName = new System.IO.FileInfo(fullName).Name;
						string resName = fullName + ".licenses";
						Stream s = entryAssembly.GetManifestResourceStream(resName);
						// When the exact name fails, the same case-insensitive scan as
						// GetManifestStreamIgnoreCase runs inline.
						if (s == null) {
							string hitResource = null;
							CompareInfo comp = CultureInfo.InvariantCulture.CompareInfo;
							string[] names = entryAssembly.GetManifestResourceNames();
							for (int j = 0; j < names.Length; j++) {
								string strB = names[j];
								if (comp.Compare(strB, resName, System.Globalization.CompareOptions.IgnoreCase) == 0)
								{
									hitResource = strB;
									break;
								}
							}
							if (hitResource != null)
								s = entryAssembly.GetManifestResourceStream(hitResource);
						}
						if (s != null)
							LoadLicenseKeys(s, fullName.ToUpper(System.Globalization.CultureInfo.InvariantCulture), this);
					}
				}

				if (d != null && LicenseKeys == null) {
					Stream s = null;
 					// Any read failure yields null, which leaves the table to be replaced by an
 					// empty one below.
 					s = GetRemoteConfigStream(d);
					if (s != null) {
						string[] segments = d.Segments;
						string fullName = segments[segments.Length - 1];
						// The expected header is the file name minus its last extension, e.g.
						// "app.exe.licenses" gives "APP.EXE".
						string licFullName = fullName.Substring(0, fullName.LastIndexOf("."));
						LoadLicenseKeys(s, licFullName.ToUpper(System.Globalization.CultureInfo.InvariantCulture), this);
					}
				}
				// Caching an empty table marks the search as done, so a missing source is not
				// searched for again.
				if (LicenseKeys == null)
					LicenseKeys = new System.Collections.Hashtable();
			}

			// A type with no entry returns null.
			return (string)LicenseKeys[b.AssemblyQualifiedName];
		}

  
		/// <summary>
		/// If no name matches, the original name is used, so the final call returns null.
		/// </summary>
		private Stream GetManifestStreamIgnoreCase(Assembly asm, string resName) {
			System.Globalization.CompareInfo comp = CultureInfo.InvariantCulture.CompareInfo;
			string[] names = asm.GetManifestResourceNames();
			for (int i = 0; i < names.Length; i++) {
				string strB = names[i];
				if (comp.Compare(strB, resName, System.Globalization.CompareOptions.IgnoreCase) == 0)
				{
					resName = strB;
					break;
				}
			}
			return asm.GetManifestResourceStream(resName);
		}
  
		/// <summary>
		/// Expects an object[] whose element 0 is a header string and element 1 the key table. It
		/// stores the table on lp only when the header equals lpString2 exactly, case included;
		/// otherwise lp is left unchanged.
		/// </summary>
		internal void LoadLicenseKeys(System.IO.Stream b, string lpString2, EmbeddedLicenseContext lp) {
			System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Binder = new LicenseKeysBinder();
			new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter).PermitOnly();
			new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter).Assert();
			object obj;
			try {
				obj = formatter.Deserialize(b);
			} finally {
				System.Security.CodeAccessPermission.RevertAssert();
				System.Security.CodeAccessPermission.RevertPermitOnly();
			}
			// A non-array result or a non-string first element is ignored without error.
			if (obj is object[]) {
				object[] array = (object[])obj;
				if (array[0] is string) {
					string str = (string)array[0];
					if (lpString2 != null && lpString2.Equals(str)) {
						lp.LicenseKeys = (System.Collections.Hashtable)array[1];
					}
				}
			}
		}

		private sealed class LicenseKeysBinder : System.Runtime.Serialization.SerializationBinder {
			/// <summary>
			/// Any type name other than these three throws SerializationException, which propagates
			/// out through LoadLicenseKeys to GetSavedLicenseKey.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName) {
				if (typeName == "System.Object[]" || typeName == "System.String" || typeName == "System.Collections.Hashtable")
					return Type.GetType(typeName);
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in license data: " + typeName);
			}
		}

		/// <summary>
		/// Opens the Uri with WebClient under an asserted unrestricted permission set. Any
		/// exception is swallowed and null is returned.
		/// </summary>
		private static Stream GetRemoteConfigStream(Uri requestUri) {
			Stream stream = null;
			PermissionSet set = new PermissionSet(PermissionState.Unrestricted);
			set.Assert();
			try {
				System.Net.WebClient webClient = new System.Net.WebClient();
				stream = webClient.OpenRead(requestUri.ToString());
			}
			catch (Exception) { }
			finally {
				CodeAccessPermission.RevertAssert();
			}
			return stream;
		}
	}
}
