// Stand-in for the Google Drive client of the file system provider: keeps an account's files in a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syrilix.FileSystem
{
    /// <summary>
    /// A file or folder on the drive; paths are '/'-joined below the drive's root.
    /// </summary>
    public class GoogleDriveItem
    {
        public GoogleDriveItem(string path, long size, bool isDirectory, DateTime? created, DateTime? modified)
        {
            Path = path;
            Size = size;
            IsDirectory = isDirectory;
            Created = created;
            Modified = modified;
        }

        public string Path { get; }
        public long Size { get; }
        public bool IsDirectory { get; }
        public DateTime? Created { get; }
        public DateTime? Modified { get; }
    }

    /// <summary>
    /// The account's files live in a folder named after the client id below the folder that the
    /// environment variable GOOGLEDRIVE_STORE names (default: the temp folder's "GoogleDriveStore").
    /// </summary>
    public class GoogleDriveClient
    {
        private readonly string _root;

        public GoogleDriveClient(string clientId, string clientSecret, string accessToken, string refreshToken)
        {
            if (string.IsNullOrEmpty(accessToken) && string.IsNullOrEmpty(refreshToken))
            {
                throw new UnauthorizedAccessException("Google Drive: neither an access token nor a refresh token was given.");
            }

            var store = Environment.GetEnvironmentVariable("GOOGLEDRIVE_STORE");
            if (string.IsNullOrEmpty(store))
            {
                store = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GoogleDriveStore");
            }

            var account = string.IsNullOrEmpty(clientId) ? "default" : string.Join("_", clientId.Split(System.IO.Path.GetInvalidFileNameChars()));
            _root = System.IO.Path.Combine(store, account);
            Directory.CreateDirectory(_root);
        }

        public bool TryLoad(string path, out GoogleDriveItem item)
        {
            var local = ToLocal(path);
            if (Directory.Exists(local) || File.Exists(local))
            {
                item = ToItem(local);
                return true;
            }

            item = null;
            return false;
        }

        public IEnumerable<GoogleDriveItem> GetChildren(string path)
        {
            var local = ToLocal(path);
            if (!Directory.Exists(local))
            {
                throw new DirectoryNotFoundException($"Google Drive: there is no folder '{path}'.");
            }

            return new DirectoryInfo(local).GetFileSystemInfos().OrderBy(x => x.Name, StringComparer.Ordinal).Select(x => ToItem(x.FullName)).ToList();
        }

        public Stream Download(string path)
        {
            var local = ToLocal(path);
            if (!File.Exists(local))
            {
                throw new FileNotFoundException($"Google Drive: there is no file '{path}'.");
            }

            return new MemoryStream(File.ReadAllBytes(local));
        }

        public GoogleDriveItem Upload(string path, Stream content)
        {
            var local = ToLocal(path);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(local));
            using (var file = new FileStream(local, FileMode.Create, FileAccess.Write))
            {
                content.CopyTo(file);
            }

            return ToItem(local);
        }

        public GoogleDriveItem CreateDirectory(string path)
        {
            var local = ToLocal(path);
            Directory.CreateDirectory(local);
            return ToItem(local);
        }

        public void Delete(string path)
        {
            var local = ToLocal(path);
            if (Directory.Exists(local))
                Directory.Delete(local, true);
            else if (File.Exists(local))
                File.Delete(local);
        }

        public GoogleDriveItem SetModified(string path, DateTime modified)
        {
            var local = ToLocal(path);
            if (File.Exists(local))
                File.SetLastWriteTime(local, modified);
            return ToItem(local);
        }

        private string ToLocal(string path)
        {
            var segments = (path ?? string.Empty).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Any(x => x == "." || x == ".."))
            {
                throw new ArgumentException($"Google Drive: the path '{path}' is not valid.");
            }

            return segments.Length == 0 ? _root : System.IO.Path.Combine(new[] { _root }.Concat(segments).ToArray());
        }

        private GoogleDriveItem ToItem(string local)
        {
            var path = "/" + local.Substring(_root.Length).Trim(System.IO.Path.DirectorySeparatorChar).Replace(System.IO.Path.DirectorySeparatorChar, '/');
            if (Directory.Exists(local))
            {
                return new GoogleDriveItem(path.TrimEnd('/'), 0, true, Directory.GetCreationTime(local), Directory.GetLastWriteTime(local));
            }

            var file = new FileInfo(local);
            return new GoogleDriveItem(path, file.Length, false, file.CreationTime, file.LastWriteTime);
        }
    }
}
