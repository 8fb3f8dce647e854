// Stand-in for the Box .NET SDK's file and folder managers (Box.V2.Managers), on a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Box.V2.Auth;
using Box.V2.Models;

namespace Box.V2.Managers
{
    /// <summary>
    /// Item ids are the '/'-joined paths below the account folder; the root folder is "0" and is
    /// named "All Files". Content dates are kept as the local file's creation and write times.
    /// </summary>
    internal class LocalStorage
    {
        private const string RootName = "All Files";
        private readonly string _root;
        private readonly AuthRepository _auth;

        public LocalStorage(string root, AuthRepository auth)
        {
            _root = root;
            _auth = auth;
            Directory.CreateDirectory(root);
        }

        public string ToLocal(string id)
        {
            _auth.EnsureAuthenticated();
            if (id == "0")
            {
                return _root;
            }

            var segments = (id ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0 || segments.Any(x => x == "." || x == ".."))
            {
                throw new BoxException($"Not found: the item id '{id}' is not valid.");
            }

            return Path.Combine(new[] { _root }.Concat(segments).ToArray());
        }

        public string ToId(string local)
        {
            var relative = local.Substring(_root.Length).Trim(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
            return relative.Length == 0 ? "0" : relative;
        }

        public BoxFolder GetFolder(string id)
        {
            var local = ToLocal(id);
            if (!Directory.Exists(local))
            {
                throw new BoxException($"Not found: there is no folder with id '{id}'.");
            }

            return (BoxFolder)ToItem(new DirectoryInfo(local));
        }

        public BoxFile GetFile(string id)
        {
            var local = ToLocal(id);
            if (!File.Exists(local))
            {
                throw new BoxException($"Not found: there is no file with id '{id}'.");
            }

            return (BoxFile)ToItem(new FileInfo(local));
        }

        public BoxItem ToItem(FileSystemInfo info)
        {
            var id = ToId(info.FullName);
            var names = id == "0" ? new string[0] : new[] { RootName }.Concat(id.Split('/').Reverse().Skip(1).Reverse()).ToArray();
            var pathCollection = new BoxCollection<BoxFolder>
            {
                TotalCount = names.Length,
                Entries = names.Select(x => new BoxFolder { Name = x, Type = "folder" }).ToList()
            };

            if (info is FileInfo file)
            {
                return new BoxFile
                {
                    Id = id,
                    Type = "file",
                    Name = file.Name,
                    Size = file.Length,
                    Extension = file.Extension.TrimStart('.'),
                    CreatedAt = file.CreationTime,
                    ModifiedAt = file.LastWriteTime,
                    ContentCreatedAt = file.CreationTime,
                    ContentModifiedAt = file.LastWriteTime,
                    PathCollection = pathCollection
                };
            }

            var directory = (DirectoryInfo)info;
            return new BoxFolder
            {
                Id = id,
                Type = "folder",
                Name = id == "0" ? RootName : directory.Name,
                Size = directory.GetFiles("*", SearchOption.AllDirectories).Sum(x => x.Length),
                CreatedAt = directory.CreationTime,
                ModifiedAt = directory.LastWriteTime,
                PathCollection = pathCollection
            };
        }

        public BoxFile Write(string local, Stream stream)
        {
            using (var file = new FileStream(local, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(file);
            }

            return (BoxFile)ToItem(new FileInfo(local));
        }
    }

    public class BoxFilesManager
    {
        private readonly LocalStorage _storage;

        internal BoxFilesManager(LocalStorage storage)
        {
            _storage = storage;
        }

        public Task<Stream> DownloadAsync(string id)
        {
            _storage.GetFile(id);
            return Task.FromResult<Stream>(new MemoryStream(File.ReadAllBytes(_storage.ToLocal(id))));
        }

        public Task<BoxFile> UpdateInformationAsync(BoxFileRequest fileRequest)
        {
            _storage.GetFile(fileRequest.Id);
            var local = _storage.ToLocal(fileRequest.Id);
            if (fileRequest.ContentCreatedAt.HasValue)
                File.SetCreationTime(local, fileRequest.ContentCreatedAt.Value.LocalDateTime);
            if (fileRequest.ContentModifiedAt.HasValue)
                File.SetLastWriteTime(local, fileRequest.ContentModifiedAt.Value.LocalDateTime);

            return Task.FromResult(_storage.GetFile(fileRequest.Id));
        }

        public Task<bool> DeleteAsync(string id, string etag = null)
        {
            _storage.GetFile(id);
            File.Delete(_storage.ToLocal(id));
            return Task.FromResult(true);
        }

        public Task<BoxFile> UploadAsync(BoxFileRequest fileRequest, Stream stream)
        {
            var folder = _storage.GetFolder(fileRequest.Parent?.Id ?? "0");
            var local = Path.Combine(_storage.ToLocal(folder.Id), fileRequest.Name);
            if (File.Exists(local) || Directory.Exists(local))
            {
                throw new BoxException($"Conflict: an item named '{fileRequest.Name}' already exists.");
            }

            return Task.FromResult(_storage.Write(local, stream));
        }

        public Task<BoxFile> UploadUsingSessionAsync(Stream stream, string fileName, string folderId, TimeSpan? timeout = null, IProgress<BoxProgress> progress = null)
        {
            var file = UploadAsync(new BoxFileRequest { Name = fileName, Parent = new BoxRequestEntity { Id = folderId } }, stream);
            progress?.Report(new BoxProgress { progress = 100 });
            return file;
        }

        public Task<BoxFile> UploadNewVersionAsync(string fileName, string fileId, Stream stream, string etag = null)
        {
            _storage.GetFile(fileId);
            return Task.FromResult(_storage.Write(_storage.ToLocal(fileId), stream));
        }

        public Task<BoxFile> UploadNewVersionUsingSessionAsync(Stream stream, string fileId, TimeSpan? timeout = null, IProgress<BoxProgress> progress = null)
        {
            var file = UploadNewVersionAsync(null, fileId, stream);
            progress?.Report(new BoxProgress { progress = 100 });
            return file;
        }
    }

    public class BoxFoldersManager
    {
        private readonly LocalStorage _storage;

        internal BoxFoldersManager(LocalStorage storage)
        {
            _storage = storage;
        }

        public Task<BoxCollection<BoxItem>> GetFolderItemsAsync(string id, int limit, int offset = 0, IEnumerable<string> fields = null)
        {
            _storage.GetFolder(id);
            var all = new DirectoryInfo(_storage.ToLocal(id)).GetFileSystemInfos().OrderBy(x => x.Name, StringComparer.Ordinal).ToList();
            return Task.FromResult(new BoxCollection<BoxItem>
            {
                TotalCount = all.Count,
                Entries = all.Skip(offset).Take(limit).Select(_storage.ToItem).ToList()
            });
        }

        public Task<BoxFolder> GetInformationAsync(string id, IEnumerable<string> fields = null) => Task.FromResult(_storage.GetFolder(id));

        public Task<BoxFolder> CreateAsync(BoxFolderRequest folderRequest, IEnumerable<string> fields = null)
        {
            var parent = _storage.GetFolder(folderRequest.Parent?.Id ?? "0");
            var local = Path.Combine(_storage.ToLocal(parent.Id), folderRequest.Name);
            if (File.Exists(local) || Directory.Exists(local))
            {
                throw new BoxException($"Conflict: an item named '{folderRequest.Name}' already exists.");
            }

            Directory.CreateDirectory(local);
            return Task.FromResult(_storage.GetFolder(_storage.ToId(local)));
        }

        public Task<bool> DeleteAsync(string id, bool recursive = false, string etag = null)
        {
            if (id == "0")
            {
                throw new BoxException("Forbidden: the root folder cannot be deleted.");
            }

            _storage.GetFolder(id);
            Directory.Delete(_storage.ToLocal(id), recursive);
            return Task.FromResult(true);
        }
    }
}
