using System.IO;

namespace rxo240o {
	/// <summary>
	/// The settings of a remote workbook source: V() its URI, X(name, value) sets one more setting,
	/// t(output) names the stream a download goes to.
	/// </summary>
	internal partial class RemoteSourceSettings {
		private readonly OperationRecord settings;

		private IDownloadTarget output;

		public RemoteSourceSettings(OperationContext operationContext, OperationRecord remoteSettings) {
			settings = remoteSettings;
		}

		public string V() {
			return settings.vR("URI");
		}

		public void X(string name, string value) {
			settings.fU(name, value);
		}

		public void t(IDownloadTarget stream) {
			output = stream;
		}

	}

	/// <summary>
	/// Remote source helpers: d(context, settings, connection) puts the connection's URI into the
	/// remote settings.
	/// </summary>
	internal static partial class RemoteSourceHelpers {
		public static void d(OperationContext context, OperationRecord settings, DataConnectionBase connection) {
			string uri = connection.GetConnectionProperty("URI");
			if (PY.FM(uri)) {
				uri = connection.GetConnectionProperty("ExcelFile");
			}
			settings.fU("URI", uri);
		}
	}

	/// <summary>
	/// The clients of the remote storages: w() the one factory, a(remote) the client for a remote
	/// source. The part's cloud clients (BlobStorageClient, FileShareStorageClient, DataLakeStorageClient) build, but their transport classes are not held
	/// by any part (added/rxo240o/Internals.cs reaches no network), so every remote source is refused
	/// with an error.
	/// </summary>
	internal sealed class RemoteStorageClients {
		private static readonly RemoteStorageClients instance = new RemoteStorageClients();

		public static RemoteStorageClients w() {
			return instance;
		}

		public IRemoteStorageClient a(RemoteSourceSettings remote) {
			throw new hU("RemoteFile", PY.GO("No client for the storage of [{0}] is available in this provider.", remote.V()));
		}
	}

	/// <summary>
	/// A remote storage client: gW(folder) lists a folder, gv(file) downloads a file to the remote
	/// source's output stream, Nx() closes the client.
	/// </summary>
	internal partial interface IRemoteStorageClient {
		StorageEntries gW(StorageEntry folder);
		void gv(StorageEntry file);
		void Nx();
	}

	/// <summary>
	/// An entry of a storage: y() whether it is a file, k() its name, t() its path, u() its storage.
	/// </summary>
	internal partial class StorageEntry {
		private readonly StorageLocation storage;

		private readonly string path;

		private readonly string name;

		private readonly bool file;

		public StorageEntry(StorageLocation storageType, string entryPath) : this(storageType, entryPath, false) {
		}

		public StorageEntry(StorageLocation storageType, string entryPath, bool isFile) {
			storage = storageType;
			path = entryPath;
			name = PY.FM(entryPath) ? entryPath : entryPath.TrimEnd('/', '\\').Substring(entryPath.TrimEnd('/', '\\').LastIndexOfAny(new char[] { '/', '\\' }) + 1);
			file = isFile;
		}

		public bool y() {
			return file;
		}

		public string k() {
			return name;
		}

		public string t() {
			return path;
		}

		public StorageLocation u() {
			return storage;
		}
	}

	/// <summary>
	/// The entries of a storage folder (E() walks them).
	/// </summary>
	internal partial class StorageEntries : MJO<StorageEntry> {
	}

	/// <summary>
	/// A stream that a download is written to; Nx() closes it.
	/// </summary>
	internal interface IDownloadTarget {
		void Nx();
	}

	/// <summary>
	/// A download target file (created, or appended to with append).
	/// </summary>
	internal class DownloadTargetFile : IDownloadTarget {
		private readonly FileStream stream;

		public DownloadTargetFile(string path, bool append) {
			stream = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
		}

		public void Nx() {
			stream.Dispose();
		}
	}

	/// <summary>
	/// File system names: z() the directory separator.
	/// </summary>
	internal static class FileSystemNames {
		public static string z() {
			return Path.DirectorySeparatorChar.ToString();
		}
	}
}
