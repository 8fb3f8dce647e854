using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>Runs an operation's read for its connection.</summary>
	internal sealed class OVw {
		private readonly rg connection;
		private readonly yE target;

		public OVw(rg connection, yE target) {
			this.connection = connection;
			this.target = target;
		}

		public void Yn() { target.Yn(); }
	}

	/// <summary>
	/// A request to a file system: the item's URI (D), the kind of store it names (W: "file", "http", "https",
	/// "abfss"...), its path (C), where the read bytes go (C(parser): decoded rows; G(stream): a copy) and its
	/// options (J).
	/// </summary>
	internal sealed class FileSystemRequest {
		private readonly MIRORELContext context;
		private readonly MIRORELItem item;
		private readonly string uri;
		private ITextParser parser;
		private ByteWriter stream;

		public FileSystemRequest(MIRORELContext context, MIRORELItem item) : this(context, item, item.GetAttr("URI")) {
		}

		public FileSystemRequest(MIRORELContext context, MIRORELItem item, string uri) {
			this.context = context;
			this.item = item;
			this.uri = uri;
		}

		public MIRORELContext Context() { return context; }
		public MIRORELItem Item() { return item; }
		public string D() { return uri; }

		public string W() {
			if(Vn.cm(uri)) return "file";
			int colon = uri.IndexOf("://", StringComparison.Ordinal);
			return colon > 1 ? uri.Substring(0, colon).ToLowerInvariant() : "file";
		}

		public string C() { return W() == "file" ? Vn.y(uri) : uri; }
		public void C(ITextParser value) { parser = value; }
		public ITextParser Parser() { return parser; }
		public void G(ByteWriter value) { stream = value; }
		public ByteWriter Stream() { return stream; }
		public void J(string name, string value) { item.SetAttr(name, value); }
		public string Option(string name) { return item.GetAttr(name); }
	}

	/// <summary>A file or folder of a store: S says whether it is a folder, U gives its name, b its path, m/W its times.</summary>
	internal sealed class FileEntry {
		private readonly string kind;
		private readonly string path;
		private readonly bool folder;
		private readonly DateTime modified;
		private readonly DateTime created;

		public FileEntry(string kind, string path) : this(kind, path, false, DateTime.MinValue, DateTime.MinValue) {
		}

		public FileEntry(string kind, string path, bool folder, DateTime modified, DateTime created) {
			this.kind = kind;
			this.path = path;
			this.folder = folder;
			this.modified = modified;
			this.created = created;
		}

		public string Kind() { return kind; }
		public string b() { return path; }
		public bool S() { return folder; }
		public string U() { return Path.GetFileName(path.TrimEnd('/', '\\')); }
		public DateTime m() { return modified; }
		public DateTime W() { return created; }
	}

	/// <summary>A listing of a store.</summary>
	internal sealed class FileListing<T> : Ogr<T> {
	}

	/// <summary>
	/// A file store a request reaches: qt reads a file (into the request's parser or stream), qn lists a folder,
	/// qr deletes, xg copies, xs moves, xV uploads a stream, eV stops a read, cx releases the store.
	/// </summary>
	internal abstract class FileStore {
		protected readonly FileSystemRequest request;
		protected bool stopped;

		protected FileStore(FileSystemRequest request) { this.request = request; }

		public abstract Stream Open(FileEntry file);
		public abstract FileListing<FileEntry> qn(FileEntry folder);
		public abstract bool qr(FileEntry file);
		public abstract void xg(FileEntry source, FileEntry target);
		public abstract void xV(FileEntry target, Stream source);

		public void xs(FileEntry source, FileEntry target) {
			xg(source, target);
			qr(source);
		}

		/// <summary>Reads the file: its bytes go to the request's stream, else to the taker of its parser's cells.</summary>
		public void qt(FileEntry file) {
			using(Stream input = Open(file)) {
				byte[] buffer = new byte[65536];
				int n;
				while(!stopped && (n = input.Read(buffer, 0, buffer.Length)) > 0) {
					if(request.Stream() != null) {
						request.Stream().qj(buffer, 0, n);
					} else if(request.Parser() != null && request.Parser().Owner() is FTg) {
						byte[] chunk = new byte[n];
						Array.Copy(buffer, chunk, n);
						((FTg)request.Parser().Owner()).MO(chunk, "", false);
					}
				}
			}
		}

		public void eV() { stopped = true; }
		public virtual void cx() { }
	}

	/// <summary>Local files and folders.</summary>
	internal sealed class LocalFiles : FileStore {
		public LocalFiles(FileSystemRequest request) : base(request) { }

		public override Stream Open(FileEntry file) { return File.OpenRead(file.b()); }

		public override FileListing<FileEntry> qn(FileEntry folder) {
			FileListing<FileEntry> list = new FileListing<FileEntry>();
			string path = folder.b();
			if(!Directory.Exists(path)) {
				if(File.Exists(path)) list.Add(Entry(new FileInfo(path)));
				return list;
			}
			string[] masks = Vn.Ec(Vn.Or(request.Option("IncludeFiles"), "*"), true);
			foreach(string dir in Directory.GetDirectories(path)) {
				DirectoryInfo info = new DirectoryInfo(dir);
				list.Add(new FileEntry(folder.Kind(), info.FullName, true, info.LastWriteTime, info.CreationTime));
			}
			foreach(string file in Directory.GetFiles(path)) {
				if(Matches(Path.GetFileName(file), masks)) list.Add(Entry(new FileInfo(file)));
			}
			return list;
		}

		private static FileEntry Entry(FileInfo info) { return new FileEntry("file", info.FullName, false, info.LastWriteTime, info.CreationTime); }

		/// <summary>A mask is a wildcard name ("*.csv") or an extension ("CSV").</summary>
		private static bool Matches(string name, string[] masks) {
			foreach(string mask in masks) {
				if(mask.IndexOfAny(new char[] { '*', '?' }) >= 0) {
					if(Vn.FL(mask.Replace("*", "%").Replace("?", "_"), name)) return true;
				} else if(Vn.OQ(Vn.G(name).TrimStart('.'), mask.TrimStart('.'))) {
					return true;
				}
			}
			return false;
		}

		public override bool qr(FileEntry file) {
			if(!File.Exists(file.b())) return false;
			File.Delete(file.b());
			return true;
		}

		public override void xg(FileEntry source, FileEntry target) { File.Copy(source.b(), target.b(), true); }

		public override void xV(FileEntry target, Stream source) {
			using(FileStream output = File.Create(target.b())) source.CopyTo(output);
		}
	}

	/// <summary>Files at an HTTP address: read with GET (the request's headers and proxy come from WebRequest).</summary>
	internal sealed class WebFiles : FileStore {
		public WebFiles(FileSystemRequest request) : base(request) { }

		public override Stream Open(FileEntry file) {
			WebRequest web = WebRequest.Create(file.b());
			web.Method = Vn.Or(request.Option("Method"), "GET");
			return new ResponseStream(web.GetResponse());
		}

		public override FileListing<FileEntry> qn(FileEntry folder) {
			FileListing<FileEntry> list = new FileListing<FileEntry>();
			list.Add(new FileEntry(folder.Kind(), folder.b()));
			return list;
		}

		public override bool qr(FileEntry file) { throw new MIRORELException("300", "Deleting files is not supported over " + file.Kind() + "."); }
		public override void xg(FileEntry source, FileEntry target) { throw new MIRORELException("300", "Copying files is not supported over " + source.Kind() + "."); }
		public override void xV(FileEntry target, Stream source) { throw new MIRORELException("300", "Writing files is not supported over " + target.Kind() + "."); }

		/// <summary>A response's body that closes the response with it.</summary>
		private sealed class ResponseStream : Egr {
			private readonly WebResponse response;

			public ResponseStream(WebResponse response) : base(response.GetResponseStream()) { this.response = response; }

			protected override void Dispose(bool disposing) {
				base.Dispose(disposing);
				if(disposing) response.Close();
			}
		}
	}

	/// <summary>Gives the store a request reaches (o is the one factory).</summary>
	internal sealed class FileStoreFactory {
		private static readonly FileStoreFactory instance = new FileStoreFactory();

		public static FileStoreFactory o() { return instance; }

		public FileStore a(FileSystemRequest request) {
			switch(request.W()) {
				case "file": return new LocalFiles(request);
				case "http":
				case "https": return new WebFiles(request);
				default: throw new MIRORELException("300", "The URI scheme " + request.W() + " is not supported.");
			}
		}
	}

	/// <summary>Whether a store's files are read through a local copy (all but local files).</summary>
	internal static class FuF {
		public static bool R(string kind) { return !Vn.OQ(kind, "file"); }
	}

	/// <summary>The URIs and folders of a connection.</summary>
	internal static class FuS {
		/// <summary>The folder of the schema files (Location), or the URI's folder when aggregating.</summary>
		public static string X(IDataConnection connection, MIRORELItem item) {
			string location = connection.GetConnectionProperty("Location");
			if(!Vn.cm(location)) return location;
			string uri = item != null ? item.GetAttr("URI") : connection.GetConnectionProperty("URI");
			return Vn.cm(uri) ? null : Vn.da(uri);
		}

		/// <summary>Whether a folder or URI is a local one that exists.</summary>
		public static bool U(string uri) { return !Vn.cm(uri) && !uri.Contains("://") ? Directory.Exists(uri) || File.Exists(uri) : !Vn.cm(uri) && uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && Vn.dl(uri); }

		/// <summary>Copies the connection's settings the file stores read into the item (where it lacks them).</summary>
		public static void F(MIRORELContext context, MIRORELItem item, IDataConnection connection) {
			foreach(string name in new string[] { "URI", "Location", "Charset", "IncludeFiles", "Method", "ProxyServer", "ProxyPort" }) {
				if(Vn.cm(item.GetAttr(name)) && !Vn.cm(connection.GetConnectionProperty(name))) {
					item.SetAttr(name, connection.GetConnectionProperty(name));
				}
			}
		}

		/// <summary>The folder part of a URI (with its separator).</summary>
		public static string a(string uri) { return Vn.cm(uri) ? "" : Vn.da(uri); }

		/// <summary>The URIs the item's URI names (a list separated by ',').</summary>
		public static string[] y(string uri, MIRORELContext context, MIRORELItem item, bool resolve) {
			return Vn.cm(uri) ? null : Vn.KY(uri, true, ",");
		}

		/// <summary>Puts each URI of the item into uris; true when there are several (errors are then given per URI).</summary>
		public static bool b(MIRORELContext context, MIRORELItem item, Ogr<string> uris, Ogr<string> errors) {
			string[] list = y(item.GetAttr("URI", 0), context, item, true);
			if(list != null) foreach(string uri in list) uris.Add(uri);
			return uris.xt() > 1;
		}
	}

	/// <summary>The log file of an operation: W appends a message at a verbosity.</summary>
	internal sealed class OperationLog {
		private readonly string path;

		private OperationLog(string path) { this.path = path; }

		public static OperationLog m(string path) { return new OperationLog(path); }

		public void W(int verbosity, string message) {
			lock(typeof(OperationLog)) File.AppendAllText(path, message);
		}
	}

	/// <summary>The columns of a table: P finds one by name (or says whether name/alias is there), i adds one, D lists them.</summary>
	internal sealed class TableColumnList {
		private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

		public TableColumnList() {
		}

		public TableColumnList(ColumnInfo[] columns) {
			if(columns != null) this.columns.AddRange(columns);
		}

		public ColumnInfo P(string name) {
			foreach(ColumnInfo column in columns) if(Vn.OQ(column.GetColumnName(), name)) return column;
			return null;
		}

		public bool P(string name, string alias) {
			foreach(ColumnInfo column in columns) if(Vn.OQ(column.GetColumnName(), name) && Vn.OQ(column.GetColumnAlias() ?? column.GetColumnName(), alias ?? name)) return true;
			return false;
		}

		public void i(ColumnInfo column) { columns.Add(column); }

		public ColumnInfo[] D() { return columns.ToArray(); }
	}
}
